/*
 * Button on the text panel that stores a gacha stand id and, when pressed, opens that stand's
 * recommend panel.
 */
using UnityEngine;

namespace SceneGacha
{
    // ガチャ種類にあったレコメンドを表示するボタン
    public class GachaRecommendButton : MonoBehaviour
    {
        // ガチャ種類ID
        public int gachaStandId = 0;

        private void Start()
        {
            // ボタンにコールバックをセット
            main.SetButtonMessage(this.gameObject, "OnButton", this.gameObject);
        }

        // ガチャ種類をセット
        public void SetInfo(GachaStand gachaStand)
        {
            // SetInfo can be called again later; OnButton sends whichever id was stored last.
            gachaStandId = gachaStand.gachaStandId;

            // テキストメッセージをセット
            main.SetLabelText("Label", MasterDB.GetMessageGachaByCode("RECOMMEND_BUTTON"), this.gameObject);
        }

        // ボタン押下時
        public void OnButton()
        {
            Context.gachaMain.taskMenu.ShowPanelRecommend(gachaStandId);
        }
    }
}
