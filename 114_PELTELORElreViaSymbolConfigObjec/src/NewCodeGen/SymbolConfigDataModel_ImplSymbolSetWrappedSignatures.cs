using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
	//############################################################
	// class SymbolSetSignatureWrapper
	/// <summary>
	/// The default ELREVIA code generation for symbolic access doesn't understand the need to export signatures more than one time.
	/// This causes compile errors in the .sym file whenever two symbol sets are to be created (each signature would be exported twice).
	/// 
	/// This is a quite new functionality with some impacts to the old codegeneration.
	/// To prevent regressions and other file versions never use this functionality if a symbol set is configured!
	/// 
	/// What this class does:
	/// - It wraps a normal symbol signature.
	/// - It aggregates all needed variables for all symbol sets and calculates a rights bitmask for each symbol sets context.
	/// - A global bitmask of all variables rights "in all symbol sets" is calculated too
	/// 
	///	This doesn't require any (nearly) changes to the SymbolsConfigModel or the SymbolConfigurators.
	/// Points that need an adaption are marked in the properties of this type with ET-Mark: 
	/// 
	/// This class should receive all setters related to the symbolsets and attribute based access control (ABAC simplified)
	/// </summary>
	internal sealed class SymbolSetSignatureWrapper : ISymbolConfigSignature3
	{
		#region Attributes
		private ISymbolConfigSignature3						_baseSignature;
		private LDictionary<string, SymbolSetVariableWrapper> _dSymSetVariables = new LDictionary<string, SymbolSetVariableWrapper>();
		internal uint _uiSignatureSymbolSetMask = 0;
		#endregion
		//---------------------------
		#region Constructor
		
		internal SymbolSetSignatureWrapper(ISymbolConfigSignature3 baseSign)
		{
			_baseSignature = baseSign;
		}
		
		internal ISymbolConfigSignature3 CreateWrapperCloneForLateTypeChange()
		{
			// The clone copies the signature mask but not the variable dictionary, so the new
			// wrapper starts with no merged variables.
			return new SymbolSetSignatureWrapper((SymbolSignature)(_baseSignature as SymbolSignature).Clone())
					{SignatureSymbolSetMask = this.SignatureSymbolSetMask};
		}
		#endregion
		//---------------------------
		#region Interface ISymbolConfigSignature3
		
		public SymbolAccess AttributeAccessAccess
		{
			get { return _baseSignature.AttributeAccessAccess;	}
		}

		public bool ExportedViaAttribute
		{
			get { return _baseSignature.ExportedViaAttribute;	}
		}

		public string LibraryId
		{
			get { return _baseSignature.LibraryId;	}
		}

		public string Name
		{
			get { return _baseSignature.Name;	}
		}

		public Guid SignatureGuid
		{
			get { return _baseSignature.SignatureGuid; }
		}

		public IList<ISymbolConfigVariable> Variables
		{
			get {return _baseSignature.Variables;	} //ET-Mark: Here can the SymbolSetVariableWrapper vars be substituted (if neccessary with GetMergedVariables())
		}

		public ISymbolConfigVariable CreateVariable(string stName, string stType, SymbolAccess access, SymbolAccess maxAccess, Operator varType)
		{
			return _baseSignature.CreateVariable(stName, stType, access, maxAccess, varType);
		}

		public void SetSymbolSetName(string symbolSetName)
		{
			_baseSignature.SetSymbolSetName(symbolSetName);
		}

		/// <summary>
		/// SymbolSetWrapped signs will always report a empty SymbolSetName
		/// </summary>
		public string SymbolSetName
		{
			// Always empty regardless of the wrapped signature, and the setter discards its value;
			// SetSymbolSetName still forwards to the base.
			get { return string.Empty; }
			set {	}//ignore
		}
        #endregion
		
		//---------------------------
		#region SymbolSet specific setters etc.
		internal LDictionary<string, SymbolSetVariableWrapper> DictSymSetVariables
        {
            get { return _dSymSetVariables; }
        }
        
        /// <summary>
        /// Variables are keyed by name; a second variable of the same name keeps the first wrapper
        /// and only ORs its masks into it, so rights from several sets accumulate and are never
        /// removed.
        /// </summary>
        internal void AddOrMergeVariable(SymbolConfigDataModel model, SymbolSetVariableWrapper var)
        {
        	//ET-Mark: Add or merge the variable
        	if(this.DictSymSetVariables.ContainsKey(var.Name))
			{
        		// Example: existing Read mask 1 merged with Read mask 2 gives 3, meaning readable
        		// in sets 0 and 1.
        		DictSymSetVariables[var.Name].SymbolsetRead	   |= var.SymbolsetRead;
				DictSymSetVariables[var.Name].SymbolsetWrite   |= var.SymbolsetWrite;
				DictSymSetVariables[var.Name].SymbolsetExecute |= var.SymbolsetExecute;
			}
			else
			{
				this.DictSymSetVariables.Add(var.Name, var);
			}
			//ET-Mark: Adapt the mask of this signature
			AdaptSignatureSymbolSetMask(model, var);
        }

        /// <summary>
        /// Sets the merged variables (always merged via "OR") right (to restrict some to the access of some symbolsets and variables 
        /// to the right of all symbol sets)
        /// 
        /// Never used for the existing old style symbolsets or symbols without SymbolsetAttribute
        /// </summary>
        internal void SetMergedVariableRights()
        {
        	// Should run after all AddOrMergeVariable calls; a variable added later keeps whatever
        	// Access it was created with.
        	foreach (var item in DictSymSetVariables.Values)
			{
				// Access is reset first so it reflects only the merged masks. A right is granted
				// if any set grants it, e.g. SymbolsetWrite 2 alone yields Write.
				item.Access = 0;
				if(item.SymbolsetRead > 0)
					item.Access |= SymbolAccess.Read;
				if(item.SymbolsetWrite > 0)
					item.Access |= SymbolAccess.Write;
				if(item.SymbolsetExecute > 0)
					item.Access |= SymbolAccess.Invoke;
			}
        }
        
        /// <summary>
        /// Adapts the symbol mask of this signature. This will be used to determine which hash value for the version of this signature
        /// is to be used for this symbol set.
        /// Also adapts the signatureSymbolSetRootMask of the DataModel to decide whether the buildtime should configure the "SymbolSet" 
        /// structure.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="var"></param>
        private void AdaptSignatureSymbolSetMask(SymbolConfigDataModel model, SymbolSetVariableWrapper var)
        {
        	//ET-Mark: Aggregate the the bitmask for this signature: Value bit shifted by one for each symbol set
        	this._uiSignatureSymbolSetMask |= var.SymbolsetRead | var.SymbolsetWrite | var.SymbolsetExecute;
        	
        	//ET-Mark: Adapt the model bits mask
        	model.SymbolSetHelper.AdaptSymbolSetRootMask(this._uiSignatureSymbolSetMask);
        }
        
        /// <summary>
        /// The private setter is only used by the clone initializer; AdaptSignatureSymbolSetMask
        /// writes the field directly.
        /// </summary>
        internal uint SignatureSymbolSetMask
        {
            get { return _uiSignatureSymbolSetMask; }
            private set { _uiSignatureSymbolSetMask = value; }
        }
		#endregion
	}
}
