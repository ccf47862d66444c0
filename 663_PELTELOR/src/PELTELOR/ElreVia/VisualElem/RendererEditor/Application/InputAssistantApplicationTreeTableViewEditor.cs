/*
 * Edits an application reference held in a NameGuidObject, using a single-line IEC text editor
 * beside a '...' button that opens the application input assistant. BeginEdit builds a panel with
 * the text editor as its first child and the button as its second. It stores the original value in
 * the panel's Tag and the panel in the button's Tag, and the other members find the text editor
 * through these links. AcceptEdit resolves the typed name to an application object and writes the
 * name and guid into the original object. PerformButtonClick fills both directly from the
 * assistant's name|guid answer.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal class InputAssistantApplicationTreeTableViewEditor : IPropertyViewEditor3, IInputAssistantTarget
  {

    #region fields 

    private Guid _gdObject;
    private int _nProjectHandle;

    #endregion

    #region constructor

    internal InputAssistantApplicationTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
    {
      this._nProjectHandle = nProjectHandle;
      this._gdObject = objectGuid;
    }

    #endregion

    #region IPropertyViewEditor Members

    public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      if (null == nodeDescription)
      { throw new ArgumentNullException("nodeDescription"); }

      object value = nodeDescription.Value;
      Panel panel = new Panel();
      panel.Bounds = nodeDescription.Bounds;
      panel.GotFocus += new EventHandler(this.OnPanelGotFocus);

      Button button = new Button();
      button.FlatStyle = FlatStyle.Standard;
      // The button is 24 pixels wide and sits flush right: a 200-pixel-wide panel puts it at X=176
      // and leaves the text editor 176 pixels.
      button.Text = "..."; button.Size = new Size(24, panel.Bounds.Height);
      button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
      button.Font = nodeDescription.Font;
      button.Click += new EventHandler(this.OnButtonClick);


      ISingleLineIECTextEditor editor = APEnvironment.CreateSingleLineIECTextEditor();
      // Completion offers expression categories scoped to this project and the edited object.
      editor.InputAssistantCategories = 
        CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
      editor.BackColor = nodeDescription.BackColor;
      editor.Bounds = new System.Drawing.Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
      editor.Font = nodeDescription.Font;
      editor.ForeColor = nodeDescription.ForeColor;
      editor.Text = string.Empty;

      // A zero character means the edit was opened without a keystroke, so the current value is
      // shown. Otherwise the typed character replaces it.
      if (0 == cImmediate)
      {
        if (null != value)
        {
          editor.Text = value.ToString();
        }
      }
      else
      {
        editor.Text = cImmediate.ToString();
      }

      editor.SetIntelliSenseItemsCallback(this.EditorIntelliSenseItemsCallback);

      // Matches the text choice above: the whole existing value is selected so it can be
      // overwritten, or the caret is placed right after the typed character.
      if (0 == cImmediate)
      {
        editor.SelectAll();
      }
      else
      {
        editor.Select(1, 0);
      }

      // AcceptEdit and PerformButtonClick write into this value only when it is a NameGuidObject.
      // Otherwise AcceptEdit returns null and PerformButtonClick does nothing.
      panel.Tag = value;
      // Store panel in the '...'-Button, in order to get editor in OnButtonClickMethod.
      button.Tag = panel;

      // Added first, so the text editor's control is Controls[0], the index that AcceptEdit,
      // SetPositionOffset, GetPositionOffset and OnPanelGotFocus read.
      panel.Controls.Add(editor.Control);
      panel.Controls.Add(button);

      return panel;
    }

    public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
    {
      // The application is stored in the tag.
      NameGuidObject cxDataSource = control.Tag as NameGuidObject;
      ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;
      // Both branches change the original NameGuidObject in place and return it.
      if (null != cxDataSource && null != editor)
      {
        // Clearing the text clears both the name and the guid.
        if (string.IsNullOrEmpty(editor.Text))
        {
          cxDataSource.Guid = System.Guid.Empty;
          cxDataSource.Name = string.Empty;
          return cxDataSource;
        }
        else 
        {
          string stName = editor.Text;

          List<Type> typesToExclude = new List<Type>();
          typesToExclude.Add(typeof(IDeviceObject));
          typesToExclude.Add(typeof(IApplicationObject));

          // Looks up an application object by the typed name, passing device and application types
          // as the exclusion list.
          IMetaObjectStub mosBase = APEnvironment.ObjectMgrUtilities.FindObject(_nProjectHandle, typeof(IApplicationObject), stName, typesToExclude);
          
          // An unknown name gets an empty guid while the typed name is still stored, which
          // ApplicationRenderer then shows with the problem icon or error text.
          if (null == mosBase)
          {
            cxDataSource.Guid = System.Guid.Empty;
          }
          else 
          {
            cxDataSource.Guid = mosBase.ObjectGuid;
            IMetaObjectStub mosMy = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, this._gdObject);
            if (APEnvironment.ObjectMgrUtilities.HasParent(mosMy, mosBase))
            {
              cxDataSource.Name = string.Empty;
            }
          }
          cxDataSource.Name = stName;
          return cxDataSource;
        }
      }
      return null;
    }

    public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
    {
      return false;
    }

    public void SetPositionOffset(long lPositionOffset, Control control)
    {
      ISingleLineIECTextEditor edit = control.Controls[0] as ISingleLineIECTextEditor;

      int nStart = 0;
      int nLength = 0;
      // The long packs a selection start and length. GetPositionOffset builds it again with
      // CombinePosition from the editor's current selection, and with no editor it yields start 0
      // and length 0.
      ControlPositionHelper.SplitPosition(lPositionOffset, out nStart, out nLength);

      if (null != edit)
      {
        edit.Select(nStart, nLength);
      }
    }

    public long GetPositionOffset(Control control)
    {
      ISingleLineIECTextEditor edit = control.Controls[0] as ISingleLineIECTextEditor;
      int nStart = 0;
      int nLength = 0;

      if (null != edit)
      {
        nStart = edit.SelectionStart;
        nLength = edit.SelectionLength; 
      }
      return ControlPositionHelper.CombinePosition(nStart, nLength);
    }

    #endregion

    #region methods

    /// <summary>
    /// Focus given to the panel is passed on to the embedded text editor.
    /// </summary>
    private void OnPanelGotFocus(System.Object sender, System.EventArgs e)
    {
      ISingleLineIECTextEditor edit = ((Control)sender).Controls[0] as ISingleLineIECTextEditor;
      if (null != edit)
      {
        edit.Control.Focus();
      }
    }

    /// <summary>
    /// The clicked button serves as both the dialog owner and the control, and PerformButtonClick
    /// reaches the panel through the button's Tag.
    /// </summary>
    private void OnButtonClick(System.Object sender, System.EventArgs e)
    {
      // get the editor and popup the input assistant
      this.PerformButtonClick(sender as Control, sender as Control);
    }

    /// <summary>
    /// Delegates completion lookups to the shared helper, using this editor's project and object as
    /// context.
    /// </summary>
    private void EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
    {
      InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts,
        out descriptions, out bIncludeKeywordsIfAppropriate, this._nProjectHandle, this._gdObject,false,null);
    }

    #endregion

    #region IInputAssistantTarget Members

    public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
    {
      get { return null; }
    }

    /// <summary>
    /// Offers the same expression categories as the text editor's completion.
    /// </summary>
    public IInputAssistantCategory[] GetInputAssistantCategories()
    {
      return CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
    }

    public void InputAssistantCompleted(string stText)
    {
    }

    public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
    {
      get { return null; }
    }

    public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
    {
      get { return null; }
    }

    public bool IsEnabled
    {
      get { return true; }
    }

    public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
    {
      get { return null; }
    }

    public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
    {
      get { return null; }
    }

    #endregion

    #region IPropertyViewEditor3 Members

    /// <summary>
    /// Expects the '...' button as control and needs an open primary project. It opens the input
    /// assistant with only the application category, and a null answer leaves the text editor and
    /// the value untouched. Focus returns to the text editor either way, and null is always
    /// returned.
    /// </summary>
    public Control PerformButtonClick(System.Windows.Forms.IWin32Window owner, Control control)
    {
      if (null != control)
      {
        Panel panel = control.Tag as Panel;
        ISingleLineIECTextEditor editor = panel.Controls[0] as ISingleLineIECTextEditor;
        NameGuidObject cxDataSource = panel.Tag as NameGuidObject;
        if (null != editor && null != cxDataSource && null != APEnvironment.Engine.Projects.PrimaryProject)
        {
          IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
          IInputAssistantCategory[] applicationAssistantCategory = new IInputAssistantCategory[] { APEnvironment.CreateApplicationInputAssistantCategory() };
          string stText = inputAssistantService.Invoke(applicationAssistantCategory, null, null, null, null, null, this._nProjectHandle, this._gdObject ,owner);
          if (null != stText)
          {
            string[] astParts = stText.Split('|');

            // Only an answer with exactly one bar is taken: Dev.App|guid splits into two parts,
            // while Dev.App|x|y gives three and changes nothing.
            if (null != astParts && 2 == astParts.Length)
            {
              editor.Text = astParts[0];
              cxDataSource.Name = astParts[0];
              try
              {
                // The guid part comes without braces, so braces are added. If parsing fails, the
                // name is still set and the guid becomes empty.
                cxDataSource.Guid = new Guid("{" + astParts[1] + "}");
              }
              catch
              {
                cxDataSource.Guid = Guid.Empty;
              }
            }
          }
          // Set the focus to the editor.
          editor.Control.Focus();
        }
      }
      return null;
    }

    public bool IsTextEditable(System.Windows.Forms.Control control)
    {
      return true;
    }

    /// <summary>
    /// Reads through the control's Tag as PerformButtonClick does. An empty string is returned when
    /// no text editor is found.
    /// </summary>
    public string ConvertToString(System.Windows.Forms.Control control)
    {
      ISingleLineIECTextEditor textbox = GetEditor(control);
      if (null == textbox)
      { return string.Empty; }
      return textbox.Text;
    }

    public void ConvertFromString(string stText, System.Windows.Forms.Control control)
    {
      ISingleLineIECTextEditor textbox = GetEditor(control);
      if (null != textbox)
      {
        textbox.Text = stText;
      }
    }

    /// <summary>
    /// Resolves the text editor from a control whose Tag is the panel, as set on the '...' button
    /// in BeginEdit. Returns null when the Tag is not a panel or the panel has no children.
    /// </summary>
    private ISingleLineIECTextEditor GetEditor(System.Windows.Forms.Control control)
    {
      ISingleLineIECTextEditor textbox = null;
      Panel panel = null;
      if (null != control)
      {
        panel = control.Tag as Panel;
      }
      if (null != panel && 0 < panel.Controls.Count)
      {
        textbox = panel.Controls[0] as ISingleLineIECTextEditor;
      }
      return textbox;
    }
    #endregion
  }
}
