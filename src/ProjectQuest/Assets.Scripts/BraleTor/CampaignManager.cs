/*
 * Loads per-quest campaign multipliers from the campaign web API into a static two-level map
 * (quest ID to campaign kind to multiplier) and answers queries on it. CallApi is a coroutine that
 * has to finish successfully at least once before the getters see any data. Until then GetCampaign
 * returns null, and the other methods fall back to an empty text or a factor of 1. GetCampaignText
 * turns a quest's entries into one display line built from message codes. NeedSp and CampaignSP
 * apply the kind 5 multiplier to an area's stamina cost.
 */
using Sollavo.Lib.Web.Api.Info;
using BraleTor.Csv;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


using BraleTor;
using Sollavo.Lib.Web.Api.Info;
using BraleTor.Csv;

namespace BraleTor {
	/// <summary>
	/// クエストで使用するキャンペーン情報の管理クラス
	/// </summary>
	public class CampaignManager {
		//以下は
		//MasterDB\message_quest.csv
		//のCODE列の値です。変に変えると
		//ゲームの機能がおかしくなるから注意してくだされ(=ﾟωﾟ)ﾉぉぉぉぉ
		private const string RATIO       = "RATIO";
		/// <summary>
		/// GetCampaignText maps campaign kinds 1 to 6 onto these CAMP_ codes in declaration order,
		/// and appends the RATIO text after each numeric value.
		/// </summary>
		private const string CAMP_EXP    = "CAMP_EXP";
		private const string CAMP_DROP   = "CAMP_DROP";
		private const string CAMP_ZENNY  = "CAMP_ZENNY";
		private const string CAMP_FP     = "CAMP_FP";
		private const string CAMP_SP     = "CAMP_SP";
		private const string CAMP_COIN     = "CAMP_COIN";

		/// <summary>
		/// DB上のキャンペーン情報格納用
		/// QuestID/[Kind/value]
		/// </summary>
		static Dictionary<int, Dictionary<int, float>> _QuestCampaign; //_QuestCampaign[0][2] という風に扱うQuestID * 10 + KindでもいいかもだけどQuestID0番とかで問題出そうだからやめとく

		/// <summary>
		/// キャンペーン情報取得処理
		/// 処理はmainで行う
		/// </summary>
		/// <returns>The API.</returns>
		public static IEnumerator CallApi() {
			WebUtil.SetWaitPanel(true);
			Sollavo.Lib.Web.Api.Info.Campaign.Request();
			// Yields one frame at a time for as long as the API base reports the request as
			// pending.
			while (Sollavo.Lib.Web.Api.Base.WaitCheck(true)) {
				yield return 0;
			}
			Sollavo.Lib.Web.Api.Info.Campaign.Response res = Sollavo.Lib.Web.Api.Info.Campaign.Receive();

			// On success the whole map is rebuilt from scratch. On failure the previous map, which
			// may be null, is kept unchanged.
			if (res.code == 0) {
				//Responseの形式はCampaignDataの箱でくる
				//QuestIDと経験値キャンペーン、ドロップキャンペーンの値が
				//フラットに並んでいるので、QuestID毎に纏めてデータを作る
				_QuestCampaign = new Dictionary<int, Dictionary<int, float>>();
				foreach (Sollavo.Lib.Web.Api.Info.CampaignData camp in res.campaigns) {
					// campaign_option carries the quest ID as text, and int.Parse throws a
					// FormatException if that text is not numeric.
					int questId = int.Parse(camp.campaign_option);
					
					Dictionary<int, float> dict;
					if (_QuestCampaign.ContainsKey(questId)) {
						_QuestCampaign.TryGetValue(questId, out dict);
					} else {
						dict = new Dictionary<int, float>();
						_QuestCampaign.Add(questId, dict);
					}
					
					float value = float.Parse(camp.campaign_value);
					// Because the indexer assigns, a kind repeated for the same quest keeps the
					// last value received.
					dict[camp.campaign_kind] = value;
				}
				WebUtil.SetWaitPanel(false);
			} else {
				//エラー処理
				WebUtil.SetWaitPanel(false);
				//エラーダイアログを表示して次に行くのを阻止
				main.SetErrorDialog(res.code);
				// Holds the coroutine until the error dialog is dismissed, so anything waiting on
				// CallApi does not continue early.
				while (main.ErrorDialogState) {
					yield return 0;
				}
			}
		}

