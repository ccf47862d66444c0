using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    ///<summary> Assignment of a Target-Visu update expression in a Visualisation frame </summary>
    public interface IUpdateAssignment2 : IUpdateAssignment
    {
        /// <summary> Initializes from the specified l id. </summary>
        /// <param name="lId">The l id.</param>
        /// <param name="value">The value.</param>
        /// <param name="stCompletePath">The st complete path.</param>
        /// <param name="visualizationData">Logging service</param>
        /// <param name="bExpressionAllowed">if set to <c>true</c> [b expression allowed].</param>
        /// <param name="lSourcePosition">The source position.</param>
        /// <param name="stType">Data type of the result value</param>
        void Initialize(long lId, object value, string stCompletePath, IVisualizationData visualizationData, bool bExpressionAllowed,  long lSourcePosition, string stType);
    }
}
