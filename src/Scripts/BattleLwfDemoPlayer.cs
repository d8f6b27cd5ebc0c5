/*
 * Plays one battle demo built from three LWF movies: attacker, damaged character and effect.
 * Prepare attaches the movies to their inactive objects and registers handlers, and Play then
 * activates them. A command handler on each movie plays sounds and reports hits to the caller's
 * handler. The enter-frame handler stops and hides each movie that reaches its last frame, which
 * ends IsPlaying. Pause freezes all three movies, and Resume restarts them once a countdown run by
 * Update expires.
 */
using UnityEngine;
using System.Collections.Generic;
using LWF;

namespace MelbeRex
{
	public class BattleLwfDemoPlayer : MonoBehaviour
	{
		/// <summary>
		/// hit is the total hit count loaded for the demo; current_hit is the running count,
		/// starting at 1 for the first hit.
		/// </summary>
		public delegate void HitEventHandler(int hit, int current_hit);

		public GameObject AtkObject;
		public GameObject DmgObject;
		public GameObject EffObject;
		public bool Flip;

		/// <summary>
		/// Stays false until Prepare has built the list, then stays true while any of the three
		/// movies is still playing.
		/// </summary>
		public bool IsPlaying
		{
			get
			{
				if(_MovieLwfList != null)
				{
					foreach(var movie in _MovieLwfList)
					{
						if(movie.playing == true)
							return true;
					}
				}
				return false;
			}
		}

		private Movie _MovieAtk;
		private Movie _MovieDmg;
		private Movie _MovieEff;
		private List<Movie> _MovieLwfList;
		
		/// <summary>
		/// Holds the object's local x position taken in Start; Update places the object at this
		/// value or its negation depending on Flip.
		/// </summary>
		private float _OriginalScaleX;
		private string _AttackVoiceTag;
		private string _DamageVoiceTag;
		private int _HitCount;
		private int _CurrentHitCount;
		/// <summary>
		/// Seconds left before paused movies get update speed 1 again; zero means no resume is
		/// pending.
		/// </summary>
		private float _ResumeTime = 0;		

		private HitEventHandler _HitEventHandler;

		void Start()
		{
			_OriginalScaleX = transform.localPosition.x;
		}
		
		void Update()
		{
			// Flip is applied every frame, mirroring the scale and the x position together.
			transform.localScale = (Flip == true) ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
			transform.localPosition = (Flip == true) ? 
				new Vector3(-_OriginalScaleX, transform.localPosition.y, transform.localPosition.z): 
				new Vector3(_OriginalScaleX, transform.localPosition.y, transform.localPosition.z);

			if(_ResumeTime != 0)
			{
				// For example, with 0.1 left and a deltaTime of 0.2, the clamp gives 0 and all
				// movies resume in the same frame.
				_ResumeTime = Mathf.Clamp(_ResumeTime - Time.deltaTime, 0, BattleDefine.SKILL_RESUME_TIME);
				if(_ResumeTime == 0)
				{
					foreach(var movie in _MovieLwfList)
					{
						movie.lwf.lwfObject.SetUpdateSpeed(1);
					}
				}
			}
		}

		public void Play(CharacterID attack_character_id, CharacterID damage_character_id, DEMO_LABEL label, HitEventHandler hit_event_handler)
		{
			Prepare(attack_character_id, damage_character_id, label, hit_event_handler);
			Play();
		}

