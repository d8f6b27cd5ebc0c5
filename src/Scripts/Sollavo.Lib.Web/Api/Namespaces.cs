// 画面のスクリプトが using で読み込むが、中のクラスを使っていない API の名前空間
namespace Sollavo.Lib.Web.Api.Common { }
namespace Sollavo.Lib.Web.Api.Item { }
namespace Sollavo.Lib.Web.Api.Loading { }
namespace Sollavo.Lib.Web.Api.Manager { }
namespace Sollavo.Lib.Web.Api.Response.TagMode { }
namespace Sollavo.Lib.Web.Api.TagMode { }
namespace Sollavo.Lib.Web.Api.Versus.FourChoices { }
namespace Sollavo.Lib.Web.Api.VersusTarget { }
