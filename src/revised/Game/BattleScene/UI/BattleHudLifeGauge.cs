/*
 * Draws a life bar with a trailing bar that lags behind damage. UpdateLife records new values, and
 * Update resizes both bars each frame by scaling the clip width captured in Start by life over max
 * life, then prints the current value.
 */
namespace MelbeRex
{
	public class BattleHudLifeGauge : BattleHudBase
	{
		private enum PANEL_LABEL
		{
			BASE,
			BAR_ALPHA,
			BAR,
			OVER,
			MAX,
		}

		private static readonly float 	ALPHA_KEEP_TIME			= 0.4f;
		private static readonly float 	ALPHA_DECREASE_SPEED	= 0.5f;

		public UILabel		LifeValue = null;

		UnityEngine.Vector4 _OriginalClipRange;

		int					_MaxLife		= 99999;
		int					_CurrentLife	= 99999;
		int					_CurrentAlphaLife = 0;
		float				_AlphaKeepTime = 0;

		void Start()
		{
			_OriginalClipRange = Panel[ ( int )PANEL_LABEL.BAR ].clipRange;
		}

		void Update()
		{
			// After damage the trailing bar holds for 0.4 s, then shrinks by half the max life per
			// second and never drops below current life; with a max of 1000 it falls 500 per
			// second.
			if( _CurrentLife < _CurrentAlphaLife )
			{
				// アルファバー残り時間を減らす
				if( 0 < _AlphaKeepTime )
				{
					_AlphaKeepTime -= UnityEngine.Time.deltaTime;
				}
				else
				{
					// 時間が切れたらアルファバーを減らす
					_CurrentAlphaLife = UnityEngine.Mathf.Clamp( _CurrentAlphaLife - ( int )( UnityEngine.Time.deltaTime * ALPHA_DECREASE_SPEED * _MaxLife ),
					                                             _CurrentLife,
					                                             _CurrentAlphaLife );
				}
			}

			// A zero max is treated as 1 and the ratio is kept above zero; max 1000 with life 250
			// gives a quarter of the original width.
			float barValue = UnityEngine.Mathf.Clamp( ( float )_CurrentLife / ( float )( ( 0 == _MaxLife ) ? 1 : _MaxLife ), 1e-09f, 1.0f );
			Panel[ ( int )PANEL_LABEL.BAR ].clipRange = new UnityEngine.Vector4( _OriginalClipRange.x, _OriginalClipRange.y, _OriginalClipRange.z * barValue, _OriginalClipRange.w );

			float alphaValue = UnityEngine.Mathf.Clamp( ( float )_CurrentAlphaLife / ( float )( ( 0 == _MaxLife ) ? 1 : _MaxLife ), 1e-09f, 1.0f );
			Panel[ ( int )PANEL_LABEL.BAR_ALPHA ].clipRange = new UnityEngine.Vector4( _OriginalClipRange.x, _OriginalClipRange.y, _OriginalClipRange.z * alphaValue, _OriginalClipRange.w );
			
			// Negative life is printed as 0.
			LifeValue.text = UnityEngine.Mathf.Clamp( _CurrentLife, 0, int.MaxValue ).ToString();

		}

		public void Setup( int max_life, int current_life )
		{
			_MaxLife		= max_life;
			_CurrentLife	= current_life;
			_CurrentAlphaLife = current_life;
		}

		public void UpdateLife( int current_life )
		{
			// ダメージと回復
			if( current_life < _CurrentLife )
			{
				// Each hit restarts the hold, so rapid hits keep the trailing bar at its old
				// value; healing moves both bars up at once, and an equal value changes nothing.
				_CurrentLife	= current_life;
				_AlphaKeepTime	= ALPHA_KEEP_TIME;
			}
			else if( _CurrentLife < current_life )
			{
				_CurrentLife		= current_life;
				_CurrentAlphaLife	= current_life;
			}
		}
	}
}
