/*
 * Renders one row of a reward list from public fields that a caller sets before calling UpdateGUI.
 * Those fields are a title, reward name and amount text, a sprite name, a card flag and a STATUS.
 * UpdateGUI runs four independent steps. They switch the background and status icons, colour the
 * title and reward labels by status, and pick the card or currency icon with its sprite and scale.
 * Each step looks up its child objects by name and returns without changes when any of them is
 * missing.
 */
using BraleTor;
using UnityEngine;

/// <summary>
/// [イベント専用機能]
/// 鍛錬のLaboの報酬リストに使用するリストアイテム
/// </summary>
namespace BraleTor.Event {
	/// <summary>
	/// The class defines no Unity message methods, so it only acts when UpdateGUI is called.
	/// </summary>
	[ExecuteInEditMode]
	public class LaboRewardListItem : MonoBehaviour {
		/// <summary>
		/// ステータス
		/// </summary>
		public enum STATUS {
			/// <summary>
			/// NONE is the default value of Status. UpdateGUIIcon leaves both icons untouched for
			/// it, and GetFontColor returns white.
			/// </summary>
			NONE,
			LOCK,
			NEXT,
			CLEAR
		}

		public string Title;

		public string RewardName;

		public string RewardNumber;

		public string RewardAtlasName;

		public bool RewardIsCard;

		public Color FontColorLock = Color.gray;

		public Color FontColorClear = Color.white;

		public Color FontColorNext = Color.white;

		/// <summary>
		/// Local scales applied to the active icon object. RewardPanel overwrites CurrencyIconScale
		/// from currency image data whenever it finds that data.
		/// </summary>
		public Vector3 CurrencyIconScale =  new Vector3(35f, 24f, 1f);

		public Vector3 CardIconScale =  new Vector3(30f, 45f, 1f);

		public STATUS Status;

		/// <summary>
		/// GUIを更新する
		/// </summary>
		public void UpdateGUI() {
			this.UpdateGUIBackGround();
			this.UpdateGUIIcon();
			this.UpdateGUITitle();
			this.UpdateGUIReward();
		}

		/// <summary>
		/// 背景のアプデート
		/// </summary>
		protected void UpdateGUIBackGround() {
			GameObject bgObj = Util.Find(this.gameObject, "BG", true);
			if (bgObj == null) {
				return;
			}

			//バックグラウンドの通常と次のやつを切り替える
			GameObject nextBgObj = Util.Find(bgObj, "Next", true);
			if (nextBgObj == null) {
				return;
			}
			GameObject normalBgObj = Util.Find(bgObj, "Normal", true);
			if (normalBgObj == null) {
				return;
			}
			// Only NEXT shows the Next background; LOCK, CLEAR and NONE all show Normal.
			if(this.Status == STATUS.NEXT) {
				nextBgObj.SetActive(true);
				normalBgObj.SetActive(false);
			}
			else {
				nextBgObj.SetActive(false);
				normalBgObj.SetActive(true);
			}
		}

		/// <summary>
		/// アイコンのアプデート
		/// </summary>
		protected void UpdateGUIIcon() {
			GameObject nextObj = Util.Find(this.gameObject, "IconNext", true);
			if (nextObj == null) {
				return;
			}
			GameObject clearObj = Util.Find(this.gameObject, "IconClear", true);
			if (clearObj == null) {
				return;
			}

			switch (this.Status) {
				case STATUS.CLEAR:
					nextObj.SetActive(false);
					clearObj.SetActive(true);
					break;
				case STATUS.LOCK:
					nextObj.SetActive(false);
					clearObj.SetActive(false);
					break;
				case STATUS.NEXT:
					nextObj.SetActive(true);
					clearObj.SetActive(false);
					break;
			}
		}

		/// <summary>
		/// タイトルのアプデート
		/// </summary>
		protected void UpdateGUITitle() {
			GameObject nameLabelObj = Util.Find(this.gameObject, "ItemTitleLabel", true);
			if (nameLabelObj == null) {
				return;
			}
			
			UILabel nameLabel = Util.AddComponentIfNotExist<UILabel>(nameLabelObj);
			if (nameLabel == null) {
				nameLabel = nameLabelObj.AddComponent<UILabel>();
			}
			nameLabel.color = this.GetFontColor();
			nameLabel.text = this.Title;
		}

		/// <summary>
		/// 報酬のアプデート
		/// </summary>
		protected void UpdateGUIReward() {
			GameObject rewardObj = Util.Find(this.gameObject, "Reward", true);
			if (rewardObj == null) {
				return;
			}

			GameObject currencyObj = Util.Find(rewardObj, "IconCurrency", true);
			if (currencyObj == null) {
				return;
			}
			GameObject cardObj = Util.Find(rewardObj, "IconCard", true);
			if (cardObj == null) {
				return;
			}

			GameObject labelsObj = Util.Find(rewardObj, "Labels", true);
			if (labelsObj == null) {
				return;
			}
			GameObject nameObj = Util.Find(labelsObj, "Name", true);
			if (nameObj == null) {
				return;
			}
			GameObject numberObj = Util.Find(labelsObj, "Number", true);
			if (numberObj == null) {
				return;
			}
			// The name and number labels get their text here. The status colour is set on the
			// parent Labels object's UIInternalNode rather than on each label.
			UILabel label = Util.AddComponentIfNotExist<UILabel>(nameObj);
			label.text = this.RewardName;
			label = Util.AddComponentIfNotExist<UILabel>(numberObj);
			label.text = this.RewardNumber;
			UIInternalNode internalNode = Util.AddComponentIfNotExist<UIInternalNode>(labelsObj);
			internalNode.nodeColor = this.GetFontColor();

			GameObject modeObj = null;
			if (this.RewardIsCard) {
				currencyObj.SetActive(false);
				cardObj.SetActive(true);
				modeObj = cardObj;
			}
			else {
				currencyObj.SetActive(true);
				cardObj.SetActive(false);
				modeObj = currencyObj;
			}
			// The sprite is searched for on the chosen icon object. If none is found, the sprite
			// name and scale stay as they were, though the icon switch above has already happened.
			UISprite sprite = Util.GetComponent<UISprite>(modeObj, true);
			if (sprite == null) {
				return;
			}
			sprite.spriteName = this.RewardAtlasName;
			if (this.RewardIsCard) {
				modeObj.transform.localScale = this.CardIconScale;
			}
			else {
				modeObj.transform.localScale = this.CurrencyIconScale;
			}
		}

		/// <summary>
		/// フォントカラーを取得して帰す
		/// </summary>
		protected Color GetFontColor() {
			Color color = Color.white;
			switch (this.Status) {
				case STATUS.CLEAR:
					color = this.FontColorClear;
					break;
				case STATUS.LOCK:
					color = this.FontColorLock;
					break;
				case STATUS.NEXT:
					color = this.FontColorNext;
					break;
			}
			return color;
		}
	}
}
