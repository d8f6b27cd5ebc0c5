using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


namespace SfsTitle
{
	public class TitleBanner : MonoBehaviour {

		private readonly int BANNER_TYPE_GAME_TILE = 3;					// bannerタイプ
		private readonly float BANNER_SHOW_TIME = 10.0f;				// bannerタイプ
		private readonly int BANNER_REFRESH_TIME = 60 * 60 * 1;			// bannerタイプ

		private List<WebUtil.BannerInfo> _BannerInfoList;				// BannerInfoリスト
		private Dictionary<int, Texture2D> _Textures;					// Bannerのテクスチャ
		private DateTime _ApiCallTime;									// API呼び出し時間

		private GameObject _CollaboBannerObj;							// バナーオブジェクト
		private int _ShowBannerPos;										// 表示位置

		private float _ShowBannerTime = 0f;								// 表示時間
		private bool _IsSwichingNextBanner;								// バナー切り替え中
		private bool _IsShowBanner;										// バナー表示中

		void Start(){
			if(_BannerInfoList == null)
			{
				_BannerInfoList = new List<WebUtil.BannerInfo>();
			}
			_Textures = new Dictionary<int, Texture2D>();
			_ShowBannerPos = 0;
			_ShowBannerTime = BANNER_SHOW_TIME;
			_IsSwichingNextBanner = false;
			_IsShowBanner = true;

		}

		void Update () {
			// オブジェクトがない
			if(_CollaboBannerObj == null){
				return;
			}
			// バナー情報がない or 表示していない or バナーアニメ中
			if( _BannerInfoList.Count <= 0 || _ShowBannerPos <= 0 || _IsShowBanner == false || _IsSwichingNextBanner == true ){
				return;
			}
			// 表示時間をチェックし、次のバナーを表示
			if(0 < _ShowBannerTime)
			{
				_ShowBannerTime -= Time.deltaTime;
			}
			else
			{
				StartCoroutine( CoShowNextBanner() );
			}
		}


		/// <summary>
		/// バナー初期化処理
		/// </summary>
		/// <param name="parent"></param>
		/// <returns></returns>
		public GameObject Init(Transform parent){
			_CollaboBannerObj = parent.FindChild("CollaboBanner").gameObject;

			var buttonSc = _CollaboBannerObj.transform.FindChild("bannerRoot/BannerBase").GetComponent<UIButtonMessage>();
			buttonSc.target = this.gameObject;
			buttonSc.functionName = "OnClickTitleBanner";

			buttonSc = _CollaboBannerObj.transform.FindChild("bannerRoot/disabledBtn").gameObject.GetComponent<UIButtonMessage>();
			buttonSc.target = this.gameObject;
			buttonSc.functionName = "OnButtonTitleBannerClose";

			return _CollaboBannerObj;
		}

		/// <summary>
		/// バナー情報を取得して表示を開始する
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetBannerInfo()
		{
			// バナー情報取得
			_BannerInfoList = new List<WebUtil.BannerInfo>();

			// バナーのテクスチャをクリア
			_Textures = new Dictionary<int, Texture2D>();

			int platform = 0;
#if	UNITY_ANDROID
			platform = 2;
#elif UNITY_IPHONE
			platform = 1;
#else
			platform = 2;
#endif

			WebFunc.InfoGrobalBannerBG( BANNER_TYPE_GAME_TILE, platform );
			for(; ; )
			{
				if ( WebUtil.WaitCheck( false ) == false )
				{
					break;
				}
				yield return 0;
			}

			int code = WebUtil.ResponseData( WebUtil.GetInfoGlobalBannerData );
			if ( code == 0 )
			{
				if(0 < WebUtil.infoGlobalBannerData.Count)
				{
					_BannerInfoList = new List<WebUtil.BannerInfo>();
					_BannerInfoList.Add(WebUtil.infoGlobalBannerData[0]); // 先頭はゲームで設定したバナー
				}
				if(1 < WebUtil.infoGlobalBannerData.Count)
				{
					// 次からコラボのバナー(取得した時点の情報)
					var tmp = WebUtil.infoGlobalBannerData.GetRange(1, WebUtil.infoGlobalBannerData.Count -1);
					tmp.Sort(delegate (WebUtil.BannerInfo a, WebUtil.BannerInfo b) { return 1 - 2 * UnityEngine.Random.Range(0, 1); });
					
					_BannerInfoList.AddRange(tmp);
				}

				_BannerInfoList = WebUtil.infoGlobalBannerData;
			}
			else
			{
				_BannerInfoList = null;
				DebugTool.LogError( string.Format( "APIでエラーが発生しました．code={0}", code ) );
			}

			if(_BannerInfoList == null)
			{
				_BannerInfoList = new List<WebUtil.BannerInfo>();
			}

			_ApiCallTime = DateTime.Now;

			_CollaboBannerObj.SetActive( 0 < _BannerInfoList.Count );
			_CollaboBannerObj.transform.FindChild("bannerRoot").gameObject.SetActive( 0 < _BannerInfoList.Count );

			if(0 < _BannerInfoList.Count)
			{
				// 表示開始
				_ShowBannerPos = 0;
				yield return StartCoroutine( CoShowNextBanner() );
			}
		}

