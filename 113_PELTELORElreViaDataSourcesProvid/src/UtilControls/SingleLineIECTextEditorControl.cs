/*
 * Single-line IEC text editor user control. The designer places a placeholder text box and a
 * border text box. InitializeIecTextEditor creates the real editor, puts it in the placeholder's
 * spot, and records the project handle and application GUID that the IntelliSense callback uses
 * for lookups. Until that call, the text, tool tip, IntelliSense and text-changed members do
 * nothing. A companion TextBox subclass reports undo and redo the same way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.DataSourcesProviderSymbolic;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.UtilControls
{
	public partial class SingleLineIECTextEditorControl : UserControl, ISuppressStandardControlHandling {
        #region ISuppressStandardControlHandling Member
        /// <summary>
        /// Returns true only for the EditUndo and EditRedo command GUIDs.
        /// </summary>
        public bool HandleStandardCommandByView(Guid gdStandardCommand) {
            if (gdStandardCommand == Guids.EditUndo || gdStandardCommand == Guids.EditRedo) {
                return true;
            } else {
                return false;
            }
        }
        /// <summary>
        /// Has no effect before the editor exists; a handler passed earlier is not kept for later.
        /// </summary>
        public void AttachTextChangedEventHandler(EventHandler eventHandler) {
            if (_iecTextEditor != null) _iecTextEditor.TextChanged += new EventHandler(eventHandler);
        }
        #endregion ISuppressStandardControlHandling Member
 
		public SingleLineIECTextEditorControl() {
			InitializeComponent();
			EnabledChanged+=new EventHandler(SingleLineIECTextEditorControl_EnabledChanged);
		
		}

		public void SetToolTip(string text) {
			if (_iecTextEditor!=null)
				_iecTextEditor.ToolTip = text;
		}
        /// <summary>
        /// Only the first call has an effect; later calls with another handle, GUID or set of
        /// categories are ignored. The editor takes over the placeholder's text, font and colors.
        /// </summary>
        public void InitializeIecTextEditor(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories) {
			if (_iecTextEditor==null) {
				_iecTextEditor = APEnvironment.CreateSingleLineIECTextEditor();
				_iecTextEditor.AcceptsTab = false;
				_iecTextEditor.SupppressStandardControlHandling = this;
				_inputAssistantCategories = inputAssistantCategories;
				_iecTextEditor.InputAssistantCategories = _inputAssistantCategories;
				_iecTextEditor.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(IntelliSenseItemsCallback));
				// The editor is inset 2 pixels on each side, so the border box, which gets the
				// placeholder's bounds, shows as a frame. A placeholder at (10, 20) sized 100 x 24
				// gives an editor at (12, 22) sized 96 x 20.
				Rectangle r = new Rectangle(_tbIecTextEditorPlaceholder.Bounds.X+2,_tbIecTextEditorPlaceholder.Bounds.Y+2, _tbIecTextEditorPlaceholder.Bounds.Width-4, _tbIecTextEditorPlaceholder.Bounds.Height-4);
				_iecTextEditor.Bounds = r;
				_iecTextEditor.Control.Anchor = _tbIecTextEditorPlaceholder.Anchor;
				_iecTextEditor.Text = _tbIecTextEditorPlaceholder.Text;
				_iecTextEditor.Font = _tbIecTextEditorPlaceholder.Font;
				_iecTextEditor.ForeColor = _tbIecTextEditorPlaceholder.ForeColor;
				_iecTextEditor.BackColor = _tbIecTextEditorPlaceholder.BackColor;
				_iecTextEditor.Control.TabIndex = 0;
				// The editor must be added before the placeholder is removed, because after
				// removal the placeholder's Parent no longer reaches the container.
				_tbIecTextEditorPlaceholder.Parent.Controls.Add(_iecTextEditor.Control);
				_tbIecTextEditorPlaceholder.Parent.Controls.Remove(_tbIecTextEditorPlaceholder);
				_iecTextEditor.Control.BringToFront();
				_tbBorder.Bounds = _tbIecTextEditorPlaceholder.Bounds;
				_tbBorder.Anchor = _tbIecTextEditorPlaceholder.Anchor;

				_iProjectHandle = iProjectHandle;
        		_applObjectGuid = applObjectGuid;
			}
		}
		/// <summary>
		/// Enabling restores the categories saved at initialization. Disabling clears both the
		/// categories and the callback; the null is cast to pick the IntelliSenseItemsCallback3
		/// overload.
		/// </summary>
		public void EnableIntelliSense(bool ena) {
			if (_iecTextEditor!=null) {
				if (ena) {
					_iecTextEditor.InputAssistantCategories=_inputAssistantCategories;
					_iecTextEditor.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(IntelliSenseItemsCallback));
				} else {
					_iecTextEditor.InputAssistantCategories=null;
					_iecTextEditor.SetIntelliSenseItemsCallback((IntelliSenseItemsCallback3)null);
				}
			}
		}
		/// <summary>
		/// Returns empty text before initialization. A value set before then is dropped, null is
		/// stored as empty text, and any exception from the editor is swallowed.
		/// </summary>
		public override string Text {
			get {
				string ret = string.Empty;
				if (_iecTextEditor!=null) {
						return _iecTextEditor.Text;
				}
				return ret;
			}
			set {
				try{
					if (_iecTextEditor!=null) {
						if (value==null)
							_iecTextEditor.Text = string.Empty;
						else
							_iecTextEditor.Text = value;
					}
				}catch{}
				
			}
        }
		private ISingleLineIECTextEditor12 _iecTextEditor;
		private int _iProjectHandle;
        private Guid _applObjectGuid;
        private IInputAssistantCategory[] _inputAssistantCategories;
		/// <summary>
		/// Asks a new builder for items at the access path, using the editor's current categories
		/// and the saved handle and GUID. It keeps only the selectable items and returns their
		/// icons, names and comments as parallel arrays of equal length; a null comment becomes
		/// empty text. Keywords are never requested.
		/// </summary>
		private void IntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) {
			bIncludeKeywordsIfAppropriate = false;
			IIntelliSenseBuilder isb = APEnvironment.CreateIntelliSenseBuilder();
			isb.Categories = _iecTextEditor.InputAssistantCategories;
            IList<IInputAssistantItem> items = GetSelectable(isb.GetItems(stAccessPath, _iProjectHandle, _applObjectGuid));
			int length = items.Count;
			icons = new Icon[length];
			texts = new string[length];
			descriptions = new string[length];
			for (int i=0; i!=length; i++) {
                IInputAssistantItem2 item = items[i] as IInputAssistantItem2;
				icons[i]=item.Icon;
				texts[i]=item.Name;
                if (item.Comment == null)
					descriptions[i]=string.Empty;
				else
                    descriptions[i] = item.Comment;
			}
		}
        /// <summary>
        /// Keeps an item that is selectable or has children. A non-selectable item with three
        /// children stays; one with none is dropped.
        /// </summary>
        private static IList<IInputAssistantItem> GetSelectable(IEnumerable<IInputAssistantItem> items) {
            List<IInputAssistantItem> list = new List<IInputAssistantItem>();
            foreach (IInputAssistantItem item in items) {
                if (item.Selectable || item.GetItems().Length!=0)
                    list.Add(item);
            }
            return list;
        }

		/// <summary>
		/// Disabling hides only the editor, leaving the border box visible. Enabling shows the
		/// editor again and sets the border's background to white.
		/// </summary>
		private void SingleLineIECTextEditorControl_EnabledChanged(object sender, EventArgs e) {
			if (this.Enabled) {
				if (_iecTextEditor!=null) 
					_iecTextEditor.Control.Visible = true;

				if (_tbBorder!=null)
					_tbBorder.BackColor = Color.White;
			} else {
				if (_iecTextEditor!=null) 
					_iecTextEditor.Control.Visible = false;
			}
		}
	}


    /// <summary>
    /// A TextBox that reports undo and redo the same way as SingleLineIECTextEditorControl; its
    /// component container starts empty.
    /// </summary>
    public class TextBoxUndoRedoByEditor : TextBox, ISuppressStandardControlHandling
    {
        public TextBoxUndoRedoByEditor() {
            InitializeComponent();
        }

        #region ISuppressStandardControlHandling Member
        public bool HandleStandardCommandByView(Guid gdStandardCommand) {
            if (gdStandardCommand == Guids.EditUndo || gdStandardCommand == Guids.EditRedo) {
                return true;
            } else {
                return false;
            }
        }
        #endregion ISuppressStandardControlHandling Member

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
    }
}
