/*
 * Shows a name label that reports taps and long presses: Start attaches a press listener to the
 * main panel, and Update counts how long the press is held.
 */
namespace MelbeRex
{
	public class BattleHudName : BattleHudBase
	{
		private enum PANEL_LABEL
		{
			MAIN,
			MAX,
		}

		public UILabel NameLabel;

		private bool	_TouchName			= false;
		private bool	_TouchingName		= false;
		private float	_TouchNameTimer		= 0;

		void Start()
		{
			Panel[ ( int )PANEL_LABEL.MAIN ].gameObject.AddComponent<UIEventListener>().onPress = OnPress;
		}

		void Update()
		{
			if( _TouchingName )
			{
				_TouchNameTimer += UnityEngine.Time.deltaTime;				
			}
			else
			{
				_TouchNameTimer = 0f;
			}
		}

		public void OnPress( UnityEngine.GameObject obj, bool is_down )
		{
			if( is_down )
			{
				_TouchName = true;
				_TouchingName = true;
			}
			else
			{
				_TouchingName = false;
			}
		}

		public void Setup( string name )
		{
			NameLabel.text = name;

			_TouchName = false;
		}

		/// <summary>
		/// Read-and-clear, so it returns true once per press; the flag is set on press-down, not on
		/// release.
		/// </summary>
		public bool TouchName()
		{
			bool ret = _TouchName;

			_TouchName = false;

			return ret;
		}

		/// <summary>
		/// True while the press has been held for at least 1 s; after release, the next Update
		/// resets the timer.
		/// </summary>
		public bool LongTouchName()
		{
			bool ret = false;

			if( 1f <= _TouchNameTimer )
			{
				ret = true;
			}

			return ret;
		}
	}
}
