using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Helpers the symbol configuration shares: finding the configuration of an application,
    /// reporting messages, the debug switch, and the text forms of names, literals and attribute
    /// filters.
    /// </summary>
    internal static class Common
    {
        /// <summary>
        /// Names the generated POUs and types of this plug-in (the namespace of their name-based
        /// type ids).
        /// </summary>
        internal static readonly Guid PLUGIN_GUID = new Guid("{1808f47c-4ca8-4dd1-92cb-74a852245500}");

        internal static readonly string PLUGIN_VERSION = typeof(Common).Assembly.GetName().Version.ToString();

        /// <summary>
        /// The pragma written in place of the generated code when the configuration has errors, so
        /// the build of the application fails with a pointer to the messages.
        /// </summary>
        internal const string Generic_Compile_Error_Pragma = "{error 'Symbol configuration has errors, see the messages of the symbol configuration.'}";

        internal static readonly Encoding LATIN1 = Encoding.GetEncoding(28591);

        /// <summary>
        /// The environment variable that names a folder for the debug dumps; debugging is active
        /// while it names one.
        /// </summary>
        internal const string DEBUG_PATH_VARIABLE = "ELREVIA_SYMBOLCONFIG_DEBUG_PATH";

        internal static string DebugPath
        {
            get { return Environment.GetEnvironmentVariable(DEBUG_PATH_VARIABLE); }
        }

        internal static bool DebugActive
        {
            get { return !string.IsNullOrEmpty(DebugPath); }
        }

        internal static string ActiveProfileName
        {
            get
            {
                var info = APEnvironment.ProfileInformation;
                return info == null ? null : info.ProfileName;
            }
        }

        internal static IMessageCategory CompilerMessageCategory
        {
            get { return APEnvironment.CompilerMessageCategory; }
        }

        /// <summary>
        /// The host's converter of values to IEC literals.
        /// </summary>
        internal static IConverterToIEC ConverterToIec
        {
            get { return APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal); }
        }

        #region symbol configuration of an application

        /// <summary>
        /// The symbol configuration directly below the application in the primary project, or null.
        /// </summary>
        internal static IMetaObjectStub GetChildSymbolConfigIf(Guid applicationGuid)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null || applicationGuid == Guid.Empty)
                return null;
            if (!APEnvironment.ObjectMgr.ExistsObject(project.Handle, applicationGuid))
                return null;

            IMetaObjectStub application = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, applicationGuid);
            foreach (Guid childGuid in application.SubObjectGuids)
            {
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, childGuid);
                if (typeof(SymbolConfigObject).IsAssignableFrom(child.ObjectType))
                    return child;
            }
            return null;
        }

        internal static SymbolConfigObject GetSymbolConfigObjectForApplication(Guid applicationGuid)
        {
            IMetaObjectStub child = GetChildSymbolConfigIf(applicationGuid);
            if (child == null)
                return null;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(child.ProjectHandle, child.ObjectGuid);
            return metaObject == null ? null : metaObject.Object as SymbolConfigObject;
        }

        /// <summary>
        /// The project a signature is reported in: the primary project (library signatures have no
        /// object of their own there).
        /// </summary>
        internal static int GetProjectHandleFor(ISignature signature)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            return project == null ? -1 : project.Handle;
        }

        #endregion

        #region messages

        internal static void AddSymbolConfigurationMessage(SymbolConfigurationMessage message)
        {
            APEnvironment.MessageStorage.AddMessage(SymbolConfigObject.MessageCategory, message);
        }

        internal static void AddSymbolConfigurationMessage(string stMessage, Guid objectGuid, Severity severity)
        {
            AddSymbolConfigurationMessage(new SymbolConfigurationMessageWithObjectGuid(stMessage, objectGuid, severity));
        }

        internal static void AddSymbolConfigurationMessage(string stMessage, Severity severity)
        {
            AddSymbolConfigurationMessage(new SymbolConfigurationMessage(stMessage, severity));
        }

        /// <summary>
        /// Hands each error of the build and of the symbol configuration to the action; the last
        /// argument is true for the first one only.
        /// </summary>
        internal static void CheckCompilerMessages(Action<IMessage, IMessageCategory, bool> action)
        {
            bool first = true;
            foreach (IMessageCategory category in new[] { CompilerMessageCategory, SymbolConfigObject.MessageCategory })
            {
                foreach (IMessage message in APEnvironment.MessageStorage.GetMessages(category))
                {
                    if (message.Severity != Severity.Error && message.Severity != Severity.FatalError)
                        continue;
                    action(message, category, first);
                    first = false;
                }
            }
        }

        /// <summary>
        /// Waits until the host has loaded the libraries it loads in the background, so the
        /// precompile context is complete.
        /// </summary>
        internal static void EnsurePrecompileIsUpToDate()
        {
            while (APEnvironment.LMServiceProvider.LanguageModelProviderService.DelayedLoaderWorking)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        #endregion

        #region names and literals

        /// <summary>
        /// A part of a namespace path: an IEC identifier (a letter or '_' first, then letters,
        /// digits and '_'); two underscores in a row only in hidden names.
        /// </summary>
        internal static bool IsValidNamespaceIdentifier(string stComponent, bool bHiddenName)
        {
            if (string.IsNullOrEmpty(stComponent))
                return false;
            if (!char.IsLetter(stComponent[0]) && stComponent[0] != '_')
                return false;
            if (stComponent.Any(c => !char.IsLetterOrDigit(c) && c != '_'))
                return false;
            return bHiddenName || !stComponent.Contains("__");
        }

        /// <summary>
        /// Appends each part of the namespace followed by a dot: { "A", "B" } gives "A.B.".
        /// </summary>
        internal static void AppendNamespace(StringBuilder sb, string[] ns)
        {
            if (ns == null)
                return;
            foreach (string component in ns)
            {
                sb.Append(component);
                sb.Append('.');
            }
        }

        /// <summary>
        /// The literal as IEC text (TRUE/FALSE for booleans, digits for numbers).
        /// </summary>
        internal static string IecStringForLiteralValue(ILiteralValue value)
        {
            switch (value.KindOf)
            {
                case KindOfLiteral.Signed:
                    return value.SignedLong.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case KindOfLiteral.Unsigned:
                    return value.UnsignedLong.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case KindOfLiteral.Bool:
                    return value.Bool ? "TRUE" : "FALSE";
                case KindOfLiteral.FloatingPoint:
                    return value.Float.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// As IecStringForLiteralValue; null stays null.
        /// </summary>
        internal static string StringForLiteralValue(ILiteralValue value)
        {
            return value == null ? null : IecStringForLiteralValue(value);
        }

        /// <summary>
        /// Whether the application's compiler treats STRING literals as UTF-8 (the compiler define
        /// of that name).
        /// </summary>
        internal static bool IsUTF8CompileOptionSet()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return false;
            var context = APEnvironment.LanguageModelMgr.GetPrecompileContext(project.ActiveApplication) as IPreCompileContext14;
            return context != null && context.IsDefined("utf8_strings");
        }

        /// <summary>
        /// The name as an IEC STRING literal of its UTF-8 bytes, one character per byte.
        /// </summary>
        internal static string EncodeToSingleByteUTF8String(string stName)
        {
            string stBytes = LATIN1.GetString(Encoding.UTF8.GetBytes(stName));
            return ConverterToIec.GetSingleByteString(stBytes, true);
        }

        #endregion

        #region attribute filter

        /// <summary>
        /// The attributes for the views of the HMI, never published to OPC UA clients.
        /// </summary>
        private static readonly string[] s_hmiAttributes = { "it", "ot", "qp" };

        /// <summary>
        /// The predicate that tells which attribute names the filter lets through. Off and all
        /// OPC UA attributes let all through, no OPC UA attributes none; the others drop the HMI
        /// attributes and, as the filter says, names that are no simple identifiers, that start
        /// with one of the comma separated prefixes of the filter data, or that match its regular
        /// expression.
        /// </summary>
        internal static Predicate<string> GetMatcherForFilter(SymbolAttributeFilterTypes type, string filterData)
        {
            switch (type)
            {
                case SymbolAttributeFilterTypes.Off:
                case SymbolAttributeFilterTypes.AllOpcUaAttributes:
                    return name => true;
                case SymbolAttributeFilterTypes.NoOpcUaAttributes:
                    return name => false;
                case SymbolAttributeFilterTypes.Exclusive:
                    return name => !IsHmiAttribute(name);
                case SymbolAttributeFilterTypes.Inclusive:
                case SymbolAttributeFilterTypes.OnlySimpleIdentifiers:
                    return name => !IsHmiAttribute(name) && IsValidNamespaceIdentifier(name, true);
                case SymbolAttributeFilterTypes.Prefix:
                case SymbolAttributeFilterTypes.CommaSeperatedPrefixList:
                    {
                        string[] prefixes = (filterData ?? string.Empty).Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
                        return name => !IsHmiAttribute(name) && !prefixes.Any(p => name.StartsWith(p, StringComparison.OrdinalIgnoreCase));
                    }
                case SymbolAttributeFilterTypes.Regex:
                case SymbolAttributeFilterTypes.RegularExpression:
                    {
                        if (string.IsNullOrEmpty(filterData))
                            return name => !IsHmiAttribute(name);
                        var regex = new Regex(filterData, RegexOptions.CultureInvariant);
                        return name => !IsHmiAttribute(name) && !regex.IsMatch(name);
                    }
                default:
                    throw new ArgumentOutOfRangeException("type", type, "Unknown attribute filter");
            }
        }

        private static bool IsHmiAttribute(string name)
        {
            return s_hmiAttributes.Contains(name, StringComparer.OrdinalIgnoreCase);
        }

        #endregion
    }
}
