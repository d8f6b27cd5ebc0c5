/*
 * Wraps the gacha scene's web calls. Each public entry point starts a coroutine through WebUtil
 * that sends a request and polls WebUtil.WaitCheck until the exchange ends. It then parses the
 * JSON inside WebUtil.ResponseData and stores the result in public fields, which the task classes
 * read through getters and later clear. On a non-zero code the wait panel closes and the coroutine
 * waits until the error dialog closes. The caller's follow-up coroutine or Action runs only on
 * success, so results should be read after that callback, not right after the public method
 * returns.
 */
using Sollavo.Lib.Web.Api.User;
using Sollavo.Lib.Web.Api.User.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Type = Sollavo.Lib.Web.Api.User.Data.Type;

namespace SceneGacha
{
	/// <summary>
	/// Keeps the last response of each request kind in fields, so a value stays until the next
	/// request of that kind or an explicit clear.
	/// </summary>
	public class RequestGacha
	{
		// ガチャカテゴリリスト情報
		public List<GachaStand> gachaStands = null;

		// 背景
		static GameObject oldSprite = null;
		/// <summary>
		/// Sound played by coSetBanner once a banner texture has been applied.
		/// </summary>
		public string SEBannerSlideIn = "se_menu_slide_l";
		
		// ガチャ購入結果
		public List<GachaCard> gachaCards = null;
		/// <summary>
		/// gachaId, gachaStandId, paymentAmount and gachaRound are written by coGachaBuy only for
		/// paymentType 4, so after other purchase types they keep earlier values.
		/// </summary>
		public int gachaId;
		public int gachaStandId;
		public int paymentType;
		public int paymentAmount;
		public int gachaRound;
		public Int64 paymentValue;
		
		// おすすめアーツ情報
		public List<GachaCard> pickupCards = null;
		public List<GachaCard> recommendCards = null;
		/// <summary>
		/// Keyed by rarity_id with the pers value from the recommend response, and rebuilt on each
		/// recommend request.
		/// </summary>
		public Dictionary< int, int> persList = null;

		// 購入ID
		public int buy_id;
		/// <summary>
		/// coBuy resets buy_id to -1 and buy_list to empty at its start, then fills them only after
		/// every check and the user data refresh succeed.
		/// </summary>
		public List< int> buy_list;

		/// <summary>
		/// ガチャリストを表示する
		/// </summary>
		public void GachaList(int gachaStandId, IEnumerator callback = null, bool isTutorial = false)
		{
			// Returns at once; gachaStands is filled only when the coroutine has run.
			WebUtil.StartCorutine(this.coGachaList(gachaStandId, callback, isTutorial));
		}

		/// <summary>
		/// ガチャリストを表示する
		/// </summary>
		IEnumerator coGachaList(int gachaStandId, IEnumerator callback = null, bool isTutorial = false)
		{
			//ガチャスタンド情報の初期化
			this.gachaStands = new List<GachaStand>();

			// The tutorial branch builds one local stand holding one gacha and sends no request,
			// so the callback runs without any network wait and the wait panel is not touched.
			if (isTutorial)
			{
				//チュートリアルガチャ設定
				var tutorialGachaList = new List<Gacha>();
				var tutorialGacha = new Gacha();
				tutorialGacha.gachaId = 1100010010;
				tutorialGacha.gachaStandId = 110001;
				tutorialGacha.stock = 1;
				tutorialGacha.gachaRoundMin = 1;
				tutorialGacha.gachaRoundMax = 1;
				tutorialGacha.paymentType = 2;				//フリー
				tutorialGacha.paymentValue = 1;
				tutorialGacha.buyButtonMessage = "ガチャる";
				tutorialGacha.gachaRound = 1;
				tutorialGachaList.Add(tutorialGacha);
				
				//チュートリアルスタンド設定
				var stand = new GachaStand();
				stand.gachaStandId = 1;
				stand.gachaStandName = "チュートリアル";
				stand.gachaStandDescription = "レアリティ[FFFF00]R以上確定[-]\n１回[FFFF00]無料[-]のチュートリアルガチャ";
				stand.bannerImage = "PosterGachaPremium001";
				stand.isSelect = true;
				stand.gachas = tutorialGachaList;
				
				// 0番目にガチャカテゴリを入れる
				this.gachaStands.Add(stand);
				if (callback != null) {
					yield return WebUtil.StartCorutine(callback);
				}
			}
			else
			{
				//ガチャリスト処理開始
				WebFunc.GachaListA(gachaStandId);
				// 通信が終わるまで按下禁止
				while(WebUtil.WaitCheck(true))
				{
					// Yielding 0 waits one frame between polls.
					yield return 0;
				}

				// ResponseData passes the raw JSON to the lambda and returns the lambda's result.
				// gachaStands is replaced before the code is checked, so on an error it holds
				// whatever the response carried.
				int code = WebUtil.ResponseData(json => {
					GachaListData resp = JsonUtil.ToObject<GachaListData>(json);
	
					this.gachaStands = resp.gacha_stands;
					return resp.code;
				});
				// On error the coroutine ends once the dialog closes, and the callback never runs.
				if (code != 0)	// コード != 0 エラー
				{
					WebUtil.SetWaitPanel(false);
					main.SetErrorDialog(code);
					while(main.ErrorDialogState)
					{
						yield return 0;
					}
					yield break;
				}
				else
				{
					if (callback != null) {
						// The callback is run to completion before the wait panel closes, so the
						// panel stays up while the menu builds.
						yield return WebUtil.StartCorutine(callback);
					}
					WebUtil.SetWaitPanel(false);
				}
			}
		}
		
