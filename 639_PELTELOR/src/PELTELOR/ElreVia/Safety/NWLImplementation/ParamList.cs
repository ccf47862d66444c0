using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation {
	/// <summary>
	/// Implementation of a list of names and types (input pins)
	/// </summary>
	[StorageVersion("3.4.4.70")]
	[TypeGuid("{DFD7A1DF-3256-4bc9-8404-A06B0C196519}")]
	public class ParamList : GenericObject2, IParamList{
		/// <summary>
		/// Constructor
		/// </summary>
		public ParamList() {
		}

		/// <summary>
		/// Names of inputs
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns","AvoidPropertiesReturningArrays")]
		public string[] Names {
			get { return _names.ToArray(); }
		}
	    [DefaultSerialization("Names")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		LList<string> _names = new LList<string>();

		/// <summary>
		/// Types of inputs
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns","AvoidPropertiesReturningArrays")]
		public string[] Types { 
			get { return _types.ToArray(); }
		}
		[DefaultSerialization("Types")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		LList<string> _types = new LList<string>();
		
		/// <summary>
		/// Set name and type of pin at number
		/// </summary>
		/// <param name="st">name</param>
		/// <param name="stType">type</param>
		/// <returns>false if no item has name</returns>
		public bool SetType(string st, string stType) {
			for (int i=0; i<_names.Count; i++) {
				// Names match case-insensitively, and the first match wins. Null names are skipped.
				if (_names[i] != null && _names[i].ToLower() == st.ToLower()) {
					// The types list may be shorter than the names list, so it is padded with
					// nulls up to index i before being written.
					while (_types.Count <= i)
						_types.Add(null);
					_types[i] = stType;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Append a name and type
		/// </summary>
		/// <param name="st">input name</param>
		/// <param name="stType">input type</param>
		public void AppendParam(string st, string stType) {
			_names.Add(st);
			// Padding keeps the types list at least as long as the names list, so the new type
			// ends up at the same index as its name.
			while (_types.Count < _names.Count)
				_types.Add(null);
			_types[_names.Count-1] = stType;
		}
		/// <summary>
		/// Insert a name and type at position
		/// </summary>
		/// <param name="i">position</param>
		/// <param name="st">name</param>
		/// <param name="stType">type</param>
		public void InsertParam(int i, string st, string stType) {
			// A position past the end is padded with null names first, so inserting at 5 into a
			// list of 3 adds two nulls and puts the new name at index 5.
			while (_names.Count < i) 
				_names.Add(null);
			_names.Insert(i, st);
			// The types list is padded to i on its own, so names and types stay aligned only if
			// both lists were the same length before.
			while (_types.Count < i) 
				_types.Add(null);
			_types.Insert(i, stType);
		}
		/// <summary>
		/// Remove name and type at position
		/// </summary>
		/// <param name="i">position</param>
		public void RemoveParam(int i) {
			// Both lists have to hold index i; a types list shorter than the names list throws
			// here after the name has already been removed.
			_names.RemoveAt(i);
			_types.RemoveAt(i);
		}
	}

	/// <summary>
	/// Implementation of the list of output parameters of a box
	/// </summary>
	[StorageVersion("3.4.4.70")]
	[TypeGuid("{9639173A-017F-4547-9DBE-0508D4743DB6}")]
	public class OutputItemList : GenericObject2, IOutputItemList{

		/// <summary>
		/// Constructor
		/// </summary>
		public OutputItemList() {
		}

		/// <summary>
		/// List of operand trees (strucutres)
		/// </summary>
		[DefaultSerialization("OutputItems")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		LList<IOperand> _outputItems = new LList<IOperand>();

		/// <summary>
		/// List of operand trees (strucutres)
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns","AvoidPropertiesReturningArrays")]
		public IOperand[] List {
			// A copy is returned, so changing the array does not change the list.
			get { return _outputItems.ToArray(); }
		}

		/// <summary>
		/// Append an operand tree
		/// </summary>
		/// <param name="iop">operand tree</param>
		public void AppendOutputItem(IOperand iop) {
			_outputItems.Add(iop);
		}

		/// <summary>
		/// Insert an operand tree at position
		/// </summary>
		/// <param name="i">position</param>
		/// <param name="iop">operand tree</param>
        public void InsertOutputItem(int i, IOperand iop) {
			_outputItems.Insert(i, iop);
		}

		/// <summary>
		/// Remove an operand tree at position
		/// </summary>
		/// <param name="i">position</param>
		public void RemoveOutputItem(int i) {
			_outputItems.RemoveAt(i);
		}
	}
}
