/*
 * Holds the choices made when creating a property: the return type and name (both empty at first),
 * the access specifiers on offer and whether they can be changed, the chosen specifier, the
 * implementation language entry, the abstract flag, and an optional inherited property to base it
 * on.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.References;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Units;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PropertyObject
{
	public sealed class PropertyWizardModel
	{
		internal string ReturnType { get; set; } = string.Empty;

		internal string Name { get; set; } = string.Empty;

		internal string[] AccessSpecifiers { get; set; }
		
		internal bool AccessSpecifiersEnabled { get; set; }

		internal string AccessSpecifier { get; set; }

		internal ImplObjectFactoryEntry Language { get; set; }

		internal bool Abstract { get; set; } = false;

		internal PropertySuggestion InheritedProperty { get; set; }
	}
}
