/*
 * Reads settings by string key in three typed forms: string, int and bool. Each lookup carries a
 * default of the same type as its result. All three take the global context last.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuSettingsMgr
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuSettingsMgr__RegOrdinal)]
    public interface IVisuSettingsMgr
    {
        /// <summary>
        /// The three getters differ only in value type. Key and default are both marked in, and the
        /// default's type always matches the return type.
        /// </summary>
        string GetStringValue([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stKey, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stDefault, IGlobalContext globalContext);
        int GetDintValue([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stKey, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] int diDefault, IGlobalContext globalContext);
        bool GetBoolValue([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stKey, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] bool bDefault, IGlobalContext globalContext);
    }
}
