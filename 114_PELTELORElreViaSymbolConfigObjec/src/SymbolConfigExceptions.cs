using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// A problem found while building or writing a symbol configuration; it carries the severity
    /// its message is reported with.
    /// </summary>
    [Serializable]
    public class SymbolConfigException : Exception
    {
        internal SymbolConfigException(string stMessage, Severity severity = Severity.Error)
            : base(stMessage)
        {
            Severity = severity;
        }

        internal Severity Severity { get; }

        /// <summary>
        /// Reports the message in the symbol configuration's message category.
        /// </summary>
        internal void DumpToMessageStore()
        {
            Common.AddSymbolConfigurationMessage(new SymbolConfigurationMessage(Message, Severity));
        }

        /// <summary>
        /// A type whose client side layout does not fit in the offsets the runtime can address.
        /// </summary>
        internal static SymbolConfigException CreateErrorToLargeException(string stTypeName)
        {
            return new SymbolConfigException(string.Format(CultureInfo.InvariantCulture,
                "Type '{0}' is too large to be exported as symbol.", stTypeName));
        }

        internal static SymbolConfigException CreateErrorToLargeException(string stContextName, string stTypeName, long lSize)
        {
            return new SymbolConfigException(string.Format(CultureInfo.InvariantCulture,
                "Type '{1}' in '{0}' is too large to be exported as symbol ({2} bytes).", stContextName, stTypeName, lSize));
        }
    }

    /// <summary>
    /// A problem that stops the generation: the configuration cannot be written at all.
    /// </summary>
    [Serializable]
    public class SymbolConfigFatalCompilationErrorException : SymbolConfigException
    {
        internal SymbolConfigFatalCompilationErrorException(string stMessage, Severity severity)
            : base(stMessage, severity)
        {
        }
    }

    /// <summary>
    /// A property whose 'monitoring' attribute is missing or has a value other than 'call' and
    /// 'variable'.
    /// </summary>
    [Serializable]
    public class SymbolConfigNoPropertyAttributesException : SymbolConfigException
    {
        internal SymbolConfigNoPropertyAttributesException(IVariable variable)
            : base(string.Format(Strings.SymbolConfig_Error_PropertyNotSupported, variable.OrgName), Severity.Warning)
        {
            Variable = variable;
        }

        internal IVariable Variable { get; }
    }
}
