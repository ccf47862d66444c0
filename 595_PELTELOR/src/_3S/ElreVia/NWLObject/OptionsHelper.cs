/*
 * Gives static read and write access to network editor options stored under the user option root.
 * All display and default-content options live under the subkey SUB_KEY, while EnableIL is read
 * from the separate subkey NWL_SUB_KEY and has no setter. Every getter returns false or 0 when the
 * value is absent or stored with another type, and the integer options map values above their
 * limit to 0, both on read and on write.
 */
using System;
using PELTELOR.ElreVia.Core.Options;

namespace _3S.ElreVia.NWLObject
{
    /// <summary>
    /// Manager for network options
    /// </summary>
    internal abstract class OptionsHelper
    {
        /// <summary>
        /// These strings are the value names under SUB_KEY, so renaming one makes a previously
        /// stored value unreachable and its getter fall back to the default.
        /// </summary>
        private static readonly string SHOW_NETWORK_TITLE = "ShowNetworkTitle";
        private static readonly string SHOW_NETWORK_COMMENT = "ShowNetworkComment";
        private static readonly string SHOW_OPERAND_COMMENT = "ShowOperandComment";
        private static readonly string SHOW_SYMBOL_ADDRESS = "ShowSymbolAddress";
        private static readonly string SHOW_SYMBOL_COMMENT = "ShowSymbolComment";
        private static readonly string DEFAULT_FBD_CONTENT = "DefaultFBDContent";
        private static readonly string DEFAULT_LD_CONTENT = "DefaultLDContent";
        private static readonly string DEFAULT_IL_CONTENT = "DefaultILContent";
        private static readonly string AFTER_INSERTION_SELECT_FBD = "AfterInsertionSelectFBD";
        private static readonly string AFTER_INSERTION_SELECT_LD = "AfterInsertionSelectLD";
        private static readonly string AFTER_INSERTION_SELECT_IL = "AfterInsertionSelectIL";

        /// <summary>
        /// Subkey used by OptionKey for every option in this class except EnableIL.
        /// </summary>
        public static readonly string SUB_KEY = "{E364D5B6-081C-495e-B183-7B798ACF5144}";

        /// <summary>
        /// Register in option dialog
        /// </summary>
        public static readonly string NWL_SUB_KEY = "{290A2CC1-D3C0-4932-AA7B-E33E0DEC7058}";
        private static readonly string ENABLE_IL = "EnableIL";

