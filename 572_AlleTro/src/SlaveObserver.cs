/*
 * Walks the items of a CFC implementation object as a visitor and builds one MasterModule for each
 * instance name it finds, filled with the slave elements whose master-bus input is wired back to
 * that instance's element. Visit(ICFCImplementationObject) drives the work: per instance it resets
 * the per-instance state, finds the root element, dispatches each item once into
 * Visit(ICFCElement) and then hands the collected slaves to the master. GetConnectedItem resolves
 * wiring step by step (pin to connection to driving element), jumping across sink connection
 * marks. The query methods run afterwards and compare the collected masters by type names, slave
 * types and slave addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using System.Linq.Expressions;
using System.Diagnostics.Contracts;

namespace AlleTro
{
    #region ICFCItemVisitor

    /// <summary>
    /// This class observes the ACD/MMT CFC tree to detect all occurring slave objects.
    /// </summary>
    internal class SlaveObserver: ICFCItemVisitor
    {
        /// <summary>
        /// GUID definition for CFCSourceConnectionMark 
        /// </summary>
        internal static Guid GUID_CFCSOURCECONNECTIONMARK = new Guid("{CFA51168-A508-4D4F-A62D-D65BD44A895B}");

        /// <summary>
        /// Type GUID of a sink connection mark; such items are not followed through their own pins
        /// but resolved to the source mark carrying the same text, in GetConnectedItem and in the
        /// extra hops of Visit(ICFCElement).
        /// </summary>
        internal static Guid CFC_SINK_CONNECTION = new Guid("{9E94943E-4951-4DA7-A4E2-1F1BB71A6228}");

        /// <summary>
        /// Set by Visit(ICFCImplementationObject); every lookup helper scans its Items, so they
        /// need a prior Visit and each call costs a pass over all items.
        /// </summary>
        private ICFCImplementationObject _implObj;

        private string _sRootInstanceName;

        /// <summary>
        /// Id of the element acting as master in the current pass; -1 means none found.
        /// </summary>
        private long _lIdRootElement;

        /// <summary>
        /// Ids already dispatched in the current instance pass; replaced by a new list per instance
        /// so each item is visited once per pass.
        /// </summary>
        private List<long> _acceptedItems = new List<long>();

        private Dictionary<ICFCItem, UInt64> _pendingObjects = new Dictionary<ICFCItem, UInt64>();

        /// <summary>
        /// Slaves of the current pass; the field is reassigned per instance, so after Visit the
        /// SlaveItems property only shows the last instance's slaves.
        /// </summary>
        private List<SlaveItem> _slaveItems = new List<SlaveItem>();

        /// <summary>
        /// Filled by Visit and never cleared, so visiting a second implementation object appends to
        /// the masters of the first.
        /// </summary>
        private List<MasterModule> _masterModules = new List<MasterModule>(); // master modules with slavs

        private bool _bReadAddress;

        /// <summary>
        /// Created when the root element is visited; still null after a pass makes Visit throw.
        /// </summary>
        private MasterModule _curMasterModule = null;

        private PELTELOR.ElreVia.Core.Objects.IMetaObjectStub _mosMachineModuleSources = null;


        /// <summary>
        /// ctor. Detection of master and slave items in ACD or MMT object
        /// </summary>
        /// <param name="bReadAddress">true: read slave addresses also (uses only in ACD alarmconfiguration and Operatorscreens</param>
        internal
        SlaveObserver(bool bReadAddress)
        {
            _bReadAddress = bReadAddress;
            _implObj = null;
            _lIdRootElement = -1;
        }


        /// <summary>
        /// Detection of master and slave items in ACD or MMT object
        /// </summary>
        internal
        SlaveObserver()
        {
            _implObj = null;
            _lIdRootElement = -1;
        }
        /// <summary>
        /// Detection of master and slave items in current CAA config.par
        /// </summary>
        /// <param name="mosMachineModuleSources">metaobject of kind ParaConfigContainer</param>
        public
        SlaveObserver(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosMachineModuleSources)
        {
            _mosMachineModuleSources = mosMachineModuleSources;
        }

        internal List<SlaveItem> SlaveItems
        {
            get { return _slaveItems; }
        }


        internal List<MasterModule> MasterModules
        {
            get { return _masterModules; }
        }

        internal PELTELOR.ElreVia.Core.Objects.IMetaObjectStub MachineModuleSources
        {
            get { return _mosMachineModuleSources; }
        }


        /// <summary>
        /// True when the name is among the slave types used more than once across all masters; that
        /// list is rebuilt on every call.
        /// </summary>
        internal bool IsTypeMultipleCalled(string sTypeNameACD)
        {
            bool bIsMultiple = false;
            if (GetMultipleInstanceTypes().Contains(sTypeNameACD))
                bIsMultiple = true;

            return bIsMultiple;
        }

        /// <summary>
        /// Result equals IsUniqueMaster against all masters of the same ACD type, matched ignoring
        /// case; the list includes the master itself, which IsUniqueMaster skips by reference.
        /// </summary>
        internal bool IsCalledSlaveAdressUnique(MasterModule master)
        {
            bool bIsCalled = false;

            string stTypeNameACD = master.Master.TypeNameACD;
            IEnumerable<MasterModule> masterModuleByInstanceName = MasterModules.Where(x => x.Master.TypeNameACD.Equals(stTypeNameACD, StringComparison.InvariantCultureIgnoreCase));

            if (IsUniqueMaster(master, masterModuleByInstanceName))
                bIsCalled = true;

            return bIsCalled;
        }


        /// <summary>
        /// Unlike GetInstancesByType this matches case-sensitively and drops masters without
        /// slaves; since Visit turns every listed function-call element into a master, slave
        /// elements themselves appear with zero slaves unless filtered.
        /// </summary>
        internal List<MasterModule> GetMasterModulesOfType(string sTypeNameACD)
        {
            return MasterModules.Where(x => (x.Master.TypeNameACD == sTypeNameACD) && x.Slaves.Count > 0).ToList();
        }

        /// <summary>
        /// Pools the slaves of all masters and returns, sorted by name, each ACD type name
        /// occurring more than once. Example: master A with slaves X and Y and master B with one X
        /// give X a count of 2 and Y 1, so only X is returned; two X slaves under one master also
        /// count.
        /// </summary>
        internal List<string> GetMultipleInstanceTypes()
        {
            List<string> lstRetTypes = new List<string>();
            List<SlaveItem> lstSlaves = new List<SlaveItem>();
            foreach (MasterModule master in MasterModules)
            {
                if (master.Slaves.Count > 0)
                {
                    lstSlaves.AddRange(master.Slaves);
                }
            }

            var ccode = from x in lstSlaves
                        group x by x.TypeNameACD into Deviations
                        select new { TypeName = Deviations.Key, TypeNameCnt = Deviations.Count() } into qResult
                        orderby qResult.TypeName
                        where qResult.TypeNameCnt > 1
                        select qResult;

            foreach (var item in ccode)
            {
                lstRetTypes.Add(item.TypeName);
            }
            return lstRetTypes;
        }



        /// <summary>
        /// Keeps the masters of the given type (ignoring case) that IsUniqueMaster finds different
        /// from every other master of that type; an identical pair is judged the same from both
        /// sides, so both are left out.
        /// </summary>
        internal List<MasterModule> GetInstancesByType(string sTypeNameACD)
        {
            List<MasterModule> lstRetMasters = new List<MasterModule>();

            Dictionary<string, string> checkedMasterModules = new Dictionary<string, string>();

            IEnumerable<MasterModule> masterModuleByInstanceName = MasterModules.Where(x => x.Master.TypeNameACD.Equals(sTypeNameACD, StringComparison.InvariantCultureIgnoreCase));

            foreach (MasterModule masterModule in masterModuleByInstanceName)
            {
                // Slaves-Items from a the same MasterModuleType
                // only distinguish master via different Slaves-Items (overlaps + for sure the addresses)
                if (IsUniqueMaster(masterModule, masterModuleByInstanceName))
                {
                    lstRetMasters.Add(masterModule);
                }
            }

            return lstRetMasters;
        }





        /// <summary>
        /// Compares the master with every other master in the list that has the same IEC type; a
        /// peer with a different slave count counts as different. For equal counts the first
        /// type-matched slave whose address the peer lacks marks it different, while if at least
        /// one slave matches by type and each matched address exists in the peer, the result is
        /// false at once. Example: M {T1@10, T2@20} against P {T1@10, T2@20} gives false; with P
        /// holding T2@21, address 20 is missing and gives true. No slave matching by type, or no
        /// peer at all, leaves true.
        /// </summary>
        private bool IsUniqueMaster(MasterModule masterModule, IEnumerable<MasterModule> masterModuleByInstanceName)
        {
            bool bIsUnique = true;
            foreach (MasterModule master in masterModuleByInstanceName)
            {
                if (!object.ReferenceEquals(master, masterModule))
                {
                    // compare all slave entries
                    if (master.Master.TypeNameIEC == masterModule.Master.TypeNameIEC)
                    {
                        // maybe different
                        if (master.Slaves.Count != masterModule.Slaves.Count)
                        {
                            //Classification as different since number of slaves differs
                            bIsUnique = true;
                        }
                        else
                        {
                            // so far maybe the same
                            foreach (SlaveItem slaveTemp in masterModule.Slaves)
                            {
                                // A slave is matched by IEC type first, then by address; the
                                // first matched slave whose address differs marks the master as
                                // different.
                                SlaveItem slaveTempExist = master.GetSlaveByIECTypeName(slaveTemp.TypeNameIEC);
                                if (slaveTempExist != null)
                                {
                                    // The address is looked up on the whole peer master, not only
                                    // on the slave of the same type.
                                    bIsUnique = master.GetSlaveByAddress(slaveTemp.Address) == null;
                                    if (bIsUnique)
                                        break;
                                }
                            }

                            if (!bIsUnique)
                            {
                                break; // same
                            }
                            else
                            {
                                // different
                                continue;
                            }
                        }
                    }
                }
            }

            return bIsUnique;
        }



        /// <summary>
        /// Prefixes the VARLIST_MM_Dcl constant and a dot unless the name already starts with that
        /// constant (ignoring case), so Foo becomes the constant's value plus .Foo; returns the
        /// first master whose IEC instance name matches ignoring case, or null.
        /// </summary>
        internal MasterModule GetMasterModuleByInstanceName(string sInstanceName)
        {
            string sInstanceNameWitNamespace = sInstanceName;
            if (!sInstanceNameWitNamespace.StartsWith(RefactoringConstants.VARLIST_MM_Dcl, StringComparison.InvariantCultureIgnoreCase))
            {
                sInstanceNameWitNamespace = RefactoringConstants.VARLIST_MM_Dcl + "." + sInstanceName;
            }
            return MasterModules.Where(x => x.Master.InstanceNameIEC.Equals(sInstanceNameWitNamespace, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        }


        #region ICFCItemvisitor member

        #region unused member
        /// <summary>
        /// These stay empty because pins and connections are reached on demand through
        /// GetConnectedItem rather than by dispatch.
        /// </summary>
        public void Visit(ICFCParameter item)
        {
        }

        public void Visit(ICFCConnection item)
        {
        }

        public void Visit(ICFCPin item)
        {
        }

        public void Visit(ICFCText item)
        {
        }
        #endregion

        /// <summary>
        /// Runs once per item and instance pass; the root element creates the master, every other
        /// function-call element must carry the slave pin names, and it becomes a slave only if its
        /// master-bus input leads back to the root.
        /// </summary>
        public void Visit(ICFCElement cfcElement)
        {
            if (cfcElement.KindOfCall == KindOfCall.Function)
            {
                //find EN pin, MMT can have EN pin as visible, ACD not
                int iEnPin = cfcElement.Texts[0].Text.StartsWith("EN") ? 1 : 0;

                //Number of all Pins
                int iPinCnt = cfcElement.Inputs.Count + cfcElement.Outputs.Count;
                //Get pinnames to find the correct slave element
                string inputPinText1a = cfcElement.Texts[0 + iEnPin].Text;
                // Texts holds the input names, then the output names, then two further texts at
                // iPinCnt and iPinCnt+1; iEnPin shifts input indexes by one when the first text is
                // an EN pin. Example: 2 inputs and 1 output without EN read inputs from Texts[0]
                // and Texts[1], the third name from Texts[2] and the trailing texts from Texts[3]
                // and Texts[4].
                string inputPinText2 = cfcElement.Texts[1 + iEnPin].Text;
                string inputPinText3 = cfcElement.Texts[cfcElement.Inputs.Count + iEnPin].Text;
                string outputPinText1 = cfcElement.Texts[iPinCnt].Text;
                string outputPinText2 = cfcElement.Texts[iPinCnt + 1].Text;

                string str = string.Empty;
                ICFCItem outputItem = null;

                if (this._lIdRootElement == cfcElement.Id)
                {
                    //Get the OutputPin linked to MMT_MachineModule mm (MMT_Master)
                    //Texts[0] EN-Pin
                    //Texts[1] MM-Pin mm(Master)
                    //Texts[4] Output-Pin mm (Master)
                    outputItem = this.GetConnectedItem(cfcElement.Inputs[1 + iEnPin], out str);
                    // The first hop gives the connection into the pin, the second the element
                    // driving it, with str set to that element's output pin text.
                    outputItem = this.GetConnectedItem(outputItem, out str);
                    _curMasterModule = new MasterModule(new SlaveItem(outputPinText1, outputPinText2, str));
                    return;
                }

                // Checked before any wiring, so any non-root function element with other pin names
                // aborts the whole Visit with NoValidSlaveObjectException.
                if (!inputPinText1a.Equals(RefactoringConstants.MMT_SLAVE_INPUT_MASTERBUS, StringComparison.CurrentCultureIgnoreCase) ||
                    !inputPinText2.Equals(RefactoringConstants.MMT_SLAVE_INPUT_MMADDRESS, StringComparison.CurrentCultureIgnoreCase) ||
                    !inputPinText3.Equals(RefactoringConstants.MMT_SLAVE_OUTPUT_SLAVEBUS, StringComparison.CurrentCultureIgnoreCase))
                    throw new NoValidSlaveObjectException(string.Format("The slave '{0}' in MMT object is not valid", outputPinText2));

                outputItem = this.GetConnectedItem(cfcElement.Inputs[0 + iEnPin], out str); //Masterbus of Master (Input 1)
                outputItem = this.GetConnectedItem(outputItem, out str);

                // When the master bus arrives at a sink connection mark, two more hops resolve it
                // to the connection feeding its source mark and then to the element driving that
                // connection.
                if (outputItem != null && TypeGuidAttribute.FromObject(outputItem).Guid == CFC_SINK_CONNECTION)
                {
                    // special function, need to find the source output manually
                    // ICFCBox - value temp connection
                    outputItem = this.GetConnectedItem(outputItem, out str);
                    outputItem = this.GetConnectedItem(outputItem, out str);
                }

                // A slave wired to another master is skipped here and collected in the pass whose
                // root is that master.
                if (outputItem == null || outputItem.Id != this._lIdRootElement)
                    return;

                // check slave input
                outputItem = this.GetConnectedItem(cfcElement.Inputs[1 + iEnPin], out str); // SlaveBus of Slave (2te Input)
                outputItem = this.GetConnectedItem(outputItem, out str);

                // Kept only when the input resolves to a driving element whose output pin text is
                // not empty; that text goes into the slave.
                if (outputItem != null && !String.IsNullOrEmpty(str))
                {
                    SlaveItem slave = new SlaveItem(outputPinText1, outputPinText2, str);
                    _slaveItems.Add(slave);
                }
            }
        }
        /// <summary>
        /// For each instance name it resets the per-instance state, locates the root and dispatches
        /// every item once. Since every function-call element is listed, slave elements are turned
        /// into masters of their own as well. A missing root or master throws and stops the
        /// remaining instances.
        /// </summary>
        public void Visit(ICFCImplementationObject implObj)
        {
            if (implObj == null)
                throw new ArgumentNullException("implObj");

            _implObj = implObj;

            foreach (string sInstanceName in GetAllInstances(true)) // get all instances of MMT_MachineModules without namespace, to get Master / Slave Informations
            {
                // Fresh lists per pass keep every item visited once per instance and keep slaves
                // from leaking between masters.
                this._acceptedItems = new List<long>();
                this._slaveItems = new List<SlaveItem>();
                this._lIdRootElement = this.GetRootElementID(sInstanceName);
                _curMasterModule = null;

                if (this._lIdRootElement == -1)
                    //No master module found
                    throw new MMTMaschineModuleNotExistingException(string.Format("The module '{0}' does not exist in MMT", sInstanceName));

                // Accept dispatches back into the matching Visit overload; the id check skips
                // items whose Id repeats within the collection.
                foreach (ICFCItem item in this._implObj.Items)
                {
                    if (!this._acceptedItems.Contains(item.Id))
                    {
                        this._acceptedItems.Add(item.Id);
                        item.Accept(this);
                    }
                }

                //Now set all detected Slaveitems to the detected mastermodule
                if (_curMasterModule == null)
                    throw new Exception(string.Format("Master module: '{0}' not found)", sInstanceName));
                // AddSlaves receives this pass's list object; the next pass assigns a new list to
                // the field instead of clearing this one.
                _curMasterModule.AddSlaves(_slaveItems);
                _masterModules.Add(_curMasterModule);
            }
        }

        #endregion

        /// <summary>
        /// Collects the text at iPinCnt+1 of every function-call element in item order, duplicates
        /// kept; with bWithoutNamespace each is first passed through
        /// AlleTroHelper.RemoveMM_DCL_Namespace.
        /// </summary>
        private List<string> GetAllInstances(bool bWithoutNamespace)
        {
            List<string> sInstances = new List<string>();
            foreach (ICFCItem item in this._implObj.Items)
            {
                // Get Instance names of MMT_MachineModule
                if (typeof(ICFCElement).IsAssignableFrom(item.GetType()))
                {
                    ICFCElement element = item as ICFCElement;
                    if (element.KindOfCall == KindOfCall.Function)
                    {
                        int iPinCnt = element.Inputs.Count + element.Outputs.Count;

                        string stTestText = element.Texts[0 + 0].Text;
                        stTestText = element.Texts[1 + 0].Text;
                        stTestText = element.Texts[0 + element.Inputs.Count].Text;
                        stTestText = element.Texts[iPinCnt].Text;
                        string stInstanceName = element.Texts[iPinCnt + 1].Text;

                        if (bWithoutNamespace)
                        {
                            stInstanceName = AlleTroHelper.RemoveMM_DCL_Namespace(stInstanceName);
                            sInstances.Add(stInstanceName);
                        }
                        else
                        {
                            sInstances.Add(stInstanceName);
                        }
                    }
                }
            }
            return sInstances;
        }

        /// <summary>
        /// Returns the Id of the first function-call element whose instance text, after removing a
        /// leading VARLIST_MM_Dcl constant plus dot (ignoring case), equals the match
        /// case-sensitively; -1 makes Visit throw. With two elements of the same name the first
        /// always wins.
        /// </summary>
        private long GetRootElementID(string sInstanceNameMatch)
        {
            foreach (ICFCItem item in this._implObj.Items)
            {
                // Get Instance names of MMT_MachineModule
                if (item is ICFCElement)
                {
                    ICFCElement element = item as ICFCElement;
                    if (element.KindOfCall == KindOfCall.Function)
                    {

                        int iPinCnt = element.Inputs.Count + element.Outputs.Count;
                        string stInstanceName = element.Texts[iPinCnt + 1].Text;

                        string stInstanceNameOnly = RefactoringConstants.VARLIST_MM_Dcl + ".";
                        if (stInstanceName.StartsWith(stInstanceNameOnly, StringComparison.InvariantCultureIgnoreCase))
                        {
                            stInstanceName = stInstanceName.Remove(0, stInstanceNameOnly.Length);
                        }

                        if (stInstanceName == sInstanceNameMatch)
                            return item.Id; // return instance item id
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Follows one wiring step per call: a pin yields the first connection ending at it (text
        /// null), a connection yields the element whose Outputs hold its source pin plus that pin's
        /// text, and a sink connection mark is resolved through its source mark. Null, an
        /// unconnected pin or anything else yields null and an empty text, so callers chain two
        /// calls to go from an input pin to its driving element.
        /// </summary>
        internal ICFCItem GetConnectedItem(ICFCItem item, out string stOutputPinText)
        {
            if (item != null)
            {
                if (item is ICFCPin)
                {
                    foreach (ICFCItem tempItem in this._implObj.Items)
                    {
                        if (tempItem is ICFCConnection)
                        {
                            ICFCConnection connection = (ICFCConnection)tempItem;
                            if (connection.DestinationPinId == item.Id)
                            {
                                stOutputPinText = null;
                                return connection;
                            }
                        }
                    }
                }
                else if (item is ICFCConnection)
                {
                    foreach (ICFCItem tempItem in this._implObj.Items)
                    {
                        if (tempItem is ICFCElement)
                        {
                            ICFCElement element = (ICFCElement)tempItem;
                            foreach (ICFCPin pin in element.Outputs)
                            {
                                if (pin.Id == ((ICFCConnection)item).SourcePinId)
                                {
                                    if (pin.Direction == PinDirection.Output)
                                    {
                                        int index = element.Outputs.IndexOf(pin);
                                        stOutputPinText = element.Texts[element.Inputs.Count + index].Text;
                                    }
                                    else
                                    {
                                        int index = element.Inputs.IndexOf(pin);
                                        stOutputPinText = element.Texts[index].Text;
                                    }
                                    return element;
                                }
                            }
                        }
                    }
                }
                else if (TypeGuidAttribute.FromObject(item).Guid == CFC_SINK_CONNECTION)
                {
                    // The sink mark's own text names its source mark; ACDSlaveObserverHelper looks
                    // it up and a missing mark throws NoValidSlaveObjectException.
                    string stSourceMarkText = ((ICFCElement)item).Texts[0].Text;

                    Contract.Assume(!String.IsNullOrEmpty(stSourceMarkText));

                    bool IsSourceOrSinkConnectionMark;
                    ICFCElement sourceConnectionMark = AlleTro.ACD.ACDSlaveObserverHelper.GetSourceConnectionMark(_implObj, stSourceMarkText, null, out IsSourceOrSinkConnectionMark);

                    if (sourceConnectionMark == null)
                    {
                        throw new NoValidSlaveObjectException("Invalid Connection Mark.");
                    }

                    ICFCPin inPin = sourceConnectionMark.Inputs[0] as ICFCPin;

                    // Recurses with the source mark's first input pin, so the result here is a
                    // connection, just as for a pin.
                    return GetConnectedItem(inPin, out stOutputPinText);
                }
            }

            stOutputPinText = string.Empty;
            return null;
        }


        /// <summary>
        /// Returns the first master whose ACD type name equals the raw name case-sensitively, or
        /// null; further masters of that type are ignored.
        /// </summary>
        internal MasterModule FindMaster(string sMachineModuleRawName)
        {
            foreach (MasterModule mastermodul in MasterModules)
            {
                if (mastermodul.Master.TypeNameACD == sMachineModuleRawName)
                { return mastermodul; }
            }
            return null;
        }
    }
    #endregion
}
