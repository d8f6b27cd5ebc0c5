/*
 * TOUCH command carrying hand position, touch-region center and size; CommandResource fills these
 * from a phase row, with the size's z set to 0.
 */
using UnityEngine;

namespace SollaVan.Playing
{
	public class TutorialCommandTouch : TutorialCommand
	{
		public TutorialCommandTouch(Vector3 hand_position, Vector3 touch_region_center, Vector3 touch_region_size) : base(TutorialCommandType.TOUCH)
		{
			_SetHandPosition(hand_position);
			_SetTouchRegionCenter(touch_region_center);
			_SetTouchRegionSize(touch_region_size);
		}
	}
}
