/*
 * Holds the wizard's current choices as plain properties; POUWizardController reads and writes
 * every field and enforces all rules between them.
 */
namespace PELTELOR.ElreVia.POUObject
{
	public sealed class POUWizardModel
	{
		internal ObjectType POUType { get; set; }

		internal bool FBExtends { get; set; }
		internal string FBExtendsType { get; set; }
		internal bool Implements { get; set; }
		internal string ImplementsTypes { get; set; }

		/// <summary>
		/// Null until the controller's Initialize assigns it, which UpdateControlStates relies on.
		/// </summary>
		internal string[] AccessSpecifiers { get; set; }
		internal bool AccessSpecifiersEnabled { get; set; }
		internal string AccessSpecifier { get; set; }

		internal ImplObjectFactoryEntry LanguagePOU { get; set; }
		internal ImplObjectFactoryEntry LanguageMethod { get; set; }
		internal bool LanguageMethodEnabled { get; set; }

		internal bool Final { get; set; }
		internal bool Abstract { get; set; }

		/// <summary>
		/// Name and ReturnType start empty so Validate can trim them before any edit arrives.
		/// </summary>
		internal string ReturnType { get; set; } = string.Empty;

		internal string Name { get; set; } = string.Empty;
	}
}
