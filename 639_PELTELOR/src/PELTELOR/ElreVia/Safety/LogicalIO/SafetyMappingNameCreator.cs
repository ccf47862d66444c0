/*
 * Returns a variable name that is not yet in a shared list of taken names and records it there.
 * Names are stored and looked up upper-cased. A taken name gets "_1" appended, and the trailing
 * number is raised until the name is free, so with MOTOR and MOTOR_1 taken, "Motor" becomes
 * "Motor_2".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
	public class SafetyMappingNameCreator
	{
		private string _originalVarName;
		/// <summary>
		/// The caller's list itself, so every name handed out is added to it.
		/// </summary>
		private List<string> _takenNames;

		public SafetyMappingNameCreator(string originalVarName, List<string> takenNames)
		{
			Debug.Assert(!String.IsNullOrEmpty(originalVarName));
			Debug.Assert(takenNames != null);
			_originalVarName = originalVarName;
			_takenNames = takenNames;
		}

		public string CreateName()
		{
			if (false == _takenNames.Contains(_originalVarName.ToUpperInvariant()))
			{
				_takenNames.Add(_originalVarName.ToUpperInvariant());
				return _originalVarName;
			}
			else
			{
				return CreateNameRecursively(_originalVarName + "_1");		
			}
		}

		private string CreateNameRecursively(string stVarName)
		{
			Debug.Assert( stVarName.Contains("_") );
			Debug.Assert( stVarName.Length > 2);
			if (false == _takenNames.Contains(stVarName.ToUpperInvariant()))
			{
				_takenNames.Add(stVarName.ToUpperInvariant());
				return stVarName;
			}
			else
			{
				int nLastUnderscore = stVarName.LastIndexOf("_");
				string stPrefix = stVarName.Substring(0, nLastUnderscore);
				string stNumber = stVarName.Substring(nLastUnderscore+1);
				int nValue;
				bool bIsInt = Int32.TryParse(stNumber, out nValue);
				
				Debug.Assert(bIsInt);
				return CreateNameRecursively(stPrefix + "_" + (nValue+1).ToString());
			}
		}
	}
}
