/*
 * Holds a variable scope in two forms and converts between them: text, a base keyword optionally
 * followed by one space and an extension keyword, or an int in which base and extension sit in
 * separate bit fields. Four static lookup tables drive every conversion. Each constructor resolves
 * the form it was not given and throws SafetyException for anything the tables lack. ToString and
 * ToInt only read the stored forms back. ChangeToExternal alters this instance, while
 * RemoveSafetySpecificScopeExt returns a new one.
 */
namespace PELTELOR.ElreVia.Safety
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    #endregion

    // unbedingt die gleichen Namen benutzen wie in Init.cnf bzw. safety.cs2!! (Sonst wird beim Laden des Projektes eine falsche ScopeEnumeration erzeugt -> Fataler Programmabbruch (Update OCS, Simulation Server, etc.))
    /// <summary>
    /// this class encapsulates the safety scope, but only includes the supported scopes and extentions
    /// </summary>
    public class SafetyScope2                                                                                      
    {
        /// <summary>
        /// The string-keyed tables serve the text constructor and the enum-keyed tables serve the
        /// int constructor; all instances share them.
        /// </summary>
        [SuppressMessage("AP.Naming", "ProtectedStaticFieldName")]
        private static Dictionary<string, ScopeBase2> _dictStringToBase;
        [SuppressMessage("AP.Naming", "ProtectedStaticFieldName")]
        private static Dictionary<string, ScopeExt2> _dictStringToExt;
        [SuppressMessage("AP.Naming", "ProtectedStaticFieldName")]
        private static Dictionary<ScopeBase2, string> _dictBaseToString;
        [SuppressMessage("AP.Naming", "ProtectedStaticFieldName")]
        private static Dictionary<ScopeExt2, string> _dictExtToString;
        /// <summary>
        /// Runs once before the class is first used, so every table is complete before any
        /// constructor looks a name up.
        /// </summary>
        static SafetyScope2()
        {
            _dictStringToBase = new Dictionary<string, ScopeBase2>();
            _dictStringToExt = new Dictionary<string, ScopeExt2>();
            _dictBaseToString = new Dictionary<ScopeBase2, string>();
            _dictExtToString = new Dictionary<ScopeExt2, string>();
            
            _dictStringToBase.Add("VAR_STATIC", ScopeBase2.VAR_STATIC);
            _dictStringToBase.Add("VAR_GLOBAL", ScopeBase2.VAR_GLOBAL);
            _dictStringToBase.Add("VAR_EXTERNAL", ScopeBase2.VAR_EXTERNAL);
            _dictStringToBase.Add("VAR", ScopeBase2.VAR);
            _dictStringToBase.Add("VAR_INPUT", ScopeBase2.VAR_INPUT);
            _dictStringToBase.Add("VAR_OUTPUT", ScopeBase2.VAR_OUTPUT);
            _dictStringToBase.Add("VAR_IN_OUT", ScopeBase2.VAR_IN_OUT);
            _dictStringToBase.Add("VAR_SUB", ScopeBase2.VAR_SUB);
            _dictStringToBase.Add("SUB_INPUT", ScopeBase2.SUB_INPUT);
            _dictStringToBase.Add("SUB_OUTPUT", ScopeBase2.SUB_OUTPUT);
            _dictStringToBase.Add("SUB_IN_OUT", ScopeBase2.SUB_IN_OUT);

            // The empty string maps to NORMAL because a one-word scope leaves the extension text
            // empty, so "VAR_INPUT" resolves to VAR_INPUT with NORMAL.
            _dictStringToExt.Add(string.Empty, ScopeExt2.NORMAL);
            _dictStringToExt.Add("CONSTANT", ScopeExt2.CONSTANT);
            _dictStringToExt.Add("IOIN", ScopeExt2.IOIN);
            _dictStringToExt.Add("IOOUT", ScopeExt2.IOOUT);
            _dictStringToExt.Add("IOAPI", ScopeExt2.IOAPI);
            _dictStringToExt.Add("SYSONLY", ScopeExt2.SYSONLY);
            
            _dictBaseToString.Add(ScopeBase2.VAR_STATIC, "VAR_STATIC");
            _dictBaseToString.Add(ScopeBase2.VAR_GLOBAL, "VAR_GLOBAL");
            // VAR_GLOBAL_outcmp has text only in this direction: it prints as "VAR_GLOBAL", and
            // parsing that text yields VAR_GLOBAL, so a round trip through ToString loses the
            // distinction.
            _dictBaseToString.Add(ScopeBase2.VAR_GLOBAL_outcmp, "VAR_GLOBAL");
            _dictBaseToString.Add(ScopeBase2.VAR_EXTERNAL, "VAR_EXTERNAL");
            _dictBaseToString.Add(ScopeBase2.VAR, "VAR");
            _dictBaseToString.Add(ScopeBase2.VAR_INPUT, "VAR_INPUT");
            _dictBaseToString.Add(ScopeBase2.VAR_OUTPUT, "VAR_OUTPUT");
            _dictBaseToString.Add(ScopeBase2.VAR_IN_OUT, "VAR_IN_OUT");
            _dictBaseToString.Add(ScopeBase2.VAR_SUB, "VAR_SUB");
            _dictBaseToString.Add(ScopeBase2.SUB_INPUT, "SUB_INPUT");
            _dictBaseToString.Add(ScopeBase2.SUB_OUTPUT, "SUB_OUTPUT");
            _dictBaseToString.Add(ScopeBase2.SUB_IN_OUT, "SUB_IN_OUT");

            _dictExtToString.Add(ScopeExt2.NORMAL, string.Empty);
            _dictExtToString.Add(ScopeExt2.CONSTANT, "CONSTANT");
            _dictExtToString.Add(ScopeExt2.IOIN, "IOIN");
            _dictExtToString.Add(ScopeExt2.IOOUT, "IOOUT");
            _dictExtToString.Add(ScopeExt2.IOAPI, "IOAPI");
            _dictExtToString.Add(ScopeExt2.SYSONLY, "SYSONLY");
        }

        /// <summary>
        /// Each constructor fills both the text and the numeric form, so the pair stays consistent
        /// for ToString and ToInt.
        /// </summary>
        private string _stStringBase = string.Empty;
        private string _stStringExt = string.Empty;

        private int _nIntBase = 0;
        private int _nIntExt = 0;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="stScope"></param>
        public SafetyScope2(string stScope)
        {
            //zerlegen
            string[] stScopeParts = stScope.Split(new char[] { ' ' });
            // One part means a base with no extension, two parts add an extension, and more parts
            // throw. Two adjacent spaces create an empty middle part, so "VAR  CONSTANT" has three
            // parts and is rejected, while a trailing space in "VAR " gives an empty extension,
            // which means NORMAL.
            _stStringBase = stScopeParts[0];
            if (2 == stScopeParts.Length)
            {
                _stStringExt = stScopeParts[1];
            }
            if (stScopeParts.Length > 2)
            {
                throw new SafetyException(StringsSafety.IllegalScope + stScope);
            }

            //pruefen
            if (_dictStringToBase.ContainsKey(_stStringBase))
            {
                _nIntBase = (int)_dictStringToBase[_stStringBase];
            }
            else
            {
                throw new SafetyException(StringsSafety.IllegalScope + stScope);
            }

            // An unknown extension throws even when the base was valid; the message carries the
            // whole input text.
            if (_dictStringToExt.ContainsKey(_stStringExt))
            {
                _nIntExt = (int)_dictStringToExt[_stStringExt];
            }
            else
            {
                throw new SafetyException(StringsSafety.IllegalScope + stScope);
            }
        }

        /// <summary>
        /// The two masks split the number, and bits outside both fields are dropped silently. Each
        /// masked field must be a key of the enum-to-text tables, or SafetyException is thrown with
        /// the full number.
        /// </summary>
        public SafetyScope2(int nScope)
        {
            _nIntBase = nScope & 0x0FE00000;
            _nIntExt = nScope & 0x001C0000;

            if (_dictBaseToString.ContainsKey((ScopeBase2)_nIntBase))
            {
                _stStringBase = _dictBaseToString[((ScopeBase2)_nIntBase)];
            }
            else
            {
                throw new SafetyException(StringsSafety.IllegalScope + nScope.ToString());
            }

            if (_dictExtToString.ContainsKey((ScopeExt2)_nIntExt))
            {
                _stStringExt = _dictExtToString[((ScopeExt2)_nIntExt)];
            }
            else
            {
                throw new SafetyException(StringsSafety.IllegalScope + nScope.ToString());
            }
        }

        /// <summary>
        /// Combines both fields with OR and reuses the int constructor, so the same checks and
        /// exceptions apply.
        /// </summary>
        public SafetyScope2(ScopeBase2 scBase, ScopeExt2 seExt)
            : this((int)scBase | (int)seExt)
        {
        }

        public SafetyScope2(ScopeBase2 scBase)
            : this((int)scBase | (int)ScopeExt2.NORMAL)
        {
        }


        public override string ToString()
        {
            // A NORMAL extension prints the base alone; any other prints base, one space and
            // extension, the shape the text constructor accepts.
            string res = ScopeExt2.NORMAL == (ScopeExt2)_nIntExt ? _stStringBase : _stStringBase + " " + _stStringExt;
            return res;
        }

        public int ToInt()
        {
            // Because the int constructor masked its input, this need not equal the number an
            // instance was built from.
            int res = _nIntBase | _nIntExt;
            return res;
        }

        //CAUTION!! AFTER ADDING AN EXTENTION THIS EXTENTION HAS TO BE ADDED TO "ClassSafetySettings::SafetyScopeTypeExtToString(SafetyScopeType safetyScopeType) const" IN file "ClassSafetySettings.cpp" TOO !!!! CAUTION!!!
        //CAUTION!! SEE ALSO FUNCTION SAFETYSCOPE::KIND!!! CAUTION

        public ScopeBase2 BaseScope
        {
            get
            {
                return (ScopeBase2)_nIntBase;
            }
        }

        public ScopeExt2 ExtScope
        {
            get
            {
                return (ScopeExt2)_nIntExt;
            }
        }

        /// <summary>
        /// Changes this object rather than a copy and keeps its extension; it returns the same
        /// reference, which allows chaining.
        /// </summary>
        public SafetyScope2 ChangeToExternal()
        {
            _stStringBase = _dictBaseToString[ScopeBase2.VAR_EXTERNAL];
            _nIntBase = (int)ScopeBase2.VAR_EXTERNAL;
            return this;
        }

        public SafetyScope2 RemoveSafetySpecificScopeExt()
        {
            // Works on a copy, so this instance is unchanged. NORMAL and CONSTANT are kept, and
            // any other extension becomes NORMAL, so "VAR_GLOBAL IOIN" yields "VAR_GLOBAL".
            SafetyScope2 result = new SafetyScope2(ToInt());
            if ((int)ScopeExt2.NORMAL != _nIntExt && ((int)ScopeExt2.CONSTANT != _nIntExt))
            {
                result._nIntExt = (int)(ScopeExt2.NORMAL);
                result._stStringExt = _dictExtToString[ScopeExt2.NORMAL];
            }
            return result;
        }

        public bool IsSubInOrOut()
        {
            // Only the base field is tested, so the extension plays no part; VAR_SUB counts
            // alongside the three SUB_ scopes.
            return (_nIntBase == (int)ScopeBase2.VAR_SUB
                || _nIntBase == (int)ScopeBase2.SUB_INPUT
                || _nIntBase == (int)ScopeBase2.SUB_OUTPUT
                || _nIntBase == (int)ScopeBase2.SUB_IN_OUT);
        }
    }
}
