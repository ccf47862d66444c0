/*
 * Undo steps that flip one setting of the symbol configuration and keep the editor's menu in step
 * with it. The generic base keeps the new and old value given at construction and passes one of
 * them to SetValue on redo or undo. Each subclass writes the value only when the object from
 * GetSymbolConfigObject(true) implements the needed interface, and for some settings only on a
 * minimum compiler version. Otherwise it shows the state read from GetSymbolConfigObject(false),
 * or a fixed value, instead of the requested one.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal abstract class PerformSimpleStateSettingOperation<TState> : AbstractSymbolConfigOperation
	{
		/// <summary>
		/// Fixed at construction; undo and redo only choose between these two values.
		/// </summary>
		private readonly TState _bNewState;
		private readonly TState _bOldState;

		protected PerformSimpleStateSettingOperation(SymbolConfigEditor symbolConfigEditor, TState newState, TState oldState)
			: base(symbolConfigEditor)
		{
			_bNewState = newState;
			_bOldState = oldState;
		}

		#region Overrides of AbstractSymbolConfigOperation

		protected override void UndoImpl()
		{
			// Restores the value captured as old when the step was built, not the model's current
			// value.
			SetValue(_bOldState);
		}

		protected override void RedoImpl()
		{
			SetValue(_bNewState);
		}

		/// <summary>
		/// Implementations both change the model and refresh the matching editor control, so undo
		/// and redo also update the menu.
		/// </summary>
		protected abstract void SetValue(TState bValue);

		#endregion
	}

	internal sealed class PerformSetExportXmlCommentsOperation : PerformSimpleStateSettingOperation<Boolean>
	{
		public PerformSetExportXmlCommentsOperation(SymbolConfigEditor symbolConfigEditor, bool bNewState, bool bOldState) : base(symbolConfigEditor, bNewState, bOldState)
		{
		}

		protected override void SetValue(bool bValue)
		{
			var item = SymbolConfigEditor.GetSymbolConfigObject(true) as ISymbolConfigObject5;
			// When this object lacks the interface, nothing is written and the menu item just
			// mirrors the stored value, or false if the object from GetSymbolConfigObject(false)
			// lacks it too.
			if (item != null)
			{
				item.ExportCommentsInXML = bValue;
				SymbolConfigEditor._includeCommentsDuringExportToolStripMenuItem.Checked = bValue;
			}
			else
			{
				item = SymbolConfigEditor.GetSymbolConfigObject(false) as ISymbolConfigObject5;
				SymbolConfigEditor._includeCommentsDuringExportToolStripMenuItem.Checked = item != null && item.ExportCommentsInXML;
			}
		}
	}

	internal sealed class PerformSetEmptyNamespaceAsDefaultOperation : PerformSimpleStateSettingOperation<Boolean>
	{
		public PerformSetEmptyNamespaceAsDefaultOperation(SymbolConfigEditor symbolConfigEditor, bool bNewState, bool bOldState) : base(symbolConfigEditor, bNewState, bOldState)
		{
		}

		protected override void SetValue(bool bValue)
		{
			var settingHolder = SymbolConfigEditor.GetSymbolConfigObject(true) as ISymbolConfigObject10;
			if (settingHolder != null)
			{
				// The flag is changed only when it differs from the request: with the bit set and
				// bValue false it is cleared, with it clear and bValue true it is set; otherwise
				// the flags stay as they are.
				bool setting = settingHolder.ContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.EmptyNamesSpacedAsDefaultWithCompilerVersion3512);
				if (setting && !bValue)
					settingHolder.ContentFeatureFlags &= ~SymbolConfigContentFeatureFlags.EmptyNamesSpacedAsDefaultWithCompilerVersion3512;
				else if (bValue && !setting)
					settingHolder.ContentFeatureFlags |= SymbolConfigContentFeatureFlags.EmptyNamesSpacedAsDefaultWithCompilerVersion3512;

				SymbolConfigEditor._useEmptyNamespacesByDefaultMenuItem.Checked = bValue;
			}
			else
			{
				// SymbolConfigModel of this file does not support the option!
				settingHolder = SymbolConfigEditor.GetSymbolConfigObject(false) as ISymbolConfigObject10;
				SymbolConfigEditor._useEmptyNamespacesByDefaultMenuItem.Checked = settingHolder != null && settingHolder.ContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.EmptyNamesSpacedAsDefaultWithCompilerVersion3512);
			}
		}
	}

	internal sealed class PerformSetSupportOPCUAOperation : PerformSimpleStateSettingOperation<Boolean>
	{
		public PerformSetSupportOPCUAOperation(SymbolConfigEditor symbolConfigEditor, bool bNewState, bool bOldState) : base(symbolConfigEditor, bNewState, bOldState)
		{
		}

		protected override void SetValue(bool bValue)
		{
			var item = SymbolConfigEditor.GetSymbolConfigObject(true) as ISymbolConfigObject6;
			if (item != null)
			{
				item.SupportOPCUA = bValue;
				SymbolConfigEditor._supportOPCUAMenuItem.Checked = bValue;
			}
			else
			{
				item = SymbolConfigEditor.GetSymbolConfigObject(false) as ISymbolConfigObject6;
				SymbolConfigEditor._supportOPCUAMenuItem.Checked = item != null && item.SupportOPCUA;
			}
			// Call execution stays enabled while it is checked or OPC UA support is checked, so
			// turning OPC UA off disables it only if it is unchecked.
			SymbolConfigEditor._supportCallExecutionToolStripMenuItem.Enabled = SymbolConfigEditor._supportCallExecutionToolStripMenuItem.Checked || SymbolConfigEditor._supportOPCUAMenuItem.Checked;
		}
	}

	internal sealed class PerformSetNodeFlagsInXmlOperation : PerformSimpleStateSettingOperation<Boolean>
	{
		public PerformSetNodeFlagsInXmlOperation(SymbolConfigEditor symbolConfigEditor, bool bNewState, bool bOldState) : base(symbolConfigEditor, bNewState, bOldState)
		{
		}

		protected override void SetValue(bool bValue)
		{
			var settingHolder = SymbolConfigEditor.GetSymbolConfigObject(true) as ISymbolConfigObject10;
			if (settingHolder != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 30))
			{
				bool setting = settingHolder.ContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.WriteCompilerInfoNodeFlagsOnlyWithInterfaceVersion3583);
				if (setting && !bValue)
					settingHolder.ContentFeatureFlags &= ~SymbolConfigContentFeatureFlags.WriteCompilerInfoNodeFlagsOnlyWithInterfaceVersion3583;
				else if (bValue && !setting)
					settingHolder.ContentFeatureFlags |= SymbolConfigContentFeatureFlags.WriteCompilerInfoNodeFlagsOnlyWithInterfaceVersion3583;

				SymbolConfigEditor._includeNodeFlagsInXMLToolStripMenuItem.Checked = bValue;
			}
			else
			{
				// Either objectmodel (ISymbolConfigObject10) or compiler version do not support the option - this happens with old files or old compiler!
				SymbolConfigEditor._includeNodeFlagsInXMLToolStripMenuItem.Checked = !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
			}
		}
	}

	internal sealed class PerformSetIncludeCallablesAction : PerformSimpleStateSettingOperation<Boolean>
	{
		public PerformSetIncludeCallablesAction(SymbolConfigEditor symbolConfigEditor, bool bNewState, bool bOldState) : base(symbolConfigEditor, bNewState, bOldState)
		{
		}

		protected override void SetValue(bool bValue)
		{
			var settingHolder = SymbolConfigEditor.GetSymbolConfigObject(true) as ISymbolConfigObject10;
			if (settingHolder != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0))
			{
				var setting = settingHolder.ContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.IncludeCallablesWithCompilerVersion35110);
				if (setting && !bValue)
					settingHolder.ContentFeatureFlags &= ~SymbolConfigContentFeatureFlags.IncludeCallablesWithCompilerVersion35110;
				else if (bValue && !setting)
					settingHolder.ContentFeatureFlags |= SymbolConfigContentFeatureFlags.IncludeCallablesWithCompilerVersion35110;

				// Save and Reload run only when the stored flag actually changed, e.g. from clear
				// to set; reapplying the same value skips them.
				if (setting != bValue)
				{
					SymbolConfigEditor.Save(true);
					SymbolConfigEditor.Reload();
				}

				SymbolConfigEditor._supportCallExecutionToolStripMenuItem.Checked = bValue;
			}
			else
			{
				// Either objectmodel (ISymbolConfigObject10) or compiler version do not support the option - this happens with old files or old compiler!
				SymbolConfigEditor._supportCallExecutionToolStripMenuItem.Checked = false;
			}
		}
	}

	internal sealed class PerformSetIncludeCallablesInXmlAction : PerformSimpleStateSettingOperation<Boolean>
	{
		public PerformSetIncludeCallablesInXmlAction(SymbolConfigEditor symbolConfigEditor, bool bNewState, bool bOldState) : base(symbolConfigEditor, bNewState, bOldState)
		{
		}

		protected override void SetValue(bool bValue)
		{
			ISymbolConfigObject10 settingHolder = SymbolConfigEditor.GetSymbolConfigObject(true) as ISymbolConfigObject10;
			// Uses the same version gate as the callables setting but a separate checksum flag,
			// and neither saves nor reloads.
			if (settingHolder != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0))
			{
				bool setting = settingHolder.ContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.WriteCompilerInfoChecksumIncludeCallablesWithCompilerVersion35110);
				if (setting && !bValue)
				{
					settingHolder.ContentFeatureFlags &=
						~SymbolConfigContentFeatureFlags.WriteCompilerInfoChecksumIncludeCallablesWithCompilerVersion35110;
				}
				else if (bValue && !setting)
				{
					settingHolder.ContentFeatureFlags |=
						SymbolConfigContentFeatureFlags.WriteCompilerInfoChecksumIncludeCallablesWithCompilerVersion35110;
				}
				// SetIncludeCallInformationInXML receives the requested value once the flag
				// matches it.
				SymbolConfigEditor.SetIncludeCallInformationInXML(bValue);
			}
			else
			{
				// Either objectmodel (ISymbolConfigObject10) or compiler version do not support the option - this happens with old files or old compiler!
				SymbolConfigEditor.SetIncludeCallInformationInXML(false);
			}
		}
	}

	internal sealed class PerformSetDirectIoAccessOperation : PerformSimpleStateSettingOperation<Boolean>
	{
		public PerformSetDirectIoAccessOperation(SymbolConfigEditor symbolConfigEditor, bool bNewState, bool bOldState) : base(symbolConfigEditor, bNewState, bOldState)
		{
		}

		protected override void SetValue(bool bValue)
		{
			ISymbolConfigObject9 item = SymbolConfigEditor.GetSymbolConfigObject(true) as ISymbolConfigObject9;
			if (item != null)
			{
				item.EnableDirectIoAccessSetting = bValue;
				SymbolConfigEditor._enableDirectIOAccessToolStripMenuItem.Checked = bValue;
			}
			else
			{
				// Same fallback as the other boolean settings: the menu reflects the stored value,
				// or false when no object implements ISymbolConfigObject9.
				item = SymbolConfigEditor.GetSymbolConfigObject(false) as ISymbolConfigObject9;
				SymbolConfigEditor._enableDirectIOAccessToolStripMenuItem.Checked = item != null && item.EnableDirectIoAccessSetting;
			}
		}
	}

	internal sealed class PerformSetLayoutCalculatorAction : PerformSimpleStateSettingOperation<Guid>
	{
		public PerformSetLayoutCalculatorAction(SymbolConfigEditor symbolConfigEditor, Guid bNewState, Guid bOldState) : base(symbolConfigEditor, bNewState, bOldState)
		{
		}

		protected override void SetValue(Guid bValue)
		{
			ISymbolConfigObject8 item = SymbolConfigEditor.GetSymbolConfigObject(true) as ISymbolConfigObject8;
			if (item != null)
			{
				item.ClientSideLayoutCalculator = bValue;
				// SelectCalculator receives the written Guid; when neither lookup yields an
				// ISymbolConfigObject8, Guid.Empty is selected instead.
				SymbolConfigEditor.SelectCalculator(bValue);
			}
			else
			{
				item = SymbolConfigEditor.GetSymbolConfigObject(false) as ISymbolConfigObject8;
				if (item == null)
				{
					SymbolConfigEditor.SelectCalculator(Guid.Empty);
				}
				else { SymbolConfigEditor.SelectCalculator(item.ClientSideLayoutCalculator);
				}
			}
		}
	}
}
