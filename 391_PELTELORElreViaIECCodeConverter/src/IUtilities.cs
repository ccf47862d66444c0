using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// Interface for a configurable utilities class.
    /// </summary>
    [ReleasedInterface]
    public interface IUtilities
    {
        /// <summary>
        /// Returns the fully qualified name.
        /// </summary>
        string GetFullyQualified(IConverterContext converterContext, string stNamespace, string stIdentifier);

        /// <summary>
        /// Similar to <code>GetFullyQualified</code> it resolves the namespace placeholder escape sequence \:,
        /// e.g. "\:Library1.G_Connection" will be replaced by Library1.G_Connection when processed by Java,
        /// and e.g. by "__SYSLIB__.ElreViaControl.Library1.G_Connection" when processed by C#. So Java and C#
        /// have to use other fully qualified names.
        /// </summary>
        string ResolveNamespacePlaceholder(IIdentifierGenerator identifierGenerator, TargetLanguage targetLanguage, string stCode);

        /// <summary>
        /// Returns the formatted declaration for a manual global context parameter, e.g "ElreViaControlContextAdapter __ep".
        /// </summary>
        string GetGlobalContextParameterDeclaration(IConverterContext converterContext, bool bAddCommaIfNeeded);

        /// <summary>
        /// Adds a manally implemented global context parameter and adds it to String builder.
        /// </summary>
        void AddGlobalContextParameter(StringBuilder sb, IConverterContext converterContext, bool bAddCommaIfNeeded);

        /// <summary>
        /// Returns true if this variable or type has an overridden data type by this type or variable.
        /// </summary>
        [Obsolete("Replaced by IUtilities2.IsExplicitlyOverridenDatatype(IConverterContextt, IVariable, ISignature)")]
        bool IsExplicitlyOverridenDatatype(IConverterContext converterContext, IVariable variable);

        /// <summary>
        /// Returns the C# or Java type name.
        /// </summary>
        [Obsolete("Replaced by IUtilities2.GetDataType(IConverterContextt, IVariable, ISignature)")]
        string GetDataType(IConverterContext converterContext, IVariable variable);

        /// <summary>
        /// Returns the manual global context parameter, e.g. "__ep".
        /// </summary>
        string GetGlobalContextParameter(IConverterContext converterContext, bool bAddCommaIfNeeded);

        /// <summary>
        /// Obfuscate external implementation
        /// </summary>
        string ObfuscateExternalImplementation(IConverterContext converterContext, string stCode, Dictionary<string, object> predefinedIdentifiers);

        /// <summary>
        /// Appends the opening of a try block at the current indentation, and must be paired with
        /// AddCatch.
        /// </summary>
        void AddTry(StringBuilder sb, IIndentation indentation);

        /// <summary>
        /// Appends the matching catch block and adds stOptionalInformation to the emitted handler.
        /// </summary>
        void AddCatch(StringBuilder sb, IIndentation indentation, IConverterContext converterContext, string stOptionalInformation);
    }
}
