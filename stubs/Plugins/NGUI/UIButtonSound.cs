// Stand-in for NGUI's UIButtonSound as this game has it: a touch plays the sound AudioLabel names
// through the Audio Toolkit's AudioController.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
	public string AudioLabel;

	void OnClick()
	{
		if (enabled && !string.IsNullOrEmpty(AudioLabel))
		{
			AudioController.Play(AudioLabel);
		}
	}
}
