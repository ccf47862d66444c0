using System;
using System.Linq;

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
	// class SymbolSetHelper
	/// <summary>
	/// A helper class to manage the symbol sets on user base.
	/// 
	/// Needs a model registered.
	/// A symbol set is identified by its name only. but could be referenced by mask
	/// </summary>
	internal sealed class SymbolSetsHelper
	{
		private SymbolConfigDataModel	_model;
		private bool					_bSymbolSetsConfigured;
		private uint					_uiSymbolSetRootMask;
		private LDictionary<string, uint>	_dSymSets = new LDictionary<string,uint>();

		public SymbolSetsHelper() : base()
		{ }
				
		internal void RegisterParentModel(SymbolConfigDataModel model)
		{
			this._model = model;
		}
		
		internal uint GetSymbolSetMaskForSet(string stSymbolSetName)
		{
			// Unknown names yield 0, which contributes no bits to any mask built from it.
			if(_dSymSets.ContainsKey(stSymbolSetName))
				return _dSymSets[stSymbolSetName];
			
			// The model may not be registered yet; then the unknown name is reported nowhere.
			if(_model != null )
			{
				string message = string.Format("Trying to get the bitmask for the unknown Symbol Set: {0}", stSymbolSetName);
				_model.AddMessage(message, Severity.Error);
			}
			return 0;
		}
		
		internal void RegisterSymbolSet(string stSymbolSetName)
		{
			//ET-Mark: Don't work for empty or null SymbolSetnames
			if(string.IsNullOrEmpty(stSymbolSetName))
			{
				string message = string.Format("Trying register a symbolset with an empty name", stSymbolSetName);
				_model.AddMessage(message, Severity.Error);
				return;
			}
			
			// Duplicate names are ignored and keep their first mask. At most 32 sets fit in a
			// uint; a 33rd name is dropped without any message.
			if(!_dSymSets.ContainsKey(stSymbolSetName) && _dSymSets.Count < 32)
			{
				// Bits go by registration order: first set 1u<<0 = 1, second 2, third 4, up to
				// 1u<<31 for the 32nd.
				int iNextIndex = _dSymSets.Count;//Received order gets the lower bit numbers (starting with zero): 0-31
				uint newMask = 1u << iNextIndex;
				//ET-Mark: Add a new symbol set and the corresponding mask value name tuple
				this._dSymSets.Add(stSymbolSetName, newMask);
				// Stays true until ReinitSymbolSet, even though only successful registrations set
				// it.
				this._bSymbolSetsConfigured = true;
			}
		}
		
		/// <summary>
		/// Clears names, masks and the root mask together so old bits cannot mix with the masks of
		/// newly registered sets.
		/// </summary>
		internal void ReinitSymbolSet()
		{
			this._dSymSets.Clear();
			this._uiSymbolSetRootMask = 0;
			_bSymbolSetsConfigured = false;
		}
		
		internal int GetNumberofRegisteredSymbolSets()
		{
			return this._dSymSets.Count;
		}
		
		internal bool SymbolSetsConfigured { get { return _bSymbolSetsConfigured; }	}
		
		internal string[] GetSymbolSetArrayInitForLM()
		{
			var count = _dSymSets.Count;
			// Flat name/value pairs: two sets give {name0, "1", name1, "2"}. No sets gives an
			// empty array.
			var fields = new string[2 * count];
			
			if(count > 0)
			{
				int j = 0;
				foreach ( var item in this._dSymSets)
				{
					fields[j] = item.Key;
					// The mask is written as its decimal text, e.g. the fourth set gives "8".
					fields[j+1] = item.Value.ToString();
					j+=2;
				}
			}
			return fields;
		}
		
		/// <summary>
		/// Only ORs bits in; the root mask only grows until ReinitSymbolSet clears it.
		/// </summary>
		internal void AdaptSymbolSetRootMask(uint localSymbolSetMask)
        {
        	//Aggregate bit masks from signature to rootMask
        	this._uiSymbolSetRootMask |= localSymbolSetMask;
        }
        
        internal uint GetSignatureSymbolSetRootMask()
        {
        	return this._uiSymbolSetRootMask;
        }
	}	
}
