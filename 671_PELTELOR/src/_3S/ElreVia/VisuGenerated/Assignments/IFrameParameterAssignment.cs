using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    ///<summary>Assignment of a frame parameter, <code>[Parameter] := [Value]</code>, e.g. Parameter Startup</summary>
    public interface IFrameParameterAssignment : IAssignment
    {
        /// <summary> Gets the parameter name (left side of the := assignment). </summary>
        /// <value> The parameter name. </value>
        string Parameter { get; }
        /// <summary> Gets the value (right side of the := assignment). </summary>
        /// <value> The value. </value>
        string Value { get; set; }
        /// <summary> Gets the object value (generated expression, value or constant). </summary>
        object ObjectValue { get; set; }
        /// <summary> Gets the type. </summary>
        /// <value> The type. </value>
        BasicTypeNodeFlags Type { get; }
        /// <summary> Gets the iec type. </summary>
        /// <value> The iec type. </value>
        string IECType { get; }

        /// <summary>
        /// Sets the typeNode attribute upon assignment.  
        /// </summary>
        /// <param name="stName">Name of the st.</param>
        /// <param name="stValue">The st value.</param>
        /// <param name="type">The type.</param>
        void Initialize(string stName, string stValue, BasicTypeNodeFlags type);

        /// <summary>
        /// Sets the typeNode attribute upon assignment.  
        /// </summary>
        /// <param name="stName">Name of the st.</param>
        /// <param name="stValue">The st value.</param>
        /// <param name="type">The type.</param>
        void Initialize(string stName, string stValue, BasicTypeNodeFlags type, string iecType);

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="stValue">The st value.</param>
        void SetValue(string stValue);
    }
}
