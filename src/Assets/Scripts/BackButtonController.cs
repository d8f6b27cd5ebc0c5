using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Android Back Button to SendMessage controller
/// </summary>
public class BackButtonController : MonoBehaviour {
	//
	// Static variable
	/// <summary>
	/// controller instance.
	/// </summary>
	static BackButtonController instance;

	//
	// Private variable.
	List<KeyValuePair<GameObject, string>> TargetList;

	bool isAndroid
	{
		get { return Application.platform == RuntimePlatform.Android; }
	}

	/// <summary>
	/// This always returns false, so every isIOS guard in this class passes through on every
	/// platform.
	/// </summary>
	bool isIOS
	{
		get { return false; }
	}

	bool pushBack
	{
		get { return Input.GetKeyDown (KeyCode.Escape);}
	}

	bool haveTarget
	{
		// Both a GameObject and a non-empty method name are needed before the Back press is
		// forwarded.
		get { return target != null && !string.IsNullOrEmpty(functionName); }
	}

	//
	// Public variable.
	public GameObject target;
	public string functionName;

	// Use this for initialization
	void Start () {
        if(isIOS) return;

		//
		//	Valiable initialise.
		TargetList			= new List<KeyValuePair<GameObject, string>>();
		target				= null;
		functionName		= string.Empty;

		// instance ends up pointing at the component on the object named "BackButtonController",
		// which is not necessarily this one.
		Initialise();
	}

	// Update is called once per frame
	void Update () {
        if (isIOS) return;

		if (isAndroid)
		{
			if (pushBack)
			{
				Get ();
				// Only the current target is cleared. The entry stays on the stack, so the next
				// press resolves the same top entry again until Remove pops it.
				if (haveTarget) { target.SendMessage(functionName); target = null; functionName = string.Empty; }
			}
		}
	}

	/// <summary>
	/// Set the specified target and functionName.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="functionName">Function name.</param>
	void Set(GameObject target, string functionName)
	{
        if (isIOS) return;

		// Pushes onto a stack, and the newest entry becomes the one the Back key reaches.
		// TargetList is created in Start, so this must not run before Start.
		TargetList.Add(new KeyValuePair<GameObject, string>(target,functionName));
		this.target	=	target;
		this.functionName	=	functionName;
	}

	/// <summary>
	/// GET LAST KEY
	/// If exist to has do not call method.
	/// </summary>
	void Get()
	{
        if (isIOS) return;

		if(TargetList.Count > 0)
		{
			KeyValuePair<GameObject, string> last = TargetList.Last();
			target	= last.Key;
			functionName = last.Value;
		}
		else
		{
			// An empty stack clears the target, so haveTarget is false and Back does nothing.
			target = null;
			functionName = string.Empty;
		}
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	void reset()
	{
        if (isIOS) return;

		TargetList.Clear();
		target				= null;
		functionName		= string.Empty;
	}

	void remove()
	{
        if (isIOS) return;

		if(TargetList.Count > 0)
		{
			KeyValuePair<GameObject,string> last = TargetList.Last();
			// Popping re-resolves the target from the new top entry. Removing from an empty stack
			// is a no-op.
			TargetList.Remove(last);
			Get ();
		}
	}


	/// <summary>
	/// Initialise this static instance.
	/// </summary>
	static void Initialise()
	{
		GameObject obj = GameObject.Find("BackButtonController");

		if(obj != null)
		{
			instance = obj.GetComponent<BackButtonController>();
		
			if (instance == null) { instance = obj.AddComponent<BackButtonController>(); }
		}
	}

	/// <summary>
	/// Sets the target.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="functionName">Function name.</param>
	public static void SetTarget(GameObject target, string functionName)
	{
		if(instance != null)
			instance.Set( target, functionName );
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public static void Reset()
	{
		// instance is dereferenced without a check, so a controller must exist before Reset or
		// Remove is called.
		instance.reset();
	}

	/// <summary>
	/// Remove this instance.
	/// </summary>
	public static void Remove()
	{
		instance.remove();
	}
}
