/*
 * Fills in and toggles a team info popup for one tag-battle user. Setup walks each deck row and
 * shows or hides the row's character panel, then writes its HP/ATK/DEF, up to three combo skill
 * icons, the card view and the support slots. Show runs Setup first, then registers OnButtonClose
 * with BackButtonController and activates the panel. Hide, also reached through OnButtonClose,
 * undoes both. TagBattleMenuTop calls Initialize when it builds its panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using PelveTor;
using PelveTor.Data;

namespace PelveTor.MenuPanel
{
	public class TagBattleTeamInfoPopup : MonoBehaviour
	{
		TagBattleMenuTop _TagBattleTop;

		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void Initialize (TagBattleMenuTop TagBattleTop)
		{
			_TagBattleTop = TagBattleTop;
		}

		public void MyDestroy ()
		{
		}

		/// <summary>
		/// userInfo.Characters must hold at least Deck.DECK_ROW_MAX entries, because row i reads
		/// index i-1. A null entry, or one with CharacterType.None, hides that row's TEAM marker
		/// and its character panel.
		/// </summary>
		public void Setup (TagBattleUserInfo userInfo)
		{
			GameObject skillPanel = this.gameObject;

			int showCount = Deck.DECK_ROW_MAX;

			for (int i = 1; i <= Deck.DECK_ROW_MAX; i++) {

				// Row numbers start at 1 and are zero-padded, so row 3 looks up "CardUnit03",
				// while the team marker below uses "TEAM3".
				GameObject objMan = Util.Find (skillPanel, string.Format ("CardUnit{0:00}", i), true);

				GameObject ObjChara = Util.Find (objMan, "CharacterOn", true);

				TagBattleCharacterInfo status = userInfo.Characters [i - 1];

				GameObject TeamItem = Util.Find (skillPanel, string.Format ("TEAM{0}", i), true);

				if (status == null || status.CharacterType == (int)CharacterType.None) {
					TeamItem.SetActive (false);

					ObjChara.SetActive (false);
				} else {
					TeamItem.SetActive (true);

					ObjChara.SetActive (true);

					main.SetLabelText ("CharaParam/LabelHP", MasterMessage.GetMessage (MasterMessage.Situation.CardInfo, "HP"), ObjChara);
					main.SetLabelText ("CharaParam/LabelATK", MasterMessage.GetMessage (MasterMessage.Situation.CardInfo, "ATK"), ObjChara);
					main.SetLabelText ("CharaParam/LabelDEF", MasterMessage.GetMessage (MasterMessage.Situation.CardInfo, "DEF"), ObjChara);
					main.SetLabelText ("CharaParam/NumTotalHP", status.Hp.ToString (), ObjChara);
					main.SetLabelText ("CharaParam/NumTotalATK", status.Atk.ToString (), ObjChara);
					main.SetLabelText ("CharaParam/NumTotalDEF", status.Def.ToString (), ObjChara);

					Util.Find (ObjChara, "CharaParam/TagBC", true).SetActive (true);

					// There are three fixed skill slots, Item1 to Item3. A slot past the end of
					// ComboInfos is hidden, and so is one whose id or level is not positive, so
					// two combo entries leave Item3 off.
					for (int j = 1; j <= 3; j++) {

						GameObject SkillNumber = Util.Find (ObjChara, string.Format ("CharaParam/SkillGrid/Item{0}", j), true);

						if (j > status.ComboInfos.Count) {
							SkillNumber.SetActive (false);

						} else {
							TagBattleComboSkillInfo skillInfo = status.ComboInfos [j - 1];

							if (skillInfo.CsId > 0 && skillInfo.CsLv > 0) {

								SkillNumber.SetActive (true);

								ComboSkillInfo comboInfo = new ComboSkillInfo (skillInfo.CsId, skillInfo.CsLv);

								UISprite characterSprite = Util.Find (SkillNumber, "Image", true).GetComponent<UISprite> ();
								
								characterSprite.spriteName = comboInfo.iconName;
								
							} else {
								SkillNumber.SetActive (false);
							}
						}
					}

					CardInfo cInfo = MasterDBUtil.MakeCardInfo (status.CardId, status.CardLv, status.Rank, false, false);

					GameObject dummyCard = Util.Find (ObjChara, "CardUnit", true);
					// The component is added only when it is missing, so repeated Setup calls
					// reuse the same DeckEditCardInfo.
					DeckEditCardInfo info = dummyCard.GetComponent<DeckEditCardInfo> ();
					if (info == null) {
						info = dummyCard.AddComponent<DeckEditCardInfo> ();
					}
					info.SetCardInfo (cInfo, true, true);

					UIGrid grid = Util.FindAndGetComponent<UIGrid> (ObjChara, "CharaParam/Sup/Grid");

					// Support slots run from Item0 to Item(DECK_COL_MAX-2). With DECK_COL_MAX of 4
					// and ArtsAdd of 2, Item0 and Item1 show an on or off icon chosen by
					// SetSupportCards, and Item2 shows only its label.
					for (int j = Deck.DECK_COL_MAX - 1, n = 0; n < j; n++) {

						UISprite icon = Util.FindAndGetComponent<UISprite> (grid.gameObject, string.Format ("Item{0}/IconSup", n));
						UILabel name = Util.FindAndGetComponent<UILabel> (grid.gameObject, string.Format ("Item{0}/Label", n));

						if (n < status.ArtsAdd) {
							if (status.SetSupportCards [n] == 0) { //支援管理ID
								icon.spriteName = "AssistAtkerOff";
							} else {
								icon.spriteName = "AssistAtkerOn";
							}
							name.gameObject.SetActive (false);
							icon.gameObject.SetActive (true);
						} else {
							name.gameObject.SetActive (true);
							icon.gameObject.SetActive (false);
						}
					}
				}
			}
		}

		public void Show (TagBattleUserInfo userInfo)
		{
			Setup (userInfo);

			BackButtonController.SetTarget (this.gameObject, "OnButtonClose");
			this.gameObject.SetActive (true);
		}

		public void Hide ()
		{
			// The activeSelf guard keeps a second Hide call from reaching
			// BackButtonController.Remove.
			if (this.gameObject.activeSelf) {
				BackButtonController.Remove ();
				gameObject.SetActive (false);
			}
		}

		public void OnButtonClose ()
		{
			Hide ();
		}
	}
}
