namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    #region Using Directives

    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Utilities;

    #endregion

    /// <summary>
    /// Provides the value converters for the binary, decimal and hexadecimal display modes.
    /// </summary>
    public class ConverterTable
    {
        #region Singleton pattern

        private static ConverterTable s_instance = null;

        /// <summary>
        /// Gets Singleton instance
        /// </summary>
        public static ConverterTable Singleton
        {
            get
            {
                // Not locked; two threads on first access can each create an instance and one
                // instance's caches are then lost.
                if (s_instance == null)
                {
                    s_instance = new ConverterTable();
                }

                return s_instance;
            }
        }

        #endregion

        /// <summary>
        /// Built once when the class is first used; every variable in a mode shares the same
        /// converter instance.
        /// </summary>
        private static readonly IConverterToIEC s_binaryConverter        = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.binary);
        private static readonly IConverterToIEC s_decimalConverter       = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.decimal_);
        private static readonly IConverterToIEC s_hexadecimalConverter   = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.hexadecimal);

        private LDictionary<IOnlineVarRef, DisplayMode> _onlineVarRefToDisplayMode = new LDictionary<IOnlineVarRef, DisplayMode>();

        // Cache for OnlineVarRefs that don't have a pragma, to avoid repeated attempts
        private LDictionary<IOnlineVarRef, object> _onlineVarRefsWithoutPragma = new LDictionary<IOnlineVarRef, object>();

        internal DisplayMode GetDisplayMode(IOnlineVarRef varRef, Guid onlineApplication)
        {
            // A reference found here was already checked and has no usable attribute, so it
            // follows the global option live; a change of that option shows without clearing the
            // cache.
            if (_onlineVarRefsWithoutPragma.ContainsKey(varRef))
            {
                return GetGlobalDisplayMode();
            }

            // Attribute results are cached forever; editing the attribute has no effect until
            // Clear empties both caches.
            if (_onlineVarRefToDisplayMode.TryGetValue(varRef, out DisplayMode displayMode))
            {
                return displayMode;
            }

            // Any failure while resolving, including an exception, counts as "no attribute" and is
            // then cached as such, so a reference whose application was not yet compiled keeps the
            // global mode until Clear.
            DisplayMode? displayModeFromPragma = GetDisplayModeFromPragma(varRef, onlineApplication);
            if (displayModeFromPragma.HasValue)
            {
                _onlineVarRefToDisplayMode[varRef] = displayModeFromPragma.Value;
                return displayModeFromPragma.Value;
            }

            // No pragma found, cache this to avoid future lookups
            _onlineVarRefsWithoutPragma[varRef] = null;
            return GetGlobalDisplayMode();
        }

        internal IConverterToIEC GetConverter(IOnlineVarRef varRef, Guid onlineApplication)
        {
            switch (GetDisplayMode(varRef, onlineApplication))
            {
                case DisplayMode.binary:
                    return s_binaryConverter;
                // Any mode other than binary or hexadecimal, including values added later to
                // DisplayMode, falls back to decimal.
                case DisplayMode.decimal_:
                default:
                    return s_decimalConverter;
                case DisplayMode.hexadecimal:
                    return s_hexadecimalConverter;
            }
        }

        internal IConverterToIEC GetConverter()
        {
            switch (GetGlobalDisplayMode())
            {
                case DisplayMode.binary:
                    return s_binaryConverter;
                case DisplayMode.decimal_:
                default:
                    return s_decimalConverter;
                case DisplayMode.hexadecimal:
                    return s_hexadecimalConverter;
            }
        }

        internal DisplayMode GetGlobalDisplayMode()
        {
            // The option is stored as a number: 0 is binary, 1 decimal, 2 hexadecimal; any other
            // value is treated as decimal.
            switch (OnlineOptionsHelper.DisplayMode)
            {
                case 0:
                    return DisplayMode.binary;
                default:
                case 1:
                    return DisplayMode.decimal_;
                case 2:
                    return DisplayMode.hexadecimal;
            }
        }

        /// <summary>
        /// Must be called after the program is changed or recompiled, since both caches otherwise
        /// keep answers resolved against the old code.
        /// </summary>
        internal void Clear()
        {
            _onlineVarRefToDisplayMode.Clear();
            _onlineVarRefsWithoutPragma.Clear();
        }

        /// <summary>
        /// Retrieves the display mode for an online variable based on its pragma attribute
        /// </summary>
        /// <param name="varRef">The online variable reference</param>
        /// <param name="onlineApplication">The application GUID</param>
        /// <returns>The display mode from pragma, or null if no pragma is defined</returns>
        private DisplayMode? GetDisplayModeFromPragma(IOnlineVarRef varRef, Guid onlineApplication)
        {
            try
            {
                // A null reference is never cached here because the dictionaries are keyed by it;
                // it simply gets the global mode in the caller.
                if (varRef == null)
                {
                    return null;
                }

                // Get the variable expression
                var expr = varRef.Expression as IExpression3;
                if (expr == null)
                {
                    return null;
                }

                // Get the compile context for the application
                var compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(onlineApplication);
                if (compileContext == null)
                {
                    return null;
                }

                // Get the global scope
                var globalScope = compileContext.CreateGlobalIScope();
                if (globalScope == null)
                {
                    return null;
                }

                // Try to resolve the variable
                var variable = expr.GetVariable(globalScope);
                if (variable == null)
                {
                    return null;
                }

                // First, check if the variable itself has the displaymode pragma
                string displayModeValue = variable.GetAttributeValue("displaymode");

                // If not found on the variable, check if it's a struct instance
                if (displayModeValue == null &&
                    variable.OriginalType != null &&
                    variable.OriginalType.Class == TypeClass.Userdef)
                {
                    // Only an attribute on a structure type is taken; other user-defined types
                    // such as aliases or enumerations yield no mode even when they carry the
                    // attribute.
                    var structType = variable.OriginalType as IUserdefType;
                    // The variable's own attribute wins over its structure type's; the type is
                    // consulted only when the variable has none.
                    var structSignature = globalScope[structType.SignatureId];

                    if (structSignature != null && structSignature.GetFlag(SignatureFlag.Struct))
                    {
                        // Struct instance - get displaymode from struct type signature
                        displayModeValue = structSignature.GetAttributeValue("displaymode");
                    }
                }

                // If still no displaymode found, return null
                if (displayModeValue == null)
                {
                    return null;
                }

                // Parse the display mode value (convert to lowercase for case-insensitivity)
                switch (displayModeValue.ToLowerInvariant())
                {
                    // Matching is case-insensitive, so "HEX", "Hex" and "hex" all select
                    // hexadecimal.
                    case "bin":
                    case "binary":
                        return PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.binary;
                    case "dec":
                    case "decimal":
                        return PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.decimal_;
                    case "hex":
                    case "hexadecimal":
                        return PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.hexadecimal;
                    // An unrecognised value behaves like no attribute at all and is cached as
                    // such, so the global option applies.
                    default:
                        // Unknown display mode value
                        return null;
                }
            }
            catch
            {
                // If anything goes wrong, return null (will fall back to global setting)
                return null;
            }
        }
    }
}
