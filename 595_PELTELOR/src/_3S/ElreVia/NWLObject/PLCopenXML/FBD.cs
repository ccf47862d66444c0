/*
 * Converts a PLCopen XML FBD body into the network-based implementation object and back. On
 * import, the first constructor turns each child element into a graphical object indexed by local
 * id. Build then maps each referenced id to its consumers, adjusts the topology for sources not
 * marked by Common.ElreviaBasedOrigin, groups elements into networks, builds box trees through a
 * part factory, and reorders each network's subnetworks. On export, the second constructor emits
 * an attributes vendor element, then per network a comment, a label and a title element, and
 * visits each tree with an export visitor that receives this FBD. Local ids at or above
 * Position.NETWORK_START carry a network number, which is what lets Build regroup exported
 * elements by network.
 */
namespace _3S.ElreVia.NWLObject.PLCopenXML
{
	using PELTELOR.ElreVia.NWLObject.PLCopenXML;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Xml;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.PLCopenXML;
	using PELTELOR.ElreVia.Utilities;

	using ELREVIA.PLCopenXMLCommon;

	/// <summary>
	/// Holds the graphical objects of one FBD body in two views, insertion-ordered in _objects and
	/// keyed by local id in _table, plus the reverse connection map _map.
	/// </summary>
	internal class FBD : ELREVIA.PLCopenXMLCommon.IGraphicalLanguage
	{
		#region Construction and initialization

		/// <summary>
		/// Import constructor. Child elements with unknown names are reported and skipped. When a
		/// local id repeats, the first element keeps it and each later one is reported and dropped.
		/// The id candidate ends as the highest flat id seen. For example, ids 3 and 7 leave it at
		/// 7, so GetNextLocalId later returns 8.
		/// </summary>
		internal FBD(
  XmlElement element,
  IObject owningObject,
  IPLCopenXMLImportReporter reporter)
		{
			if (element == null) {
				throw new System.ArgumentNullException("element");
			}

			if (reporter == null) {
				throw new System.ArgumentNullException("reporter");
			}

			if (owningObject == null) {
				throw new System.ArgumentNullException("owningObject");
			}

			// Read here once and used by Build to decide whether the topology repair pass runs.
			ElreviaBased = Common.ElreviaBasedOrigin(element);

			_nNextLocalIdCandidate = 0;

			_ownerObject = owningObject;
			// Text, whitespace and XML comment nodes are ignored, so only element children become
			// objects.
			foreach (XmlNode childNode in element.ChildNodes) {
				if (childNode.NodeType == XmlNodeType.Element) {
					GraphicalObjectBase gob = null;
					switch (childNode.Name) {
						case "comment":
							gob = new Comment((XmlElement)childNode, reporter, false);
							break;
						case "error":
							gob = new Error((XmlElement)childNode, reporter, false);
							break;
						case "connector":
							gob = new Connector((XmlElement)childNode, reporter, false);
							break;
						case "continuation":
							gob = new Continuation((XmlElement)childNode, reporter, false);
							break;
						case "actionBlock":
							gob = new ActionBlock((XmlElement)childNode, reporter, false);
							break;
						case "vendorElement":
							gob = new VendorElement((XmlElement)childNode, reporter, false);
							break;
						case "block":
							gob = new Block((XmlElement)childNode, reporter, false);
							break;
						case "inVariable":
							gob = new InVariable((XmlElement)childNode, reporter, false);
							break;
						case "outVariable":
							gob = new OutVariable((XmlElement)childNode, reporter, false);
							break;
						case "inOutVariable":
							gob = new InOutVariable((XmlElement)childNode, reporter, false);
							break;
						case "label":
							gob = new Label((XmlElement)childNode, reporter, false);
							break;
						case "jump":
							gob = new Jump((XmlElement)childNode, reporter, false);
							break;
						case "return":
							gob = new Return((XmlElement)childNode, reporter, false);
							break;
						default:
							reporter.ReportError(string.Format(Strings.ImportError_UnknownFBDElement, childNode.Name));
							break;
					}

					if (gob != null) {
						// The duplicate check runs before insertion, so _objects and _table stay
						// in step for imported elements.
						if (_table.ContainsKey(gob.LocalId) == false) {
							_objects.Add(gob);
							_table[gob.LocalId] = gob;
							// Ids that encode a network number are left out, so ids generated
							// later stay in the flat range below NETWORK_START.
							if (gob.LocalId < Position.NETWORK_START && gob.LocalId > _nNextLocalIdCandidate) {
								_nNextLocalIdCandidate = gob.LocalId;
							}
						}
						else {
							reporter.ReportError(string.Format(Strings.ImportError_LocalIdNotUnique, gob.LocalId));
						}
					}
				}
			}
		}

