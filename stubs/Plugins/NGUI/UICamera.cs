// Stand-in for NGUI's UICamera: the event camera's settings. Touches come from the host's runner here,
// which sends the touch messages (OnPress, OnClick...) to the touched object itself.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Only stored here; NGUI's camera reads it.
	/// </summary>
	public bool allowMultiTouch = true;
}
