/*
 * Handle to one online variable. It offers state and quality checks, reads as object, double or
 * string, matching writes, suspend, resume and release, and a checksum. Every member except
 * Dispose takes the global context.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuOnlineVariable
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuOnlineVariable__RegOrdinal)]
    public interface IVisuOnlineVariable
    {
        /// <summary>
        /// IsGood gives a bool, while GetState returns the fuller VarRefState type from the online
        /// core.
        /// </summary>
        bool IsGood(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        PELTELOR.ElreVia.Core.Online.VarRefState GetState(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// These are three typed reads of the same variable. GetValue returns object, so callers
        /// must cast or unbox the result.
        /// </summary>
        object GetValue(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        double GetValueAsDouble(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        string GetValueAsString(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// Resume returns bool, but Suspend and Release return void.
        /// </summary>
        bool Resume(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        void Release(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        void Suspend(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// Each write mirrors a read (object, double and string), each marked in; the parameter is
        /// named obj in all three.
        /// </summary>
        void WriteValue([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] object obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        void WriteValueAsDouble([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] double obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        void WriteValueAsString([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// The checksum is returned as a long.
        /// </summary>
        long GetChecksum(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// Dispose takes no context, unlike Release, and is declared as a separate member.
        /// </summary>
        void Dispose();
    }
}
