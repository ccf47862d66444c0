using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    #region Commands for show/hide compound tab pages

    /// <summary>
    /// Abstract base class for commands that show compound tab pages of compound editors.
    /// </summary>
    public abstract class VisualShowCompoundTabPageCommand : IToggleCommand
    {
        #region Properties
        /// <summary>
        /// The compound tab page this command is for. Null if none (i.e. two compound tab pages are selected).
        /// </summary>
        protected abstract CompoundEditorTabPages RelevantTabPage { get; }
        #endregion Properties

        #region ICommand
        public abstract string Description { get; }

        public abstract string Name { get; }

        public abstract Icon SmallIcon { get; }

        public abstract string[] BatchCommand { get; }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public bool RadioCheck
        {
            get { return false; }
        }

        public bool Checked
        {
            get {
                // The page counts as checked only while a compound editor is in front and shows
                // this command's tab page.
                CompoundVisualEditor editor = VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront;
                return editor != null && editor.IsTabPageShown(this.RelevantTabPage);
            }
        }

        public virtual string ToolTipText
        {
            get { return Description; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // The command appears only in regular menus, never in context menus.
            return !bContextMenu && VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public virtual Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public bool Enabled
        {
            get {
                CompoundVisualEditor cve = VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront;

                if (cve == null)
                    return false;

                VisualEditor ve = cve.VisualEditor as VisualEditor;

                if (ve == null)
                    return false;

                // The tab pages cannot be switched while the editor is online.
                return !ve.IsOnline();
            }
        }

        /// <summary>
        /// Acts as a toggle: hides the top panel if this page is shown, otherwise opens the panel
        /// on this page.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // within the dialog it shall not be possible to switch tabs or execute commands -> no batch arguments
            CompoundVisualEditor cve = VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront;
            // Execution relies on Enabled, which is false when no compound editor is in front.
            Debug.Assert(cve != null);

            if (cve.IsTabPageShown(this.RelevantTabPage))
            {
                cve.HideTopPanel();
            }
            else
            {
                cve.ShowTopPanelEditor(this.RelevantTabPage);
            }
        }
        #endregion ICommand

        #region ICommandUI
        public virtual void AddedToUI() { }

        public virtual void RemovedFromUI() { }

        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }
        #endregion ICommandUI
    }

    /// <summary>
    /// Command to show compound tab page for the interface of the object.
    /// </summary>
    [AssociatedOnlineHelpTopic(@"core_visualization.chm::/_visu_cmd_interface_editor.htm")]
    [AssociatedOnlineHelpTopic(@"core_Visualization.chm::/interface_editor_visu.htm")]
    [AssociatedOnlineHelpTopic(@"core.VisualCommands.VisualCommands.chm::/interface_editor_visu.htm")]
    [TypeGuid("{37463FCB-A66A-4C0E-B7D6-409CA3093DE0}")]
    public class VisualShowInterfaceEditorCommand : VisualShowCompoundTabPageCommand
    {
        #region Properties
        public override string Description
        {
            get { return Strings.VisualShowInterface_Description; }
        }

        public override string Name
        {
            get { return Strings.VisualShowInterface_Name; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.ShowInterfaceEditorSmall.ico"); }
        }

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        protected override CompoundEditorTabPages RelevantTabPage
        {
            get { return CompoundEditorTabPages.Interface; }
        }
        #endregion Properties

        #region Fields
        /// <summary>
        /// Command line for the batch command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "showinterface" };
        #endregion Fields
    }

    /// <summary>
    /// Command to show compound tab page for the hotkeys of the object.
    /// </summary>
    [AssociatedOnlineHelpTopic(@"core_visualization.chm::/_visu_cmd_hotkeys_editor.htm")]
    [AssociatedOnlineHelpTopic(@"core_Visualization.chm::/hotkeys_configuration.htm")]
    [AssociatedOnlineHelpTopic(@"core.VisualCommands.VisualCommands.chm::/hotkeys_configuration.htm")]
    [TypeGuid("{5417F0CA-4F99-40ee-976F-F065B5B4E5E3}")]
    public class VisualShowHotkeysEditorCommand : VisualShowCompoundTabPageCommand
    {
        #region Properties
        protected override CompoundEditorTabPages RelevantTabPage
        {
            get { return CompoundEditorTabPages.Hotkeys; }
        }

        public override string Description
        {
            get { return Strings.VisualShowHotkeysEditor_Description; }
        }

        public override string Name
        {
            get { return Strings.VisualShowHotkeysEditor_Name; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.ShowHotkeysEditorSmall.ico"); }
        }

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion Properties

        #region Fields
        /// <summary>
        /// Command line for the batch command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "showhotkeys" };
        #endregion Fields
    }

    /// <summary>
    /// Command to show compound tab page for the element list of the object.
    /// </summary>
    [AssociatedOnlineHelpTopic(@"core_visualization.chm::/_visu_cmd_element_list.htm")]
    [AssociatedOnlineHelpTopic(@"core_Visualization.chm::/element_list.htm")]
    [AssociatedOnlineHelpTopic(@"core.VisualCommands.VisualCommands.chm::/element_list.htm")]
    [TypeGuid("{929E7F56-D41D-4b3b-A6C3-D21507AACE8B}")]
    public class VisualShowElementListEditorCommand : VisualShowCompoundTabPageCommand
    {
        #region Properties
        protected override CompoundEditorTabPages RelevantTabPage
        {
            get { return CompoundEditorTabPages.VisualElemList; }
        }

        public override string Description
        {
            get { return Strings.VisualShowElementListEditor_Description; }
        }

        public override string Name
        {
            get { return Strings.VisualShowElementListEditor_Name; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.ShowVisualElemListSmall.ico"); }
        }

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion Properties

        #region Fields
        /// <summary>
        /// Command line for the batch command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "showelementlist" };
        #endregion Fields
    }
    #endregion Commands for show/hide compound tab pages

    #region Update Language Model for all visualizations in project
    /// <summary>
    /// Command that updates the Language Model for all visualizations in the project.
    /// </summary>
    [TypeGuid("{C48013DA-64FF-4095-847C-CEB603E76EFD}")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class UpdateLmInAllVisualisationsCommand : IStandardCommand, IVisualObjectCommand
    {
        #region Fields
        /// <summary>
        /// ResourceManager for the command strings.
        /// </summary>
        private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

        /// <summary>
        /// Stores the precompiled signatures by their name.
        /// </summary>
        private Hashtable _htSigns = new Hashtable();

        /// <summary>
        /// Command line for the batch command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "mergelanguagemodel" };
        #endregion Fields

        #region IBatchCommand
        /// <summary>
        /// Creates the arguments for this command that can directly be passed to ExecuteBatch.
        /// </summary>
        /// <returns>The array of command arguments.</returns>
        public string[] CreateBatchArguments()
        {
            // Returns the command words themselves rather than an empty array, unlike the other
            // commands in this file.
            return BATCH_COMMAND;
        }
        #endregion IBatchCommand

        #region ICommand
        /// <summary>
        /// Gets the extended description of the Visual Editor command to be displayed as tooltip text.
        /// If necessary this is the Description from the properties.
        /// Do not call it.
        /// </summary>
        public string ToolTipText
        {
            get {
                return _resourceMgr.GetString("UpdateLmInAllVisualisationsToolTip");
            }
        }

        /// <summary>
        /// Determines whether the command should be shown in the ContextMenu. In our case we want it to be only visible in the regular menues.
        /// </summary>
        /// <param name="bContextMenu">Flag if it is used for a context menu.</param>
        public bool IsVisible(bool bContextMenu)
        {
            // Visible only in regular menus and only when the project contains visualizations.
            return (!bContextMenu) &&
                   VisualCommandHelper.ProjectHasVisualizations;
        }

        /// <summary>
        /// Gets the large image.
        /// Not used - returns null.
        /// </summary>
        public Icon LargeIcon            { get { return null; } }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description        { get { return _resourceMgr.GetString("UpdateLmInAllVisualisationsDescription"); } }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name               { get { return _resourceMgr.GetString("UpdateLmInAllVisualisationsName");        } }

        /// <summary>
        /// Determines whether the command is enabled.
        /// At least one meta object stub must be there (i.e. the project has visualizations).
        /// </summary>
        public bool Enabled              { get { return VisualCommandHelper.AllVisualMetaObjectStubs.Length > 0;          } }

        /// <summary>
        /// Excecutes the batch command.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        public void ExecuteBatch(string[] arguments)
        {
            //first collect all signatures - we need only to set the signature once in one visualization
            //maintain a contant table with signatures from lib & project
            foreach (ISignature ms in APEnvironment.LanguageModelMgr.AllPrecompiledSignatures(true, true))
            {
                // Later signatures with the same name overwrite earlier ones, so each name maps to
                // exactly one signature in the table.
                _htSigns[ms.Name] = ms;
            }
            // The table is filled once here and then shared by every Execute call that follows for
            // each visual object.
            VisualCommandHelper.ExecuteForAllVisualObjects(this);
        }

        /// <summary>
        /// Show off toolbar ui.
        /// Not used.
        /// </summary>
        public void AddedToUI() { }

        /// <summary>
        /// Gets the small image.
        /// Not used - returns null.
        /// </summary>
        public Icon SmallIcon { get { return null; } }

        /// <summary>
        /// Hide On toolbar ui.
        /// Not used.
        /// </summary>
        public void RemovedFromUI() { }
       #endregion ICommand

       #region ICommandUI Members
        /// <summary>
        /// Returns the category guid.
        /// </summary>
        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }
        #endregion

       #region IHelpTopic Members
        /// <summary>
        /// Returns the batch command .
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion
       #region IVisualObjectCommand Members
        /// <summary>
        /// Merges every element of the object with its signature from the language model.
        /// </summary>
        /// <param name="obj">The object.</param>
        public void Execute(IVisualObject obj)
        {
            // The flattened element list is used where possible, so nested elements are merged as
            // well.
            foreach (IVisualElem elem in Utilities.GetElementListFlatIfPossible(obj))
            {
                // Elements whose type name is not in the table receive a null signature, because a
                // Hashtable lookup returns null for a missing key.
                elem.MergeWithLanguageModel((ISignature)_htSigns[elem.TypeName]);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the operation uses a callback operation.
        /// </summary>
        public bool LenghtyOperation
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the name of the progress dialog if a lenghty operation will occur.
        /// </summary>
        public string LenghtyOperationTitle
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"Updating_Visualizations"); }
        }

        public bool RefreshLanguageModelOnly
        {
            get { return false; }
        }


        #endregion
   }
    #endregion Update Language Model for all visualizations in project

    #region Trim all texts in visualization

    /// <summary>
    /// Command that trims all texts in the visualization.
    /// </summary>
   [TypeGuid("{21CF650F-3A94-4390-9953-024D662930DA}")]
   [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
   public class TrimVisualElementTextsCommand : IStandardCommand, IVisualObjectCommand
   {
       #region Fields
       /// <summary>
       /// ResourceManager for the command strings.
       /// </summary>
       private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

       /// <summary>
       /// Signature table; not used by this command.
       /// </summary>
       private Hashtable _htSigns = new Hashtable();

       /// <summary>
       /// Delimiters to be trimmed.
       /// </summary>
       public char[] DELIMS = new char[] {'\r','\n','\t',' '};

       /// <summary>
       /// Command line for the batch command.
       /// </summary>
       private static readonly string[] BATCH_COMMAND = new string[] { "visual", "trimvisualelementtexts" };

       /// <summary>
       /// Resource name for the text that needs to be trimmed.
       /// </summary>
       public const string TEXT = @"m_StaticTexts.pstText";

       /// <summary>
       /// Resource name for the tooltip that needs to be trimmed.
       /// </summary>
       public const string TOOLTIP = @"m_StaticTexts.pstToolTip";
       #endregion Fields

       #region IBatchCommand
       /// <summary>
       /// Creates the arguments for this command that can directly be passed to ExecuteBatch.
       /// </summary>
       /// <returns>The array of command arguments.</returns>
       public string[] CreateBatchArguments()
       {
           return BATCH_COMMAND;
       }
       #endregion IBatchCommand

       #region ICommand
       /// <summary>
       /// Gets the extended description of the Visual Editor command to be displayed as tooltip text.
       /// If necessary this is the Description from the properties.
       /// Do not call it.
       /// </summary>
       public string ToolTipText
       {
           get {
               return "Trim visual element texts";
           }
       }

       /// <summary>
       /// Determines whether the command should be shown in the ContextMenu. In our case we want it to be only visible in the regular menues.
       /// </summary>
       /// <param name="bContextMenu">Flag if it is used for a context menu.</param>
       public bool IsVisible(bool bContextMenu)
       {
           return (!bContextMenu) &&
                  VisualCommandHelper.ProjectHasVisualizations;
       }

       /// <summary>
       /// Gets the large image.
       /// Not used - returns null.
       /// </summary>
       public Icon LargeIcon            { get { return null; } }

       /// <summary>
       /// Gets the description.
       /// </summary>
       public string Description        { get { return "Trim visual element texts"; } }

       /// <summary>
       /// Gets the name.
       /// </summary>
       public string Name               { get { return "Trim visual element texts";        } }

       /// <summary>
       /// Determines whether the command is enabled.
       /// At least one meta object stub must be there (i.e. the project has visualizations).
       /// </summary>
       public bool Enabled              { get { return VisualCommandHelper.AllVisualMetaObjectStubs.Length > 0;          } }

       /// <summary>
       /// Excecutes the batch command.
       /// </summary>
       /// <param name="arguments">The arguments.</param>
       public void ExecuteBatch(string[] arguments)
       {
           VisualCommandHelper.ExecuteForAllVisualObjects(this);
       }

       /// <summary>
       /// Show off toolbar ui.
       /// Not used.
       /// </summary>
       public void AddedToUI() { }

       /// <summary>
       /// Gets the small image.
       /// Not used - returns null.
       /// </summary>
       public Icon SmallIcon { get { return null; } }

       /// <summary>
       /// Hide On toolbar ui.
       /// Not used.
       /// </summary>
       public void RemovedFromUI() { }
      #endregion ICommand

      #region ICommandUI Members
       /// <summary>
       /// Returns the category guid.
       /// </summary>
       public Guid Category
       {
           get { return VisualEditorCommandCategory.Guid; }
       }
       #endregion

      #region IHelpTopic Members
       /// <summary>
       /// Returns the batch command .
       /// </summary>
       public string[] BatchCommand
       {
           get { return BATCH_COMMAND; }
       }
       #endregion
      #region IVisualObjectCommand Members
       /// <summary>
       /// Trims the text and the tooltip of every element of the object.
       /// </summary>
       /// <param name="obj">The object.</param>
       public void Execute(IVisualObject obj)
       {
           // Elements are taken from the flattened list where possible, so nested elements are
           // trimmed too.
           foreach (IVisualElem elem in Utilities.GetElementListFlatIfPossible(obj))
           {
               // Only non-empty texts are trimmed; the member value is read by resource name and
               // cast to string.
               if(elem.Text != null && elem.Text.Length >0)
               {
                   IVisualElemMember member = elem.GetVisualElemMember(TEXT);
                   // Only the listed whitespace characters are removed, and only from both ends;
                   // inner whitespace is kept.
                   member.Value = ((string)member.Value).Trim(DELIMS);
                   // The element is marked for repaint so the trimmed text is shown.
                   elem.Repaint = true;
               }
               // The tooltip is handled independently of the text, so an element with only a
               // tooltip is still trimmed.
               if (elem.Tooltip != null && elem.Tooltip.Length > 0)
               {
                   IVisualElemMember member = elem.GetVisualElemMember(TOOLTIP);
                   member.Value = ((string)member.Value).Trim(DELIMS);
                   elem.Repaint = true;
               }
           }
       }


       /// <summary>
       /// Gets a value indicating whether the operation uses a callback operation.
       /// </summary>
       public bool LenghtyOperation
       {
           get { return true; }
       }

       /// <summary>
       /// Gets the name of the progress dialog if a lenghty operation will occur.
       /// </summary>
       public string LenghtyOperationTitle
       {
           get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Updating_Visualizations"); }
       }

       public bool RefreshLanguageModelOnly
       {
           get { return false; }
       }


       #endregion
   }
  #endregion Trim all texts in visualization

    #region Frame Selection

    /// <summary>
    /// Shows the frame selection dialogue.
    /// </summary>
    [AssociatedOnlineHelpTopic(@"core_visualization.chm::/_visu_cmd_frame_selection.htm")]
    [AssociatedOnlineHelpTopic(@"core_Visualization.chm::/Frame_selection.htm")]
    [AssociatedOnlineHelpTopic(@"core.VisualCommands.VisualCommands.chm::/Frame_selection.htm")]
    [TypeGuid("{0042D1D1-EF6F-42F2-840D-BAF6BD55545F}")]
    public class ExecuteFrameSelectionCommand : IStandardCommand
    {
        private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

        /// <summary>
        /// Command line for the batch command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "frameselection" };

        #region IBatchCommand Members

        /// <summary>
        /// <see cref="IBatchCommand.CreateBatchArguments"/>
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Gets the extended description of the Visual Editor command to be displayed as tooltip text.
        /// If necessary this is the Description from the properties.
        /// Do not call it.
        /// Tooltip = Description
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FrameSelection_Tooltip");
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // The command is shown only when a visual editor is open within the compound element
            // list.
            return VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList != null;
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string Description
        {
            get { return ToolTipText; }
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FrameSelection_Name");
            }
        }

        public bool Enabled
        {
            get {
                VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
                if(ve == null)
                    return false;
                // The editor itself decides whether frame commands are currently possible.
                return ve.CheckFrameCommandsEnabledState();
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The front compound editor is looked up twice; if there is none, or its editor is not
            // a VisualEditor, nothing happens.
            VisualEditor ve = VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront != null ?
                    VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront.VisualEditor as VisualEditor : null;
            if (ve != null)
                ve.ExecuteFrameSelection(false);

        }

        #endregion ICommand
        #region ICommandUI Members
        /// <summary>
        /// <see cref="ICommandUI.AddedToUI"/>
        /// </summary>
        public void AddedToUI() { }

        public Icon SmallIcon
        {
            get { return null; }
        }


        /// <summary>
        /// <see cref="ICommandUI.RemovedFromUI"/>
        /// </summary>
        public void RemovedFromUI() { }

        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }
        #endregion

        #region IHelpTopic Members

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion
    }
   #endregion Frame Selection

   #region Update Toolbox content

   /// <summary>
   /// Command that updates the toolbox content for the current visualization.
   /// </summary>
   [TypeGuid("{9EF5E7A1-8C81-456E-966D-73DD73379102}")]
   [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
   public class UpdateToolboxContentCommand : IStandardCommand
   {
       #region Fields
       /// <summary>
       /// ResourceManager for the command strings.
       /// </summary>
       private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

       /// <summary>
       /// Command line for the batch command.
       /// </summary>
       private static readonly string[] BATCH_COMMAND = new string[] { "visual", "updatetoolbox" };
       #endregion Fields

       #region IBatchCommand
       /// <summary>
       /// Creates the arguments for this command that can directly be passed to ExecuteBatch.
       /// </summary>
       /// <returns>The array of command arguments.</returns>
       public string[] CreateBatchArguments()
       {
           return new string[0];
       }
       #endregion IBatchCommand

       #region ICommand
       /// <summary>
       /// Gets the extended description of the Visual Editor command to be displayed as tooltip text.
       /// If necessary this is the Description from the properties.
       /// Do not call it.
       /// </summary>
       public string ToolTipText
       {
           get { return Description; }
       }

       /// <summary>
       /// Determines whether the command should be shown in the ContextMenu. In our case we want it to be only visible in the regular menues.
       /// </summary>
       /// <param name="bContextMenu">Flag if it is used for a context menu.</param>
       public bool IsVisible(bool bContextMenu)
       {
           return (!bContextMenu) && VisualCommandHelper.CurrentlyOpenVisualEditor;
       }

       /// <summary>
       /// Gets the large image.
       /// Not used - returns null.
       /// </summary>
       public Icon LargeIcon { get { return this.SmallIcon; } }

       /// <summary>
       /// Gets the description.
       /// </summary>
       public string Description { get { return _resourceMgr.GetString("UpdateToolbox_Description"); } }

       /// <summary>
       /// Gets the name.
       /// </summary>
       public string Name { get { return _resourceMgr.GetString("UpdateToolbox_Name"); } }

       /// <summary>
       /// Determines whether the command is enabled.
       /// </summary>
       public bool Enabled
       {
           get { return VisualCommandHelper.CurrentlyOpenVisualEditor; }
       }

       /// <summary>
       /// Excecutes the batch command.
       /// </summary>
       /// <param name="arguments">The arguments.</param>
       public void ExecuteBatch(string[] arguments)
       {
           // Falls back to the editor view in front: first a compound editor's inner editor, then
           // a plain visual editor.
           VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompound;

           if (editor == null)
           {
               if (APEnvironment.Engine.Frame.EditorViewInFront is CompoundVisualEditor)
               {
                   editor = (VisualEditor)((CompoundVisualEditor)APEnvironment.Engine.Frame.EditorViewInFront).VisualEditor;
               }
               if (editor == null && APEnvironment.Engine.Frame.EditorViewInFront is VisualEditor)
               {
                   editor = (VisualEditor)APEnvironment.Engine.Frame.EditorViewInFront;
               }
           }

           // When no visual editor can be found, the command does nothing.
           if (editor != null)
           {
               editor.InvalidateToolBox();
           }
       }

       /// <summary>
       /// Show off toolbar ui.
       /// Not used.
       /// </summary>
       public void AddedToUI() { }

       /// <summary>
       /// Gets the small image.
       /// Not used - returns null.
       /// </summary>
       public Icon SmallIcon { get { return null; } }

       /// <summary>
       /// Hide On toolbar ui.
       /// Not used.
       /// </summary>
       public void RemovedFromUI() { }
       #endregion ICommand

       #region ICommandUI Members
       /// <summary>
       /// Returns the category guid.
       /// </summary>
       public Guid Category
       {
           get { return VisualEditorCommandCategory.Guid; }
       }
       #endregion

       #region IHelpTopic Members
       /// <summary>
       /// Returns the batch command .
       /// </summary>
       public string[] BatchCommand
       {
           get { return BATCH_COMMAND; }
       }
       #endregion
   }
  #endregion Update Toolbox content

   #region Update Frame Parameters ('global' command)

   /// <summary>
   /// Command that updates frame parameters of current visualization.
   /// </summary>
   [AssociatedOnlineHelpTopic(@"core_visualization.chm::/_visu_dlg_updating_the_frame_parameters.htm")]
   [AssociatedOnlineHelpTopic(@"core_Visualization.chm::/Update_frame_parameters_in_device.htm")]
   [TypeGuid("{219BB226-08D1-428D-95CE-FC83379C8839}")]
   public class UpdateFrameParametersInCurrentVisualizaton : IStandardCommand
   {
       #region Fields
       /// <summary>
       /// Command line for the batch command.
       /// </summary>
       private static readonly string[] BATCH_COMMAND = new string[] { "visual", "updateframeparameterscurrent" };
       #endregion Fields

       #region IBatchCommand
       /// <summary>
       /// Creates the arguments for this command that can directly be passed to ExecuteBatch.
       /// </summary>
       /// <returns>The array of command arguments.</returns>
       public string[] CreateBatchArguments()
       {
           return new string[0];
       }
       #endregion IBatchCommand

       #region ICommand
       /// <summary>
       /// Do not call it.
       /// Shows off toolbar UI.
       /// </summary>
       public void AddedToUI()
       {
       }

       /// <summary>
       /// Do not call it.
       /// Hides on toolbar UI.
       /// </summary>
       public void RemovedFromUI()
       {
       }

       /// <summary>
       /// Gets the category guid.
       /// </summary>
       public Guid Category
       {
           get { return VisualEditorCommandCategory.Guid; }
       }

       /// <summary>
       /// Gets the name of the command for the ui.
       /// </summary>
       public string Name
       {
           get
           {
               // The name includes the full dotted name of the active object, or a "none" text
               // when no compound editor is active.
               CompoundVisualEditor editor = VisualCommandHelper.CurrentOpenCompoundVisualEditorActive;
               string text;
               if (editor == null)
               {
                   text = Strings.None;
               }
               else
               {
                   text = APEnvironment.ObjectMgr.GetDottedFullName(editor.ProjectHandle, editor.ObjectGuid);
               }
               return string.Format(Strings.UpdateFrameParametersCurrent_NamePattern, text);
           }
       }

       /// <summary>
       /// Gets the command description.
       /// </summary>
       public string Description
       {
           get { return Strings.UpdateFrameParametersCurrent_Description; }
       }

       /// <summary>
       /// Gets the current description of the command.
       /// </summary>
       public string ToolTipText
       {
           // The tooltip follows the name, so it also shows the current object.
           get { return this.Name; }
       }

       /// <summary>
       /// Do not call it.
       /// Returns null.
       /// </summary>
       public Icon SmallIcon
       {
           get { return null; }
       }

       /// <summary>
       /// Returns the large image of the command.
       /// </summary>
       public Icon LargeIcon
       {
           get { return this.SmallIcon; }
       }

       /// <summary>
       /// Gets the enabled state of this command.
       /// </summary>
       public bool Enabled
       {
           get { return VisualCommandHelper.CompoundVisualEditorActive; }
       }

       /// <summary>
       /// Determines whether the command is visible independent of its enabled state.
       /// </summary>
       /// <param name="bContextMenu">Flag if it is used for a context menu.</param>
       public bool IsVisible(bool bContextMenu)
       {
           return (!bContextMenu) && APEnvironment.Engine.Projects.PrimaryProject != null && VisualCommandHelper.CompoundVisualEditorActive;
       }

       /// <summary>
       /// Executes the batch command.
       /// </summary>
       /// <param name="arguments">The arguments.</param>
       /// <exception cref="BatchInteractiveException">Thrown if there is no frame.</exception>
       public void ExecuteBatch(string[] arguments)
       {
           // The dialog needs a main frame; without one the command cannot run, for example in a
           // run without a user interface.
           if (APEnvironment.Engine.Frame == null)
           {
               throw new BatchInteractiveException(BATCH_COMMAND);
           }
           try
           {
               // This assumes an active compound editor; Enabled and IsVisible only allow the
               // command in that state.
               UpdateFrameParametersDialog dlg = new UpdateFrameParametersDialog(
                   VisualCommandHelper.CurrentOpenCompoundVisualEditorActive.ProjectHandle,
                   VisualCommandHelper.CurrentOpenCompoundVisualEditorActive.ObjectGuid,
                   true);
               Guid guid = new Guid("{CFDA47B4-32C3-4786-88CD-EAC308A810F3}");
               DialogHelper.RestoreStateWithPosition(dlg, guid);
               bool bUpdateDone = false;

               // The option decides between showing the dialog for confirmation and applying the
               // updates directly without asking.
               if (OptionHelper.UseDialogForFrameParameterUpdate)
               {
                   if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                   {
                       // The dialog state is stored only when the user confirms with OK.
                       DialogHelper.StoreState(dlg, guid);
                       bUpdateDone = true;
                   }
               }
               else
               {
                   dlg.DoUpdates();
                   bUpdateDone = true;
               }

               // The property view is refreshed only when updates were actually applied.
               if (bUpdateDone && VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList != null)
               {
                   VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList.UpdatePropertyView();
               }
           }
           catch (UpdateFrameParametersNothingToDoException)
           {
               APEnvironment.MessageService.Information(Strings.UpdateFrameParameters_NothingToDo, "VisualEditor_UpdateFrameParameters_NothingToDo");
           }
       }
       #endregion ICommand

       #region IHelpTopic Members
       /// <summary>
       /// Returns the batch command .
       /// </summary>
       public string[] BatchCommand
       {
           get { return BATCH_COMMAND; }
       }
       #endregion
   }
   #endregion Update Frame Parameters ('global' command)

   #region Update Frame Parameters in all visualizations

   /// <summary>
   /// Command that updates the frame parameters in visualizations.
   /// </summary>
   [TypeGuid("{071B20A3-CD40-446D-896D-857833E0E46C}")]
   [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
   public class UpdateFrameParametersInAllVisualizations : IStandardCommand
   {
       #region Fields
       /// <summary>
       /// Command line for the batch command.
       /// </summary>
       private static readonly string[] BATCH_COMMAND = new string[] { "visual", "updateframeparametersall" };
       #endregion Fields

       #region IBatchCommand
       /// <summary>
       /// Creates the arguments for this command that can directly be passed to ExecuteBatch.
       /// </summary>
       /// <returns>The array of command arguments.</returns>
       public string[] CreateBatchArguments()
       {
           List<string> args = new List<string>();

           // Without a primary project there is nothing to scan, so argument creation fails with
           // an exception rather than returning an empty list.
           if (APEnvironment.Engine.Projects.PrimaryProject == null)
           {
               throw new ArgumentException("The command can only be executed with a primary project.");
           }

           int i = 0;
           // Placeholder for the pair count, which is only known after all visualizations have
           // been scanned.
           args.Add("0"); //dummy
           foreach (IMetaObjectStub visuStub in Utilities.FindAllVisualizations(APEnvironment.Engine.Projects.PrimaryProject.Handle))
           {
               IVisualObject visuObject = Utilities.GetVisualObjectByMetaObjectStub(visuStub);
               IFlatVisualElementList flatVisuObjList = APEnvironment.CreateFlatVisualElementWrapper();
               // The flattened list lets the check reach every element, not only the top-level
               // ones.
               flatVisuObjList.Initialize(visuObject.VisualElemList);

               foreach (IVisualElem elem in flatVisuObjList)
               {
                   IMetaObjectStub stubCompound;
                   // The helper may append handle and guid arguments to args and advance i; i is
                   // the number of pairs it has added.
                   Utilities.CheckFrameParameterUpdateNecessary(visuObject, elem, args, ref i, out stubCompound);
               }
           }
           // The placeholder is replaced with the final pair count, giving the "count, handle,
           // guid, ..." layout that CommandArguments parses. With no pairs the result is just "0".
           args[0] = (i).ToString();

           return args.ToArray();
       }
       #endregion IBatchCommand

       #region ICommand
       public string[] BatchCommand
       {
           get { return BATCH_COMMAND; }
       }

       /// <summary>
       /// Do not call it.
       /// Shows off toolbar UI.
       /// </summary>
       public void AddedToUI()
       {
       }

       /// <summary>
       /// Do not call it.
       /// Hides on toolbar UI.
       /// </summary>
       public void RemovedFromUI()
       {
       }

       /// <summary>
       /// Gets the category guid.
       /// </summary>
       public Guid Category
       {
           get { return VisualEditorCommandCategory.Guid; }
       }

       /// <summary>
       /// Gets the name of the command for the ui.
       /// </summary>
       public string Name
       {
           get { return Strings.UpdateFrameParametersAll_Name; }
       }

       /// <summary>
       /// Gets the command description.
       /// </summary>
       public string Description
       {
           get { return Strings.UpdateFrameParametersAll_Description; }
       }

       /// <summary>
       /// Gets the current description of the command.
       /// </summary>
       public string ToolTipText
       {
           get { return this.Name; }
       }

       /// <summary>
       /// Do not call it.
       /// Returns null.
       /// </summary>
       public Icon SmallIcon
       {
           get { return null; }
       }

       /// <summary>
       /// Returns the large image of the command.
       /// </summary>
       public Icon LargeIcon
       {
           get { return this.SmallIcon; }
       }

       /// <summary>
       /// Gets the enabled state of this command.
       /// </summary>
       public bool Enabled
       {
           // Always enabled; visibility alone depends on a primary project being open.
           get { return true; }
       }

       /// <summary>
       /// Determines whether the command is visible independent of its enabled state.
       /// </summary>
       /// <param name="bContextMenu">Flag if it is used for a context menu.</param>
       public bool IsVisible(bool bContextMenu)
       {
           return APEnvironment.Engine.Projects.PrimaryProject != null;
       }

       /// <summary>
       /// Executes the batch command.
       /// </summary>
       /// <param name="arguments">The arguments.</param>
       /// <exception cref="BatchTooFewArgumentsException">Thrown if wrong amount of arguments are passed.</exception>
       /// <exception cref="BatchTooManyArgumentsException">Is thrown if too many arguments are passed.</exception>
       /// <exception cref="BatchWrongArgumentTypeException">Thrown if wrong types of arguments are passed.</exception>
       public void ExecuteBatch(string[] arguments)
       {
           if (APEnvironment.Engine.Frame == null)
           {
               throw new BatchInteractiveException(BATCH_COMMAND);
           }

           // Argument validation happens before the dialog is created; malformed batch arguments
           // throw the batch exceptions documented above.
           CommandArguments args = new CommandArguments(arguments);
           try
           {
               UpdateFrameParametersDialog dlg = new UpdateFrameParametersDialog(args.ProjectHandles, args.ObjectGuids, true);
               // This is the same guid as in the current-visualization command, so both commands
               // share one stored dialog position and state.
               Guid guid = new Guid("{CFDA47B4-32C3-4786-88CD-EAC308A810F3}");
               DialogHelper.RestoreStateWithPosition(dlg, guid);

               if (OptionHelper.UseDialogForFrameParameterUpdate)
               {
                   dlg.ShowDialog(APEnvironment.FrameForm);
               }
               else
               {
                   dlg.DoUpdates();
               }

               // Unlike the current-visualization command, the state is stored whatever the dialog
               // result was.
               DialogHelper.StoreState(dlg, guid);
           }
           catch (UpdateFrameParametersNothingToDoException)
           {
           }
       }

      #region Batch argument management class
       /// <summary>
       /// Class for holding the batch commands.
       /// </summary>
       private class CommandArguments
       {
           #region Fields
           /// <summary>
           /// The project handles.
           /// </summary>
           private int[] _projHandles;

           /// <summary>
           /// The corresponding object guids.
           /// </summary>
           private Guid[] _objGuids;
           #endregion Fields
           #region Constructor
           /// <summary>
           /// Initializes a new instance of the <see cref="CommandArguments"/> class.
           /// </summary>
           /// <param name="args">The args.</param>
           /// <exception cref="BatchTooFewArgumentsException">Thrown if wrong amount of arguments are passed.</exception>
           /// <exception cref="BatchTooManyArgumentsException">Is thrown if too many arguments are passed.</exception>
           /// <exception cref="BatchWrongArgumentTypeException">Thrown if wrong types of arguments are passed.</exception>
           public CommandArguments(string[] args)
           {
               // At least the pair count must be present; an empty array is rejected before
               // parsing.
               if (args.Length < 1)
               {
                   throw new BatchTooFewArgumentsException(BATCH_COMMAND, args.Length, 1);
               }

               ushort nrOfHandlesAndGuidPairs;
               try
               {
                   // Any parse failure, including a negative number or a value above 65535, is
                   // reported as a wrong argument type for index 0.
                   nrOfHandlesAndGuidPairs = ushort.Parse(args[0]);
               }
               catch
               {
                   throw new BatchWrongArgumentTypeException(BATCH_COMMAND, 0, "ushort");
               }

               // Layout is the pair count followed by one project handle and one object guid per
               // pair. For example "2" with two pairs needs 2 * 2 + 1 = 5 arguments in all. The
               // count is a ushort, so at most 65535 pairs (131071 arguments) can be expressed,
               // and the product cannot overflow an int.
               int nrOfArgsRequired = (nrOfHandlesAndGuidPairs * 2) + 1;

               // Both too few and too many arguments are rejected, so the argument count must
               // match the pair count exactly.
               if (args.Length < nrOfArgsRequired)
               {
                   throw new BatchTooFewArgumentsException(BATCH_COMMAND, args.Length, nrOfArgsRequired);
               }

               if (args.Length > nrOfArgsRequired)
               {
                   throw new BatchTooManyArgumentsException(BATCH_COMMAND, args.Length, nrOfArgsRequired);
               }

               List<int> tempProjectHandles = new List<int>();
               List<Guid> tempObjectGuids = new List<Guid>();

               for (int i = 0; i < nrOfHandlesAndGuidPairs; i++)
               {
                   bool isProjHandlePart = false;
                   try
                   {
                       // For pair i the handle sits at index 2 * (i + 1) - 1 and the guid at 2 *
                       // (i + 1); for i = 0 that is indices 1 and 2, for i = 1 indices 3 and 4.
                       tempProjectHandles.Add(int.Parse(args[2 * (i + 1) - 1]));
                       // The flag is set only after the handle parsed, so the catch block can tell
                       // which of the two values was malformed.
                       isProjHandlePart = true;
                       tempObjectGuids.Add(new Guid(args[2 * (i + 1)]));
                   }
                   catch
                   {
                       // The reported index points at the failing argument: the handle index when
                       // the int parse failed, the guid index when the Guid constructor failed.
                       throw new BatchWrongArgumentTypeException(
                           BATCH_COMMAND,
                           (2 * (i + 1)) - (!isProjHandlePart ? 1 : 0),
                           isProjHandlePart ? "Guid" : "int");
                   }
               }
               // Both lists are filled in the same loop and any failure throws, so the counts stay
               // equal; this check guards that invariant.
               if (tempProjectHandles.Count != tempObjectGuids.Count)
               {
                   throw new BatchExecutionException(BATCH_COMMAND, @"Internal error");
               }

               this._projHandles = tempProjectHandles.ToArray();
               this._objGuids = tempObjectGuids.ToArray();
           }

           /// <summary>
           /// Gets the number of project handle - object guid tupel.
           /// </summary>
           public int Count
           {
               get
               {
                   // The constructor fills both arrays from lists of equal length, so the lengths
                   // always match here.
                   System.Diagnostics.Debug.Assert(this._projHandles.Length == this._objGuids.Length);
                   return this._projHandles.Length;
               }
           }

           /// <summary>
           /// Gets the project handle.
           /// </summary>
           /// <param name="iIndex">Index of the tuple.</param>
           public int ProjectHandle(int iIndex) { return this._projHandles[iIndex]; }

           /// <summary>
           /// Gets the object guid.
           /// </summary>
           /// <param name="iIndex">Index of the tuple.</param>
           public Guid ObjectGuid(int iIndex) { return this._objGuids[iIndex]; }

           /// <summary>
           /// Gets the corresponding project handles.
           /// </summary>
           public int[] ProjectHandles
           {
               get { return _projHandles; }
           }

           /// <summary>
           /// Gets the corresponding project guids.
           /// </summary>
           public Guid[] ObjectGuids
           {
               get { return _objGuids; }
           }
           #endregion Constructor
       }
       #endregion
       #endregion ICommand
   }
  #endregion Update Frame Parameters in all visualizations
}
