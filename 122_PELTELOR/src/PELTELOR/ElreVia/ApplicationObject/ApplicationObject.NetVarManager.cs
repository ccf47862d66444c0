/*
 * Collects network-variable objects into send and receive packet lists and produces the task-cycle
 * code that drives the manager instance. AddObject resolves the object's signature and chooses the
 * send or receive list set. It then finds or creates the NetVarPDOList whose settings match, and
 * feeds each variable through NetVarPDOList.AddVariable, summing the sizes. PDOCountSend and
 * PDOCountReceive then read those lists. AddTaskStartCode and AddTaskEndCode depend on VarNWMan
 * being set beforehand, because they emit nothing while it is empty. The unique-task-id properties
 * and HasEqualSettings read the library parameters that belong to the manager signature.
 */
#define CODE_ANALYSIS

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
	public class NetVarManager
	{
		private readonly INetVarProperties _nwProps;
		private readonly INetVarLibrary _netVarLib;
		private readonly INetVarTargetSettings _nwTS;

		private readonly ArrayList _alPDOListSend = new ArrayList();
		private readonly ArrayList _alPDOListReceive = new ArrayList();
		private readonly ArrayList _alNetVarObjects = new ArrayList();
		/// <summary>
		/// Both indices start at -1 and are only stored and returned here; callers assign them
		/// through IndexInTxPDOs and IndexInRxPDOs.
		/// </summary>
		private int _iIndexInTxPDOs = -1;
		private int _iIndexInRxPDOs = -1;
		/// <summary>
		/// While this stays empty, neither AddTaskStartCode nor AddTaskEndCode adds any lines.
		/// </summary>
		private string _stVarNWMan = string.Empty;

		public NetVarManager(INetVarProperties nwProps, INetVarLibrary netVarLib, INetVarTargetSettings nwTS)
		{
			_nwProps = nwProps;
			_netVarLib = netVarLib;
			_nwTS = nwTS;
		}

		[SuppressMessage(
			"Critical Code Smell",
			"S3776:Cognitive Complexity of methods should not be too high",
			Justification = "Will be fixed with FENVAVEL-91271")]
		public bool AddObject(NetVarObject nwObject, out string stError, out ISourcePosition pos)
		{
			stError = string.Empty;
			pos = null;

			// An object without a signature or context is accepted as a success with no error and
			// is not recorded in _alNetVarObjects.
			ISignature sig = APEnvironment.LanguageModelMgr.FindSignature(nwObject.ObjectGuid, out IPreCompileContext context);
			if (sig == null || context == null)
			{
				return true;
			}

			// The scope is handed to every AddVariable call so that user types and array bounds
			// can be resolved.
			if (!(context.CreatePrecompileScope(Guid.Empty) is IPrecompileScope2 scope))
			{
				stError = Helper.I18N("NwVarsInternalError");
				return false;
			}

			ArrayList alPDOList = _alPDOListSend;
			if (!nwObject.IsSender)
			{
				alPDOList = _alPDOListReceive;
			}

			NetVarPDOList nwPDOList = null;
			// Each list whose settings match records the object as involved, and the variables go
			// into the last matching list.
			foreach (NetVarPDOList item in alPDOList)
			{
				if (item.HasEqualSettings(nwObject.NetVarProperties))
				{
					nwPDOList = item;
					item.AddInvolvedObject(nwObject);
				}
			}

			if (nwPDOList == null)
			{
				nwPDOList = new NetVarPDOList(nwObject);
				alPDOList.Add(nwPDOList);
			}

			int totalSize = 0;

			// The set is cleared before each top-level variable, so struct types seen under one
			// variable do not block another variable.
			HashSet<int> recursionCheck = new HashSet<int>();
			foreach (IVariable var in sig.All)
			{
				// Issue 19293: Due to breaking changes with the new precompile in 3.5.1.0 the fully-qualified name ('Stat1.iCounter' instead of 'iCounter')
				// is required for the generation of the net variable import structure from the NetVarLocatable. The fully-qualified name is also used
				// for compiler versions from 3.4.1.80 up to but not including 3.4.2.0
				string varName = var.Name;
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0) ||
				    (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 80) &&
				     !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0)))
				{
					varName = sig.Name + "." + var.Name;
				}
				recursionCheck.Clear();
				int nCurrSize = nwPDOList.AddVariable(varName, var.Type, scope, nwObject.Application, var, out stError, recursionCheck);
				// A negative size aborts at once with the failing variable's position; packets
				// added for earlier variables stay in the list, and the object is not recorded.
				if (nCurrSize < 0)
				{
					pos = var.SourcePosition;
					return false;
				}

				totalSize += nCurrSize;
			}

			// The size limit is checked only when the target settings implement the extended
			// interface; for example, a total of 300 against a maximum of 256 fails.
			if (_nwTS is INetVarTargetSetting2 target2)
			{
				int maxGVLSize = target2.GetMaxGVLSize(_nwProps.ProtocolName);
				if (totalSize > maxGVLSize)
				{
					stError = Helper.I18N("MaxGVLSizeReached", maxGVLSize);
					return false;
				}
			}

			_alNetVarObjects.Add(nwObject);
			return true;
		}

		public void AddTaskStartCode(ArrayList alStartCode)
		{
			// Start code is emitted only when a manager name exists and at least one packet exists
			// in either direction. The generated text guards the call with the _Initialized flag
			// and sets _Active around it when that symbol is defined, and otherwise calls the
			// manager unconditionally.
			if (VarNWMan != string.Empty)
			{
				if (PDOCountSend > 0 || PDOCountReceive > 0)
				{
					alStartCode.Add("{IF defined(" + VarNWMan + "_Initialized)}\r\n");
					alStartCode.Add("\tIF " + VarNWMan + "_Initialized THEN\r\n");
					alStartCode.Add("\t\t" + VarNWMan + "_Active := TRUE;\r\n");
					alStartCode.Add("\t\t" + VarNWMan + "();\r\n");
					alStartCode.Add("\t\t" + VarNWMan + "_Active := FALSE;\r\n");
					alStartCode.Add("\tEND_IF\r\n");
					alStartCode.Add("{ELSE}\r\n");
					alStartCode.Add("\t" + VarNWMan + "();\r\n");
					alStartCode.Add("{END_IF}\r\n");
				}
			}
		}

		public void AddTaskEndCode(ArrayList alEndCode)
		{
			// End code depends only on send packets; receive-only setups get no end code.
			if (VarNWMan != string.Empty && PDOCountSend > 0)
			{
				// On newer compilers, Send is emitted only under an nStatus check, with the same
				// _Initialized/_Active guarding as the start code; older compilers get a bare Send
				// call.
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
				{
					alEndCode.Add("{IF defined(" + VarNWMan + "_Initialized)}\r\n");
					alEndCode.Add("\tIF " + VarNWMan + "_Initialized THEN\r\n");
					alEndCode.Add("\t\t" + VarNWMan + "_Active := TRUE;\r\n");
					alEndCode.Add("\t\tIF " + VarNWMan + ".nStatus = 5 THEN\r\n");
					alEndCode.Add("\t\t\t" + VarNWMan + ".Send();\r\n");
					alEndCode.Add("\tEND_IF\r\n");
					alEndCode.Add("\t\t" + VarNWMan + "_Active := FALSE;\r\n");
					alEndCode.Add("\tEND_IF\r\n");
					alEndCode.Add("{ELSE}\r\n");
					alEndCode.Add("\tIF " + VarNWMan + ".nStatus = 5 THEN\r\n");
					alEndCode.Add("\t\t" + VarNWMan + ".Send();\r\n");
					alEndCode.Add("\tEND_IF\r\n");
					alEndCode.Add("{END_IF}\r\n");
				}
				else
				{
					alEndCode.Add(VarNWMan + ".Send();\r\n");
				}
			}
		}

		public ArrayList PDOListSend
		{
			get { return _alPDOListSend; }
		}

		public ArrayList PDOListReceive
		{
			get { return _alPDOListReceive; }
		}

		public INetVarProperties NetVarProperties
		{
			get { return _nwProps; }
		}

		public ArrayList NetVarObjects
		{
			get { return _alNetVarObjects; }
		}

		/// <summary>
		/// The count sums the packets of every send list and is 0 when no list exists yet.
		/// </summary>
		public int PDOCountSend
		{
			get
			{
				int iRet = 0;
				foreach (NetVarPDOList item in _alPDOListSend)
				{
					iRet += item.PDOs.Count;
				}
				return iRet;
			}
		}

		public int PDOCountReceive
		{
			get
			{
				int iRet = 0;
				foreach (NetVarPDOList item in _alPDOListReceive)
				{
					iRet += item.PDOs.Count;
				}
				return iRet;
			}
		}

		/// <summary>
		/// True only if a library parameter belonging to the manager signature is flagged as the
		/// unique task id; it is false when no manager signature is found.
		/// </summary>
		public bool HasUniqueTaskId
		{
			get
			{
				ISignature nwm = _netVarLib.FindNetVarManager();
				if (nwm == null)
				{
					return false;
				}

				foreach (INetVarParameter item in _netVarLib.Parameter)
				{
					if (item.Signature == nwm)
					{
						if (item.IsUniqueTaskId())
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// The first flagged parameter wins: its stored value is used, or its default when none is
		/// stored. int.Parse throws on a non-numeric value, and 0 is returned when there is no
		/// manager or no flagged parameter.
		/// </summary>
		public int UniqueTaskId
		{
			get
			{
				ISignature nwm = _netVarLib.FindNetVarManager();
				if (nwm == null)
				{
					return 0;
				}

				foreach (INetVarParameter item in _netVarLib.Parameter)
				{
					if (item.Signature == nwm)
					{
						if (item.IsUniqueTaskId())
						{
							if (!_nwProps.GetParameterValue(item.Name, out string stRet))
							{
								stRet = item.DefaultValue;
							}

							return int.Parse(stRet);
						}
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// Returns the name of the same first flagged parameter, or an empty string in the same
		/// cases where UniqueTaskId returns 0.
		/// </summary>
		public string UniqueTaskIdMember
		{
			get
			{
				ISignature nwm = _netVarLib.FindNetVarManager();
				if (nwm == null)
				{
					return string.Empty;
				}

				foreach (INetVarParameter item in _netVarLib.Parameter)
				{
					if (item.Signature == nwm)
					{
						if (item.IsUniqueTaskId())
						{
							return item.Name;
						}
					}
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Settings are equal when the task names match and every manager parameter has the same
		/// value; with no manager signature, matching task names alone are enough.
		/// </summary>
		public bool HasEqualSettings(INetVarProperties nwProps)
		{
			if (_nwProps.TaskName != nwProps.TaskName)
			{
				return false;
			}

			ISignature nwm = _netVarLib.FindNetVarManager();
			if (nwm == null)
			{
				return true;
			}

			foreach (INetVarParameter item in _netVarLib.Parameter)
			{
				if (item.Signature == nwm)
				{
					// The lookup results are ignored, so a parameter that is not stored leaves an
					// empty or null value. For example, if one side stores nothing and the default
					// is "1" while the other side stores "1", the two count as equal only under
					// the newer-compiler branch.
					_nwProps.GetParameterValue(item.Name, out string stVal1);
					nwProps.GetParameterValue(item.Name, out string stVal2);

					// Issue 18550: Parameters are not stored explicitly in the object XML if they use their default value.
					// In order to compare object settings with node settings, the existing setting must be compared with
					// the default value instead of an empty string.
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0))
					{
						if (string.IsNullOrEmpty(stVal1))
						{
							stVal1 = item.DefaultValue;
						}

						if (string.IsNullOrEmpty(stVal2))
						{
							stVal2 = item.DefaultValue;
						}
					}

					if (stVal1 != stVal2)
					{
						return false;
					}
				}
			}

			return true;
		}
		public int IndexInTxPDOs
		{
			get { return _iIndexInTxPDOs; }
			set { _iIndexInTxPDOs = value; }
		}

		public int IndexInRxPDOs
		{
			get { return _iIndexInRxPDOs; }
			set { _iIndexInRxPDOs = value; }
		}

		public string TaskName
		{
			get { return _nwProps.TaskName; }
		}

		public string VarNWMan
		{
			get { return _stVarNWMan; }
			set { _stVarNWMan = value; }
		}
	}
}
