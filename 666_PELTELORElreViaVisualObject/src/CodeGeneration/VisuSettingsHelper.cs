/*
 * Collects named visualization settings of three kinds (boolean, string and DINT) and renders them
 * as a settings function block in language model XML. The Add methods validate the key, turn the
 * value into a StringEntry and store it through the virtual DoAdd hooks, where a repeated key
 * replaces the earlier entry. GenerateLanguageModelSnippet reads the three collections through the
 * virtual enumeration properties. It emits one lookup method per non-empty kind, plus FB_Init,
 * FB_Reinit and a dummy variable whose name hashes all settings. Settings and warnings must
 * therefore be added before the snippet is generated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Compilation;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
using PELTELOR.ElreVia.Core.Expressions;
using CompileAttributes = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes;
using System.Diagnostics;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Creation of the language model code for all relevant settings from a VisuElement's settings,
    /// plus filling of the structure that is required for the VisuSettingsHelper etc. to work properly.
    /// </summary>
    internal class VisuSettingsHelper
    {
        /// <summary>
        /// These names serve as both method name and return variable in the generated code, where
        /// each branch assigns the result, for example GetBoolValue := TRUE;.
        /// </summary>
        public const string GetDintMethod = "GetDintValue";
        public const string GetBoolMethod = "GetBoolValue";
        public const string GetStringMethod = "GetStringValue";

        /// <summary>
        /// Sorted by key, so the generated IF chains and the hash input follow key order rather
        /// than insertion order.
        /// </summary>
        private SortedDictionary<string, StringEntry> _boolSettings = new SortedDictionary<string, StringEntry>();
        private SortedDictionary<string, StringEntry> _stringSettings = new SortedDictionary<string, StringEntry>();
        private SortedDictionary<string, StringEntry> _dintSettings = new SortedDictionary<string, StringEntry>();
        /// <summary>
        /// Warnings are concatenated without separator and written verbatim into FB_Init.
        /// </summary>
        private string _stWarnings = string.Empty;

        #region class StringEntry

        protected class StringEntry
        {
            public StringEntry(string stValue, bool useQuotes, bool bImplicit)
            {
                Debug.Assert(stValue != null);
                _stValue = stValue;
                _useQuotes = useQuotes;
                _bImplicit = bImplicit;
            }

            /// <summary>
            /// Builds the string entry from a value string
            /// </summary>
            /// <param name="stValue"></param>
            /// <param name="useQuotes"></param>
            public StringEntry(string stValue, bool useQuotes, bool bImplicit, string stPositionPragma)
            {
                Debug.Assert(stValue != null);
                _stValue = stValue;
                _useQuotes = useQuotes;
                _bImplicit = bImplicit;
                _stPositionPragma = stPositionPragma;
            }

            public bool Implicit { get { return _bImplicit; } }

            /// <summary>
            /// Returns a string representation of this StringEntry
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                char cQuote = _useQuotes ? '\'' : ' ';
                if (!string.IsNullOrEmpty(_stPositionPragma) && !_useQuotes)
                    return string.Format("{0}{1}", _stPositionPragma, _stValue);
                else
                    return string.Format("{0}{1}{2}{1}", _stPositionPragma, cQuote, _stValue);
            }

            private string _stValue;
            private bool _useQuotes;
            private bool _bImplicit;
            private string _stPositionPragma = string.Empty;
        }

        #endregion

        public VisuSettingsHelper()
        { }

        /// <summary>
        /// Generates the FB for overriding the visualization settings methods
        /// </summary>
        /// <param name="fbDesc"></param>
        /// <param name="stPouName"></param>
        /// <param name="idents"></param>
        /// <param name="stMessageGuidPragma"></param>
        /// <returns></returns>
        public string GenerateLanguageModelSnippet(GenericFbDescription fbDesc, string stPouName, ILibraryIdentifiers idents, string stMessageGuidPragma)
        {
            // The passed description is modified: its FbName is set to stPouName; the block
            // extends the library's settings manager base.
            Debug.Assert(idents != null);
            fbDesc.FbName = stPouName;
            FbHelper fb = new FbHelper(stPouName, " EXTENDS " + idents.Visu_FbSettingsMgr_Base, /* bAggregated */ true);
            // A lookup method is generated only for kinds that have at least one setting, so
            // GenerateMethod never gets an empty collection.
            if (!Fun.IsEmpty(BoolSettingsEnumeration))
            {
                MethodHelper method = GenerateMethod(GetBoolMethod, "bDefault", "BOOL", this.BoolSettingsEnumeration, stMessageGuidPragma);
                fb.AddMethod(method);
            }

            if (!Fun.IsEmpty(StringSettingsEnumeration))
            {
                MethodHelper method = GenerateMethod(GetStringMethod, "stDefault", "STRING", this.StringSettingsEnumeration, stMessageGuidPragma);
                fb.AddMethod(method);
            }
            if (!Fun.IsEmpty(DintSettingsEnumeration))
            {
                MethodHelper method = GenerateMethod(GetDintMethod, "diDefault", "DINT", this.DintSettingsEnumeration, stMessageGuidPragma);
                fb.AddMethod(method);
            }

            // FB_Init registers the instance by assigning THIS^ to the settings interface
            // identifier, then appends any collected warnings.
            MethodHelper methInit = new MethodHelper("FB_Init", "BOOL");
            methInit.Declaration.AddVariable(
                Operator.Input, 
                "BOOL", 
                "bInitRetains"
                );
            methInit.Declaration.AddVariable(
                Operator.Input, 
                "BOOL", 
                "bInCopyCode"
                );
            
            StatementList stats = new StatementList();
            if (CompilerVersions.GE_V35_11)
            {
                // add message guid pragma
                stats.AddStatement(stMessageGuidPragma);
            }
            stats.AddStatement(
                string.Format("{0} := THIS^;", idents.VisuSettingsItf)
                );

            if (_stWarnings != string.Empty)
            {
                stats.AddStatement(_stWarnings);
            }

            methInit.Statements = stats;
            fb.AddMethod(methInit);

            // FB_Reinit calls FB_Init with both inputs FALSE, so the interface assignment and
            // warnings run again.
            MethodHelper methReinit = new MethodHelper("FB_Reinit", "BOOL");
            stats = new StatementList();
            stats.AddStatement(
                "FB_Init(FALSE, FALSE);"
                );
            methReinit.Statements = stats;
            fb.AddMethod(methReinit);

            // Hash input is each key and rendered value on its own line, bool settings first, then
            // string, then DINT. Any change in a key or value changes the CRC32 and so the dummy
            // variable's name, b_dummyVar_ followed by the checksum value.
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, StringEntry> kvp in this.BoolSettingsEnumeration)
            {
                sb.AppendLine(kvp.Key);
                sb.AppendLine(kvp.Value.ToString());
            }
            foreach (KeyValuePair<string, StringEntry> kvp in this.StringSettingsEnumeration)
            {
                sb.AppendLine(kvp.Key);
                sb.AppendLine(kvp.Value.ToString());
            }
            foreach (KeyValuePair<string, StringEntry> kvp in this.DintSettingsEnumeration)
            {
                sb.AppendLine(kvp.Key);
                sb.AppendLine(kvp.Value.ToString());
            }
            Compression.Checksums.Crc32 hasher = new Compression.Checksums.Crc32();
            byte[] hashBytes = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
            hasher.Update(hashBytes);
            string stBoolDummyVarName = string.Format("b_dummyVar_{0}", hasher.Value);
            fb.Declaration.AddVariable("BOOL", stBoolDummyVarName);
            // The block also gets the prevent-fastonlinechange attribute with an empty value, and
            // is adapted to the description only after all members exist.
            fb.Attributes.Add("prevent-fastonlinechange", string.Empty);
            
            GenericFbGenerator.AdaptFbToDescription(fb, fbDesc);

            StringWriter stringWriter = new StringWriter();
            System.Xml.XmlWriter xmlWriter = null;
            try
            {
                // The finally block closes the XML writer even when generation throws; the text is
                // read from the StringWriter afterwards.
                xmlWriter = new System.Xml.XmlTextWriter(stringWriter);
                LanguageModelGenerator lmgenerator = new LanguageModelGenerator(xmlWriter);
                fb.Generate(lmgenerator);                
            }
            finally
            {
                if (xmlWriter != null) xmlWriter.Close();
            }

            return stringWriter.ToString();
        }

        /// <summary>
        /// Adds warnings that will be generated as code.
        /// Used at compile-time if issues are found that the code itself is not able to detect.
        /// </summary>
        /// <param name="stWarning"></param>
        public void AddWarning(string stWarning)
        {
            // Warnings accumulate by plain concatenation, so callers supply any separators; only
            // warnings added before generation are emitted.
            _stWarnings += stWarning;
        }
        /// Sets a special flag for the visu.
        /// 
        /// \param stKey	Name of flag
        /// \param bValue	TRUE, if flag has to be set, FALSE otherwise

        public void AddBooleanSetting(string stKey, bool bValue)
        {
            // A null or empty key throws; the value is stored unquoted as TRUE or FALSE and never
            // implicit.
            if (stKey == null)
            {
                throw new System.ArgumentNullException("stKey");
            }
            if (stKey.Length == 0)
            {
                throw new System.ArgumentException("stKey");
            }

            DoAddBoolSetting(stKey, new StringEntry(bValue ? "TRUE" : "FALSE", false, false));
        }

        /// Defines a special string for the visu.
        /// 
        /// \param stKey		Name of string
        /// \param stValue		Values of string

        public void AddStringSetting(string stKey, string stValue)
        {
            // Literal strings are escaped and quoted; the expression variant below stores the text
            // raw and passes the implicit hint.
            AddStringSetting(stKey, stValue, false, false);
        }
        public void AddStringExpressionSetting(string stKey, string stExpression, bool bImplicit)
        {
            AddStringSetting(stKey, stExpression, true, bImplicit);
        }

        /// <summary>
        /// Defines a special string for the visu
        /// </summary>
        /// \param stKey		Name of string
        /// \param stValue		Value of string
        /// <param name="bExpression">true, if stValue is an ST-expression</param>
        /// <param name="bImplicit">Hint for language model, required for propert online change handling. Only valid if bExpression==true</param>
        private void AddStringSetting(string stKey, string stValue, bool bExpression, bool bImplicit)
        {
            // A null or empty key or value throws, so an empty string setting cannot be stored. A
            // literal goes through MaskIecEscapeCharacters and is later rendered in quotes. An
            // expression is kept unchanged and unquoted, so AddStringExpressionSetting("Title",
            // "sTitle", false) makes the branch assign sTitle.
            if (stKey == null)
            {
                throw new ArgumentNullException("stKey");
            }
            if (stKey.Length == 0)
            {
                throw new ArgumentException("stKey");
            }
            if (stValue == null)
            {
                throw new ArgumentNullException("stValue");
            }
            if (stValue.Length == 0)
            {
                throw new ArgumentException("stValue");
            }

            string stEntryValue = bExpression ? stValue : Utilities.MaskIecEscapeCharacters(stValue);
            DoAddStringSetting(stKey, new StringEntry(stEntryValue, !bExpression, bImplicit));
        }

        /// Defines a special integer and the source code position for the visu.
        /// 
        /// \param stKey		Name of integer
        /// \param value		Values of integer

        public void AddDintSetting(string stKey, int iValue)
        {
            if (stKey == null)
            {
                throw new ArgumentNullException("stKey");
            }
            if (stKey.Length == 0)
            {
                throw new ArgumentException("stKey");
            }

            // The integer is stored as its text form, unquoted and not implicit.
            DoAddDintSetting(stKey, new StringEntry(iValue.ToString(), false, false));
        }
        public void AddDintExpressionSetting(string stKey, string stExpression, bool bImplicit, string stPositionPragma)
        {
            if (stKey == null)
            {
                throw new ArgumentNullException("stKey");
            }
            if (stKey.Length == 0)
            {
                throw new ArgumentException("stKey");
            }
            DoAddDintSetting(stKey, new StringEntry(stExpression, false, bImplicit, stPositionPragma));
        }

        /// <summary>
        /// Generates an method with the given key mapped to a return value
        /// </summary>
        /// <param name="stMethod"></param>
        /// <param name="stDefault"></param>
        /// <param name="stReturnType"></param>
        /// <param name="data"></param>
        /// <param name="stMessageGuidPragma"></param>
        /// <returns></returns>
        private MethodHelper GenerateMethod(
            string stMethod, 
            string stDefault, 
            string stReturnType, 
            IEnumerable<KeyValuePair<string, StringEntry>> data, 
            string stMessageGuidPragma)
        {
            // Builds an IF/ELSIF chain over stKey in enumeration order. With bool settings A=TRUE
            // and B=FALSE the body reads IF stKey = 'A' THEN GetBoolValue := TRUE, ELSIF stKey =
            // 'B' THEN GetBoolValue := FALSE, ELSE GetBoolValue := bDefault, END_IF. Unknown keys
            // therefore return the caller's default.
            Debug.Assert(data != null, "data != null");
            StringBuilder sb = new StringBuilder();

            MethodHelper method = new MethodHelper(stMethod, stReturnType);
            method.Declaration.AddVariable(
                Operator.Input,
                "STRING",     
                "stKey"
                );
            method.Declaration.AddVariable(
                Operator.Input,
                stReturnType,    
                stDefault
                );

            if (CompilerVersions.GE_V35_11)
            {
                // add message guid pragma
                sb.Append(stMessageGuidPragma);
            }
            bool bIsFirst = true;
            foreach (KeyValuePair<string, StringEntry> kvp in data)
            {
                string stElsIf = (bIsFirst) ? "IF" : "ELSIF";
                sb.AppendLine(
                    string.Format("{0} stKey = '{1}' THEN", stElsIf, kvp.Key)
                    );
                string stValue = kvp.Value.ToString();
                // Only implicit entries get {implicit on} and {implicit off} around their
                // assignment.
                if (kvp.Value.Implicit)
                    sb.AppendLine("{implicit on}");
                sb.AppendLine(
                    string.Format("\t{0} := {1};", stMethod, stValue)
                    );
                if (kvp.Value.Implicit)
                    sb.AppendLine("{implicit off}");
                bIsFirst = false;
            }
            sb.AppendLine("ELSE");
            sb.AppendLine(
                string.Format("\t{0} := {1};", stMethod, stDefault)
                );
            sb.AppendLine("END_IF");

            var statements = new StatementList();
            statements.AddStatement(sb.ToString());
            method.Statements = statements;

            return method;
        }

        /// <summary>
        /// Generation reads settings only through these virtual properties, and the Add methods
        /// store only through the DoAdd hooks, so a derived class can replace storage and
        /// enumeration together.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<string, StringEntry>> BoolSettingsEnumeration
        { get { return _boolSettings; } }
        protected virtual IEnumerable<KeyValuePair<string, StringEntry>> DintSettingsEnumeration
        { get { return _dintSettings; } }
        protected virtual IEnumerable<KeyValuePair<string, StringEntry>> StringSettingsEnumeration
        { get { return _stringSettings; } }

        protected virtual void DoAddBoolSetting(string key, StringEntry entry)
        {
            // Indexer assignment means a repeated key replaces the earlier entry instead of
            // throwing.
            _boolSettings[key] = entry;
        }
        protected virtual void DoAddDintSetting(string key, StringEntry entry)
        {
            _dintSettings[key] = entry;
        }
        protected virtual void DoAddStringSetting(string key, StringEntry entry)
        {
            _stringSettings[key] = entry;
        }
    }
}
