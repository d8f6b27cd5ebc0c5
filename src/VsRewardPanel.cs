/*
 * Fills the versus result reward panel from a ResVersusResolve: the point labels, up to three coin
 * slots and a high-score tag. Init must run first, to find the child objects by path and wrap the
 * three prebuilt coin slots. Set then hides every slot and fills as many slots as there are coins,
 * capped at three. It also shifts the coin grid so the shown slots sit centred, and toggles the
 * tag.
 */
using UnityEngine;
using System.Collections.Generic;


namespace EvleRex {
	public class VsRewardPanel {
		const int COIN_GRID_WIDTH = 200;
		const int GRID_PER_LINE = 3;
		const int MAX_COIN_COUNT = 3;

		/// <summary>
		/// Wraps one prebuilt coin slot, its sprite and its two labels, all found under fixed child
		/// names.
		/// </summary>
		class Coin {
			GameObject _root;

			UILabel _get;
			UILabel _total;
			UISprite _sprite;
			
			public Coin(GameObject root) {
				_root = root;
				_sprite = root.transform.Find("Sprite").gameObject.GetComponent<UISprite>();
				_get = root.transform.Find("LabelGet").gameObject.GetComponent<UILabel>();
				_total = root.transform.Find("LabelTotal").gameObject.GetComponent<UILabel>();
			}

			/// <summary>
			/// Sprite name and scale both come from the currency image entry for currencyId, so
			/// each currency is drawn at its own result-screen size.
			/// </summary>
			public void Set(int currencyId, int get, int total) {
				MasterDB.CurrencyImage image = MasterDB.GetCurrencyImageById(currencyId);
				_sprite.spriteName = image.image;
				_sprite.transform.localScale = new Vector3(image.vs_result_width, image.vs_result_height,  1);
				_get.text = get.ToString();
				_total.text = total.ToString();
			}

			public void SetActive(bool flag) {
				_root.SetActive(flag);
			}
		}

		GameObject _root;
		UILabel _bonusLabel;
		UILabel _getLabel;
		GameObject _coinRoot;
		List<Coin> _coinList;
		GameObject _coinPrefab;

		GameObject _tagHighScore;

		public void Init(GameObject root) {
			_root = root;
			_bonusLabel = root.transform.Find("ItemAll/Item2/LabelBonusPt").gameObject.GetComponent<UILabel>();
			_getLabel = root.transform.Find("ItemAll/Item2/LabelGetPt").gameObject.GetComponent<UILabel>();
			_coinRoot = root.transform.Find("ItemAll/Item3/CoinGrid").gameObject;
			_coinList = new List<Coin>();
			_coinList.Add(new Coin(_coinRoot.transform.Find("Coin00").gameObject));
			_coinList.Add(new Coin(_coinRoot.transform.Find("Coin01").gameObject));
			_coinList.Add(new Coin(_coinRoot.transform.Find("Coin02").gameObject));
			_coinPrefab = Resources.Load("Resources/Prefab/Versus/CoinReward") as GameObject;

			_tagHighScore = root.transform.Find("ItemAll/Item1/TagHighScore").gameObject;

		}

		public void Set(ResVersusResolve resolve) {
			_bonusLabel.text = resolve.bonusPp.ToString();
			_getLabel.text = resolve.getPp.ToString();

			// All slots are hidden first, so slots filled by an earlier call with more coins do
			// not stay visible.
			foreach(Coin coin in _coinList) {
				coin.SetActive(false);
			}

			int c = 0;
			foreach (ResVersusEnd.VersusCoin coin in resolve.coins) {
				_coinList[c].Set(coin.coinId, coin.getAmount, coin.totalAmount);
				_coinList[c].SetActive(true);

				c++;
				// Stops after the third coin; any further coins in the response are not shown.
				if (c >= MAX_COIN_COUNT) {
					break;
				}
			}

			int num = Mathf.Min(resolve.coins.Count, MAX_COIN_COUNT);
			// Shifts the grid left by half a grid width for each shown slot beyond the first: 1
			// coin gives 0, 2 give -100, and 3 give 200/2*2*-1 = -200.
			int offset = COIN_GRID_WIDTH / 2 * (Mathf.Min(num, GRID_PER_LINE) - 1) * -1;
			
			if (num > 0) {
				_coinRoot.SetActive(true);
				_coinRoot.transform.localPosition = new Vector3(offset, _coinRoot.transform.localPosition.y, _coinRoot.transform.localPosition.z);
				// Reposition lays the active slots out again after the move.
				_coinRoot.GetComponent<UIGrid>().Reposition();
			}
			else {
				_coinRoot.SetActive(false);
			}


			// The tag is set both ways on every call, so a reused panel never keeps an earlier
			// result's tag.
			if (resolve.isHighscore) {
				_tagHighScore.SetActive(true);
			}
			else {
				_tagHighScore.SetActive(false);
			}
		}
	}
}
