/*
 * Holds a signature's variables, one wrapper per source variable in source order.
 * ApplyConfiguredVariables merges configured variables by name: a match takes the configured
 * access, and an unknown name is appended and marked as coming from the object. SetInvalid
 * invalidates each variable and drops the list. IsValid requires the list to be present and the
 * owning signature to be valid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject
{
	class ScriptSymbolConfigVariableList : ScriptSymbolConfigObjectRelatedObject<ScriptSymbolConfigSignature>,
        IScriptSymbolConfigVariableCollection, IEnumerable<IScriptSymbolConfigVariable>
	{
		List<ScriptSymbolConfigVariable>	_vars;
		public ScriptSymbolConfigVariableList(ScriptSymbolConfigSignature scriptSignature, ISymbolConfigSignature signature)
            : base(scriptSignature)
        {
            
            _vars  = new List<ScriptSymbolConfigVariable>(signature.Variables.Count);
			foreach(ISymbolConfigVariable var in signature.Variables)
			{
				_vars.Add(new ScriptSymbolConfigVariable(this, var));
			}
		}

		#region IScriptSymbolConfigVariableCollection Members

		public int __len__()
		{
			if (IsValid)
			{
				return _vars.Count;
			}
			throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			
		}

		/// <summary>
		/// Exact, case-sensitive name comparison; the first variable in list order that matches
		/// wins.
		/// </summary>
		public IScriptSymbolConfigVariable this [string name]
		{
			get 
			{
				if (IsValid)
				{
					return _vars.Find(delegate(ScriptSymbolConfigVariable v)
					{
						return v.name == name;
					});
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public IScriptSymbolConfigVariable this [int index]
		{
			get 
			{
				if (IsValid)
				{
					return _vars[index];
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		#endregion

		#region IEnumerable<IScriptSymbolConfigVariable> Members

		public IEnumerator<IScriptSymbolConfigVariable> GetEnumerator()
		{
			if (IsValid)
			{
				return _vars.GetEnumerator();
			}
			throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			if (IsValid)
			{
				return _vars.GetEnumerator();
			}
			throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
		}

		#endregion
		internal void SetInvalid ()
		{
			if (_vars != null)
			{
				foreach (ScriptSymbolConfigVariable v in _vars)
				{
					v.SetInvalid();
				}
				_vars = null;
			}
		}
		
		/// <summary>
		/// Builds a name lookup of the current variables, then updates matches in place or appends
		/// unknown variables after the existing ones.
		/// </summary>
		internal void ApplyConfiguredVariables(IList<ISymbolConfigVariable> variables)
		{
			// Dictionary.Add throws ArgumentException if two existing variables share a name.
			Dictionary<string,ScriptSymbolConfigVariable> knownVars = 
				new Dictionary<string, ScriptSymbolConfigVariable>(_vars.Count);
			foreach (ScriptSymbolConfigVariable var in _vars)
			{
				knownVars.Add(var.name, var);
			}
			ScriptSymbolConfigVariable variable;
			foreach(ISymbolConfigVariable var in variables)
			{
				// Reading var.name on the wrapper goes through IsValid; here the key comes from
				// the configured variable's Name instead.
				if (knownVars.TryGetValue(var.Name, out variable))
				{
					variable.ApplyConfiguredVariable(var);
				}
				else
				{
					// Passing true marks the new variable as coming from the configured object.
					ScriptSymbolConfigVariable newVariable =
						new ScriptSymbolConfigVariable(this, var, true);
					_vars.Add(newVariable);
				}
			}
		}

		internal void Add(ScriptSymbolConfigVariable variable)
		{
			_vars.Add(variable);
		}

		internal void Remove(ScriptSymbolConfigVariable variable)
		{
			_vars.Remove(variable);
		}

		internal bool IsValid
		{
			get
			{
				// A null list means SetInvalid has run; this is checked before asking the parent
				// signature.
				if (_vars == null)
				{
					return false;
				}
				return _parent.IsValid;
			}
		}

		#region ScriptSymbolConfigObjectRelatedObject Members

        /// <summary>
        /// Walks signature, signature list, then the config object.
        /// </summary>
        internal override ScriptSymbolConfigObject SymbolConfig
		{
			get 
			{
				return _parent.Parent.Parent;
			}
		}
		
		#endregion
	}
}
