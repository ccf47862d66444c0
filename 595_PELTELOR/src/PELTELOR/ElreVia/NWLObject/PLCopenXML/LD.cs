using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PLCopenXML;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Core.Objects;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    using _3S.ElreVia.NWLObject.PLCopenXML;
	/// <summary>
	/// Holds the graphical objects of one ladder-diagram body; one constructor reads them from
	/// PLCopen XML, the other produces them from networks for export.
	/// </summary>
	internal class LD : IGraphicalLanguage
	{
		public INWLImplementationObject _implObj;
		private IObject _ownerObject;
		public LdIdGenerator IdGenerator
		{
			get
			{
                if (_ldIdGenerator == null)
                {
                    // The generator gets the object list by reference, so objects it adds are the
                    // same ones Objects and Dump see.
                    _ldIdGenerator = new LdIdGenerator(ref _objects);

                }
                return _ldIdGenerator;
			}
		}

        /// <summary>
        /// Tells a block whether it is non-terminal: true only when gob is a parallel branch and
        /// one of its subtrees has an input connection referring to nBlockId.
        /// </summary>
        private bool BlockIsNotTerminalHandler(GraphicalObjectBase gob, ulong nBlockId)
        {
            if (Common.IsParallelBranch(gob))
            {
                ParallelBranchStub parallelBranch = null;
                Debug.Assert(ParallelBranchStubs != null);
                // A stub missing here would make parallelBranch null and throw on the next access
                // in release builds, where the assert is not compiled.
                ParallelBranchStubs.TryGetValue(gob, out parallelBranch);
                Debug.Assert(parallelBranch != null, "ParallelBranch not found in stub");

                if (parallelBranch.Trees.Any(tree => tree.GetInputConnections().Any(connection => connection.RefLocalId == nBlockId)))
                    return true;
            }

            return false;
        }

        private LdIdGenerator _ldIdGenerator;

        private NetworkSorter _networkSorter;

        private TypeProvider _typeProvider;
        
        public LDictionary<GraphicalObjectBase, ConnectionPointIn> AlternativeInputConnection
        {
            get { return _altCpi; }
        }

        public NetworkSorter NetworkSorter
        {
            get
            {
                if (_networkSorter == null)
                {
                    _networkSorter = new NetworkSorter();
                }
                return _networkSorter;
            }
        }

        /// <summary>
        ///  Gets an LDictionary of ParallelBranch stub objects mapped to the thier related GraphicalObjectBase
        /// </summary>
        public LDictionary<GraphicalObjectBase, ParallelBranchStub> ParallelBranchStubs{ get; private set; }
        
        private List<GraphicalObjectBase> _objects = new List<GraphicalObjectBase>();

        /// <summary>
        /// Holds the local ids of the objects that should not be assigned a new local id when imported
        /// </summary>
        internal List<UInt64> reservedLocalIdList = new List<UInt64>();


        /// <summary>
        /// Exposed only through AlternativeInputConnection; nothing in this class fills it.
        /// </summary>
        private LDictionary<GraphicalObjectBase, ConnectionPointIn> _altCpi = new LDictionary<GraphicalObjectBase, ConnectionPointIn>();

        internal LD(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (reporter == null)
                throw new ArgumentNullException("reporter");
            if (owningObject == null)
            {
                throw new ArgumentNullException("owningObject");
            }
            _ownerObject = owningObject;
            _booleanOrWired = new LDictionary<long, bool>();
            _typeProvider = new TypeProvider();
            

            // Text, comment and whitespace nodes are skipped; only element children become
            // objects.
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    GraphicalObjectBase importedObject = null;
                    switch (node.Name)
                    {
                        case "comment":
                            importedObject = new Comment(node as XmlElement, reporter, false);
                            break;
                        case "error":
                            importedObject = new Error(node as XmlElement, reporter, false);
                            break;
                        case "connector":
                            importedObject = new Connector(node as XmlElement, reporter, false);
                            break;
                        case "continuation":
                            importedObject = new Continuation(node as XmlElement, reporter, false);
                            break;
                        case "actionBlock":
                            importedObject = new ActionBlock(node as XmlElement, reporter, false);
                            break;
                        case "vendorElement":
                            importedObject = new VendorElement(node as XmlElement, reporter, false); 
                            break;
                        case "block":
                            // A block gets the handler so it can ask whether a parallel branch
                            // feeds on its output.
                            importedObject = new Block(node as XmlElement, reporter, false,new IsNotTerminalHandler(BlockIsNotTerminalHandler));
                            break;
                        case "inVariable":
                            importedObject = new InVariable(node as XmlElement, reporter, false);
                            break;
                        case "outVariable":
                            importedObject = new OutVariable(node as XmlElement, reporter, false);
                            break;
                        case "inOutVariable":
                            importedObject = new InOutVariable(node as XmlElement, reporter, false);
                            break;
                        case "label":
                            importedObject = new Label(node as XmlElement, reporter, false);
                            break;
                        case "jump":
                            importedObject = new Jump(node as XmlElement, reporter, false);
                            break;
                        case "return":
                            importedObject = new Return(node as XmlElement, reporter, false);
                            break;
                        case "coil":
                            importedObject = new Coil(node as XmlElement, reporter, false);
                            break;
                        case "contact":
                            importedObject = new Contact(node as XmlElement, reporter, false);
                            break;
                        case "leftPowerRail":
                            importedObject = new LeftPowerRail(node as XmlElement, reporter, false);
                            break;
                        case "rightPowerRail":
                            importedObject = new RightPowerRail(node as XmlElement, reporter, false);
                            break;
                        default:
                            // Unknown element names are reported and skipped, and importing
                            // carries on with the other elements.
                            reporter.ReportError(string.Format(Strings.LD_LD_Unknown__LD__element____0, node.Name));
                            break;
                    }

                    if (importedObject != null)
                    {
                        // With a duplicate local id the first object is kept and the later one is
                        // reported and dropped, because ids must look up objects uniquely.
                        if (!IdGenerator.ContainsKey(importedObject.LocalId))
                        {
                            IdGenerator.Add(importedObject);
                        }
                        else
                        {
                            //error
                            reporter.ReportError(string.Format(Strings.ImportError_LocalIdNotUnique, importedObject.LocalId));
                        }

                    }
                     
                }
            }
        }

        /// <summary>
        /// Export path: writes a left rail, then comment, optional label and title element for each
        /// network, then its trees, and finally a right rail wired to every open end.
        /// </summary>
        internal LD(INWLImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            if (implObj == null)
                throw new ArgumentNullException("implObj");
            if (reporter == null)
                throw new ArgumentNullException("reporter");
            _implObj = implObj;
            int nProjectHandle = implObj.OwnerObject.MetaObject.ProjectHandle;
            System.Guid objectGuid = implObj.OwnerObject.MetaObject.ObjectGuid;
            _booleanOrWired = new LDictionary<long, bool>();
            _typeProvider = new TypeProvider();
            // TypeProvider initialisation
            if (_typeProvider != null)
            {
                _typeProvider.Initialize(nProjectHandle, objectGuid);
            }
            AddData addData;

            LDExportVisitor visitor = new LDExportVisitor(this, reporter);

            LDBoxTreeSymbolInfoSetter symbolInfoSetter = new LDBoxTreeSymbolInfoSetter(nProjectHandle, objectGuid, _typeProvider);
           

            addData = GetAddData("leftPowerRail", null,"leftPowerRail", nProjectHandle, objectGuid, reporter);
            // The left rail takes a reserved id so that imported trees can always find it by that
            // fixed id.
            LeftPowerRail lpr = new LeftPowerRail(null, addData, null, Common.ReservedIdLeftPowerRail, 0M, 0M, null, 0, null, 
                new ConnectionPointOut(null, null, null, null, "none", false));
            IdGenerator.Add(lpr);
            if (implObj.NetworkList != null)
            {

                foreach (INetwork netwk in implObj.NetworkList)
                {
                   
                    // Commented-out networks are left out of the export completely.
                    if (netwk.OutCommented)
                        continue;

                    // comment
                    Comment commentObj;
                    string desc;
                    if (!string.IsNullOrEmpty(netwk.Comment))
                    {
                        ulong NextLocalId = IdGenerator.GetNextLocalId();
                        addData = GetAddData(netwk.Comment, null, "comment", nProjectHandle, objectGuid, reporter);
                        commentObj = new Comment(null, addData, null, NextLocalId, 0M, 0M, null,
                            netwk.Comment);
                    }
                    else
                    {
                        // A comment is written even when the network has none, so every network
                        // begins with a comment element that the importer can use to divide
                        // networks.
                        ulong NextLocalId = IdGenerator.GetNextLocalId();
                        addData = GetAddData(netwk.Comment, null, "comment", nProjectHandle, objectGuid, reporter);
                        commentObj = new Comment(null, addData, null, NextLocalId, 0M, 0M, null,
                            string.Empty);
                    }

                    IdGenerator.Add(commentObj);
                    if (!String.IsNullOrEmpty(netwk.Label))
                    {
                        ulong Id = IdGenerator.GetNextLocalId();
                        addData = GetAddData(netwk.Label, null, "label", nProjectHandle, objectGuid, reporter);
                        Label labelObj = new Label(null, addData, null, Id, 0M, 0M, null, 0, netwk.Label);
                        IdGenerator.Add(labelObj);
                    }
                    //title
                    desc = netwk.Title;
                    if (String.IsNullOrEmpty(netwk.Title))
                    {
                        desc = string.Empty;
                    }
                    LDictionary<string, XmlDocument> additionalData = new LDictionary<string, XmlDocument>();
                    XmlDocument element = new XmlDocument();
                    // The title goes out as a vendor element tagged "networktitle" in additional
                    // data, which is how the importer tells it apart from other vendor elements.
                    element.AppendChild(element.CreateElement("ElementType"));
                    element.DocumentElement.InnerXml = "networktitle";
                    additionalData["http://www.3s-software.com/plcopenxml/fbdelementtype"] = element;

                    addData = GetAddData(desc, additionalData, "vendorElement", nProjectHandle, objectGuid, reporter);

                    VendorElement titleComment = new VendorElement(null, addData, desc,
                      _ldIdGenerator.GetNextLocalId(), 0M, 0M, null, 0, null, null, null);
                    IdGenerator.Add(titleComment);
                    bool hasNullTrees = false;

                    // One null tree marks the whole network as corrupted; it is checked before any
                    // tree is visited so that no partial network gets exported.
                    for (int i = 0; i < netwk.NetworkItemCount; ++i)
                    {
                        if (netwk.GetTree(i) == null)
                        {
                            hasNullTrees = true;
                            break;
                        }
                    }

                    if (!hasNullTrees)
                    { 
                        for (int i = 0; i < netwk.NetworkItemCount; i++)
                        {
                            IBoxTree tree = netwk.GetTree(i);

                            // Symbol info must be set before the export visitor runs, because the
                            // visitor depends on the resolved types.
                            tree.Visit(symbolInfoSetter);
                            // Each tree starts a new subnetwork so branch state never carries over
                            // between trees.
                            visitor.ResetSubnetwork();
                            tree.Visit(visitor);
                        }
                    }
                    else
                    {
                        // The network number in the message is 1-based.
                        string errString = string.Format(Strings.ExportError_NWL_CorruptedNetwork, (Array.IndexOf(implObj.NetworkList, netwk) + 1));
                        reporter.ReportError(nProjectHandle, objectGuid, errString);
                    }
                }

                List<Connection> connList = new List<Connection>();
                foreach (GraphicalObjectBase go in _objects)
                {
                    // Terminal objects that do not already end a rung (coil, jump, return, out
                    // variable) and are not annotations get wired to the right rail.
                    if (go.IsTerminal(this) &&
                    !(go is Coil) &&
                    !(go is Jump) &&
                    !(go is Return) &&
                    !(go is OutVariable) &&
                    !(go is Comment) && !(go is Label) && !(go is VendorElement))
                    {
                        long newBranchId = IdGenerator.GetBranchId(go);

                        // A branch id of zero or less means no branch, and those objects get no
                        // right-rail connection.
                        if (newBranchId > 0)
                        {
                            Dictionary<string, XmlDocument> addDatalist = new Dictionary<string, XmlDocument>();
                            XmlDocument item = new XmlDocument();
                            item.AppendChild(item.CreateElement("BranchId"));
                            // InvariantCulture keeps the branch id culture-independent in the XML.
                            item.DocumentElement.InnerXml = newBranchId.ToString(CultureInfo.InvariantCulture);
                            addDatalist[Connection.DataNameBranchId] = item;
                            Connection tc = new Connection(null, new AddData(addDatalist), null, go.LocalId,
                                string.Empty);
                            connList.Add(tc);
                        }
                    }
                }

                Connections connections = new Connections(connList);
                ConnectionPointIn rightPowerRailConnectionIn = new ConnectionPointIn(null, connections, null, null);

                addData = GetAddData("rightPowerRail", null, "rightPowerRail", nProjectHandle, objectGuid, reporter);
                RightPowerRail rightPowerRail = new RightPowerRail(null, addData, null, Common.ReservedIdRightPowerRail, 0M, 0M, null, rightPowerRailConnectionIn);
                _ldIdGenerator.Add(rightPowerRail);
            }

        }

        public IObject OwnerObject
        {
            get
            {
                return _ownerObject;
            }
        }

        private AddData GetAddData(string stItem, LDictionary<string, XmlDocument> addData,
            string stElement, int nProjectHandle, Guid objGuid, IPLCopenXMLExportReporter reporter)
        {
            AddData addDataList;
            if (addData == null)
                addDataList = new AddData(new LDictionary<string, XmlDocument>());
            else
                addDataList = new AddData(addData);

            foreach (IPLCopenXMLAddDataProviderNWL provider in APEnvironment.AddDataProviders)
            {
                IData[] dataList = provider.GetAddDataObjectLDBody(stElement, nProjectHandle, objGuid, stItem, reporter);
                if (dataList != null)
                {
                    foreach (IData data in dataList)
                    {

                        if (data.Content != null)
                        {
                            addDataList.AddNewData(data.Name, Enum.GetName(typeof(HandleUnknown), data.HandleUnknown), data.Content);
                        }

                    }
                }
            }
            return addDataList;
        }

        internal void Build(INWLImplementationObject implObj, IPLCopenXMLImportReporter reporter)
        {
            if (implObj == null)
                throw new ArgumentNullException("implObj");
            if (reporter == null)
                throw new ArgumentNullException("reporter");

            // set the correct view mode
            implObj.DefaultViewMode = "Ld";

            // The left rail may be missing, in which case null is handed to the builder.
            LeftPowerRail leftPowerRail = _objects.Where(x => x is LeftPowerRail).FirstOrDefault() as LeftPowerRail;
            Builder builder = new Builder(implObj, this, Objects, reporter, leftPowerRail);

            // Parallel branches must be collected before subtrees are prepared and the stubs
            // published, because BlockIsNotTerminalHandler reads ParallelBranchStubs.
            builder.CollectParallelBranches();

            
            builder.PrepareSubTreeGobs();

            ParallelBranchStubs = builder.ParallelBranchStubs;


            // deal with possibility of networks having been deleted during the import, but still having references
            // in other networks.
            // Example scenario for this corner case
            // Network 1 has an empty box and feedback from its output to a variable in network 2
            // After the PLCOpen import, both networks will be created, since the box is seen as a network containing 
            // both a block and a variable.
            // The SPS-Setter will find a missing box and delete it (this is a performance saving essential which
            // requires a fair amount of logic for the Draw Tree)
            // The variable in network 2 does not find its reference Id and is set to -1
            // Network 2 is now empty
            // Network 1 runs ToRelease so that the empty box is inserted into it.
            // SPS-Setter, Canonize sees this network and finds it empty
            // Within the NWL object model, empty networks are not allowed, so nwl object will assert_invariants
            // in the ImplementationList set in the network in the NWLImp object
            // to prevent this we keep building networks as long as unprocessed elements are consumed.

            List<GraphicalObjectBase> previousElements;
            List<GraphicalObjectBase> nextElements;
            UInt64 lid;

            // The loop runs only while a pass consumes elements; a pass that consumes nothing ends
            // it, so it always stops.
            do
            {
                lid = IdGenerator.GetNextLocalId();
                previousElements = builder.GetUnProcessedElements(_objects);
                builder.CreateNetwork(lid, leftPowerRail, false);

                nextElements =builder.GetUnProcessedElements(_objects);

            } while (nextElements.Count < previousElements.Count);

            //before we build the rest networks, we will try to connect blocks like powerrails or files that left unconnected
            //becouse they have parameters that aren't in implementation OUT part
            builder.ConnectLostTrees();
            List<GraphicalObjectBase> potentiallyLostNetworks = builder.GetUnProcessedElements(_objects);
            // ToList takes a snapshot, since CreateNetwork marks elements processed while the loop
            // runs.
            foreach (var starts in potentiallyLostNetworks.Where(x => x is Block).ToList())
            {
                if (IsStart(starts))
                {
                    lid = IdGenerator.GetNextLocalId();
                    builder.CreateNetwork(lid, starts, true);
                    int index = builder.CalculateNetworkInsertionIndex(lid);
                    builder.MoveNetworkToIndex(index, lid);
                }

            }

          


            //networks with out variable, they must be places last, after all their input context is assigned
            foreach (var outvars in potentiallyLostNetworks.Where(x => x is OutVariable).ToList())
            {
                lid = _ldIdGenerator.GetNextLocalId();

                builder.CreateNetwork(lid, outvars, true);
                int index = builder.CalculateNetworkInsertionIndex(lid);
                builder.MoveNetworkToIndex(index, lid);
            }

            // Comment, title and label are placed only after every network exists, including the
            // ones moved by index.
            builder.SetCommentTitleAndLabel();
            builder.SetLabel();

            // One remover per network, so no state leaks between networks.
            for (int i = 0; i < implObj.NetworkList.Length; i++)
            {
                NWLUnnecessaryParameterNamesRemover remover = new NWLUnnecessaryParameterNamesRemover();

                INetwork network = implObj.GetNetwork(i);
                for (int j = 0; j < network.NetworkItemCount; j++)
                {
                    IBoxTree tree = network.GetTree(j);
                    tree?.Visit(remover);

                }

                // Removing and reinserting the network at the same index commits the tree changes
                // to the implementation object.
                implObj.RemoveNetwork(i);
                implObj.InsertNetwork(i, network);
            }

            return;
        }

        /// <summary>
        /// The explicit En property wins when set; otherwise EN counts as present only if it is the
        /// first input parameter name.
        /// </summary>
        static internal bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
        {
            if (ibtb is IBoxTreeBox5 && (ibtb as IBoxTreeBox5).En != null)

                return (ibtb as IBoxTreeBox5).En.Value;

            else

                return ibtb.InputParams.Names.Length >= 1 && ibtb.InputParams.Names[0] == "EN";
        }

        /// <summary>
        /// Eno works the same way, based on the first output parameter name.
        /// </summary>
        static internal bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
        {
            if (ibtb is IBoxTreeBox5 && (ibtb as IBoxTreeBox5).Eno != null)

                return (ibtb as IBoxTreeBox5).Eno.Value;

            else

                return ibtb.OutputParams.Names.Length >= 1 && ibtb.OutputParams.Names[0] == "ENO";

        }


        /// <summary>
        /// Results of IsBoolean and IsWired are cached in one map keyed by id, so operands and
        /// boxes that share an id share one entry.
        /// </summary>
        private LDictionary<long, bool> _booleanOrWired;

        /// <summary>
        /// Determines whether the given IOperand is of boolean type. If the operand
        /// is of type boolean OR enum,  the instance decides whether it is boolean or enum type, depending on
        /// the given TypeHandlingMode. For example if the IOperand is a VariableReference containing the name of
        /// a Boolean variable and the mode is set to OnlyBoolean, IsBoolean returns true. If the mode is set to both
        /// Enum and Boolean, the instance will check for all enum types, too.
        /// If the given IOperand is -neither- boolean nor enum -or- the variable cannot be resolved,
        /// the instance always returns false, disregarding the given mode.
        /// </summary>
        /// <param name="operand">An IOperand</param>
        /// <param name="mode">A TypeHandlingMode determining what types to check for</param>
        /// <returns>true if the IOperand represents only the relevant types, false otherwise</returns>
        public bool IsBoolean(IOperand operand, TypeHandlingMode mode)

        {
            Debug.Assert(operand != null);
            bool bTyped = false;
            if (!_booleanOrWired.TryGetValue(operand.Id, out bTyped))
            {
                // Without a type provider the result is false.
                if (_typeProvider != null)
                {
                    bTyped = _typeProvider.IsBoolean(operand, mode);
                }
                // An id of -1 marks an unresolved element and is never cached, so it gets
                // evaluated again on each call.
                if ((operand.Id) != -1) _booleanOrWired[operand.Id] = bTyped;


            }
            return bTyped;
        }

        /// <summary>
        /// Determines whether the box variables connected to the input of the
        /// given interface IBoxTree are wired or not, depending on the given
        /// TypeHandlingMode.
        /// If the given box is -neither- boolean nor enum -or- the variable cannot be resolved,
        /// the instance always returns false, disregarding the given mode.
        /// </summary>
        /// <param name="ibtb">An IBoxTreeBox</param>
        /// <param name="mode">A TypeHandlingMode determining what types of Operators and modes to check for</param>
        /// <returns>true if the box is wired, false otherwise</returns>
        public bool IsWired(IBoxTreeBox ibtb, TypeHandlingMode mode)

        {
            Debug.Assert(ibtb != null);
            bool res = false;
            if (!_booleanOrWired.TryGetValue(ibtb.Id, out res))

            {
                if (_typeProvider != null)
                {
                    res = _typeProvider.Wired(ibtb, NWLDisplayMode.LD, mode, true, null);
                }
                if ((ibtb.Id) != -1) _booleanOrWired[ibtb.Id] = res;
                
            }
            return res;
        }

        /// <summary>
        /// Checks whether a given IBoxTreeBox is wired by Or and has the correct relevant mode.
        /// </summary>
        /// <param name="ibtb">An IBoxTreeBox</param>
        /// <param name="mode">A TypeHandlingMode determining what types of Operators and modes to check for</param>
        /// <returns>true if the IBoxTreeBox is wired by Or and has the correct relevant mode, otherwise false </returns>
        public bool IsWiredOr(IBoxTreeBox ibtb, TypeHandlingMode mode)
        {
            Debug.Assert(ibtb != null);
            if (IsWired(ibtb, mode))
            {
                // The box type is compared after trimming and upper-casing, so " or" matches too.
                if (ibtb.BoxType.ToUpperInvariant().Trim() == "OR")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether a given IBoxTreeBox is wired by And and has the correct relevant mode.
        /// </summary>
        /// <param name="ibtb">An IBoxTreeBox</param>
        /// <param name="mode">A TypeHandlingMode determining what types of Operators and modes to check for</param>
        /// <returns>true if the IBoxTreeBox is wired by And and has the correct relevant mode, otherwise false </returns>
        public bool IsWiredAnd(IBoxTreeBox ibtb, TypeHandlingMode mode)
        {
            Debug.Assert(ibtb != null);
            if (IsWired(ibtb, mode))
            {
                if (ibtb.BoxType.ToUpperInvariant().Trim() == "AND")
                    return true;
            }

            return false;
        }



        internal void Dump(XmlWriter writer)
        {

            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("LD");

            // This version marker is written before the objects, in _objects order.
            writer.WriteComment("ObjectVersion: LD1");
            foreach (GraphicalObjectBase go in _objects)
            {
                go.Dump(writer);
            }
            writer.WriteEndElement();
        }

        public GraphicalObjectBase this[UInt64 nLocalId]
        {
            get
            {
                return IdGenerator.Get(nLocalId);
            }
        }

        public IEnumerable<GraphicalObjectBase> GetAllObjects()
        {
            return IdGenerator.GetAllObjects();
        }

        /// <summary>
        /// Gets a list containing the GraphicalObjectBase objects contained by this LD implementation item
        /// </summary>
        public List<GraphicalObjectBase> Objects
        {
            get
            {
                return _objects;
            }
        }



        /// <summary>
        /// Determines if the given graphical object gob requires a new network when we import the LD.
        /// A GraphicalObjectBase requires a new network if it does not have an input connection or if its 
        /// first input connection points to an InVariable.
        /// </summary>  
        /// <param name="gob"></param>
        /// <returns></returns>
        public bool IsStart(GraphicalObjectBase gob)
        {
            // The XML order of connections decides which one counts as first; later input
            // connections are ignored.
            Connection firstConnection = gob.GetInputConnections().FirstOrDefault();
            if (firstConnection == null)
                return true;
            // A reference to an unknown id yields null, so that object is not a start.
            return Objects.Where(x => x.LocalId == firstConnection.RefLocalId).FirstOrDefault() is InVariable;
        }
        
    }
}
