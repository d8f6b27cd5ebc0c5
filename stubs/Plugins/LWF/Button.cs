// Stand-in for LWF.Button: a button inside a movie, passed to fscommand handlers. The stand-in data has no
// buttons, so commands sent by frames pass null, as LWF does for commands outside a button.
namespace LWF
{
	public class Button
	{
		public string name;
	}
}
