/*
 * Looks up registered target settings by fixed path keys, one static property per setting. Each
 * getter asks APEnvironment.TargetSettingsProvider again on every access, so nothing is cached
 * here. The returned IRegisteredTargetSetting only describes the setting; its value for a
 * particular device is read by passing that device's ITargetSettings, as Targetsettings does with
 * GetBoolValue and GetStringValue.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
namespace PELTELOR.ElreVia.RecipeManObject
{
	[TypeGuid("{75D5090A-8604-418B-BAE9-26579D3E2EA8}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// Targetsettings.Codegenerator reads this setting's string value and parses it as a Guid.
		/// An empty value yields no code generator; any other value must be a valid Guid, or the
		/// Guid constructor throws.
		/// </summary>
		internal static IRegisteredTargetSetting CodegeneratorGuid
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\codegenerator-guid");
			}
		}
		internal static IRegisteredTargetSetting SupportedByPlc
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("recipemanagement\\supportedbydevice");
			}
		}
		internal static IRegisteredTargetSetting StorageType
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("RecipeManager\\StorageType");
			}
		}
		internal static IRegisteredTargetSetting FileExtension
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("RecipeManager\\FileExtension");
			}
		}
		internal static IRegisteredTargetSetting FilePath
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("RecipeManager\\FilePath");
			}
		}
		internal static IRegisteredTargetSetting TokenSeparator
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("RecipeManager\\TokenSeparator");
			}
		}
		internal static IRegisteredTargetSetting SelectedColumns
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("RecipeManager\\SelectedColumns");
			}
		}
		internal static IRegisteredTargetSetting AutoSaveRecipes
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("RecipeManager\\AutoSaveRecipes");
			}
		}
		internal static IRegisteredTargetSetting RecipesInPlc
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("RecipeManager\\RecipesInPlc");
			}
		}
		internal static IRegisteredTargetSetting CycleIndependentMonitoringSupported
		{
			get
			{
				// Unlike most properties here, this key is under runtime_features rather than the
				// RecipeManager group.
				return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\cycle_independent_monitoring_supported");
			}
		}
	}
}
