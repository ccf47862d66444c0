using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The smart coding switches the input assistant reads: the system symbols from the feature setting its
	/// ShowSystemSymbolsFeatureSettingProvider describes, the instance variables of classes from the smart coding
	/// option key (the sub key the IEC text editor keeps its smart coding options in).
	/// </summary>
	abstract class SmartCodingOptionsHelper
	{
		public const string SUB_KEY = @"{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

		const string SHOW_ALL_INSTANCE_VARS = "ShowAllInstanceVars";

		public static bool ShowSystemSymbols
		{
			get
			{
				IFeatureSettingsManager featureSettingsManager = APEnvironment.FeatureSettingsMgrOrNull;
				return featureSettingsManager != null && featureSettingsManager.GetFeatureSettingValue(new SmartCodingFeatureGroupProvider().Id, new ShowSystemSymbolsFeatureSettingProvider().Id, false);
			}
		}

		public static bool ShowAllInstanceVars
		{
			get { return OptionKey.HasValue(SHOW_ALL_INSTANCE_VARS, typeof(bool)) && (bool)OptionKey[SHOW_ALL_INSTANCE_VARS]; }
		}

		static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.COMMON).CreateSubKey(SUB_KEY); }
		}
	}
}
