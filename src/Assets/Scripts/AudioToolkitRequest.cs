// サウンド再生の窓口 (ClockStone Audio Toolkit の AudioController を使う)。
// BGM: 同じ BGM の再生中は isOverride でなければそのまま。止めた位置を BGM ごとに覚え、isResume で続きから再生する。
// 音源: 常駐バンドルのコントローラー (SfsLoadBundleController) と一時コントローラー (バトル BGM・スキットの音源) に
// 追加コントローラーとして読み込む。音源ファイルはこのプロジェクトに無いので、ゲームが再生する ID はその時点の
// コントローラーに登録する (ID の接頭辞 se_ は SE、vo_ は VOICE、それ以外は BGM)。
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs.Unity.Native.AudioToolkit;

public static class AudioToolkitRequest
{
	private const float MAIN_MENU_FADE_TIME = 1.0f;

	private static string _BgmId;
	/// <summary>
	/// The offset PlayBGM was given for _BgmId. StoreBgmPosition adds the current audio time to it.
	/// </summary>
	private static float _BgmStartPosition;
	/// <summary>
	/// The resume position for each BGM ID. It is written whenever the tracked BGM is stopped or
	/// replaced, and PlayBGM reads it when isResume is set.
	/// </summary>
	private static readonly Dictionary<string, float> _BgmPositions = new Dictionary<string, float>();
	/// <summary>
	/// Objects from PlaySE and PlayBGMasSE, kept so that StopSE can stop them.
	/// </summary>
	private static readonly List<AudioObject> _SeObjects = new List<AudioObject>();
	private static bool _MainMenuBgmFade;
	private static AudioController _BundleController;
	private static AudioController _TempController;
	private static bool _TempLoading;

	public static void PlaySE(string id)
	{
		if (string.IsNullOrEmpty(id))
		{
			DebugTool.LogWarning("PlaySE: SE の ID が無い");
			return;
		}
		// IDs starting with "vo_" go to VOICE and all others to SE, registered as non-looping.
		// Finished objects are pruned from the list on each call.
		Prepare(_BundleController, id, id.StartsWith("vo_") ? AudioCategoryName.VOICE : AudioCategoryName.SE, false);
		AudioObject obj = AudioController.Play(id);
		_SeObjects.RemoveAll((o) => !o.IsPlaying());
		if (obj != null)
		{
			_SeObjects.Add(obj);
		}
	}

	public static void StopSE(float fadeOut)
	{
		foreach (AudioObject obj in _SeObjects)
		{
			obj.Stop(fadeOut);
		}
		_SeObjects.Clear();
	}

	// BGM を効果音として 1 回鳴らす (現在の BGM はそのまま)
	public static void PlayBGMasSE(string id)
	{
		Prepare(_BundleController, id, AudioCategoryName.BGM, true);
		AudioObject obj = AudioController.Play(id);
		if (obj != null)
		{
			// The ID may be registered as looping BGM, so looping is turned off on this one object
			// so it plays once.
			obj.loop = false;
			_SeObjects.Add(obj);
		}
	}

	public static void PlayBGM(string id, bool isOverride = false, bool isResume = false)
	{
		float position;
		// The stored position is used only when resuming is asked for and one exists; otherwise
		// the value is 0.
		if (!isResume || id == null || !_BgmPositions.TryGetValue(id, out position))
		{
			position = 0f;
		}
		PlayBGM(id, isOverride, position);
	}

	public static void PlayBGM(string id, bool isOverride, float startTime)
	{
		if (string.IsNullOrEmpty(id))
		{
			DebugTool.LogWarning("PlayBGM: BGM の ID が無い");
			return;
		}
		AudioObject current = AudioController.GetCurrentMusic();
		// The same ID already playing is left alone unless isOverride is set.
		if (!isOverride && current != null && current.audioID == id && current.IsPlaying())
		{
			return;
		}
		// The outgoing BGM's position is saved before it is stopped.
		StoreBgmPosition();
		Prepare(_BundleController, id, AudioCategoryName.BGM, true);
		// With the main menu fade on, the old BGM fades out and the new one fades in over 1
		// second; otherwise the switch is immediate.
		float fade = _MainMenuBgmFade ? MAIN_MENU_FADE_TIME : 0f;
		AudioController.StopMusic(fade);
		AudioObject music = AudioController.PlayMusic(id);
		if (music != null && fade > 0f)
		{
			music.FadeIn(fade);
		}
		_BgmId = id;
		// Kept so that StoreBgmPosition counts from this offset. Resuming at 30 s and playing for
		// 10 s stores 40 s.
		_BgmStartPosition = startTime;
	}

	public static void StopBGM(float fadeOut)
	{
		StoreBgmPosition();
		AudioController.StopMusic(fadeOut);
	}

	public static void StopAll(float fadeOut)
	{
		StoreBgmPosition();
		AudioController.StopAll(fadeOut);
		// AudioController.StopAll already stops these objects, so the list only needs to be
		// emptied.
		_SeObjects.Clear();
	}

