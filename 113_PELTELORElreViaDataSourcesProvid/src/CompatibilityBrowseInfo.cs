/*
 * Holds a persisted browse version number. A new instance starts at 0, CreateForFullSupport
 * returns one at 1, and SupportsNumericallySortedGeneratedTypes turns that number into a yes-or-no
 * capability.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	[TypeGuid("{E458D303-B697-47F2-B0F8-F7D8D5B19218}")]
	[StorageVersion("3.5.11.0")]
	public class CompatibilityBrowseInfo : GenericObject2, IAdditionalBrowseInfo
	{
		[DefaultDuplicationAttribute(DuplicationMethod.Reset),
			DefaultSerializationAttribute("Version"),
			StorageVersion("3.5.11.0")]
		private int _version = 0;

		public static CompatibilityBrowseInfo CreateForFullSupport()
		{
			CompatibilityBrowseInfo result = new CompatibilityBrowseInfo();
			result._version = 1;
			return result;
		}

		#region IAdditionalBrowseInfo Members

		public string GetGVLDeclarationSTSnippet()
		{
			return string.Empty;
		}

		#endregion

		internal bool SupportsNumericallySortedGeneratedTypes
		{
			// Any version of 1 or higher counts, so a factory-built instance answers true and a
			// plainly constructed one answers false.
			get { return _version >= 1; }
		}

	}
}
