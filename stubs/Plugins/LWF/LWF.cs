// Stand-in for the LWF runtime's LWF class: one loaded animation with its root movie. Exec steps the movies
// at the data's frame rate; fscommand and movie event handlers registered by the callers are kept and fired.
using System;
using System.Collections.Generic;

namespace LWF
{
	public class LWF
	{
		public const int Load = 0, PostLoad = 1, Unload = 2, EnterFrame = 3, Update = 4, Render = 5;

		public string name;
		public Movie rootMovie;
		public LWFObject lwfObject;
		public float frameRate = 30f;
		float time;
		readonly List<Action<string, Movie, Button>> fsCommandHandlers = new List<Action<string, Movie, Button>>();
		readonly Dictionary<string, Action<Movie>[]> movieHandlers = new Dictionary<string, Action<Movie>[]>();

		public LWF(Data data, LWFObject owner = null)
		{
			name = data.name;
			lwfObject = owner;
			rootMovie = new Movie(this, null, "_root", data);
		}

		public void AddFSCommandHandler(Action<string, Movie, Button> handler)
		{
			fsCommandHandlers.Add(handler);
		}

		public void SetMovieEventHandler(string instanceName, Action<Movie> load = null, Action<Movie> postLoad = null,
			Action<Movie> unload = null, Action<Movie> enterFrame = null, Action<Movie> update = null, Action<Movie> render = null)
		{
			movieHandlers[instanceName] = new[] { load, postLoad, unload, enterFrame, update, render };
		}

		// Advances the animation by the given seconds: a frame each 1/frameRate, then update and render events.
		public void Exec(float seconds)
		{
			time += seconds;
			while (time >= 1f / frameRate)
			{
				time -= 1f / frameRate;
				rootMovie.Step();
			}
			rootMovie.Fire(Update);
			rootMovie.Fire(Render);
		}

		internal void FireEvent(Movie movie, int kind)
		{
			if (movieHandlers.TryGetValue(movie.name, out Action<Movie>[] h) && h[kind] != null)
			{
				h[kind](movie);
			}
		}

		internal void FireFSCommand(string command, Movie movie)
		{
			foreach (var handler in fsCommandHandlers.ToArray())
			{
				handler(command, movie, null);
			}
		}
	}
}
