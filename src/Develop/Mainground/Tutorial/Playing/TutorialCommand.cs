/*
 * Base for tutorial commands: one flat set of public fields shared by all kinds, where each
 * subclass constructor fixes Type and fills only its own fields through the protected setters.
 * Fields a subclass does not set keep their defaults, such as 0, false, a zero vector or null.
 * IsInitialized and IsEnd are not set here and start false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SollaVan.Playing
{
	public abstract class TutorialCommand
	{
		public TutorialCommandType Type;
		public int SpriteIndex;
		public bool CharaStandActive;
		public Vector3 HandPosition;
		public Vector3 TouchRegionCenter;
		public Vector3 TouchRegionSize;
		public List<CharacterMiniEventRequest> CharacterMiniEventList;
		public bool IsInitialized;
		public bool IsEnd;

		public int OptionValue;

		public TutorialCommand(TutorialCommandType type)
		{
			Type = type;
		}

		protected void _SetSpriteIndex(int sprite_index) { SpriteIndex = sprite_index; }
		protected void _SetCharaStandActive(bool chara_stand_active) { CharaStandActive = chara_stand_active; }
		protected void _SetHandPosition(Vector3 hand_position) { HandPosition = hand_position; }
		protected void _SetTouchRegionCenter(Vector3 touch_region_center) { TouchRegionCenter = touch_region_center; }
		protected void _SetTouchRegionSize(Vector3 touch_region_size) { TouchRegionSize = touch_region_size; }
		protected void _SetCharacterMiniEvent(List<CharacterMiniEventRequest> chara_mini_event_list) { CharacterMiniEventList = chara_mini_event_list; }
		protected void _SetOptionValue(int optionValue) { OptionValue = optionValue; }
	}
}