		/// <summary>
		/// Export constructor. The id candidate starts at NETWORK_START, which equals
		/// GetCombinedId(1, 0), so the attributes vendor element gets id 10000000000. When network
		/// 1 resets the candidate to that same value, GetNextLocalId skips the taken id and yields
		/// 10000000001.
		/// </summary>
		internal FBD(
  INWLImplementationObject implObj,
  IPLCopenXMLExportReporter reporter)
		{
			if (implObj == null) {
				throw new System.ArgumentNullException("implObj");
			}

			_nNextLocalIdCandidate = Position.NETWORK_START;

			FBDExportVisitor visitor = new FBDExportVisitor(
			  this,
			  implObj.OwnerObject.MetaObject.ProjectHandle,
			  implObj.OwnerObject.MetaObject.ObjectGuid,
			  reporter);

			int iNetworkCounter = 1;
			// With no network list, nothing is emitted, not even the attributes element.
			if (implObj.NetworkList != null) {
				// There is always an add data vendor element
				LDictionary<string, XmlDocument> dictFBDAttributes = new LDictionary<string, XmlDocument>();

				FBDImplementationAttributes attributes = new FBDImplementationAttributes();
				// ReadAttributes reads this flag back on import, where it sets
				// SupportsBoxInputFlags.
				attributes.AddFBDAttribute("BoxInputFlagsSupported", "true");

				dictFBDAttributes[_3S_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES] = attributes.Document;

				AddData adataFBDAttributes = GetAddData(
				  _3S_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES,
				  dictFBDAttributes,
				  "vendorElement",
				  implObj.OwnerObject.MetaObject.ProjectHandle,
				  implObj.OwnerObject.MetaObject.ObjectGuid,
				  reporter);

				VendorElement ve = new VendorElement(
				null,	// Position
				adataFBDAttributes,
				"FBD Implementation Attributes",
				GetNextLocalId(),
				0,
				0,
				null,
				0,
				null,
				null,
				null);

				AddObject(ve);

				foreach (INetwork network in implObj.NetworkList) {
					// Every network gets its own id block, and out-commented networks still
					// consume a number, so numbers match list positions. For example, the second
					// network's ids start at 20000000000.
					_nNextLocalIdCandidate = Position.GetCombinedId(iNetworkCounter++, 0);

					// An out-commented network emits no elements at all, so on import its number
					// produces no group.
					if (network.OutCommented == false) {
						// Within a network, ids are assigned in the order comment, label, title,
						// then tree elements. On import the texts are queued by AppendNetwork
						// before any tree is built.
						if (string.IsNullOrEmpty(network.Comment) == false) {
							AddData adataComment = GetAddData(
							  network.Comment,
							  null,
							  "comment",
							  implObj.OwnerObject.MetaObject.ProjectHandle,
							  implObj.OwnerObject.MetaObject.ObjectGuid,
							  reporter);
							Comment c = new Comment(
							  null,	// Position
							  adataComment,
							  null,
							  GetNextLocalId(),
							  0,
							  0,
							  null,
							  network.Comment);

							AddObject(c);
						}

						if (string.IsNullOrEmpty(network.Label) == false) {
							AddData adataLabel = GetAddData(
							   network.Label,
							   null,
							   "label",
							   implObj.OwnerObject.MetaObject.ProjectHandle,
							   implObj.OwnerObject.MetaObject.ObjectGuid,
							   reporter);

							Label label = new Label(
							  null,	// Position
							  adataLabel,
							  null,
							  GetNextLocalId(),
							  0,
							  0,
							  null,
							  0,
							  network.Label);

							AddObject(label);
						}

						if (string.IsNullOrEmpty(network.Title) == false) {
							LDictionary<string, XmlDocument> dict = new LDictionary<string, XmlDocument>();
							XmlDocument doc = new XmlDocument();
							doc.AppendChild(doc.CreateElement("ElementType"));
							// IsNetworkTitle recognises a title vendor element by this exact inner
							// text under the same key.
							doc.DocumentElement.InnerXml = "networktitle";
							dict["http://www.3s-software.com/plcopenxml/fbdelementtype"] = doc;
							
							AddData ad = GetAddData(
							  network.Title,
							  dict,
							  "vendorElement",
							  implObj.OwnerObject.MetaObject.ProjectHandle,
							  implObj.OwnerObject.MetaObject.ObjectGuid,
							  reporter);
							VendorElement veTitle = new VendorElement(
							  null,	// Position
							  ad,
							  network.Title,
							  GetNextLocalId(),
							  0,
							  0,
							  null,
							  0,
							  null,
							  null,
							  null);

							AddObject(veTitle);
						}

						for (int i = 0; i < network.NetworkItemCount; i++) {
							// The visitor was built with this FBD, the project handle and the
							// object guid, and it is shared across all networks.
							network.GetTree(i).Visit(visitor);
						}
					}
				}
			}
		}

		#endregion

		#region Queries

		/// <summary>
		/// Builds _map from each referenced local id to the ids of the elements whose inputs point
		/// at it. For example, block 5 with inputs from 2 and 3 yields _map[2]=[5] and _map[3]=[5],
		/// and two inputs both from 2 yield [5,5]. The map is not cleared first, so a second call
		/// appends duplicates.
		/// </summary>
		internal void CreateConnectionsMap()
		{
			foreach (GraphicalObjectBase gob in _objects) {
				System.Collections.Generic.IEnumerable<Connection> inputConnections = gob.GetInputConnections();
				if (inputConnections != null) {
					foreach (Connection conn in inputConnections) {
						ulong connRefLocalId = conn.RefLocalId;

						LList<ulong> ullLocalIds = null;
						if (_map.TryGetValue(connRefLocalId, out ullLocalIds) == false) {
							ullLocalIds = new LList<ulong>();
						}
						ullLocalIds.Add(gob.LocalId);
						// The write-back is needed only when a new list was created, and is
						// harmless for an existing one.
						_map[connRefLocalId] = ullLocalIds;
					}
				}
			}
		}

		#endregion

		#region Commands

