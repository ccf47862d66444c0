using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    ///<summary>Assignment of a frame parameter, <code>[Parameter] := [Value]</code>, e.g. Parameter Startup</summary>
    interface IFrameParameterAssignment3 : IFrameParameterAssignment
    {
        /// <summary>
        /// Sets the typeNode attribute upon assignment.  
        /// </summary>
        /// <param name="stName">Name of the st.</param>
        /// <param name="stValue">The st value.</param>
        /// <param name="type">The type.</param>
        /// <param name="iecType">The iec type.</param>
        void Initialize(string stName, string stValue, BasicTypeNodeFlags type, string iecType);

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="stValue">The st value.</param>
        void SetValue(string stValue);
    }
}
