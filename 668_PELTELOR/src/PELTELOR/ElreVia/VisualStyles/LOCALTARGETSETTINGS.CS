using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualStyles
{
	//-------------------------------------------------------------------------------
	[TypeGuid("{3CA90B7B-A830-415C-A4C0-619894836D83}")]
	class LocalTargetSettings : ITargetSettingsUser
	{
		#region internal properties and static methods
		internal static IRegisteredTargetSetting SupportGradientFillTargetSetting
		{
			get 
			{ 
				return APEnvironment.TargetSettingsProvider.GetSetting(
					"visualization\\TargetConstraints\\SupportGradientFill"
					);
			}
		}
		#endregion
	}
	//-------------------------------------------------------------------------------
}
