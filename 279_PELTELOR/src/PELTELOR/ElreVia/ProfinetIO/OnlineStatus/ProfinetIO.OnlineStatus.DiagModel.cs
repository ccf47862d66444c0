/*
 * Node classes for a diagnostic tree table, where each node returns a cell value for a given
 * column index. DiagNodeBase keeps the child list and parent link, and AddChild is how the tree
 * gets wired. AlarmNodeBase turns a DiagMessage into one message string and one tooltip at
 * construction, shown in column 6. ModuleStatusNode, SubmoduleNode and ErrorMessageNode show an
 * icon plus a label in column 0. SubmoduleNode also holds a submodule state word: ChangeState
 * replaces it and CheckNeedStatus reads it to decide whether it is worth reporting.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using System.Drawing;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    class AlarmNodeBase : AbstractTreeNode, ITreeTableNode2
    {
        public AlarmNodeBase(ITreeTableModel treeTableModel, ITreeTableNode parent, DiagMessage diagMessage)
            : base(treeTableModel, parent)
        {
            // Text is built once here, so later changes to the DiagMessage are not reflected in
            // the node.
            UpdateInfo(diagMessage);
        }

        string message = string.Empty;
        string tootip = string.Empty;

        #region ITreeTableNode2 Members

        public override object GetValue(int nColumnIndex)
        {
            // Only column 6 carries text; every other column shows an empty string.
            if (nColumnIndex == 6)
            {
                return message;
            }
            return string.Empty;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        public string GetToolTipText(int nColumnIndex)
        {
            if (nColumnIndex == 6)
            {
                return tootip;
            }
            return string.Empty;
        }

        #endregion

        private void UpdateInfo(DiagMessage diagMessage)
        {
            // Only the message is reset; the tooltip keeps its field initializer value unless help
            // text is found.
            message = String.Empty;

            if (diagMessage.channelDiag != null)
            {
                ChannelDiagnosisData diagChannel = diagMessage.channelDiag;
                // A channel number of 0x8000 gets no prefix. For channel 3 the text starts with
                // Strings.DiagChannelNr formatted with 3, then a space, then the message.
                if (diagChannel.channelNumber != 0x8000)
                    message = string.Format(Strings.DiagChannelNr, diagChannel.channelNumber) + " ";
            }

            message += diagMessage.message;
            // Extended text is appended only when the message is flagged as having extended
            // diagnosis and the text is non-empty, giving "prefix message - extMessage".
            if (diagMessage.hasExtDiag && !String.IsNullOrEmpty(diagMessage.extMessage))
            {
                message += " - " + diagMessage.extMessage;
            }

            if (!String.IsNullOrEmpty(diagMessage.help))
            {
                tootip = diagMessage.help;
            }

            // This runs after the plain help, so extended help wins whenever both are present.
            if (diagMessage.hasExtDiag && !String.IsNullOrEmpty(diagMessage.extHelp))
            {
                tootip = diagMessage.extHelp;
            }
        }
    }

    class ModuleStatusNode : DiagNodeBase, ITreeTableNode2
    {
        #region Static
        private static Icon s_eventLogError = DiagRes.eventlogError;
        private static Icon s_eventLogInfo = DiagRes.eventlogInfo;
        private static Icon s_eventLogWarn = DiagRes.eventlogWarn;
        #endregion
        /// <summary>
        /// The raw value is kept and cast to DAP_Module_State when the display values are chosen.
        /// </summary>
        private readonly UInt16 ModuleState;
        string state = String.Empty;
        string tooltip = string.Empty;
        Icon icon = s_eventLogInfo;

        internal ModuleStatusNode(UInt16 moduleState)
        {
            this.ModuleState = moduleState;
            UpdateValues();
        }
        private void UpdateValues()
        {
            // These defaults stand for any value not matched below: "OK", no tooltip and the info
            // icon.
            state = "OK";
            tooltip = string.Empty;
            icon = s_eventLogInfo;

            switch ((DAP_Module_State)ModuleState)
            {
                case DAP_Module_State.NoModule:
                    state = "No module";
                    tooltip = DiagRes.ModuleState_NoModule;
                    icon = s_eventLogError;
                    break;
                case DAP_Module_State.WrongModule:
                    state = "Wrong module";
                    tooltip = DiagRes.ModuleState_WrongModule;
                    icon = s_eventLogError;
                    break;
                case DAP_Module_State.ProperModule:
                    state = "Proper module";
                    tooltip = DiagRes.ModuleState_ProperModule;
                    icon = s_eventLogWarn;
                    break;
                case DAP_Module_State.Substitute:
                    state = "Substitute";
                    tooltip = DiagRes.ModuleState_Substitute;
                    icon = s_eventLogInfo;
                    break;
            }
        }

        #region ITreeTableNode Members

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                // The label is prefixed with "Module-State: ", so NoModule reads "Module-State: No
                // module".
                return new IconLabelTreeTableViewCellData(icon.ToBitmap(), "Module-State: " + state);
            }

            return string.Empty;
        }

        #endregion

        #region ITreeTableNode2 Members

        public string GetToolTipText(int nColumnIndex)
        {
            // The same tooltip is returned for every column.
            return tooltip;
        }

        #endregion
    }

    class SubmoduleNode : DiagNodeBase
    {
        private static Icon s_icon = Strings.SubmoduleIcon;

        private readonly Submodule submodule;
        internal Submodule Submodule { get { return submodule; } }

        internal ushort Slot { get; set; }

        /// <summary>
        /// Starts at 0x7FFF until ChangeState supplies a value read from the device.
        /// </summary>
        internal SubmoduleState submoduleState = new SubmoduleState(0x7FFF);


        internal SubmoduleNode(PNIODevice pnDevice, Submodule submodule)
        {
            this.submodule = submodule;

            // Slot comes from the device's module. For any other PNIODevice type Slot stays at 0.
            if (pnDevice is SlaveConfig)
            {
                SlaveConfig slave = pnDevice as SlaveConfig;
                Slot = slave.module.slotNumber;
            }
            else if (pnDevice is ModuleConfig)
            {
                ModuleConfig mod = pnDevice as ModuleConfig;
                Slot = mod.module.slotNumber;
            }
        }

        internal SubmoduleNode(ushort slot, Submodule submodule)
        {
            this.Slot = slot;
            this.submodule = submodule;
        }

        public SubmoduleNode(ushort slotNumber, DeviceSubmodule deviceSubmodule)
        {
            Slot = slotNumber;
            // Only api, subslot and ident number are copied. submoduleName is not set here, so the
            // column 0 label uses whatever the new Submodule holds by default.
            Submodule submodule = new Submodule();
            submodule.api = deviceSubmodule.api;
            submodule.subslotNumber = deviceSubmodule.subslotNumber;
            submodule.identNr = deviceSubmodule.identNr;
            this.submodule = submodule;
        }




        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                // Example: name "DI8" in subslot 1 gives "DI8     (Subslot 0x0001)".
                return new IconLabelTreeTableViewCellData(s_icon.ToBitmap(),
                    string.Format("{0}     (Subslot 0x{1:X4})", submodule.submoduleName, submodule.subslotNumber));
            }
            // Every column other than 0 shows the state through the "{0:X4}" format.
            return string.Format("{0:X4}", submoduleState);
        }


        internal void ChangeState(ushort submoduleState)
        {
            // The whole state object is rebuilt from the raw word, so nothing from the previous
            // state remains.
            this.submoduleState = new SubmoduleState(submoduleState);
        }



        internal bool CheckNeedStatus()
        {
            // With the format indicator set, the state counts as needing attention if takeover is
            // not allowed or the AR or ident info is non-zero. Otherwise only the five detail
            // values listed below count.
            if (submoduleState.FormatIndicator)
            {
                return submoduleState.TakeoverNotAllowed || submoduleState.ARInfo != 0 || (uint)submoduleState.IdentInfo != 0;
            }
            else
            {
                switch (submoduleState.Detail)
                {
                    case SubmoduleState.Details.No_submodule:
                    case SubmoduleState.Details.Wrong_submodule:
                    case SubmoduleState.Details.LockedByIOController:
                    case SubmoduleState.Details.ApplicationReadyPending:
                    case SubmoduleState.Details.Substitute:
                        return true;
                    default:
                        return false;
                }
            }
        }
    }

    class ErrorMessageNode : DiagNodeBase
    {
        #region Static
        private static Icon s_eventLogError = DiagRes.eventlogError;
        #endregion

        private readonly string message;

        internal ErrorMessageNode(string message)
        {
            // The message appears in column 0 next to the error icon; the other columns are empty.
            this.message = message;
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return new IconLabelTreeTableViewCellData(
                    s_eventLogError.ToBitmap(), message);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Common base for the diagnostic nodes. Subclasses supply only GetValue, while child storage
    /// and parent links live here.
    /// </summary>
    abstract class DiagNodeBase : ITreeTableNode
    {
        List<DiagNodeBase> _children = new List<DiagNodeBase>();

        public abstract object GetValue(int nColumnIndex);

        /// <summary>
        /// Assigning Children replaces the list without setting Parent on its nodes; only AddChild
        /// sets Parent.
        /// </summary>
        public List<DiagNodeBase> Children
        {
            get { return _children; }
            set { _children = value; }
        }
        public void AddChild(DiagNodeBase node)
        {
            _children.Add(node);
            node.Parent = this;
        }

        #region ITreeTableNode Members

        /// <summary>
        /// Every column of every node is read-only, and SetValue below ignores writes.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // List indexing throws ArgumentOutOfRangeException for an index outside
            // 0..ChildCount-1.
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 for any node, so a child's position cannot be looked up through this
            // method.
            return -1;
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        protected ITreeTableNode _parent;
        public ITreeTableNode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Does nothing, so children keep the order in which AddChild added them.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }
}
