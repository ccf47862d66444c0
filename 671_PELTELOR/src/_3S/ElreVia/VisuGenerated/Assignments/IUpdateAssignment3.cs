using System;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    ///<summary> Assignment of a Target-Visu update expression in a Visualisation frame </summary>
    public interface IUpdateAssignment3 : IUpdateAssignment2
    {
        /// <summary> Initializes from the specified o online application. </summary>
        /// <param name="gdOnlineApplication">The gd online application.</param>
        /// <param name="lId">The l id.</param>
        /// <param name="value">The value.</param>
        /// <param name="stCompletePath">The st complete path.</param>
        /// <param name="visualisationIEC">The visualisation IEC.</param>
        /// <param name="messageManager">The message manager.</param>
        /// <param name="visualizationData">Logging service</param>
        /// <param name="lSourcePosition">The source position.</param>
        /// <param name="resultType">The result type.</param>
        /// <param name="bIgnoreOnlineExpressionErrors">if set to <c>true</c> [b ignore online expression errors].</param>
        /// <param name="bExpressionAllowed">if set to <c>true</c> [b expression allowed].</param>
        /// <param name="stType">The st type.</param>
        void Initialize(Guid gdOnlineApplication, long lId, object value, string stCompletePath, IVisualisationIEC visualisationIEC, IVisuMessageManager messageManager, IVisualizationData visualizationData, long lSourcePosition, TypeClass resultType, bool bIgnoreOnlineExpressionErrors, bool bExpressionAllowed, string stType);
    }
}
