/*
 * Fills a retire-confirmation panel from a VsStatus: bonus, points, wins and up to three coin
 * slots. Init finds the labels and the three Coin wrappers by child name and sets the button
 * texts. Set needs Init first; it fills the values, shows one coin slot per currency entry and
 * shifts the coin grid so the shown slots stay centred.
 */
namespace EvleRex
{
    public class VsRetireConfirmPanel
    {
        const int COIN_GRID_WIDTH = 200;
        const int GRID_PER_LINE = 3;
        const int MAX_COIN_COUNT = 3;

        private UnityEngine.GameObject _root;
        private UILabel _bonusLabel;
        private UILabel _pointLabel;
        private UILabel _winLabel;

        private UnityEngine.GameObject _coinRoot;
        private System.Collections.Generic.List<Coin> _coinList;
        private UnityEngine.GameObject _coinPrefab;
        private UnityEngine.GameObject _tagHighScore;

        public void Init(UnityEngine.GameObject root)
        {
            _root = root;
            _bonusLabel = root.transform.Find("LabelBonus").gameObject.GetComponent<UILabel>();
            _pointLabel = root.transform.Find("LabelPoint").gameObject.GetComponent<UILabel>();
            _winLabel = root.transform.Find("LabelWin").gameObject.GetComponent<UILabel>();
            _coinRoot = root.transform.Find("CoinGrid").gameObject;
            _coinList = new System.Collections.Generic.List<Coin>();
            // Three slot wrappers, Coin00 to Coin02, matching MAX_COIN_COUNT.
            _coinList.Add(new Coin(_coinRoot.transform.Find("Coin00").gameObject));
            _coinList.Add(new Coin(_coinRoot.transform.Find("Coin01").gameObject));
            _coinList.Add(new Coin(_coinRoot.transform.Find("Coin02").gameObject));
            _coinPrefab = (UnityEngine.GameObject)UnityEngine.Resources.Load("Resources/Prefab/Versus/Coin");
            _tagHighScore = root.transform.Find("TagHighScore").gameObject;
            // The high-score tag starts hidden, and Set does not change it.
            _tagHighScore.SetActive(false);

            Util.FindAndGetComponent<UILabel>(root, "offset_Panel/Button_PvPChallenge/label").text = MasterDB.GetMessageButtonByCode("VS_CONTINUE");
            Util.FindAndGetComponent<UILabel>(root, "offset_Panel/Button_Back/label").text = MasterDB.GetMessageButtonByCode("VS_RETIRE");
            Util.FindAndGetComponent<UILabel>(root, "01_pt").text = MasterDB.GetMessageVersusByCode("RETIRE_CONFIRM_CAUTION");
        }

        public void Set(VsStatus status)
        {
            _bonusLabel.text = status.NextBonus.ToString();
            _pointLabel.text = status.PlayerPoint.ToString();
            // Shown wins are one less than the round number, e.g. Round 4 shows 3.
            _winLabel.text = (status.Round - 1).ToString();

            // All slots are hidden first, so slots left over from an earlier Set with more coins
            // disappear.
            foreach (Coin coin in _coinList)
            {
                coin.SetActive(false);
            }
            int count = 0;
            // Entries fill the slots in enumeration order, with Key as the currency id and Value
            // as the amount; entries past the third are not shown.
            foreach (System.Collections.Generic.KeyValuePair<int, int> coin in status.Coins)
            {
                _coinList[count].Set(coin.Key, coin.Value);
                _coinList[count].SetActive(true);
                ++count;
                if (count >= MAX_COIN_COUNT)
                {
                    break;
                }
            }
            int rest = UnityEngine.Mathf.Min(status.Coins.Count, MAX_COIN_COUNT);
            // Shifts the grid left by half a slot width for each coin beyond the first: 1 coin
            // gives 0, 2 give -100 and 3 give -200.
            int move = (COIN_GRID_WIDTH / 2) * ((rest - 1) * -1);
            if (rest > 0)
            {
                _coinRoot.SetActive(true);
                _coinRoot.transform.localPosition = new UnityEngine.Vector3(move, _coinRoot.transform.localPosition.y, _coinRoot.transform.localPosition.z);
                _coinRoot.GetComponent<UIGrid>().Reposition();
            }
            else
            {
                // With no coins, the whole grid is hidden.
                _coinRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Wraps one coin slot: an icon sprite and an amount label found under its root.
        /// </summary>
        private class Coin
        {
            private UnityEngine.GameObject _root;
            private UILabel _value;
            private UISprite _sprite;

            public Coin(UnityEngine.GameObject root)
            {
                _root = root;
                _sprite = root.transform.Find("Sprite").gameObject.GetComponent<UISprite>();
                _value = root.transform.Find("value").gameObject.GetComponent<UILabel>();
            }

            public void Set(int currencyId, int value)
            {
                // The icon is looked up by currency id in MasterDB.
                MasterDB.CurrencyImage ci = MasterDB.GetCurrencyImageById(currencyId);
                _sprite.spriteName = ci.image;
                _value.text = value.ToString();
            }

            public void SetActive(bool flag)
            {
                _root.SetActive(flag);
            }
        }
    }
}