		/// <summary>
		/// ガチャスタンド情報のGetter
		/// </summary>
		public List<GachaStand> getGachaStands()
		{
			return this.gachaStands;
		}
		
		/// <summary>
		/// ガチャスタンド情報のSetter
		/// </summary>
		public void putGachaStand(GachaStand gachaStand)
		{
			// The stand must already be in the list. Removing it and reinserting it at the same
			// index keeps the order of the stands.
			int position = this.gachaStands.IndexOf(gachaStand);
			this.gachaStands.RemoveAt(position);
			this.gachaStands.Insert(position, gachaStand);
		}
		
		/// <summary>
		/// バナー初期化
		/// </summary>
		public void SetBanner()
		{
			WebUtil.StartCorutine(this.coSetBanner());
		}
		
		/// <summary>
		/// バナー初期化
		/// </summary>
		IEnumerator coSetBanner() {
			// The banner's parent is hidden while the image loads and shown again on each of the
			// three exits below.
			GameObject bannerObj = Util.Find(Context.gachaMain.gameObject, "PanelBanner/SpriteCampaignBanner");
			bannerObj.transform.parent.gameObject.SetActive(false);
			
			string bannerImage = string.Empty;
			// The first stand with isSelect true supplies the image name; if none is selected,
			// bannerImage stays empty.
			foreach (GachaStand gachaStand in this.gachaStands) {
				if (!gachaStand.isSelect) continue;
				
				bannerImage = gachaStand.bannerImage;
				break;
			}
			
			if (bannerImage == string.Empty) {
				DebugTool.Log(string.Format("{0}", "GachaBanner is empty"));
				bannerObj.transform.parent.gameObject.SetActive(true);
				yield break;
			}
			
			// The path is built as "/Poster/" + name + ".png"; for example "PosterGachaPremium001"
			// becomes "/Poster/PosterGachaPremium001.png" before WebFunc.GetImageUrl completes it.
			WWW www = NGUITools.OpenURL(WebFunc.GetImageUrl("/Poster/" + bannerImage + ".png"));
			while (!www.isDone) yield return 0;

			// On a download error the panel is shown again with whatever texture it already had.
			if (www.error != null)
			{
				// パラメータ改変、サーバーダウン時、接続されたオブジェクトが返りnullルートに入る
				DebugTool.Log("GachaBanner is bad url");
				bannerObj.transform.parent.gameObject.SetActive(true);
				www.Dispose();
				yield break;
			}
			
			Texture2D loaded = www.texture;
			// The downloaded texture is copied with Instantiate, and the original is destroyed
			// before www is disposed; only the copy is set on the UITexture.
			Texture2D texture = UnityEngine.Object.Instantiate (loaded) as Texture2D;
			UnityEngine.Object.Destroy(loaded);
			www.Dispose();
			bannerObj.GetComponent<UITexture>().mainTexture = texture;

			if (oldSprite) {
				UnityEngine.Object.Destroy(oldSprite);
			}

			AudioToolkitRequest.PlaySE(SEBannerSlideIn);
			bannerObj.transform.parent.gameObject.SetActive(true);

			// Only this path closes the wait panel; both early exits leave it as it was.
			WebUtil.SetWaitPanel(false);
		}