		/// <summary>
		/// Import driver. It fills implObj with networks built from the parsed elements.
		/// pendingResults and networks are handed to every CreateNetwork call of this run, so the
		/// factory can look up parts and networks built earlier.
		/// </summary>
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
		internal void Build(
			INWLImplementationObject implObj,
			IPLCopenXMLImportReporter reporter)
		{
			if (implObj == null) {
				throw new System.ArgumentNullException("implObj");
			}

			if (reporter == null) {
				throw new System.ArgumentNullException("reporter");
			}

			implObj.DefaultViewMode = "Fbd";

			LDictionary<ulong, IBoxTree> pendingResults = new LDictionary<ulong, IBoxTree>();
			LDictionary<ulong, INetwork> networks = new LDictionary<ulong, INetwork>();
			LList<string> comments = new LList<string>();
			LList<string> labels = new LList<string>();
			LList<string> titles = new LList<string>();

			LList<ulong> queuedIntermediates = new LList<ulong>();

			CreateConnectionsMap();

			// For sources not marked as Elrevia-based, the topology repair computes replacements,
			// applies them to both _objects and _table, and turns its messages into warnings.
			if (!ElreviaBased) {
				ExternalTopology et = new ExternalTopology(this);
				et.Analyze();
				foreach (var gob in et.ElementsToRemove) {
					_objects.Remove(gob);
					_table.Remove(gob.LocalId);
				}

				foreach (var gob in et.NewElements) {
					_objects.Add(gob);
					_table[gob.LocalId] = gob;
				}

				foreach (var msg in et.Messages) {
					reporter.ReportWarning(Strings.PLCopenXMLUnsupportedConnection + " " + msg);
				}

				// Ids and connections changed, and CreateConnectionsMap only appends, so the old
				// map must be cleared before rebuilding.
				_map.Clear();
				CreateConnectionsMap();
			}

			LList<ulong> pending = new LList<ulong>();
			// Every known local id starts out pending, and elements are consumed as networks are
			// built.
			pending.AddRange(_table.Keys);

			// Only the first pending id is examined, and it is removed only when it is the
			// attributes vendor element.
			ReadAttributes(pending, reporter);

			// Networked mode applies only when every pending id is at or above NETWORK_START. A
			// single flat id sends the whole body down the terminal-driven path below.
			bool bNwls = true;
			foreach (ulong ul in pending) {
				if (ul < Position.NETWORK_START) {
					bNwls = false;
					break;
				}
			}

			if (bNwls) {
				// Sorting makes the ids of each network contiguous and ascending. For example,
				// 10000000002, 30000000000 and 10000000001 become a group for network 1 with two
				// ids and a group for network 3 with one.
				pending.Sort();

				LList<ulong> curr = new LList<ulong>();
				int nCurrNetwork = 0;
				if (pending.Count > 0) {
					nCurrNetwork = Position.GetNetworkNumber(pending[0]);
					curr.Add(pending[0]);
				}

				// A group is flushed when the network number rises, and the last group is flushed
				// after the loop. With nothing pending, AppendNetwork still runs once with network
				// 0 and an empty group.
				for (int i = 1; i < pending.Count; i++) {
					int nNextNetwork = Position.GetNetworkNumber(pending[i]);
					if (nNextNetwork > nCurrNetwork) {
						AppendNetwork(implObj, reporter, nCurrNetwork, curr, pendingResults, networks, comments, labels, titles, queuedIntermediates);
						nCurrNetwork = nNextNetwork;
						curr.Clear();
					}
					curr.Add(pending[i]);
				}
				AppendNetwork(implObj, reporter, nCurrNetwork, curr, pendingResults, networks, comments, labels, titles, queuedIntermediates);
			}
			else {
				// Texts are queued until a non-text terminal produces a network, which consumes
				// them. The loop stops at the first pass where no terminal is found, and any ids
				// still pending are not built.
				while (pending.Count > 0) {
					GraphicalObjectBase gob = GetNextTerminal(pending);
					if (gob == null) {
						break;
					}

					if (gob is Comment)
						comments.Add(((Comment)gob).Content);
					else if (gob is Label)
						labels.Add(((Label)gob).Name);
					else if (gob is VendorElement && IsNetworkTitle((VendorElement)gob))
						titles.Add(((VendorElement)gob).AlternativeText);
					else {
						INetwork inw = CreateNetwork(
						  gob,
						  pending,
						  pendingResults,
						  networks,
						  comments,
						  labels,
						  titles,
						  queuedIntermediates,
						  reporter);
						if (inw != null) {
							implObj.AppendNetwork(inw);
						}
					}
				}
			}

			// Each network is replaced at its own index by a reordered copy, after unneeded
			// parameter names are removed from its trees.
			for (int i = 0; i < implObj.NetworkList.Length; i++) {
				SubnetworkSorter ss = new SubnetworkSorter(implObj.NetworkList[i]);
				INetwork inwSorted = ss.GetSortedNetwork();

				NWLUnnecessaryParameterNamesRemover remover = new NWLUnnecessaryParameterNamesRemover();
				for (int j = 0; j < inwSorted.NetworkItemCount; j++) {
					var elem = inwSorted.GetTree(j);
					if (elem != null)
						elem.Visit(remover);
				}

				implObj.RemoveNetwork(i);
				implObj.InsertNetwork(i, inwSorted);
			}
		}

