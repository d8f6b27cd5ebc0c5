/*
 * Plays scripted conversation scenes. coInitialize loads the talk-event assets. LoadTalkEventScene
 * fades out, loads and reparents the TalkEvent UI, fades back in and runs PlayEvent. PlayEvent
 * reads the CSV chosen by listType, eventInitialize parses each row's name(args) text through the
 * command_list table, and each row then runs in order as a nested coroutine taken from a
 * command-to-handler map. Animating handlers queue a MoveTask and return after a frame, and Update
 * steps every queued task each frame, so effects overlap until a wait or touchwait row blocks the
 * script. Initialize must run first, because it builds the lists and tables the rest reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TalkEventManager : MonoBehaviour
{

	/// <summary>
	/// Folder prefix for event CSVs and the event list. coInitialize queues it for loading, and
	/// PlayEvent puts it in front of event file names.
	/// </summary>
	private const string TalkEventDir = "/Archive/TalkEvent/";
	/// <summary>
	/// Folder prefix for background and character textures. It is joined with the name given in a
	/// setbg, setleft, setright or setanimtex row.
	/// </summary>
	private const string TalkEventTexDir = "/Archive/TalkEvent/tex/";
	/// <summary>
	/// LoadEnd reads this list right after loading and hands it to TalkEventList.Initialize.
	/// PlayEvent later asks that list for the file name that belongs to listType.
	/// </summary>
	private const string TalkEventListName = "table_talkevent_list.csv";

	/// <summary>
	/// Marker for "no value". The parser writes it in place of a number that fails to parse, and
	/// handlers treat it as "use the default".
	/// </summary>
	private const int InvalidArg = -1;
	/// <summary>
	/// Default duration, in 60 fps frames, for slides and character cross-fades; 30 frames is half
	/// a second.
	/// </summary>
	private const int DefMoveTime = 30;
	/// <summary>
	/// Delay per character used when a dispspeed row has a missing or invalid value. It is not in
	/// effect at first, because the message task starts with a speed of 0.
	/// </summary>
	private const float DefDispSpeed = 1;	// Frame

	/// <summary>
	/// Root of the talk-event UI after reparenting. InitMenu sets it and EndTalkEventScene destroys
	/// and clears it, and every Util.Find for panels, anchors and icons starts from it.
	/// </summary>
	private static GameObject objectPanelTalkEvent;
	private ScreenTouchEvent screenTouchEvent;
	/// <summary>
	/// Loader shared by all instances, created once in coInitialize and cleared in OnDestroy. CSV
	/// text and textures are read from it by path.
	/// </summary>
	private static AssetHolder assetHolder = null;
	/// <summary>
	/// Left-side character slots keyed by the script's character id. The field is static, so
	/// entries outlive one manager instance, and left_chara_id picks which entry is shown and
	/// animated.
	/// </summary>
	private static Dictionary<int, CharacterInfo> left_chara = new Dictionary<int, CharacterInfo>();
	private static Dictionary<int, CharacterInfo> right_chara = new Dictionary<int, CharacterInfo>();
	private List<EventData> event_data;
	private List<MoveTask> move_task;
	private List<CommandList> command_list;
	private List<CommandList> static_inline;
	private List<CommandList> dynamic_inline;
	private MessageTask message_task;
	/// <summary>
	/// Id of the character currently shown on each side. It changes only when a changeleft or
	/// changeright cross-fade finishes, and movechara, chara_anim and init_setchara read it.
	/// </summary>
	private static int left_chara_id = 0;
	private static int right_chara_id = 0;
	/// <summary>
	/// Fade drawer created in Start, paired with a static busy flag. fadeIn and fadeOut refuse to
	/// start while fadeFlag is set, and fadeEnd clears it when the drawer signals the end.
	/// </summary>
	private static FadeInOutDrawer fade = null;
	private static bool fadeFlag = false;
	private GameObject bgObject;
	/// <summary>
	/// Script durations are counted in frames at this rate. They become seconds either by dividing
	/// by it or by scaling per-frame steps with Time.deltaTime*FrameRate.
	/// </summary>
	private const float FrameRate = 60;
	/// <summary>
	/// Number of text lines in the message window. It sizes basemes and dispmes and bounds the line
	/// numbers that message accepts.
	/// </summary>
	private const int MessageLineNum = 3;
	/// <summary>
	/// Selects the event file through TalkEventList. A value of 0 makes LoadTalkEventScene return
	/// at once without loading anything.
	/// </summary>
	public int listType = 0;
	/// <summary>
	/// Both flags are set by calltutorial. waittutorial blocks while battleTutorialMove is true,
	/// and OnEndBattleScene clears it; waitloadtuto blocks while battleTutorialLoad is true.
	/// </summary>
	private bool battleTutorialMove;
	private bool battleTutorialLoad;

	/// <summary>
	/// Expected type of each value inside the parentheses. getCommandString leaves STRING
	/// unchecked, turns a bad INT or FLOAT into "-1", and turns any BOOL other than exactly "true"
	/// or "false" into "false".
	/// </summary>
	public enum argType
	{
		STRING,
		INT,
		FLOAT,
		BOOL,
	}

	/// <summary>
	/// One entry of the command tables. For script commands it holds the lower-case script name,
	/// its id and its argument types; for inline tags, replace holds the substitution text.
	/// </summary>
	public class CommandList
	{
		public commandType command_id;
		public string command;
		public string replace;
		public List<argType> arg;
	}

	public enum commandType
	{
		NON,
		SETBG,
		SETBGALPHA,
		SETLEFT,
		SETRIGHT,
		SETANIMTEXL,
		SETANIMTEXR,
		CLRANIMTEXL,
		CLRANIMTEXR,
		SETANIMFRAMEL,
		SETANIMFRAMER,
		CLRANIMFRAMEL,
		CLRANIMFRAMER,
		CHANGELEFT,
		CHANGERIGHT,
		MOVEINLEFT,
		MOVEINRIGHT,
		MOVEOUTLEFT,
		MOVEOUTRIGHT,
		MOVEINWINDOW,
		MOVEOUTWINDOW,
		WAIT,
		TOUCHWAIT,
		FADEIN,
		FADEOUT,
		FADECOLOR,
		TITLE,
		MESSAGE,
		DISPMESSAGE,
		RESETMESSAGE,
		SHAKELR,
		SHAKEUD,
		FLASH,
		PLAYBGM,
		STOPBGM,
		FADEBGM,
		PLAYSE,
		CALLTUTORIAL,
		WAITLOADTUTO,
		WAITTUTORIAL,
		ENDTUTORIAL,
		TALKEVNTDISP,
		MAINDISP,
		USERSTEP,
		EVENTEND,
		QUESTTALKEND,
		PLAYERNAME,
		RIVALTITLE,
		RIVALNAME,
		NAVITITLE,
		NAVINAME,
		DISPSPEED,
		COMMENT,
	}

	/// <summary>
	/// One step of a character's overlay animation. texid is a 1-based index into
	/// CharacterInfo.animtex, with 0 meaning no overlay, and frame is the step's length in 60 fps
	/// frames.
	/// </summary>
	public class AnimationInfo
	{
		public int texid;
		public int frame;
	}

	/// <summary>
	/// State of one character slot. texture is the base image (object id 0), and sizex is its
	/// width, used as the slide offset. animtex holds the overlays in creation order, and animinfo
	/// is the step list that chara_animmove plays, with nowid and timer as its cursor.
	/// </summary>
	public class CharacterInfo
	{
		public GameObject texture;
		public float sizex;
		public List<GameObject> animtex;
		public List<AnimationInfo> animinfo;
		public int nowid;
		public float timer;
		public bool animflag;
	}

	public enum sideType
	{
		LEFT,
		RIGHT
	}

	public enum ioType
	{
		IN,
		OUT
	}

	/// <summary>
	/// Raw CSV row. command holds text such as "setleft(a.png,1,true)", and arg1 holds the free
	/// text used by message and title rows.
	/// </summary>
	public class EventBase
	{
		public string command;
		public string arg1;
	}

	/// <summary>
	/// Parsed script row. command_arg holds the validated values from inside the parentheses in
	/// order, and arg holds the row's arg1 text as its only element.
	/// </summary>
	public class EventData
	{
		public commandType command_id;
		public List<string> command_arg;
		public List<string> arg;
	}

	/// <summary>
	/// Per-frame job. Update calls func with the task itself each frame and removes the task at the
	/// start of the next Update after finish becomes true; Update does not read func's return
	/// value.
	/// </summary>
	public class MoveTask
	{
		public commandType command_id;
		public Func<MoveTask,bool> func;
		public GameObject obj;
		public bool finish;
	}

	public class BgAlphaMoveTask : MoveTask
	{
		public float alpha;
		public float add;
	}

	public class ChangeCharaTask : MoveTask
	{
		public GameObject aft;
		public float alpha;
		public float add;
		public int newid;
		public sideType sidetype;
	}

	public class TouchWaitMoveTask : MoveTask
	{
		public float timer;
		public float endtime;
		public bool dispflag;
	}

	public class ObjectMoveTask : MoveTask
	{
		public float movetime;
		public float offset;
		public float timer;
		public float endtime;
	}

	public class ShakeMoveTask : MoveTask
	{
		public float movetime;
		public float size;
		public float timer;
		public float interval;
		public float endtime;
	}

	public class FlashMoveTask : MoveTask
	{
		public float whitetime;
		public float blanktime;
		public int count;
		public int endcount;
		public float timer;
		public bool dispflag;
	}

	/// <summary>
	/// Single shared instance built in Initialize that keeps the title and three lines between
	/// rows. basemes are the full texts and dispmes the part typed so far; baseline and basenum are
	/// the typing cursor, and stackline is the last line written by message.
	/// </summary>
	public class MessageTask : MoveTask
	{
		public string title;
		public string[] dispmes;
		public string[] basemes;
		public int stackline;
		public int baseline;
		public int basenum;
		public float dispspeed;
		public float timer;
	}

	public class LoadTutorialTask : MoveTask
	{
		public AsyncOperation async;
		public int routine;
	}

	public class UserStepTask : MoveTask
	{
		public int step;
	}

	/// <summary>
	/// Starts a fade-in only when no fade is running, and returns whether it started. Callers loop
	/// on it, then poll isFade until fadeEnd clears the flag.
	/// </summary>
	private bool fadeIn()
	{
		if (fadeFlag)
		{
			return false;
		}
		fadeFlag = true;
		fade.onEndFade += fadeEnd;
		fade.SetFadeIn();
		return true;
	}

	/// <summary>
	/// Counterpart of fadeIn for fading out, with the same busy check and the same completion path.
	/// </summary>
	private bool fadeOut()
	{
		if (fadeFlag)
		{
			return false;
		}
		fadeFlag = true;
		fade.onEndFade += fadeEnd;
		fade.SetFadeOut();
		return true;
	}

	/// <summary>
	/// Completion callback subscribed by fadeIn and fadeOut. Clearing the flag is what releases the
	/// waiting loops.
	/// </summary>
	private void fadeEnd()
	{
		fadeFlag = false;
	}

	private bool isFade()
	{
		return fadeFlag;
	}

	/// <summary>
	/// Current background opacity. It is kept across setbg rows, so a new background is created
	/// with whatever alpha an earlier setbgalpha left, and bgalpha_move changes it frame by frame.
	/// </summary>
	private float bgAlpha = 1.0f;

	private double deg2rad(double angle)
	{
		//SIN, COS によって角度表記を度数からラジアンに変換する関数
		return Math.PI * angle / 180;
	}

	/// <summary>
	/// Changes only the alpha of an NGUI widget's color and keeps its RGB. A null object is
	/// ignored, and a non-null one must carry a UIWidget.
	/// </summary>
	private void setAlpha(GameObject obj,float alpha)
	{
		if (obj != null)
		{
			UIWidget w = obj.GetComponent<UIWidget>();
			Color c = w.color;
			c.a = alpha;
			w.color = c;
		}
	}

	void Awake()
	{
	}

	/// <summary>
	/// The fade drawer lives on its own new GameObject. Every fade path uses it, so the scene flow
	/// cannot start before Start has run.
	/// </summary>
	void Start()
	{
		fade = new GameObject("talkEvent_fade").AddComponent<FadeInOutDrawer>();
	}

	void Update()
	{
		if( move_task != null )
		{
			// Finished tasks are removed before stepping, so a task that finishes this frame stays
			// listed until the next Update; a wait row with no value ends only once the list is
			// empty.
			move_task.RemoveAll((s) =>
			                       {
				bool b = true;
				return s.finish == b;
			});
			foreach(MoveTask task in move_task)
			{
				// Tasks step in the order they were queued. Handler coroutines resume after
				// Update, so a task they queue is first stepped in the next frame's Update.
				task.func(task);
			}
		}
		// The touch recorded by OnTouched is cleared after the tasks have seen it, so one touch
		// affects a single frame of touchwait_move and message_move.
		touchFlag = false;
		chara_anim();

		// eventend and questtalkend only raise finishFlag. The closing fade and the panel teardown
		// start here, on their own coroutine.
		if( finishFlag )
		{
			finishFlag = false;
			StartCoroutine(EndTalkEventScene());
		}
	}

	/// <summary>
	/// Only the currently shown character of each side animates.
	/// </summary>
	private void chara_anim()
	{
		chara_animmove(left_chara_id,sideType.LEFT);
		chara_animmove(right_chara_id,sideType.RIGHT);
	}

	/// <summary>
	/// Advances the side's overlay sequence by time. Each step lasts frame/60 seconds, after which
	/// the current overlay is hidden and the next step's overlay shown, wrapping to step 0. With
	/// steps {1,6},{2,6},{0,12}, overlay 1 shows for 0.1 s, overlay 2 for 0.1 s, then none for 0.2
	/// s, repeating.
	/// </summary>
	private void chara_animmove(int charaid,sideType sidetype)
	{
		CharacterInfo info = getTargetInfo(charaid,sidetype);

		if(info == null || !info.animflag)
		{
			return;
		}

		if(info != null && info.animinfo != null && info.animinfo.Count != 0)
		{
			// Resets the cursor when the step list has become shorter, for example after
			// clranimframe and fewer new steps.
			if(info.nowid >= info.animinfo.Count)
			{
				info.nowid = 0;
			}

			info.timer += Time.deltaTime;

			float wait = info.animinfo [info.nowid].frame / FrameRate;
			if (info.timer > wait)
			{
				// Subtracting keeps the leftover time instead of zeroing it, so step lengths do
				// not drift with frame time.
				info.timer -= wait;

				int texid = info.animinfo[info.nowid].texid;
				// texid 0 means no overlay; other ids index animtex at texid-1, because overlay
				// ids start at 1.
				if(texid > 0)
				{
					setAlpha(info.animtex[texid-1],0);
				}

				info.nowid++;
				if(info.nowid >= info.animinfo.Count)
				{
					info.nowid = 0;
				}

				texid = info.animinfo[info.nowid].texid;
				if(texid > 0)
				{
					setAlpha(info.animtex[texid-1],1);
				}
			}
		}
	}

	/// <summary>
	/// Empties the shared static loader. The object itself stays, and coInitialize reuses it and
	/// queues the folders again.
	/// </summary>
	void OnDestroy()
	{
		if (assetHolder != null)
		{
			assetHolder.Clear();
		}
	}

	private static bool touchFlag = false;
	/// <summary>
	/// Static touch handler. It only records the touch, which Update's tasks read before Update
	/// clears it.
	/// </summary>
	public static void OnTouched(object sender, ScreenTouchEventArgs args)
	{
		touchFlag = true;
	}

	/// <summary>
	/// Must run before the other entry points. It creates the event and task lists, a fresh message
	/// state with empty lines, and the three command tables.
	/// </summary>
	public void Initialize()
	{
		DebugTool.Log("TalkEventManger::Initialize()");

		// Drops a finish request left over from a previous event.
		finishFlag = false;

		event_data = new List<EventData>();
		move_task = new List<MoveTask>();
		// The dispspeed of the new message task is 0, so message_move shows text at once until a
		// dispspeed row sets a speed.
		message_task = new MessageTask();
		message_task.title = string.Empty;
		message_task.basemes = new string[]
		{
			string.Empty,
			string.Empty,
			string.Empty
		};
		message_task.dispmes = new string[]
		{
			string.Empty,
			string.Empty,
			string.Empty
		};

		// Script command table searched by getCommandString. The text before '(' must equal one
		// command string exactly, and the type list decides how each comma-separated value is
		// checked. Entries without a list accept values unchecked.
		command_list = new List<TalkEventManager.CommandList>()
		{
			new CommandList(){command_id = commandType.SETBG, command = "setbg", arg = new List<argType>(){argType.STRING, argType.BOOL, argType.INT, argType.INT}},
			new CommandList(){command_id = commandType.SETBGALPHA, command = "setbgalpha", arg = new List<argType>(){argType.FLOAT, argType.INT}},
			new CommandList(){command_id = commandType.SETLEFT, command = "setleft", arg = new List<argType>(){argType.STRING, argType.INT, argType.BOOL}},
			new CommandList(){command_id = commandType.SETRIGHT, command = "setright", arg = new List<argType>(){argType.STRING, argType.INT, argType.BOOL}},
			new CommandList(){command_id = commandType.SETANIMTEXL, command = "setanimtexl", arg = new List<argType>(){argType.INT, argType.STRING}},
			new CommandList(){command_id = commandType.SETANIMTEXR, command = "setanimtexr", arg = new List<argType>(){argType.INT, argType.STRING}},
			new CommandList(){command_id = commandType.CLRANIMTEXL, command = "clranimtexl", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.CLRANIMTEXR, command = "clranimtexr", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.SETANIMFRAMEL, command = "setanimframel", arg = new List<argType>(){argType.INT, argType.INT, argType.INT}},
			new CommandList(){command_id = commandType.SETANIMFRAMER, command = "setanimframer", arg = new List<argType>(){argType.INT, argType.INT, argType.INT}},
			new CommandList(){command_id = commandType.CLRANIMFRAMEL, command = "clranimframel", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.CLRANIMFRAMER, command = "clranimframer", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.CHANGELEFT, command = "changeleft", arg = new List<argType>(){argType.INT, argType.INT}},
			new CommandList(){command_id = commandType.CHANGERIGHT, command = "changeright", arg = new List<argType>(){argType.INT, argType.INT}},
			new CommandList(){command_id = commandType.MOVEINLEFT, command = "moveinleft", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.MOVEINRIGHT, command = "moveinright", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.MOVEOUTLEFT, command = "moveoutleft", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.MOVEOUTRIGHT, command = "moveoutright", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.MOVEINWINDOW, command = "moveinwindow", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.MOVEOUTWINDOW, command = "moveoutwindow", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.WAIT, command = "wait", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.TOUCHWAIT, command = "touchwait", arg = new List<argType>(){argType.INT, argType.BOOL}},
			new CommandList(){command_id = commandType.FADEIN, command = "fadein"},
			new CommandList(){command_id = commandType.FADEOUT, command = "fadeout"},
			new CommandList(){command_id = commandType.FADECOLOR, command = "fadecolor", arg = new List<argType>(){argType.INT, argType.INT, argType.INT}},
			new CommandList(){command_id = commandType.TITLE, command = "title"},
			new CommandList(){command_id = commandType.MESSAGE, command = "message", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.DISPMESSAGE, command = "dispmessage"},
			new CommandList(){command_id = commandType.RESETMESSAGE, command = "resetmessage"},
			new CommandList(){command_id = commandType.SHAKELR, command = "shakelr", arg = new List<argType>(){argType.INT, argType.INT, argType.INT}},
			new CommandList(){command_id = commandType.SHAKEUD, command = "shakeud", arg = new List<argType>(){argType.INT, argType.INT, argType.INT}},
			new CommandList(){command_id = commandType.FLASH, command = "flash", arg = new List<argType>(){argType.INT, argType.INT, argType.INT}},
			new CommandList(){command_id = commandType.PLAYBGM, command = "playbgm", arg = new List<argType>(){argType.STRING}},
			new CommandList(){command_id = commandType.STOPBGM, command = "stopbgm"},
			new CommandList(){command_id = commandType.FADEBGM, command = "fadebgm", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.PLAYSE, command = "playse", arg = new List<argType>(){argType.STRING, argType.INT}},
			new CommandList(){command_id = commandType.CALLTUTORIAL, command = "calltutorial"},
			new CommandList(){command_id = commandType.WAITLOADTUTO, command = "waitloadtutorial"},
			new CommandList(){command_id = commandType.WAITTUTORIAL, command = "waittutorial"},
			new CommandList(){command_id = commandType.ENDTUTORIAL, command = "endtutorial"},
			new CommandList(){command_id = commandType.TALKEVNTDISP, command = "talkeventdisp", arg = new List<argType>(){argType.BOOL}},
			new CommandList(){command_id = commandType.MAINDISP, command = "maindisp", arg = new List<argType>(){argType.BOOL}},
			new CommandList(){command_id = commandType.USERSTEP, command = "userstep", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.EVENTEND, command = "eventend"},
			new CommandList(){command_id = commandType.DISPSPEED, command = "dispspeed", arg = new List<argType>(){argType.INT}},
			new CommandList(){command_id = commandType.QUESTTALKEND, command = "questtalkend"},
		};

		// Tags written as <command> inside message and title text. transArg swaps playername for
		// the user's name and every other tag for its replace text.
		static_inline = new List<TalkEventManager.CommandList>()
		{
			new CommandList(){ command_id = commandType.PLAYERNAME, command = "playername", replace = "プレイヤー名"},
			new CommandList(){ command_id = commandType.RIVALTITLE, command = "rivaltitle", replace = "ライ　ライバル"},
			new CommandList(){ command_id = commandType.RIVALNAME, command = "rivalname", replace = "ライバル"},
			new CommandList(){ command_id = commandType.NAVITITLE, command = "navititle", replace = "星崎　まなみ"},
			new CommandList(){ command_id = commandType.NAVINAME, command = "naviname", replace = "まなみ"},
		};

		dynamic_inline = new List<TalkEventManager.CommandList>()
		{
			new CommandList(){command_id = commandType.DISPSPEED, command = "dispspeed", arg = new List<argType>(){argType.INT}},
		};
	}

	/// <summary>
	/// 演出AssetBundle読み込み
	/// </summary>
	public IEnumerator coInitialize()
	{
		// Creates the shared loader once and queues both talk-event folders. It then yields every
		// frame until the loader's callback has run LoadEnd and cleared load_flag, so PlayEvent
		// can read from the loader afterwards.
		DebugTool.Log("TalkEventManager::coInitialize()");

		if (assetHolder == null)
		{
			assetHolder = new AssetHolder(AssetResource.assetLoader);
		}
		assetHolder.AddLoadAsset(TalkEventDir);
		assetHolder.AddLoadAsset(TalkEventTexDir);
		bool load_flag = true;
		assetHolder.StartLoadAsset(() =>
		{
			LoadEnd();
			load_flag = false;
		});

		while (load_flag)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// Parses the event list CSV into TalkEventList as soon as loading ends, before coInitialize
	/// returns.
	/// </summary>
	private void LoadEnd()
	{
		string csv = assetHolder.GetString(TalkEventDir + TalkEventListName);
		TalkEventList.Initialize(csv);
	}

	/// <summary>
	/// Positions the reparented panel: unit scale and a z of 10. The message panel is moved to y
	/// -640, and moveinwindow later animates it toward y 0.
	/// </summary>
	private void InitMenu()
	{
		GameObject root = main.Find("Panel(TalkEvent)", "UI Root (2D)");
		objectPanelTalkEvent = root;
		root.transform.localScale = new Vector3(1, 1, 1);
		Vector3 rootPos = root.transform.localPosition;
		rootPos.z = 10;
		root.transform.localPosition = rootPos;
		GameObject objectMessage = Util.Find(root, "Panel(game)/Panel(message)");
		Vector3 pos = objectMessage.transform.localPosition;
		pos.y = -640;
		objectMessage.transform.localPosition = pos;

	}

	/// <summary>
	/// 演出シーンのロード
	/// </summary>
	public IEnumerator LoadTalkEventScene()
	{
		// Fades out and loads the TalkEvent scene additively. It moves that scene's
		// Panel(TalkEvent) under the main UI root's DialogCamera and destroys the rest of the
		// loaded root, then fades in and plays the event. A listType of 0 ends the coroutine at
		// once.
		DebugTool.Log("TalkEventManger::LoadTalkEventScene()");
		if(listType == 0)
		{
			yield break;
		}
		WebUtil.SetWaitPanel(false);
		main.SetNowLodingPanel(true);

		// The first loop retries until the fade is accepted, and the second waits for it to end;
		// every fade in this class follows the same two-loop pattern.
		while (!fadeOut())
		{
			yield return 0;
		}
		while (isFade())
		{
			yield return 0;
		}
		AsyncOperation async = Application.LoadLevelAdditiveAsync("TalkEvent");
		yield return async;
		main.SetNowLodingPanel(false);

		GameObject root = main.Find("DialogCamera", "UI Root (2D)");
		GameObject parent = Util.FindActive("UI Root (TalkEvent)", true);
		GameObject talkroot = Util.Find(parent,"Panel(TalkEvent)");
		// Reparenting before Destroy(parent) keeps the panel alive, since destroying a GameObject
		// also destroys the children it still has.
		talkroot.transform.parent = root.transform;
		Destroy(parent);

		InitMenu();

		while (!fadeIn())
		{
			yield return 0;
		}
		while (isFade())
		{
			yield return 0;
		}
		
		yield return StartCoroutine(PlayEvent());
	}

	/// <summary>
	/// Started by Update when finishFlag is set. The panel is destroyed and its static reference
	/// cleared while the screen is faded out, and the screen then fades back in.
	/// </summary>
	IEnumerator EndTalkEventScene()
	{
		while (!fadeOut())
		{
			yield return 0;
		}
		while (isFade())
		{
			yield return 0;
		}

		Destroy(objectPanelTalkEvent);
		objectPanelTalkEvent = null;

		while (!fadeIn())
		{
			yield return 0;
		}
		while (isFade())
		{
			yield return 0;
		}

		yield return 0;
	}

	/// <summary>
	/// 演出再生
	/// </summary>
	public IEnumerator PlayEvent()
	{

		DebugTool.Log("TalkEventManger::PlayEvent()");

		// Every command id that getCommandString can return, other than NON and COMMENT, has an
		// entry here, so the lookup in the loop below finds a handler.
		Dictionary<commandType, Func<EventData,IEnumerator>> map = new Dictionary<commandType, Func<EventData,IEnumerator>>();
		map.Add(commandType.SETBG, setbg);
		map.Add(commandType.SETBGALPHA, setbgalpha);
		map.Add(commandType.SETLEFT, setleft);
		map.Add(commandType.SETRIGHT, setright);
		map.Add(commandType.SETANIMTEXL, setanimtexl);
		map.Add(commandType.SETANIMTEXR, setanimtexr);
		map.Add(commandType.CLRANIMTEXL, clranimtexl);
		map.Add(commandType.CLRANIMTEXR, clranimtexr);
		map.Add(commandType.SETANIMFRAMEL, setanimframel);
		map.Add(commandType.SETANIMFRAMER, setanimframer);
		map.Add(commandType.CLRANIMFRAMEL, clranimframel);
		map.Add(commandType.CLRANIMFRAMER, clranimframer);
		map.Add(commandType.CHANGELEFT, changeleft);
		map.Add(commandType.CHANGERIGHT, changeright);
		map.Add(commandType.MOVEINLEFT, moveinleft);
		map.Add(commandType.MOVEINRIGHT, moveinright);
		map.Add(commandType.MOVEOUTLEFT, moveoutleft);
		map.Add(commandType.MOVEOUTRIGHT, moveoutright);
		map.Add(commandType.MOVEINWINDOW, moveinwindow);
		map.Add(commandType.MOVEOUTWINDOW, moveoutwindow);
		map.Add(commandType.WAIT, wait);
		map.Add(commandType.TOUCHWAIT, touchwait);
		map.Add(commandType.FADEIN, fadein);
		map.Add(commandType.FADEOUT, fadeout);
		map.Add(commandType.FADECOLOR, fadecolor);
		map.Add(commandType.TITLE, mestitle);
		map.Add(commandType.MESSAGE, message);
		map.Add(commandType.DISPMESSAGE, dispmessage);
		map.Add(commandType.RESETMESSAGE, resetmessage);
		map.Add(commandType.SHAKELR, shakelr);
		map.Add(commandType.SHAKEUD, shakeud);
		map.Add(commandType.FLASH, flash);
		map.Add(commandType.PLAYBGM, playbgm);
		map.Add(commandType.STOPBGM, stopbgm);
		map.Add(commandType.FADEBGM, fadebgm);
		map.Add(commandType.PLAYSE, playse);
		map.Add(commandType.CALLTUTORIAL, calltutorial);
		map.Add(commandType.WAITLOADTUTO, waitloadtuto);
		map.Add(commandType.WAITTUTORIAL, waittutorial);
		map.Add(commandType.ENDTUTORIAL, endtutorial);
		map.Add(commandType.TALKEVNTDISP, talkeventdisp);
		map.Add(commandType.MAINDISP, maindisp);
		map.Add(commandType.USERSTEP, userstep);
		map.Add(commandType.EVENTEND, eventend);
		map.Add(commandType.DISPSPEED, dispspeed);
		map.Add(commandType.QUESTTALKEND, questtalkend);

		// The event file name comes from TalkEventList for listType and is read from the
		// already-loaded assets, so coInitialize must have finished.
		string eventPath = TalkEventDir + TalkEventList.data.getEventFileName(listType);
		DebugTool.Log("PlayEvent path:" + eventPath);
		string csv = assetHolder.GetString(eventPath);
		eventInitialize(csv);

		foreach( EventData row in event_data)
		{
			DebugTool.Log("map[row.command_id](row); " + row.command_id);
			if(row.command_id != commandType.NON)
			{
				// Yielding StartCoroutine makes the loop wait for the handler's whole coroutine.
				// Most handlers end after one frame while their MoveTask keeps running, so only
				// blocking handlers hold the script.
				yield return StartCoroutine(map[row.command_id](row));
			}
			// Recorded after the handler runs, so message sees the previous row's command while it
			// executes. NON rows are recorded too, and they break a run of message lines.
			oldCommand = row.command_id;
		}
		yield return 0;
	}

	/// <summary>
	/// 演出リスト読み込み
	/// </summary>
	public void eventInitialize(string csv)
	{
		// event_data is cleared first, so a second call replaces the script. COMMENT rows are
		// dropped, and unknown commands are kept as NON rows.
		List<EventBase> csv_data = CSVUtil.ToObject<EventBase>(csv);

		event_data.Clear();
		foreach( EventBase row in csv_data)
		{
			DebugTool.Log("command:" + row.command);
			DebugTool.Log("arg1:" + row.arg1);
			commandType command = commandType.NON;
			List<string> com = new List<string>();
			command = getCommandString(row.command,ref com);
			if(command != commandType.COMMENT)
			{
				if((command == commandType.MESSAGE)||(command == commandType.TITLE))
				{
					// Only message and title text gets inline tag replacement.
					row.arg1 = transArg(row.arg1);
				}
				
				EventData data = new EventData();
				data.command_id = command;
				data.command_arg = com;
				data.arg = new List<string>(){row.arg1};
				event_data.Add(data);

				string dbg = "\n";
				dbg += "event_data.command_id = " + data.command_id + "\n";
				for(int i=0;i<data.command_arg.Count;i++)
				{
					dbg += "event_data.command_arg(" + i + ") = " + data.command_arg[i] + "\n";
				}
				for(int i=0;i<data.arg.Count;i++)
				{
					dbg += "event_data.arg(" + i + ") = " + data.arg[i] + "\n";
				}
				DebugTool.Log(dbg);
			}
		}
	}

	/// <summary>
	/// Returns empty text unchanged. Otherwise each &lt;tag&gt; from static_inline is replaced
	/// everywhere in the text, so "Hi &lt;playername&gt;" becomes "Hi " followed by the user's
	/// name.
	/// </summary>
	private string transArg(string arg)
	{
		if(arg.Length > 0)
		{
			foreach(CommandList inline in static_inline)
			{
				if(inline.command_id == commandType.PLAYERNAME)
				{
					arg = arg.Replace("<"+inline.command+">",UserData.userData.info.user_name);
				}
				else
				{
					arg = arg.Replace("<"+inline.command+">",inline.replace);
				}
			}
		}
		return arg;
	}

	/// <summary>
	/// Parses "name(a,b,c)", where r_pos is the index of '(' and l_pos the index of ')'. Text
	/// starting with "//" is a comment. The name is the text before '(' or else the whole text.
	/// Values are cut at commas up to ')', checked against the entry's types and appended to com.
	/// "setleft(a.png,x,yes)" gives SETLEFT with "a.png", "-1" and "false".
	/// </summary>
	private commandType getCommandString(string command, ref List<string> com)
	{
		commandType type = commandType.NON;
		int r_pos = command.IndexOf('(');
		int l_pos = command.IndexOf(')');

		if((command[0] == '/')&&(command[1] == '/'))
		{
			return commandType.COMMENT;
		}

		string search;

		// Without '(' the whole text is the name and no values are collected, so handlers fall
		// back to their defaults.
		if(r_pos <= 0)
		{
			search = command;
		}
		else
		{
			search = command.Substring(0, r_pos);
		}

		DebugTool.Log("search command:[" + search + "](" + command + ")");
		foreach(var com_list in command_list)
		{
			if( search == com_list.command )
			{
				type = com_list.command_id;
				int cnt = 0;
				int start_pos = r_pos+1;
				int now_arg = 0;
				if(r_pos > 0)
				{
					do
					{
						cnt = command.IndexOf(',', start_pos);
						// The last value ends at ')' rather than at a comma past it, and the loop
						// stops once a cut has reached l_pos.
						if((cnt < 0)||(cnt > l_pos))
						{
							cnt = l_pos;
						}
						string arg = command.Substring(start_pos, cnt - start_pos);

						DebugTool.Log(com_list.command + ":arg[" + now_arg + "]:" + arg);

						// Surplus values are logged but still appended, and handlers read values
						// by index.
						if(com_list.arg == null || com_list.arg.Count <= now_arg)
						{
							DebugTool.Log("引数が、多く指定されています。command:" + command);
						}
						else
						{
							switch(com_list.arg[now_arg])
							{
							case argType.STRING:
								break;
							case argType.INT:
								int i;
								if(!int.TryParse(arg,out i))
								{
									DebugTool.Log("引数が、数値でありません。command:[" + command + "]:" + arg);
									arg = InvalidArg.ToString();
								}
								break;
							case argType.FLOAT:
								float f;
								if(!float.TryParse(arg,out f))
								{
									DebugTool.Log("引数が、数値でありません。command:[" + command + "]:" + arg);
									arg = InvalidArg.ToString();
								}
								break;
							case argType.BOOL:
								if((arg != "true") && (arg != "false"))
								{
									DebugTool.Log("引数が、BOOL値でありません。command:[" + command + "]:" + arg);
									arg = "false";	// falseは無効値
								}
								break;
							}
						}
						com.Add(arg);
						now_arg++;
						start_pos = cnt+1;
					}while(cnt < l_pos);
				}
			}
		}
		// Unknown names are logged and become NON rows, which PlayEvent skips.
		if(type == commandType.NON)
		{
			DebugTool.Log("存在しないコマンドが設定されています。command:" + command);
			return commandType.NON;
		}

		return type;
	}


	/// <summary>
	/// setbg(name, fix, width, height). fix defaults to true when missing. Width and height are
	/// read only when both are present and stay -1 otherwise. For setbg(sky.png,false,800,-1), the
	/// width is 800 and the height comes from the texture.
	/// </summary>
	private IEnumerator setbg(EventData event_data)
	{
		bool fixflag = true;
		int x = InvalidArg;
		int y = InvalidArg;
		if(event_data.command_arg.Count == 0)
		{
			yield break;
		}
		if(event_data.command_arg.Count > 1)
		{
			if(event_data.command_arg[1] == "true")
			{
				fixflag = true;
			}
			else
			{
				fixflag = false;
			}
		}
		if(event_data.command_arg.Count > 3)
		{
			x = int.Parse(event_data.command_arg[2]);
			y = int.Parse(event_data.command_arg[3]);
		}

		DebugTool.Log("x : " + x + " y : " + y);
		commandSetBg2(event_data.command_arg[0],fixflag,x,y);
		yield return 0;
	}

	/// <summary>
	/// setbgalpha(alpha, frames). An alpha below 0, including the -1 marker, means 1. Without a
	/// frame count the alpha is applied at once through a single bgalpha_move call; otherwise a
	/// queued task moves bgAlpha linearly.
	/// </summary>
	private IEnumerator setbgalpha(EventData event_data)
	{
		int frame = InvalidArg;

		BgAlphaMoveTask task = new BgAlphaMoveTask();
		task.alpha = 1;
		task.obj = bgObject;
		task.add = 0;
		task.finish = false;
		task.func = bgalpha_move;

		if(event_data.command_arg.Count > 0)
		{
			task.alpha = float.Parse(event_data.command_arg[0]);
			if(task.alpha < 0)
			{
				task.alpha = 1;
			}
		}
		if(event_data.command_arg.Count > 1)
		{
			frame = int.Parse(event_data.command_arg[1]);
		}

		if(frame == InvalidArg)
		{
			task.finish = true;
			bgalpha_move(task);
		}
		else
		{
			// Step per 60 fps frame. Going from 1 to 0.25 over 30 frames gives -0.025 per frame,
			// about half a second.
			task.add = (task.alpha-bgAlpha)/frame;
			move_task.Add(task);
		}
		yield return 0;
	}

	/// <summary>
	/// Scales the step by Time.deltaTime*60, so the fade takes the same time at any frame rate. The
	/// task finishes once bgAlpha passes the target, and bgAlpha then snaps to it.
	/// </summary>
	private bool bgalpha_move(MoveTask t)
	{
		BgAlphaMoveTask task = (BgAlphaMoveTask)t;
		float add = Time.deltaTime*FrameRate*task.add;
		bgAlpha += add;
		if(task.add > 0)
		{
			if(bgAlpha > task.alpha)
			{
				task.finish = true;
			}
		}
		else
		{
			if(bgAlpha <= task.alpha)
			{
				task.finish = true;
			}
		}
		if(task.finish)
		{
			bgAlpha = task.alpha;
		}
		setAlpha(task.obj,bgAlpha);
		return true;
	}

	/// <summary>
	/// Resumes overlay animation where it stopped; only slots that have an overlay list are
	/// affected.
	/// </summary>
	private void on_anim(CharacterInfo info)
	{
		if(info != null && info.animtex != null)
		{
			info.animflag = true;
		}
	}

	/// <summary>
	/// Hides every overlay and rewinds the sequence, so the slot restarts from step 0 when on_anim
	/// runs again.
	/// </summary>
	private void off_anim(CharacterInfo info)
	{
		if(info != null && info.animtex != null)
		{
			foreach(GameObject tex in info.animtex)
			{
				setAlpha(tex,0);
			}
			info.nowid = 0;
			info.timer = 0;
			info.animflag = false;
		}
	}

	/// <summary>
	/// Destroys the slot's objects under the side anchor, found by name, for object ids 0 through
	/// animtex.Count. That covers the base image at id 0 and each overlay. Both lists are then
	/// emptied, and ids without a slot are left alone.
	/// </summary>
	private void clr_anim(int charaid,sideType sidetype)
	{
		Dictionary<int, CharacterInfo> chara = null;
		GameObject parent;
		if(sidetype == sideType.LEFT)
		{
			parent = Util.Find(objectPanelTalkEvent, "Panel(game)/Sprite(left)");
			chara = left_chara;
			DebugTool.Log("clr_anim left");
		}
		else
		{
			parent = Util.Find(objectPanelTalkEvent, "Panel(game)/Sprite(right)");
			chara = right_chara;
			DebugTool.Log("clr_anim right");
		}

		CharacterInfo info = null;
		if(chara.TryGetValue(charaid,out info))
		{
			for(int i = 0; i <= info.animtex.Count; i++)
			{
				GameObject obj = Util.Find(parent, getObjectName(charaid,i), false);
				if(obj != null)
				{
					DebugTool.Log("clr_anim:" + getObjectName(charaid,i));
					Destroy(obj);
				}
			}
			info.animtex.Clear();
			info.animinfo.Clear();
		}
	}

	/// <summary>
	/// Handles setleft and setright with (texture, id, flag). An id below 0 becomes 0, the old
	/// objects for that id are destroyed, and a new CharacterInfo with animation on replaces the
	/// entry.
	/// </summary>
	private void init_setchara(EventData event_data, sideType sidetype)
	{
		int charaid = 0;
		bool light = false;
		Dictionary<int, CharacterInfo> chara = null;
		int othercharaid;
		if(event_data.command_arg.Count == 0)
		{
			return;
		}
		GameObject parent;
		if(sidetype == sideType.LEFT)
		{
			chara = left_chara;
			othercharaid = left_chara_id;
			parent = Util.Find(objectPanelTalkEvent, "Panel(game)/Sprite(left)");
		}
		else
		{
			chara = right_chara;
			othercharaid = right_chara_id;
			parent = Util.Find(objectPanelTalkEvent, "Panel(game)/Sprite(right)");
		}
		if(event_data.command_arg.Count > 1)
		{
			charaid = int.Parse(event_data.command_arg[1]);
			if(charaid < 0)
			{
				charaid = 0;
			}
		}
		if(event_data.command_arg.Count > 2)
		{
			if(event_data.command_arg[2] == "true")
			{
				light = true;
			}
		}

		clr_anim(charaid,sidetype);

		chara[charaid] = new CharacterInfo();

		chara[charaid].animinfo = new List<AnimationInfo>();
		chara[charaid].animtex = new List<GameObject>();
		chara[charaid].animflag = true;
		chara[charaid].sizex = commandSetChara(sidetype,event_data.command_arg[0],charaid);

		// When the third value is "true", the whole side anchor is moved out by the character
		// width, the same offset movechara slides from, so a following movein starts there.
		if(light)
		{
			Vector3 pos = Vector3.zero;
			if(sidetype == sideType.LEFT)
			{
				pos.x = -chara[charaid].sizex;
			}
			else
			{
				pos.x = chara[charaid].sizex;
			}
			parent.transform.localPosition = pos;
		}

		// A character that is not the side's current one is loaded hidden and can be revealed by
		// changeleft or changeright. For example, setleft(a.png,1) while left_chara_id is 0 stays
		// invisible.
		if(charaid != othercharaid)
		{
			setAlpha(chara[charaid].texture,0);
		}
	}

	private IEnumerator setleft(EventData event_data)
	{
		init_setchara(event_data, sideType.LEFT);
		yield return 0;
	}

	private IEnumerator setright(EventData event_data)
	{
		init_setchara(event_data, sideType.RIGHT);
		yield return 0;
	}

	/// <summary>
	/// setanimtex(id, texture) loads the texture as the next overlay of an existing slot, hidden
	/// until the animation shows it. Too few values or a negative id do nothing.
	/// </summary>
	private void setanimtex(EventData event_data, sideType sidetype)
	{
		int charaid;
		if(event_data.command_arg.Count < 2)
		{
			return;
		}
		charaid = int.Parse(event_data.command_arg[0]);
		if(charaid < 0)
		{
			return;
		}
		commandSetChara(sidetype,event_data.command_arg[1],charaid,true);
	}

	private IEnumerator setanimtexl(EventData event_data)
	{
		setanimtex(event_data, sideType.LEFT);
		yield return 0;
	}

	private IEnumerator setanimtexr(EventData event_data)
	{
		setanimtex(event_data, sideType.RIGHT);
		yield return 0;
	}

	private void clranimtex(EventData event_data, sideType sidetype)
	{
		int charaid;
		if(event_data.command_arg.Count < 1)
		{
			return;
		}
		charaid = int.Parse(event_data.command_arg[0]);
		if(charaid < 0)
		{
			return;
		}
		clr_anim(charaid,sidetype);
	}

	private IEnumerator clranimtexl(EventData event_data)
	{
		clranimtex(event_data, sideType.LEFT);
		yield return 0;
	}

	private IEnumerator clranimtexr(EventData event_data)
	{
		clranimtex(event_data, sideType.RIGHT);
		yield return 0;
	}

	/// <summary>
	/// Returns null when the side has no slot for that id.
	/// </summary>
	private CharacterInfo getTargetInfo(int charaid,sideType sidetype)
	{
		CharacterInfo info = null;

		if(sidetype == sideType.LEFT)
		{
			left_chara.TryGetValue(charaid,out info);
		}
		else
		{
			right_chara.TryGetValue(charaid,out info);
		}
		return info;
	}

	/// <summary>
	/// setanimframe(id, texid, frames) appends one step to the slot's sequence. Steps play in the
	/// order these rows appear.
	/// </summary>
	private void setanimframe(EventData event_data, sideType sidetype)
	{
		int charaid;
		CharacterInfo info = null;
		if(event_data.command_arg.Count < 3)
		{
			return;
		}
		charaid = int.Parse(event_data.command_arg[0]);
		if(charaid < 0)
		{
			return;
		}

		info = getTargetInfo(charaid,sidetype);

		if(info == null)
		{
			return;
		}

		AnimationInfo a = new AnimationInfo();
		a.texid = int.Parse(event_data.command_arg[1]);	
		a.frame = int.Parse(event_data.command_arg[2]);	

		info.animinfo.Add(a);
	}
	
	private IEnumerator setanimframel(EventData event_data)
	{
		setanimframe(event_data, sideType.LEFT);
		yield return 0;
	}
	
	private IEnumerator setanimframer(EventData event_data)
	{
		setanimframe(event_data, sideType.RIGHT);
		yield return 0;
	}
	
	/// <summary>
	/// Empties the sequence but keeps the overlay images, so new setanimframe rows can reuse them.
	/// </summary>
	private void clranimframe(EventData event_data, sideType sidetype)
	{
		int charaid;
		CharacterInfo info = null;
		if(event_data.command_arg.Count < 1)
		{
			return;
		}
		charaid = int.Parse(event_data.command_arg[0]);	
		if(charaid < 0)
		{
			return;
		}

		info = getTargetInfo(charaid,sidetype);

		if(info == null)
		{
			return;
		}

		info.animinfo.Clear();
	}
	
	private IEnumerator clranimframel(EventData event_data)
	{
		clranimframe(event_data, sideType.LEFT);
		yield return 0;
	}
	
	private IEnumerator clranimframer(EventData event_data)
	{
		clranimframe(event_data, sideType.RIGHT);
		yield return 0;
	}

	/// <summary>
	/// changeleft and changeright(newid, frames) cross-fade from the side's current character to
	/// newid. The old slot's animation stops and the new one's starts at once. A missing frame
	/// count means 30, and zero or less switches immediately. The shown id changes only when the
	/// fade ends.
	/// </summary>
	private void init_changechara(EventData event_data, sideType sidetype)
	{
		ChangeCharaTask task = new ChangeCharaTask();
		CharacterInfo info1 = null,info2 = null;
		Dictionary<int, CharacterInfo> chara = null;
		int oldid;
		if(event_data.command_arg.Count == 0)
		{
			return;
		}

		if(sidetype == sideType.LEFT)
		{
			chara = left_chara;
			oldid = left_chara_id;
		}
		else
		{
			chara = right_chara;
			oldid = right_chara_id;
		}

		task.alpha = 0;
		task.obj = null;
		task.aft = null;
		task.add = 0;
		task.finish = false;
		task.func = changechara_move;
		task.newid = InvalidArg;
		task.sidetype = sidetype;

		if(event_data.command_arg.Count > 0)
		{
			task.newid = int.Parse(event_data.command_arg[0]);
		}

		chara.TryGetValue(oldid, out info1);
		chara.TryGetValue(task.newid, out info2);

		if(info1 != null)
		{
			task.obj = info1.texture;
			off_anim(info1);
		}
		if(info2 != null)
		{
			task.aft = info2.texture;
			on_anim(info2);
		}

		int waittime = DefMoveTime;
		if(event_data.command_arg.Count > 1)
		{
			waittime = int.Parse(event_data.command_arg[1]);
		}

		if(waittime <= 0)
		{
			task.finish = true;
			changechara_move(task);
		}
		else
		{
			// For example, 30 frames gives a step of 1/30 per 60 fps frame, about half a second.
			task.add = 1f/waittime;
			move_task.Add(task);
		}
	}

	/// <summary>
	/// Raises alpha by the step scaled with Time.deltaTime*60, drawing the new image at alpha and
	/// the old one at 1 - alpha. On finishing it sets the side's current id. A missing slot leaves
	/// its object null, which setAlpha ignores.
	/// </summary>
	private bool changechara_move(MoveTask t)
	{
		ChangeCharaTask task = (ChangeCharaTask)t;
		float add = Time.deltaTime*FrameRate*task.add;
		task.alpha += add;
		if(task.alpha >= 1)
		{
			task.finish = true;
		}
		if(task.finish)
		{
			task.alpha = 1;
			if(task.sidetype == sideType.LEFT)
			{
				left_chara_id = task.newid;
			}
			else
			{
				right_chara_id = task.newid;
			}
		}
		setAlpha(task.aft,task.alpha);
		setAlpha(task.obj,1-task.alpha);
		return true;
	}

	private IEnumerator changeleft(EventData event_data)
	{
		init_changechara(event_data, sideType.LEFT);
		yield return 0;
	}

	private IEnumerator changeright(EventData event_data)
	{
		init_changechara(event_data, sideType.RIGHT);
		yield return 0;
	}

	/// <summary>
	/// The slide wrappers wait for movechara or movewindow as a nested coroutine. That still takes
	/// only one frame, because those methods just queue a task.
	/// </summary>
	private IEnumerator moveinleft(EventData event_data)
	{
		yield return StartCoroutine(movechara(event_data,sideType.LEFT,ioType.IN));
	}
	
	private IEnumerator moveinright(EventData event_data)
	{
		yield return StartCoroutine(movechara(event_data,sideType.RIGHT,ioType.IN));
	}
	
	private IEnumerator moveoutleft(EventData event_data)
	{
		yield return StartCoroutine(movechara(event_data,sideType.LEFT,ioType.OUT));
	}
	
	private IEnumerator moveoutright(EventData event_data)
	{
		yield return StartCoroutine(movechara(event_data,sideType.RIGHT,ioType.OUT));
	}

	private IEnumerator moveinwindow(EventData event_data)
	{
		yield return StartCoroutine(movewindow(event_data,ioType.IN));
	}
	
	private IEnumerator moveoutwindow(EventData event_data)
	{
		yield return StartCoroutine(movewindow(event_data,ioType.OUT));
	}

	/// <summary>
	/// Builds a slide task. The duration is in frames, with a missing value or -1 meaning 30, and
	/// is converted to seconds per unit of timer. A slide in runs the timer from 0 to 1 and a slide
	/// out from 1 to 2.
	/// </summary>
	private ObjectMoveTask init_movetask(EventData event_data, ioType io_flag)
	{
		ObjectMoveTask task = new ObjectMoveTask();
		task.command_id = event_data.command_id;
		task.movetime = -1;
		task.offset = 0;
		task.obj = null;
		task.timer = 0;
		task.endtime = 0;
		task.finish = false;
		task.func = object_move;

		if(event_data.command_arg.Count > 0)
		{
			task.movetime = float.Parse(event_data.command_arg[0]);
		}
		if(task.movetime == -1)
		{
			task.movetime = DefMoveTime;
		}
		task.movetime = task.movetime / FrameRate;

		DebugTool.Log("movetime :" + task.movetime);

		if(io_flag == ioType.IN)
		{
			task.timer = 0;
			task.endtime = 1;
		}
		else
		{
			task.timer = 1;
			task.endtime = 2;
		}
		return task;
	}

	/// <summary>
	/// The offset is the current character's width, negative on the left side, so the slide comes
	/// from beyond that side; the side's current id must have a slot.
	/// </summary>
	private IEnumerator movechara(EventData event_data, sideType lr_flag, ioType io_flag)
	{
		ObjectMoveTask task = init_movetask( event_data, io_flag);

		if(lr_flag == sideType.LEFT)
		{
			task.obj = Util.Find(objectPanelTalkEvent, "Panel(game)/Sprite(left)");
			task.offset = -left_chara[left_chara_id].sizex;
		}
		else
		{
			task.obj = Util.Find(objectPanelTalkEvent, "Panel(game)/Sprite(right)");
			task.offset = right_chara[right_chara_id].sizex;
		}
		
		move_task.Add(task);
		yield return 0;
	}

	/// <summary>
	/// Slides the message panel vertically. The offset is -320 minus the top edge of bgComment (its
	/// y plus half its height), so y -200 and height 240 give -320 - (-80) = -240.
	/// </summary>
	private IEnumerator movewindow(EventData event_data, ioType io_flag)
	{
		ObjectMoveTask task = init_movetask( event_data, io_flag);

 		GameObject objectCommentObj = Util.Find(objectPanelTalkEvent, "Panel(game)/Panel(message)/bgComment");
 		task.obj = Util.Find(objectPanelTalkEvent, "Panel(game)/Panel(message)");
		DebugTool.Log("obj.transform.localPosition.y : " + objectCommentObj.transform.localPosition.y);
		DebugTool.Log("obj.transform.localScale.y / 2 : " + objectCommentObj.transform.localScale.y / 2);
 		task.offset = -640 + 320 - (objectCommentObj.transform.localPosition.y + objectCommentObj.transform.localScale.y / 2);

		move_task.Add(task);
		yield return 0;
	}


	/// <summary>
	/// Position is offset*(1 - sin(timer*90°)). Sliding in moves it from offset to 0 as the timer
	/// goes 0 to 1, and sliding out moves it from 0 to offset as the timer goes 1 to 2, easing near
	/// 0. At timer 0.5 the object sits at about 0.29 of the offset. Window tasks move y, character
	/// tasks move x.
	/// </summary>
	private bool object_move(MoveTask t)
	{
		ObjectMoveTask task = (ObjectMoveTask)t;
		Vector3 pos = task.obj.transform.localPosition;


		task.timer += Time.deltaTime*(1/task.movetime);
		if(task.timer > task.endtime)
		{
			task.timer = task.endtime;
			task.finish = true;
		}
		
		float sabun;
		double rad = deg2rad(task.timer*90);
		double sin = Math.Sin(rad);

		sabun = (float)(1-sin);
		sabun *= task.offset;

		if((task.command_id == commandType.MOVEINWINDOW)||(task.command_id == commandType.MOVEOUTWINDOW))
		{
			pos.y = sabun;
		}
		else
		{
			pos.x = sabun;
		}
		task.obj.transform.localPosition = pos;
		return task.finish;
	}

	/// <summary>
	/// wait(frames). A positive count waits frames/60 seconds, so 90 gives 1.5 s. Zero, missing or
	/// invalid waits until Update has removed every queued task, which holds the script until
	/// running effects end.
	/// </summary>
	private IEnumerator wait(EventData event_data)
	{
		float waittime = InvalidArg;
		if(event_data.command_arg.Count > 0)
		{
			waittime = int.Parse(event_data.command_arg[0]);
		}
		if(waittime <= 0)
		{
			if( move_task != null )
			{
				DebugTool.Log("wait(count) : " + move_task.Count);
				while( move_task.Count != 0 )
				{
					yield return 0;
				}
			}
		}
		else
		{
			waittime = waittime / FrameRate;
			DebugTool.Log("wait(time) : " + waittime);
			yield return new WaitForSeconds(waittime);
		}

		yield return 0;
	}

	/// <summary>
	/// touchwait(frames, icon) blocks the script until a touch or, with a positive count, until
	/// that many frames have passed; -1 or 0 waits for a touch only. The touch icon is shown unless
	/// the second value is something other than "true", and it is hidden again afterwards.
	/// </summary>
	private IEnumerator touchwait(EventData event_data)
	{
		TouchWaitMoveTask task = new TouchWaitMoveTask();
		task.command_id = event_data.command_id;
		task.obj = Util.Find(objectPanelTalkEvent, "IconTOUCH");
		task.timer = 0;
		task.endtime = 0;
		task.finish = false;
		task.dispflag = true;
		task.func = touchwait_move;

		if(event_data.command_arg.Count > 0)
		{
			task.endtime = int.Parse(event_data.command_arg[0]);
			if(task.endtime == -1)
			{
				task.endtime = 0;
			}
			else
			{
				task.endtime = task.endtime / FrameRate;
			}
		}
		if(event_data.command_arg.Count > 1)
		{
			if(event_data.command_arg[1] == "true")
			{
				task.dispflag = true;
			}
			else
			{
				task.dispflag = false;
			}
		}

		if(task.dispflag)
		{
			task.obj.SetActive(true);
		}

		move_task.Add(task);

		while(!task.finish)
		{
			yield return 0;
		}
		task.obj.SetActive(false);
		yield return 0;
	}

	/// <summary>
	/// A touch ends the wait even when a timeout is set, and an endtime of 0 means there is no
	/// timeout.
	/// </summary>
	private bool touchwait_move(MoveTask t)
	{
		TouchWaitMoveTask task = (TouchWaitMoveTask)t;
		if(touchFlag == true)
		{
			task.finish = true;
		}
		if(task.endtime > 0)
		{
			task.timer += Time.deltaTime;
			if(task.timer >= task.endtime)
			{
				task.finish = true;
			}
		}
		return true;
	}


	/// <summary>
	/// fadein and fadeout rows block the script until their fade has ended.
	/// </summary>
	private IEnumerator fadein(EventData event_data)
	{
		while (!fadeIn())
		{
			yield return 0;
		}
		while (isFade())
		{
			yield return 0;
		}
	}

	private IEnumerator fadeout(EventData event_data)
	{
		while (!fadeOut())
		{
			yield return 0;
		}
		while (isFade())
		{
			yield return 0;
		}
	}

	/// <summary>
	/// fadecolor(r, g, b). Each component defaults to 0 and is clamped to 0..255, so (300, -5, 128)
	/// becomes (255, 0, 128). Nothing changes while the drawer is null.
	/// </summary>
	private IEnumerator fadecolor(EventData event_data)
	{
		int r = 0;
		int g = 0;
		int b = 0;
		if(fade != null)
		{
			if(event_data.command_arg.Count > 0)
			{
				r = int.Parse(event_data.command_arg[0]);
			}
			if(event_data.command_arg.Count > 1)
			{
				g = int.Parse(event_data.command_arg[1]);
			}
			if(event_data.command_arg.Count > 2)
			{
				b = int.Parse(event_data.command_arg[2]);
			}
			if(r < 0)
			{
				r = 0;
			}
			if(r > 255)
			{
				r = 255;
			}
			if(g < 0)
			{
				g = 0;
			}
			if(g > 255)
			{
				g = 255;
			}
			if(b < 0)
			{
				b = 0;
			}
			if(b > 255)
			{
				b = 255;
			}
			fade.setColor(r,g,b);
		}

		yield return 0;
	}

	/// <summary>
	/// The title is kept until the next title row, and message_set draws it as the first line of
	/// the label.
	/// </summary>
	private IEnumerator mestitle(EventData event_data)
	{
		message_task.title = event_data.arg[0];
		yield return 0;
	}

	/// <summary>
	/// With no argument or a negative line it clears all three lines. A line from 0 to 2 clears
	/// only that line, and a higher line clears nothing and returns false.
	/// </summary>
	private bool resetMessage(int line = InvalidArg)
	{
		if(line < 0)
		{
			for(int i = 0; i < MessageLineNum; i++)
			{
				message_task.dispmes[i] = string.Empty;
				message_task.basemes[i] = string.Empty;
			}
		}
		else if(line < MessageLineNum)
		{
			message_task.dispmes[line] = string.Empty;
			message_task.basemes[line] = string.Empty;
		}
		else
		{
			return false;
		}
		return true;
	}

	private IEnumerator message(EventData event_data)
	{
		string mes = event_data.arg[0];
		int line = InvalidArg;
		if(event_data.command_arg.Count > 0)
		{
			line = int.Parse(event_data.command_arg[0]);
		}
		else
		{
			if(oldCommand == commandType.MESSAGE)
			{
				message_task.stackline += 1;
			}
			else
			{
				message_task.stackline = 0;
			}
			line = message_task.stackline;
		}

		message_task.stackline = line;

		if(line < 0 || !resetMessage(line))
		{
			yield break;
		}

		// Only the full text is set. dispmes for the line was emptied above, and dispmessage types
		// the text out.
		message_task.basemes[line] = mes;

		yield return 0;
	}

	private IEnumerator dispmessage(EventData event_data)
	{
		message_task.command_id = event_data.command_id;
		message_task.obj = null;
		message_task.baseline = 0;
		message_task.basenum = 0;
		message_task.timer = 0;
		message_task.finish = false;
		message_task.func = message_move;

		message_set();
		move_task.Add(message_task);
		yield return 0;
	}

	/// <summary>
	/// The label shows the title, then the three typed lines, each after a newline and a space.
	/// </summary>
	private void message_set()
	{ 
		main.SetLabelText("Panel(message)/Label", message_task.title + "\n " +message_task.dispmes[0] + "\n " + message_task.dispmes[1]+ "\n " + message_task.dispmes[2],objectPanelTalkEvent);
	}

	/// <summary>
	/// At speed 0, or on a touch, all three full lines appear at once. Otherwise one character is
	/// added every dispspeed/60 seconds, so speed 3 adds one about every 0.05 s. A '[' copies
	/// everything up to and including the next ']' in one step, and an empty next line is reached
	/// without waiting a full interval.
	/// </summary>
	private bool message_move(MoveTask t)
	{
		MessageTask task = (MessageTask)t;
		if(touchFlag || task.dispspeed == 0)
		{
			for(int i = 0; i < 3; i++)
			{
				task.dispmes[i] = task.basemes[i];
				task.finish = true;
				message_set();
			}
		}
		else
		{
			task.timer += Time.deltaTime;
			if(task.timer >= (task.dispspeed / FrameRate))
			{
				task.timer = 0;
				if(task.basenum < task.basemes[task.baseline].Length)
				{
					if(task.basemes[task.baseline][task.basenum] == '[')
					{
						do
						{
							task.dispmes[task.baseline] += task.basemes[task.baseline][task.basenum];
							task.basenum++;
						}while(task.basenum < task.basemes[task.baseline].Length && task.basemes[task.baseline][task.basenum - 1] != ']');
					}
					// After a bracketed run, the character that follows is added in the same step.
					if(task.basenum < task.basemes[task.baseline].Length)
					{
						task.dispmes[task.baseline] += task.basemes[task.baseline][task.basenum];
					}
				}
				task.basenum++;
				if(task.basenum >= task.basemes[task.baseline].Length)
				{
					task.baseline++;
					task.basenum = 0;
					if(task.baseline >= MessageLineNum)
					{
						task.finish = true;
					}
					else 
					{
						if(task.basemes[task.baseline].Length == 0)
						{
							task.timer = task.dispspeed;
						}
					}
				}
				message_set();
			}
		}
		return true;
	}

	/// <summary>
	/// Clears all three lines, but not the title, and redraws the label at once.
	/// </summary>
	private IEnumerator resetmessage(EventData event_data)
	{
		resetMessage();
		message_set();
		yield return 0;
	}

	private void resetDispSpeed()
	{
		message_task.dispspeed = DefDispSpeed;
	}

	/// <summary>
	/// -1, which dispspeed uses for a missing or invalid value, restores the 1-frame default. Any
	/// other value, including 0 for instant text, is used as frames per character.
	/// </summary>
	private void setDispSpeed(int speed)
	{
		if(speed == InvalidArg)
		{
			resetDispSpeed();
		}
		else
		{
			message_task.dispspeed = speed;
		}
	}

	private IEnumerator dispspeed(EventData event_data)
	{
		int speed = InvalidArg;
		if(event_data.command_arg.Count > 0)
		{
			speed = int.Parse(event_data.command_arg[0]);
		}
		setDispSpeed(speed);
		yield return 0;
	}

	/// <summary>
	/// Builds a shake of the whole game panel from (frames, size, count): frames per quarter swing
	/// (default 5), amplitude (default 10) and count (default 2). The timer runs over count*2 units
	/// of a sine with 4 units per full wave, so the default is one full swing lasting 20 frames.
	/// </summary>
	private ShakeMoveTask init_shake(EventData event_data)
	{
		ShakeMoveTask task = new ShakeMoveTask();
		task.command_id = event_data.command_id;
		task.finish = false;
		task.func = shake_move;
		task.timer = 0;
		task.interval = 1;
		task.movetime = 5;
		task.size = 10;
		task.endtime = 2;

		if(event_data.command_arg.Count > 0)
		{
			DebugTool.Log("init_shake event_data.command_arg[0]:" + event_data.command_arg[0]);
			task.movetime = int.Parse(event_data.command_arg[0]);
			if(task.movetime < 0)
			{
				task.movetime = 5;
			}
			if(event_data.command_arg.Count > 1)
			{
				DebugTool.Log("init_shake event_data.command_arg[1]:" + event_data.command_arg[1]);
				task.size = int.Parse(event_data.command_arg[1]);
				// Only -1 is replaced here, so other negative sizes are kept and flip the
				// direction.
				if(task.size == InvalidArg)
				{
					task.size = 10;
				}
			}
			if(event_data.command_arg.Count > 2)
			{
				DebugTool.Log("init_shake event_data.command_arg[2]:" + event_data.command_arg[2]);
				task.endtime = int.Parse(event_data.command_arg[2]);
				if(task.endtime < 0)
				{
					task.endtime = 2;
				}
			}
		}
		task.movetime = task.movetime / FrameRate;
		task.endtime = task.endtime * 2;

		task.obj = Util.Find(objectPanelTalkEvent, "Panel(game)");
		
		return task;
	}

	private IEnumerator shakelr(EventData event_data)
	{
		ShakeMoveTask task = init_shake(event_data);

		move_task.Add(task);
		yield return 0;
	}

	private IEnumerator shakeud(EventData event_data)
	{
		ShakeMoveTask task = init_shake(event_data);
		
		move_task.Add(task);
		yield return 0;
	}

	/// <summary>
	/// The offset is size*sin(timer*90°). The timer is clamped to each boundary, and the next
	/// boundary is two units further, until a boundary reaches endtime. After that the panel snaps
	/// back to 0 and the task finishes. shakelr moves x, shakeud moves y.
	/// </summary>
	private bool shake_move(MoveTask t)
	{
		ShakeMoveTask task = (ShakeMoveTask)t;
		Vector3 pos = task.obj.transform.localPosition;
		task.timer += Time.deltaTime*(1/task.movetime);
		if(task.timer > task.interval)
		{
			task.timer = task.interval;
			if(task.interval >= task.endtime)
			{
				task.finish = true;
			}
			else
			{
				task.interval += 2;
				if(task.interval > task.endtime)
				{
					task.interval = task.endtime;
				}
			}
		}

		float sabun;
		double rad = deg2rad(task.timer*90);
		
		if(task.finish)
		{
			sabun = 0;
		}
		else
		{
			double sin = Math.Sin(rad);
			sabun = (float)sin;
			sabun *= task.size;
		}

		
		if(task.command_id == commandType.SHAKELR)
		{
			pos.x = sabun;
		}
		else
		{
			pos.y = sabun;
		}
		task.obj.transform.localPosition = pos;
		
		return task.finish;
	}

	/// <summary>
	/// flash(white frames, blank frames, count). The foreground sprite is shown at once, then
	/// alternates visible for the first duration and hidden for the second, ending hidden after
	/// count cycles. Defaults are 1, 1, 1, and (3, 3, 2) gives two 0.05 s flashes. Only -1 is
	/// replaced for count, and 0 still gives one cycle.
	/// </summary>
	private IEnumerator flash(EventData event_data)
	{
		FlashMoveTask task = new FlashMoveTask();
		task.command_id = event_data.command_id;
		task.finish = false;
		task.func = flash_move;
		task.whitetime = 1;
		task.blanktime = 1;
		task.timer = 0;
		task.count = 0;
		task.endcount = 1;
		task.dispflag = true;

		if(event_data.command_arg.Count > 0)
		{
			task.whitetime = int.Parse(event_data.command_arg[0]);
			if(task.whitetime < 0)
			{
				task.whitetime = 1;
			}
			if(event_data.command_arg.Count > 1)
			{
				task.blanktime = int.Parse(event_data.command_arg[1]);
				if(task.blanktime < 0)
				{
					task.blanktime = 1;
				}
			}
			if(event_data.command_arg.Count > 2)
			{
				task.endcount = int.Parse(event_data.command_arg[2]);
				if(task.endcount == -1)
				{
					task.endcount = 1;
				}
			}
		}

		task.whitetime = task.whitetime / FrameRate;
		task.blanktime = task.blanktime / FrameRate;

		task.obj = Util.Find(objectPanelTalkEvent, "Panel(front)/Sprite(foreground)/sprite_foreground");
		setAlpha(task.obj, 1f);

		move_task.Add(task);
		yield return 0;
	}

	private bool flash_move(MoveTask t)
	{
		FlashMoveTask task = (FlashMoveTask)t;
		task.timer += Time.deltaTime;
		if(task.dispflag)
		{
			DebugTool.Log("task.timer (true): " + task.timer);
			if(task.timer > task.whitetime)
			{
				task.timer = 0;
				task.dispflag = false;
				setAlpha(task.obj, 0f);
			}
		}
		else
		{
			DebugTool.Log("task.timer (false): " + task.timer);
			if(task.timer > task.blanktime)
			{
				task.timer = 0;
				task.dispflag = true;
				// The count rises after each hidden phase, and the sprite is shown again only
				// while more cycles remain.
				task.count++;
				if(task.count >= task.endcount)
				{
					task.finish = true;
				}
				else
				{
					setAlpha(task.obj, 1f);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// BGM id that was current when the last playbgm row with a name ran; a playbgm row without a
	/// name plays that id again.
	/// </summary>
	private String _LastBgmID = null;

	/// <summary>
	/// Calls StopBGM with 0 frames converted to seconds.
	/// </summary>
	private void stopbgm()
	{
		int frame = 0;
		AudioToolkitRequest.StopBGM(frame/FrameRate);
	}

	private void fadebgm(int frame)
	{
		AudioToolkitRequest.StopBGM(frame/FrameRate);
	}

	private IEnumerator playbgm(EventData event_data)
	{
		if (event_data.command_arg.Count > 0)
		{
			_LastBgmID = AudioToolkitRequest.GetCurrentBgmInfo().ID;
			AudioToolkitRequest.PlayBGM(event_data.command_arg[0], false);
		}
		else
		{
			AudioToolkitRequest.PlayBGM(_LastBgmID, false);
		}
		yield return 0;
	}

	private IEnumerator stopbgm(EventData event_data)
	{
		stopbgm();
		yield return 0;
	}

	/// <summary>
	/// fadebgm(frames). A missing or negative value means 120 frames, which is passed to StopBGM as
	/// 2 seconds.
	/// </summary>
	private IEnumerator fadebgm(EventData event_data)
	{
		int frame = -1;
		if(event_data.command_arg.Count > 0)
		{
			frame = int.Parse(event_data.command_arg[0]);
		}
		if(frame < 0)
		{
			frame = 120;
		}

		fadebgm(frame);
		yield return 0;
	}
	
	private IEnumerator playse(EventData event_data)
	{
		int seid = 0;

		if(event_data.command_arg.Count > 0)
		{
			if(event_data.command_arg.Count > 1)
			{
				seid = int.Parse(event_data.command_arg[1]);
				if(seid == -1)
				{
					seid = 0;
				}
			}
		}

		yield return 0;
	}

	/// <summary>
	/// userstep(step). A step of 0 or more queues a task, shows the Anchor_NowCommu object and
	/// calls WebFunc.UserStepA. The row does not wait, so a following wait row holds the script
	/// until userstep_move finishes.
	/// </summary>
	private IEnumerator userstep(EventData event_data)
	{
		UserStepTask task = new UserStepTask();
		int step = -1;

		if(event_data.command_arg.Count > 0)
		{
			step = int.Parse(event_data.command_arg[0]);	
		}

		if(step >= 0)
		{
			task.step = step;
			task.func = userstep_move;
			move_task.Add(task);
			GameObject nowtxt = Util.Find(objectPanelTalkEvent, "Anchor_NowCommu");
			nowtxt.SetActive(true);
			WebFunc.UserStepA(task.step);
		}
		yield return 0;
	}

	/// <summary>
	/// Polls WebUtil.WaitCheck each frame. Once it reports false, the task finishes, the wait panel
	/// is turned off and the communication object is hidden.
	/// </summary>
	private bool userstep_move(MoveTask t)
	{
		UserStepTask task = (UserStepTask)t;
		if (WebUtil.WaitCheck())
		{
			return true;
		}
		task.finish = true;
		WebUtil.SetWaitPanel(false);
		GameObject nowtxt = Util.Find(objectPanelTalkEvent, "Anchor_NowCommu");
		nowtxt.SetActive(false);
		return true;
	}

	/// <summary>
	/// Static request flag that Update reads and clears before starting EndTalkEventScene.
	/// </summary>
	private static bool finishFlag = false;
	private IEnumerator eventend(EventData event_data)
	{
		finishFlag = true;
		yield return 0;
	}


	/// <summary>
	/// Raises both tutorial flags and queues a task. waitloadtuto and waittutorial rows then block
	/// while their flag is set, and OnEndBattleScene clears battleTutorialMove.
	/// </summary>
	private IEnumerator calltutorial(EventData event_data)
	{
		LoadTutorialTask task = new LoadTutorialTask();
		task.command_id = event_data.command_id;
		task.finish = false;
		task.func = loadtutorial_move;
		task.routine = 0;
		battleTutorialMove = true;
		battleTutorialLoad = true;
		move_task.Add(task);
		yield return 0;
	}

	private bool loadtutorial_move(MoveTask t)
	{
		return true;
	}

	private void OnEndBattleScene()
	{
		battleTutorialMove = false;
	}

	private IEnumerator waitloadtuto(EventData event_data)
	{
		while(battleTutorialLoad)
		{
			yield return 0;
		}

		yield return 0;
	}

	private IEnumerator waittutorial(EventData event_data)
	{
		while(battleTutorialMove)
		{
			yield return 0;
		}
		yield return 0;
	}

	private void EndBattleScene()
	{
	}

	private IEnumerator endtutorial(EventData event_data)
	{
		EndBattleScene();
		yield return 0;
	}

	/// <summary>
	/// talkeventdisp(flag). "true" or no value shows the talk panel, and any other value hides it.
	/// </summary>
	private IEnumerator talkeventdisp(EventData event_data)
	{
		bool dispFlag = true;

		if(event_data.command_arg.Count > 0)
		{
			if(event_data.command_arg[0] == "true")
			{
				dispFlag = true;
			}
			else
			{
				dispFlag = false;
			}
		}

		objectPanelTalkEvent.SetActive(dispFlag);

		yield return 0;
	}

	/// <summary>
	/// Same rule as talkeventdisp, applied to the Camera object under the main UI root.
	/// </summary>
	private IEnumerator maindisp(EventData event_data)
	{
		bool dispFlag = true;

		if(event_data.command_arg.Count > 0)
		{
			if(event_data.command_arg[0] == "true")
			{
				dispFlag = true;
			}
			else
			{
				dispFlag = false;
			}
		}

		setMainCameraDisp(dispFlag);

		yield return 0;

	}

	private void setMainCameraDisp(bool flag)
	{
		GameObject obj = main.Find("Camera", "UI Root (2D)");
		obj.SetActive(flag);
	}

	private IEnumerator comment(EventData event_data)
	{
		yield return 0;
	}

	/// <summary>
	/// Also tells an existing QuestInstantObject that the talk has ended. The normal teardown still
	/// follows through finishFlag.
	/// </summary>
	private IEnumerator questtalkend(EventData event_data)
	{
		finishFlag = true;
		GameObject temp = GameObject.Find("QuestInstantObject");

		if(temp != null)
		{
			temp.GetComponent<BraleTor.QuestSceneTop>().TalkEnd();
		}
		yield return 0;
	}

	/// <summary>
	/// Command of the previously processed row, compared by message. It starts as NON, the enum's
	/// default value.
	/// </summary>
	private commandType oldCommand = new commandType();

	/// <summary>
	/// Overlay ids start at 1 because 0 is the base image. The next id is therefore the current
	/// overlay count plus one, which matches animtex[id-1].
	/// </summary>
	private int getNextAnimTexId(CharacterInfo info)
	{
		if(info.animtex == null)
		{
			return 1;
		}
		else
		{
			return info.animtex.Count+1;
		}
	}

	/// <summary>
	/// The two numbers are joined without a separator, so id 2 and object 3 give "Image_23".
	/// clr_anim finds objects by this name.
	/// </summary>
	private string getObjectName(int charaid,int animid)
	{
		return "Image_"+charaid+animid;
	}

	/// <summary>
	/// Creates an image under the side anchor for an existing slot and returns its width, or 0 when
	/// the slot does not exist. The base image (object id 0) becomes info.texture; with animFlag,
	/// the image becomes the next overlay, hidden and stored in animtex. Depth is 6 + side (0 left,
	/// 1 right) + object id, so overlays draw over the base.
	/// </summary>
	private float commandSetChara(sideType lr_flag, string chara_name, int charaid,bool animFlag = false)
	{
		string assetPath = TalkEventTexDir + chara_name;
		Dictionary<int, CharacterInfo> chara = null;
		CharacterInfo info = null;
		GameObject charaAnchor,texAnchor = new GameObject();
		int objectid = 0;

		if(lr_flag == sideType.LEFT)
		{
			charaAnchor = Util.Find(objectPanelTalkEvent, "Panel(game)/Sprite(left)");
			chara = left_chara;
		}
		else
		{
			charaAnchor = Util.Find(objectPanelTalkEvent, "Panel(game)/Sprite(right)");
			chara = right_chara;
		}
		chara.TryGetValue(charaid, out info);

		if(info == null)
		{
			return 0;
		}

		if(animFlag)
		{
			objectid = getNextAnimTexId(info);
		}

		texAnchor.name = getObjectName(charaid,objectid);

		DebugTool.Log(charaAnchor);
		DebugTool.Log(texAnchor);
		
		Util.AddChildIdentity(charaAnchor, texAnchor);
		UITexture texture = Util.AddComponentIfNotExist<UITexture>(texAnchor);
		texture.depth = (int)lr_flag + 6 + objectid;
		texture.shader = Util.FindShader("Unlit/Transparent Colored");

		texture.mainTexture = assetHolder.GetTexture2D(assetPath);
		texture.MakePixelPerfect();

		Vector3 localScale = texture.cachedTransform.localScale;
		Vector3 localPosition = texture.cachedTransform.localPosition;
		// The image is placed so its outer and bottom edges meet the edges of a 1024x640 layout. A
		// 400x500 image sits at x 312 (x -312 on the left) and y -70, and z of -objectid moves
		// overlays forward.
		localPosition.x = (1024 - localScale.x)/2;
		localPosition.y = -(640 - localScale.y)/2;
		localPosition.z = -objectid;

		if(lr_flag == sideType.LEFT)
		{
			localPosition.x *= -1;
		}
		texture.cachedTransform.localPosition = localPosition;

		if(objectid == 0)
		{
			info.texture = texAnchor;
		}
		else
		{
			info.animtex.Add(texAnchor);
			setAlpha(texAnchor,0);
		}

		return localScale.x;
	}
	
	/// <summary>
	/// Copies the sprite's atlas and material, so the new texture changes only this sprite's
	/// material. A fixflag of 1 calls MakePixelPerfect, and any other value stretches the sprite to
	/// 1024x640.
	/// </summary>
	private void commandSetBg(string background_name,int fixflag)
	{
		string assetPath = TalkEventTexDir + background_name;

		GameObject background = Util.Find(objectPanelTalkEvent, "Panel(game)/Sprite(background)/sprite_background");

		UISprite sprite = background.GetComponent<UISprite>();
		Texture t = assetHolder.GetTexture2D(assetPath);

		DebugTool.Log(sprite);
		DebugTool.Log(sprite.atlas);
		DebugTool.Log(sprite.atlas.spriteMaterial);

		// UIAtlasのクローンを作る
		UIAtlas copyAtlas = (UIAtlas)GameObject.Instantiate(sprite.atlas);
		copyAtlas.transform.parent = sprite.transform.parent;
		
		// Materialのクローンを作る
		Material copyMat = (Material)GameObject.Instantiate(sprite.atlas.spriteMaterial);
		// TextureをCompressedTextureと差し替える
		copyMat.mainTexture = t;
		
		// 差し替えたMaterialをスプライトMaterialのクローンにセット
		copyAtlas.spriteMaterial = copyMat;
		
		// UISpriteのアトラスを差し替える
		sprite.atlas = copyAtlas;
		
		if(fixflag == 1)
		{
			sprite.MakePixelPerfect();
		}
		else
		{
			Vector3 localScale = background.transform.localScale;
			localScale.x = 1024;
			localScale.y = 640;
			localScale.z = 1;
			background.transform.localScale = localScale;
		}
	}


	/// <summary>
	/// Replaces every child of the background anchor with a new image at depth 5, below the
	/// characters at 6 and up, and records it in bgObject for setbgalpha. The current bgAlpha is
	/// applied at once. fixflag scales the image to 1024x640; otherwise a negative width or height
	/// falls back to the texture size.
	/// </summary>
	private void commandSetBg2(string background_name,bool fixflag,int x,int y)
	{
		string assetPath = TalkEventTexDir + background_name;

		GameObject background = new GameObject();
		background.name = "Image_background";


		GameObject bgAnchor = Util.Find(objectPanelTalkEvent, "Panel(game)/Sprite(background)");
		
		DebugTool.Log(bgAnchor);
		DebugTool.Log(background);

		bgObject = background;
		Util.DestroyAllChildren(bgAnchor, false);

		Util.AddChildIdentity(bgAnchor, background);
		
		UITexture texture = Util.AddComponentIfNotExist<UITexture>(background);
		texture.depth = 5;
		texture.shader = Util.FindShader("Unlit/Transparent Colored");
		
		texture.mainTexture = assetHolder.GetTexture2D(assetPath);
		setAlpha(background,bgAlpha);

		Vector3 localScale = texture.cachedTransform.localScale;

		if(fixflag)
		{
			localScale.x = 1024;
			localScale.y = 640;
			localScale.z = 1;
		}
		else
		{
			Texture t = texture.mainTexture;
			if(x < 0)
			{
				localScale.x = t.width;
			}
			else
			{
				localScale.x = x;
			}
			if(y < 0)
			{
				localScale.y = t.height;
			}
			else
			{
				localScale.y = y;
			}
			localScale.z = 1;
		}
		
		texture.cachedTransform.localScale = localScale;
	}
}
