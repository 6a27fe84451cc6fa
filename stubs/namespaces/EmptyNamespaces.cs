// Stand-in for plug-in namespaces that the scripts name in a using but take nothing from
// (EasyMobile, Crosstales.FB, 2D Toolkit's tile maps, DOTween's inner namespaces). A using of an
// empty namespace only compiles in the same assembly, so this file is built with the scripts.
namespace EasyMobile { }
namespace Crosstales.FB { }
namespace tk2dRuntime.TileMap { }
namespace DG.Tweening.Core { }
namespace DG.Tweening.Core.Easing { }
namespace DG.Tweening.Plugins { }
