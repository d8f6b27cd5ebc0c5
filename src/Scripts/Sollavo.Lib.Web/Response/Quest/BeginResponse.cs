using System.Collections.Generic;
using Sollavo.Lib.Web.ResponseSub.Quest;

namespace Sollavo.Lib.Web.Response.Quest
{
	/// <summary>
	/// クエスト開始 (/Quest/Begin) のレスポンス
	/// </summary>
	public class BeginResponse
	{
		public List<QuestPhase> phases;									// エリアのフェーズ (会話・バトル) の並び
		public List<Sollavo.Lib.Web.Api.Versus.CharacterWord> words;	// 敵キャラクターのセリフ
	}
}
