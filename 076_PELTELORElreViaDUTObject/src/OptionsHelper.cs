/*
 * Stores the wizard's extends choice and extends type text as project-level options under a fixed
 * sub key. Each access opens the sub key again through CreateSubKey, and reads return false or an
 * empty string when no value of the expected type is stored.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.DUTObject
{
    abstract class OptionsHelper
    {
        static readonly string EXTENDS = "Extends";
        static readonly string EXTENDS_TYPES = "ExtendsTypes";
        static readonly string SUB_KEY = "{041B8DC2-D11E-472b-A4F1-F6D7D35093D0}";

        public static bool Extends
        {
            // A stored value of another type counts as absent, so the getter yields false instead
            // of throwing.
            get { return (OptionKey.HasValue(EXTENDS, typeof(bool)) && (bool)OptionKey[EXTENDS]); }
            set { OptionKey[EXTENDS] = value; }
        }

        public static string ExtendsTypes
        {
            get
            {
                if (OptionKey.HasValue(EXTENDS_TYPES, typeof(string)))
                {
                    return (string)OptionKey[EXTENDS_TYPES];
                }
                else
                {
                    return String.Empty;
                }
            }
            set { OptionKey[EXTENDS_TYPES] = value; }
        }

        static private IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
            }
        }
    }
}
