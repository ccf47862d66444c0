/*
 * Wraps one symbol-configuration signature for scripts. It copies the name and library id, and
 * computes the namespace path and fully qualified name once at construction. It also builds a
 * variable list from the same source signature. Every public getter first checks IsValid, which
 * requires both this object's flag and the parent signature list to be valid; otherwise it throws
 * ScriptSymbolConfigInvalidObjectException. The owning list calls SetInvalid to pass invalidation
 * down to the variables. It calls ApplyConfiguredSignature to merge configured variable access
 * into a signature that was built from the compiler's available list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject
{
	class ScriptSymbolConfigSignature : ScriptSymbolConfigObjectRelatedObject<ScriptSymbolConfigSignatureList>, IScriptSymbolConfigSignature
	{
        /// <summary>
        /// Cleared once by SetInvalid and never set back, so an invalidated signature stays
        /// unusable even if its parent list is later valid.
        /// </summary>
        bool _valid;
		/// <summary>
		/// False after the first constructor; true after the second constructor or after
		/// ApplyConfiguredSignature has merged a configured signature into this one.
		/// </summary>
		bool    _fromObject;
        string  _name;
        string _libraryId;
        string[] _namespace;
        string _full_qualified_name;
        /// <summary>
        /// Only the first constructor assigns this field; the second one leaves it at its default
        /// value.
        /// </summary>
        Guid    _signatureGuid;
		ScriptSymbolConfigVariableList     _variables;

        /// <summary>
        /// Gets the namespace and fully qualified name from lib2NS through the helper. For example,
        /// a library id mapped to namespace ["Lib","Sub"] with name "F" gives "Lib.Sub.F". A
        /// library id missing from lib2NS gives just "F" and an empty namespace.
        /// </summary>
        public ScriptSymbolConfigSignature(ScriptSymbolConfigSignatureList signatureList, ISymbolConfigSignature signature,
            IDictionary<string, LibrarySymbolInfo> lib2NS)
            : base(signatureList)
		{
            _name = signature.Name;          
            _libraryId = signature.LibraryId;
            _full_qualified_name = ScriptSymbolConfigSignatureHelper.GetFullQualifiedName(signature, lib2NS, out _namespace);
            _signatureGuid = signature.SignatureGuid;
			_fromObject = false;
			_variables = new ScriptSymbolConfigVariableList(this, signature);
			_valid = true;
		}

        /// <summary>
        /// Takes an already computed name and namespace. The signature list uses it for a
        /// configured signature that matched none of the available ones, so the helper lookup is
        /// not repeated.
        /// </summary>
        public ScriptSymbolConfigSignature(ScriptSymbolConfigSignatureList signatureList, ISymbolConfigSignature signature,
            string stFullQualifiedName, string[] aNamespace )
            : base(signatureList)
		{
			_name = signature.Name;          
            _libraryId = signature.LibraryId;
			_full_qualified_name = stFullQualifiedName;
			_namespace = aNamespace;
			_fromObject = true;
			_variables = new ScriptSymbolConfigVariableList(this, signature);
			_valid = true;
		}

		#region IScriptSymbolConfigSignature Members

		public string name
		{
			get
			{
				if (IsValid)
				{
					return _name;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}
		
		public string full_qualified_name
		{
			get 
			{
				if (IsValid)
				{
					return _full_qualified_name;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public string[] namespace_path
		{
			get 
			{
				if (IsValid)
				{
					return _namespace;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public string library_id
		{
			get 
			{
				if (IsValid )
				{
					return _libraryId;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public IScriptSymbolConfigVariableCollection variables
		{
			get 
			{
				if (IsValid)
				{
					return _variables;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}
		#endregion

		/// <summary>
		/// Invalidates the variables before clearing its own flag; the _valid check makes repeated
		/// calls do nothing.
		/// </summary>
		internal void SetInvalid ()
		{
			if (_valid)
			{
				_variables.SetInvalid();
				_valid = false;
			}
		}

		public bool FromObject
		{
			get { return _fromObject; }
		}

        internal Guid SignatureGuid
        {
            get { return _signatureGuid; }
        }

		/// <summary>
		/// Merges only the configured access of the variables. Name, library id, namespace and
		/// fully qualified name stay as they were computed from the available signature.
		/// </summary>
		internal void ApplyConfiguredSignature(ISymbolConfigSignature sign)
		{
            _variables.ApplyConfiguredVariables(sign.Variables);
			_fromObject = true;
		}

		#region ScriptSymbolConfigObjectRelatedObject Members

        /// <summary>
        /// Reaches the config object through the parent signature list.
        /// </summary>
        internal override ScriptSymbolConfigObject SymbolConfig
		{
			get 
			{
				return _parent.Parent;
			}
		}
		#endregion

        /// <summary>
        /// Checks its own flag first, then defers to the parent list, whose check may consult the
        /// config object.
        /// </summary>
        internal bool IsValid
        {
            get
            {
                if (!_valid)
                {
                    return false;
                }
                return _parent.IsValid;
            }
        }
	}
}
