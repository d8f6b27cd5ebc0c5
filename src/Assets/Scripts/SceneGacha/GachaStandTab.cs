/*
 * Tab for one gacha stand. SetInfo stores the stand id and name, and for an unselected stand makes
 * the tab send OnButton. OnButton asks the gacha menu to switch to that stand's panel.
 */
using UnityEngine;

namespace SceneGacha
{
	public class GachaStandTab : MonoBehaviour
	{
		public const int WIDTH = 174; // タブのサイズ

		public int gachaStandId;

		// Use this for initialization
		void Start()
		{
		}

		public void SetInfo( GachaStand gachaStand )
		{
			gachaStandId = gachaStand.gachaStandId;
			//タブ狭すぎて三行にすると入らないので、Labelを再利用
			main.SetLabelText( "Label", gachaStand.gachaStandName, gameObject );

			//押していなかったら押すボタン化
			if( !gachaStand.isSelect )
			{
				main.SetButtonMessage( gameObject, "OnButton", gameObject );
			}
		}

		public void OnButton()
		{
			Context.gachaMain.taskMenu.SwitchPanelMenu( gachaStandId );
		}
	}
}
