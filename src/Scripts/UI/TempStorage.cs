using UnityEngine;

/// <summary>
/// Component whose lifecycle methods are all empty. It has no behaviour.
/// </summary>
public class TempStorage : MonoBehaviour {


	// Use this for initialization
	void Awake () {
	
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
