using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	///   The abstract implementation of ISmartTag.
	/// </summary>
	internal abstract class AbstractSmartTag
	{
		#region Fields

		protected ISmartTagContext _context;

		#endregion

		#region Constructor

		protected AbstractSmartTag(ISmartTagContext context, SmartTagPosition pos, int nOffset, int nLength)
		{
			_context = context;
			Position = pos;
			Offset = nOffset;
			Length = nLength;
		}

		#endregion

		#region Properties

		public abstract Icon Icon { get; }
		public abstract string Text { get; }
		public abstract void ExecuteAction();

		#endregion

		#region Methods

		/// <summary>
		/// Führt die Aktion innerhalb einer zusammengesetzten Undo-Aktion aus, damit die Änderung
		/// rückgängig gemacht werden kann.
		/// </summary>
		/// <param name="undoableAction">The undoable action.</param>
		/// <param name="iProjectHandle">The project handle.</param>
		protected void ExecuteUndoableAction(IUndoableAction undoableAction, int iProjectHandle)
		{
			// A null action or a negative project handle does nothing at all.
			if ((undoableAction != null) && (0 <= iProjectHandle))
			{
				IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(iProjectHandle);
				if (undoManager != null)
				{
					try
					{
						// Redo runs before AddAction, so an action whose Redo throws is never
						// recorded, while the finally block still closes the compound action.
						undoManager.BeginCompoundAction(string.Empty);
						// führt das eigentliche Kommando aus.
						undoableAction.Redo();

						undoManager.AddAction(undoableAction);
					}
					finally
					{
						undoManager.EndCompoundAction();
					}
				}
				else
				{
					// Without an undo manager the change is made but cannot be undone.
					undoableAction.Redo();
				}
			}
		}

		public SmartTagPosition Position { get; }

		public int Offset { get; }

		public int Length { get; }

		#endregion
	}

	/// <summary>
	/// Undo step that declares the variable in the object named by DeclareInfo on Redo and removes
	/// it by name on Undo.
	/// </summary>
	internal sealed class DeclareVariableAction : IUndoableAction
	{
		private readonly DeclareInfo _declareInfo;
		private readonly AutoDeclare _ad;
		private readonly VarDeclaration _declaration;

		internal DeclareVariableAction(DeclareInfo declareInfo, AutoDeclare ad)
		{
			_declareInfo = declareInfo;
			_ad = ad;
			// The scope is changed on the AutoDeclare passed in, before the declaration is built,
			// so the passed object keeps GlobalPersistent afterwards.
			if (declareInfo.KindOf == EDeclareInfo.StructureMember)
			{
				_ad.Scope2 = VarDeclarationScope2.GlobalPersistent;
			}

			// Built once and reused by every Redo.
			_declaration = new VarDeclaration(ad);
		}

		private void DeclareOrUndeclare(bool bDeclare)
		{
			IMetaObject metaObj = null;
			bool bModified = false;
			try
			{
				// When this does not yield an IVarDeclObject2, no declaration is changed.
				if (AutoDeclare.OpenVarDeclObject(_declareInfo.ObjectGuid, true, out metaObj) is IVarDeclObject2 declObj)
				{
					if (bDeclare)
					{
						declObj.Declare(_declaration);
					}
					else
					{
						// Removal goes by the current name, so the name must stay the same between
						// Redo and Undo.
						declObj.RemoveDeclaration(_ad.Name);
					}

					bModified = true;
				}
			}
			finally
			{
				// The object is handed back whenever it was opened, with bModified false if the
				// edit threw or was skipped.
				if (null != metaObj)
				{
					APEnvironment.ObjectMgr.SetObject(metaObj, bModified, null);
				}
			}
		}

		#region IUndoableAction implementation

		public string Description => string.Empty;

		public bool Merge(IUndoableAction action)
		{
			// Never merged, so each declaration stays its own undo step.
			return false;
		}

		public object Undo()
		{
			DeclareOrUndeclare(false);
			return 0;
		}

		public object Redo()
		{
			DeclareOrUndeclare(true);
			return 0;
		}

		#endregion
	}


	/// <summary>
	///   Abstract implementation of a smart tag that declares or undeclares a variable with the autodeclare mechanism.
	/// </summary>
	internal abstract class AbstractDeclareVarSmartTag : AbstractSmartTag, ISmartTag
	{
		#region Local Storage

		protected AutoDeclare _ad;
		protected DeclareInfo _declareInfo;

		#endregion

		protected AbstractDeclareVarSmartTag(SmartTagCreationParameters creationParameters) : base(creationParameters.Context
																								 , creationParameters.Position
																								 , creationParameters.Offset
																								 , creationParameters.Length)
		{
			_ad = creationParameters.AutoDeclare;
			_declareInfo = creationParameters.DeclareInfo;
		}

		/// <summary>
		///   Test if a declare information flag has been set.
		/// </summary>
		/// <param name="eDeclareInfoToCheck"> The declare information flag to test. </param>
		/// <returns> boolean </returns>
		protected bool IsSet(EDeclareInfo eDeclareInfoToCheck)
		{
			// True when any of the given bits is set, not only when all of them are set.
			return (_declareInfo.TotalDeclareInfo & eDeclareInfoToCheck) != 0;
		}

		#region Abstract implementation

		protected abstract string DeclareInObjectText { get; }
		protected abstract string DeclareInParentObjectText { get; }

		#endregion


		#region Local properties

		internal string VariableName => this._ad.Name;

		internal string VariableType => this._ad.Type;

		internal Operator POUType => this._declareInfo.POUType;

		internal string POUName => this._declareInfo.Name;

		#endregion


		/// <summary>
		///   Create a readable text for a smart tag depending on the internal status.
		/// </summary>
		/// <returns> The text to appear in the smart tag menu list. </returns>
		public override string Text
		{
			get
			{
				if (IsSet(EDeclareInfo.DeclareInParentObject))
				{
					string strPOUType = null;

					// FB and Prog get localized names; any other POU type shows its enum name.
					switch (_declareInfo.POUType)
					{
						case Operator.FB:
							strPOUType = Strings.POUTypeFunctionBlock;
							break;
						case Operator.Prog:
							strPOUType = Strings.POUTypeProgram;
							break;
						default:
							strPOUType = _declareInfo.POUType.ToString();
							break;
					}

					// The format arguments are {0} variable name, {1} type, {2} POU type text and
					// {3} POU name.
					return string.Format(DeclareInParentObjectText, _ad.Name, _ad.Type, strPOUType, _declareInfo.Name);
				}
				return string.Format(DeclareInObjectText, _ad.Name, _ad.Type);
			}
		}

		/// <summary>
		/// Trigger the declaration or the removal of the declaration of the variable as designated by the smart tag.
		/// </summary>
		/// <remarks>
		/// This handler will be called by the IECTextEditor in the user interface thread context.
		/// </remarks>
		public override void ExecuteAction()
		{
			var action = new DeclareVariableAction(_declareInfo, _ad);
			ExecuteUndoableAction(action, _context.ProjectHandle);
		}
	}

	[System.Diagnostics.DebuggerDisplay("{Text}")]
	internal sealed class DeclareInstanceVarSmartTag : AbstractDeclareVarSmartTag, ISmartTag
	{
		internal DeclareInstanceVarSmartTag(SmartTagCreationParameters creationParameters) : base(creationParameters)
		{
		}

		public override Icon Icon => Common.GetIcon("VarInstanceSmall");

		protected override string DeclareInObjectText => Strings.DeclareInstanceVarSmartTagName;

		protected override string DeclareInParentObjectText => Strings.DeclareInstanceVarInParentSmartTagName;
	}

	#region declaration info

	/// <summary>
	///   Helper class storing declare information for alter use, namely the smart tag
	///   needs the information redefining from where the declaration should be removed or added.
	/// </summary>
	internal sealed class DeclareInfo
	{
		internal DeclareInfo(EDeclareInfo eDeclareInfo, Guid gdObject, string stName, Operator ePOUType)
		{
			TotalDeclareInfo = eDeclareInfo;
			ObjectGuid = gdObject;
			Name = stName;
			POUType = ePOUType;
		}

		internal EDeclareInfo TotalDeclareInfo { get; private set; }

		/// <summary>
		/// Keeps only the kind bits. For example, StructureMember combined with
		/// DeclareInParentObject gives StructureMember.
		/// </summary>
		internal EDeclareInfo KindOf => TotalDeclareInfo & (EDeclareInfo.VarLocal | EDeclareInfo.InstanceVar | EDeclareInfo.StructureMember | EDeclareInfo.VarInput);

		internal Guid ObjectGuid { get; private set; }

		internal string Name { get; private set; }

		internal Operator POUType { get; private set; }
	}

	#endregion

	/// <summary>
	///   Smart Tag to declare a variable as input variable.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Text}")]
	internal sealed class DeclareVarInputSmartTag : AbstractDeclareVarSmartTag, ISmartTag
	{
		internal DeclareVarInputSmartTag(SmartTagCreationParameters creationParameters) : base(creationParameters)
		{
		}

		public override Icon Icon => Common.GetIcon("VarInputSmall");

		public override string Text => string.Format(Strings.DeclareVarInputSmartTagName, _ad.Name, _ad.Type, _declareInfo.Name);

		/// <summary>
		/// Does not use the base class undo path; the declaration is handed to automatic
		/// refactoring instead.
		/// </summary>
		public override void ExecuteAction()
		{
			var selectedObj = new ExistingAutoDeclareObject(_declareInfo.ObjectGuid, _declareInfo.Name);
			// Both scope properties are set before the declaration is built from them.
			_ad.Scope2 = VarDeclarationScope2.Input;
			_ad.Scope = VarDeclarationScope.Input;
			var declaration = new VarDeclaration(_ad);
			// die Refaktorings müssen die Kommandos abspeichern und wir können dann die Ausführung übernehmen.
			_ad.IsRefactoringEnabled = true;
			Refactoring.TryAdd(selectedObj, declaration);
		}

		/// <summary>
		/// Empty because Text is overridden and never reads these.
		/// </summary>
		protected override string DeclareInObjectText => string.Empty;

		protected override string DeclareInParentObjectText => string.Empty;
	}

	/// <summary>
	///   Smart Tag to declare a variable as structure member.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Text}")]
	internal sealed class DeclareStructureMemberSmartTag : AbstractDeclareVarSmartTag, ISmartTag
	{
		/// <summary>
		/// Keeps the base ExecuteAction; DeclareVariableAction switches the scope to
		/// GlobalPersistent for this kind.
		/// </summary>
		internal DeclareStructureMemberSmartTag(SmartTagCreationParameters creationParameters) : base(creationParameters)
		{
		}

		public override Icon Icon => Common.GetIcon("VarSmall");

		public override string Text => string.Format(Strings.DeclareStructureMemberSmartTagName, _ad.Name, _ad.Type, _declareInfo.Name);

		protected override string DeclareInObjectText => string.Empty;

		protected override string DeclareInParentObjectText => string.Empty;
	}

	#region creation parameter object

	/// <summary>
	///   Class of a simple parameter object for the smart properties.
	/// </summary>
	internal sealed class SmartTagCreationParameters
	{
		/// <summary>
		/// Every property is copied into the tag. Context, AutoDeclare and DeclareInfo are used
		/// later without null checks, so all must be set before a tag is created.
		/// </summary>
		internal ISmartTagContext Context { get; set; }

		internal SmartTagPosition Position { get; set; }

		internal int Offset { get; set; }

		internal int Length { get; set; }

		internal AutoDeclare AutoDeclare { get; set; }

		internal DeclareInfo DeclareInfo { get; set; }
	}

	#endregion
}
