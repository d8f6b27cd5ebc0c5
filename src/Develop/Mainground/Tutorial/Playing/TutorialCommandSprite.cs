/*
 * SPRITE command carrying the image index, which CommandResource sets to image_id or 9999.
 */
namespace SollaVan.Playing
{
	public class TutorialCommandSprite : TutorialCommand
	{
		public TutorialCommandSprite(int sprite_index) : base(TutorialCommandType.SPRITE)
		{
			_SetSpriteIndex(sprite_index);
		}
	}
}
