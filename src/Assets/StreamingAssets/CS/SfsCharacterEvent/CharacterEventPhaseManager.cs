/*
 * Tracks the current skit phase, with a frame count and the time elapsed since that phase began.
 * ShiftPhase only records the next phase; the switch happens on the next Update, which resets the
 * count and time to zero. Until then, callers still read the old Phase.
 */
using UnityEngine;

namespace SfsCharacterEvent
{
	// Phase遷移や遷移時のカウント等、時間管理を司る
	public class CharacterEventPhaseManager
	{
		private CharacterEventPhase _Phase;	// 現在のPhase
		private int					_Count;	// Phase開始時のカウント
		private float				_Time;	// Phase開始時の時間
		private float				_DeltaTime;	// 直近フレームの経過時間

		private CharacterEventPhase	_NextPhase;	// 次のPhase

		public					CharacterEventPhaseManager()
		{
			
		}

		public CharacterEventPhase	Phase
		{
			get{ return _Phase; }
		}

		public int	Count
		{
			get{ return _Count; }
		}

		public float Time
		{
			get{ return _Time; }
		}

		public float DeltaTime
		{
			get{ return _DeltaTime; }
		}


		// カウントアップ、時間管理
		public void	Update( float deltaTime )
		{
			// Example: ShiftPhase(B) during A. The next Update makes B current with Count 0 and
			// Time 0, and the one after gives Count 1.
			if( _Phase != _NextPhase ){
				_Phase		= _NextPhase;
				_Count		= 0;
				_Time		= 0;
				_DeltaTime	= deltaTime;
			}
			else{
				_Count++;
				_Time		+= deltaTime;
				_DeltaTime	= deltaTime;
			}
		}

		// Phase遷移の情報セット、次のPhaseがセットされる
		public void	ShiftPhase( CharacterEventPhase phase )
		{
			_NextPhase = phase;
		}

		// ToStringで情報をだす
		public override string ToString()
		{
			return string.Format( "CharacterEventPhase : {0} : {1} : {2} : {3}", _Phase, _Count, _Time, _DeltaTime );
		}
	}
}