		public void Prepare(CharacterID attack_character_id, CharacterID damage_character_id, DEMO_LABEL label, HitEventHandler hit_event_handler)
		{
			// Drops the first four characters of the enum name and lowercases the rest to build
			// the voice tag used by chara_vo commands.
			_AttackVoiceTag = attack_character_id.ToString().Substring(4).ToLower();
			_DamageVoiceTag = damage_character_id.ToString().Substring(4).ToLower();
			_HitCount = BattleLoader.GetLwfDemoHit(attack_character_id, label);
			_HitEventHandler = hit_event_handler;

			// Each call builds a new list, and the add order Atk, Dmg, Eff fixes index 1 as the
			// damage movie.
			_MovieLwfList = new List<Movie>();
			
			// The objects stay inactive until Play, so the movies don't show while they are being
			// set up.
			AtkObject.SetActive(false);
			DmgObject.SetActive(false);
			EffObject.SetActive(false);

			_MovieLwfList.Add(BattleLoader.AttachLwfDemo(AtkObject, attack_character_id, attack_character_id, label, DEMO_TYPE.ATK));
			_MovieLwfList.Add(BattleLoader.AttachLwfDemo(DmgObject, attack_character_id, damage_character_id, label, DEMO_TYPE.DMG));
			_MovieLwfList.Add(BattleLoader.AttachLwfDemo(EffObject, attack_character_id, attack_character_id, label, DEMO_TYPE.EFF));

			for(int i = 0; i < _MovieLwfList.Count; ++i)
			{
				DebugTool.Log("LWF regist : " + attack_character_id + " : " + label + " : " + i);
				// Only the damage movie gets the damage handler, so its voices use the damaged
				// character's tag.
				if(i == 1)
				{
					_MovieLwfList[i].lwf.AddFSCommandHandler(_OnFsCommandDmg);
				}
				else
				{
					_MovieLwfList[i].lwf.AddFSCommandHandler(_OnFsCommandAtk);
				}
				
				_MovieLwfList[i].lwf.SetMovieEventHandler("_root", 
				                                          null, 
				                                          null,
				                                          null,
				                                          _OnEnterFrame,
				                                          null,
				                                          null);
			}
		}

		public void Play()
		{
			AtkObject.SetActive(true);
			DmgObject.SetActive(true);
			EffObject.SetActive(true);
		}

		public void Pause()
		{
			foreach(var movie in _MovieLwfList)
			{
				movie.lwf.lwfObject.SetUpdateSpeed(0);
			}
		}

		public void Resume()
		{
			_ResumeTime = BattleDefine.SKILL_RESUME_TIME;
		}

		/// <summary>
		/// The objects are reactivated before the whole GameObject is destroyed.
		/// </summary>
		public void Destroy()
		{
			AtkObject.SetActive(true);
			DmgObject.SetActive(true);
			EffObject.SetActive(true);

			Destroy(gameObject);
		}

		void _OnFsCommandAtk(string command, Movie movie, Button button) // ATK
		{
			// Expects "se normal <name>", "se chara_vo <suffix>" or "hit"; other commands are
			// ignored.
			var commands = command.Split(' ');
			if(commands[0] == "se")
			{
				if(commands[1] == "normal")
				{
					AudioToolkitRequest.PlaySE(commands[2]);
				}
				else if(commands[1] == "chara_vo")
				{
					AudioToolkitRequest.PlaySE("vo_" + _AttackVoiceTag + "_" + commands[2]);
				}
			}
			else if(commands[0] == "hit")
			{
				if(_HitEventHandler != null)
				{
					// The count is incremented before the call, and hits from every movie add to
					// this one shared count.
					_HitEventHandler(_HitCount, ++_CurrentHitCount);
				}
			}
		}

		void _OnFsCommandDmg(string command, Movie movie, Button button) // DMG
		{
			var commands = command.Split(' ');
			if(commands[0] == "se")
			{
				if(commands[1] == "normal")
				{
					AudioToolkitRequest.PlaySE(commands[2]);
				}
				else if(commands[1] == "chara_vo")
				{
					AudioToolkitRequest.PlaySE("vo_" + _DamageVoiceTag + "_" + commands[2]);
				}
			}
			else if(commands[0] == "hit")
			{
				if(_HitEventHandler != null)
				{
					_HitEventHandler(_HitCount, ++_CurrentHitCount);
				}
			}
		}

		/// <summary>
		/// Every movie in the list is checked, not only the one that raised the event.
		/// </summary>
		void _OnEnterFrame(Movie movie)
		{
			foreach(var us_movie in _MovieLwfList)
			{
				if(us_movie.playing == true && us_movie.currentFrame == us_movie.totalFrames)
				{
					us_movie.Stop();
					us_movie.SetVisible(false);
				}
			}
		}
	}
}
