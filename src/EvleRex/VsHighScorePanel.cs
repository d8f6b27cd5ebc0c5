/*
 * Caches the labels of a high-score panel from a root object's child paths and writes the new
 * total high score into it. Init must run first, because Set uses the cached label.
 */
namespace EvleRex
{
    public class VsHighScorePanel
    {
        const int GRID_HEIGHT = 70;
        const int DEFALT_GRID_Y = 12;

        private UnityEngine.GameObject _root;
        private UnityEngine.GameObject _weeklyScore;
        private UnityEngine.GameObject _totalScore;
        private UnityEngine.GameObject _scoreGrid;
        private UILabel _weeklyValue;
        private UILabel _totalValue;

        public void Init(UnityEngine.GameObject root)
        {
            _root = root;
            _scoreGrid = _root.transform.Find("HighScoreAnim/ScoreGrid").gameObject;
            _weeklyScore = _scoreGrid.transform.Find("00_Weekly").gameObject;
            _totalScore = _scoreGrid.transform.Find("01_Total").gameObject;
            _weeklyValue = _weeklyScore.transform.Find("LabelValue").gameObject.GetComponent<UILabel>();
            _totalValue = _totalScore.transform.Find("LabelValue").gameObject.GetComponent<UILabel>();

            // ラベル類
            UILabel tempLabel = null;
            // Fixed texts come from MasterDB by code; the same point suffix goes to both rows.
            tempLabel = Util.FindAndGetComponent<UILabel>(_root, "HighScoreAnim/offset_Panel/Button_Back/label");
            tempLabel.text = MasterDB.GetMessageButtonByCode("ACCEPT");

            tempLabel = Util.FindAndGetComponent<UILabel>(_root, "HighScoreAnim/ScoreGrid/00_Weekly/pt");
            tempLabel.text = MasterDB.GetMessageVersusByCode("HIGHSCORE_POINT_SUFFIX");

            tempLabel = Util.FindAndGetComponent<UILabel>(_root, "HighScoreAnim/ScoreGrid/01_Total/pt");
            tempLabel.text = MasterDB.GetMessageVersusByCode("HIGHSCORE_POINT_SUFFIX");
        }

        public bool Set(ResVersusEnd end)
        {
            // A zero or negative newHighScore means no new record: the label is left unchanged and
            // false is returned.
            if (0 >=  end.newHighScore)
            {
                return false;
            }
            // Only the total value label is written.
            _totalValue.text = end.newHighScore.ToString();
            return true;
        }
    }
}
