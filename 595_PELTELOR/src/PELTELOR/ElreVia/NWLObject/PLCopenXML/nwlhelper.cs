/*
 * Import helpers for PLCopenXML: reserved local ids and vendor-element tests that read marker
 * documents from AddData. The same class creates networks and converts between IFlags and
 * negation/edge/storage modifiers. It also detects EN/ENO on boxes and reads the file header of
 * the enclosing project element. LdIdGenerator keeps graphical objects by local id and appends
 * each added object to the caller's list. Its fresh ids skip taken ids, ids it has already issued
 * and the left power rail id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	internal class Common
	{
		/// <summary>
		/// Reserved ids sit at zero and at the top of the signed 32-bit range (2147483647 is
		/// int.MaxValue), so GetNextLocalId counts upward from 1 toward them.
		/// </summary>
		public static readonly ulong ReservedIdLeftPowerRail = 0ul;
		public static readonly ulong ReservedIdRightPowerRail = 2147483646;
		public static readonly ulong DummyContact = 2147483645;
		public static readonly ulong SubTreeTempNetworkId = 2147483647;

		internal static readonly HashSet<Operator> ValidIecBlockTypes = new HashSet<Operator>() { Operator.ConFunctionBlock, Operator.SubFunctionBlock, Operator.AddFunctionBlock, Operator.MulFunctionBlock, Operator.Program, Operator.DivFunctionBlock, Operator.ModFunctionBlock };

		public static bool IsNetworkTitle(VendorElement gob)
		{
			if (gob == null)
				return false;
			// AddData entries are XmlDocuments looked up by namespace key; a network title is
			// marked by the document element's text.
			var addData = ((GraphicalObjectBase)gob).AddData;
			if (addData == null)
				return false;
			System.Xml.XmlDocument document = addData["http://www.ixdetor.com/plcopenxml/fbdelementtype"];
			// A missing entry compares null with the string and yields false.
			return (document == null ? null : document.DocumentElement.InnerText) == "networktitle";
		}

		public static bool IsParallelBranch(
		  GraphicalObjectBase gob)
		{
			if (gob is VendorElement)
				return gob.AddData != null && gob.AddData["http://www.ixdetor.com/plcopenxml/ldparallelbranch"] != null;
			return false;
		}

		public static bool HasSignatureEn(IBoxTreeBox ibtb)
		{
			// True only when the first input is named EN ignoring case but EN is not enabled by
			// property or exact name; a first input named "en" with no En property gives true,
			// while "EN" gives false.
			if (ibtb.InputParams.Names.Length < 1 || !ibtb.InputParams.Names[0].Equals("EN", StringComparison.InvariantCultureIgnoreCase))
				return false;
			return !GetEnByPropertyOrParam(ibtb);
		}

		public static bool HasSignatureEno(IBoxTreeBox ibtb)
		{
			if (ibtb.OutputParams.Names.Length < 1 || !ibtb.OutputParams.Names[0].Equals("ENO", StringComparison.InvariantCultureIgnoreCase))
				return false;
			return !GetEnoByPropertyOrParam(ibtb);
		}

		public static INetwork CreateEmptyNetwork(ulong localId, Comment comment, VendorElement vendorElement, Label label)
		{
			INetwork network = new Network();
			network.Id = (long)localId;
			// The created network is assumed to implement INetworkWithIL; the cast result is used
			// without a null check.
			INetworkWithIL networkWithIl = network as INetworkWithIL;
			networkWithIl.ILValid = networkWithIl.FBDValid = true;
			if (vendorElement != null && IsNetworkTitle(vendorElement))
			{
				List<string> stringList = new List<string>();
				stringList.Add(vendorElement.AlternativeText);
				if (network != null)
					networkWithIl.Title = String.Join(Environment.NewLine, stringList.ToArray());
			}
			if (comment != null)
				networkWithIl.Comment = comment.Content;
			if (label != null)
				networkWithIl.Label = label.Name;
			return networkWithIl;
		}

		internal static void GetFlags(IFlags flags, out bool bNegated, out EdgeModifier edge, out StorageModifier storage)
		{
			if (flags != null)
			{
				// Set together with Negation encodes Reset, so negation is reported only when Set
				// is off; if both triggers are on, falling wins.
				bNegated = flags.Negation && !flags.Set;
				if (flags.Ftrig)
					edge = EdgeModifier.Falling;
				else if (flags.Rtrig)
					edge = EdgeModifier.Rising;
				else
					edge = EdgeModifier.None;
				if (flags.Set)
				{
					if (flags.Negation)
						storage = StorageModifier.Reset;
					else
						storage = StorageModifier.Set;
				}
				else
					storage = StorageModifier.None;
			}
			else
			{
				bNegated = false;
				edge = EdgeModifier.None;
				storage = StorageModifier.None;
			}
		}

		internal static void SetFlags(IFlags flags, bool bNegated, EdgeModifier edge, StorageModifier storage)
		{
			if (flags == null)
				return;
			flags.Negation = bNegated;
			// Overwrites every flag, and a Set or Reset storage overrides bNegated because
			// Negation doubles as the reset marker: bNegated true with Set gives Negation false,
			// Set true.
			flags.Ftrig = flags.Rtrig = false;
			switch (edge)
			{
				case EdgeModifier.Rising:
					flags.Rtrig = true;
					break;
				case EdgeModifier.Falling:
					flags.Ftrig = true;
					break;
			}
			flags.Set = false;
			switch (storage)
			{
				case StorageModifier.Set:
					flags.Set = true;
					flags.Negation = false;
					break;
				case StorageModifier.Reset:
					flags.Set = true;
					flags.Negation = true;
					break;
			}
		}

		/// <summary>
		/// Only switches flags on: false or None arguments leave existing flags as they are, unlike
		/// SetFlags.
		/// </summary>
		internal static void UpgradeFlags(IFlags flags, bool bNegated, EdgeModifier edge, StorageModifier storage)
		{
			if (flags == null)
				return;
			if (bNegated)
				flags.Negation = true;
			switch (edge)
			{
				case EdgeModifier.Rising:
					flags.Rtrig = true;
					flags.Ftrig = false;
					break;
				case EdgeModifier.Falling:
					flags.Ftrig = true;
					flags.Rtrig = false;
					break;
			}
			switch (storage)
			{
				case StorageModifier.Set:
					flags.Set = true;
					flags.Negation = false;
					break;
				case StorageModifier.Reset:
					flags.Set = true;
					flags.Negation = true;
					break;
			}
		}

		internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
		{
			// An En property with a value wins; otherwise only an exact-case "EN" first input
			// counts.
			if (ibtb is IBoxTreeBox5 && (ibtb as IBoxTreeBox5).En.HasValue)
			{
				return (ibtb as IBoxTreeBox5).En.Value;
			}
			string[] names = ibtb.InputParams.Names;
			return names.Length >= 1 && names[0] == "EN";
		}

		internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
		{
			if (ibtb is IBoxTreeBox5 && (ibtb as IBoxTreeBox5).Eno.HasValue)
			{
				return (ibtb as IBoxTreeBox5).Eno.Value;
			}
			string[] names = ibtb.OutputParams.Names;
			return names.Length >= 1 && names[0] == "ENO";
		}

		internal static List<ulong> InputConnectionToRefList(ConnectionPointIn cpi)
		{
			List<ulong> results = null;
			// The direct cast gives null for a null value, in which case the method returns null
			// rather than an empty list; a value of another type throws.
			var cons = ((Connections)cpi.ConnectionsOrExpression)?.GetInputConnections();
			if (cons != null)
			{
				results = new List<ulong>();
				foreach (var conn in cons)
				{
					results.Add(conn.RefLocalId);
				}
			}
			return results;
		}

		internal static void ReplaceBoxInput(IBoxTreeBox ibtb, int nIndex, IBoxTree ibt)
		{
			System.Diagnostics.Debug.Assert(ibtb != null);
			var x = ibtb as IBoxTreeBox6;
			// IBoxTreeBox6 replaces in place; otherwise removing and inserting at the same index
			// keeps the other inputs at their positions.
			if (x != null)
			{
				x.ReplaceInput(nIndex, ibt);
				return;
			}
			ibtb.RemoveInputItem(nIndex);
			ibtb.InsertInputItem(nIndex, ibt);
		}

		// 'element' needs to be attached to the document (DOM) to ensure there is an 'project' element at the top
		internal static bool IdentifyOrigin(XmlElement element, out string stCompanyName, out string stProductName, out string stVersion)
		{
			stCompanyName = String.Empty;
			stProductName = String.Empty;
			stVersion = String.Empty;

			if (element == null)
				return false;

			XmlElement topElement = element;
			// Climbs to the document's root element; the XmlDocument node above it is not an
			// XmlElement, which ends the loop.
			while( topElement.ParentNode is XmlElement) 
				topElement = topElement.ParentNode as XmlElement;
			if( topElement.Name != "project")
				return false;

			// Only the first fileHeader child is read; absent attributes stay empty, yet the
			// result is still true.
			foreach (XmlNode node in topElement.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element && node.Name == "fileHeader")
				{
					XmlElement fileHeader = node as XmlElement;
					if (fileHeader.HasAttribute("companyName"))
						stCompanyName = fileHeader.GetAttribute("companyName");
					if (fileHeader.HasAttribute("productName"))
						stProductName = fileHeader.GetAttribute("productName");
					if (fileHeader.HasAttribute("productVersion"))
						stVersion = fileHeader.GetAttribute("productVersion");
					return true;
				}
			}
			return false;
		}

		// 'element' needs to be attached to the document (DOM) to ensure there is an 'project' element at the top
		internal static bool ElreviaBasedOrigin(XmlElement element)
		{
			if (IdentifyOrigin(element, out string companyName, out string productName, out string version))
			{
				// Matches a fixed product name ignoring case, or the engine's customization
				// product name exactly.
				if(productName.ToLowerInvariant() == "elrevia" || productName == APEnvironment.Engine.OEMCustomization.ProductName)
					return true; 
			}
			return false;
		}
	}

	internal class LdIdGenerator
	{
		/// <summary>
		/// Ids already issued by GetNextLocalId, kept so an id handed out but not yet added is not
		/// issued again.
		/// </summary>
		private List<ulong> reservedLocalIdList;
		private Dictionary<ulong, GraphicalObjectBase> table;   // localIds and GraphicalObjectBases

		// Independend of Open Branch point as Id. And LocalId can vary inbetween the same Document
		// because of LeftPowerRail - id "0" can only be used once per Diagram
		private Dictionary<GraphicalObjectBase, ulong> gobBranchId;

		private List<GraphicalObjectBase> objects;

		public LdIdGenerator(ref List<GraphicalObjectBase> objects)
		{
			reservedLocalIdList = new List<ulong>();
			table = new Dictionary<ulong, GraphicalObjectBase>();
			gobBranchId = new Dictionary<GraphicalObjectBase, ulong>();
			this.objects = objects;
		}

		public bool ContainsKey(ulong localId)
		{
			return table.ContainsKey(localId);
		}

		public void Add(GraphicalObjectBase gob)
		{
			// A duplicate local id throws before either the table or the caller's list changes.
			if (ContainsKey(gob.LocalId)) throw new Exception(string.Format("A object with the key: '{0}' was already added.", gob.LocalId));

            table[gob.LocalId] = gob;
			objects.Add(gob);
		}

		public GraphicalObjectBase Get(ulong localId)
		{
			GraphicalObjectBase gob = null;
			table.TryGetValue(localId, out gob);
			return gob;
		}

		public GraphicalObjectBase[] GetAllObjects()
		{
			return table.Values.ToArray();
		}
		public ulong GetNextLocalId()
		{
			ulong localId = 0;
			// Linear scan from zero: with taken ids {1,2} and issued {3}, 0 is skipped as the left
			// rail and the result is 4; since the issued list is searched each step, issuing n ids
			// costs about n² checks.
			while (table.ContainsKey(localId) || (reservedLocalIdList.Contains(localId) || localId == Common.ReservedIdLeftPowerRail))
			{ 
                localId++; 
            }

			// Reaching the sub-tree temporary network id ends issuing with an exception.
			if (localId == Common.SubTreeTempNetworkId)
			{
				throw new Exception(string.Format("The maximum number of elements to import is reached, this id: '{0}' reserved by the system", localId));
			}

            reservedLocalIdList.Add(localId);
            return localId;
		}

		public long GetBranchId(GraphicalObjectBase gob)
		{
			ulong branchId;
			// Objects with no stored branch id give -1.
			if (gobBranchId.TryGetValue(gob, out branchId))
			{
				return (long)branchId;
			}
			return -1;
		}
	}
}
