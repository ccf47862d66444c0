using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.DataSourcesObject;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem.Trace.Variable;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualStyles;


namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    static class Utils
    {
        #region Localized names and icon names

        private static Dictionary<TriggerEdge, String> s_htTriggerEdgeNames;
        private static Dictionary<TriggerEdge, String> s_htTriggerEdgeIconNames;
        private static Dictionary<ELineType, String> s_htLineTypeNames;
        private static Dictionary<ELineType, String> s_htLineTypeIconNames;
        private static Dictionary<EPointTypeDisplay, String> s_htPointTypeNames;
        private static Dictionary<EPointTypeDisplay, String> s_htPointTypeIconNames;
        private static Dictionary<EPenStyle, String> s_htLineStyleNames;
        private static Dictionary<EPenStyle, String> s_htLineStyleIconNames;
        private static Dictionary<Byte, String> s_htLineWidthIconNames;
        private static Dictionary<ECurveType, String> s_hCurveType;

        static Utils()
        {
            // This table is the single mapping used in both conversion directions. Each EPointType
            // and each EPointTypeDisplay must appear at most once, or the first match wins.
            s_PointType = new S_EPointType[] {
                   new S_EPointType() { ePt = EPointType.Dot, ePtDisp = EPointTypeDisplay.Dot },
                   new S_EPointType() { ePt = EPointType.Cross, ePtDisp = EPointTypeDisplay.Cross },
                   new S_EPointType() { ePt = EPointType.None, ePtDisp = EPointTypeDisplay.None },
                   new S_EPointType() { ePt = EPointType.BigCircle, ePtDisp = EPointTypeDisplay.BigCircle },
                   new S_EPointType() { ePt = EPointType.SmallCircle, ePtDisp = EPointTypeDisplay.SmallCircle } };

            s_htTriggerEdgeNames = new Dictionary<TriggerEdge, String>();
            s_htTriggerEdgeIconNames = new Dictionary<TriggerEdge, String>();
            s_htTriggerEdgeNames.Add(TriggerEdge.Positive, Strings.TriggerEdgePositive);
            s_htTriggerEdgeNames.Add(TriggerEdge.Negative, Strings.TriggerEdgeNegative);
            s_htTriggerEdgeNames.Add(TriggerEdge.Both, Strings.TriggerEdgeBoth);
            s_htTriggerEdgeIconNames.Add(TriggerEdge.Positive, "PELTELOR.ElreVia.VisualElem.Resources.EdgeRaising.ico");
            s_htTriggerEdgeIconNames.Add(TriggerEdge.Negative, "PELTELOR.ElreVia.VisualElem.Resources.EdgeFalling.ico");
            s_htTriggerEdgeIconNames.Add(TriggerEdge.Both, "PELTELOR.ElreVia.VisualElem.Resources.EdgeBoth.ico");

            s_htLineTypeNames = new Dictionary<ELineType, String>();
            s_htLineTypeIconNames = new Dictionary<ELineType, String>();
            s_htLineTypeNames.Add(ELineType.Line, Strings.LineTypeLine);
            s_htLineTypeNames.Add(ELineType.Step, Strings.LineTypeStep);
            s_htLineTypeNames.Add(ELineType.None, Strings.LineTypeNone);
            s_htLineTypeIconNames.Add(ELineType.Line, "PELTELOR.ElreVia.VisualElem.Resources.LineLine.ico");
            s_htLineTypeIconNames.Add(ELineType.Step, "PELTELOR.ElreVia.VisualElem.Resources.LineStep.ico");
            s_htLineTypeIconNames.Add(ELineType.None, "PELTELOR.ElreVia.VisualElem.Resources.None.ico");

            s_htLineStyleNames = new Dictionary<EPenStyle, String>();
            s_htLineStyleIconNames = new Dictionary<EPenStyle, String>();
            s_htLineStyleNames.Add(EPenStyle.Solid, Strings.TracePenStyleSolid);
            s_htLineStyleNames.Add(EPenStyle.Dashed, Strings.TracePenStyleDashed);
            s_htLineStyleNames.Add(EPenStyle.Dotted, Strings.TracePenStyleDotted);
            s_htLineStyleNames.Add(EPenStyle.DashDotted, Strings.TracePenStyleDashDotted);
            s_htLineStyleNames.Add(EPenStyle.DashDotDotted, Strings.TracePenStyleDashDotDotted);
            s_htLineStyleIconNames.Add(EPenStyle.Solid, "PELTELOR.ElreVia.VisualElem.Resources.PenStyleSolid.ico");
            s_htLineStyleIconNames.Add(EPenStyle.Dashed, "PELTELOR.ElreVia.VisualElem.Resources.PenStyleDashed.ico");
            s_htLineStyleIconNames.Add(EPenStyle.Dotted, "PELTELOR.ElreVia.VisualElem.Resources.PenStyleDotted.ico");
            s_htLineStyleIconNames.Add(EPenStyle.DashDotted, "PELTELOR.ElreVia.VisualElem.Resources.PenStyleDashDotted.ico");
            s_htLineStyleIconNames.Add(EPenStyle.DashDotDotted, "PELTELOR.ElreVia.VisualElem.Resources.PenStyleDashDotDotted.ico");

            s_hCurveType = new Dictionary<ECurveType, string>();
            s_hCurveType.Add(ECurveType.Line, Strings.TraceChartTypeLine);
            s_hCurveType.Add(ECurveType.Area, Strings.TraceChartTypeArea);

            s_htLineWidthIconNames = new Dictionary<Byte, String>();
            // The key range 1 to 16 must match the LineWidth icon resources that are embedded.
            for (Byte byLineWidth = 1; byLineWidth <= 16; byLineWidth++)
            {
                s_htLineWidthIconNames.Add(byLineWidth, String.Format("PELTELOR.ElreVia.VisualElem.Resources.LineWidth{0}.ico", byLineWidth));
            }

            s_htPointTypeNames = new Dictionary<EPointTypeDisplay, String>();
            s_htPointTypeNames.Add(EPointTypeDisplay.Dot, Strings.PointTypeDot);
            s_htPointTypeNames.Add(EPointTypeDisplay.Cross, Strings.PointTypeCross);
            s_htPointTypeNames.Add(EPointTypeDisplay.BigCircle, Strings.PointTypeBigCircle);
            s_htPointTypeNames.Add(EPointTypeDisplay.SmallCircle, Strings.PointTypeSmallCircle);
            s_htPointTypeNames.Add(EPointTypeDisplay.None, Strings.PointTypeNone);

            s_htPointTypeIconNames = new Dictionary<EPointTypeDisplay, String>();
            s_htPointTypeIconNames.Add(EPointTypeDisplay.Dot, "PELTELOR.ElreVia.VisualElem.Resources.PointDot.ico");
            s_htPointTypeIconNames.Add(EPointTypeDisplay.Cross, "PELTELOR.ElreVia.VisualElem.Resources.PointCross.ico");
            s_htPointTypeIconNames.Add(EPointTypeDisplay.BigCircle, "PELTELOR.ElreVia.VisualElem.Resources.PointBigCircle.ico");
            s_htPointTypeIconNames.Add(EPointTypeDisplay.SmallCircle, "PELTELOR.ElreVia.VisualElem.Resources.PointSmallCircle.ico");
            s_htPointTypeIconNames.Add(EPointTypeDisplay.None, "PELTELOR.ElreVia.VisualElem.Resources.None.ico");
        }

        /// <summary>
        /// Returns the localized name of the specified trigger edge.
        /// </summary>
        /// <param name="eTriggerEdge">Trigger edge for that the localized name is requested.</param>
        /// <returns>Localized name.</returns>
        internal static String GetLocalizedName(TriggerEdge eTriggerEdge)
        {
            String stLocalizedName = null;
            s_htTriggerEdgeNames.TryGetValue(eTriggerEdge, out stLocalizedName);
            return stLocalizedName;
        }

        /// <summary>
        /// Returns the localized name for the specified point type.
        /// </summary>
        /// <param name="ePointType">Point type for that the localized name is requested.</param>
        /// <returns>Localized name.</returns>
        internal static String GetLocalizedName(EPointTypeDisplay ePointType)
        {
            String stLocalizedName = null;
            s_htPointTypeNames.TryGetValue(ePointType, out stLocalizedName);
            return stLocalizedName;
        }

        /// <summary>
        /// Returns the localized name of the specified line type.
        /// </summary>
        /// <param name="eLineType">Line type for that the localized name is requested.</param>
        /// <returns>Localized name.</returns>
        internal static String GetLocalizedName(ELineType eLineType)
        {
            String stLocalizedName = null;
            s_htLineTypeNames.TryGetValue(eLineType, out stLocalizedName);
            return stLocalizedName;
        }

        /// <summary>
        /// Returns the localized name for the specified pen style.
        /// </summary>
        /// <param name="ePenStyle">Pen style for that the localized name is requested.</param>
        /// <returns>Localized name.</returns>
        internal static String GetLocalizedName(EPenStyle ePenStyle)
        {
            String stLocalizedName = null;
            s_htLineStyleNames.TryGetValue(ePenStyle, out stLocalizedName);
            return stLocalizedName;
        }

        /// <summary>
        /// Returns the localized name for the specified curve type.
        /// </summary>
        /// <param name="type">Curve type for that the localized name is requested.</param>
        /// <returns>Localized name.</returns>
        internal static String GetLocalizedName(ECurveType type)
        {
            string name = null;
            s_hCurveType.TryGetValue(type, out name);
            return name;
        }
        #endregion

        #region Icons

        /// <summary>
        /// Returns a trigger edge icon.
        /// </summary>
        /// <param name="eTriggerEdge">Trigger edge for that the icon is requested.</param>
        /// <returns>Icon object.</returns>
        internal static Icon GetIcon(TriggerEdge eTriggerEdge)
        {
            Icon icon = null;
            String stIconName = null;
            s_htTriggerEdgeIconNames.TryGetValue(eTriggerEdge, out stIconName);
            // A missing entry gives null, and then no resource lookup is made.
            if (!String.IsNullOrEmpty(stIconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), stIconName);
            }
            return icon;
        }

        /// <summary>
        /// Returns a line type icon.
        /// </summary>
        /// <param name="eLineType">Line type for that the icon is requested.</param>
        /// <returns>Icon object.</returns>
        internal static Icon GetIcon(ELineType eLineType)
        {
            Icon icon = null;
            String stIconName = null;
            s_htLineTypeIconNames.TryGetValue(eLineType, out stIconName);
            if (!String.IsNullOrEmpty(stIconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), stIconName);
            }
            return icon;
        }

        /// <summary>
        /// Returns a pen style icon.
        /// </summary>
        /// <param name="ePenStyle">Pen style for that the icon is requested.</param>
        /// <returns>Icon object.</returns>
        internal static Icon GetIcon(EPenStyle ePenStyle)
        {
            Icon icon = null;
            String stIconName = null;

            s_htLineStyleIconNames.TryGetValue(ePenStyle, out stIconName);
            if (!String.IsNullOrEmpty(stIconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), stIconName);
            }

            return icon;
        }

        /// <summary>
        /// Returns a line width icon.
        /// </summary>
        /// <param name="byLineWidth">Line width for that the icon is requested.</param>
        /// <returns>Icon object.</returns>
        internal static Icon GetIcon(Byte byLineWidth)
        {
            // Icons exist only for widths 1 to 16, so wider lines show the width-16 icon. A width
            // of 0 finds no icon and returns null.
            byLineWidth = Math.Min(byLineWidth, (byte)16);  // in Trace max 16 icons are stored
            Icon icon = null;
            String stIconName = null;
            s_htLineWidthIconNames.TryGetValue(byLineWidth, out stIconName);
            if (!String.IsNullOrEmpty(stIconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), stIconName);
            }

            return icon;
        }

        /// <summary>
        /// Returns a point type icon.
        /// </summary>
        /// <param name="ePointType">Point type for that the icon is requested.</param>
        /// <returns>Icon object.</returns>
        internal static Icon GetIcon(EPointTypeDisplay ePointType)
        {
            Icon icon = null;
            String stIconName = null;
            s_htPointTypeIconNames.TryGetValue(ePointType, out stIconName);
            if (!String.IsNullOrEmpty(stIconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), stIconName);
            }

            return icon;
        }

        #endregion

        #region Trace Settings

        /// <summary>
        /// Pure point types draw no connecting line. Unlisted graph types fall back to a plain
        /// line.
        /// </summary>
        internal static ELineType ConvertToLineType(EGraphType eGraphType)
        {
            ELineType eLineType = ELineType.None;

            switch (eGraphType)
            {
                case EGraphType.LineWithPoints:
                case EGraphType.Lines:
                case EGraphType.LinesWithCrosses:
                case EGraphType.LinesWithBigCircle:
                case EGraphType.LinesWithSmallCircle:
                    eLineType = ELineType.Line;
                    break;

                case EGraphType.StepWithPoints:
                case EGraphType.Step:
                case EGraphType.StepWithCrosses:
                case EGraphType.StepWithBigCircle:
                case EGraphType.StepWithSmallCircle:
                    eLineType = ELineType.Step;
                    break;

                case EGraphType.Cross:
                case EGraphType.Point:
                case EGraphType.BigCircle:
                case EGraphType.SmallCircle:
                    eLineType = ELineType.None;
                    break;

                default:
                    eLineType = ELineType.Line; // default: Line
                    break;
            }

            return eLineType;
        }

        /// <summary>
        /// Line and Step without a point suffix mark samples with a dot. The NoPoint variants and
        /// unlisted types map to None.
        /// </summary>
        internal static EPointType ConvertToPointType(EGraphType eGraphType)
        {
            EPointType ePointType = EPointType.None;

            switch (eGraphType)
            {
                case EGraphType.LineWithPoints:
                case EGraphType.StepWithPoints:
                case EGraphType.Point:
                    ePointType = EPointType.Dot;
                    break;

                case EGraphType.Cross:
                case EGraphType.LinesWithCrosses:
                case EGraphType.StepWithCrosses:
                    ePointType = EPointType.Cross;
                    break;

                case EGraphType.BigCircle:
                case EGraphType.LinesWithBigCircle:
                case EGraphType.StepWithBigCircle:
                    ePointType = EPointType.BigCircle;
                    break;

                case EGraphType.SmallCircle:
                case EGraphType.LinesWithSmallCircle:
                case EGraphType.StepWithSmallCircle:
                    ePointType = EPointType.SmallCircle;
                    break;

                default:
                    ePointType = EPointType.None; // default: None
                    break;
            }

            return ePointType;
        }

        private struct S_EPointType
        {
            public EPointType ePt;
            public EPointTypeDisplay ePtDisp;
        }

        private static S_EPointType[] s_PointType;

        /// <summary>
        /// Converts a EPointType (used in VisualElements) to the corresponding EPointTypeDisplay.
        /// </summary>
        /// <param name="eIn">Point type for that the corresponding EPointTypeDisplay is requested.</param>
        /// <returns>EPointTypeDisplay object.</returns>
        internal static EPointTypeDisplay PointType_to_PointTypeDisplay(EPointType eIn)
        {
            EPointTypeDisplay eOut = EPointTypeDisplay.None;
            for (int i = 0; i < s_PointType.Length; i++)
            {
                if (s_PointType[i].ePt == eIn)
                {
                    eOut = s_PointType[i].ePtDisp;
                    break;
                }
            }
            return eOut;
        }

        /// <summary>
        /// Converts a EPointTypeDisplay to the corresponding EPointType (used in VisualElements).
        /// </summary>
        /// <param name="eIn">Point type for that the corresponding EPointType is requested.</param>
        /// <returns>EPointType.</returns>
        internal static EPointType PointTypeDisplay_to_PointType(EPointTypeDisplay eIn)
        {
            EPointType eOut = EPointType.None;
            for (int i = 0; i < s_PointType.Length; i++)
            {
                if (s_PointType[i].ePtDisp == eIn)
                {
                    eOut = s_PointType[i].ePt;
                    break;
                }
            }
            return eOut;
        }
        #endregion

        #region Intelligent Code Editor

        /// <summary>
        /// The editor takes the panel's colors before the panel's own background is switched to
        /// white. The 1-pixel top padding leaves a border line around the docked editor.
        /// </summary>
        internal static ISingleLineIECTextEditor6 CreateIECEditor(Panel panel, EventHandler textChanged, bool bEnableIntelliSense, IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
        {
            ISingleLineIECTextEditor6 iece = APEnvironment.CreateSingleLineIECTextEditor();

            iece.AcceptsEnter = false; // if enter is accepted the text box is resized by the editor for each new line
            iece.AcceptsTab = false; // tab must not enter any text
            iece.AcceptsEscape = false; // when the user hits escape if window shouldn't be closed
            iece.InputAssistantCategories = inputAssistantCategories;
            // set editor's attributes as attributes of panel
            iece.Font = panel.Font;
            iece.BackColor = panel.BackColor;
            iece.ForeColor = panel.ForeColor;

            iece.Text = String.Empty;
            if (bEnableIntelliSense)
            {
                iece.SetIntelliSenseItemsCallback(callback);
            }
            iece.Control.Dock = DockStyle.Fill;
            iece.TextChanged += textChanged;

            // This is set after the copy above, so the editor keeps the panel's original
            // background color.
            panel.BackColor = Color.White;
            panel.DockPadding.Top = 1;
            panel.Controls.Add(iece.Control);

            return iece;
        }


        #endregion

        #region Parse

        /// <summary>
        /// Tries to parse a string to an unsigned integer value.
        /// </summary>
        /// <param name="stValue">String to parse.</param>
        /// <param name="ui">Is set to the parsed unsigned integer value if the method returns true.</param>
        /// <returns>Returns true if the string was uint parseable, otherwise false.</returns>
        internal static bool ParseUInt(String stValue, out uint ui)
        {
            // NumberStyles.None rejects signs, whitespace and group separators, so " 5" and "+5"
            // fail. A null string returns false.
            return uint.TryParse(stValue, NumberStyles.None, NumberFormatInfo.InvariantInfo, out ui);
        }

        #endregion

        #region Trace

        /// <summary>
        /// Milliseconds wins when both resolution flags are set. With neither flag set the result
        /// is milliseconds, so this returns true only when the microsecond flag is set and the
        /// millisecond flag is not.
        /// </summary>
        internal static bool IsResolutionMicroseconds(ITraceMgrPacket traceMgrPacket)
        {
            PacketFlags flags = traceMgrPacket.PacketFlags;

            // Default
            PELTELOR.ElreVia.VisualElem.Trace.Resolution eResolution = PELTELOR.ElreVia.VisualElem.Trace.Resolution.MilliSeconds;

            if ((flags & PacketFlags.Timestamp_MS) != 0)
            {
                eResolution = PELTELOR.ElreVia.VisualElem.Trace.Resolution.MilliSeconds;
            }
            else if ((flags & PacketFlags.Timestamp_US) != 0)
            {
                eResolution = PELTELOR.ElreVia.VisualElem.Trace.Resolution.MicroSeconds;
            }

            return PELTELOR.ElreVia.VisualElem.Trace.Resolution.MicroSeconds == eResolution;
        }

        /// <summary>
        /// Sizes the trace buffer so one full time axis fits. Example: 10,000,000 µs axis, 1,000 µs
        /// cycle, every 2nd cycle gives ceil(10,000,000 / 2,000) + 1 = 5,001 entries. The extra
        /// entry holds the sample at both ends of the axis. Returns null when the task cycle time
        /// is unknown, and then the packet is left untouched.
        /// </summary>
        internal static UInt64? CalculateBufferSize(UInt64 ulTimeAxisDurationMicros, UInt64? ulTaskCycleTimeMicros, UInt64 ulMeasureEveryNthCycle, ITraceMgrPacket traceMgrPacketWorkingCopy)
        {
            if (ulTaskCycleTimeMicros != null)
            {
                double dMeasureEvery = (double)ulMeasureEveryNthCycle;
                double dTaskCycleTimeMicros = (double)ulTaskCycleTimeMicros.Value;

                // A zero factor or zero cycle time makes the divisor zero, so the double division
                // gives infinity or NaN instead of throwing.
                double dBufferEntries = (Math.Ceiling((double)ulTimeAxisDurationMicros / (dMeasureEvery * dTaskCycleTimeMicros)) + 1);
                if (dBufferEntries > UInt64.MaxValue)
                {
                    dBufferEntries = UInt64.MaxValue;
                }

                // The result is clamped to UInt64.MaxValue but then narrowed to uint.
                // BufferPerVariable and BufferEntries both get this same narrowed value, and the
                // method returns that value rather than the unclamped count.
                uint ui = (uint)dBufferEntries;
                traceMgrPacketWorkingCopy.BufferPerVariable = ui;
                traceMgrPacketWorkingCopy.BufferEntries = ui;
                return (UInt64)ui;
            }

            return null;
        }

        /// <summary>
        /// Determine the time axis range for acquisition buffer size calculation
        /// </summary>
        /// <param name="axisSettingsX">Time axis settings</param>
        /// <param name="bMicroseconds">true: microseconds, false: milliseconds</param>
        /// <returns>Time axis range in microseconds</returns>
        internal static UInt64 GetTimeAxisRange(IAxisSettings axisSettingsX, bool bMicroseconds)
        {
            double dRange = 0;
            switch (axisSettingsX.Mode)
            {
                case EAxisScaleMode.Fixed:
                    dRange = axisSettingsX.MaxVal - axisSettingsX.MinVal;
                    break;
                case EAxisScaleMode.Auto:
                    dRange = axisSettingsX.MaxVal - axisSettingsX.MinVal;
                    break;
                case EAxisScaleMode.FixedLength:
                    dRange = axisSettingsX.Range;
                    break;
                default:
                    break;
            }
            if (!bMicroseconds)
            {
                // milliseconds -> microseconds
                dRange *= 1000;
            }
            return (UInt64)dRange;
        }

        #endregion

        #region Task

        /// <summary>
        /// Tasks are collected only when exactly one task configuration exists under the
        /// application. With none or several, Guid.Empty is used as the parent for the task search.
        /// Always returns an array, which is empty when no tasks are found.
        /// </summary>
        internal static ITaskWrapper[] DetermineAllTasksOfApplication(int iProjectHandle, Guid gdApplication)
        {
            ITaskWrapper[] arrTaskWrapper = null;

            // Determine task config object
            List<IObject> listTaskConfig = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(ITaskConfigObject), gdApplication);
            Guid gdTaskConfig = Guid.Empty;
            if (1 == listTaskConfig.Count)
            {
                gdTaskConfig = listTaskConfig[0].MetaObject.ObjectGuid;
            }

            // Determine all tasks under task configuration
            List<IObject> listTask = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(ITaskObject), gdTaskConfig);

            if (null != listTask && 0 < listTask.Count)
            {
                arrTaskWrapper = new ITaskWrapper[listTask.Count];
                for (int iTask = 0; iTask < listTask.Count; iTask++)
                {
                    arrTaskWrapper[iTask] = TaskWrapperFactory.Instance.CreateInstance((ITaskObject)listTask[iTask]);
                }
            }
            else
            {
                arrTaskWrapper = new ITaskWrapper[0];
            }
            return arrTaskWrapper;
        }

        /// <summary>
        /// Returns null, not an empty array, when the data source is not an IDataSourceObject2 or
        /// reports no tasks. Callers must tell that case apart from a source with zero tasks.
        /// </summary>
        internal static ITaskWrapper[] DetermineAllTasksOfRemoteApplication(IDataSourceObject datasource)
        {
            ITaskWrapper[] arrTaskWrapper = null;
            IDataSourceObject2 dso = datasource as IDataSourceObject2;
            if (null != dso)
            {
                IEnumerable<DataSourcesObject.Provider.ITaskDescription> arrTaskDescription = dso.Tasks;
                if (null != arrTaskDescription)
                {
                    List<ITaskWrapper> list = new List<ITaskWrapper>();
                    foreach (DataSourcesObject.Provider.ITaskDescription taskDescription in arrTaskDescription)
                    {
                        list.Add(TaskWrapperFactory.Instance.CreateInstance(taskDescription));
                    }

                    arrTaskWrapper = list.ToArray();
                }
            }
            return arrTaskWrapper;
        }

        /// <summary>
        /// The match is ordinal and case-sensitive, and the first task with the name is returned.
        /// Returns null when the list is null or no task matches, and an entry with a null Name
        /// throws.
        /// </summary>
        internal static ITaskWrapper FindTaskByName(String stTaskName, ITaskWrapper[] allTasks)
        {
            ITaskWrapper foundTask = null;
            if (null != allTasks)
            {
                bool bFound = false;
                int iCurrTask = 0;
                while ((!bFound) && (iCurrTask < allTasks.Length))
                {
                    if (allTasks[iCurrTask].Name.Equals(stTaskName))
                    {
                        bFound = true;
                        foundTask = allTasks[iCurrTask];
                    }
                    else
                    {
                        iCurrTask++;
                    }
                }
            }

            return foundTask;
        }

        /// <summary>
        /// Walks up from the application to the device object that owns it. Returns null when no
        /// owner of that type exists.
        /// </summary>
        internal static DeviceObject.IDeviceObject GetDeviceObject(int iProjectHandle, Guid gdApplication)
        {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, gdApplication, typeof(DeviceObject.IDeviceObject));
            if (null != metaObjectStub)
            {
                return APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, metaObjectStub.ObjectGuid).Object as DeviceObject.IDeviceObject;
            }

            return null;
        }

        /// <summary>
        /// Null means either no task has this name or the task itself reports no cycle time.
        /// CalculateBufferSize then leaves the buffer settings unchanged.
        /// </summary>
        internal static UInt64? GetTaskCycleTimeMicros(String stTaskName, ITaskWrapper[] allTasks, int iProjectHandle, Guid gdApplication)
        {
            ITaskWrapper foundTask = FindTaskByName(stTaskName, allTasks);
            if (null == foundTask)
            {
                return null;
            }

            return foundTask.GetTaskCycleTimeMicros(iProjectHandle, gdApplication);
        }

        #endregion

        #region Time Axis

        /// <summary>
        /// The value is converted to microseconds before formatting.
        /// </summary>
        internal static String MillisToStr(double dTMillis)
        {
            return APEnvironment.TraceConfigurationUtilities.TimeToStr(1000 * dTMillis, 1);
        }

        #endregion

        #region FontStyle - Gfonts

        /// <summary>
        /// This is the inverse of GetFontStyle. Regular maps to 0.
        /// </summary>
        internal static ushort GetFontFlags(FontStyle style)
        {
            ushort fontFlags = 0;

            if ((style & FontStyle.Italic) != 0)
            {
                fontFlags |= (ushort)Trace.Variable.EFontStyle.Italic;
            }

            if ((style & FontStyle.Bold) != 0)
            {
                fontFlags |= (ushort)Trace.Variable.EFontStyle.Bold;
            }

            if ((style & FontStyle.Underline) != 0)
            {
                fontFlags |= (ushort)Trace.Variable.EFontStyle.Underline;
            }

            if ((style & FontStyle.Strikeout) != 0)
            {
                fontFlags |= (ushort)Trace.Variable.EFontStyle.Strikeout;
            }

            return fontFlags;
        }

        internal static ushort GetFontFlags(Font font)
        {
            ushort fontFlags = 0;

            if (font.Italic)
            {
                fontFlags |= (ushort)Trace.Variable.EFontStyle.Italic;
            }

            if (font.Bold)
            {
                fontFlags |= (ushort)Trace.Variable.EFontStyle.Bold;
            }

            if (font.Underline)
            {
                fontFlags |= (ushort)Trace.Variable.EFontStyle.Underline;
            }

            if (font.Strikeout)
            {
                fontFlags |= (ushort)Trace.Variable.EFontStyle.Strikeout;
            }

            return fontFlags;
        }

        /// <summary>
        /// Bits with no matching EFontStyle flag are ignored. Zero gives FontStyle.Regular.
        /// </summary>
        internal static FontStyle GetFontStyle(uint uiFontFlags)
        {
            FontStyle style = FontStyle.Regular;

            if ((uiFontFlags & (int)Trace.Variable.EFontStyle.Italic) != 0)
            {
                style |= FontStyle.Italic;
            }

            if ((uiFontFlags & (int)Trace.Variable.EFontStyle.Bold) != 0)
            {
                style |= FontStyle.Bold;
            }

            if ((uiFontFlags & (int)Trace.Variable.EFontStyle.Underline) != 0)
            {
                style |= FontStyle.Underline;
            }

            if ((uiFontFlags & (int)Trace.Variable.EFontStyle.Strikeout) != 0)
            {
                style |= FontStyle.Strikeout;
            }

            return style;
        }
        #endregion


        #region Trace Styles

        /// <summary>
        /// Gets the style of a visualization.
        /// </summary>
        /// <param name="iProjectHandle">The handle of the project that contains the requested visualization.</param>
        /// <param name="gdVisualization">The GUID of the visualization.</param>
        /// <param name="stStyleNotInstalled">If no style is assigned or the assigned one is not installed,
        /// then this parameter will contain the name of the source visualization that is localized (if possible).</param>
        /// <returns>The requested style.</returns>
        internal static IVisualizationStyle GetVisualizationStyle(int iProjectHandle, Guid gdVisualization, out string stStyleNotInstalled)
        {
            return APEnvironment.StyleUtilities.DeriveStyle(iProjectHandle, gdVisualization, out stStyleNotInstalled);
        }

        /// <summary>
        /// Gets an ordered list of colors for a visualization.
        /// </summary>
        /// <param name="iProjectHandle">The handle of the project that contains the requested visualization.</param>
        /// <param name="gdVisualization">The GUID of the visualization.</param>
        /// <param name="stStyleNotInstalled">If no style is assigned or the assigned one is not installed,
        /// then this parameter will contain the name of the source visualization that is localized (if possible).</param>
        /// <returns>List of colors available for the color combo box and its dropdown.</returns>
        internal static ICollection<IVisualizationStyleEntry> GetStyleColors(int iProjectHandle, Guid gdVisualization, out string stStyleNotInstalled)
        {
            IVisualizationStyle style = APEnvironment.StyleUtilities.DeriveStyle(iProjectHandle, gdVisualization, out stStyleNotInstalled);

            if (null != style)
            {
                // We are only interested in colors that are not hidden.
                ICollection<IVisualizationStyleEntry> allStyleEntries = APEnvironment.StyleUtilities.FilterStyleEntries(style, VisualizationStyleEntryType.Color);
                List<IVisualizationStyleEntry> styleColorEntries = new List<IVisualizationStyleEntry>();
                foreach (IVisualizationStyleEntry styleEntry in allStyleEntries)
                {
                    // Entries marked "Hide" can still be set by the style but are not offered
                    // here.
                    if (styleEntry.Value is Color && !styleEntry.HasAttribute("Hide")) // otherwise the color was possible set in STS, but hide in Trace
                    {
                        styleColorEntries.Add(styleEntry);
                    }
                }
                return styleColorEntries;
            }
            return null;
        }

        /// <summary>
        /// Gets an ordered list of fonts for a visualization.
        /// </summary>
        /// <param name="iProjectHandle">The handle of the project that contains the requested visualization.</param>
        /// <param name="gdVisualization">The GUID of the visualization.</param>
        /// <param name="stStyleNotInstalled">If no style is assigned or the assigned one is not installed,
        /// then this parameter will contain the name of the source visualization that is localized (if possible).</param>
        /// <returns>List of fonts available for the font combo box and its dropdown.</returns>
        internal static ICollection<IVisualizationStyleEntry> GetStyleFonts(int iProjectHandle, Guid gdVisualization, out string stStyleNotInstalled)
        {
            IVisualizationStyle style = APEnvironment.StyleUtilities.DeriveStyle(iProjectHandle, gdVisualization, out stStyleNotInstalled);

            if (null != style)
            {
                // We are only interested in fonts that are not hidden.
                ICollection<IVisualizationStyleEntry> allStyleEntries = APEnvironment.StyleUtilities.FilterStyleEntries(style, VisualizationStyleEntryType.Font);
                List<IVisualizationStyleEntry> styleFontEntries = new List<IVisualizationStyleEntry>();
                foreach (IVisualizationStyleEntry styleEntry in allStyleEntries)
                {
                    // Entries marked "Hide" are left out of the font list in the same way.
                    if (styleEntry.Value is IVisualizationStyleFont && !styleEntry.HasAttribute("Hide")) // otherwise the font was possible set in STS, but hide in Trace
                    {
                        styleFontEntries.Add(styleEntry);
                    }
                }
                return styleFontEntries;
            }
            return null;
        }

        /// <summary>
        /// Derives a named style color structure from a style entry and a style color structure.
        /// </summary>
        /// <param name="styleColors">List of style colors.</param>
        /// <param name="color">Named style color structure.</param>
        /// <param name="iColor">Color in ARGB schema.</param>
        /// <returns>INamedStyleColor structure.</returns>
        internal static INamedStyleColor DeriveNamedStyleColor(ICollection<IVisualizationStyleEntry> styleColors, INamedStyleColor color, int iColor)
        {
            string stName = null;

            if (null == color)
            {
                if (null != styleColors)
                {
                    foreach (IVisualizationStyleEntry styleEntry in styleColors)
                    {
                        // Every entry in styleColors must hold a Color value, or this cast throws.
                        // GetStyleColors yields only such entries.
                        Color clrEntry = (Color)styleEntry.Value;
                        if (clrEntry.ToArgb() == iColor)
                        {
                            return new NamedStyleColor(clrEntry, styleEntry.Key);
                        }
                    }
                }
                // If there was no valid color structure and no color name found, we must create a synthetic one.
                Color clr = Color.FromArgb(iColor);

                // Synthesize a name
                stName = DetermineDisplayNameForUserDefinedColor(clr, styleColors);

                return new NamedStyleColor(clr, stName);
            }
            else
            {
                // Look if the given sheme specific color name structure is a valid color name for the active visualization style.
                // If it is not valid we must find a new one. If there is no other one we synthesize one with the original color.
                bool bValid = false;
                if (null != styleColors)
                {
                    bool bIsKnownColor = KnownColorFinder.Instance.IsKnownColor(color.CanonicalName);
                    foreach (IVisualizationStyleEntry styleEntry in styleColors)
                    {
                        Color clrEntry = (Color)styleEntry.Value;
                        // Color with same name but possibly a different color value. In this case keep it (backward compatibility)
                        // but only if it is a style color and not a known color.
                        if (color.CanonicalName.Equals(styleEntry.Key) && !bIsKnownColor)
                        {
                            return color;
                        }
                        // Lookup valid color name for origin color
                        else if (clrEntry.ToArgb() == color.OriginalColor.ToArgb() && styleEntry.Key.Equals(color.CanonicalName))
                        {
                            bValid = true;
                            break;
                        }
                    }
                }

                if (bValid)
                {
                    // Previous selected value was valid
                    // no changes needed
                    return color;
                }

                stName = DetermineDisplayNameForUserDefinedColor(color.OriginalColor, styleColors);

                return new NamedStyleColor(color.OriginalColor, stName);
            }
        }

        /// <summary>
        /// Computes the display name for the custom color of a dialog.
        /// </summary>
        /// <param name="color">Current custom color</param>
        /// <param name="styleColors">Colors of the current style</param>
        /// <returns>The display name, never null</returns>
        private static string DetermineDisplayNameForUserDefinedColor(Color color, ICollection<IVisualizationStyleEntry> styleColors)
        {
            int iArgb = color.ToArgb();
            // check whether alignment with known colors
            Color colKnown = KnownColorFinder.Instance.FindKnownColor(iArgb);
            // Synthesize a name
            String stName = GetUserDefinedColorName(color);
            // FindKnownColor returns Color.Empty when nothing matches, so custom colors keep the
            // "(R; G; B)" name.
            if (Color.Empty != colKnown)
            {
                stName = colKnown.ToKnownColor().ToString();
                bool bStyleColorFound = false;
                if (styleColors != null)
                {
                    foreach (IVisualizationStyleEntry styleEntry in styleColors)
                    {
                        if (((Color)styleEntry.Value).ToArgb() != iArgb)
                        {
                            if (styleEntry.Key.Equals(stName))
                            {
                                bStyleColorFound = true;
                                break;
                            }
                        }
                    }
                }
                if (bStyleColorFound)
                {
                    stName = GetUserDefinedColorName(color);
                }
            }
            return stName;
        }

        /// <summary>
        /// Returns the color to be used when painting an attribute.
        /// </summary>
        /// <param name="visualizationStyle">effective visualization style of the element</param>
        /// <param name="styleColors">Colors of the current style</param>
        /// <param name="color">Color name describing the attribute</param>
        /// <param name="iColor">Color in ARGB schema.</param>
        /// <returns>The effective color</returns>
        internal static Color DeriveEffectiveStyleColor(IVisualizationStyle visualizationStyle, ICollection<IVisualizationStyleEntry> styleColors,
            INamedStyleColor color, int iColor)
        {
            Color clrColor = Color.FromArgb(iColor);

            INamedStyleColor namedStyleColor = DeriveNamedStyleColor(styleColors, color, iColor);
            if (null != namedStyleColor)
            {
                if (null == visualizationStyle)
                {
                    // no style, set fallback value or black if no fallback value found
                    if (null != namedStyleColor.FallbackValue && namedStyleColor.FallbackValue is UInt32)
                    {
                        // The unchecked cast keeps the ARGB bits of values above int.MaxValue, for
                        // example 0xFF000000 becomes opaque black.
                        clrColor = Color.FromArgb(unchecked((int)Convert.ToUInt32(namedStyleColor.FallbackValue)));
                    }
                }
                else
                {
                    // try to get the color from the style
                    IVisualizationStyleEntry entry;
                    if (visualizationStyle.TryGetEntry(namedStyleColor.CanonicalName, out entry)
                        && entry.Value is Color)
                    {
                        clrColor = (Color)entry.Value;
                    }
                }
            }

            return clrColor;
        }

        /// <summary>
        /// derives a object[] usable as input value for a named color array type from a INamedStyleColor
        /// </summary>
        /// <param name="color">named style color structure</param>
        /// <returns>object[] usable as input value for a named color array type</returns>
        internal static object[] DeriveNamedColorArrayFromNamedStyleColor(INamedStyleColor color)
        {
            // The layout is color, name, name. DeriveNamedStyleColorFromNamedColorArray reads
            // indexes 0 and 1 back, so the two must stay aligned.
            return new object[] { color.OriginalColor, color.CanonicalName, color.CanonicalName };
        }

        /// <summary>
        /// derives a named style color from object[] usable as input value for a named color array type
        /// </summary>
        /// <param name="namedColor">named color array holding the color and its name</param>
        /// <returns>named style color structure for a named color array type</returns>
        internal static INamedStyleColor DeriveNamedStyleColorFromNamedColorArray(object[] namedColor)
        {
            return new NamedStyleColor((Color)namedColor[0], (String)namedColor[1]);
        }

        /// <summary>
        /// Determines the name of the specified color that was selected by the user.
        /// </summary>
        /// <param name="color">Color.</param>
        internal static String GetUserDefinedColorName(Color color)
        {
            // Localized name of color selected on color dialog  
            return String.Format("({0}; {1}; {2})", color.R, color.G, color.B);
        }

        /// <summary>
        /// determines if ve is TrendElement
        /// </summary>
        /// <param name="visualElem">visual element</param>
        /// <returns>true if ve.TypeName equals to "VisuFbElemTrend"</returns>
        internal static bool IsTrendElement(IVisualElem visualElem)
        {
            // The type name is compared without regard to case. A null element gives false.
            return visualElem != null
                && "VisuFbElemTrend".Equals(visualElem.TypeName, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Gets a color from the viz style. Returns Color.Empty if the color couldn't be found.
        /// </summary>
        internal static Color GetColorFromStyle(IVisualizationStyle visualizationStyle, string canonicalName)
        {
            IVisualizationStyleEntry entry = null;
            if (null != visualizationStyle)
            {
                visualizationStyle.TryGetEntry(canonicalName, out entry);
            }

            // The Type check makes the cast safe. A missing style or missing name gives
            // Color.Empty, so callers must test for it.
            if (null != entry && entry.Type == VisualizationStyleEntryType.Color)
            {
                return (Color)entry.Value;
            }

            return Color.Empty;
        }

        /// <summary>
        /// Each row holds the color, the key and the localized key. Returns null, not an empty
        /// array, when there are no style colors.
        /// </summary>
        internal static object[][] GetNamedColors(ICollection<IVisualizationStyleEntry> styleColors)
        {
            object[][] namedColors = null;
            if (null != styleColors && 0 < styleColors.Count)
            {
                int iIndex = 0;
                namedColors = new object[styleColors.Count][];
                foreach (IVisualizationStyleEntry styleEntry in styleColors)
                {
                    Color clrEntry = (Color)styleEntry.Value;
                    namedColors[iIndex] = new object[3];
                    namedColors[iIndex][0] = clrEntry;
                    namedColors[iIndex][1] = styleEntry.Key;
                    namedColors[iIndex][2] = styleEntry.LocalizedKey;
                    iIndex++;
                }
            }
            return namedColors;
        }
        #endregion
    }
}
