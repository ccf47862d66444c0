using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings
{
    /// <summary>
    /// The input assistant category of the trend's variable column: the variables of the trend recording the trend shows
    /// (named as its packet). Given the variable names (a remote recording, as the data source's browse info lists them),
    /// those; else the variables of the trend recording of that name under the visualization's application. Written from
    /// its caller (TrendVariableTableModel); the recording is found as TrendTraceMgrVariableAxisReferenceUpdater finds it.
    /// </summary>
    internal sealed class AvailableTrendVariableInputAssistantCategory : IInputAssistantCategory
    {
        private readonly string _stPacketName;
        private readonly string[] _arVariables;
        private readonly bool _bRemote;

        internal AvailableTrendVariableInputAssistantCategory(string stPacketName, string[] arVariables)
        {
            _stPacketName = stPacketName;
            _arVariables = arVariables;
            _bRemote = true;
        }

        internal AvailableTrendVariableInputAssistantCategory(string stPacketName)
        {
            _stPacketName = stPacketName;
        }

        public string Name
        {
            get { return _stPacketName; }
        }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        /// <summary>The variable names, each inserted as it is; none when the recording or its variables are unknown.</summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            IEnumerable<string> names = _bRemote ? _arVariables : GetLocalVariables(nProjectHandle, objectGuid);
            List<IInputAssistantItem> items = new List<IInputAssistantItem>();
            if (names != null)
            {
                foreach (string stName in names)
                {
                    if (!string.IsNullOrEmpty(stName))
                    {
                        items.Add(new AvailableTextListsInputAssistantCategory.TextListEntryItem(stName));
                    }
                }
            }
            return items.ToArray();
        }

        /// <summary>The variables of the packet of the trend recording named as the packet, in the application of the visualization.</summary>
        private IEnumerable<string> GetLocalVariables(int nProjectHandle, Guid gdVisualization)
        {
            IMetaObjectStub moApp = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, gdVisualization, typeof(IApplicationObject));
            if (moApp == null)
            {
                return null;
            }
            foreach (IMetaObjectStub mosManager in APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(nProjectHandle, typeof(ITrendRecordingManagerObject), moApp.ObjectGuid))
            {
                foreach (IMetaObjectStub mosRecording in APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(nProjectHandle, typeof(ITrendRecordingObject), mosManager.ObjectGuid))
                {
                    if (mosRecording.Name.Equals(_stPacketName))
                    {
                        ITrendRecordingObject recording = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mosRecording.ObjectGuid).Object as ITrendRecordingObject;
                        if (recording == null || recording.Packet == null || recording.Packet.Variables == null)
                        {
                            return null;
                        }
                        List<string> names = new List<string>();
                        foreach (ITraceMgrVariable variable in recording.Packet.Variables)
                        {
                            names.Add(variable.VariableName);
                        }
                        return names;
                    }
                }
            }
            return null;
        }
    }
}
