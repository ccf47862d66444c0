using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands{
	/// <summary>
	/// The TypeGuid identifies this category, and context menu commands report it through
	/// AlarmConfigurationEditors.Common.Utils.GetTypeGuid.
	/// </summary>
	[TypeGuid("{BFD25178-601A-4C58-9309-2DA9E11C70E3}")]
	public sealed class AlarmConfigCommandCategory: ICommandCategory{
		public string Description{
			get{return Strings.AlarmConfigCommandCategoryDescription;}
		}

		public string Text{
			get{return Strings.AlarmConfigCommandCategoryText;}
		}
	}
}