		/// <summary>
		/// ガチャボタン表示
		/// </summary>
		public void GachaBuy(int gachaStandId, int gachaId, int gachaRound, int paymentType, int gachaChallengeStatus, int paymentAmount, Int64 paymentValue, Action callback = null)
		{
			// TaskGachaBuy passes its Initialize method as the callback.
			WebUtil.StartCorutine(this.coGachaBuy(gachaStandId, gachaId, gachaRound, paymentType, gachaChallengeStatus, paymentAmount, paymentValue, callback));
		}
		
		/// <summary>
		/// ガチャボタン表示
		/// </summary>
		IEnumerator coGachaBuy(int gachaStandId, int gachaId, int gachaRound, int paymentType, int gachaChallengeStatus, int paymentAmount, Int64 paymentValue, Action callback = null) {

			//ガチャ結果の初期化
			this.gachaCards = new List<GachaCard>();
			
			// For paymentType 4, a gachaChallengeStatus of 0 calls GachaChallenge and 1 calls
			// GachaChallengeBuy; any other status calls neither.
			if (paymentType == 4){
				//チャレンジ購入処理開始
				if (gachaChallengeStatus == 0)
				{
					//チャレンジ未購入
					WebFunc.GachaChallenge( gachaStandId, gachaId, gachaRound);
				}
				else if (gachaChallengeStatus == 1)
				{
					//チャレンジ済（購入のみ）
					WebFunc.GachaChallengeBuy( gachaStandId, gachaId, gachaRound);
				}
				this.gachaId = gachaId;				//チャレンジガチャで必要
				this.gachaStandId = gachaStandId;	//チャレンジガチャで必要
				this.paymentAmount = paymentAmount;	//チャレンジガチャで必要
				this.gachaRound = gachaRound;		//チャレンジガチャで必要
			}
			else{
				//ガチャ購入処理開始
				WebFunc.GachaBuyA(gachaStandId, gachaId, gachaRound);
			}
			// Stored on every purchase; TaskGachaMenu reads it to choose between the challenge
			// result panel and the normal result panel.
			this.paymentType = paymentType;
			
			// 通信が終わるまで按下禁止
			while(WebUtil.WaitCheck(true))
			{
				yield return 0;
			}
			
			// gacha_cards replaces the empty list set at the start of the coroutine.
			int code = WebUtil.ResponseData(json => {
				GachaBuyData resp = JsonUtil.ToObject<GachaBuyData>(json);
				
				this.gachaCards = resp.gacha_cards;

				return resp.code;
			});
			// Code 436 takes the success branch: the wait panel closes and user data is refreshed.
			// Its dialog appears only later, for challenge purchases with status 1.
			if (code != 0 && code != 436) // コード != 0 エラー
			{
				WebUtil.SetWaitPanel(false);
				main.SetErrorDialog(code);
				while(main.ErrorDialogState)
				{
					yield return 0;
				}
				yield break;
			}
			else
			{
				WebUtil.SetWaitPanel(false);
				
				//次画面呼び出し処理
				if (callback != null) {

					// The card, currency and battle road bonus lists are fetched again so the
					// status shown after the draw matches the server.
					Request.GetUserData(new Type[]{
						Type.CardList,
						Type.CurrencyList,
						Type.BattleRoadBonusList,
					});
					while(WebUtil.WaitCheck(true))
					{
						yield return 0;
					}

					// A failure here opens SetForseMoveToTitleDialog instead of the ordinary error
					// dialog.
					int wcode = WebUtil.ResponseData(Response.GetUserData);
					if (wcode != 0)	// コード != 0 エラー
					{
						WebUtil.SetWaitPanel(false);
						main.SetForseMoveToTitleDialog();
						while(main.ErrorDialogState)
						{
							yield return 0;
						}
						yield break;
					}

					main.StatusUpdate(true);
					// Only challenge purchases with status 1 show a dialog here: code 436 reopens
					// the error dialog, and any other code shows the purchase notice.
					if (paymentType == 4 && gachaChallengeStatus == 1){
						if ( code == 436){
							main.SetErrorDialog(code);
						}else{
							//購入アーツをプレゼントボックスに転送
							main.GeneralDialog1("購入しました。","※ 所持上限を超えたアーツは\nプレゼントBOXに入ります。", "OK", null);
						}
					}
					// The callback runs in the same frame the dialog opens, not after it closes.
					callback();	
				}
			}
		}
		
