/*
 * Every frame, recomputes the UI camera viewport so the layout's aspect ratio is kept, centering
 * it with empty bands on the longer side.
 */
using UnityEngine;

// layoutWidth x layoutHeight で組んだ画面を、縦横比の違う画面でも崩さず出す:
// uiCamera の表示範囲を、画面のほうが横長なら左右、縦長なら上下から詰める
public class AspectLayout : MonoBehaviour
{
	public Camera uiCamera;
	public int layoutWidth = 640;
	public int layoutHeight = 960;

	void Update()
	{
		float screenAspect = (float)Screen.width / Screen.height;
		float layoutAspect = (float)layoutWidth / layoutHeight;
		if (screenAspect > layoutAspect)
		{
			// For example, a 1280x720 screen (1.78) with a 640x960 layout (0.667) gives w 0.375
			// and x 0.3125.
			float w = layoutAspect / screenAspect;
			uiCamera.rect = new Rect((1f - w) / 2f, 0f, w, 1f);
		}
		else
		{
			float h = screenAspect / layoutAspect;
			uiCamera.rect = new Rect(0f, (1f - h) / 2f, 1f, h);
		}
	}
}
