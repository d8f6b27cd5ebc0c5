/*
 * Plays a single battle LWF movie chosen by ID and hides it when it ends. Play attaches the movie
 * and registers its handlers, and the enter-frame handler stops and hides the movie at its last
 * frame. After that, IsPlaying reports false.
 */
using UnityEngine;
using LWF;

namespace MelbeRex
{
	public class BattleLwfNormalPlayer : MonoBehaviour
	{
		public delegate void HitEventHandler(int hit);

		public GameObject LwfObject;

		public bool IsPlaying
		{
			get
			{
				if(_MovieLwf != null && _MovieLwf.playing == true)
				{
					return true;
				}
				return false;
			}
		}

		private Movie _MovieLwf;
		private BATTLE_LWF_ID _ID;

		void Start()
		{
		}
		
		void Update()
		{
		}

		/// <summary>
		/// The movie must be attached before the handlers can be registered on it.
		/// </summary>
		public void Play(BATTLE_LWF_ID id)
		{
			_MovieLwf = BattleLoader.AttachLwfNormal(LwfObject, id);
			
			_MovieLwf.lwf.AddFSCommandHandler(_OnFsCommand);
			_MovieLwf.lwf.SetMovieEventHandler("_root", 
			                                     null, 
			                                     null,
			                                     null,
			                                     _OnEnterFrame,
			                                     null,
			                                     null);
			
			_ID = id;
		}

		/// <summary>
		/// If Play was never called there is no movie to stop, and only the GameObject is
		/// destroyed.
		/// </summary>
		public void Destroy()
		{
			if(_MovieLwf != null)
			{
				_MovieLwf.Stop();
				_MovieLwf.SetVisible(false);
			}

			Destroy(gameObject);
		}

		void _OnFsCommand(string command, Movie movie, Button button)
		{
			var commands = command.Split(' ');
			if(commands[0] == "play_sound")
			{
				if(int.Parse(commands[1]) == 1)
				{
				}
			}
		}
		
		void _OnEnterFrame(Movie movie)
		{
			// The movie stops once its current frame equals its total frame count.
			if(_MovieLwf != null && _MovieLwf.playing == true && _MovieLwf.currentFrame == _MovieLwf.totalFrames)
			{
				_MovieLwf.Stop();
				_MovieLwf.SetVisible(false);
			}
		}
	}
}
