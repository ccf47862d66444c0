using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Holds information about a variable of a POU operator.
	/// </summary>
	[DebuggerDisplay("VarInfo: {name} : {type}")]
	public class VarInfo : IEquatable<VarInfo>
	{
        /// <summary>
        /// Backing store for the non-persistent AsReference flag; nothing else in this class reads
        /// it.
        /// </summary>
        private bool _bAsReference = false;

		// Section in which the variable is defined
		public Operator vartype;
		public string type;
		public string name;
        /// <summary>
        /// The init value is held either as text or as a parsed expression, and the two properties
        /// below keep at most one of these two fields non-null.
        /// </summary>
        private string _initValueString = null;
        private IExpression _initValueExpr = null;
		public bool constant;
		public VisualSourcePosition sourceposition;
		public IDirectVariable address;
		public string stError;
        private string _comment;        

        /// <summary>
        /// Attribute names are compared ignoring case, so adding "Hide" after "hide" overwrites the
        /// same entry, and GetDeclaration emits attributes in this case-insensitive sorted order.
        /// </summary>
        private SortedDictionary<string, string> _attributes = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Stays null until SetInputAssignments receives a non-null array or Duplicate copies a
        /// non-null list; FB_InitMethodAssignments exposes it as is.
        /// </summary>
        private List<IAssignmentExpression> _lstFB_InitMethodAssignments = null;

        /// <summary>
        /// Used by Create(); leaves every field at its default, so the caller must set name, type
        /// and vartype.
        /// </summary>
        protected VarInfo()
        { 
        }

        /// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="Type"></param>
		/// <param name="InitValue"></param>
		/// <param name="Comment"></param>
		/// <param name="section"></param>
		public VarInfo(string Name, string Type, string InitValue, string Comment, Operator section)
		{
			name = Name;
			type = Type;
			vartype = section;
			this.InitValueString = InitValue;
			this.Comment = Comment;
		}

		#region --- non persistent data -------------------------------------------------------------------

        internal bool AsReference
        {
            get { return _bAsReference; }
            set { _bAsReference = value; }
        }
		#endregion

		/// <summary>
		/// Factory pattern method creating CodeGeneration objects in respect to CompilerVersion
		/// </summary>
		/// <returns></returns>
        internal static VarInfo Create()
        {
            // Chooses the concrete class from the compiler-version flag; when the flag is false,
            // an instance of a derived class is returned through the VarInfo type.
            if (CompilerVersions.GE_V35_1)
            {
				return new VarInfo();
            }
			return new Obsolete.VarInfoBefore351();
        }

		/// <summary>
		/// Factory method, creates a new VarInfo object with the specified name and type.
		/// </summary>
		/// <param name="name">A name of a symbol (Variable, Type, ...).</param>
		/// <param name="type">A string constant containing a type.</param>
		/// <returns>The created VarInfo object.</returns>
		internal static VarInfo Create(string name, string type)
		{
			return Create(name, type, null);
		}

		/// <summary>
		/// Creates a new VarInfo object with the specified name and type.
		/// </summary>
		/// <param name="name">A name of a symbol (Variable, Type, ...).</param>
		/// <param name="type">A string constant containing a type.</param>
		/// <param name="optInitValue">An optional initValue for the type or null.</param>
		/// <returns>The created VarInfo object.</returns>
		internal static VarInfo Create(string name, string type, string optInitValue)
		{
			return Create(name, type, optInitValue, null);
		}

		/// <summary>
		/// Creates a new VarInfo object with the specified name and type.
		/// </summary>
		/// <param name="name">A name of a symbol (Variable, Type, ...).</param>
		/// <param name="type">A string constant containing a type.</param>
		/// <param name="optInitValue">An optional initValue for the type or null.</param>
		/// <param name="comment">An optional comment string (default is null).</param>
		/// <returns>The created VarInfo object.</returns>
		internal static VarInfo Create(string name, string type, string optInitValue, string comment)
		{
			// Asserts only fire in debug builds; in release an empty name or type passes through
			// into the generated declaration.
			Debug.Assert(!string.IsNullOrEmpty(name), "!string.IsNullOrEmpty(name)");
			Debug.Assert(!string.IsNullOrEmpty(type), "!string.IsNullOrEmpty(type)");

			VarInfo vi = Create();
			vi.name = name;
			vi.type = type;
			// Factory-created variables always start in the VAR section, and callers needing
			// another section set vartype afterwards.
			vi.vartype = Operator.VarInst;
			vi.InitValueString = optInitValue;
			vi.Comment = comment;
			return vi;
		}

        /// <summary>
        /// Any Operator value other than the seven sections listed yields a placeholder keyword
        /// rather than an exception.
        /// </summary>
        public static string GetVarTypeString(Operator vt)
        {
            switch (vt)
            {
                case Operator.VarInst: return "VAR";
                case Operator.VarInOut: return "VAR_IN_OUT";
                case Operator.VarStat: return "VAR_STAT";
                case Operator.VarTemp: return "VAR_TEMP";
                case Operator.VarInput: return "VAR_INPUT";
                case Operator.VarOut: return "VAR_OUTPUT";
                case Operator.VarGlobal: return "VAR_GLOBAL";
                default: return "VAR_NOT_YET_DEFINED_IN_VARINFO";
            }
        }

        /// <summary>
        /// Example: VarGlobal with bConstant true gives "VAR_GLOBAL CONSTANT".
        /// </summary>
        public static string GetVarTypeString(Operator vt, bool bConstant)
        {
            string stRet=GetVarTypeString (vt);
            if (bConstant)
                stRet += " CONSTANT";
            return stRet;
        }

        /// <summary>
        /// Flags are tested in a fixed priority, so a value with both Input and Output bits yields
        /// VarInput. OutParameter maps to VarTemp, and a value with none of the tested bits,
        /// including Local, falls back to VarInst.
        /// </summary>
        public static Operator OperatorFromVarFlag(VarFlag flags)
        {
            if ((flags & VarFlag.Input) != 0)
                return Operator.VarInput;
            if ((flags & VarFlag.Output) != 0)
                return Operator.VarOut;
            if ((flags & VarFlag.InOut) != 0)
                return Operator.VarInOut;
            if ((flags & VarFlag.OutParameter) != 0)
                return Operator.VarTemp;
            if ((flags & VarFlag.VarStat) != 0)
                return Operator.VarStat;
            if ((flags & VarFlag.Global) != 0)
                return Operator.VarGlobal;
           
            return Operator.VarInst;
        }

        /// <summary>
        /// Same priority order as OperatorFromVarFlag, but each bit is queried through the
        /// variable's HasFlag.
        /// </summary>
        internal static Operator OperatorFromVar(IVariable var)
        {
            Debug.Assert(var != null, "var != null");
            if (var.HasFlag(VarFlag.Input))
                return Operator.VarInput;
            if (var.HasFlag(VarFlag.Output))
                return Operator.VarOut;
            if (var.HasFlag(VarFlag.InOut))
                return Operator.VarInOut;
            if (var.HasFlag(VarFlag.OutParameter))
                return Operator.VarTemp;
            if (var.HasFlag(VarFlag.VarStat))
                return Operator.VarStat;
            if (var.HasFlag(VarFlag.Global))
                return Operator.VarGlobal;

            return Operator.VarInst;
        }

        /// <summary>
        /// Inverse of OperatorFromVarFlag: VarInst becomes Local and VarTemp becomes OutParameter,
        /// so both map back to the same section. An unlisted Operator leaves the section bits at
        /// zero.
        /// </summary>
        public VarFlag GetVarFlags()
        {
            VarFlag flags = 0;
            switch (vartype)
            {
                case Operator.VarInst:
                    flags = VarFlag.Local;
                    break;

                case Operator.VarInOut:
                    flags = VarFlag.InOut;
                    break;

                case Operator.VarStat:
                    flags = VarFlag.VarStat;
                    break;

                case Operator.VarTemp:
                    flags = VarFlag.OutParameter;
                    break;

                case Operator.VarInput:
                    flags = VarFlag.Input;
                    break;

                case Operator.VarOut:
                    flags = VarFlag.Output;
                    break;

                case Operator.VarGlobal:
                    flags = VarFlag.Global;
                    break;
            }

            // Const is added on top of the section bit, e.g. a constant VarGlobal gives Global |
            // Const.
            if (constant)
            {
                flags |= VarFlag.Const;
            }
 
            return flags;
        }

        /// <summary>
        /// The InitValue (as plain text)
        /// </summary>
        public string InitValueString
        {
            get
            {
                // Text set directly wins; otherwise the parsed expression is rendered with
                // ToString, and null means there is no init value.
                if (_initValueString != null)
                    return _initValueString;
                if (_initValueExpr != null)
                    return _initValueExpr.ToString();
                return null;
            }
            set
            {
                // Setting the text discards any parsed expression, so the two forms can never
                // disagree.
                _initValueString = value;
                _initValueExpr = null;
            }
        }

        /// <summary>
        /// The init value as parsed expression
        /// </summary>
        public IExpression InitValueExpr
        {
            get
            {
                if (_initValueExpr != null)
                    return _initValueExpr;
                return null;
            }
            set
            {
                // Assigning an expression clears the text form, so InitValueString then reflects
                // the expression.
                _initValueExpr = value;
                _initValueString = null;
            }
        }

        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        private string OptionalAddress
        {
            get 
            {
                // Without an address this is empty, so the declaration then has two adjacent
                // spaces between the name and the colon.
                return (address == null) ? "" : " AT " + address;
            }
        }
		public string GetDeclaration()
		{
			return GetDeclaration(false);
		}

		/// <summary>
		/// Example: name "x", type "INT", init "5", with no address, position or error and not
		/// forced, gives " x  : INT := 5;".
		/// </summary>
		public string GetDeclaration(bool bForcedReference)
		{
			StringBuilder sb = new StringBuilder(200);
			if (sourceposition != null)
			{
				sb.AppendFormat("{0}\r\n", sourceposition.PositionPragma);
			}
            // With a forced reference, the init value is kept only when
            // CompilerVersions.LT_V33_2_0 is true; otherwise the example becomes " x  : REFERENCE
            // TO INT;".
            bool bReferenceVariableAllowed = !bForcedReference || CompilerVersions.LT_V33_2_0;
			if (stError != null && stError.Length > 0)
			{
				sb.AppendFormat("{{error '{0}'}}", stError);
			}
			else
			{
                foreach (var attr in this.AttributesEnumeration)
                {
                    if (NoAttributeValue(attr))
                        sb.AppendFormat("{{attribute '{0}'}}\r\n", attr.Key);
                    else
                        sb.AppendFormat("{{attribute '{0}' := '{1}'}}\r\n", attr.Key, attr.Value);
                }
                string t = (bForcedReference ? "REFERENCE TO " : "") + type;
                if (bReferenceVariableAllowed && !String.IsNullOrEmpty(InitValueString))
                    // Append initial Value
                    sb.AppendFormat(" {0} {1} : {2} := {3}", name, OptionalAddress, t, InitValueString);
				else
                    sb.AppendFormat(" {0} {1} : {2}", name, OptionalAddress, t);

				// A semicolon is appended only when the text does not already end in one, so an
				// init value text ending in ";" keeps a single terminator.
				if (!sb.ToString().EndsWith(";"))
				{
					sb.Append(';');
				}
			} // end else error
			return sb.ToString();
		}

        /// <summary>
        /// In the newer-compiler mode both null and empty count as valueless; in the other mode
        /// only null does, so an empty value is written as := ''.
        /// </summary>
        private bool NoAttributeValue(KeyValuePair<string, string> attr)
        {
            if (CompilerVersions.GE_V35_1)
            {
                return String.IsNullOrEmpty(attr.Value);
            }
            else
            {
                return attr.Value == null;
            }
        }

        /// <summary>
        /// Adds an attribute without giving an attribute value.
        /// Then the attribute value is set to string::empty.
        /// </summary>
        /// <param name="attr"></param>
        public void AddAttribute(string attr)
        {
            // Stored as an empty string, which GetDeclaration renders without a value in the
            // newer-compiler mode.
            AddAttribute(attr, string.Empty);
        }

		/// <summary>
		/// Adds an {attribute 'attr ':=' attrValue'}
		/// </summary>
		/// <param name="attr"></param>
		public virtual void AddAttribute(string attr, string attrValue)
		{
            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }
            if (attrValue == null)
            {
                attrValue = string.Empty;
            }
            // Indexer assignment overwrites an existing attribute of the same name, ignoring case,
            // instead of throwing.
            _attributes[attr] = attrValue;
            
		}

        /// <summary>
        /// Gets the attribute value. If the attribute is not set then this method returns null.
        /// </summary>
        /// <param name="attr"></param>
        /// <returns></returns>
        public virtual string GetAttributeValue(string attr)
        {
            string attrValue;
            if (_attributes.TryGetValue(attr, out attrValue))
            {
                return attrValue;
            }
            else 
            {
                return null;
            }
        }

        public virtual IEnumerable<KeyValuePair<string, string>> AttributesEnumeration
        {
            get
            {
                // Returns the live dictionary, so callers must not add attributes while
                // enumerating it.
                return _attributes;
            }
        }

        /// <summary>
        /// The builder is created on first use, shared by all instances, and used here only by
        /// Duplicate for init expressions.
        /// </summary>
        static Lazy<ILanguageModelBuilder> _lazyLanguageModelBuilder = new Lazy<ILanguageModelBuilder>( () => {
            return APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
        });

        /// <summary>
        /// Creates the copy through Create(), so its concrete class follows the current
        /// compiler-version flag rather than the source object's class.
        /// </summary>
        public VarInfo Duplicate()
        {
            VarInfo vi = VarInfo.Create();
            vi.vartype = this.vartype;
            vi.type = this.type;
            vi.name = this.name;
            if (this.InitValueExpr != null)
            {
                // A parsed init value is handed to the shared builder to duplicate and stays in
                // expression form; otherwise the text form is copied.
                vi.InitValueExpr = _lazyLanguageModelBuilder.Value.DuplicateExprement(this.InitValueExpr) as IExpression;
            }
            else
            {
                vi.InitValueString = this.InitValueString;
            }

            vi.constant = this.constant;
            vi.stError = this.stError;
            // The source position and address objects are shared with the original, not copied.
            vi.sourceposition = this.sourceposition;
            vi.address = this.address;
            if (this._lstFB_InitMethodAssignments != null)
            {
                // A new list holds the same assignment objects: adding to one list leaves the
                // other alone, but the assignments themselves are shared.
                vi._lstFB_InitMethodAssignments = new List<IAssignmentExpression>();
                foreach (IAssignmentExpression assignment in this._lstFB_InitMethodAssignments)
                {
                    vi._lstFB_InitMethodAssignments.Add(assignment);
                }
            }
            // Attributes are re-added through the virtual AddAttribute, so a derived class's
            // override applies to the copy.
            foreach (var attrPair in this.AttributesEnumeration)
            {
                vi.AddAttribute(attrPair.Key, attrPair.Value);
            }
            return vi;
        }

        internal void SetInputAssignments(IAssignmentExpression[] inputAssignments)
        {
            // A null array leaves any existing list untouched; otherwise the list is replaced by a
            // fresh copy of the array.
            if (inputAssignments != null)
            {
                _lstFB_InitMethodAssignments = new List<IAssignmentExpression>();
                _lstFB_InitMethodAssignments.AddRange(inputAssignments);
            }
        }

        public bool Equals(VarInfo other)
        {
            // Init values are compared by their text form, so an expression and a string with the
            // same ToString text count as equal. Attributes, constant, address and error are not
            // compared.
            if (name == other.name
                && type == other.type
                && vartype == other.vartype
                && InitValueString == other.InitValueString
                && Comment == other.Comment)
                return true;
            return false;
        }

        internal List<IAssignmentExpression> FB_InitMethodAssignments
        {
            get 
            {
                return _lstFB_InitMethodAssignments;
            }
        }

        
    }
}
