/*
 * The title flow steps are numbered 0 to 11, with paired stages such as PreLoad then PreLoadEnd
 * and Movie then MovieEnd.
 */
namespace SfsTitle
{
    public enum TitleScene
    {
        None = 0,
        PreLoad = 1,
        PreLoadEnd = 2,
        Movie = 3,
        MovieEnd = 4,
        Title = 5,
        Migration = 6,
        UserCreate = 7,
        Login = 8,
        LoadAssetBundle = 9,
        Tutorial = 10,
        MoveMain = 11,
    }
}