		/// <summary>
		/// 次のバナーを表示する
		/// </summary>
		/// <returns></returns>
		private IEnumerator CoShowNextBanner()
		{
			DebugTool.Log("CoShowNextBanner");

			// バナー切り替え中
			_IsSwichingNextBanner = true;

			// 次が表示だった場合は
			_ShowBannerPos++;
			if(_BannerInfoList.Count < _ShowBannerPos)
			{
				_ShowBannerPos = 1;
			}

			// バナー表示時間（初回のみ
			if(_ShowBannerTime <= 0 && 0 < _Textures.Count)
			{
				// 次のバナーへ切り替え
				yield return StartCoroutine( CoPlayBannerAnimation( "bannerOut" ) );
			}

			// 広告情報取得API呼び出しから1時間以上経っている場合は、再取得
			System.TimeSpan span = System.DateTime.Now - _ApiCallTime;
			if(BANNER_REFRESH_TIME < span.TotalSeconds)
			{
				DebugTool.Log("Refresh - API CALL TIME");
				yield return StartCoroutine( GetBannerInfo() );
				yield break;
			}


			// バナーの設定時間を超えた場合は、再取得
			span = (this._BannerInfoList[_ShowBannerPos - 1]).banner_end - System.DateTime.Now;
			if(span.TotalSeconds <= 0)
			{
				DebugTool.Log("Refresh - BANNER TIME OUT");
				yield return StartCoroutine( GetBannerInfo() );
				yield break;
			}
			
			// タイトル表示バナーを設定
			yield return StartCoroutine ( CoSetBannerTexture(_BannerInfoList[_ShowBannerPos - 1]) );

			// バナー表示時間（初回のみ
			if(_ShowBannerTime <= 0)
			{
				// バナー読み込み後にバナー表示アニメ開始
				yield return StartCoroutine( CoPlayBannerAnimation( "bannerIn" ) );
			}
			// バナーの表示タイマーをリセット
			_ShowBannerTime = BANNER_SHOW_TIME;

			// バナー表示中フラグをOFF
			_IsSwichingNextBanner = false;
		}

		/// <summary>
		/// バナーのアニメーション再生
		/// </summary>
		/// <param name="animationName"></param>
		/// <returns></returns>
		private IEnumerator CoPlayBannerAnimation( string animationName )
		{
			_CollaboBannerObj.animation.Play( animationName );

			for(; ; )
			{
				if( _CollaboBannerObj.animation.IsPlaying( animationName ) == false ) break;
				yield return 0;
			}
		}

		/// <summary>
		/// テクスチャセット/ダウンロード
		/// </summary>
		/// <param name="banner"></param>
		/// <returns></returns>
		private IEnumerator CoSetBannerTexture( WebUtil.BannerInfo banner){
			Texture2D texture = null;
			this._Textures.TryGetValue(banner.banner_id, out texture);

			if(texture == null)
			{
				// テクスチャをDL
				yield return StartCoroutine ( GetBannerTexture( banner ) );
			}

			this._Textures.TryGetValue(banner.banner_id, out texture);
			if(texture != null)
			{
				// テクスチャをバナーに設定
				_CollaboBannerObj.transform.FindChild("bannerRoot/BannerBase/Image").GetComponent<UITexture>().mainTexture = texture;
			}
		}

		/// <summary>
		/// テクスチャダウンロード
		/// </summary>
		/// <param name="banner"></param>
		/// <returns></returns>
		private IEnumerator GetBannerTexture( WebUtil.BannerInfo banner){
			WWW www = NGUITools.OpenURL( WebFunc.GetImageUrl( "/CollaboBanner/" + banner.banner_img + ".png" ) );
			while ( www.isDone == false ) {
				yield return 0;
			}
			if( www.error == null ){
				Texture2D loaded = www.texture;
				this._Textures.Add(banner.banner_id, Instantiate( loaded ) as Texture2D);
				Destroy( loaded );
			}
			www.Dispose();
		}

		/// <summary>
		/// バナー押下時
		/// </summary>
		private void OnClickTitleBanner(){
			Application.OpenURL(this._BannerInfoList[_ShowBannerPos - 1].banner_link);
		}

		/// <summary>
		/// バナー非表示ボタン押下時
		/// </summary>
		private void OnButtonTitleBannerClose(){
			if(this._IsSwichingNextBanner){
				return;
			}
			_IsShowBanner = false;
			StartCoroutine ( coBannerClose() );
		}

		/// <summary>
		/// オブジェクト非表示
		/// </summary>
		/// <returns></returns>
		private IEnumerator coBannerClose() {
			yield return StartCoroutine ( CoPlayBannerAnimation( "disabled" ) );
			_CollaboBannerObj.SetActive(false);
		}
	}
}