	public static AudioToolkitBgmInfo GetCurrentBgmInfo()
	{
		AudioObject current = AudioController.GetCurrentMusic();
		AudioToolkitBgmInfo info = new AudioToolkitBgmInfo();
		info.ID = current == null ? null : current.audioID;
		return info;
	}

	// カテゴリ ("BGM", "SE", "VOICE") の音量 0～1
	public static void SetVolume(string category, float volume)
	{
		AudioController.SetCategoryVolume(category, volume);
	}

	// 再生中の BGM の音量 0～1
	public static void SfsSetBgmVolume(float volume)
	{
		AudioObject current = AudioController.GetCurrentMusic();
		if (current != null)
		{
			current.volume = volume;
		}
	}

	public static void SollavoSetBgmVolume(float volume)
	{
		SfsSetBgmVolume(volume);
	}

	// メインメニューの BGM 切り替えをフェードにする
	public static void SfsSetMainMenuBgmFade(bool fade)
	{
		_MainMenuBgmFade = fade;
	}

	// 常駐の音源 (アセットバンドルのダウンロード後に読み込む)
	public static IEnumerator SfsLoadBundleController()
	{
		if (_BundleController == null)
		{
			_BundleController = CreateController("AudioControllerBundle");
			// The bundle controller survives scene loads; the temporary controller does not.
			Object.DontDestroyOnLoad(_BundleController.gameObject);
		}
		yield break;
	}

	public static void SfsLoadTempController(string bgmID)
	{
		LoadTempController(new List<string> { bgmID });
	}

	public static void SollavoLoadTempController(List<string> ids)
	{
		LoadTempController(ids);
	}

	public static bool SfsIsLoadingTempController()
	{
		// LoadTempController sets the flag, and LoadTempItems clears it one frame later.
		return _TempLoading && _TempController != null;
	}

	public static bool SollavoIsLoadingTempController()
	{
		return SfsIsLoadingTempController();
	}

	public static void RemoveTempController()
	{
		if (_TempController != null)
		{
			// Destroying the GameObject also ends its coroutines, so a pending LoadTempItems never
			// runs.
			Object.Destroy(_TempController.gameObject);
		}
		_TempController = null;
		_TempLoading = false;
	}

	// タイトルへ戻るとき
	public static void Clear()
	{
		RemoveTempController();
		_BgmPositions.Clear();
		_SeObjects.Clear();
		_BgmId = null;
		_MainMenuBgmFade = false;
	}

	private static void LoadTempController(List<string> ids)
	{
		if (_TempController == null)
		{
			_TempController = CreateController("AudioControllerTemp");
		}
		_TempLoading = true;
		// The IDs are copied so that later changes by the caller do not affect the pending load.
		_TempController.StartCoroutine(LoadTempItems(_TempController, new List<string>(ids)));
	}

	// 読み込みは次のフレームで終わる
	private static IEnumerator LoadTempItems(AudioController controller, List<string> ids)
	{
		yield return null;
		foreach (string id in ids)
		{
			// The category comes from the ID prefix, and only BGM IDs loop.
			string category = AudioCategoryName.FromAudioId(id);
			Prepare(controller, id, category, category == AudioCategoryName.BGM);
		}
		// Only the current temp controller may clear the flag, so a routine left over from a
		// replaced controller cannot mark a newer load as done.
		if (controller == _TempController)
		{
			_TempLoading = false;
		}
	}

	private static AudioController CreateController(string name)
	{
		AudioController controller = new GameObject(name).AddComponent<AudioController>();
		controller.isAdditionalAudioController = true;
		return controller;
	}

	// 未登録の ID をコントローラー (無ければ主コントローラー) のカテゴリに登録する
	private static void Prepare(AudioController controller, string id, string categoryName, bool loop)
	{
		// An ID that is already valid is left as it is, so it keeps the first category and loop
		// setting it was given.
		if (AudioController.IsValidAudioID(id))
		{
			return;
		}
		if (controller == null)
		{
			// Before SfsLoadBundleController has run, IDs are registered in the primary
			// controller.
			controller = AudioController.Primary;
		}
		AudioCategory category = null;
		foreach (AudioCategory c in controller.AudioCategories)
		{
			// If several categories share the name, the last one found is used.
			if (c.Name == categoryName)
			{
				category = c;
			}
		}
		if (category == null)
		{
			AudioCategory same = AudioController.GetCategory(categoryName);
			category = new AudioCategory(controller, categoryName);
			// A new category copies the volume of an existing category with that name, so earlier
			// SetVolume calls apply to it; if there is none, it starts at 1.
			category.Volume = same == null ? 1f : same.Volume;
			List<AudioCategory> list = new List<AudioCategory>(controller.AudioCategories);
			list.Add(category);
			// AudioCategories is an array, so it is rebuilt with the new category appended.
			controller.AudioCategories = list.ToArray();
		}
		AudioController.AddToCategory(category, null, id).Loop = loop;
	}

	private static void StoreBgmPosition()
	{
		AudioObject current = AudioController.GetCurrentMusic();
		// Only the BGM started through PlayBGM is stored; music with another ID is ignored.
		if (current != null && current.audioID == _BgmId)
		{
			_BgmPositions[_BgmId] = _BgmStartPosition + current.audioTime;
		}
	}
}
