/*
 * Adds a text getter mirroring ITextStatusField.Text that receives the original text field.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICustomizedTextStatusField : ICustomizedStatusField
	{
		string GetText (ITextStatusField originalStatusField);
	}
}
