using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	internal class AdapterFormatCheck : IAdapterFormatCheck
	{
		#region "Private Members"

		/// <summary>
		/// Stays -1 and Guid.Empty until Initialize runs, so warnings reported earlier carry no
		/// real project or object.
		/// </summary>
		private int _nProjectHandle = -1;
		private Guid _guidObj = Guid.Empty;

		#endregion

		/// <summary>
		/// Set more info to NWLCheck.
		/// </summary>
		public void Initialize(int nProjectHandle, Guid guidObj)
		{
			this._nProjectHandle = nProjectHandle;
			this._guidObj = guidObj;
		}

		/// <summary>
		/// True if the flags are fixed, false if not.
		/// </summary>
		public bool IsFlagsFixed(IFlags flags)
		{
			Flags nwlflags = flags as Flags;
			return nwlflags.Fixed;
		}

		/// <summary>
		/// Shows the format check warning.
		/// </summary>
		public void ReportFormatCheckWarning(long lPosition, string stMessage, long lItemId, long IParentItemId, int nIndexInParent, GuessAction guessAction, string stHint)
		{
			// Item id, parent id and index in parent let a repair locate the item, with
			// guessAction and the hint describing the proposed change.
			RepairContext rc = new RepairContext(lItemId, 
																				   IParentItemId, 
																				   nIndexInParent, 
																				   guessAction, 
																				   stHint);
			NWLFormatCheckMessage nwlmesg = new NWLFormatCheckMessage(this._nProjectHandle,
															          this._guidObj, 
																	  lPosition,
																	  stMessage, 
																	  ElreVia.Core.Messages.Severity.Warning, rc);
			// Stored under the shared format-check category so all format warnings are listed
			// together.
			APEnvironment.MessageStorage.AddMessage(NWLSystemInterface.s_formatCheckMessageCategory, nwlmesg);
		}

		#region "Precheck compiler versions"

		/// <summary>
		/// Process compiler version check with version edition
		/// </summary>
		/// <returns>True if we have to abort the rest of checks. False if it is not a critical.</returns>
		public bool ProcessCompilerVersion()
		{
			Version projv = null;
			// With no entry for this project handle, projv stays null and the method reports no
			// critical condition.
			NWLSystemInterface.ProjectVersions.TryGetValue(this._nProjectHandle, out projv);
			if (projv == null)
				return false;

			// A project version outside range A cannot be checked with this compiler, so the else
			// branch aborts the remaining checks.
			if (Common.InVersionsRangeA(projv))
			{
				// Within range A, a compiler in range B means the project must be converted: the
				// changeover flag is set and checks still abort.
				if (Common.CompilerVersionInVersionsRangeB()) 
				{
					// need to convert it.
					NWLSystemInterface.CompilerVersionChangeover = true;
					return true;
				}
			}
			else 
			{
				// wrong compiler version.
				return true;
			}
			// Reached when the project is in range A but the compiler is not in range B; checks
			// continue as non-critical.
			return false;
		}

		/// <summary>
		/// Sets the critical warning flag.
		/// </summary>
		public void SetCriticalWarning(bool bValue)
		{
			// The value is held globally in NWLSystemInterface, not per project.
			NWLSystemInterface.CriticalWarning = bValue;
		}

		#endregion
	}

	internal class AdapterILCode : IAdapterILCode
	{
		#region IAdapterILCode Members

		/// <summary>
		/// Gets the implementation snippet from the IL of the network.
		/// </summary>
        public string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bPositionPragmas, bool bImplicitVars) 
        {
            LStringBuilder sbImpl = new LStringBuilder();
            Network nw = inwil as Network;
            nw.GetImplementationSnippetFromIL(sbImpl, bPositionPragmas, bImplicitVars);
            return sbImpl.ToString();
        }
        public string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
        {
            LStringBuilder sbImpl = new LStringBuilder();
            Network nw = inwil as Network;
            nw.GetImplementationSnippetFromIL(sbImpl, bPositionPragmas, bImplicitVars);
            return sbImpl.ToString();
        }
        public string GetImplementationSnippetFromIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
        {
            LStringBuilder sbImpl = new LStringBuilder();
            Network nw = inwil as Network;
            nw.GetImplementationSnippetFromIL(sbImpl, iLineNum, bPositionPragmas, bImplicitVars);
            return sbImpl.ToString();
        }

        public IList<ImplicitVariable> GetImplicitVariables(INetworkWithIL inwil)
        {
            // The implementation object comes from the network's own ImplObj and is handed to the
            // generator together with the network.
            INWLImplementationObject imploi = ((inwil as INetwork2).ImplObj as INWLImplementationObject);
            NWLImplicitVariablesGenerator imGen = new NWLImplicitVariablesGenerator(inwil, imploi);
            return imGen.Vars.List;
        }
		#endregion
	}
}
