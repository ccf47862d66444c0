/*
 * Reports a fixed localized text and Incomplete as true.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Adapter{
	internal sealed class IncompleteConfigurationDetailAdapter: IDetailAdapter{
		public string Details{
			get{return Strings.ConfigurationIncomplete_Text;}
		}

		public bool Incomplete{
			get{return true;}
		}
	}
}
