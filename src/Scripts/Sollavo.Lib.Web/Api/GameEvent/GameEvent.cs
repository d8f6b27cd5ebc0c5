/*
 * Plain record carrying only a game event id.
 */
namespace Sollavo.Lib.Web.Api.GameEvent
{
	public class GameEvent
	{
		public int        gameEventId;
	}
}
