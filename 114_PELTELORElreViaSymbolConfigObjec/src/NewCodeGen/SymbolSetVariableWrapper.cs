using System;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Refactoring;


namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
	//############################################################
	// class SymbolSetVariableWrapper
	/// <summary>
	/// A wrapper for variables inside a symbol set wrapped signature. It can contain multiple rights for different symbol sets.
	/// </summary>
	internal sealed class SymbolSetVariableWrapper : ISymbolConfigVariable
	{
		private ISymbolConfigVariable	_baseVar;
		private SymbolAccess			_sAccess;
				
		internal SymbolSetVariableWrapper(ISymbolConfigVariable baseVar)
		{
			_baseVar = baseVar;
		}		
		//*********************************************************************
		internal string SymbolSetName { get; set; }
				
		/// <summary>
		/// Right for read access in all symbol sets
		/// </summary>
		/// <value>0 if the var doesn't have a connection to the root create symbolset</value>
		internal uint SymbolsetRead { get; set; }
		
		/// <summary>
		/// Right for write access in all symbol sets
		/// </summary>
		/// <value>0 if the var doesn't have a connection to the root create symbolset</value>
		internal uint SymbolsetWrite { get; set; }
		
		/// <summary>
		/// Right for execute/invoke access in all symbol sets
		/// </summary>
		/// <value>0 if the var doesn't have a connection to the root create symbolset</value>
		internal uint SymbolsetExecute { get; set; }
		
		//*********************************************************************
		// Interface ISymbolConfigVariable
		
        public string Name
		{
			get {return _baseVar.Name;}
		}
		
        public string Type
		{
			get {return _baseVar.Type;}
		}
		
        public SymbolAccess MaximalAccess
		{
			get {return _baseVar.MaximalAccess;}
		}
		
        public Operator VariableType
		{
			get {return _baseVar.VariableType;}
		}
		
		public SymbolAccess Access
		{
			// Access is set on its own, not derived from the base variable;
			// SetMergedVariableRights recomputes it from the three masks.
			get {return _sAccess;}
			internal set { _sAccess = value;}
		}
		
		//*********************************************************************
		// SymbolSet mgmt
		internal void SetSymbolSetRights(SymbolConfigDataModel model, ISymbolConfigVariable baseVar)
		{
			// Returns 0 for an unregistered set name, so the ORs below add no bits; the model then
			// records an error message instead.
			uint uiSymbolSetMask = model.SymbolSetHelper.GetSymbolSetMaskForSet(this.SymbolSetName);
			
			// Each right is tracked as its own mask, one bit per symbol set. Example: set with
			// mask 4 granting Read and Write gives SymbolsetRead |= 4 and SymbolsetWrite |= 4,
			// with SymbolsetExecute unchanged.
			if((baseVar.Access & SymbolAccess.Read) > 0)
				this.SymbolsetRead |= uiSymbolSetMask;

			if((baseVar.Access & SymbolAccess.Write) > 0)
				this.SymbolsetWrite |= uiSymbolSetMask;

			if((baseVar.Access & SymbolAccess.Invoke) > 0)
				this.SymbolsetExecute |= uiSymbolSetMask;
		}
		
		/// <summary>
		/// The clone carries over the name, access and all three per-set masks so only the type
		/// differs. The cast assumes the wrapped variable is a SymbolVariable.
		/// </summary>
		internal ISymbolConfigVariable CreateWrapperCloneWithNewType(string stNewType)
		{
			return new SymbolSetVariableWrapper((this._baseVar as SymbolVariable).CloneWithNewType(stNewType))
				{SymbolSetName = this.SymbolSetName,
				 Access = this.Access,
				 SymbolsetRead = this.SymbolsetRead,
				 SymbolsetWrite =  this.SymbolsetWrite,
				 SymbolsetExecute = this.SymbolsetExecute
				};
		}
	}
}