		/// <summary>
		/// ガチャ結果情報のGetter
		/// </summary>
		public List<GachaCard> getGachaCards()
		{
			return this.gachaCards;
		}
		
		/// <summary>
		/// ガチャ結果にあるガチャIDのGetter
		/// </summary>
		public int getGachaId()
		{
			return this.gachaId;
		}

		/// <summary>
		/// ガチャ結果にあるガチャスタンドIDのGetter
		/// </summary>
		public int getGachaStandId()
		{
			return this.gachaStandId;
		}

		/// <summary>
		/// ガチャ結果にあるガチャ周回のGetter
		/// </summary>
		public int getGachaRound()
		{
			return this.gachaRound;
		}


		/// <summary>
		/// ガチャ結果にある支払いタイプのGetter
		/// </summary>
		public int getPaymentType()
		{
			return this.paymentType;
		}
		
		/// <summary>
		/// ガチャ結果にある支払い額のGetter
		/// </summary>
		public int getPaymentAmount()
		{
			return this.paymentAmount;
		}
		
		/// <summary>
		/// ガチャ結果にある支払い結果のGetter
		/// </summary>
		public Int64 getPaymentValue()
		{
			return this.paymentValue;
		}
		
		/// <summary>
		/// ガチャ結果のクリア
		/// </summary>
		public void clearGachaCards()
		{
			// Set to null rather than emptied; TaskGachaBuy.Initialize treats null as a failed
			// purchase.
			this.gachaCards = null;
		}
		
		////=======================================================
		
		/// <summary>
		/// おすすめアーツを表示する
		/// </summary>
		public void GachaRecommend(int gachaStandId, IEnumerator callback = null)
		{
			WebUtil.StartCorutine(this.coGachaRecommend(gachaStandId, callback));
		}
		
		/// <summary>
		/// おすすめアーツを表示する
		/// </summary>
		IEnumerator coGachaRecommend(int gachaStandId, IEnumerator callback = null)
		{
			//おすすめアーツの初期化
			this.pickupCards = new List<GachaCard>();
			this.recommendCards = new List<GachaCard>();
			// All three are reset before the request, and persList is refilled inside the response
			// lambda. A repeated rarity_id would make Dictionary.Add throw.
			this.persList = new Dictionary<int, int>();

			//おすすめアーツ処理開始
			WebFunc.GachaRecommendA(gachaStandId);
			
			
			// 通信が終わるまで按下禁止
			while(WebUtil.WaitCheck(true))
			{
				yield return 0;
			}
			
			int code = WebUtil.ResponseData(json => {
				GachaRecommendData resp = JsonUtil.ToObject<GachaRecommendData>(json);
				
				this.pickupCards = resp.pickupCards;
				this.recommendCards = resp.recommendCards;
				
				//Dictionary 作成
				foreach(var pers in resp.persList)
				{
					this.persList.Add(pers.rarity_id, pers.pers);
				}
				return resp.code;
			});
			// The error branch reaches the end of the coroutine without running the callback.
			if (code != 0)	// コード != 0 エラー
			{
				WebUtil.SetWaitPanel(false);
				main.SetErrorDialog(code);
				while(main.ErrorDialogState)
				{
					yield return 0;
				}
			}
			else
			{
				//次画面呼び出し処理
				if (callback != null) {
					yield return WebUtil.StartCorutine(callback);
				}
	
				WebUtil.SetWaitPanel(false);
			}
		}
		
		/// <summary>
		/// ピックアップリストのGetter
		/// </summary>
		public List<GachaCard>	getPickupCards()
		{
			return this.pickupCards;
		}
		
		/// <summary>
		/// おすすめリストのGetter
		/// </summary>
		public List<GachaCard>	getRecommendCards()
		{
			return this.recommendCards;
		}
		
		/// <summary>
		/// おすすめ確率リストのGetter
		/// </summary>
		public Dictionary< int, int>	getPersList()
		{
			return this.persList;
		}
		
		/// <summary>
		/// ピックアップリストのクリア
		/// </summary>
		public void ClearPickupCards()
		{
			this.pickupCards = null;
		}

