/*
 * Backs the trace configuration dialog: it edits a private working copy of a trace packet, keeps a
 * tree model of one record node and its variable nodes in step with that copy, and passes
 * selection, enabled states and messages back to the dialog through the model listener. Initialize
 * must run before the other members, because it binds the record and variable settings
 * controllers, builds the tree model and checks whether the owning device supports tracing. After
 * that, edit commands (add, delete, cut, copy, paste) change both the packet's variable list and
 * the tree, and then push the updated model and selection to the view. Clipboard transfer
 * serializes a duplicated variable node with the environment's binary archive. The caller collects
 * the result through SaveChanges, GetModifiedPackage or GetModifiedTrendRecord.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Record;
using PELTELOR.ElreVia.VisualElem.Trace.TableModel;
using PELTELOR.ElreVia.VisualElem.Trace.Variable;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.VisualElem.Trend.Record;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

  /// <summary>
  /// The controller of the trace configuration dialog.
  /// </summary>
  internal sealed class TraceConfigDialogController : ITraceConfigDialogViewListener3
  {
    #region Constants

    /// <summary>
    /// Key passed to the message service together with the export error text, so that message has
    /// its own identity there.
    /// </summary>
    const string MsgKeyTraceExport_Error = "TraceExport_Error";

    /// <summary>
    /// Candidate graph colors for new variables; GetUniqueColor walks this array from the start and
    /// takes the first entry that no variable in the record already uses, so the order here sets
    /// the order in which new variables get their colors.
    /// </summary>
    private static System.Drawing.Color[] s_colorTable = { 
                                              Color.Blue, 
                                              Color.Green,
                                              Color.Brown,
                                              Color.Gray, 
                                              Color.SkyBlue, 
                                              Color.Tomato, 
                                              Color.Yellow,
                                              Color.LawnGreen, 
                                              Color.Cyan, 
                                              Color.Gold, 
                                              Color.Violet, 
                                              Color.Olive,
                                              Color.CadetBlue, 
                                              Color.Fuchsia, 
                                              Color.Orange,
                                              Color.Lime, 
                                              Color.DarkKhaki, 
                                              Color.DeepSkyBlue,
                                              Color.MediumSpringGreen, 
                                              Color.HotPink, 
                                              Color.LightCoral,
                                              Color.Maroon, 
                                              Color.Moccasin, 
                                              Color.Red,
                                              Color.MediumTurquoise, 
                                              Color.LemonChiffon,
                                              Color.SeaShell, 
                                              Color.Firebrick, 
                                              Color.IndianRed,
                                              Color.Snow, 
                                              Color.RosyBrown, 
                                              Color.Khaki,
                                              Color.LightSeaGreen, 
                                              Color.MistyRose, 
                                              Color.SteelBlue,
                                              Color.Salmon, 
                                              Color.MidnightBlue, 
                                              Color.OrangeRed,
                                              Color.LightSalmon, 
                                              Color.MintCream, 
                                              Color.Sienna,
                                              Color.Peru, 
                                              Color.Linen, 
                                              Color.DarkSlateBlue,
                                              Color.Bisque, 
                                              Color.DarkOrchid,
                                              Color.GreenYellow, 
                                              Color.MediumAquamarine,
                                              Color.BurlyWood, 
                                              Color.DarkSeaGreen, 
                                              Color.AntiqueWhite,
                                              Color.MediumSlateBlue, 
                                              Color.DarkOrange,
                                              Color.DarkViolet, 
                                              Color.DarkSalmon, 
                                              Color.NavajoWhite, 
                                              Color.Pink, 
                                              Color.LimeGreen, 
                                              Color.Aquamarine,
                                              Color.DarkSlateGray, 
                                              Color.Purple,
                                              Color.LightGreen, 
                                              Color.SandyBrown,
                                              Color.LightSteelBlue, 
                                              Color.Turquoise,
                                              Color.OldLace, 
                                              Color.DarkGoldenrod, 
                                              Color.PowderBlue, 
                                              Color.MediumOrchid, 
                                              Color.SpringGreen, 
                                              Color.Cornsilk, 
                                              Color.PeachPuff, 
                                              Color.DarkTurquoise, 
                                              Color.PaleGoldenrod, 
                                              Color.SlateBlue, 
                                              Color.Chocolate, 
                                              Color.DarkOliveGreen, 
                                              Color.Beige, 
                                              Color.Coral, 
                                              Color.ForestGreen, 
                                              Color.RoyalBlue, 
                                              Color.YellowGreen, 
                                              Color.Chartreuse, 
                                              Color.PaleGreen,
                                              Color.Goldenrod, 
                                              Color.BlanchedAlmond, 
                                              Color.Honeydew,
                                              Color.SeaGreen, 
                                              Color.AliceBlue, 
                                              Color.MediumSeaGreen,
                                              Color.Teal, 
                                              Color.Aqua, 
                                              Color.DarkGreen, 
                                              Color.SaddleBrown, 
                                              Color.PaleTurquoise, 
                                              Color.LightCyan, 
                                              Color.LightSkyBlue, 
                                              Color.MediumVioletRed,
                                              Color.Crimson, 
                                              Color.SteelBlue,
                                              Color.OliveDrab, 
                                              Color.DodgerBlue, 
                                              Color.SlateGray, 
                                              Color.DeepPink,
                                              Color.CornflowerBlue, 
                                              Color.Navy, 
                                              Color.MediumBlue,
                                              Color.Lavender, 
                                              Color.MediumPurple, 
                                              Color.Plum, 
                                              Color.BlueViolet, 
                                              Color.Indigo, 
                                              Color.Thistle, 
                                              Color.Orchid,
                                              Color.LavenderBlush, 
                                              Color.PaleVioletRed,
                                              Color.Black
                                              };
    #endregion Constants

    #region Fields

    /// <summary>
    /// Reference to the listener and the receiver of the data this controller manages 
    /// </summary>
    ITraceConfigDialogModelListener3 _traceConfigDialogModelListener;

    /// <summary>
    /// Project handle used for every object manager, target settings and style lookup made by this
    /// controller.
    /// </summary>
    int _iProjectHandle;

    /// <summary>
    /// Application object; the owning device is looked up from it and its stub is passed to the
    /// exporter.
    /// </summary>
    Guid _gdApplication;
    /// <summary>
    /// Visualization whose style colors and style are loaded in the constructor.
    /// </summary>
    Guid _gdVisualization;
    /// <summary>
    /// Packet handed in by the caller; in this class it is only read once, by CopyTo in the
    /// constructor.
    /// </summary>
    ITraceMgrPacket _traceMgrPacketOriginal;
    /// <summary>
    /// The packet every edit goes to; SaveChanges and GetModifiedPackage return this same instance.
    /// </summary>
    ITraceMgrPacket _traceMgrPacketWorkingCopy;
    /// <summary>
    /// Tree model built by CreateTableModel, which swaps in a new instance each time it runs (on
    /// Initialize and whenever the record settings report a copied configuration).
    /// </summary>
    RecordSetTreeTableModel _recordSetTreeTableModel;

    /// <summary>
    /// Either the plain record settings controller or its trend subclass; GetModifiedTrendRecord
    /// tests which one it is.
    /// </summary>
    RecordSettingsControlController _recordSettingsControlController;
    VariableSettingsControlController _variableSettingsControlController;
    /// <summary>
    /// Whether the dialog is modal; it only affects which help page GetOnlineHelpUrl returns for
    /// trend charts.
    /// </summary>
    bool _bModal;
    /// <summary>
    /// Style colors of the visualization, handed to each VariableNode created here and attached
    /// again to nodes read from the clipboard.
    /// </summary>
    ICollection<IVisualizationStyleEntry> _styleColors;
    IVisualizationStyle _visualizationStyle;
    /// <summary>
    /// Editor hosting the dialog; it stays null until SetOwningEditor is called, and
    /// RetrieveModifiableObjectOfOwningEditor does nothing while it is null.
    /// </summary>
    IEditor _owningEditor;
    /// <summary>
    /// Node last reported through TraceNodeSelected; every edit command starts from it and does
    /// nothing while it is null.
    /// </summary>
    ITraceNode _currSelection;

    /// <summary>
    /// Number of selected nodes; the edit commands are enabled only when it is exactly 1.
    /// </summary>
    int _iSelectedNodesCount = 0;
    /// <summary>
    /// Kind of consumer of the packet; it is passed to the tree model and selects the help page
    /// family.
    /// </summary>
    ETraceMgrPacketConsumer _eConsumer;

    #endregion Fields


    #region Constructor

    /// <summary>
    /// Create a new controller of the trace configuration dialog.
    /// </summary>
    internal TraceConfigDialogController(
        ITraceConfigDialogModelListener3 traceConfigDialogModelListener,
        int iProjectHandle,
        Guid gdApplication,
        Guid gdVisualization,
        ITraceMgrPacket traceMgrPacketOriginal,
        ETraceMgrPacketConsumer eConsumer)
    {
      // The listener receives every view update made by this controller, so it has to be set
      // before anything else here runs.
      _traceConfigDialogModelListener = traceConfigDialogModelListener;

      _iProjectHandle = iProjectHandle;
      _gdApplication  = gdApplication;
      _gdVisualization = gdVisualization;
      _traceMgrPacketOriginal = traceMgrPacketOriginal;
      _eConsumer = eConsumer;

      // Copying into a new packet keeps the caller's packet as it was while the dialog edits; the
      // variables are copied into new variable objects (see CopyTo).
      _traceMgrPacketWorkingCopy = TraceMgrPacket.CreateInstance();
      CopyTo(_traceMgrPacketOriginal, _traceMgrPacketWorkingCopy);

      // Both style lookups fill this hint; it is overwritten by the second call and not used
      // afterwards.
      String generationHint;
      _styleColors = Utils.GetStyleColors(iProjectHandle, gdVisualization, out generationHint);
      _visualizationStyle = Utils.GetVisualizationStyle(iProjectHandle, gdVisualization, out generationHint);
    }

    #endregion


    #region ITraceConfigDialogListener Members

    /// <summary>
    /// Must be called once before the edit commands, SetOwningEditor and the help lookup, because
    /// they use the controllers and the model set up here. It ends by enabling the dialog only when
    /// the owning device's target settings report trace support.
    /// </summary>
    public void Initialize(
        IRecordSettingsControlViewListener recordSettingsControlViewListener, 
        IVariableSettingsControlViewListener variableSettingsControlViewListener, 
        bool bModal)
    {
      // A trend controller is a RecordSettingsControlController too; calling Initialize through
      // the trend type binds to whatever Initialize the trend class declares.
      if (recordSettingsControlViewListener is TrendRecordSettingsControlController)
      {
          _recordSettingsControlController = recordSettingsControlViewListener as TrendRecordSettingsControlController;
          (_recordSettingsControlController as TrendRecordSettingsControlController).Initialize(_traceMgrPacketWorkingCopy);
      }
      else
      {
          _recordSettingsControlController = recordSettingsControlViewListener as RecordSettingsControlController;
          _recordSettingsControlController.Initialize(_traceMgrPacketWorkingCopy);
      }
      // Debug.Assert checks only in debug builds; in release builds nothing checks the listener
      // type here.
      Debug.Assert(_recordSettingsControlController != null, "TraceConfigDialogController: Initialize needs RecordSettingsControlController instance");

      _variableSettingsControlController = variableSettingsControlViewListener as VariableSettingsControlController;
      Debug.Assert(_variableSettingsControlController != null, "TraceConfigDialogController: Initialize needs VariableSettingsControlController instance");
      
      _bModal = bModal;

      // Until a variable is selected, the variable settings controller works on the packet's
      // appearance; TraceNodeSelected later passes it a VariableNode instead.
      _variableSettingsControlController.Initialize(_traceMgrPacketWorkingCopy.Appearance);
      // When the record settings copy a configuration into the working packet, the tree is rebuilt
      // from it so that the shown variables match the packet.
      _recordSettingsControlController.ConfigurationCopied += new EventHandler(OnTraceConfigCopied);

      // Builds the tree and selects the record node, which enables Add Variable and Export through
      // TraceNodeSelected.
      CreateTableModel();

      // check if device can support the trace manager
      IMetaObjectStub devideObject = null;
      // FindOwningObject throws InvalidObjectGuidException when the application cannot be found;
      // the dialog is then disabled and the trace check below is skipped.
      try
      {
          devideObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(_iProjectHandle, _gdApplication, typeof(IDeviceObject));
      }
      catch (InvalidObjectGuidException)
      {
          _traceConfigDialogModelListener.ShowErrorMessage(Strings.InvalidApplicationConfigured_Error);
          _traceConfigDialogModelListener.SetDialogUsable(false);
          return;
      }
      // Stays false when no owning device is found, so a missing device is treated the same way as
      // a device without trace support.
      bool devideHasTrace = false;
      if (devideObject != null)
      {
          IDeviceObject target = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, devideObject.ObjectGuid).Object as IDeviceObject;
          IDeviceObject5 target5 = target as IDeviceObject5;

          // When the device implements IDeviceObject5, its non-simulation identification selects
          // the target settings; otherwise the plain identification does.
          ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(target5 != null ? target5.DeviceIdentificationNoSimulation : target.DeviceIdentification);
          devideHasTrace = LocalTargetSettings.TraceManager.GetBoolValue(targetSettings);
      }
      if (!devideHasTrace)
      { 
          _traceConfigDialogModelListener.ShowErrorMessage(Strings.DeviceNoTraceComponent);
      }
      // The dialog stays usable exactly when the device reports the trace manager setting as true;
      // the error message above is shown only in the false case.
      _traceConfigDialogModelListener.SetDialogUsable(devideHasTrace);
    }

    /// <summary>
    /// Returns the edited working copy.
    /// </summary>
    public ITraceMgrPacket SaveChanges()
    {
        // The same instance is returned on every call, so edits made afterwards are seen through
        // the reference already handed out.
        return _traceMgrPacketWorkingCopy;
    }

    /// <summary>
    /// A selection reported by the view carries no edit action; only AddVariable passes
    /// EditAction.AddVariable.
    /// </summary>
    public void TraceNodeSelected(ITraceNode selectedNode, int iSelectedNodesCount)
    {
        TraceNodeSelected(selectedNode, iSelectedNodesCount, EditAction.None);
    }

    /// <summary>
    /// Inserts either a new variable (null argument) or a duplicate of a pasted node into the
    /// selected record. When a variable is selected, the new one goes into that variable's record
    /// at the selected variable's index; when the record itself is selected, -1 is passed as the
    /// index. The variable is added to the packet and to the tree, the view gets the model again,
    /// and the new node becomes the selection.
    /// </summary>
    public void AddVariable(VariableNode copiedVariableNode)
    {
      // Asks the hosting editor for a modifiable object before the packet is changed.
      RetrieveModifiableObjectOfOwningEditor();

      // Without a selection there is no target record, so nothing is added.
      if (null != _currSelection)
      {
        int iInsertIndex = -1;
        
        RecordNode targetRecordNode = null;
        // add variable
        if (_currSelection.IsRecord())
        {
          // selection is record
          targetRecordNode = _currSelection as RecordNode;
        }
        else
        {
          // selection is variable, so insert inside the corresponding record node at the position of the selected node
          iInsertIndex = _currSelection.Parent.GetIndex(_currSelection);
          // The index was taken from the same parent, so position and record always belong
          // together.
          targetRecordNode = _currSelection.Parent as RecordNode;  
        }

        VariableNode newVariableNode = null;
        ITraceMgrVariable variable = null;
        if (copiedVariableNode == null)
        {
          // create a new variable object
          variable = new TraceMgrVariable();
          // Example: if the record already holds variables colored Blue and Green, both calls
          // below return Brown, the third table entry.
          int iColorArgb = (GetUniqueColor(targetRecordNode)).ToArgb();
          INamedStyleColor styleColor = _variableSettingsControlController.DeriveNamedStyleColor(null, iColorArgb);
          variable.GraphColor = GetUniqueColor(targetRecordNode).ToArgb();
          ((TraceMgrVariable)variable).GraphStyleColor = styleColor;

          // create a new variable node
          newVariableNode = new VariableNode(variable, targetRecordNode, _recordSetTreeTableModel, _styleColors, _visualizationStyle);
        }
        else
        {
          // We work on a copy of the object. The caller has to clone every time.
          newVariableNode = copiedVariableNode.Duplicate(true) as VariableNode;
          // The duplicate is moved under the target record; Duplicate(true) leaves the pasted node
          // itself free to be pasted again.
          newVariableNode.Parent = targetRecordNode;
          variable = newVariableNode.Variable;
        }

        // The packet and the tree must hold the same variables; DeleteVariable later removes from
        // both.
        _traceMgrPacketWorkingCopy.AddVariable(variable);
        _variableSettingsControlController.Initialize(newVariableNode);

        _recordSetTreeTableModel.AddVariableNode(targetRecordNode, newVariableNode, iInsertIndex);
        // The view gets the model again with the new node marked as the one to select.
        _traceConfigDialogModelListener.SetTableModel(_recordSetTreeTableModel, newVariableNode);

        // A count of 1 enables Add and Delete for the new variable and loads it into the variable
        // settings.
        TraceNodeSelected(newVariableNode, 1, EditAction.AddVariable);
      }
    }

    /// <summary>
    /// Removes the selected variable from both the packet and the tree; a selected record is never
    /// deleted. The next selection is picked before removal, while the indices still refer to the
    /// old list. Example with three variables: deleting index 0 selects index 1, deleting index 2
    /// selects index 1, and deleting the only variable of a record selects the record.
    /// </summary>
    public void DeleteVariable()
    {
      RetrieveModifiableObjectOfOwningEditor();

      if (null != _currSelection)
      {
        if (!_currSelection.IsRecord())
        {
          // _currSelection itself is not changed here; it changes only on the next call of
          // TraceNodeSelected.
          ITraceNode selectThisTreeNodeAfterDeletion = null;
          RecordNode selectedRecordNode = _currSelection.Parent as RecordNode;
          if (null != selectedRecordNode)
          {
            int iSelectedNodeIndex = selectedRecordNode.GetIndex(_currSelection);
            int iMaxIndex = selectedRecordNode.ChildCount;
            // iMaxIndex - 1 is the last index, so this branch applies to every position except the
            // last.
            if (iSelectedNodeIndex < (iMaxIndex - 1))
            {
              // if deleted node is not the last one, select the one after the deleted node ...
              selectThisTreeNodeAfterDeletion = (ITraceNode)selectedRecordNode.GetChild(iSelectedNodeIndex + 1);
            }
            else if (0 < iSelectedNodeIndex)
            {
              // ... or the node before the deleted one, if any, ...
              selectThisTreeNodeAfterDeletion = (ITraceNode)selectedRecordNode.GetChild(iSelectedNodeIndex - 1);
            }
            else
            {
              // ... or the record node
              selectThisTreeNodeAfterDeletion = selectedRecordNode;
            }
          }

          // The branch above already ruled out a record, so the selection is expected to be a
          // VariableNode holding the packet variable.
          VariableNode selectedVariableNode = _currSelection as VariableNode;
          // remove variable from packet via its variable object
          _traceMgrPacketWorkingCopy.RemoveVariable(selectedVariableNode.Variable);
          // remove node from model
          _recordSetTreeTableModel.RemoveNode(_currSelection);

          // select another node
          _traceConfigDialogModelListener.SetTableModel(_recordSetTreeTableModel, selectThisTreeNodeAfterDeletion);
        }
      }
    }

    /// <summary>
    /// Offers the last export path as a suggestion when it is a usable path, asks the dialog for a
    /// file name (a null or empty answer cancels), and writes the working packet with the exporter.
    /// A false result and an exception both end in one error message, with the exception text
    /// appended when there is one.
    /// </summary>
    public void ExportTraceConfiguration()
    {
      string suggestedFileName = TraceConfigExporter.LastTraceExportFilePath;

      if (!IsSyntacticallyValidPath(suggestedFileName))
        suggestedFileName = null;

      string filename = _traceConfigDialogModelListener.GetFilenameToExport(suggestedFileName);

      if (!String.IsNullOrEmpty(filename))
      {
        bool bExported = true;
        string message = null;

        // The application's stub is passed so the exporter can create the type file for that
        // application.
        IMetaObjectStub currentApplicationStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle,_gdApplication);

        try
        {
          TraceConfigExporter exporter = new TraceConfigExporter();

          // export settings and create type file
          bExported = exporter.Export(_traceMgrPacketWorkingCopy, filename, currentApplicationStub);

          // The remembered path is updated whenever Export returns without throwing, even if it
          // returned false.
          TraceConfigExporter.LastTraceExportFilePath = filename;
        }
        catch (Exception ex)
        {
          bExported = false;
          message = ex.Message;
        }

        if (!bExported)
        {
          // Example: an exception message "access denied" gives the error text followed by ":
          // access denied".
          String stResult = Strings.TraceExport_Error;
          if (!String.IsNullOrEmpty(message))
            stResult += ": " + message;
          
          APEnvironment.MessageService.Error(stResult, MsgKeyTraceExport_Error);
        }
      }
    } // ExportTraceConfiguration

    /// <summary>
    /// Pushes the five context menu states computed by CheckEnablePopupMenuEntries; the Paste state
    /// reflects the clipboard at the moment of the call.
    /// </summary>
    public void EnablePopupMenuEntries()
    {
      bool bAddVariableEnabled = false;
      bool bCutEnabled = false;
      bool bCopyEnabled = false;
      bool bPasteEnabled = false;
      bool bDeleteVariableEnabled = false;

      CheckEnablePopupMenuEntries(out bAddVariableEnabled, out bCutEnabled, out bCopyEnabled, out bPasteEnabled, out bDeleteVariableEnabled);

      _traceConfigDialogModelListener.SetEnabled(EditorPosition.AddVariable,    bAddVariableEnabled);
      _traceConfigDialogModelListener.SetEnabled(EditorPosition.CutVariable,    bCutEnabled);
      _traceConfigDialogModelListener.SetEnabled(EditorPosition.CopyVariable,   bCopyEnabled);
      _traceConfigDialogModelListener.SetEnabled(EditorPosition.PasteVariable,  bPasteEnabled);
      _traceConfigDialogModelListener.SetEnabled(EditorPosition.DeleteVariable, bDeleteVariableEnabled);
    } // EnablePopupMenuEntries

    /// <summary>
    /// The node goes onto the clipboard before DeleteVariable runs, because deletion changes the
    /// selection and the tree; the delete follows the same path as the Delete command.
    /// </summary>
    public void CutVariable()
    {
      if ((null != _currSelection) && (!_currSelection.IsRecord()))
      {
        VariableNode copyVariableNode = _currSelection as VariableNode;

        CopyToClipboard(new TraceClipboardData(copyVariableNode.Duplicate(false))); 
        
        DeleteVariable();

      } // ((null != _currSelection) && (!_currSelection.IsRecord()))
    } // CutVariable

    /// <summary>
    /// Duplicate(false) puts a copy of the node on the clipboard, not the node that stays in the
    /// tree.
    /// </summary>
    public void CopyVariable()
    {
      if ((null != _currSelection) && (!_currSelection.IsRecord()))
      {
        VariableNode copyVariableNode = _currSelection as VariableNode;

        CopyToClipboard(new TraceClipboardData(copyVariableNode.Duplicate(false)));  
      } // ((null != _currSelection) && (!_currSelection.IsRecord()))
    } // CopyVariable

    /// <summary>
    /// GetFromClipboard already attaches the node to the current record; AddVariable then
    /// duplicates it again before inserting.
    /// </summary>
    public void PasteVariable()
    {
      VariableNode copyVariableNode = GetFromClipboard();
      if ((null != copyVariableNode) && (!copyVariableNode.IsRecord()))
      {
        AddVariable(copyVariableNode);
      }
    } // PasteVariable

    /// <summary>
    /// Applies the same enabling rules as the context menu. Ctrl+X, Ctrl+C and Ctrl+V need the
    /// Control key; Delete works without it; any other key is ignored.
    /// </summary>
    public void TreeTableViewKeyDown(Keys keyCode, bool bControlPressed)
    {
      bool bAddVariableEnabled = false;
      bool bCutEnabled = false;
      bool bCopyEnabled = false;
      bool bPasteEnabled = false;
      bool bDeleteVariableEnabled = false;

      CheckEnablePopupMenuEntries(out bAddVariableEnabled, out bCutEnabled, out bCopyEnabled, out bPasteEnabled, out bDeleteVariableEnabled);

      switch (keyCode)
      {
        case Keys.X:
          {
            if (bControlPressed && bCutEnabled)
              CutVariable();

            break;
          } // case Keys.X

        case Keys.C:
          {
            if (bControlPressed && bCopyEnabled)
              CopyVariable();

            break;
          } // case Keys.C

        case Keys.V:
          {
            if (bControlPressed && bPasteEnabled)
              PasteVariable();

            break;
          } // case Keys.V

        case Keys.Delete:
          {
            if (bDeleteVariableEnabled)
              DeleteVariable();
            
            break;
          } // case Keys.Delete

      } // switch (keyCode)
    
    } // TreeTableViewKeyDown

    /// <summary>
    /// Trend chart consumers get one of two pages depending on whether the dialog is modal; other
    /// consumers get a page that depends on whether a variable or the record is selected, and null
    /// when nothing (or another node type) is selected.
    /// </summary>
    public string GetOnlineHelpUrl()
    {
      String helpUrl = null;

      if (ETraceMgrPacketConsumer.TrendChartElement == _eConsumer)
      {
        if (_bModal)
          helpUrl = "core_visualization.chm::/_visu_dlg_trend_configuration.htm";
        else
          helpUrl = "elrevia.chm::/_fenvavel_obj_trend_recording.htm";
      }
      else
      {
        if (_currSelection is VariableNode)
        {
          helpUrl = "core_Visualization.chm::/visu_trace_configuration_variable_settings.htm";
        }
        else if (_currSelection is RecordNode)
        {
          helpUrl = "core_visualization.chm::/_visu_cmd_configure_trace.htm";
        }
      }

      return helpUrl;
    }

    /// <summary>
    /// Uses both settings controllers without a null check, so Initialize has to run first; the
    /// record node gets the editor too when a model exists.
    /// </summary>
    public void SetOwningEditor(IEditor editor)
    {
      _owningEditor = editor;
      _recordSettingsControlController.SetOwningEditor(editor);
      _variableSettingsControlController.SetOwningEditor(editor);
      if (_recordSetTreeTableModel != null)
      {
        RecordNode recordNode = _recordSetTreeTableModel.RecordNode;
        if (recordNode != null)
          recordNode.SetOwningEditor(editor);
      }
    }

    /// <summary>
    /// Returns the same working packet instance as SaveChanges.
    /// </summary>
    public ITraceMgrPacket GetModifiedPackage()
    {
      return _traceMgrPacketWorkingCopy;
    }

    /// <summary>
    /// The null check lets this run even when Initialize never bound the variable controller.
    /// </summary>
    public void BeforeClose()
    {
      // if focus was on variable table, terminate editing
      if (_variableSettingsControlController != null)
        _variableSettingsControlController.BeforeClose();
    }

    #endregion


    #region Methods

    /// <summary>
    /// Stores the selection and count, forwards the selection to the listener, and sets Add, Delete
    /// and Export. A single record enables Add and Export; a single variable enables Add and Delete
    /// and loads that variable into the variable settings. No selection, or more than one selected
    /// node, disables all three. Cut, copy and paste are not set here.
    /// </summary>
    public void TraceNodeSelected(ITraceNode selectedNode, int iSelectedNodesCount, EditAction eEditAction)
    {
      _currSelection = selectedNode;

      // The listener must also implement ITraceConfigDialogModelListener2; otherwise this cast
      // throws InvalidCastException.
      _iSelectedNodesCount = iSelectedNodesCount;
      ((ITraceConfigDialogModelListener2)_traceConfigDialogModelListener).TraceNodeSelected(selectedNode, eEditAction);

      bool bAddVariableEnabled = false;
      bool bDeleteVariableEnabled = false;
      bool bExportTraceConfigEnabled = false;
      
      if ((1 == iSelectedNodesCount) && (null != selectedNode))
      {
        // TraceMgrPacket node is selected
        if (selectedNode.IsRecord())
        {
          bAddVariableEnabled = true;
          bExportTraceConfigEnabled = true;
        }
        // variable is selected
        else
        {
          bAddVariableEnabled = true;
          bDeleteVariableEnabled = true;

          VariableNode selectedVariableNode = selectedNode as VariableNode;
          _variableSettingsControlController.Initialize(selectedVariableNode);
        }
      }

      _traceConfigDialogModelListener.SetEnabled(EditorPosition.AddVariable, bAddVariableEnabled);
      _traceConfigDialogModelListener.SetEnabled(EditorPosition.DeleteVariable, bDeleteVariableEnabled);
      _traceConfigDialogModelListener.SetEnabled(EditorPosition.ExportTraceConfiguration, bExportTraceConfigEnabled);
    }
    
    /// <summary>
    /// Only a trend record settings controller holds a trend recording object; for the plain trace
    /// dialog the result is null.
    /// </summary>
    public ITrendRecordingObject3 GetModifiedTrendRecord()
    {
        TrendRecordSettingsControlController trendRecordSettingsController = _recordSettingsControlController as TrendRecordSettingsControlController;
        if (trendRecordSettingsController != null)
            return trendRecordSettingsController._trendRecordObj;
        
        return null;
    }

    /// <summary>
    /// Returns false for null, blank or invalid-character paths. The three Path calls are made only
    /// to find out whether they throw; their results are not used, and any exception marks the path
    /// invalid.
    /// </summary>
    bool IsSyntacticallyValidPath(String stFilePath)
    {
        Boolean bIsValid = false;
        if (stFilePath == null || stFilePath.Trim() == "" || (stFilePath.IndexOfAny(Path.GetInvalidPathChars()) != -1))
        {
            bIsValid = false;
        }
        else {
            try {
                String fileExtension = Path.GetExtension(stFilePath);
                String fileName = Path.GetFileName(stFilePath);
                String directoryName = Path.GetDirectoryName(stFilePath);
                bIsValid = true;
            }
            catch {
                bIsValid = false;
            }
        }
        return bIsValid;
    }

    /// <summary>
    /// The editor's return value is ignored; the call is made only so the editor prepares its
    /// object for modification.
    /// </summary>
    private void RetrieveModifiableObjectOfOwningEditor()
    {
      if (null != _owningEditor)
        _owningEditor.GetObjectToModify();
    }

    /// <summary>
    /// Every out parameter is set to false first, so each path that does not set a state leaves
    /// that entry disabled. With no selection or with more than one selected node, all five stay
    /// false. A single record allows Add and possibly Paste; a single variable also allows Cut,
    /// Copy and Delete. Paste is allowed only when the clipboard holds a variable node.
    /// </summary>
    private void CheckEnablePopupMenuEntries(out bool bAddVariableEnabled, out bool bCutEnabled, out bool bCopyEnabled, out bool bPasteEnabled, out bool bDeleteVariableEnabled)
    {
      bAddVariableEnabled   = false;
      bCutEnabled           = false;
      bCopyEnabled          = false;
      bPasteEnabled         = false;
      bDeleteVariableEnabled= false;

      ITraceNode curSelection = _currSelection;

      if (null == curSelection)
      {
        bAddVariableEnabled    = false;
        bCutEnabled            = false;
        bCopyEnabled           = false;
        bPasteEnabled          = false;
        bDeleteVariableEnabled = false;
        
        return;
      }
      else
      {
        // only one node must be selected
        if (1 == _iSelectedNodesCount)
        {
          // Add/cut/copy variable
          bAddVariableEnabled = true;

          // Copy action needs a valid selection
          if (curSelection.IsRecord())
          {
            bCutEnabled = false;
            bCopyEnabled = false;

            bDeleteVariableEnabled = false;
          }
          else
          {
            bCutEnabled = true;
            bCopyEnabled = true;

            // Delete action needs a valid selection
            bDeleteVariableEnabled = true;
          }

          // Paste action needs a valid clipboard
          VariableNode copyVariableNode = GetFromClipboard();
          // This reads and deserializes the clipboard each time the states are checked.
          bPasteEnabled = ((null != copyVariableNode) && (!copyVariableNode.IsRecord()));
        }
      }
    } // CheckEnablePopupMenuEntries

    /// <summary>
    /// Builds a new model around the working packet, adds one VariableNode per packet variable in
    /// packet order under the root record, hands the model to the view and selects the root. Any
    /// earlier model is replaced.
    /// </summary>
    private void CreateTableModel()
    {
      _recordSetTreeTableModel = new RecordSetTreeTableModel(_traceMgrPacketWorkingCopy, _eConsumer, _traceConfigDialogModelListener);

      RecordNode recordNode = _recordSetTreeTableModel.RecordNode;
      // add variable nodes to model
      ITraceMgrVariable[] variables = _traceMgrPacketWorkingCopy.Variables;
      for (int i = 0; i < variables.Length; i++)
      {
        recordNode.AddChild(new VariableNode(variables[i], recordNode, _recordSetTreeTableModel, _styleColors, _visualizationStyle));
      }

      // set model to view and select it
      _traceConfigDialogModelListener.SetTableModel(_recordSetTreeTableModel, recordNode);

      // A count of 1 here means the record is treated as a single selection, so Add and Export
      // become enabled.
      TraceNodeSelected(recordNode, 1);
    }

    /// <summary>
    /// Runs when the record settings controller raises ConfigurationCopied; the whole tree is
    /// rebuilt instead of being patched.
    /// </summary>
    void OnTraceConfigCopied(object sender, EventArgs args)
    {
      CreateTableModel();
    }

    /// <summary>
    /// Serializes the clipboard data with the environment's binary archive writer, using Unicode
    /// text encoding, and places the bytes under the data's own format name. Passing true to
    /// SetDataObject keeps the data on the clipboard after the application exits.
    /// </summary>
    private void CopyToClipboard(TraceClipboardData clipboardData)
    {
      IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
      MemoryStream memoryStream = new MemoryStream();
      writer.Initialize(memoryStream, System.Text.Encoding.Unicode);
      writer.Save(clipboardData);

      memoryStream.Close();
      byte[] clipboardBytes = memoryStream.GetBuffer();
      System.Windows.Forms.Clipboard.SetDataObject(new DataObject(clipboardData.Format, clipboardBytes), true);
    } // CopyToClipboard

    /// <summary>
    /// Reads bytes stored under the "TraceVariable" format and deserializes them with the binary
    /// archive reader. It returns null when the clipboard has no such data, when the result is not
    /// TraceClipboardData, or when the node it holds is not a VariableNode. A returned node is
    /// attached to this dialog's model, style data and current record.
    /// </summary>
    private VariableNode GetFromClipboard()
    {
      VariableNode result = null;
      ITraceNode traceNode = null;

      TraceClipboardData tapiClipboardData = null;

      IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
      byte[] clipboardBytes = null;
      if (data != null)
      {
        clipboardBytes = data.GetData("TraceVariable") as byte[];
      }

      if (clipboardBytes != null)
      {
        MemoryStream memoryStream = new MemoryStream(clipboardBytes);
        IArchiveReader readerObj = APEnvironment.CreateBinaryArchiveReader();
        readerObj.Initialize(memoryStream);
        tapiClipboardData = readerObj.Load() as TraceClipboardData;
      }

      if (tapiClipboardData != null)
      {
        traceNode = tapiClipboardData.TraceNode;
        if (null != traceNode)
        {
          result = traceNode as VariableNode;
          if (null != result)
          {
            // We need to set model and parent to the node that was retrieved 
            // from clipboard. in the serialized state it's pointing to different ones.
            result.OwningModel = _recordSetTreeTableModel;
            result.StyleColors = _styleColors;
            result.VisualizationStyle = _visualizationStyle;

            // A selected record becomes the parent, a selected variable gives its record; with no
            // selection the parent stays whatever was deserialized.
            if (null != _currSelection)
            {
              if (_currSelection.IsRecord())
                result.Parent = _currSelection;
              else
                result.Parent = _currSelection.Parent;
            }
          }
        }
      }

      return result;
    } // GetFromClipBoard

    #endregion Methods


    #region Static methods

    /// <summary>
    /// Copies every listed setting and the appearance from source to target, then replaces the
    /// target's variable list with new TraceMgrVariable objects filled from the source variables at
    /// the same indices. The extra runtime buffer time is copied only when both packets implement
    /// ITraceMgrPacket2.
    /// </summary>
    internal static void CopyTo(ITraceMgrPacket source, ITraceMgrPacket target)
    {
      AppearanceSettingsDialogController.CopyTo(source.Appearance, target.Appearance);
      target.BufferEntries                = source.BufferEntries;
      target.BufferPerVariable            = source.BufferPerVariable;
      target.Comment                      = source.Comment;
      target.Condition                    = source.Condition;
      target.EveryNCycles                 = source.EveryNCycles;
      target.PacketFlags                  = source.PacketFlags;
      target.PacketName                   = source.PacketName;
      target.PostTriggerSamples           = source.PostTriggerSamples;
      target.TaskName                     = source.TaskName;
      target.TriggerEdge                  = source.TriggerEdge;
      target.TriggerLevel                 = source.TriggerLevel;
      target.TriggerVariable              = source.TriggerVariable;

      // variables
      ITraceMgrVariable[] sourceVariables = source.Variables;
      // An empty source list leaves the target with an empty array, not null.
      int iVariables = sourceVariables.Length;
      ITraceMgrVariable[] targetVariables = new ITraceMgrVariable[iVariables];
      for (int i = 0; i < iVariables; i++)
      {
        targetVariables[i] = new TraceMgrVariable();
        VariableSettingsControlController.CopyTo(sourceVariables[i], targetVariables[i]);
      }
      target.Variables = targetVariables;

      ITraceMgrPacket2 sourcePacket2 = source as ITraceMgrPacket2;
      ITraceMgrPacket2 targetPacket2 = target as ITraceMgrPacket2;
      if (sourcePacket2 != null && targetPacket2 != null)
      {
          targetPacket2.AdditionalRuntimeBufferForNMilliseconds = sourcePacket2.AdditionalRuntimeBufferForNMilliseconds;
      }
    }

    /// <summary>
    /// Calculates a color that has no partner in the record node.
    /// If all colors are occupied, blue is proposed.
    /// </summary>
    /// <param name="recordNode"></param>
    /// <returns>A color with no equal color in the record node.</returns>
    internal static Color GetUniqueColor(RecordNode recordNode)
    {
      // Walks the color table in order and returns the first color whose ARGB value matches no
      // child's GraphColor; if every table color is taken, Blue is returned. Every child of the
      // record is expected to be a VariableNode. Example: children using Blue and Brown make Blue
      // and Brown fail the test and Green win.
      Color result = Color.Blue;
      foreach (Color testColor in s_colorTable)
      {
        bool bEqual = false;
        for (int i = 0; i < recordNode.ChildCount; i++)
        {
          // Colors are compared as ARGB integers because GraphColor stores a packed ARGB value.
          if (((recordNode.GetChild(i) as VariableNode).Variable).GraphColor == testColor.ToArgb())
          {
            bEqual = true;
            break;
          }
        }

        if (!bEqual)
        {
          result = testColor;
          break;
        }
      }

      return result;
    }
    #endregion static methods
  }
}
