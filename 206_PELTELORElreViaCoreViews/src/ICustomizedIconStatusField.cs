/*
 * Extends the customized status field with an icon getter that receives the original
 * IIconStatusField.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICustomizedIconStatusField : ICustomizedStatusField
	{
		Icon GetIcon (IIconStatusField originalStatusField);
	}
}
