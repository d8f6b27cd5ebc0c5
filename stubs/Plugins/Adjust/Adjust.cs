// Stand-in for the Adjust SDK's namespace (com.adjust.sdk): the game names it in a using (Assets/Scripts/Util.cs)
// and calls nothing in it.
namespace com.adjust.sdk
{
}
