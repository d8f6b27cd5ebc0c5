// 画面共通の定義
public static class Define
{
	// サーバーから返るエラーコード (WebUtil.ResponseData の戻り値)
	public enum Error
	{
		NONE = 0,
	}
}
