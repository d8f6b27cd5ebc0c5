// Stand-in for LWF.Movie: a movie clip that plays through its data's frames as its LWF is stepped and stops
// at the last frame. Frames are 1-based; a frame's fscommands are sent when it is entered.
using System.Collections.Generic;

namespace LWF
{
	public class Movie
	{
		public LWF lwf;
		public Movie parent;
		public string name;
		public bool visible = true;
		public float scaleX = 1f, scaleY = 1f;
		readonly Data data;
		readonly List<Movie> children = new List<Movie>();
		bool entered;

		public int currentFrame { get; private set; }
		public int totalFrames { get { return data.totalFrames; } }
		public bool playing { get; private set; }

		public Movie(LWF lwf, Movie parent, string name, Data data)
		{
			this.lwf = lwf;
			this.parent = parent;
			this.name = name;
			this.data = data;
			currentFrame = 1;
			playing = true;
		}

		public Movie AttachMovie(Data childData, string attachName)
		{
			var child = new Movie(lwf, this, attachName, childData);
			children.Add(child);
			lwf.FireEvent(child, LWF.Load);
			lwf.FireEvent(child, LWF.PostLoad);
			return child;
		}

		public void DetachFromParent()
		{
			if (parent != null)
			{
				parent.children.Remove(this);
				parent = null;
				lwf.FireEvent(this, LWF.Unload);
			}
		}

		public Movie Play()
		{
			playing = true;
			return this;
		}

		public Movie Stop()
		{
			playing = false;
			return this;
		}

		public Movie GotoAndPlay(int frame)
		{
			Goto(frame);
			return Play();
		}

		public Movie GotoAndStop(int frame)
		{
			Goto(frame);
			return Stop();
		}

		public Movie GotoAndPlay(string label)
		{
			GotoLabel(label);
			return Play();
		}

		public Movie GotoAndStop(string label)
		{
			GotoLabel(label);
			return Stop();
		}

		public Movie SetVisible(bool visible)
		{
			this.visible = visible;
			return this;
		}

		public Movie Scale(float x, float y)
		{
			scaleX = x;
			scaleY = y;
			return this;
		}

		void GotoLabel(string label)
		{
			if (data.labels.TryGetValue(label, out int frame))
			{
				Goto(frame);
			}
		}

		void Goto(int frame)
		{
			currentFrame = frame < 1 ? 1 : frame > totalFrames ? totalFrames : frame;
			entered = false;
		}

		// One frame: enter the current frame if not yet entered, else advance while playing (stopping after the
		// last frame), then the movie's enterFrame event, then its children.
		internal void Step()
		{
			if (!entered)
			{
				Enter();
			}
			else if (playing && currentFrame < totalFrames)
			{
				currentFrame++;
				Enter();
			}
			else
			{
				playing = false;
			}
			lwf.FireEvent(this, LWF.EnterFrame);
			foreach (Movie child in children.ToArray())
			{
				child.Step();
			}
		}

		void Enter()
		{
			entered = true;
			if (data.fsCommands.TryGetValue(currentFrame, out List<string> commands))
			{
				foreach (string command in commands)
				{
					lwf.FireFSCommand(command, this);
				}
			}
		}

		internal void Fire(int kind)
		{
			lwf.FireEvent(this, kind);
			foreach (Movie child in children.ToArray())
			{
				child.Fire(kind);
			}
		}
	}
}