		/// <summary>
		/// Only the BoxInputFlagsSupported attribute is recognised, and other names are ignored. A
		/// value that XmlConvert.ToBoolean rejects is reported, and the flag keeps its previous
		/// value, false by default.
		/// </summary>
		private void ReadAttributes(LList<ulong> pending, IPLCopenXMLImportReporter reporter)
		{
			if (pending != null && pending.Count > 0) {
				GraphicalObjectBase gob = _table[pending[0]];
				if (gob is VendorElement && IsFBDAttributes((VendorElement)gob)) {
					VendorElement ve = (VendorElement)gob;
					pending.RemoveAt(0);
					XmlDocument xmlFBDAttributes = ve.AddData[_3S_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES];
					if (xmlFBDAttributes["fbdattributes"] != null) {
						foreach (XmlNode n in xmlFBDAttributes["fbdattributes"].ChildNodes) {
							if (n.NodeType == XmlNodeType.Element && n.Name == "attribute") {
								XmlElement attribute = (XmlElement)n;
								if (attribute.HasAttribute("name") && attribute.HasAttribute("value")) {
									string name = attribute.GetAttribute("name");
									string value = attribute.GetAttribute("value");

									if (name == "BoxInputFlagsSupported") {
										try {
											_bSupportBoxFlags = XmlConvert.ToBoolean(value);
										}
										catch {
											reporter.ReportError(Strings.ImportError_BoxInputFlagsSupported_Malformed);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the networks for one group of ids that share network number nStart. A first pass
		/// queues every text element of the group, so texts found later as terminals are just
		/// skipped. Terminals are then taken one by one until none is left.
		/// </summary>
		private void AppendNetwork(INWLImplementationObject implObj,
			IPLCopenXMLImportReporter reporter,
			int nStart,
			LList<ulong> pending,
			LDictionary<ulong, IBoxTree> results,
			LDictionary<ulong, INetwork> networks,
			LList<string> queuedComments,
			LList<string> queuedLabels,
			LList<string> queuedTitles,
			LList<ulong> queuedIntermediates)
		{
			GraphicalObjectBase gob = null;

			foreach (ulong ul in pending) {
				gob = _table[ul];

				if (gob is Comment)
					queuedComments.Add(((Comment)gob).Content);
				else if (gob is Label)
					queuedLabels.Add(((Label)gob).Name);
				else if (gob is VendorElement && IsNetworkTitle((VendorElement)gob))
					queuedTitles.Add(((VendorElement)gob).AlternativeText);
			}

			// Decides how the final call with no element is handled once at least one network has
			// already been appended.
			bool bOneNetworkCreated = false;
			while (true) {
				gob = GetNextTerminal(pending);
				if (gob is Label || gob is Comment)
					continue;
				else if (gob is VendorElement && IsNetworkTitle((VendorElement)gob))
					continue;

				// outVariable block ---> output on the same block must stay on the same network
				if (gob is OutVariable || gob is Return || gob is Jump) {
					bool bEndsOnNewNetwork = true;
					// Finds whether the element's source also feeds some other Block. Such an
					// OutVariable, Return or Jump is deferred in queuedIntermediates instead of
					// starting a network here.
					Connection conn = gob.GetInputConnections().FirstOrDefault();
					if (conn != null) {
						ulong inBlock = conn.RefLocalId;
						LList<ulong> lluls = null;
						if (_map.TryGetValue(inBlock, out lluls)) {
							foreach (ulong input in lluls) {
								if (input != gob.LocalId && _table[input] is Block) {
									bEndsOnNewNetwork = false;
									break;
								}
							}
						}
					}

					if (bEndsOnNewNetwork == false) {
						queuedIntermediates.Add(gob.LocalId);
						continue;
					}
				}

				if (gob == null) {
					// Endless loop / broken FBD net without terminal
					int lastIndex = queuedIntermediates.Count;
					if (lastIndex > 0) {
						ulong if_in_fbd_return_outvar = queuedIntermediates[lastIndex - 1];
						queuedIntermediates.Remove(if_in_fbd_return_outvar);
						gob = this[if_in_fbd_return_outvar];
						CreateOrUpdateNetwork(
						   implObj,
						   nStart,
						   gob,
						   pending,
						   results,
						   networks,
						   queuedComments,
						   queuedLabels,
						   queuedTitles,
						   queuedIntermediates,
						   reporter);
					}
					else {
						// A network was already appended, so the result of this call is not
						// appended, and no further network is added for this group.
						if (bOneNetworkCreated) {
							CreateNetwork(
							  gob,
							  pending,
							  results,
							  networks,
							  queuedComments,
							  queuedLabels,
							  queuedTitles,
							  queuedIntermediates,
							  reporter);
						}
						else {
							CreateOrUpdateNetwork(
							   implObj,
							   nStart,
							   gob,
							   pending,
							   results,
							   networks,
							   queuedComments,
							   queuedLabels,
							   queuedTitles,
							   queuedIntermediates,
							   reporter);
						}
						// Reached only when no terminal and no deferred element is left, which
						// ends the group.
						break;
					}
				}
				else {
					// Whether or not a network was appended, the loop goes on to the next
					// terminal.
					if (CreateOrUpdateNetwork(
					  implObj,
					  nStart,
					  gob,
					  pending,
					  results,
					  networks,
					  queuedComments,
					  queuedLabels,
					  queuedTitles,
					  queuedIntermediates,
					  reporter)) {
						bOneNetworkCreated = true;
						continue;
					}
				}
			}
		}

		/// <summary>
		/// Appends the network built from gob at position nStart, counted from 1, by first padding
		/// with empty networks. For example, with nStart 3 and an empty list, two empty networks
		/// are added and the new one lands at index 2. With nStart 0 or 1 no padding occurs. It
		/// returns false when CreateNetwork yields null.
		/// </summary>
		private bool CreateOrUpdateNetwork(
			INWLImplementationObject implObj,
			int nStart,
			GraphicalObjectBase gob,
			IList<ulong> pending,
			IDictionary<ulong, IBoxTree> results,
			IDictionary<ulong, INetwork> networks,
			LList<string> queuedComments,
			IList<string> queuedLabels,
			LList<string> queuedTitles,
			LList<ulong> queuedIntermediates,
			IPLCopenXMLImportReporter reporter)
		{
			INetwork inw = CreateNetwork(
							  gob,
							  pending,
							  results,
							  networks,
							  queuedComments,
							  queuedLabels,
							  queuedTitles,
							  queuedIntermediates,
							  reporter);
			if (inw != null) {
				while (implObj.NetworkList.Length + 1 < nStart) {
					INetwork emptyNetwork = new Network();
					implObj.AppendNetwork(emptyNetwork);
				}
				implObj.AppendNetwork(inw);
				return true;
			}
			else {
				return false;
			}
		}

		/// <summary>
		/// Starts from the given dictionary, or an empty one, then lets every registered provider
		/// add items for this element kind. Items with null content are skipped, and HandleUnknown
		/// is stored as its enum member name.
		/// </summary>
		private AddData GetAddData(
					string stItem,
					LDictionary<string,
					XmlDocument> addData,
					string stElement,
					int nProjectHandle,
					Guid objGuid,
					IPLCopenXMLExportReporter reporter)
		{
			AddData retVal;
			if (addData == null) {
				retVal = new AddData(new LDictionary<string, XmlDocument>());
			}
			else {
				retVal = new AddData(addData);
			}

			foreach (IPLCopenXMLAddDataProviderNWL provider in APEnvironment.AddDataProviders) {
				IData[] adata = provider.GetAddDataObjectFBDBody(stElement, nProjectHandle, objGuid, stItem, reporter);
				if (adata != null) {
					foreach (IData d in adata) {
						if (d.Content != null) {
							retVal.AddNewData(
							d.Name,
							Enum.GetName(typeof(HandleUnknown), d.HandleUnknown),
							d.Content);
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// True only when the title key holds a document whose root text is exactly "networktitle".
		/// </summary>
		private static bool IsNetworkTitle(VendorElement gob)
		{
			if (gob == null)
				return false;

			if (gob.AddData == null)
				return false;

			XmlDocument xml = gob.AddData["http://www.3s-software.com/plcopenxml/fbdelementtype"];
			string sName = xml != null ? xml.DocumentElement.InnerText : null;
			return sName == "networktitle";
		}

		/// <summary>
		/// True only when the attributes key holds a document whose root element is named
		/// "fbdattributes", the same root ReadAttributes reads.
		/// </summary>
		private static bool IsFBDAttributes(VendorElement gob)
		{
			if (gob == null)
				return false;

			if (gob.AddData == null)
				return false;

			XmlDocument xml = gob.AddData[_3S_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES];
			return (xml != null ? xml.DocumentElement.Name : null) == "fbdattributes";
		}

		/// <summary>
		/// An explicit En value on an IBoxTreeBox5 wins. When it is null, the result is whether the
		/// first input parameter is named "EN". For example, inputs ["EN","IN1"] give true, and an
		/// empty name list gives false.
		/// </summary>
		internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
		{
			bool? b;
			if (ibtb is IBoxTreeBox5) { // feasibly, en may be a property rather than a parameter
				b = (ibtb as IBoxTreeBox5).En;
				if (b != null) {
					b = (ibtb as IBoxTreeBox5).En;
					return (bool)b;
				}
			}
			string[] sNames = ibtb.InputParams.Names;
			return sNames.Length >= 1 && sNames[0] == "EN";
		}

		/// <summary>
		/// Same rule for ENO: an explicit Eno value wins, and otherwise the first output parameter
		/// must be named "ENO".
		/// </summary>
		internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
		{
			bool? b;
			if (ibtb is IBoxTreeBox5) { // feasibly, eno may be a property rather than a parameter
				b = (ibtb as IBoxTreeBox5).Eno;
				if (b != null) {
					b = (ibtb as IBoxTreeBox5).Eno;
					return (bool)b;
				}
			}
			string[] sNames = ibtb.OutputParams.Names;
			return sNames.Length >= 1 && sNames[0] == "ENO";
		}

		/// <summary>
		/// Reorders a network's subnetworks so that each demux source comes before the subnetworks
		/// that use its branch, walking depth-first from the initial subnetwork.
		/// </summary>
		class SubnetworkSorter
		{
			private INetwork _inw;
			private IDictionary<int, BranchInformation> _branchInformations;
			private int[] _sortIndices;
			private int iWalker;

			public SubnetworkSorter(INetwork inw)
			{
				_inw = inw;
			}

			public INetwork GetSortedNetwork()
			{
				ICloneable cloneable = _inw as ICloneable;
				Debug.Assert(cloneable != null);
				// The clone keeps the network's own properties, and all its items are removed so
				// the trees can be re-appended in the sorted order.
				INetwork sortedNetwork = cloneable.Clone() as INetwork;
				while (sortedNetwork.NetworkItemCount > 0) {
					sortedNetwork.RemoveNetworkItem(0);
				}
				int subnetworkCount = _inw.NetworkItemCount;
				_sortIndices = new int[subnetworkCount];

				BranchExplorer branchExplorer = new BranchExplorer(_inw);
				_branchInformations = branchExplorer.Branches;

				if (_branchInformations != null) {
					iWalker = 0;
					// If no subnetwork qualifies as initial (-1) or it is no branch source, the
					// walk is skipped.
					BranchInformation branchInformation = GetBranchBySource(branchExplorer.InitialSubnetwork);
					if (branchInformation != null) {
						_sortIndices[iWalker++] = branchExplorer.InitialSubnetwork;
						ProcessBranch(branchInformation);
					}
					for (int i = 0; i < subnetworkCount; i++) {
						int nIndex = _sortIndices[i];
						IBoxTree inwAppend = _inw.GetTree(nIndex);
						sortedNetwork.AppendTree(inwAppend);
					}
				}
				return sortedNetwork;
			}

			/// <summary>
			/// Depth-first: each destination is recorded, then its own branch is followed before
			/// the next sibling. For example, source 0 with destinations 1 and 3, where 1 is the
			/// source of 2, gives the order 0, 1, 2, 3.
			/// </summary>
			private void ProcessBranch(BranchInformation branchInformation)
			{
				foreach (int iDst in branchInformation.Destinations) {
					_sortIndices[iWalker++] = iDst;
					BranchInformation bi = GetBranchBySource(iDst);
					if (bi != null) {
						ProcessBranch(bi);
					}
				}
			}

			/// <summary>
			/// Linear search that returns the first branch whose source matches, or null.
			/// </summary>
			private BranchInformation GetBranchBySource(int iSourceSubnetwork)
			{
				foreach (BranchInformation bi in _branchInformations.Values) {
					if (bi.Source == iSourceSubnetwork) {
						return bi;
					}
				}
				return null;
			}
		}

		// bad topology means:
		// - one variable connecting to multiple function blocks
		class ExternalTopology
		{
			FBD _fbd;
			private ulong _nNextLocalId;

			public LList<GraphicalObjectBase> NewElements
			{
				get;
			}
			public LList<GraphicalObjectBase> ElementsToRemove
			{
				get;
			}
			public LList<string> Messages
			{
				get;
			}

			/// <summary>
			/// Only computes repairs and messages, and Build applies them to the FBD. The first new
			/// id comes from the FBD's next free id, and each later one is that value plus one.
			/// </summary>
			public ExternalTopology(FBD fbd)
			{
				_fbd = fbd;

				_nNextLocalId = _fbd.GetNextLocalId();
				NewElements = new LList<GraphicalObjectBase>();
				ElementsToRemove = new LList<GraphicalObjectBase>();
				Messages = new LList<string>();
			}

			/// <summary>
			/// For every source with more than one consumer, it collects the consumers and
			/// everything reachable downstream from them. A source is flagged when an element
			/// appears twice in that collection and is a Block. For example, inVar 1 feeding blocks
			/// 5 and 6, which both feed block 7, gives [5,7,6,7], so 1 is flagged.
			/// </summary>
			internal LList<ulong> FindInvalidConnections()
			{
				LList<ulong> problems = new LList<ulong>();

				// connections: output connector -> block pin

				LDictionary<ulong, LList<ulong>> blocksByInputConnection = new LDictionary<ulong, LList<ulong>>();

				foreach (var outputEndpoint in _fbd.Map) {
					if (outputEndpoint.Value.Count > 1) {
						LList<ulong> blocks = new LList<ulong>();
						blocksByInputConnection.Add(outputEndpoint.Key, blocks);
						foreach (ulong blockId in outputEndpoint.Value) {
							blocks.Add(blockId);
							BuildChain(blockId, blocks);
						}
					}
				}

				foreach (var fbdVariable in blocksByInputConnection) {
					foreach (ulong gobId in
						fbdVariable.Value
							.GroupBy(x => x) // duplicate values
							.Where(g => g.Count() > 1)
							.Select(y => y.Key)
							.ToLList()) {
						if (_fbd[gobId] is Block) {
							problems.Add(fbdVariable.Key);
							break;
						}
					}
				}
				return problems;
			}

			/// <summary>
			/// Follows the map recursively; an element already on the current path is not followed
			/// again, so a cycle in the connections ends the recursion.
			/// </summary>
			internal void BuildChain(ulong element, LList<ulong> chain)
			{
				BuildChainOnPath(element, chain, new HashSet<ulong>());
			}

			/// <summary>
			/// The path set is unwound on the way back, so an element reachable along two different
			/// paths is added once per path. The duplicate detection above depends on this.
			/// </summary>
			private void BuildChainOnPath(ulong element, LList<ulong> chain, HashSet<ulong> path)
			{
				if (!path.Add(element)) {
					return;
				}
				// find connections for this object
				LList<ulong> refIds = null;
				if (_fbd.Map.TryGetValue(element, out refIds)) {
					foreach (var refId in refIds) {
						chain.Add(refId);
						BuildChainOnPath(refId, chain, path);
					}
				}
				path.Remove(element);
			}

			/// <summary>
			/// Only flagged InVariable sources are repaired. The first consumer keeps the original.
			/// Each further consumer gets a copied InVariable with a fresh id, and if that consumer
			/// is a Block, it is replaced by a copy that reads from the new id. For example, source
			/// 1 with consumers [5,6] and next id 20 leaves 5 unchanged and gives block 6 an input
			/// from 20.
			/// </summary>
			public void Analyze()
			{
				var problems = FindInvalidConnections();
				foreach (var p in problems) {
					// create input variables for all additional references
					InVariable inVar = _fbd[p] as InVariable;
					if (inVar != null) {
						var refIds = _fbd.Map[p];
						bool first = true;
						foreach (var rid in refIds) {
							if (first)
								first = false;
							else {
								var newId = GetNextLocalId();
								var nel = new InVariable(
									inVar.Position,
									inVar.AddData,
									null,
									newId,
									0,
									0,
									null,
									0,
									inVar.ConnectionPointOut,
									inVar.Expression,
									inVar.Negated,
									inVar.Edge,
									inVar.Storage);
								NewElements.Add(nel);
								Messages.Add(string.Format(Strings.PLCopenXMLInputVarialbeDuplicated, inVar.Expression != null ? inVar.Expression : string.Empty, inVar.LocalId));

								// for every block: create a modified copy to supply a new variable
								Block blk = _fbd._table[rid] as Block;
								if (blk != null) {
									ElementsToRemove.Add(blk);
									NewElements.Add(CreatBlockWithReplacedInputConnection(blk, p, newId));
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Rebuilds every input pin with its connections copied, and redirects only those that
			/// reference the flagged source. The copy keeps the original local id, so Build's
			/// remove-then-add puts it in the same _table slot. Positions are not carried over, and
			/// outputs are reused as they are.
			/// </summary>
			private Block CreatBlockWithReplacedInputConnection(Block originalBlock, ulong invalidConnection, ulong newId)
			{
				var newInputVariables = new LList<BoxInputVariable>();
				foreach (var inputVar in originalBlock.InputVariables) {
					var connectionsList = new LList<Connection>();
					foreach (var conn in inputVar.ConnectionPointIn.GetInputConnections()) {
						// For example, a connection to 1 becomes a connection to 20, and a
						// connection to 4 stays on 4.
						var targetId = conn.RefLocalId == invalidConnection ? newId : conn.RefLocalId;
						var newConnection = new Connection(
							null,
							null,
							null,
							targetId,
							conn.FormalParameter);
						connectionsList.Add(newConnection);
					}

					var cpi = new ConnectionPointIn(
						null,
						new Connections(connectionsList),
						null,
						null);

					var biv = new BoxInputVariable(
						null,
						inputVar.FormalParameter,
						inputVar.Negated,
						inputVar.Edge,
						inputVar.Storage,
						false,
						cpi);
					newInputVariables.Add(biv);
				}

				Messages.Add(string.Format(Strings.PLCopenXMLBlockModified, originalBlock.TypeName, originalBlock.LocalId));
				var newblk = new Block(
					null,
					originalBlock.AddData,
					null,
					originalBlock.LocalId,
					0,
					0,
					null,
					0,
					newInputVariables,
					null,
					originalBlock.OutputVariables,
					originalBlock.TypeName,
					originalBlock.InstanceName);

				return newblk;
			}

			private ulong GetNextLocalId()
			{
				return _nNextLocalId++;
			}
		}

		/// <summary>
		/// Collects per demux variable id which top-level subnetwork is the branch source, meaning
		/// a demux with an input, and which subnetworks use it, meaning a demux without an input at
		/// top level or one reached inside a tree. Subnetworks where no demux is met are recorded
		/// as floating. The initial subnetwork is the first one that is no branch's destination.
		/// </summary>
		class BranchExplorer : IBoxTreeVisitor2
		{
			LDictionary<int, BranchInformation> _BranchInformations;
			int _iInitialSubnetwork = -1;
			int _iSubNetwork;
			LList<int> _llFloatingSubnetworks;
			bool _bFloatingSubnetwork;

			public BranchExplorer(INetwork inw)
			{
				_BranchInformations = new LDictionary<int, BranchInformation>();
				for (int i = 0; i < inw.NetworkItemCount; i++) {
					IBoxTree ibt = inw.GetTree(i);
					IBoxTreeDemux demux = ibt as IBoxTreeDemux;
					// Keyed by VarId, so a later source demux with the same id replaces the
					// earlier entry.
					if (demux != null && demux.Input != null) {
						BranchInformation bi = new BranchInformation();
						bi.Source = i;
						_BranchInformations[demux.VarId] = bi;
					}
				}
				_iSubNetwork = 0;
				while (_iSubNetwork < inw.NetworkItemCount) {
					IBoxTree ibt = inw.GetTree(_iSubNetwork);
					if (ibt != null) {
						_bFloatingSubnetwork = true;
						IBoxTreeDemux demux = ibt as IBoxTreeDemux;
						if (demux != null) {
							_bFloatingSubnetwork = false;
							// A top-level demux without an input marks this subnetwork as a
							// destination of that branch.
							if (demux.Input == null) {
								BranchInformation bi;
								if (_BranchInformations.TryGetValue(demux.VarId, out bi)) {
									bi.AddDestination(_iSubNetwork);
								}
							}
							else {
								demux.Input.Visit(this);
							}
						}
						else {
							ibt.Visit(this);
						}
					}
					if (_bFloatingSubnetwork) {
						if (_llFloatingSubnetworks == null) {
							_llFloatingSubnetworks = new LList<int>();
						}
						_llFloatingSubnetworks.Add(_iSubNetwork);
					}
					_iSubNetwork++;
				}
				if (_BranchInformations != null) {
					// Stays -1 when every subnetwork is some branch's destination.
					for (int i = 0; i < inw.NetworkItemCount; i++) {
						if (GetInputBranch(i) == -1) {
							_iInitialSubnetwork = i;
							break;
						}
					}
				}
			}

			public void VisitDemux(IBoxTreeDemux ibtdm)
			{
				// Below the top level only input-less demuxes are accepted, and any other case
				// throws.
				if (ibtdm.Input != null) {
					throw new Exception("Non-toplevel demux may not have source");
				}

				_bFloatingSubnetwork = false;

				BranchInformation bi;
				if (_BranchInformations.TryGetValue(ibtdm.VarId, out bi)) {
					bi.AddDestination(_iSubNetwork);
				}
			}

			/// <summary>
			/// Mux and operand nodes are not descended into, so a demux beneath them is not
			/// recorded.
			/// </summary>
			public void VisitMux(IBoxTreeMux ibtm)
			{
			}

			public void VisitOperand(IBoxTreeOperand ibto)
			{
			}

			public void VisitBox(IBoxTreeBox ibtb)
			{
				foreach (IBoxTree ibt in ibtb.InputItemList) {
					ibt.Visit(this);
				}
			}

			public void VisitAssign(IBoxTreeAssign ibta)
			{
				ibta.RValue.Visit(this);
			}

			public IDictionary<int, BranchInformation> Branches
			{
				get
				{
					return _BranchInformations;
				}
			}

			public int InitialSubnetwork
			{
				get
				{
					return _iInitialSubnetwork;
				}
			}

			public IEnumerable<int> FloatingSubnetworks
			{
				get
				{
					return _llFloatingSubnetworks;
				}
			}

			/// <summary>
			/// Returns the variable id of a branch listing the subnetwork as a destination, or -1.
			/// </summary>
			private int GetInputBranch(int nSubnetwork)
			{
				if (_BranchInformations != null) {
					foreach (KeyValuePair<int, BranchInformation> kvp in _BranchInformations) {
						foreach (int i in kvp.Value.Destinations) {
							if (i == nSubnetwork) {
								return kvp.Key;
							}
						}
					}
				}
				return -1;
			}
		}

		class BranchInformation
		{
			int _nSource = 0;
			LList<int> _llDestinations = new LList<int>();

			public int Source
			{
				get
				{
					return _nSource;
				}
				set
				{
					_nSource = value;
				}
			}

			public IEnumerable<int> Destinations
			{
				get
				{
					return _llDestinations;
				}
			}

			/// <summary>
			/// A duplicate destination throws. The explorer calls this method, so one subnetwork
			/// reaching the same branch twice, for example through two nested demuxes with the same
			/// VarId, aborts the exploration.
			/// </summary>
			public void AddDestination(int nNetwork)
			{
				if (_llDestinations.Contains(nNetwork)) {
					throw new System.ArgumentException("Network is already in the destinations list");
				}
				else {
					_llDestinations.Add(nNetwork);
				}
			}

			public void AddDestinationNoCheck(int nNetwork)
			{
				_llDestinations.Add(nNetwork);
			}
		}

		#endregion

		#region Dump

		/// <summary>
		/// Objects are written in _objects order, so elements added by the topology repair come
		/// last.
		/// </summary>
		internal void Dump(XmlWriter writer)
		{
			if (writer == null) {
				throw new ArgumentNullException("writer");
			}
			writer.WriteStartElement("FBD");
			foreach (GraphicalObjectBase gob in _objects) {
				gob.Dump(writer);
			}
			writer.WriteEndElement();
		}

		#endregion

		#region Structure information
		/// <summary>
		/// Returns and removes the first pending element, in list order, that reports itself
		/// terminal. When a single InVariable is all that is left, it is returned anyway. It
		/// returns null when no element qualifies, and pending is then left unchanged.
		/// </summary>
		GraphicalObjectBase GetNextTerminal(IList<ulong> pending)
		{
			Debug.Assert(pending != null);

			for (int i = 0; i < pending.Count; i++) {
				GraphicalObjectBase gob = _table[pending[i]];

				if (gob.IsTerminal(this)) {
					pending.RemoveAt(i);
					return gob;
				}
				else if (pending.Count == 1 && gob is InVariable) {
					// Last inVariable missing output connection
					pending.RemoveAt(i);
					return gob;
				}
			}

			return null;
		}

		/// <summary>
		/// Titles and comments are each joined with newlines. Only the first label is used, and
		/// each further one is reported as ignored. For example, labels ["A","B"] set Label "A" and
		/// warn about "B". Every queue that was used is cleared.
		/// </summary>
		void ApplyNetworkTexts(INetwork inw,
			IPLCopenXMLImportReporter reporter,
			LList<string> titles,
			LList<string> comments,
			IList<string> labels)
		{
			if (titles.Count > 0) {
				inw.Title = string.Join(Environment.NewLine, titles.ToArray());
				titles.Clear();
			}
			if (comments.Count > 0) {
				inw.Comment = string.Join(Environment.NewLine, comments.ToArray());
				comments.Clear();
			}
			if (labels.Count > 0) {
				inw.Label = labels[0];
				for (int i = 1; i < labels.Count; i++) {
					reporter.ReportWarning(string.Format(Strings.ImportWarning_FBD_LabelIgnored, labels[i]));
				}
				labels.Clear();

			}
		}

		/// <summary>
		/// Builds from gob through the part factory, and Finish receives the existing network when
		/// the part attached to one, or otherwise the new network. A new network is returned only
		/// when the part has a tree and did not attach elsewhere. In every other case the queued
		/// texts are reported as ignored, cleared, and null is returned.
		/// </summary>
		INetwork CreateNetwork(
		GraphicalObjectBase gob,
		IList<ulong> pending,
		IDictionary<ulong, IBoxTree> results,
		IDictionary<ulong, INetwork> networks,
		LList<string> queuedComments,
		IList<string> queuedLabels,
		LList<string> queuedTitles,
		LList<ulong> queuedIntermediates,
		IPLCopenXMLImportReporter reporter)
		{
			Debug.Assert(queuedComments != null);
			Debug.Assert(queuedLabels != null);
			Debug.Assert(queuedTitles != null);
			Debug.Assert(reporter != null);

			INetwork inwResult = new Network();

			// With no element to build from, an empty network is returned that still carries the
			// queued texts.
			if (gob == null) {
				ApplyNetworkTexts(inwResult, reporter, queuedTitles, queuedComments, queuedLabels);
				return inwResult;
			}

			FBDImplementationPartFactory factory = new FBDImplementationPartFactory(
			  this,
			  pending,
			  results,
			  networks,
			  inwResult, // default network if no need to connect to existing one
			  gob.LocalId,
			  queuedIntermediates,
			  reporter);

			var implementationPart = gob.CreateImplementationPart<FBDImplementationPart>(factory);
			factory.Finish(implementationPart != null && implementationPart.ConnectedToExistingNetwork != null
					? implementationPart.ConnectedToExistingNetwork
					: inwResult);
			if (implementationPart != null
			  && implementationPart.BoxTree != null
			  && implementationPart.ConnectedToExistingNetwork == null) {

				inwResult.AppendTree(implementationPart.BoxTree);
				ApplyNetworkTexts(inwResult, reporter, queuedTitles, queuedComments, queuedLabels);
				return inwResult;
			}

			foreach (var s in queuedComments) {
				reporter.ReportWarning(string.Format(Strings.ImportWarning_FBD_CommentIgnored, s));
			}
			foreach (var s in queuedLabels) {
				reporter.ReportWarning(string.Format(Strings.ImportWarning_FBD_LabelIgnored, s));
			}
			foreach (var s in queuedTitles) {
				reporter.ReportWarning(string.Format(Strings.ImportWarning_FBD_TitleIgnored, s));
			}
			queuedComments.Clear();
			queuedLabels.Clear();
			queuedTitles.Clear();
			return null;
		}

		/// <summary>
		/// Returns null for an unknown id instead of throwing.
		/// </summary>
		public GraphicalObjectBase this[ulong nLocalId]
		{
			get
			{
				GraphicalObjectBase gob;
				_table.TryGetValue(nLocalId, out gob);
				return gob;
			}
		}

		public IObject OwnerObject
		{
			get
			{
				return _ownerObject;
			}
		}

		/// <summary>
		/// Enumerates _table, whereas Dump enumerates _objects, so the order can differ.
		/// </summary>
		public IEnumerable<GraphicalObjectBase> GetAllObjects()
		{
			return _table.Values;
		}

		/// <summary>
		/// There is no duplicate check: an existing id is overwritten in _table but stays listed
		/// twice in _objects.
		/// </summary>
		internal void AddObject(GraphicalObjectBase gob)
		{
			_objects.Add(gob);
			_table[gob.LocalId] = gob;
		}

		/// <summary>
		/// Does not reserve the id, so two calls without an AddObject between them return the same
		/// value. For example, with candidate 5 and ids 5 and 6 taken, it returns 7 and leaves the
		/// candidate at 7.
		/// </summary>
		internal ulong GetNextLocalId()
		{
			while (_table.ContainsKey(_nNextLocalIdCandidate)) {
				_nNextLocalIdCandidate++;
			}

			return _nNextLocalIdCandidate;
		}

		/// <summary>
		/// Packs a network number and an element id into one local id. For example,
		/// GetCombinedId(3, 42) is 30000000042, and splitting that value gives network 3 and
		/// element 42.
		/// </summary>
		private static class Position
		{
			public static readonly ulong NETWORK_START = 10000000000;

			public static ulong GetCombinedId(int nNetworkNumber, ulong ulElementId)
			{
				return NETWORK_START * (ulong)nNetworkNumber + ulElementId;
			}

			public static int GetNetworkNumber(ulong ulCombinedId)
			{
				return (int)(ulCombinedId / NETWORK_START);
			}

			public static ulong GetLocalId(ulong ulCombined)
			{
				return ulCombined % NETWORK_START;
			}

			public static void SplitNetworkNumberAndLocalId(ulong ulCombinedId, out int nNetworkNumber, out ulong ulLocalId)
			{
				nNetworkNumber = GetNetworkNumber(ulCombinedId);
				ulLocalId = GetLocalId(ulCombinedId);
			}
		}

		/// <summary>
		/// Exposes the live connection map to the topology analysis, which reads it without
		/// changing it.
		/// </summary>
		public LDictionary<ulong, LList<ulong>> Map
		{
			get
			{
				return _map;
			}
		}

		/// <summary>
		/// Stays false unless the attributes element sets it during Build.
		/// </summary>
		public bool SupportsBoxInputFlags
		{
			get
			{
				return _bSupportBoxFlags;
			}
		}

		/// <summary>
		/// Set only by the import constructor, and left false by the export constructor.
		/// </summary>
		public bool ElreviaBased { get; }
		#endregion

		#region Private members
		private ulong _nNextLocalIdCandidate;

		private IObject _ownerObject;
		/// <summary>
		/// _objects keeps insertion order for Dump, and _table gives lookup by id. Both are updated
		/// together everywhere except on a duplicate AddObject.
		/// </summary>
		private LList<GraphicalObjectBase> _objects = new LList<GraphicalObjectBase>();
		private LDictionary<ulong, GraphicalObjectBase> _table = new LDictionary<ulong, GraphicalObjectBase>();
		/// <summary>
		/// Maps a referenced local id to the ids of the elements whose inputs point at it.
		/// CreateConnectionsMap fills it.
		/// </summary>
		private LDictionary<ulong, LList<ulong>> _map = new LDictionary<ulong, LList<ulong>>();
		private bool _bSupportBoxFlags;

		/// <summary>
		/// AddData key under which the implementation attributes document is written on export and
		/// looked up on import.
		/// </summary>
		public static readonly string _3S_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES = "http://www.3s-software.com/plcopenxml/fbd/implementationattributes";

		#endregion
	}
}
