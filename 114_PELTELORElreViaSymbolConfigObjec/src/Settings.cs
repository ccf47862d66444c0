/*
 * Defines the compiler attributes 'symbol', 'Symbol', 'namespace' and the monitoring attribute,
 * and checks the values written for them. A static holder keeps the name constants, the list of
 * allowed symbol access values and one shared instance of each attribute class, and the provider
 * hands out exactly those four instances. Every attribute derives from a common base that fixes
 * the required compiler version and the default scope. Each one implements CheckValue, which
 * returns true with an empty error or false with a formatted message. The namespace check also
 * depends on where the attribute sits, on a parameter or on a variable, and on the compiler
 * version.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal static class Attributes
    {
        /// <summary>
        /// The monitoring name and values come from CompileAttributes, so this check compares
        /// against the same strings as the compiler side.
        /// </summary>
        internal static readonly string ATTRIBUTE_MONITORING = CompileAttributes.ATTRIBUTE_MONITORING;
        internal static readonly string ATTRIBUTEVALUE_CALL = CompileAttributes.ATTRIBUTEVALUE_CALL;
        internal static readonly string ATTRIBUTEVALUE_VARIABLE = CompileAttributes.ATTRIBUTEVALUE_VARIABLE;

        internal const string ATTRIBUTE_SYMBOL = "symbol";
        /// <summary>
        /// This spelling differs from ATTRIBUTE_SYMBOL only in case. It backs
        /// SymbolCompatibilityAttribute, which inherits the same value check.
        /// </summary>
        internal const string ATTRIBUTE_SYMBOL2 = "Symbol";
        internal const string ATTRIBUTE_NAMESPACE = "namespace";

        internal const string ATTRIBUTEVALUE_NONE = "none";
        internal const string ATTRIBUTEVALUE_READ = "read";
        internal const string ATTRIBUTEVALUE_WRITE = "write";
        internal const string ATTRIBUTEVALUE_READWRITE = "readwrite";

        /// <summary>
        /// The error message lists the allowed values in this order. Membership is tested with
        /// exact, case-sensitive string equality.
        /// </summary>
        internal static readonly string[] SymbolValues = new string[] { ATTRIBUTEVALUE_NONE, ATTRIBUTEVALUE_READ, ATTRIBUTEVALUE_WRITE, ATTRIBUTEVALUE_READWRITE };

        /// <summary>
        /// These are single shared instances, and SymbolConfigAttributeProvider returns these same
        /// objects on every call.
        /// </summary>
        internal static readonly SymbolAttribute AttributeSymbol = new SymbolAttribute();
        internal static readonly SymbolCompatibilityAttribute AttributeSymbol2 = new SymbolCompatibilityAttribute();
        internal static readonly NamespaceAttribute AttributeNamespace = new NamespaceAttribute();
        internal static readonly MonitoringAttribute AttributeMonitoring = new MonitoringAttribute();
    }

    internal abstract class CompilerAttribute : ICheckedAttribute
    {
        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error);

        /// <summary>
        /// These defaults apply to every attribute here. Only MonitoringAttribute overrides Scope,
        /// and it returns the same flags.
        /// </summary>
        public virtual System.Version RequiredCompilerVersion
        {
            get { return Constants.s_version3201; }
        }

        public virtual AttributeScope Scope
        {
            get { return AttributeScope.Parameter | AttributeScope.Variable; }
        }
    }

    internal class SymbolAttribute : CompilerAttribute
    {
        public override string Name
        {
            get { return Attributes.ATTRIBUTE_SYMBOL; }
        }

        public override string Description
        {
            get { return Strings.Attribute_Symbol_Description; }
        }

        public override bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
        {
            // Only the four exact strings pass, so 'Read' or a null value fails. The message then
            // lists the allowed values separated by commas, e.g. 'none, read, write, readwrite'.
            if (Attributes.SymbolValues.Contains(value))
            {
                error = string.Empty;
                return true;
            }

            error = string.Format(Strings.SymbolConfig_Warning_AttributeSymbolInvalidValue, value, Name, string.Join(", ", Attributes.SymbolValues));
            return false;
        }
    }

    internal sealed class SymbolCompatibilityAttribute : SymbolAttribute
    {
        public override string Name
        {
            get { return Attributes.ATTRIBUTE_SYMBOL2; }
        }

        public override string Description
        {
            get { return Strings.Attribute_SymbolCompatibility_Description; }
        }
    }

    internal sealed class NamespaceAttribute : CompilerAttribute
    {
        public override string Name
        {
            get { return Attributes.ATTRIBUTE_NAMESPACE; }
        }

        public override string Description
        {
            get { return Strings.Attribute_Namespace_Description; }
        }

        public override bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
        {
            // On a parameter (no variable given), the attribute is meaningful only on a valid
            // top-level signature or on one that has statics. A null Statics array counts as
            // having none.
            if (signature != null && variable == null && scope.HasFlag(AttributeScope.Parameter))
            {
                if (!SymbolConfigObject.IsValidTopLevelSignatureLegacy(signature)
                    && (!(signature.Statics?.Length > 0)))
                {
                    error = Strings.SymbolConfig_Warning_MeaninglessNamespaceAttribute;
                    return false;
                }
            }
            else if (signature != null && variable != null && scope.HasFlag(AttributeScope.Variable))
            {
                // On a variable, the attribute needs a valid top-level signature or a variable
                // taken from a global variable list. It also requires the compiler version tested
                // by GE_V35_6_0, whose OEM name appears in the message.
                if (!SymbolConfigObject.IsValidTopLevelSignatureLegacy(signature)
                    && !variable.HasFlag(VarFlag.FromGlobalVarList))
                {
                    error = Strings.SymbolConfig_Warning_MeaninglessNamespaceAttribute;
                    return false;
                }
                if (!CompilerVersions.GE_V35_6_0)
                {
                    error = string.Format(
                            Strings.SymbolConfig_Warning_NamespaceOnVarNotDefinedBeforeX0,
                            APEnvironment.CompilerVersionMgr.MapFromInternalToOEM(Constants.s_version3560));
                    return false;
                }
            }

            // The placement checks run before the value checks, so a misplaced attribute fails
            // even with an empty value. An empty value is accepted, while a missing (null) value
            // is rejected.
            if (value == string.Empty)
            {
                error = string.Empty;
                return true;
            }

            if (value == null)
            {
                error = Strings.SymbolConfig_Warning_NamespaceWithoutValueDefined;
                return false;
            }

            // Each dot-separated part is checked on its own, so a value like 'A..B' also yields an
            // empty middle part to check. Failing parts are quoted and joined with commas for the
            // message.
            var namespaceComponents = value.Split('.');
            var invalidComponents = string.Join(",", namespaceComponents
                    .Where(i => !Common.IsValidNamespaceIdentifier(i, false))
                    .Select(s => string.Format("'{0}'", s)));

            if (string.IsNullOrEmpty(invalidComponents))
            {
                error = string.Empty;
                return true;
            }

            error = string.Format(Strings.SymbolConfig_Warning_NamespaceX0HasInvalidComponentsX1, value, invalidComponents);
            return false;
        }
    }

    internal sealed class MonitoringAttribute : CompilerAttribute
    {
        public override string Name
        {
            get { return Attributes.ATTRIBUTE_MONITORING; }
        }

        public override string Description
        {
            get { return Strings.Attribute_Monitoring_Description; }
        }

        public override AttributeScope Scope
        {
            get { return AttributeScope.Parameter | AttributeScope.Variable; }
        }

        public override bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
        {
            // Only the two CompileAttributes values pass, compared exactly and case-sensitively.
            if (value == Attributes.ATTRIBUTEVALUE_CALL || value == Attributes.ATTRIBUTEVALUE_VARIABLE)
            {
                error = string.Empty;
                return true;
            }
            error = string.Format("SymbolConfig: Unknown monitoring attribute value '{0}'", value);
            return false;
        }
    }

    [TypeGuid("{32C9D55F-0288-4E96-8A71-4756A590C0C8}")]
    internal class SymbolConfigAttributeProvider : IAttributeProvider
    {
        public System.Collections.Generic.IEnumerable<IAttribute> ProvidedAttributes
        {
            get
            {
                // A new array is built on each call, but it always holds the same four shared
                // instances from Attributes.
                return new IAttribute[] { Attributes.AttributeSymbol, Attributes.AttributeSymbol2, Attributes.AttributeNamespace, Attributes.AttributeMonitoring };
            }
        }
    }
}
