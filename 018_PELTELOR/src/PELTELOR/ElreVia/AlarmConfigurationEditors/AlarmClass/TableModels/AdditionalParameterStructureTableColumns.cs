/*
 * Translates between the four structure-component properties and their fixed table column
 * positions, in both directions. Columns run name, type, mandatory, value (0 to 3), and the two
 * switches must stay mirror images so a round trip returns its input.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels {
	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// extension points of the additional parameter structure column definition
	/// </summary>
	[TypeGuid("{9E4E9614-3019-4322-9C49-B4678825303B}")]
	internal sealed class AdditionalParameterStructureTableColumns : IAdditionalParameterStructureColumnLookup {
		/// <summary>
		/// The mandatory column (2) sits before the value column (3), so a property's column index
		/// need not follow the order of the property list.
		/// </summary>
		internal const int COLIDX_LVALUE = 0;
		internal const int COLIDX_TYPE = 1;
		internal const int COLIDX_MANDATORY = 2;
		internal const int COLIDX_RVALUE = 3;

		public int GetColumnIndex(AdditionalParameterStructureProperty prop) {
			int iColumnIndex = 0;
			switch (prop) {
				case AdditionalParameterStructureProperty.StructureComponentName: iColumnIndex = COLIDX_LVALUE; break;
				case AdditionalParameterStructureProperty.StructureComponentType: iColumnIndex = COLIDX_TYPE; break;
				case AdditionalParameterStructureProperty.StructureComponentValue: iColumnIndex = COLIDX_RVALUE; break;
				case AdditionalParameterStructureProperty.StructureComponentMandatory: iColumnIndex = COLIDX_MANDATORY; break;
				// An unmapped property gives -1, which is not a usable column, so callers must
				// check for it.
				default: iColumnIndex = -1; break;
			}
			return iColumnIndex;
		}

		public AdditionalParameterStructureProperty GetProperty(int iColumnIndex) {
			AdditionalParameterStructureProperty prop = default(AdditionalParameterStructureProperty);
			switch (iColumnIndex) {
				// Example: GetProperty(3) returns StructureComponentValue, and GetColumnIndex of
				// that returns 3.
				case COLIDX_LVALUE: prop = AdditionalParameterStructureProperty.StructureComponentName; break;
				case COLIDX_TYPE: prop = AdditionalParameterStructureProperty.StructureComponentType; break;
				case COLIDX_RVALUE: prop = AdditionalParameterStructureProperty.StructureComponentValue; break;
				case COLIDX_MANDATORY: prop = AdditionalParameterStructureProperty.StructureComponentMandatory; break;
				// Any index outside 0 to 3, such as -1 or 4, yields the enum's default value and
				// raises no error.
				default: prop = default(AdditionalParameterStructureProperty); break;
			}
			return prop;
		}
	}
}
