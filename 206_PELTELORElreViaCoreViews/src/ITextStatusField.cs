/*
 * A status field that adds read-only text; ICustomizedTextStatusField customizes it.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ITextStatusField : IStatusField
	{
		string Text { get; }
	}
}
