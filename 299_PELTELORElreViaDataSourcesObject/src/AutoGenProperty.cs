/*
 * AutoGenProperty marks a generated object with an Editable flag that starts false.
 * GeneratedObjectProtection hooks object removal for as long as it lives and cancels a removal
 * when the user declines it. DataSourcesObjectProtector shows the dialog and can remember one "to
 * all" answer until the current compound undo action ends. A static generation counter switches
 * both checks off while objects are being generated.
 */
namespace PELTELOR.ElreVia.DataSourcesObject
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	#region AutoGenProperty
	[TypeGuid("{12EC7F8C-0DB3-4BE8-801B-F9F7C56D68F7}")]
	[StorageVersion("3.5.10.0")]
	public class AutoGenProperty : GenericObject2, IObjectProperty {

		#region member
		[DefaultSerialization("Editable")]
		[StorageVersion("3.5.10.0")]
		[StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		bool m_bEditable;
		#endregion

		#region con/destructor
		public AutoGenProperty()
		{
			this.m_bEditable = false;
		}
		#endregion

		#region properties
		public bool Editable {
			get {
				return this.m_bEditable;
			}
			set {
				this.m_bEditable = value;
			}
		}
		#endregion
	}
	#endregion

	public class GeneratedObjectProtection : IGeneratedObjectProtection, IDisposable
	{
		#region IGeneratedObjectProtection Members

		#region IsGenerating
		/// <summary>
		/// Counts nested set-true calls so generation stays active until each one is matched by a
		/// set-false. For example, true, true, false leaves 1, so IsGenerating is still true; a
		/// false at 0 is ignored rather than wrapping around.
		/// </summary>
		static uint s_uiIsGenerating;
		public static bool IsGenerating {
			get {
				return s_uiIsGenerating != 0;
			}
			set {
				if (value) {
					s_uiIsGenerating++;
				} else {
					if (s_uiIsGenerating > 0) {
						s_uiIsGenerating--;
					}
				}
			}
		}

		bool IGeneratedObjectProtection.IsGenerating {
			get {
				return IsGenerating;
			}
			set {
				IsGenerating = value;
			}
		}
		#endregion


		public GeneratedObjectProtection()
		{
			// The handler stays attached to the object manager until Dispose runs, so each
			// instance must be disposed to stop prompting.
			APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(OnObjectRemoving);
		}
		public void Dispose()
		{
			// A new delegate instance still detaches the earlier one, because delegates compare by
			// target and method.
			APEnvironment.ObjectMgr.ObjectRemoving -= new ObjectCancelEventHandler(OnObjectRemoving);
		}
		void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			IUndoManager um = APEnvironment.ObjectMgr.GetUndoManager(e.ProjectHandle);
			// Skipping the prompt during undo and redo lets the undo manager restore or remove
			// generated objects without a dialog.
			if (!IsGenerating && !um.InUndo && !um.InRedo
				&& DataSourcesObjectProtector.PromptForChangeGeneratedObject(e.ProjectHandle, e.ObjectGuid)) {
				e.Cancel(new System.Exception(Strings.Dlg_ChangeGenObjectExeption));
			}
		}

		#endregion
	}

	[TypeGuid("{0AEB3DE2-E6E2-42E4-B245-AAA3F12D5F40}")]
	public partial class DataSourcesObjectProtector : IGeneratedObjectProtector
	{
		/// <summary>
		/// Static, so the remembered answer is shared by every caller and applies only to the
		/// project stored in m_nProj.
		/// </summary>
		static bool m_bForAll = false;
		static bool m_bEditableAll = false;
		static int m_nProj = -1;
		/// <summary>
		/// Detaches itself and clears the remembered choice, so the next compound action prompts
		/// again.
		/// </summary>
		public static void OnAfterCompoundAction(object sender, EventArgs e)
		{
			UndoManager(m_nProj).AfterEndCompoundAction -= new EventHandler(OnAfterCompoundAction);
			m_bForAll = false;
		}
		public static bool PromptForChangeGeneratedObject(int nProj, Guid gdObj)
		{
			IMetaObjectStub mo;
			// Objects without an AutoGenProperty, or already marked editable, are never prompted
			// for and are never cancelled.
			AutoGenProperty agp = ObjHelper.GetAutoGenProperty(nProj, gdObj, out mo);
			if (agp != null && !agp.Editable) {
				// While a remembered "to all" answer is active, m_bEditableAll is reused without
				// showing the dialog.
				if (!m_bForAll) {
					using (YesNoYesToAllDialog question = new YesNoYesToAllDialog(
						string.Format(Strings.Dlg_ChangeGenObject_1, mo.Name),
						Strings.Dlg_ChangeGenObject_Canc,
						Strings.Dlg_ChangeGenObject_OK,
						Strings.Dlg_ChangeGenObject_OKAll,
						Strings.Dlg_ChangeGenObject_CancCall,
						Strings.Dlg_ChangeGenObject_Title))
					{
						System.Windows.Forms.DialogResult dr = question.ShowDialog();
						// Retry means yes to all and Abort means no to all. They are remembered
						// only inside a compound action; otherwise they act as a single answer.
						// Ignore allows this object only, and any other result denies it.
						if (dr == System.Windows.Forms.DialogResult.Retry || dr == System.Windows.Forms.DialogResult.Abort) {
							if (UndoManager(nProj).InCompoundAction) {
								m_bForAll = true;
								m_nProj = nProj;
								UndoManager(nProj).AfterEndCompoundAction += new EventHandler(OnAfterCompoundAction);
							}
							m_bEditableAll = dr == System.Windows.Forms.DialogResult.Retry;
						} else {
							m_bEditableAll = dr == System.Windows.Forms.DialogResult.Ignore;
						}
					}
				}
				// Storing true on the property means later changes to this object pass without a
				// prompt; the return value true means cancel.
				agp.Editable = m_bEditableAll;
				return !m_bEditableAll;
			}
			return false;
		}

		#region IGeneratedObjectProtector Members
		public void CheckPermissionToModify(object editor, MetaObjectCancelEventArgs args)
		{
			if (!GeneratedObjectProtection.IsGenerating && PromptForChangeGeneratedObject(args.ProjectHandle, args.ObjectGuid)) {
				args.Cancel(new System.Exception(Strings.Dlg_ChangeGenObjectExeption));
			}
		}
		#endregion
	}
}
