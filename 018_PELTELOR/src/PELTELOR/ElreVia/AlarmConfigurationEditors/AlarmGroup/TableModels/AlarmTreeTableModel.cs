/*
 * Provides the table model behind the alarm grid of an alarm group editor. The constructor adds
 * the columns in a set order, then adds one root node per alarm and a trailing blank row for
 * typing a new alarm. Editors, renderers and nodes receive this model, and they call back into it
 * to look up alarm classes, raise change events and keep the blank row in place. _iRowCount is
 * kept in step with the root nodes by every add, insert and delete here. Static helpers turn
 * observation types and alarm class display options into small icons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
    /// <summary>
    /// Root nodes of the underlying model are the alarm rows. Column positions follow the
    /// constructor's order, so code that uses fixed indices, such as UpdateIntellisense and
    /// IsNotEmpty, depends on that order.
    /// </summary>
    public sealed class AlarmTreeTableModel :
        AbstractTreeTableModel
    {
        #region types

        /// <summary>
        /// Signature shared by AlarmAdded and AlarmChanged, which pass the node, its row and
        /// column, and the value that was entered.
        /// </summary>
        internal delegate void AlarmEventHandler(
            AlarmTreeTableNode node,
            int iRow,
            int iCol,
            object value);

        #endregion


        #region member variables

        /// <summary>
        /// -1 means no column has been sorted yet, so the first SortByColumn call on any column
        /// sorts ascending.
        /// </summary>
        int _iLastSortedColumn = -1;
        IAlarmGroupObjectModel _alarmGroupObjectModel;
        IAlarmGroupObjectEditorModelListener _alarmGroupObjectEditorModelListener;
        AlarmClassTreeTableViewRenderer _alarmClassTreeTableViewRenderer;
        /// <summary>
        /// Has no value until the ImagePoolSearcher setter assigns it.
        /// DetermineIcon(IDisplayOptions) calls it whenever a BitmapID is present.
        /// </summary>
        static IImagePoolSearcher s_imagePoolSearcher;
        /// <summary>
        /// Maps an observation interface to an icon resource file name.
        /// DetermineIcon(IObservationType) searches it with IsAssignableFrom, so the keys are
        /// matched as base types rather than exact types.
        /// </summary>
        static Dictionary<Type, string> s_MapIObservationTypeToIconName;

        /// <summary>
        /// Counts the root rows, including the trailing blank row. InsertRow uses it for bounds
        /// checks, while RowCount reads the model's child count directly.
        /// </summary>
        int _iRowCount;
        /// <summary>
        /// True whenever a non-null class array was given, even an empty one.
        /// </summary>
        bool _bExistAlarmClasses;
        int _iProjectHandle;
        Guid _gdAlarmGroupObject;
        bool _bLastSortedAscending;
        AlarmClassComboBoxTreeTableViewEditor _alarmClassEditor;

        #endregion


        #region member functions

        static AlarmTreeTableModel()
        {
            // IAlarmAPIObservation reuses the event icon. UndefinedObservationType gets a problem
            // icon.
            s_MapIObservationTypeToIconName = new Dictionary<Type, string>();
            s_MapIObservationTypeToIconName.Add(typeof(IDigitalObservation), "ObservationTypeDigitalSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IUpperLimitObservation), "ObservationTypeUpperLimitSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(ILowerLimitObservation), "ObservationTypeLowerLimitSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IOutOfAreaObservation), "ObservationTypeOutOfAreaSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IForbiddenAreaObservation), "ObservationTypeForbiddenAreaSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IChangeObservation), "ObservationTypeChangeSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IEventObservation), "ObservationTypeEventSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IAlarmAPIObservation), "ObservationTypeEventSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(UndefinedObservationType), "Problem.ico");
        }

        internal AlarmTreeTableModel(
            IObservationType[] possibleObservationTypes,
            IAlarmClassObject[] alarmClasses,
            List<string> alarmClassNamespaces,
            IAlarm[] alarms,
            IAlarmGroupObjectModel alarmGroupObjectModel,
            IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener,
            int iProjectHandle,
            Guid intellisenseScopeGuid,
            Guid alarmGroupObjectGuid,
            IInputAssistantCategory[] deactivationInputAssistantCategories,
            IInputAssistantCategory[] deactivationIntelliSenseCategories,
            IInputAssistantCategory[] latchVarInputAssistantCategories,
            IInputAssistantCategory[] latchVarIntelliSenseCategories)
        {
            _iProjectHandle = iProjectHandle;
            _gdAlarmGroupObject = alarmGroupObjectGuid;
            _alarmGroupObjectModel = alarmGroupObjectModel;
            _alarmGroupObjectEditorModelListener = alarmGroupObjectEditorModelListener;

            // Columns 0 to 3 are ID, observation type, details and deactivation.
            // UpdateIntellisense relies on deactivation being at index 3.
            _ = UnderlyingModel.AddColumn(
                Strings.AlarmTableID_Title,
                HorizontalAlignment.Left,
                new MinimumWidthDisablingLabelTreeTableViewRenderer(
                    60,
                    alarmGroupObjectModel,
                    false),
                TextBoxTreeTableViewEditor.TextBox,
                true);

            _ = UnderlyingModel.AddColumn(
                Strings.AlarmTableObservationType_Title,
                HorizontalAlignment.Left,
                new ObservationTypeTreeTableViewRenderer(150),
                new ObservationTypeComboBoxTreeTableViewEditor(),
                true);

            // The details editor is built with the latch variable categories, and
            // UpdateIntellisense refreshes it with those same categories, since only index 3 gets
            // the deactivation set.
            SingleLineIECTextEditorControlTreeTableViewEditor
                detailEditor = new SingleLineIECTextEditorControlTreeTableViewEditor(
                    iProjectHandle,
                    intellisenseScopeGuid,
                    latchVarInputAssistantCategories,
                    latchVarIntelliSenseCategories,
                    180,
                    IsNotEmpty,
                    alarmGroupObjectEditorModelListener,
                    this);

            _ = UnderlyingModel.AddColumn(
                Strings.AlarmTableDetails_Title,
                HorizontalAlignment.Left,
                new DetailTreeTableViewRenderer(180, false, Strings.AddNewAlarmHint_Text),
                detailEditor,
                true);

            SingleLineIECTextEditorControlTreeTableViewEditor
                deactivationEditor = new SingleLineIECTextEditorControlTreeTableViewEditor(
                    iProjectHandle,
                    intellisenseScopeGuid,
                    deactivationInputAssistantCategories,
                    deactivationIntelliSenseCategories,
                    175,
                    IsNotEmpty,
                    alarmGroupObjectEditorModelListener,
                    this);

            // One object serves as both renderer and editor for the deactivation column. It may
            // also render the first latch variable column below.
            _ = UnderlyingModel.AddColumn(
                Strings.AlarmTableDeactivation_Title,
                HorizontalAlignment.Left,
                deactivationEditor,
                deactivationEditor,
                true);

            // Only null counts as having no alarm classes, so an empty array still enables the
            // class column.
            _bExistAlarmClasses = ((null != alarmClasses) ? true : false);

            List<IconComboBoxItem> alarmClassEditorComboBoxItems = new List<IconComboBoxItem>();
            // The editor must exist before SetAlarmClasses, which fills it. The renderer does not
            // exist yet at that point, which is why SetAlarmClasses checks it for null.
            _alarmClassEditor = new AlarmClassComboBoxTreeTableViewEditor(alarmClassEditorComboBoxItems);

            if (_bExistAlarmClasses)
            {
                SetAlarmClasses(alarmClasses, alarmClassNamespaces);
            }

            // The alarm class column starts disabled when no class array was supplied.
            _alarmClassTreeTableViewRenderer = new AlarmClassTreeTableViewRenderer(100, !_bExistAlarmClasses);

            _ = UnderlyingModel.AddColumn(
                Strings.AlarmTableAlarmClass_Title,
                HorizontalAlignment.Left,
                _alarmClassTreeTableViewRenderer,
                _alarmClassEditor,
                true);

            int iMessages = alarmGroupObjectModel.CountMessages;
            // With exactly one message, the caption gets an empty number. Otherwise the first
            // caption is numbered "1". For example, three messages give captions numbered 1, 2 and
            // 3, and only the first column's renderer is built with false.
            string sCaption = string.Format(Strings.AlarmTableMessage_Title, (1 == iMessages) ? string.Empty : "1");

            _ = UnderlyingModel.AddColumn(
                sCaption,
                HorizontalAlignment.Left,
                new MessageTreeTableViewRenderer(100, alarmGroupObjectModel, false),
                new MessageTreeTableViewEditor(),
                true);

            if (1 < iMessages)
            {
                for (int i = 2; i <= iMessages; ++i)
                {
                    sCaption = string.Format(Strings.AlarmTableMessage_Title, i);

                    _ = UnderlyingModel.AddColumn(
                        sCaption,
                        HorizontalAlignment.Left,
                        new MessageTreeTableViewRenderer(100, alarmGroupObjectModel, true),
                        new MessageTreeTableViewEditor(),
                        true);
                }
            }

            _ = UnderlyingModel.AddColumn(
                Strings.AlarmTableMinPendingTime_Title,
                HorizontalAlignment.Left,
                new TimeTreeTableViewRenderer(100),
                TextBoxTreeTableViewEditor.TextBox,
                true);

            _ = UnderlyingModel.AddColumn(
                Strings.AlarmTableDelayOffTime_Title,
                HorizontalAlignment.Left,
                new TimeTreeTableViewRenderer(100),
                TextBoxTreeTableViewEditor.TextBox,
                true);

            // For an ordinary alarm group, the first latch column is drawn by the deactivation
            // editor. For a template, a label renderer built with true is used instead.
            ITreeTableViewRenderer renderer = deactivationEditor;

            if (IsAlarmGroupTemplate)
            {
                renderer = new MinimumWidthDisablingLabelTreeTableViewRenderer(
                    100,
                    alarmGroupObjectModel,
                    true);
            }

            // This single editor instance serves every latch variable column.
            SingleLineIECTextEditorControlTreeTableViewEditor editor =
                new SingleLineIECTextEditorControlTreeTableViewEditor(
                    iProjectHandle,
                    intellisenseScopeGuid,
                    latchVarInputAssistantCategories,
                    latchVarIntelliSenseCategories,
                    100,
                    IsNotEmpty,
                    alarmGroupObjectEditorModelListener,
                    this);

            // Latch variable columns 1 and 2 are always added, whatever CountLatchVariables
            // returns. Further columns are added only above two; for example, four latch variables
            // give columns 1 to 4.
            _ = UnderlyingModel.AddColumn(
                string.Format(Strings.AlarmTableLatchVar_Title, 1),
                HorizontalAlignment.Left,
                renderer,
                editor ,
                true);

            _ = UnderlyingModel.AddColumn(
                string.Format(Strings.AlarmTableLatchVar_Title, 2),
                HorizontalAlignment.Left,
                editor,
                editor,
                true);

            int iLatchVars = alarmGroupObjectModel.CountLatchVariables;

            if (2 < iLatchVars)
            {
                for (int i = 3; i <= iLatchVars; ++i)
                {
                    _ = UnderlyingModel.AddColumn(
                        string.Format(Strings.AlarmTableLatchVar_Title, i),
                        HorizontalAlignment.Left,
                        editor,
                        editor,
                        true);
                }
            }

            // The higher priority alarm column comes last. Its renderer and editor get this model
            // so they can look up other alarm rows.
            _ = UnderlyingModel.AddColumn(
                Strings.AlarmTableHigherPrioAlarm_Title,
                HorizontalAlignment.Left,
                new HigherPrioAlarmTreeTableViewRenderer(this, 150),
                new HigherPrioAlarmComboBoxTreeTableViewEditor(this),
                true);

            _iRowCount = 0;

            // A null or empty alarm array leaves the table with only the blank row that
            // EnsureEmptyNode adds.
            if ((null != alarms) && (0 < alarms.Length))
            {
                for (int i = 0; i < alarms.Length; i ++)
                {
                    AlarmTreeTableNode node = new AlarmTreeTableNode(
                        alarms[i],
                        this,
                        _alarmGroupObjectEditorModelListener);

                    UnderlyingModel.AddRootNode(node);

                    _iRowCount += 1;
                }
            }

            EnsureEmptyNode();
        }

        internal void UpdateIntellisense(
            IInputAssistantCategory[] deactivationInputAssistantCategories,
            IInputAssistantCategory[] deactivationIntelliSenseCategories,
            IInputAssistantCategory[] latchVarInputAssistantCategories,
            IInputAssistantCategory[] latchVarIntelliSenseCategories)
        {
            // Walks every column and updates only those whose editor is a single-line IEC editor.
            // Index 3, the deactivation column, gets the deactivation categories. All others,
            // meaning details and latch variables, get the latch variable categories.
            for (int i = 0; i < UnderlyingModel.ColumnCount; i ++)
            {
                if (UnderlyingModel.GetColumn(i).Editor is SingleLineIECTextEditorControlTreeTableViewEditor editor)
                {
                    if (3 == i)
                    {
                        editor.UpdateIntellisenseCategories(
                            deactivationInputAssistantCategories,
                            deactivationIntelliSenseCategories);
                    }
                    else
                    {
                        editor.UpdateIntellisenseCategories(
                            latchVarInputAssistantCategories,
                            latchVarIntelliSenseCategories);
                    }
                }
            }
        }

        /// <summary>
        /// Queries the object manager on every read, using the project handle and object GUID. It
        /// is true when the object's type is or derives from IAlarmGroupTemplateObject.
        /// </summary>
        internal bool IsAlarmGroupTemplate
        {
            get
            {
                bool bIsAlarmGroupTemplate = false;
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    _iProjectHandle,
                    _gdAlarmGroupObject);

                if (typeof(IAlarmGroupTemplateObject).IsAssignableFrom(mo.ObjectType))
                {
                    bIsAlarmGroupTemplate = true;
                }

                return bIsAlarmGroupTemplate;
            }
        }

        /// <summary>
        /// Can be called again after construction to replace the class list. It updates the
        /// editor's items and enables or disables the class column renderer to match.
        /// </summary>
        internal void SetAlarmClasses(IAlarmClassObject[] alarmClasses, List<string> alarmClassNamespaces)
        {
            _alarmClassEditor.SetAlarmClasses(alarmClasses, alarmClassNamespaces);

            _bExistAlarmClasses = ((null != alarmClasses) ? true : false);

            if (null != _alarmClassTreeTableViewRenderer)
            {
                _alarmClassTreeTableViewRenderer.Disabled = !_bExistAlarmClasses;
            }
        }

        /// <summary>
        /// A negative index is ignored. Sorting the same column again flips the direction; a
        /// different column starts ascending. For example, column 2 gives ascending, column 2 again
        /// gives descending, then column 4 gives ascending.
        /// </summary>
        internal void SortByColumn(int iColumnIndex)
        {
            if (0 <= iColumnIndex)
            {
                if (_iLastSortedColumn == iColumnIndex)
                {
                    _bLastSortedAscending = !_bLastSortedAscending;
                }
                else
                {
                    _bLastSortedAscending = true;
                }

                // Sorting starts at the sentinel, so it reorders the alarm rows.
                UnderlyingModel.Sort(
                    UnderlyingModel.Sentinel,
                    false,
                    new AlarmColumnComparer(iColumnIndex, _bLastSortedAscending));

                _iLastSortedColumn = iColumnIndex;
            }
        }

        /// <summary>
        /// Reorders the rows with AlarmSortingRestorer built from the given nodes, for example an
        /// array taken earlier from Nodes. The sort column and direction are not reset.
        /// </summary>
        internal void RestoreOrder(AlarmTreeTableNode[] nodes)
        {
            UnderlyingModel.Sort(
                UnderlyingModel.Sentinel,
                false,
                new AlarmSortingRestorer(nodes));
        }

        #endregion


        #region properties

        internal ITextListAdapter TextListAdapter
        {
            get
            {
                return _alarmGroupObjectModel.TextListAdapter;
            }
        }

        internal bool ExistAlarmClasses
        {
            get
            {
                return _bExistAlarmClasses;
            }
        }

        internal int ProjectHandle
        {
            get
            {
                return _iProjectHandle;
            }
        }

        internal Guid AlarmGroupObject
        {
            get
            {
                return _gdAlarmGroupObject;
            }
        }

        /// <summary>
        /// Reads the live child count of the sentinel, not _iRowCount.
        /// </summary>
        internal int RowCount
        {
            get
            {
                return UnderlyingModel.Sentinel.ChildCount;
            }
        }

        /// <summary>
        /// Returns a new array each call, in current row order. Each child is cast to
        /// AlarmTreeTableNode, so every root node must be of that type.
        /// </summary>
        internal AlarmTreeTableNode[] Nodes
        {
            get
            {
                int iNodeCount = UnderlyingModel.Sentinel.ChildCount;
                AlarmTreeTableNode[] nodes = new AlarmTreeTableNode[iNodeCount];

                for(int i = 0; i < iNodeCount; i ++)
                {
                    nodes[i] = (AlarmTreeTableNode)UnderlyingModel.Sentinel.GetChild(i);
                }

                return nodes;
            }
        }

        /// <summary>
        /// Returns the icon of the first key type that the observation's runtime type is assignable
        /// to. Returns null when no key matches. The file name gets the resources namespace prefix
        /// to form the manifest resource name.
        /// </summary>
        internal static Icon DetermineIcon(IObservationType observationType)
        {
            Icon icon = null;
            string strFileName = null;

            foreach (Type type in s_MapIObservationTypeToIconName.Keys)
            {
                if ((type is object) && type.IsAssignableFrom(observationType.GetType()))
                {
                    strFileName = s_MapIObservationTypeToIconName[type];
                    break;
                }
            }

            // (type -> fileName) has been found, else icon = null
            if (strFileName is object)
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(
                    typeof(AlarmTreeTableModel),
                    "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources." + strFileName);
            }
            return icon;
        }

        /// <summary>
        /// Returns null when BitmapID is null or empty, when no pool is found, or when the pool has
        /// no image for the ID. Only the text after the last dot is passed to the pool; for
        /// example, "A.B.C" looks up "C".
        /// </summary>
        internal static Icon DetermineIcon(IDisplayOptions displayOptions)
        {
            Icon icon = null;

            if (!string.IsNullOrEmpty(displayOptions.BitmapID))
            {
                IImagePoolObject pool = s_imagePoolSearcher.SearchForImagePool(displayOptions.BitmapID);

                if (null != pool)
                {
                    string[] strImageIDParts = displayOptions.BitmapID.Split('.');
                    Image img = pool.GetImageFromID(strImageIDParts[strImageIDParts.Length - 1]);

                    if (null != img)
                    {
                        icon = MakeIcon(img, 16);
                    }
                }
            }
            return icon;
        }

        /// <summary>
        /// Uses the display options for the Active alarm state. If they give no icon, it falls back
        /// to the shared generic alarm class icon.
        /// </summary>
        internal static Icon DetermineIcon(IAlarmClassObject alarmClass)
        {
            Icon icon = null;

            IDisplayOptions displayOptions =
                alarmClass.GetDisplayOptions(AlarmState.Active);

            if (null != displayOptions)
            {
                icon = DetermineIcon(displayOptions);
            }
            if (null == icon)
            {
                icon = AlarmConfigurationEditors.Common.Utils.GetIcon(@"AlarmClassSmall");
            }
            return icon;
        }

        internal static IImagePoolSearcher ImagePoolSearcher
        {
            set
            {
                s_imagePoolSearcher = value;
            }
        }

        /// <summary>
        /// Scales the image into a square bitmap with bicubic interpolation, then converts it to an
        /// icon. Icon.FromHandle does not own the unmanaged handle, so the icon is cloned first,
        /// and then the handle is destroyed and the temporary icon disposed. The returned clone
        /// stays valid after that.
        /// </summary>
        static Icon MakeIcon(Image img, int iSize)
        {
            Icon icon = null;
            using (Bitmap bitmap = new Bitmap(iSize, iSize))
            {
                IntPtr hIcon;
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(img, 0, 0, iSize, iSize);
                    graphics.Flush();
                }
                hIcon = bitmap.GetHicon();
                if (IntPtr.Zero != hIcon)
                {
                    Icon tmpIcon = Icon.FromHandle(hIcon);
                    icon = (Icon)tmpIcon.Clone();
                    User32.DestroyIcon(hIcon);
                    tmpIcon.Dispose();
                }
            }
            return icon;
        }

        /// <summary>
        /// Keeps exactly one blank row at the end. A new blank node is appended when the table has
        /// no rows or when the last row is not empty; nothing is added when the last row is already
        /// blank.
        /// </summary>
        internal void EnsureEmptyNode()
        {
            bool bEmptyNodeExisting = true;
            ITreeTableNode parent = Sentinel;
            int count = parent.ChildCount;

            if (0 < count)
            {
                AlarmTreeTableNode node = (AlarmTreeTableNode)parent.GetChild(count - 1);

                bEmptyNodeExisting = !node.IsEmpty;
            }

            if (bEmptyNodeExisting)
            {
                AlarmTreeTableNode node = new AlarmTreeTableNode(
                    this,
                    _alarmGroupObjectEditorModelListener);

                UnderlyingModel.AddRootNode(node);
                _iRowCount += 1;
            }
        }

        /// <summary>
        /// Removes the root node at the index and decrements the row counter. No bounds check is
        /// done here.
        /// </summary>
        internal void DeleteRow(int iIndex)
        {
            UnderlyingModel.RemoveRootNode(iIndex);
            _iRowCount -= 1;
        }

        /// <summary>
        /// Accepts an index from 0 up to and including the row count. An index equal to the count
        /// appends the node. For example, with 5 rows, index 5 appends, while index 6 or -1 does
        /// nothing.
        /// </summary>
        internal void InsertRow(AlarmTreeTableNode node, int iIndex)
        {
            if ((0 <= iIndex) && (iIndex < _iRowCount))
            {
                UnderlyingModel.InsertRootNode(iIndex, node);
                _iRowCount += 1;
            }
            else if(iIndex == _iRowCount)
            {
                UnderlyingModel.AddRootNode(node);
                _iRowCount += 1;
            }
        }

        /// <summary>
        /// Uses the node's current position under the sentinel as the changed index.
        /// </summary>
        internal void RaiseChanged(AlarmTreeTableNode node)
        {
            RaiseChanged(
                new TreeTableModelEventArgs(
                    Sentinel,
                    Sentinel.GetIndex(node),
                    node));
        }

        /// <summary>
        /// Listeners run first, then the blank row is restored, because the row that just received
        /// a value is usually the former blank row.
        /// </summary>
        internal void RaiseAlarmAdded(
            AlarmTreeTableNode node,
            int iRow,
            int iCol,
            object value)
        {
            if (null != AlarmAdded)
            {
                AlarmAdded(node, iRow, iCol, value);
            }
            EnsureEmptyNode();
        }

        internal void RaiseAlarmChanged(
            AlarmTreeTableNode node,
            int iRow,
            int iCol,
            object value)
        {
            if (null != AlarmChanged)
            {
                AlarmChanged(node, iRow, iCol, value);
            }
        }

        internal event AlarmEventHandler AlarmAdded;
        internal event AlarmEventHandler AlarmChanged;

        /// <summary>
        /// Returns true when the node has fewer than two cells, or when cell 1, the observation
        /// type column, holds an IObservationType. The IEC text editors receive this as a delegate
        /// in the constructor.
        /// </summary>
        bool IsNotEmpty(TreeTableViewNode node)
        {
            bool bIsEmpty = true;

            if (1 < node.CellValues.Length)
            {
                bIsEmpty = node.CellValues[1] is IObservationType;
            }
            return bIsEmpty;
        }

        #endregion
    }
}