		/// <summary>
		/// おすすめリストのクリア
		/// </summary>
		public void ClearRecommendCards()
		{
			this.recommendCards = null;
		}
		
		
		/// <summary>
		/// ガチャ購入
		/// </summary>
		public int Buy(int stand_id)
		{
			//サーバへプレイヤー情ほを問い合わせる
			string result = WebFunc.GachaBuy(stand_id, 1, 1);			
			// Buy is synchronous: WebFunc.GachaBuy returns the response string directly, and
			// WebFunc.Status reports the transport result. A failed transport, a non-zero code or
			// an empty result all return -1.
			if (WebFunc.Status != System.Net.WebExceptionStatus.Success)
			{
				// 通信エラー発生
				DebugTool.LogWarning(string.Format("通信エラーによりガチャを引けませんでした。\nError:{0}", WebFunc.Status.ToString()));
				return -1;
			}
			
			DebugTool.Log(string.Format("result:{0}", result));
			GachaBuyResp ret = JsonUtil.ToObject<GachaBuyResp>(result);
			//returnコードチェック
			if(ret.code != 0)
			{
				DebugTool.LogError(string.Format("ガチャを引けませんでした。\ncode:{0}", ret.code));
				return -1;
			}
			if(ret.gacha_result.Count <= 0)
			{
				DebugTool.LogError("カード情報がレスポンスに無い");
				return -1;
			}

			UpdateCardInfo();
			// On success, returns the user_card_id of the first card only.
			return ret.gacha_result[0].user_card_id;
		}
		/// <summary>
		/// Coroutine form of Buy, with round values fixed at 1 and 1. The result is left in buy_id
		/// and buy_list instead of being returned.
		/// </summary>
		public IEnumerator coBuy(int stand_id)
		{
			string result = string.Empty;
			this.buy_id = -1;
			this.buy_list = new List<int>();
			WebFunc.GachaBuyA(stand_id, 1, 1);

			// 通信が終わるまで按下禁止
			while(WebUtil.WaitCheck(true))
			{
				yield return 0;
			}
			// ResponseData is read twice: first with GetComData to get the code, then with the
			// lambda below to capture the raw string.
			int code = WebUtil.ResponseData(WebUtil.GetComData);
			
			// 510 leads to ShopMenu.CardBoxError, and the coroutine ends without waiting on any
			// dialog.
			if (code == 510) // 所持上限エラー
			{
				WebUtil.SetWaitPanel(false);
				ShopMenu.CardBoxError();
				yield break;
			}
			else if (code != 0) // コード != 0 エラー
			{
				WebUtil.SetWaitPanel(false);
				main.SetErrorDialog(code);
				while(main.ErrorDialogState)
				{
					yield return 0;
				}
				yield break;
			}
			
			// 購入後、結果を実行する
			WebUtil.ResponseData((str) =>
				{
					result = str;
					return 0;
				});
			
			GachaBuyResp buyresp = JsonUtil.ToObject<GachaBuyResp>(result);
			//returnコードチェック
			if(buyresp.code != 0)
			{
				DebugTool.LogError(string.Format("ガチャを引けませんでした。\ncode:{0}", buyresp.code));
				yield break;
			}
			if(buyresp.gacha_result.Count <= 0)
			{
				DebugTool.LogError("カード情報がレスポンスに無い");
				yield break;
			}

			Request.GetUserData(new Type[]{
				Type.CardList,
				Type.CurrencyList,
				Type.BattleRoadBonusList,
			});
			while(WebUtil.WaitCheck(true))
			{
				yield return 0;
			}
			// A failure here opens SetForseMoveToTitleDialog, as in coGachaBuy.
			int ret = WebUtil.ResponseData(Response.GetUserData);
			if (ret != 0)	// コード != 0 エラー
			{
				WebUtil.SetWaitPanel(false);
				main.SetForseMoveToTitleDialog();
				while(main.ErrorDialogState)
				{
					yield return 0;
				}
				yield break;
			}

			main.StatusUpdate(true);
			
			// Reached only after every check passes, so any failure leaves buy_id at -1 and
			// buy_list empty.
			this.buy_id = buyresp.gacha_result[0].user_card_id;

			foreach( var item in buyresp.gacha_result)
			{
				this.buy_list.Add(item.user_card_id);
			}
		}

		public void UpdateCardInfo()
		{
		}
	}
}
