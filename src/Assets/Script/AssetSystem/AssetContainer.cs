using UnityEngine;
using System.Collections;

/// <summary>
/// アセットの入れ物
/// </summary>
public abstract class AssetContainer {
	/// <summary>
	/// Number of owners; the container destroys itself when the count returns to zero.
	/// </summary>
	private int refCount;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AssetContainer() {
		refCount = 0;
		assetPath = string.Empty;
		isLoadComplete = false;
	}

	/// <summary>
	/// ロードが行われているアセットパス
	/// </summary>
	public string assetPath {
		get;
		protected set;
	}

	/// <summary>
	/// アセットローダ
	/// </summary>
	public AssetLoader assetLoader {
		get;
		set;
	}

	/// <summary>
	/// 参照数をひとつ増やす。
	/// </summary>
	public void AddRef() {
		++refCount;
	}

	/// <summary>
	/// 参照数をひとつ減らす。
	/// 参照がなくなると自身を破棄する。
	/// </summary>
	public void Release() {
		// The count never goes below zero, so a Release with no prior AddRef destroys the
		// container at once.
		if( refCount > 0 ) {
			--refCount;
		}
		if( refCount == 0 ) {
			DebugTool.Assert( assetLoader != null );
			// Destruct runs before Remove, and assetLoader is cleared last because Remove needs
			// it. The loader must have set assetLoader beforehand.
			Destruct();
			assetLoader.Remove( this );
			assetPath = string.Empty;
			assetLoader = null;
			isLoadComplete = false;
		}
	}

	/// <summary>
	/// ロード完了フラグ
	/// </summary>
	public bool isLoadComplete {
		get;
		protected set;
	}

	/// <summary>
	/// 破棄処理
	/// </summary>
	public abstract void Destruct();

	/// <summary>
	/// ロード処理をはじめる
	/// </summary>
	/// <param name="assetpath">ロード対象ディレクトリ</param>
	public abstract IEnumerator LoadStart( string assetpath );

	/// <summary>
	/// ロード処理をキャンセルする。
	/// </summary>
	public abstract void LoadCancel();

	/// <summary>
	/// アセットをロードする。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <param name="type">アセットタイプ</param>
	public abstract Object LoadObject( string name, System.Type type );

	/// <summary>
	/// アセットをロードする
	/// 無ければnullを返し、ログも出力しない
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <param name="type">アセットタイプ</param>
	public virtual Object TryLoadObject( string name, System.Type type ) {
		return null;
	}

	/// <summary>
	/// 文字列のアセットをロードする。なければnullを返す。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <returns></returns>
	public abstract string GetString( string name );

	/// <summary>
	/// バイト列のアセットをロードする。なければnullを返す。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <returns></returns>
	public abstract byte[] GetBytes( string name );

	/// <summary>
	/// エラーが起きたら、再接続パネルを出現させて、再接続するまで待機する
	/// </summary>
	public IEnumerator coShowRetryPanel() {
		// 各種ロード中処理を止めて、ボタン入力をできなくする
		main.ObjectEnable( "Panel(Modal)", true );
		// パネルを出して、ダウンロード終了まで待つ
		GameObject obj = Util.Find( "UI Root (2D)", "Anchor_Communication", true );
		obj.SetActive( true );

		GameObject button = Util.Find( obj, "Button_Retry", true );
		main.SetButtonMessage( button, "OnButtonRetryNoApi", null );
	
		// Reset before waiting so a retry left over from an earlier panel does not end this wait
		// immediately.
		WebUtil.retry = false;
		while( !WebUtil.retry ) {
			yield return 0;
		}
	
		main.ObjectEnable( "Panel(Modal)", false );
		obj.SetActive( false );
	}
}
