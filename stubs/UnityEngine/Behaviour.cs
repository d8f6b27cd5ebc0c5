// Stand-in for Unity's Behaviour: a component that can be enabled and disabled; keeps the life-cycle state that the
// World steps (awake, enabled and live, started).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		internal bool awoken;
		internal bool live;
		internal bool started;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
				{
					return;
				}
				enabledFlag = value;
				if (value)
				{
					World.Activate(this);
				}
				else
				{
					World.Sleep(this);
				}
			}
		}

		// The life-cycle hooks the World calls; a MonoBehaviour turns them into its script's messages.
		internal virtual void Message(string name)
		{
		}

		internal virtual void FrameUpdate()
		{
		}
	}
}
