// The safety network list (the implementation of a safety POU in FBD), declared by no part: written from its callers
// (640's editor and adapter, 639's POU objects) in the form of the standard network list object (595's
// NWLImplementationObject): its networks, their item ids and change events, and what the safety editor asks of it.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    [TypeGuid("{CF2CFCE8-D0F1-4ec1-8159-87ED6EC03282}")]
    [StorageVersion("3.4.4.70")]
    public partial class SafetyNWLImplementationObject : GenericObject2, ISafetyNWLImplementationObject
    {
        [DefaultSerialization("NetworkListComment")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        string _stNWLComment = "";

        [DefaultSerialization("DefaultViewMode")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        string _stDefaultViewMode = "Fbd";

        [DefaultSerialization("NetworkList")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        LList<INetwork> _networkList = new LList<INetwork>();

        [DefaultSerialization("BranchCounter")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        int _nBranchCounter = 1;

        private IObject _ownerObject;

        /// <summary>The state before the editor's last change (SaveObjectCopy).</summary>
        private SafetyNWLImplementationObject _objectCopy;

        /// <summary>The text shown for a monitored value that has none yet.</summary>
        private const string MONITORING_PLACEHOLDER = "???";

        /// <summary>
        /// After cloning and after loading, each network points back to this object again.
        /// </summary>
        public override void AfterClone()
        {
            base.AfterClone();
            foreach (INetwork network in _networkList)
                SetImplObjOfNetwork(network, this);
        }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            foreach (INetwork network in _networkList)
                SetImplObjOfNetwork(network, this);
        }

        private static void SetImplObjOfNetwork(INetwork network, INWLImplementationObject implObj)
        {
            Network nw = network as Network;
            if (nw != null)
                nw.ImplObj = implObj;
        }

        /// <summary>The POU whose implementation this is; with it the networks' items get their ids.</summary>
        public IObject OwnerObject
        {
            get { return _ownerObject; }
            set
            {
                _ownerObject = value;
                if (_ownerObject != null && _ownerObject.UniqueIdGenerator != null)
                {
                    NWLItemIdVerifier idVerifier = new NWLItemIdVerifier();
                    Accept(new NWLItemVisitor(idVerifier));
                    if (idVerifier.Corrupted)
                        Accept(new NWLItemVisitor(new NWLItemIdSetter(_ownerObject.UniqueIdGenerator)));
                }
            }
        }

        #region INWLImplementationObject

        public string NWLComment
        {
            get { return _stNWLComment; }
            set { _stNWLComment = value; }
        }

        public string DefaultViewMode
        {
            get { return _stDefaultViewMode; }
            set { _stDefaultViewMode = value; }
        }

        /// <summary>A copy: changing the array does not change the list.</summary>
        public INetwork[] NetworkList
        {
            get { return _networkList.ToArray(); }
        }

        public INetwork GetNetwork(int i)
        {
            if (i >= _networkList.Count || i < 0)
                return null;
            return _networkList[i];
        }

        public void AppendNetwork(INetwork inw)
        {
            AppendNetworkWithoutUpdate(inw);
            OnChanged(new NetworkEventArgs(inw, _networkList.Count - 1, NetworkOperation.Insert));
        }

        public void InsertNetwork(int i, INetwork inw)
        {
            InsertNetworkWithoutUpdate(i, inw);
            OnChanged(new NetworkEventArgs(inw, i, NetworkOperation.Insert));
        }

        public void ReplaceNetwork(int i, INetwork inw)
        {
            AddItemIds(inw);
            if (inw != _networkList[i])
            {
                SetImplObjOfNetwork(_networkList[i], null);
                _networkList[i] = inw;
                SetImplObjOfNetwork(inw, this);
            }
            OnChanged(new NetworkEventArgs(inw, i, NetworkOperation.Replace));
        }

        public void RemoveNetwork(int i)
        {
            INetwork network = _networkList[i];
            RemoveNetworkWithoutUpdate(i);
            OnChanged(new NetworkEventArgs(network, i, NetworkOperation.Delete));
        }

        public int IndexOf(INetwork inw)
        {
            return _networkList.IndexOf(inw);
        }

        /// <summary>The next free branch counter of all networks; it is also stored.</summary>
        public int GetNextBranchCounter()
        {
            NWLItemNextBranchFinder finder = new NWLItemNextBranchFinder();
            Accept(new NWLItemVisitor(finder));
            _nBranchCounter = finder.NextBranchCounter;
            return _nBranchCounter;
        }

        public event NetworkEventHandler Changed;

        protected virtual void OnChanged(NetworkEventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        public void Accept(INWLItemVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>"Network n / the item" of a position (the item id in its low 44 bits).</summary>
        public string GetPositionText(long nPosition)
        {
            if (nPosition < 0)
                return null;
            int nNetwork;
            INWLItem item = FindItem(nPosition, out nNetwork);
            if (item == null)
                return "Unknown Position";
            string stItem = item is IOperand ? "'" + ((IOperand)item).OperandExpr + "'"
                : item is IBoxTreeOperand ? "'" + ((IBoxTreeOperand)item).Operand.OperandExpr + "'"
                : item is IBoxTreeBox ? "'" + ((IBoxTreeBox)item).BoxType + "'"
                : item.GetType().Name;
            return "Network " + (nNetwork + 1) + " / " + stItem;
        }

        /// <summary>The expression of the operand at a position, whole (nLength its length).</summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            int nNetwork;
            INWLItem item = FindItem(nPosition, out nNetwork);
            IOperand operand = item is IBoxTreeOperand ? ((IBoxTreeOperand)item).Operand : item as IOperand;
            if (operand == null)
                return string.Empty;
            nLength = operand.OperandExpr.Length;
            return operand.OperandExpr;
        }

        private INWLItem FindItem(long nPosition, out int nNetwork)
        {
            NWLItemFinder finder = new NWLItemFinder(nPosition & ((1L << 44) - 1));
            NWLItemVisitor visitor = new NWLItemVisitor(finder);
            Accept(visitor);
            nNetwork = visitor.CurrentNetwork;
            return finder.Item;
        }

        public string GetDeclarationSnippet()
        {
            return string.Empty;
        }

        public string GetImplementationSnippet()
        {
            return string.Empty;
        }

        #endregion

        #region ISafetyNWLImplementationObject

        public void SaveObjectCopy()
        {
            _objectCopy = (SafetyNWLImplementationObject)Clone();
        }

        /// <summary>The networks of the last SaveObjectCopy (none before one).</summary>
        internal INetwork[] SavedNetworkList
        {
            get { return _objectCopy == null ? new INetwork[0] : _objectCopy.NetworkList; }
        }

        public void AppendNetworkWithoutUpdate(INetwork inw)
        {
            AddItemIds(inw);
            _networkList.Add(inw);
            SetImplObjOfNetwork(inw, this);
        }

        public void InsertNetworkWithoutUpdate(int i, INetwork inw)
        {
            AddItemIds(inw);
            _networkList.Insert(i, inw);
            SetImplObjOfNetwork(inw, this);
        }

        public void RemoveNetworkWithoutUpdate(int i)
        {
            SetImplObjOfNetwork(_networkList[i], null);
            _networkList.RemoveAt(i);
        }

        /// <summary>Tells the listeners that any of the networks changed.</summary>
        public void TriggerUpdate()
        {
            OnChanged(new NetworkEventArgs(null, -1, NetworkOperation.Any));
        }

        /// <summary>The safety application above the owner POU, found through the object manager.</summary>
        public ISafetyApplicationObject FindParentSafetyAppObject()
        {
            IMetaObject mo = _ownerObject == null ? null : _ownerObject.MetaObject;
            while (mo != null && mo.ParentObjectGuid != Guid.Empty)
            {
                mo = _3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ParentObjectGuid);
                if (mo != null && mo.Object is ISafetyApplicationObject)
                    return (ISafetyApplicationObject)mo.Object;
            }
            return null;
        }

        public void DetermineConstant(string stValue, out int nValue, out string stType, out int nValueInfo, out int nLayoutInfo)
        {
            SafetyValueEncoder.DetermineConstant(stValue, out nValue, out stType, out nValueInfo, out nLayoutInfo);
        }

        /// <summary>None for now: the safety editor service (SafetyEditorService) is still out of the build.</summary>
        public ISafetyAutoDeclareService CreateSafetyAutoDeclareService()
        {
            return null;
        }

        /// <summary>None for now: the application's monitoring manager comes in with the application object.</summary>
        public ISafetyMonitoringManager GetMonitoringManager()
        {
            return null;
        }

        public string MonitoringPlaceHolder
        {
            get { return MONITORING_PLACEHOLDER; }
        }

        public bool IsOwnerSafetyBasicPOUObject()
        {
            return HasOwnerLevel("Basic");
        }

        public bool IsOwnerSafetyExtendedPOUObject()
        {
            return HasOwnerLevel("Extended");
        }

        public bool IsOwnerSafetyExternalPOUObject()
        {
            return HasOwnerLevel("External");
        }

        private bool HasOwnerLevel(string stLevel)
        {
            ISafetyPOUObject pou = _ownerObject as ISafetyPOUObject;
            return pou != null && pou.POULevel == stLevel;
        }

        /// <summary>The type and comment of a VAR_EXTERNAL declaration of the owner POU.</summary>
        public bool FindVarExternalDeclaration(string varName, out string type, out string comment)
        {
            type = comment = null;
            ISafetyDeclarationTableEntry entry = OwnerDeclarations().FirstOrDefault(
                e => e.Scope == "VAR_EXTERNAL" && string.Equals(e.Name, varName, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
                return false;
            type = entry.Type;
            comment = entry.Comment;
            return true;
        }

        /// <summary>The names of the owner POU's local variables; none for a function block where asked so.</summary>
        public List<string> GetLocalVariableNames(bool returnEmptyIfFB)
        {
            ISafetyPOUObject pou = _ownerObject as ISafetyPOUObject;
            if (pou == null || (returnEmptyIfFB && pou.POUType == "FUNCTION_BLOCK"))
                return new List<string>();
            return OwnerDeclarations().Where(e => e.Scope == "VAR" && !e.OutCommented).Select(e => e.Name).ToList();
        }

        private IEnumerable<ISafetyDeclarationTableEntry> OwnerDeclarations()
        {
            ISafetyPOUObject pou = _ownerObject as ISafetyPOUObject;
            if (pou == null || pou.Interface == null || pou.Interface.TableEntries == null)
                return Enumerable.Empty<ISafetyDeclarationTableEntry>();
            return pou.Interface.TableEntries;
        }

        /// <summary>The owner's presentation check (an object without an owner is consistent).</summary>
        public bool ConductPresentationBaseConsistencyCheck()
        {
            ISafetyCodeObject owner = _ownerObject as ISafetyCodeObject;
            return owner == null || owner.CheckPresentationBaseConsistency();
        }

        #endregion

        /// <summary>New networks get item ids from the owner's generator once there is an owner.</summary>
        private void AddItemIds(INetwork inw)
        {
            if (_ownerObject != null && _ownerObject.UniqueIdGenerator != null && inw is INetwork4)
                ((INetwork4)inw).Accept(new NWLItemVisitor(new NWLItemIdAdder(_ownerObject.UniqueIdGenerator)));
        }
    }
}
