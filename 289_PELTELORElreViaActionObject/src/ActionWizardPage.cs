/*
 * A wizard page for creating an action: the user enters its name and picks its implementation
 * language. On load it fills the language list with the available implementation factories and
 * preselects the last stored language. It also offers, as name suggestions, the actions of the
 * selected object's base and interface signatures. Validate rejects a bad name or a missing
 * language and then stores the chosen language for the next time the page opens.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ActionObject
{
	/////////////////////////////////////////////////////////////////////
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_action.htm")]
	[AssociatedOnlineHelpTopic("core.frame.overview.chm::/Object_Action.htm")]
	public class ActionWizardPage : UserControl, IValidateableControl
	{
		private Label _nameLabel;
		private ComboBox _languageComboBox;
		private Label _languageLabel;
		private ComboBox _cbName;
		private System.ComponentModel.Container components;

		/////////////////////////////////////////////////////////////////////
		public ActionWizardPage()
		{
			InitializeComponent();
		}

		/////////////////////////////////////////////////////////////////////
		internal Control ObjectNameControl
		{
			// Gives callers the name combo box, whose Text is the name Validate checks.
			get { return _cbName; }
		}

		/////////////////////////////////////////////////////////////////////
		internal ImplementationObject.IImplementationObjectFactory ImplementationObjectFactory
		{
			get
			{
				// With nothing selected this returns null, and Validate rejects that state before
				// the page can be accepted.
				if (_languageComboBox.SelectedItem != null)
				{
					// The cast holds because OnLoad puts only ImplObjectFactoryEntry items into
					// this combo box.
					return ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory;
				}
				else
				{
					return null;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Finds the application that contains the single selected node by walking up its Parent
        /// chain. As an example, with an action selected under a POU under an application, the walk
        /// skips the action and the POU and returns the application's Guid. With no single
        /// selection, or no application ancestor, it returns Guid.Empty.
        /// </summary>
        Guid ApplicationGuid
        {
            get
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                // The assertion is checked only in debug builds.
                Debug.Assert(project != null);
                // If the user selects an action within an application, trying to create a new action,
                // then look up whether the generic pou wizard page was opened within the context of an application.
                // If so, then use that application for looking up all actions.
                Core.Objects.ISVNode[] projSVNodes = project.SelectedSVNodes;
                // A multiple selection is not searched, so Guid.Empty is returned.
                if (projSVNodes != null && projSVNodes.Length == 1)
                {
                    // While the selected node is not an application node, continue to search up the tree
                    for (Core.Objects.ISVNode svNode = projSVNodes[0]; svNode != null; svNode = svNode.Parent)
                    {
                        // Try do get the application object
                        if (svNode.ObjectGuid != Guid.Empty)
                        {
                            IMetaObjectStub projStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, svNode.ObjectGuid);
                            if (projStub != null && typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(projStub.ObjectType))
                            {
                                return projStub.ObjectGuid;
                            }
                        }
                    }
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// A lazy iterator that yields the names of actions defined on the selected object's base
        /// signature and on its interface signatures. Every early yield break simply ends with no
        /// suggestions.
        /// </summary>
        IEnumerable<string> GetActionsForBaseSignaturesOfCurrentSelection()
        {
            var proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null) yield break;
            Core.Objects.ISVNode[] projSVNodes = proj.SelectedSVNodes;
            if (projSVNodes == null || projSVNodes.Length != 1) yield break;

            // The selected object's name is what the global signature lookup below uses.
            string name = projSVNodes[0].GetMetaObjectStub().Name;

            // This can be Guid.Empty, and it is still passed to GetPrecompileContext.
            var appGuid = ApplicationGuid;

            var preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
            if (preCompileContext == null) yield break;

            var scope = preCompileContext.CreatePrecompileScope(Guid.Empty);
            if (scope == null) yield break;

            // The as-cast to ISignature6 is needed for the base and interface ID properties; any
            // other signature type ends the search.
            var sigPou = scope.FindSignatureGlobal(name) as ISignature6;
            if (sigPou == null) yield break;

            // The base signature ID comes first, followed by each interface ID.
            var intIds = new LList<int>();
            intIds.Add(sigPou.PrecompileBaseSignatureId);
            intIds.AddRange(sigPou.PrecompileInterfaceSignatureIds);

            foreach (int intId in intIds)
            {
                // Negative IDs are skipped, so, for example, a base ID of -1 contributes no names.
                if (intId < 0) continue;

                // Looking up a signature by precompile ID needs the ILanguageModelManager22 view
                // of the manager.
                var sigAct = (APEnvironment.LanguageModelMgr as ILanguageModelManager22).GetSignatureForPrecompileID(intId);
                if (sigAct == null) continue;

                // The sub-signatures are read from the context that owns this signature, which may
                // differ from the selection's context.
                var preccont = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sigAct);

                foreach (var sig in preccont.GetSubSignatures(sigAct.ObjectGuid))
                {
                    // Only sub-signatures of POU type fbaction are yielded, under their original
                    // spelling.
                    if (sig != null && sig.POUType == Operator.fbaction)
                    {
                        yield return sig.OrgName;
                    }
                }
            }
        }

		/////////////////////////////////////////////////////////////////////
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// A factory that implements IImplementationObjectFactory2 is listed only if
			// IsAvailable is true; other factories are always listed.
			ImplObjectFactoryEntry[] entries = APEnvironment.CreateImplementationObjectFactories()
				.Where(f => !(f is ImplementationObject.IImplementationObjectFactory2) || ((ImplementationObject.IImplementationObjectFactory2)f).IsAvailable)
				.Select(f => new ImplObjectFactoryEntry(f)).ToArray();

			_languageComboBox.Items.Clear();
			_languageComboBox.Items.AddRange(entries);

			// This must run after the items are added, because SelectLanguage does nothing on an
			// empty combo box.
			SelectLanguage(OptionsHelper.Language);

            // ToLList runs the iterator to the end, so the DataSource gets a finished list.
            var actionList = GetActionsForBaseSignaturesOfCurrentSelection().ToLList();
            _cbName.DataSource = actionList;
		}

		/////////////////////////////////////////////////////////////////////
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ActionWizardPage));
			this._nameLabel = new Label();
			this._languageComboBox = new ComboBox();
			this._languageLabel = new Label();
			this._cbName = new ComboBox();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _languageComboBox
			// 
			this._languageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._languageComboBox, "_languageComboBox");
			this._languageComboBox.Name = "_languageComboBox";
			this._languageComboBox.Sorted = true;
			// 
			// _languageLabel
			// 
			resources.ApplyResources(this._languageLabel, "_languageLabel");
			this._languageLabel.Name = "_languageLabel";
			// 
			// _cbName
			// 
			this._cbName.FormattingEnabled = true;
			resources.ApplyResources(this._cbName, "_cbName");
			this._cbName.Name = "_cbName";
			// 
			// ActionWizardPage
			// 
			this.Controls.Add(this._cbName);
			this.Controls.Add(this._languageComboBox);
			this.Controls.Add(this._languageLabel);
			this.Controls.Add(this._nameLabel);
			resources.ApplyResources(this, "$this");
			this.Name = "ActionWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();
		}


		#region IValidateableControl Members
		/////////////////////////////////////////////////////////////////////
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// The name is trimmed before the identifier check, so leading and trailing spaces do
			// not cause a rejection.
			if (!ActionObject.CheckIdentifier(_cbName.Text.Trim()))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
				failedControl = _cbName;
				return false;
			}
			// Because the name is checked first, a page with both problems reports the name error.
			if (_languageComboBox.SelectedItem == null)
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoLanguageSelected");
				failedControl = _languageComboBox;
				return false;
			}

			// store
			OptionsHelper.Language =  _languageComboBox.SelectedItem != null ? ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).TypeGuidString : string.Empty;

			return true;
		}

		#endregion

		/////////////////////////////////////////////////////////////////////
		internal void SelectLanguage(string stLanguage)
		{
			// An empty list leaves the selection unchanged.
			if (_languageComboBox.Items.Count > 0)
			{
				// A stored Guid that matches no item, or an empty string, gives -1. The first item
				// is then chosen, which is alphabetically first by factory name because the combo
				// box is Sorted.
				int nIndex = ImplObjectFactoryEntry.FindLanguage(_languageComboBox, stLanguage);
				if (nIndex < 0) // none found?
				{
					nIndex = 0; // default
				}
				_languageComboBox.SelectedIndex = nIndex;
			}
		}
	}
}
