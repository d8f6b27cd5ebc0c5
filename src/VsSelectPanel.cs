/*
 * Builds and updates the versus select screen: a row of five round progress boxes, animated point
 * and coin counters, and the opponent list held by a VsSelectPlayerBox. Init wires every child
 * object and shows each round box as normal or empty from the status passed in. It also sets up
 * the player list component. SetDisp later marks cleared and current rounds and sets the counters'
 * end values from the same shared VsStatus, while SetListDisp and SetActivePlayerList pass
 * straight through to the list. Init must run before any other method.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using NDebug;
using Sollavo.Lib.Web.Api;
using Sollavo.Lib.Web.Api.Manager;
using Sollavo.Lib.Web.Api.VersusTarget;
using Sollavo.Lib.Web.Api.User;
using Sollavo.Lib.Web.Api.User.Data;
using Sollavo.Lib.Web.Api.Quest;


/**
 * PvPセレクトシーンのクラス
 */
namespace EvleRex {
	public class VsSelectPanel {
		/// <summary>
		/// Number of progress boxes; Init creates exactly this many, and the round loops run up to
		/// it.
		/// </summary>
		private const int MAX_ROUND = 5;

		GameObject _root;
		List<VsSelectProgressBox> _progBox;
		Sollavo.Lib.Anim.Move.UILabelNumTrans _PPTrans;
		Sollavo.Lib.Anim.Move.UILabelNumTrans _CoinTrans1;
		Sollavo.Lib.Anim.Move.UILabelNumTrans _CoinTrans2;
		GameObject _BlackOutObj;
		// 最高記録
		GameObject _HighScore;

		VsStatus _status;	//入ってくるときに全部こっちにいれる
		VsSelectPlayerBox _playerBox;

		/// <summary>
		/// プレイヤーリストのロード終了のフラグのゲッター
		/// </summary>
		public bool IsListLoadEnd { 
			get {
				return _playerBox.IsLoadEnd;
			}
		}

		public void Init(GameObject rootPanel , VsStatus status , Vs vs) {
       		_root = rootPanel;
			_progBox = new List<VsSelectProgressBox>();
			_progBox.Add(new VsSelectProgressBox());
			_progBox.Add(new VsSelectProgressBox());
			_progBox.Add(new VsSelectProgressBox());
			_progBox.Add(new VsSelectProgressBox());
			_progBox.Add(new VsSelectProgressBox());
			_progBox[0].Init(_root.transform.Find("ProgBox/01").gameObject);
			_progBox[1].Init(_root.transform.Find("ProgBox/02").gameObject);
			_progBox[2].Init(_root.transform.Find("ProgBox/03").gameObject);
			_progBox[3].Init(_root.transform.Find("ProgBox/04").gameObject);
			_progBox[4].Init(_root.transform.Find("ProgBox/05").gameObject);
			// The blackout object starts hidden.
			_BlackOutObj = Util.Find(_root , "bk" , true);
			_BlackOutObj.SetActive(false);

			// The counters are added at run time and all start at 0; SetDisp only sets their end
			// values.
			_PPTrans = _root.transform.Find("ProgBox/labelpt").gameObject.AddComponent<Sollavo.Lib.Anim.Move.UILabelNumTrans>();
			_CoinTrans1 = _root.transform.Find("ProgBox/labelCoin1").gameObject.AddComponent<Sollavo.Lib.Anim.Move.UILabelNumTrans>();
			_CoinTrans2 = _root.transform.Find("ProgBox/labelCoin2").gameObject.AddComponent<Sollavo.Lib.Anim.Move.UILabelNumTrans>();
			_PPTrans.gameObject.GetComponent<UILabel>().text = "0";
			_CoinTrans1.gameObject.GetComponent<UILabel>().text = "";
			_CoinTrans2.gameObject.GetComponent<UILabel>().text = "";
			_PPTrans.StartVal = 0;
			_CoinTrans1.StartVal = 0;
			_CoinTrans2.StartVal = 0;

			UILabel titleComp = Util.FindAndGetComponent<UILabel>(_root, "ButtonConf/Label");
			titleComp.text = MasterDB.GetMessageVersusByCode("ARENA_BATTLE_CONFIRM");

			_HighScore = _root.transform.Find("ProgBox/icon_highscore").gameObject;

			_status = status;
			int winC = _status.Info.round;
			// Boxes before Info.round are shown as normal, with a bonus label when RoundInfo has
			// an entry for that index; the rest are empty. With round 3 and two RoundInfo entries,
			// boxes 0 and 1 get labels, box 2 is normal with its label left as it was, and boxes 3
			// and 4 are empty.
			for ( int i=0; i < MAX_ROUND; ++i ) {
				if ( i < winC ) {
					_progBox[i].SetNormal();
					if ( i < _status.RoundInfo.Count ) {
						_progBox[i].BonusLabel = _status.RoundInfo[i];
					}
				}else{
					_progBox[i].SetNone();
				}
			}

			GameObject listRoot = _root.transform.Find("ListAnim/ScrollList/UITable(PvP)").gameObject;
			_playerBox = listRoot.GetComponent<VsSelectPlayerBox>();
			// An existing component on the list object is reused, so calling Init again does not
			// stack a second copy.
			if (_playerBox == null) {
				_playerBox = listRoot.AddComponent<VsSelectPlayerBox>();
			}
			_playerBox.Init(listRoot, vs); // root:"ListAnim/ScrollList/UITable(PvP)"
		}

		public void SetDisp(bool progressChange = false) {
			_HighScore.SetActive(false);

			_PPTrans.EndVal = _status.PlayerPoint;
			// The coin counters read the Coins entries keyed 5001 and 5002; a missing key sets
			// that counter's end value to 0.
			if(_status.Coins.ContainsKey(5001)) _status.Coins.TryGetValue(5001 , out _CoinTrans1.EndVal); else _CoinTrans1.EndVal = 0;
			if(_status.Coins.ContainsKey(5002)) _status.Coins.TryGetValue(5002 , out _CoinTrans2.EndVal); else _CoinTrans2.EndVal = 0;

			// Round counts from 1, so Round 3 clears boxes 0 and 1 and marks box 2 as current.
			// With Round 6, all five boxes are cleared and no box is marked current.
			int winC = _status.Round - 1;
			int i;
			// ここまではクリア
			for ( i=0; i < winC; ++i ) {
					// progressChange is passed on, so the clear images are only switched when the
					// caller asks for it.
					_progBox[i].SetClear( progressChange );
			}
			// この先は現在
			if ( i < MAX_ROUND ) {
				_progBox[i].SetNow();
			}
		}
		
		public void SetListDisp(ResVersusList list) {
			_playerBox.StartListLoadAndSetUp(list);
		}
		public void SetActivePlayerList(bool flag) {
			_playerBox.SetActiveList(flag);
		}
	}
}
