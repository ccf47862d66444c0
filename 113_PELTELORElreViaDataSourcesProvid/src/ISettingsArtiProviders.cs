/*
 * Three provider contracts, each deriving one specific settings object from the general Settings.
 */
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
    interface ISettingsArtiProvider
    {
        SettingsArti Get(Settings settings);
    }

    interface ISettingsArti3Provider
    {
        SettingsArti3 Get(Settings settings);
    }

    interface ISettingsGatewayCommonProvider
    {
        SettingsGatewayCommon Get( Settings settings );
    }
}
