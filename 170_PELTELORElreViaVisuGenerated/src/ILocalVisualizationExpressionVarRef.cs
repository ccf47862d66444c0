using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Allows initialization of local expressions.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface ILocalVisualizationExpressionVarRef
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="onlineExpression">online expression</param>
        /// <param name="type">IEC type</param>
        /// <param name="stExpression">local variable expression</param>
        void Initialize(IOnlineExpression onlineExpression,
            ICompiledType type,
            string stExpression);
    }
}
