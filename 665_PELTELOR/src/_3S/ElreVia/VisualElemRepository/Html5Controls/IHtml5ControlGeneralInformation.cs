/*
 * Read-only identification fields of an HTML5 control. The second interface adds DisplayName, so
 * it exposes all nine values.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	public interface IHtml5ControlGeneralInformation
	{
		string Name { get; }

		string Company { get; }

		string Description { get; }

		string VersionString { get; }

		string Image { get; }

		IToolboxCategoryItems Category { get; }

		string ControlText { get; }

		IEnumerable<string> AdditionalFiles { get; }
	}

	public interface IHtml5ControlGeneralInformation2 : IHtml5ControlGeneralInformation
	{
		string DisplayName { get; }
	}
}
