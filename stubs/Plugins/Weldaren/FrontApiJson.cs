// Stand-in for the Weldaren SDK's JSON helper namespace: the game's front API response classes
// (Assets/__Scripts/Include/Weldaren.Fapi) name it in a using but take nothing from it.
namespace Weldaren.FrontApi.Json
{
}
