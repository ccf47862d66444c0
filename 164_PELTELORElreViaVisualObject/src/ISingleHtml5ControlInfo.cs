/*
 * Describes a single HTML5 control by a settable type name.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
	public interface ISingleHtml5ControlInfo 
	{
        string TypeName { get; set; }
	}
}
