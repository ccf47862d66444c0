/*
 * Describes a font by name, size and integer style, all read-only, so only the implementer decides
 * these values.
 */
using Objects = PELTELOR.ElreVia.Core.Objects;
using Core = PELTELOR.ElreVia.Core;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Alarm configuration object interface definitions
	/// </summary>

	///----------------------------------------------------------------------------------------------
	///	Interface IAlarmFontDescription Definition
	///----------------------------------------------------------------------------------------------

	[Core.Components.ReleasedInterface]
	public interface IAlarmFontDescription
	{

		string Name{ get; }

		float Size{ get; }
		
		/// <summary>
		/// A plain int rather than FontStyleFlags, so any bit conversion is left to the caller.
		/// </summary>
		int Style{ get; }

	}
}
