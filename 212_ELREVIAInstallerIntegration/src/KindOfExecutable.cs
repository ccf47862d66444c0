/*
 * Selects which installer executable GetInstallerLocation reports: graphical or command-line.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
	public enum KindOfExecutable
	{
		[ReleasedEnumMember]GUI,
		[ReleasedEnumMember]CLI,
	};
}