		/// <summary>
		/// 指定したクエストIDのキャンペーン情報を返す
		/// 格納されていなければnullを返す
		/// </summary>
		/// <returns>cam pkind-len</returns>
		/// <param name="questId">Quest identifier.</param>
		public static Dictionary<int, float> GetCampaign(int questId) {
			Dictionary<int, float> result = null;

			if (_QuestCampaign != null) {
				// Hands back the stored inner dictionary itself, so a caller that modifies it
				// changes the cached campaign data.
				_QuestCampaign.TryGetValue(questId, out result);
			}

			return result;
		}

		/// <summary>
		/// 指定したクエストIDのキャンペーン表記用のTextを返す
		/// </summary>
		/// <returns>The campaign text.</returns>
		/// <param name="questId">Quest identifier.</param>
		public static string GetCampaignText(int questId) {
			string text = null;

			Dictionary<int, float> camp = GetCampaign(questId);
			// A quest with no campaign yields an empty string rather than null. Any other result
			// always ends with three spaces.
			if (camp == null) {
				text = string.Empty;
			} else {
				//isFirstは初回フラグ 用途はこんな感じ↓
				//コイン 50 ×2.0 SP 10 × 0.5
				bool isFirst = true;
				StringBuilder builder = new StringBuilder();
				// Entries follow the dictionary's enumeration order. Example: {1: 2.0, 5: 0.5}
				// gives the EXP text, " 2 ", the RATIO text, then " &", the SP text, " 1 / 2", and
				// the trailing spaces.
				foreach (KeyValuePair<int, float> pair in camp) {
					string campaignText = string.Empty;
					switch (pair.Key) {
					case 1:
						campaignText = MasterDB.GetMessageQuestByCode(CAMP_EXP);
						break;
					case 2:
						campaignText = MasterDB.GetMessageQuestByCode(CAMP_DROP);
						break;
					case 3:
						campaignText = MasterDB.GetMessageQuestByCode(CAMP_ZENNY);
						break;
					case 4:
						campaignText = MasterDB.GetMessageQuestByCode(CAMP_FP);
						break;
					case 5:
						campaignText = MasterDB.GetMessageQuestByCode(CAMP_SP);
						// An SP value of exactly 0.5 is written as "1 / 2" instead of a number and
						// ratio. The continue skips the generic append below.
						if (pair.Value == 0.5) {
							//SPの場合は特別処理をいれているので戻ります
							if (!isFirst)
								builder.Append(" &");
							builder.Append(campaignText);
							builder.Append(" 1 / 2");
							isFirst = false;
							continue;
						}
						break;
					case 6:
						campaignText = MasterDB.GetMessageQuestByCode(CAMP_COIN);
						break;
					}
					// A kind outside 1 to 6 leaves campaignText empty, but its value and the RATIO
					// text are still appended.
					if (!isFirst)
						builder.Append(" &");
					builder.Append(campaignText);
					builder.Append(" ");
					builder.Append(pair.Value);
					builder.Append(" ");
					builder.Append(MasterDB.GetMessageQuestByCode(RATIO));
					isFirst = false;
				}
				builder.Append("   ");//招いてKeyやが気持ち悪いので最後に空白の文字列を入れる

				text = builder.ToString();
			}

			return text;
		}

		/// <summary>
		/// 必要SPにSPキャンペーンの補正計算をします。
		/// SP必要数 = 元必要SP × SPキャンペーン補正値（切り上げ）
		/// </summary>
		/// <returns>スタミナの補正計算を行った値</returns>
		/// <param name="questId">Quest identifier.</param>
		public static int NeedSp(int questId, int areaNumber) {
			int result = 0;
			QuestAreaData data = MasterDBArea.GetArea(questId, areaNumber);
			// A missing area logs an error and returns 0.
			if (data == null) {
				DebugTool.LogError("存在しないエリアデータを参照しました");
			} else {
				result = data.use_stamina_point;
				// Example: a base cost of 15 with an SP factor of 0.5 gives 7.5, which rounds up
				// to 8. With no SP campaign the factor is 1 and the cost is unchanged.
				result = (int)Math.Ceiling(result * CampaignSP(questId));
			}
			return result;
		}
		
		/// <summary>
		/// Returns the kind 5 multiplier for the quest, or 1.0 when the quest has no campaign or no
		/// kind 5 entry. Keys are unique, so flg only ends the loop early.
		/// </summary>
		public static float CampaignSP(int questId) {
			float result = 1.0f;
			
			Dictionary<int, float> camp = GetCampaign(questId);
			if (camp != null) {
				bool flg = false;
				foreach (KeyValuePair<int, float> pair in camp) {
					if (flg) break;
					int campKind = pair.Key;
					switch (campKind) {
					case 5:
						result = pair.Value;
						flg = true;
						break;
					default:
						break;
					}
				}
			}
			
			return result;
		}
	}
}