        /// <summary>
        /// Gets the option key for network options
        /// </summary>
        private static IOptionKey NWLOptionKey
        {
            // Asks the option storage for the subkey on every access, so no key object is held
            // between calls.
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Users).CreateSubKey(NWL_SUB_KEY); }
        }

        public static bool EnableIL
        {
            get
            {
                // Checking both presence and the Boolean type first keeps the cast below from
                // being applied to a missing value or a value of another type.
                if (NWLOptionKey.HasValue(ENABLE_IL, typeof(Boolean)))
                {
                    return (bool)NWLOptionKey[ENABLE_IL];
                }
                else
                {
                    return false;
                }
            }
        }

        public static bool ShowNetworkTitle
        {
            get
            {
                // The && short-circuits, so the cast to bool is reached only when a Boolean value
                // is present; otherwise the result is false.
                return (OptionKey.HasValue(SHOW_NETWORK_TITLE, typeof(Boolean))) && ((bool)OptionKey[SHOW_NETWORK_TITLE]);
            }
            set
            {
                // Writes directly under SUB_KEY, so the next read of the getter returns this
                // value.
                OptionKey[SHOW_NETWORK_TITLE] = value;
            }
        }

        public static bool ShowNetworkComment
        {
            get
            {
                return (OptionKey.HasValue(SHOW_NETWORK_COMMENT, typeof(Boolean))) && ((bool)OptionKey[SHOW_NETWORK_COMMENT]);
            }
            set
            {
                OptionKey[SHOW_NETWORK_COMMENT] = value;
            }
        }

        public static bool ShowOperandComment
        {
            get
            {
                return (OptionKey.HasValue(SHOW_OPERAND_COMMENT, typeof(Boolean))) && ((bool)OptionKey[SHOW_OPERAND_COMMENT]);
            }
            set
            {
                OptionKey[SHOW_OPERAND_COMMENT] = value;
            }
        }

        public static bool ShowSymbolAddress
        {
            get
            {
                return (OptionKey.HasValue(SHOW_SYMBOL_ADDRESS, typeof(Boolean))) && ((bool)OptionKey[SHOW_SYMBOL_ADDRESS]);
            }
            set
            {
                OptionKey[SHOW_SYMBOL_ADDRESS] = value;
            }
        }

        public static bool ShowSymbolComment
        {
            get
            {
                return (OptionKey.HasValue(SHOW_SYMBOL_COMMENT, typeof(Boolean))) && ((bool)OptionKey[SHOW_SYMBOL_COMMENT]);
            }
            set
            {
                OptionKey[SHOW_SYMBOL_COMMENT] = value;
            }
        }

        public static int DefaultFBDNetworkContent
        {
            get
            {
                if (OptionKey.HasValue(DEFAULT_FBD_CONTENT, typeof(Int32)))
                {
                    // Only values above 2 are replaced by 0, so a stored 5 reads as 0 while a
                    // stored 2 reads as 2.
                    return ((int)OptionKey[DEFAULT_FBD_CONTENT] > 2) ? 0 : (int)OptionKey[DEFAULT_FBD_CONTENT];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // The same limit is applied on write, so assigning 3 stores 0, and the value read
                // back matches what the getter would return.
                OptionKey[DEFAULT_FBD_CONTENT] = (value > 2) ? 0 : value;
            }
        }

        public static int DefaultLDNetworkContent
        {
            get
            {
                if (OptionKey.HasValue(DEFAULT_LD_CONTENT, typeof(Int32)))
                {
                    return ((int)OptionKey[DEFAULT_LD_CONTENT] > 2) ? 0 : (int)OptionKey[DEFAULT_LD_CONTENT];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                OptionKey[DEFAULT_LD_CONTENT] = (value > 2) ? 0 : value;
            }
        }

        public static int DefaultILNetworkContent
        {
            get
            {
                if (OptionKey.HasValue(DEFAULT_IL_CONTENT, typeof(Int32)))
                {
                    // Same limit of 2 as the FBD and LD content options.
                    return ((int)OptionKey[DEFAULT_IL_CONTENT] > 2) ? 0 : (int)OptionKey[DEFAULT_IL_CONTENT];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                OptionKey[DEFAULT_IL_CONTENT] = (value > 2) ? 0 : value;
            }
        }

        public static int AfterInsertionSelectFBD
        {
            get
            {
                if (OptionKey.HasValue(AFTER_INSERTION_SELECT_FBD, typeof(Int32)))
                {
                    // The selection options use a limit of 1 instead of 2, so a stored 2 reads as
                    // 0 and only 0 or 1 pass through unchanged.
                    return ((int)OptionKey[AFTER_INSERTION_SELECT_FBD] > 1) ? 0 : (int)OptionKey[AFTER_INSERTION_SELECT_FBD];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Assigning 2 stores 0, matching the read-side mapping.
                OptionKey[AFTER_INSERTION_SELECT_FBD] = (value > 1) ? 0 : value;
            }
        }

        public static int AfterInsertionSelectLD
        {
            get
            {
                if (OptionKey.HasValue(AFTER_INSERTION_SELECT_LD, typeof(Int32)))
                {
                    return ((int)OptionKey[AFTER_INSERTION_SELECT_LD] > 1) ? 0 : (int)OptionKey[AFTER_INSERTION_SELECT_LD];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                OptionKey[AFTER_INSERTION_SELECT_LD] = (value > 1) ? 0 : value;
            }
        }

        public static int AfterInsertionSelectIL
        {
            get
            {
                if (OptionKey.HasValue(AFTER_INSERTION_SELECT_IL, typeof(Int32)))
                {
                    return ((int)OptionKey[AFTER_INSERTION_SELECT_IL] > 1) ? 0 : (int)OptionKey[AFTER_INSERTION_SELECT_IL];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                OptionKey[AFTER_INSERTION_SELECT_IL] = (value > 1) ? 0 : value;
            }
        }

        /// <summary>
        /// Resolves SUB_KEY under the user option root on each access, in the same way NWLOptionKey
        /// resolves NWL_SUB_KEY.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Users).CreateSubKey(SUB_KEY); }
        }
    }
}
