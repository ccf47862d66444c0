/*
 * Declares a holder of input variables that exposes them as collections of online variable
 * references and online expressions. It also has lookups by a variable name string, all of which
 * are marked obsolete.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Holds IInputVariables of elements.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers:false)]
    public interface IInputVariables
    {
        /// <summary>
        /// The property has only a getter, but ICollection itself offers Add and Remove, so whether
        /// the contents can change depends on the implementation.
        /// </summary>
        ICollection<IOnlineVarRef> OnlineVarRefs
        {
            get; 
        }

        ICollection<IOnlineExpression> OnlineExpressions
        {
            get;
        }

        /// <summary>
        /// Obsolete without the error flag only raises a compiler warning, so implementers must
        /// still provide these string lookups.
        /// </summary>
        [Obsolete("No longer used. Replaced by " + nameof(IInputVariables2) + "." + nameof(IInputVariables2.ContainsVariable) + "(" + nameof(IOnlineVarRefCreateArguments) + ")")]
        bool ContainsVariable(string stVariable);

        [Obsolete("No longer used. Replaced by " + nameof(IInputVariables2) + "." + nameof(IInputVariables2.GetOnlineVarRef) + "(" + nameof(IOnlineVarRefCreateArguments) + ")")]
        IOnlineVarRef GetOnlineVarRef(string stVariable);

        [Obsolete("No longer used. Replaced by " + nameof(IInputVariables2) + "." + nameof(IInputVariables2.GetOnlineExpression) + "(" + nameof(IOnlineVarRefCreateArguments) + ")")]
        IOnlineExpression GetOnlineExpression(string stVariable);
    }
}
