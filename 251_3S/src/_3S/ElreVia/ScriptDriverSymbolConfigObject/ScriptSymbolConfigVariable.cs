/*
 * Holds a copy of one variable in a signature: name, type, configured and maximal access, and
 * variable kind. When the source implements the newer interfaces it also holds the comment,
 * attribute export data, type library id, base type and alias type. Each getter except
 * effective_access checks IsValid up the parent chain. The configured_access setter is the one
 * mutation offered to scripts, and it writes changes back through
 * SymbolConfig.ConfigureVariableInObject. effective_access narrows the configured access by
 * bitwise AND with the attribute access and the maximal access.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject
{
	class ScriptSymbolConfigVariable : ScriptSymbolConfigObjectRelatedObject<ScriptSymbolConfigVariableList>,
        IScriptSymbolConfigVariable
	{
        bool _valid;
		bool _fromObject;
		string _name;
		string _type;
		string _comment;
		SymbolAccess _configuredAccess;
		SymbolAccess? _maxAccess;
		bool?	_exportedViaAtttribute;
		SymbolAccess? _attributeAccess;
		string _typeLibId;
		string _fqBaseType;
		string _aliasType;
		Operator _variableType;

		/// <summary>
		/// bFromObject is true only for variables appended by ApplyConfiguredVariables, meaning a
		/// configured variable that had no match in the list.
		/// </summary>
		public ScriptSymbolConfigVariable( ScriptSymbolConfigVariableList variableList, ISymbolConfigVariable variable, bool bFromObject = false)
            : base(variableList)
		{
			_name = variable.Name;
			_type = variable.Type;
			_configuredAccess = variable.Access;
			_maxAccess = variable.MaximalAccess;
			_variableType = variable.VariableType;
			_fromObject = bFromObject;
			// Without ISymbolConfigVariable2 these fields stay null, so their getters report the
			// values as absent.
			if ( variable is ISymbolConfigVariable2 )
			{
				ISymbolConfigVariable2 v2 = variable as ISymbolConfigVariable2;
				_comment = v2.Comment;
				_exportedViaAtttribute = v2.ExportedViaAttribute;
				_attributeAccess = v2.AttributeAccess;
				_typeLibId = v2.TypeLibraryId;
				_fqBaseType = v2.FullQualifiedBaseType;
			}
			else
			{
				_comment = null;
				_exportedViaAtttribute = null;
				_attributeAccess = null;
				_typeLibId = null;
				_fqBaseType = null;
			}
			// Checked separately from ISymbolConfigVariable2, so the alias type is read whenever
			// the source supports ISymbolConfigVariable3.
			if (variable is ISymbolConfigVariable3)
			{
				ISymbolConfigVariable3 v3 = variable as ISymbolConfigVariable3;
				_aliasType = v3.AliasType;
			}
			else
			{
				_aliasType = null;
			}
			_valid = true;
		}

		#region IScriptSymbolConfigVariable Members

		public string alias_type
		{
			get 
			{
				if (IsValid)
				{
					return _aliasType;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public SymbolAccess? attribute_access
		{
			get 
			{
				if (IsValid)
				{
					return _attributeAccess;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public string comment
		{
			get 
			{
				if (IsValid)
				{
					return _comment;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public SymbolAccess configured_access
		{
			get 
			{
				if (IsValid)
				{
					return _configuredAccess;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
			set 
			{
				// Checked before validity, so on a list not built from the compiler the setter
				// throws InvalidOperationException even if the object is also invalid.
				if (!Signature.Parent.FromCompiler)
				{
					throw new InvalidOperationException(Strings.TheAccessOfTheVariableCanOnlyBeChangedInTheListOfAllSignaturesDataTypes);
				}
                if (IsValid)
                {
                    // Assigning the current value again skips the write-back to the config object.
                    if (_configuredAccess != value)
                    {
                        _configuredAccess = value;
                        SymbolConfig.ConfigureVariableInObject(this);
                    }
                }
                else
                {
                    throw new ScriptSymbolConfigInvalidObjectException(
                        Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
                }
			}
		}

		public bool? exported_via_attribute
		{
			get 
			{
				if (IsValid)
				{
					return _exportedViaAtttribute;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public string full_qualified_base_type
		{
			get 
			{
				if (IsValid)
				{
					return _fqBaseType;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public SymbolAccess? maximal_access
		{
			get 
			{
				if (IsValid)
				{
					return _maxAccess;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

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

		public string type
		{
			get 
			{
				if (IsValid)
				{
					return _type;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public string type_library_id
		{
			get 
			{
				if (IsValid)
				{
					return _typeLibId;
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		/// <summary>
		/// NoAccess returns at once. Otherwise the configured access is ANDed with the attribute
		/// access and with the maximal access, each only when present. So a flag missing from
		/// either narrowing value is removed from the result.
		/// </summary>
		public SymbolAccess effective_access
		{
			get 
			{
				if (_configuredAccess == SymbolAccess.NoAccess)
				{
					return SymbolAccess.NoAccess;
				}
				SymbolAccess access = _configuredAccess;
				// The attribute access counts only when the variable is explicitly marked as
				// exported via attribute; null or false leaves the access unchanged.
				if (_attributeAccess != null && _exportedViaAtttribute != null && _exportedViaAtttribute.Value)
				{
					access &= _attributeAccess.Value;
				}
				if (_maxAccess != null)
				{
					access &= _maxAccess.Value;
				}
				return access;
			}
		}
		#endregion
		
		internal void SetInvalid()
		{
			_valid = false;	
		}

		public bool FromObject
		{
			get { return _fromObject; }
		}

		internal Operator VariableType
		{
			get {return _variableType;}
		}

		/// <summary>
		/// Only the configured access is taken from the configured variable; type, comment and the
		/// other fields keep the values from the available variable.
		/// </summary>
		internal void ApplyConfiguredVariable(ISymbolConfigVariable confVar)
		{
			_configuredAccess = confVar.Access;
			_fromObject = true;
		}
		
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

		#region ScriptSymbolConfigObjectRelatedObject Members

        /// <summary>
        /// Walks variable list, signature, signature list, then the config object.
        /// </summary>
        internal override ScriptSymbolConfigObject SymbolConfig
		{
			get 
			{
				return _parent.Parent.Parent.Parent;
			}
		}
		#endregion


        /// <summary>
        /// The variable list's parent is the signature that owns it.
        /// </summary>
        internal ScriptSymbolConfigSignature Signature
        {
            get { return _parent.Parent; }
        }
    }
        
}
