/*
 * Holds one player's versus run: phase, start info, latest battle result, round, player points,
 * coin totals, timing, per-round bonus rates and character lines. Init() resets everything, and
 * Init(statusResponse) resets and then restores a run from a status response. SetResolve replaces
 * points and coin totals after a round, and SetDetail fills bonus rates and lines. The RoundInfo
 * padding reads Info.round, so Info must be set before SetDetail.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api.Versus;
using Sollavo.Lib.Web.Api.Versus.FourChoices;
using static Sollavo.Lib.Web.Api.Versus.Status;
using static Sollavo.Lib.Web.Api.Versus.Detail;

namespace EvleRex {
	/// <summary>
	/// バーサス プレイヤーステータス
	/// </summary>
	public class VsStatus {
		// ラウンドボーナス用
		public const int BONUS_PERSENT_BASE = 0;
		// 状態
		private Vs.STATE _state;
		// バーサス開始情報
		private Sollavo.Lib.Web.Api.Versus.Info.Response.Data _useInfo;
		// 最新のバトル結果
		private BattleInfo2.BattleResult _battleResult;
		// ラウンド
		private int _round;
		// プレイヤーポイント
		private int _pp;
		// 各コインの獲得数（GameEnd実行時に現在の累計コインの値をセットする）
		private Dictionary<int, int> _coins;
		private int _vsSeq;
		// 計測時間
		private DateTime _vsBegin;
		private DateTime _vsEnd;
		// ラウンド別ボーナス情報
		private List<double>  _roundInfo; 
		// BattleInfo2
		private BattleInfo2 _battleInfo;
		// 敗北セリフ
		private Dictionary<int, List<string>> _wordDict;
		// メインキャラのID
		private int _mainCharaId;

		/// <summary>
		/// constructor
		/// </summary>
		public VsStatus() {
			Init();
		}
		
		public Vs.STATE State {
			get{ return _state; }
			set{ _state = value; }
		}
		
		public Sollavo.Lib.Web.Api.Versus.Info.Response.Data Info	{
			get{ return _useInfo; }
			set{ _useInfo = value; }
		}
		
		public BattleInfo2.BattleResult BattleResult {
			get{ return _battleResult; }
			set{ _battleResult = value; }
		}

		public int Round {
			get{ return _round; }
		}
		

		public List<double> RoundInfo {
			get{ return _roundInfo; }
			// Pads to Info.round entries with zeros, so a null value gives a list of zeros and a
			// longer list is kept as is. Example: round 5 with three rates gives those rates
			// followed by two zeros. The given list is stored and extended in place, not copied.
			set{
				if( value == null )
				{
					_roundInfo = new List<double>();
					for (int i = 0; i < _useInfo.round; i++)
						_roundInfo.Add (0); 
				}
				else
				{
					_roundInfo = value;
					for (int i = _useInfo.round - _roundInfo.Count; i > 0; i--)
						_roundInfo.Add (0); 
				}
			}
		}
		
		public int PlayerPoint {
			get{ return _pp; }
		}
		
		/// <summary>
		/// 加算ポイント（今回の合計値及びラウンドボーナス）
		/// </summary>
		public int AddBonusPoint {
			get {
				// Reads the rate at index round minus 2, so rounds 1 and 2 both use index 0.
				// Example: round 3, pp 250 and rate 1.5 give 250 * 1.5 / 100 = 3.75, truncated to
				// 3.
				int key = _round - 2;
				key = key < 1 ? 0 : key; // ラウンドが1の場合ここに入ってくる
				return (int)((int)(_pp * (BONUS_PERSENT_BASE + _roundInfo[key]) / 100));
			}
		}
		
		/// <summary>
		/// ネクストボーナス率
		/// </summary>
		public int NextBonus {
			// Reads the rate at index round minus 1, truncated to an int. For example, round 2
			// with a rate of 12.5 gives 12. RoundInfo must hold at least Round entries.
			get { return (BONUS_PERSENT_BASE + (int)_roundInfo[_round - 1]); }
		}
		
		public Dictionary<int, int> Coins {
			get{ return _coins; }
		}
		
		public BattleInfo2 BattleInfo {
			get{ return _battleInfo; }
			set{ _battleInfo = value; }
		}
		
		public int MainCharacterId {
			get{ return _mainCharaId; }
		} 
		
		public int VsSeq {
			get{ return _vsSeq; }
			set{ _vsSeq = value; }
		}
		
		public DateTime VsBegin	{
			get{ return _vsBegin; }
			set{ _vsBegin = value; }
		}
		
		public DateTime VsEnd {
			get{ return _vsEnd; }
			set{ _vsEnd = value; }
		}
		
		/// <summary>
		/// Resets every field except _roundInfo, so rates set by SetDetail stay until they are
		/// replaced.
		/// </summary>
		public void Init() {
			_state = Vs.STATE.TOP;
			_useInfo = null;
			_battleResult = new BattleInfo2.BattleResult();
			_round = 1;//vs開始直後だと次の起動が２ラウンド目から
			_pp = 0;
			_coins = new Dictionary<int, int>();
			_wordDict = new Dictionary<int, List<string>>();
			_mainCharaId = 0;
			_vsSeq = 0;
			_vsBegin = DateTime.Now;
			_vsEnd = DateTime.Now;
		}
		
		/// <summary>
		/// ステータス情報からセットアップします
		/// </summary>
		/// <param name="statusResponse">ステータス情報</param>
		public void Init( Sollavo.Lib.Web.Api.Versus.Status.ResponseJson statusResponse ) {
			Init();
			_state = Vs.STATE.SELECT;//1回目はすでに当たる
			_useInfo = statusResponse.data;
			_battleResult = statusResponse.result;
			_round = statusResponse.round;
			_pp = statusResponse.point;

			// Each coinId holds the last totalAmount given for it in the response.
			foreach( ResVersusEnd.VersusCoin versusCoin in statusResponse.coins ) {
				if( _coins.ContainsKey( versusCoin.coinId ) ) {
					_coins[versusCoin.coinId] = versusCoin.totalAmount;
				} else {
					_coins.Add( versusCoin.coinId, versusCoin.totalAmount );
				}
			}
			_vsSeq = statusResponse.vsSeq;
			_vsBegin = DateTime.Now;
			_vsEnd = DateTime.Now;
		}
		
		/// <summary>
		/// ラウンド数を加算します
		/// </summary>
		public void StepUpRound() {
			// No upper bound is checked, and NextBonus and AddBonusPoint index RoundInfo by this
			// value.
			_round++;
		}
		
		/// <summary>
		/// ResolveAPIからセットします
		/// </summary>
		/// <param name="resolve">Resolve結果</param>
		public void SetResolve( ResVersusResolve resolve ) {
			// Points and coin amounts are replaced by the server totals, not added to.
			_pp = resolve.totalPp;
			foreach( ResVersusEnd.VersusCoin versusCoin in resolve.coins ) {
				if( _coins.ContainsKey( versusCoin.coinId ) ) {
					_coins[versusCoin.coinId] = versusCoin.totalAmount;
				} else {
					_coins.Add( versusCoin.coinId, versusCoin.totalAmount );
				}
			}
		}
		
		/// <summary>
		/// バーサスの詳細情報を設定します
		/// </summary>
		/// <param name="detail">バーサス詳細情報</param>
		public void SetDetail( Sollavo.Lib.Web.Api.Versus.Detail.Response detail ) {
			RoundInfo = detail.rounds;
			foreach( Sollavo.Lib.Web.Api.Versus.CharacterWord word in detail.words ) {
				List<string> level;
				if( _wordDict.ContainsKey( word.type ) ){
					_wordDict.TryGetValue( word.type, out level );
				} else {
					level = new List<string>();
					_wordDict.Add( word.type, level );
				}
				// The sequence of two backslashes followed by n becomes a newline. The line is
				// then split on "<>" with empty pieces dropped, so "Hi<>Bye<>" adds "Hi" and
				// "Bye". Entries of the same type append to one list.
				string w = word.word.Replace( "\\\\n", "\n" );
				string[] words = w.Split( new string[]{"<>"}, System.StringSplitOptions.RemoveEmptyEntries );
				foreach( string s in words ) {
					level.Add( s );
				}
			}
			_mainCharaId = detail.charaId;
		}
		
		/// <summary>
		/// キャラクターのセリフ取得用定数
		/// </summary>
		public enum WORD_TYPE {
			START = 1,		// STARTメッセージ
			SELECT = 2,		// SELECTメッセージ
			WIN = 3, 		// 勝っている時のメッセージ
			LOSE = 4,		// 負けている時のメッセージ
			RETIRE = 5,		// 降参(テンわか)メッセージ
			COMP = 6,		// 完走時メッセージ
		}

		/// <summary>
		/// キャラクターのセリフを取得します
		/// </summary>
		/// <param name="type">VsStatus.WORD_TYPE列挙型</param>
		/// <returns>この状況下における文言リスト</returns>
		public List<string> GetWords( VsStatus.WORD_TYPE type ) {
			List<string> list;
			// Returns the stored list itself, so a caller's changes alter it. An unknown type
			// gives a new one-entry list holding string.Empty.
			if( _wordDict.ContainsKey( (int)type ) ){
				_wordDict.TryGetValue( (int)type, out list );
			} else {
				list = new List<string>();
				list.Add( string.Empty );
			}
			return list;
		}
	}
}
