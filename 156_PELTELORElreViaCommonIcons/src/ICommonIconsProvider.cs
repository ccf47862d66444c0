/*
 * Declares a lookup that returns a System.Drawing Icon for an icon name string.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonIcons
{
[ReleasedInterface]
public interface ICommonIconsProvider
{
	Icon GetIcon(string stIconName);
}
}
