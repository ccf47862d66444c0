/*
 * Nested helpers of the visualization editor control and the factory that creates it. Input goes
 * through VisualEditorEventQueue, which buffers mouse and key events as window-message
 * descriptions and merges consecutive mouse moves. It then drains them into the editor's
 * HandleMouse or the online renderer, and a nesting counter reports whether draining is under way.
 * OnlineStateHelper tracks online mode, while VisibilityInfoForOnlineHandling holds back an
 * online-mode adaptation while the control is hidden and replays it once it becomes visible.
 * UniqueIdentifierGenerator and TrendElementCreation prepare newly placed elements: the first
 * derives a non-clashing instance name, the second makes sure a trend recording manager, a trend
 * recording and the storage access library exist for the element's application.
 * VisualEditorFactory lets the editor framework open visualization objects in a
 * CompoundVisualEditor.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;
using System.Drawing;
using System.Linq;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.PropertyView;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.VisualEditor
{
	public partial class VisualEditor : UserControl, IVisualEditor3
	{
        #region Diagnostics
        private static readonly Guid GUID_EXPANSION_PERSISTENCE = new Guid("{880D2E43-0162-4daf-8EC3-68A805AECD5A}");
        /// <summary>
        /// Held statically, so every editor instance shares one scheduler; each key event handled
        /// online boosts it with the handling editor's OnMonitoringTick.
        /// </summary>
        private static VisualScheduler s_scheduler = new VisualScheduler();



        #region PerformanceMeasurement

        /// <summary>
        /// Collects elapsed times in milliseconds and, once more than dumpEvery samples are held,
        /// posts their average and raw values as an information message, then starts a new batch.
        /// </summary>
        class PerformanceMeasurement
        {
            private readonly List<long> _values = new List<long>();
            private readonly string _title;
            private readonly int _dumpEvery;
            private Stopwatch _sw;

            internal PerformanceMeasurement(string title, int dumpEvery = 10)
            {
                _title = title;
                _dumpEvery = dumpEvery;
            }

            internal void StartMeasure()
            {
                _sw = Stopwatch.StartNew();
            }

            /// <summary>
            /// Must follow StartMeasure, because _sw is only created there; each Start/Stop pair
            /// adds exactly one sample.
            /// </summary>
            internal void StopMeasure()
            {
                _sw.Stop();
                AddMeasurement(_sw.ElapsedMilliseconds);
            }

            private void AddMeasurement(long elapsedMs)
            {
                _values.Add(elapsedMs);
                // Strictly greater, so with the default of 10 the report fires on the eleventh
                // sample: values 4, 6 and nine 5s sum to 55 and give an average of 5.0ms.
                if (_values.Count > _dumpEvery)
                {
                    // Invariant culture keeps the decimal separator of the average independent of
                    // the user's locale.
                    var stMessage = String.Format(CultureInfo.InvariantCulture, "{0}: Average {1:f1}ms, Values: {2}", 
                        _title, 
                        _values.Average(),
                        string.Join(", ", _values.Select(val => val.ToString())));

                    APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(Severity.Information, stMessage));
                    // Cleared after reporting, so each message covers only its own batch of
                    // samples.
                    _values.Clear();
                }
            }
        }

        #endregion

        #endregion

        #region Properties

        internal TabOrderManager TabOrderManager => _tabOrderManager;
        #endregion

        #region Methods

        /// <summary>
        /// Visibility reaches the online renderer only while online, but always reaches
        /// _onlineVisiblityInfo, which may then replay a deferred online-mode adaptation.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible)
        {
            if (_onlineStateInfo.Online)
            {
                _onlineRenderer.OnVisibilityChanged(bVisible, _nProjectHandle, _objectGuid);
            }

            _onlineVisiblityInfo.NotifyVisibilityChanged(bVisible);
        }

        /// <summary>
        /// Until this is called, VisibilityInfoForOnlineHandling never defers an online-mode
        /// adaptation, whatever the visibility.
        /// </summary>
        public void EnableVisibilityChangeNotification()
        {
            _onlineVisiblityInfo.Enable();
        }

        public bool SaveEditor(IPropertyView propertyView)
        {
            return false;
        }

        public void ResetPasteOffset()
        {
            _iPasteOffset = 0;
            _gdLastPastedVisu = Guid.Empty;
        }

        #region UniqueIdentifierGenerator

        /// <summary>
        /// Builds an instance name for an element that does not clash with the names in the current
        /// visual object, by appending or incrementing a numeric suffix of the form _N.
        /// </summary>
        internal class UniqueIdentifierGenerator
        {
            public UniqueIdentifierGenerator(IVisualElem elem, IVisualObject currentVisualObject)
            {
                Debug.Assert(elem != null);
                Debug.Assert(currentVisualObject != null);

                this.Elem = elem;
                this.CurrentVisualObject = currentVisualObject;
            }

            /// <summary>
            /// Computed on each read, so it reflects the element list of the visual object at that
            /// moment.
            /// </summary>
            public string UniqueIdentifier
            {
                get { return CreateUniqueIdentifier(Elem); }
            }

            private IVisualObject CurrentVisualObject { get; }
            private IVisualElem Elem { get; }

            /// <summary>
            /// Collects base/number pairs of all elements whose name carries a numeric suffix and
            /// whose base equals compareNameBase; names without a suffix are skipped.
            /// </summary>
            private List<KeyValuePair<string, int>> GetListElements(IEnumerable elemList, string compareNameBase)
            {
                var listElements = new List<KeyValuePair<string, int>>();

                foreach (IVisualElem iter in elemList)
                {
                    string nameBase;
                    int number;
                    if (SplitInstanceName(iter.InstanceName, out nameBase, out number))
                    {
                        if (nameBase == compareNameBase)
                        {
                            listElements.Add(new KeyValuePair<string, int>(nameBase, number));
                        }
                    }
                }
                return listElements;
            }

            /// <summary>
            /// The greedy match splits at the last underscore followed only by digits: Rect_12
            /// gives Rect and 12, A_1_2 gives A_1 and 2. Without a match the whole name is the
            /// base, number is 1 and the result is false; digits too large for int make TryParse
            /// fail, returning false with number 0.
            /// </summary>
            private bool SplitInstanceName(string elementName, out string nameBase, out int number)
            {
                MatchCollection matches = Regex.Matches(elementName, "^(.*)_(\\d+)$");
                nameBase = elementName;
                number = 1;
                if (matches.Count > 0 && matches[0].Groups.Count == 3)
                {
                    string strNumber = matches[0].Groups[2].Value;
                    nameBase = matches[0].Groups[1].Value;
                    return int.TryParse(strNumber, out number);
                }
                return false;
            }

            /// <summary>
            /// Returns the name unchanged when nothing in the flattened list carries it; otherwise
            /// the highest suffix among names sharing the clashing name's base is incremented.
            /// </summary>
            private string CreateUniqueIdentifier(IVisualElem elem)
            {
                IEnumerable list = Utilities.GetElementListFlatIfPossible(CurrentVisualObject);

                IVisualElem elemInInstanceName = Utilities.FindElementByInstanceName(elem.InstanceName, list);
                if (elemInInstanceName == null)
                {
                    return elem.InstanceName;
                }
                
                string elemInstanceNameBase;
                int value;
                // For a name without a suffix the base stays the whole name, e.g. Rect, which is
                // exactly the base the lookup below needs.
                SplitInstanceName(elemInInstanceName.InstanceName, out elemInstanceNameBase, out value);
                
                var listElements = GetListElements(list, elemInstanceNameBase)
                    .OrderByDescending(e => e.Value)
                    .ToList();

                // Empty only when the clashing name has no numeric suffix and no other element
                // uses that base with one, since a suffixed clashing name is itself part of the
                // list.
                if (listElements.Count == 0)
                {
                    return elem.InstanceName + "_1";
                }

                // Highest number first after the descending sort. Example: with Rect_2 and Rect_5
                // present, placing another Rect_2 yields Rect_6; placing Rect when Rect and Rect_3
                // exist yields Rect_4; when only Rect exists the branch above yields Rect_1.
                var pair = listElements.First();

                return pair.Key + "_" + ((pair.Value + 1).ToString());            
            }
        }

        #endregion

        #region PositionAndElement (class)

        /// <summary>
        /// information about an index in a group at which an element should be placed
        /// </summary>
        internal class PositionAndElement
        {
            public PositionAndElement(int iPosition, IVisualElem element)
            {
                _iPosition = iPosition;
                _element = element;
            }

            public int Position
            {
                get { return _iPosition; }
            }

            public IVisualElem Element
            {
                get { return _element; }
            }

            public int _iPosition;

            public IVisualElem _element;            
        }

        #region PositionComparer (class)

        /// <summary>
        /// Compares by Position only, ascending; entries with equal positions compare as equal, so
        /// an unstable sort may leave them in either order.
        /// </summary>
        internal class PositionComparer : IComparer<PositionAndElement>
        {
            public int Compare(PositionAndElement x, PositionAndElement y)
            {
                return x.Position.CompareTo(y.Position);
            }
        }

        #endregion
        #endregion

        #region VisualXmlConstants (class)

        public abstract class VisualXmlConstants
        {
            #region Constants

            public const string TAG_INPUT = "Input";
            public const string TAG_VALUE = "Value";
            public const string TAG_STRINGLIST = "StringList";
            public const string TAG_STRING = "String";
            public const string TAG_PERSISTENCEGUID = "PersistenceGuid";
            public const string TAG_EXPANDEDNODES = "ExpandedNodes";
            internal const string TAG_TOPMOSTNODE = "TopmostNode";

            #endregion
        }

        #endregion
        /// <summary>
        /// Buffers input as window-message style descriptions and executes them in arrival order on
        /// ExecuteAll; mouse events go to the editor's HandleMouse, key events only reach the
        /// online renderer.
        /// </summary>
        private class VisualEditorEventQueue
        {
            #region structs

            private class QueueElem
            {
                public QueueElem(bool bMouse, EventDescription eventDesc)
                {
                    Mouse = bMouse;
                    EventDesc = eventDesc;
                }

                public EventDescription EventDesc;
                public bool Mouse;
            }

            #endregion

            /// <summary>
            /// A counter rather than a flag, because ExecuteAllWithMouseEvent calls ExecuteAll and
            /// both increment it; Executing stays true until the outermost call returns.
            /// </summary>
            private int _nExecuting;

            private readonly Queue<QueueElem> _queue = new Queue<QueueElem>();

            /// <summary>
            /// Most recently queued element while it is still in the queue; used to merge
            /// consecutive mouse moves and reset once the queue drains.
            /// </summary>
            private QueueElem _lastQueueElem;

            /// <summary>
            /// Coordinates are stored as uint; the unchecked cast back in ExecuteMouse restores
            /// negatives, e.g. -5 becomes 4294967291 and then -5 again. Types other than down, up
            /// and move keep their MessageType value as the tag.
            /// </summary>
            public void EnqueueMouseEvent(MessageType mtType, int xIn, int yIn, bool bOnline)
            {
                var eventDesc = new EventDescription();
                eventDesc.dwTag = (uint)mtType;
                eventDesc.dwParam1 = (uint)xIn;
                eventDesc.dwParam2 = (uint)yIn;

                switch (mtType)
                {
                    case MessageType.MouseDown:
                        eventDesc.dwTag = (uint)MouseMessages.WM_LBUTTONDOWN;
                        break;
                    case MessageType.MouseUp:
                        eventDesc.dwTag = (uint)MouseMessages.WM_LBUTTONUP;
                        break;
                    case MessageType.MouseMove:
                        eventDesc.dwTag = (uint)MouseMessages.WM_MOUSEMOVE;
                        // Consecutive moves collapse into one, so a burst of moves queued before
                        // execution is handled once, at the latest position; a move after a key
                        // event or a click is queued normally.
                        if (_lastQueueElem != null && _lastQueueElem.Mouse && _lastQueueElem.EventDesc.dwTag == (uint)MouseMessages.WM_MOUSEMOVE)
                        {
                            _lastQueueElem.EventDesc = eventDesc; // Update last message instead of adding another mouse move
                            return;
                        }
                        break;
                }

                Enqueue(new QueueElem(true, eventDesc));
            }

            public void EnqueueKeyEvent(bool bDown, Keys key, Keys modifiers)
            {
                var eventDesc = new EventDescription();
                eventDesc.dwTag = (uint)(bDown ? KeyboardMessages.WM_KEYDOWN : KeyboardMessages.WM_KEYUP);
                eventDesc.dwParam1 = (uint)key;
                eventDesc.dwParam2 = (uint)modifiers;

                Enqueue(new QueueElem(false, eventDesc));
            }

            public void EnqueueKeyCharEvent(char c)
            {
                var eventDesc = new EventDescription();
                eventDesc.dwTag = (uint)KeyboardMessages.WM_CHAR;
                // The character code goes into dwParam1; dwParam2 stays 0.
                eventDesc.dwParam1 = c;

                Enqueue(new QueueElem(false, eventDesc));
            }

            /// <summary>
            /// Execute all events
            /// </summary>
            public void ExecuteAllWithMouseEvent(VisualEditor editor, MessageType mtType, int xIn, int yIn)
            {
                try
                {
                    _nExecuting++;
                    // The new mouse event is queued behind any pending events, so earlier input is
                    // handled first.
                    EnqueueMouseEvent(mtType, xIn, yIn, editor._onlineRenderer != null);

                    ExecuteAll(editor);
                }
                finally
                {
                    _nExecuting--;
                }
            }

			/// <summary>
			/// Execute all events
			/// </summary>
			public void ExecuteAll(VisualEditor editor)
            {
                try
                {
                    _nExecuting++;

                    // The count is checked on each pass, so anything queued while draining is
                    // executed in the same call.
                    while (_queue.Count > 0)
                    {
                        var elem = Dequeue();
                        if (elem.Mouse)
                        {
                            ExecuteMouse(editor, elem.EventDesc);
                        }
                        else
                        {
                            ExecuteKey(editor, elem.EventDesc);
                        }
                    }

                    // Invalidate followed by Update repaints synchronously while a drag is under
                    // way, unless the editor suppresses updates during mouse events.
                    if (!editor._bPreventUpdateDuringMouseEvents)
                    {
                        if (editor._dragInfo.DuringDragOperation)
                        {
                            editor.Invalidate();
                            editor.Update();
                        }
                    }

                    // Refreshed for any drag type other than IDLE, independent of the update
                    // suppression checked above.
                    if (editor._dragInfo.ObjectDrag != DragType.IDLE)
                    {
                        editor.UpdatePropertyView();
                    }
                }
                finally
                {
                    _nExecuting--;
                }
            }

            private void Enqueue(QueueElem elem)
            {
                _queue.Enqueue(elem);
                _lastQueueElem = elem;
            }

            /// <summary>
            /// Clearing _lastQueueElem once the queue is empty stops a later mouse move from being
            /// merged into an element already taken out for execution, which would lose that move.
            /// </summary>
            private QueueElem Dequeue()
            {
                var elem = _queue.Dequeue();
                if (_queue.Count == 0)
                {
                    _lastQueueElem = null;
                }
                return elem;
            }

            /// <summary>
            /// Without an online renderer, key events are discarded.
            /// </summary>
            private void ExecuteKey(VisualEditor editor, EventDescription eventDescription)
            {
                if (editor._onlineRenderer != null)
                {
                    editor._onlineRenderer.HandleKey(eventDescription);

                    s_scheduler.Boost(editor.OnMonitoringTick);
                }
            }

            /// <summary>
            /// Maps the window-message tags back to MessageType; any other tag was stored as a
            /// MessageType value to begin with and is cast back.
            /// </summary>
            private void ExecuteMouse(VisualEditor editor, EventDescription eventDescription)
            {
                MessageType mtType;
                switch (eventDescription.dwTag)
                {
                    case (uint)MouseMessages.WM_LBUTTONDOWN:
                        mtType = MessageType.MouseDown;
                        break;
                    case (uint)MouseMessages.WM_LBUTTONUP:
                        mtType = MessageType.MouseUp;
                        break;
                    case (uint)MouseMessages.WM_MOUSEMOVE:
                        mtType = MessageType.MouseMove;
                        break;
                    default:
                        mtType = (MessageType)eventDescription.dwTag;
                        break;
                }

                editor.HandleMouse(mtType, new Point((int)eventDescription.dwParam1, (int)eventDescription.dwParam2));
            }

            public bool Executing
            {
                get { return _nExecuting > 0; }
            }

            /// <summary>
            /// Initialised when the queue is created; this class never updates it itself.
            /// </summary>
            public DateTime LastCallTime { get; set; } = DateTime.Now;
        }
        /// <summary>
        /// Routes mouse events to an element being drawn by mouse until the element reports
        /// creation complete, then finishes placement and returns the editor to the pointer tool.
        /// </summary>
        private class CreateElementByMouse
        {
            private readonly IToolBoxItem _toolBoxItem;
            private readonly VisualEditor _ed;

            internal CreateElementByMouse(VisualEditor ed, IVisualElem elem, IToolBoxItem toolBoxItem)
            {
                Guard.NotNull(ed, "ed");

                Debug.Assert(elem != null, "elem != null");
                Debug.Assert(toolBoxItem != null, "toolBoxItem != null");

                _ed = ed;
                this.Element = elem;
                _toolBoxItem = toolBoxItem;
            }

            internal IVisualElem Element { get; private set; }

            /// <summary>
            /// Returns the element's finished flag. Once finished, clearing _createElemByMouse ends
            /// the routing, the new element becomes the only and first selection, its configuration
            /// dialog is scheduled, and focus, property view and display are refreshed.
            /// </summary>
            internal bool HandleMouseOnCreate(VisualEditor visualEditor, MessageType mtType, int x, int y)
            {
                Debug.Assert(visualEditor != null, "visualEditor != null");

                bool bFinished = Element.HandleMouseOnCreate(visualEditor, mtType, x, y);
                if (bFinished)
                {
                    // Applies the editor's placement limits to the final position before the
                    // element is selected.
                    _ed.DragOffsetElemWithLimitations(Element, x, y, false);

                    visualEditor.SelectPointerTool(_toolBoxItem);

                    visualEditor._createElemByMouse = null;
                    visualEditor.SelectAll(false);
                    Element.Selected = true;
                    IVisualElem15 elem15 = Element as IVisualElem15;
                    if (elem15 != null)
                    {
                        elem15.FirstSelected = true;
                    }
                    visualEditor.ScheduleOpenElementSpecificConfigurationDialog(Element);

                    visualEditor.Focus();
                    visualEditor.UpdatePropertyView();
                    visualEditor.Invalidate();
                }

                return bFinished;
            }
        }
        /// <summary>
        /// Defers online-mode adaptation while the editor is hidden, once notifications have been
        /// enabled, and replays it on the next visible notification.
        /// </summary>
        private class VisibilityInfoForOnlineHandling
        {
            private bool _visible;
            private bool _visibilityActive;
            private bool _shouldAdaptOnlineMode;
            private bool _reconnect;
            private VisualEditor _owningEd;

            internal VisibilityInfoForOnlineHandling(VisualEditor owningEd)
            {
                Debug.Assert(owningEd != null, "owningEd != null");
                _owningEd = owningEd;
            }

            internal bool Visible => _visible;

            /// <summary>
            /// Returns true when the caller must not adapt now. A later deferred call overwrites
            /// the stored reconnect flag, so only the last request is replayed.
            /// </summary>
            internal bool DelayAdaptOnlineMode(bool bReconnect)
            {
                if (_visibilityActive && false == _visible)
                {
                    _shouldAdaptOnlineMode = true;
                    _reconnect = bReconnect;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The pending flag is cleared before visibility is checked, so a pending adaptation is
            /// dropped if the next notification reports hidden.
            /// </summary>
            internal void NotifyVisibilityChanged(bool visible)
            {
                _visible = visible;
                if (_shouldAdaptOnlineMode)
                {
                    _shouldAdaptOnlineMode = false;
                    if (_visible)
                    {
                        _owningEd.SafeAdaptOnlineMode(true, _reconnect);
                    }
                }
            }

            internal void Enable()
            {
                _visibilityActive = true;
            }
        }
        /// <summary>
        /// Wraps the online flag so that setting it only acts on a real change: going online resets
        /// the cursor to an arrow, and either direction raises the editor's online-mode-changed
        /// notification.
        /// </summary>
        private class OnlineStateHelper
        {
            private VisualEditor _editor;
            private bool _online;

            internal OnlineStateHelper(VisualEditor ed)
            {
                Debug.Assert(ed != null, "ed != null");
                _editor = ed;
            }

            internal bool Online
            {
                get { return _online; }
                set
                {
                    bool before = _online;
                    _online = value;
                    if (_online != before)
                    {
                        if (_online)
                        {
                            _editor.Cursor = Cursors.Arrow;
                        }
                        _editor.RaiseOnlineModeChanged();
                    }
                }
            }
        }
        /// <summary>
        /// Prepares the project for a trend element: ensures the application has a trend recording
        /// manager, adds a trend recording named after the element's trace packet, and inserts the
        /// storage access library.
        /// </summary>
        private class TrendElementCreation
        {
            private readonly VisualEditor _parent;
            private readonly IVisualElem _elem;
            private readonly Guid _gdApplication;

            internal TrendElementCreation(VisualEditor parent, IVisualElem visElem, Guid guidApplication)
            {
                Debug.Assert(parent != null, "parent != null");
                Debug.Assert(visElem != null, "visElem != null");

                _parent = parent;
                _elem = visElem;
                _gdApplication = guidApplication;
            }

            private int ProjectHandle => _parent.ProjectHandle;

            /// <summary>
            /// Order matters: the recording step needs exactly one manager under the application,
            /// which the first step provides.
            /// </summary>
            internal void InsertObjectsIfNecessary()
            {
                InsertTrendRecordingManagerIfNecessary();
                InsertTrendRecordingIfNecessary();
                InsertTrendStorageAccessLibraryIfNecessary();
            }

            private void InsertTrendRecordingIfNecessary()
            {
                // With an empty application guid no recording is added.
                if (_gdApplication != Guid.Empty)
                {
                    var application = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, _gdApplication);
                    var trendRecordingMgr = APEnvironment.ObjectMgrUtilities.GetAllObjects(ProjectHandle, typeof(ITrendRecordingManagerObject), _gdApplication);
                    Debug.Assert(1 == trendRecordingMgr.Count, "Please call InsertTrendRecordingManagerIfNecessary before calling InsertTrendRecordingIfNecessary");
                    // Proceeds only with exactly one manager; with none or several, nothing is
                    // added.
                    if (1 == trendRecordingMgr.Count)
                    {
                        var trendRecordingMgrGuid = trendRecordingMgr[0].MetaObject.ObjectGuid;
                        string packetName = null;
                        var traceMbr = _elem.GetVisualElemMember("Trace");
                        ITraceMgrPacketContainer cont = null;
                        ITraceMgrPacket tracePacket = null;
                        if (traceMbr != null && traceMbr.Value != null)
                        {
                            cont = traceMbr.Value as ITraceMgrPacketContainer;
                        }
                        if (cont != null && cont.Packet != null)
                        {
                            tracePacket = cont.Packet;
                            packetName = tracePacket.PacketName;
                        }
                        // Without a trace packet name no recording is created and the element
                        // stays unlinked.
                        if (!string.IsNullOrEmpty(packetName))
                        {
                            var existingTrendRecordings = APEnvironment.ObjectMgrUtilities.GetAllObjects(ProjectHandle, typeof(ITrendRecordingObject2), trendRecordingMgrGuid);

                            // Dictionary used as a set of existing recording names; Add throws on
                            // a duplicate name, which the empty catch swallows.
                            var existingNames = new Dictionary<string, object>();
                            foreach (var obj in existingTrendRecordings)
                            {
                                try
                                {
                                    existingNames.Add(obj.MetaObject.Name, null);
                                }
                                catch { ;}
                            }
                            var hasBeenRenamed = false;
                            // Renames until the name is free: trailing digits are incremented,
                            // otherwise _1 is appended. Example: Trend9 taken gives Trend10; Trend
                            // taken gives Trend_1, and if that is taken too, Trend_2.
                            while (existingNames.ContainsKey(packetName))
                            {
                                hasBeenRenamed = true;
                                var caArr = packetName.ToCharArray();
                                int i = caArr.Length - 1;
                                // Scans back over trailing digits but stops at index 0, so i ends
                                // on the last non-digit before them; for Trend9, i stops at the
                                // final d.
                                for (; Char.IsDigit(caArr[i]) && i > 0; --i) ;
                                if (i < caArr.Length - 1)
                                {
                                    var num = caArr.Length - 1 - i;
                                    var numPart = packetName.Substring(i + 1, num);
                                    var appendix = packetName.Substring(0, i + 1);
                                    var oldVal = int.Parse(numPart);
                                    ++oldVal;
                                    packetName = string.Format("{0}{1}", appendix, oldVal);
                                }
                                else
                                {
                                    packetName += "_1";
                                }
                            }
                            // Writes the new name back to the element's own packet so element and
                            // recording agree; tracePacket is always set here because packetName
                            // is non-empty only when it was read from it.
                            if (hasBeenRenamed)
                            {
                                tracePacket.PacketName = packetName;
                            }


                            // The new recording gets its own default packet named like the
                            // element's, at most 10 variables, a store interval of 10000 ms and a
                            // 16 MB size limit; recording mode Stop is set only when the object
                            // implements ITrendRecordingObject3.
                            var trendRecordingObj = APEnvironment.CreateTrendRecordingObject();
                            var packet = APEnvironment.CreateTraceMgrPacket();
                            trendRecordingObj.Packet = packet.CreateDefaultInstance();
                            trendRecordingObj.Packet.PacketName = packetName;
                            trendRecordingObj.MaxNumberOfVariables = 10;
                            trendRecordingObj.StoreEveryNMilliseconds = 10000;
                            var sizeLimit = APEnvironment.CreateStorageSizeLimit();
                            sizeLimit.Unit = StorageSizeUnit.MB;
                            sizeLimit.Size = 16;
                            trendRecordingObj.Limit = sizeLimit;
                            var trendRecordingObj3 = trendRecordingObj as ITrendRecordingObject3;
                            if (trendRecordingObj3 != null)
                            {
                                trendRecordingObj3.RecordingMode = ETrendRecordingMode.Stop;
                            }
                            var objGuid = Guid.NewGuid();
                            APEnvironment.ObjectMgr.AddObject(ProjectHandle, trendRecordingMgrGuid, objGuid, trendRecordingObj, packetName, -1);
                            // Links are written only for elements implementing IVisualElem8: the
                            // recording name into m_sTrendRecording, and the application guid and
                            // full name into m_sApplication.
                            var visElem8 = _elem as IVisualElem8;
                            if (visElem8 != null)
                            {
                                traceMbr = visElem8.GetVisualElemMember("m_sTrendRecording", true, packetName);
                                if (traceMbr != null)
                                {
                                    traceMbr.Value = packetName;
                                }
                                var obj = APEnvironment.CreateNameGuidObject();
                                traceMbr = visElem8.GetVisualElemMember("m_sApplication", true, obj);
                                if (traceMbr != null && traceMbr.Value is INameGuidObject)
                                {
                                    obj = (INameGuidObject)traceMbr.Value;
                                    obj.Guid = _gdApplication;
                                    var appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(application.ProjectHandle, application.ObjectGuid);
                                    obj.Name = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(appStub);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Finds or creates the application's trend recording manager and registers a cyclic
            /// trend recording call in the task configuration under it.
            /// </summary>
            private void InsertTrendRecordingManagerIfNecessary()
            {
                if (_gdApplication != Guid.Empty)
                {
                    var trendRecordingMgrGuid = _parent._metaObject.ObjectGuid;
                    var application = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, _gdApplication);
                    // No manager child yet: a new one is added with a fresh guid; otherwise the
                    // first one found is used.
                    if (0 == APEnvironment.ObjectMgrUtilities.GetChildObjectCount(application.Object, typeof(ITrendRecordingManagerObject)))
                    {
                        var trendRecordingMgr = APEnvironment.CreateTrendRecordingMgrObject();
                        trendRecordingMgrGuid = Guid.NewGuid();
                        APEnvironment.ObjectMgr.AddObject(ProjectHandle, _gdApplication, trendRecordingMgrGuid, trendRecordingMgr, "Trend Recording Manager", -1);
                    }
                    else
                    {
                        trendRecordingMgrGuid = APEnvironment.ObjectMgrUtilities.GetAllObjects(ProjectHandle, typeof(ITrendRecordingManagerObject), application.ObjectGuid)[0].MetaObject.ObjectGuid;
                    }
                    // Configure Task/ configure cyclic call "TrendRecording"
                    var utils = APEnvironment.CreateTaskConfigUtilities();
                    // Task setup runs every time, for a newly created manager as well as an
                    // existing one.
                    utils.Initialize(ProjectHandle, trendRecordingMgrGuid);
                    utils.AddTask(@"VisuTrendStorageAccess.GlobalInstances.g_TrendRecordingManager.CyclicCall", "TrendRecordingTask", "trendrecording", 100, false, false);
                }
            }


            private void InsertTrendStorageAccessLibraryIfNecessary()
            {
                LibraryUtility.TryToInsertTrendStorageAccessLibrary(ProjectHandle, _gdApplication);
            }
        }
        #region Cursors

        /// <summary>
        /// Static one-pixel pens shared by every editor instance.
        /// </summary>
        private static System.Drawing.Pen _penSelectionBlack = new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.Black), 1);
        private static System.Drawing.Pen _penSelectionWhite = new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.White), 1);
        #endregion

        private static int DRAG_OFFSET = 2; // this many pixel (in both directions) must be mouse moved to activate a drag operation
        private static int KEYOFFSET_BIGSTEP = 10;


        #region Enumerations

        public enum CursorType
        {
            /// <summary>Arrow cursor</summary>
            ARROW = 0,
            /// <summary>Mouse hand</summary>
            HAND = 1,
            /// <summary>Move selected elements</summary>
            MOVE = 2, 
            /// <summary>Modify selected Elements</summary>
            MODIFY = 3,
            /// <summary>
            /// All changes routed to the Paint-Command
            /// </summary>
            EDIT = 4,
            /// <summary>Cursor: Left arrow</summary>
            LEFT = 5,
            /// <summary>Cursor: Right arrow</summary>
            RIGHT = 6,
            /// <summary>Cursor: Up arrow</summary>
            UP = 7,
            /// <summary>Cursor: Down arrow</summary>
            DOWN = 8
        };

        #endregion
        #region Group
        private delegate void GroupHandler(System.Guid gdGroup, IEnumerable<Guid> affectedElems);
        #endregion
        #region Ungroup
        private delegate void UngroupHandler(System.Guid gdGroup, IEnumerable<Guid> affectedElems, bool moveOnly);
        #endregion
        #endregion
        #region VoidDelegate

        private delegate void VoidDelegate();

        #endregion



    }

    #region VisualEditorFactory
    /// <summary>
    /// The TypeGuid attribute identifies the factory; the static TypeGuid property reads it back.
    /// </summary>
    [TypeGuid("{B51CE6DB-A985-4e51-A095-76663B0CAFD2}")]
    public class VisualEditorFactory : IModelessEditorViewFactory
    {
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        #region IEditorViewFactory Members

        /// <summary>
        /// Each call returns a new CompoundVisualEditor instance.
        /// </summary>
        public IEditorView Create()
        {
            return new CompoundVisualEditor();
        }

        /// <summary>
        /// Matches by full interface name only; the embedded interface name is ignored.
        /// </summary>
        public bool CanAcceptObject(string stObjectItf, string stEmbeddedObjectItf)
        {
            return stObjectItf == typeof(IVisualObject).FullName;
        }

        /// <summary>
        /// Accepts IVisualObject and any type assignable to it; embedded types are ignored.
        /// </summary>
        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            return typeof(IVisualObject).IsAssignableFrom(objectItfType);
        }

        /// <summary>
        /// Same icon as SmallIcon.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return _resourceMgr.GetString("VisualEditorFactory_Description"); }
        }

        public string Name
        {
            get { return Strings.Visualization_Name; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return Icons.VisuIconSmall; }
        }

        #endregion
        /// <summary>
        /// Reads the TypeGuid attribute declared on this class through reflection on each access.
        /// </summary>
        public static System.Guid TypeGuid
        {
            get
            {
                return ((TypeGuidAttribute)typeof(VisualEditorFactory).GetCustomAttributes(
                    typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
    }
    #endregion
}
