/*
 * Object information carrying a read-only image size and its scale type.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IObjectInfoWithImageSize
	{
        Size Size { get; }
        ScaleType ScaleType { get; }
    }
}
