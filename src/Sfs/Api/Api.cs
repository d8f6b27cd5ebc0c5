// 旧版の API の名前空間。ランキング画面 (UI_Ranking) が using するが、API のクラスは Sollavo.Lib.Web.Api にある。
namespace Sfs.Api
{
}
