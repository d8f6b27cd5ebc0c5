/*
 * Wraps a named button under a parent. Its UIButtonMessage forwards clicks to the target given at
 * construction, and SetInfo keeps the versus info while showing its bp value on the label.
 */
using UnityEngine;
using Sollavo.Lib.Web.Api.Versus.FourChoices;
using static Sollavo.Lib.Web.Api.Versus.Info;

namespace EvleRex {
	public class VsStartButton {
		private GameObject _btn;
		private UILabel _label;
		private UIButtonMessage _btnMessage;
		private Sollavo.Lib.Web.Api.Versus.Info.Response.Data _info;

		public VsStartButton( GameObject parent, string name, GameObject target ) {
			_btn = Util.Find( parent, name );
			_label = Util.Find( _btn, "Label" ).GetComponent<UILabel>();
			_btnMessage = _btn.GetComponent<UIButtonMessage>();
			_btnMessage.target = target;
		}

		/// <summary>
		/// set active button
		/// </summary>
		public void SetActive( bool value ) {
			_btn.SetActive( value );
		}
		
		public void SetInfo( Sollavo.Lib.Web.Api.Versus.Info.Response.Data info ) {
			_info = info;
			// Only bp is displayed, and the full info stays available through GetInfo.
			_label.text = string.Format( "{0}", _info.bp );
		}

		public Sollavo.Lib.Web.Api.Versus.Info.Response.Data GetInfo() {
			return _info;
		}
	}
}
