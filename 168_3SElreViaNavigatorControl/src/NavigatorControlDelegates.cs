using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.NavigatorControl
{
  /// <summary>
  /// Callback to adapt the text, colors, font style and decorating icons of an object node.
  /// </summary>
  [ReleasedDelegate]
  public delegate void NavigatorRenderingCallback(INavigatorControl control, IMetaObjectStub metaObject, object data,
    ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons);

  /// <summary>
  /// Callback to adapt the icon of an object node.
  /// </summary>
  [ReleasedDelegate]
  public delegate void NavigatorIconCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref Image icon);

  /// <summary>
  /// Callback to adapt the text, colors, font style and decorating icons of the project node.
  /// </summary>
  [ReleasedDelegate]
  public delegate void NavigatorProjectRenderingCallback(INavigatorControl control, int nProjectHandle,
    ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons);
}
