/*
 * Represents one receiver declaration row, extending the base declaration entry with a remote name
 * and a generated code name. An entry with an empty Name still gets a code name and a static scope
 * for the safety code.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.MessageStore;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.VarDecl;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	[TypeGuid("{9EDC8869-E473-4715-9A15-ECB90FA35A24}")]
	[StorageVersion("3.5.5.0")]
	public class SafetyNVLReceiverTableEntry : SafetyDeclarationTableEntry, ISafetyNVLReceiverTableEntry
	{
		[DefaultSerialization("RemoteNameString")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stRemoteName = string.Empty;

		private string _stNameInCode = string.Empty;

		public SafetyNVLReceiverTableEntry()
			: base ()
		{
		}

		public SafetyNVLReceiverTableEntry(string stScope,
															  string stName, string stType,
															  string stInitialValue, string stComment,
															  string stRemoteName, bool bOutCommented)
			: base(stScope, stName, stType, "0", stComment, bOutCommented)
		{
			_stRemoteName							= stRemoteName;
		}

		#region ICloneable and overrides

		public override object Clone()
		{
			// Copies every property, including the Id, so the clone matches the original until one
			// of them changes.
			SafetyNVLReceiverTableEntry retval		= new SafetyNVLReceiverTableEntry();
			retval.Id								= this.Id;
			retval.Scope							= this.Scope;
			retval.Name								= this.Name;
			retval.Type								= this.Type;
			retval.InitialValue						= this.InitialValue;
			retval.Comment							= this.Comment;
			retval.OutCommented						= this.OutCommented;
			retval._stRemoteName					= this._stRemoteName;
			retval._stNameInCode					= this._stNameInCode;
			return retval;
		}
		#endregion

		public string RemoteName
		{
			get { return _stRemoteName; }

			set { _stRemoteName = value; }
}

		public void SetName(int idx, string newname)
		{
			// An empty or null name makes the code name _hiddenvar followed by idx, e.g. idx 2
			// gives _hiddenvar2; a real name clears it, because NameInCode then returns Name.
			if(string.IsNullOrEmpty(newname))
			{
				_stNameInCode = string.Format("_hiddenvar{0}",idx);
			}
			else
			{
				_stNameInCode = null;
			}

			this.Name = newname;
		}

		public string NameInCode
		{
			get
			{
				if(string.IsNullOrEmpty(this.Name))
				{
					return _stNameInCode;
				}
				else
				{
					return this.Name;
				}
			}
		}

		public string ScopeInSafetyCode
		{
			get
			{
				// Unnamed entries report VAR_STATIC, the base scope that CodeAddDeclarations
				// writes and CodeGetDeclarationsFromCode uses to recognise hidden receiver
				// variables.
				if(string.IsNullOrEmpty(this.Name))
				{
					return new SafetyScope2(ScopeBase2.VAR_STATIC).ToString();
				}
				else
				{
					return this.Scope;
				}
			}
		}

		public override string[] GetColumnContents()
		{
			// Uses the same column order as the search blocks and the printed rows of the
			// declaration object.
			return new string[]{ Scope , Name, RemoteName, Type, Comment};
		}
	}
}
