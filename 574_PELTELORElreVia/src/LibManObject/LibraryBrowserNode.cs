/*
 * Represents one object in a library's browse tree, with child nodes forming the hierarchy. Nodes
 * are built either from a project's object stubs or from a "Node" XML element written by Save.
 * When built from stubs, TryCreateBrowserNode filters out unwanted objects and reads embedding
 * flags from the precompiled signature. MarkHiddenNodeForDeletion then prunes hidden,
 * build-excluded and certain embedding-selected nodes before serialization.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class LibraryBrowserNode : ILibraryBrowserNode2
    {
		/// <summary>
		/// Save does not write this field, so nodes read back from XML carry the enum's default
		/// value.
		/// </summary>
		private readonly SignatureFlag _eVisibilitySignatureFlag;

		public ILibraryBrowserNode Parent { get; }

		public string Name { get; }

		public Guid TypeGuid { get; }

		public Guid[] EmbeddedTypeGuids { get; }

		public bool ProvidesLanguageModel { get; }

		public bool IsHidden { get; }

		public bool IsExcludedFromBuild { get; }

		public Guid ObjectGuid { get; }

		/// <summary>
		/// The private setter lets MarkHiddenNodeForDeletion clear the comment of a node being
		/// removed.
		/// </summary>
		public string Comment { get; private set; }

		/// <summary>
		/// This is settable because children are attached after the parent is constructed and are
		/// replaced when pruning.
		/// </summary>
		private LibraryBrowserNode[] Nodes { get; set; }

		ILibraryBrowserNode[] ILibraryBrowserNode.Nodes
		{
			get {
				var nodes = this.Nodes;
				return nodes;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static LibraryBrowserNode TryCreateBrowserNode(LibraryBrowserNode parent, IMetaObjectStub mos, IPreCompileContext pcc)
        {
			if (mos == null)
				return null;

			if (typeof(IUnknownObject).IsAssignableFrom(mos.ObjectType))
				return null;

			if (!typeof(IEmptyObject).IsAssignableFrom(mos.ObjectType)
				&& !typeof(ILanguageModelProvider).IsAssignableFrom(mos.ObjectType)
				&& !typeof(IStructuredLanguageModelProvider).IsAssignableFrom(mos.ObjectType))
				return null;

			if (Common.IsExcludedFromBuild(mos))
				return null;

			try	{
				Guid typeGuid;
				Guid[] embeddedTypeGuids;

				// Empty objects supply the original type and embedded type GUIDs recorded in them.
				// Other objects take these GUIDs from the TypeGuid attribute of their types.
				if (typeof(IEmptyObject).IsAssignableFrom(mos.ObjectType)) {
					var emptyObject = (IEmptyObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
					typeGuid = emptyObject.OriginalObjectTypeGuid;
					embeddedTypeGuids = emptyObject.OriginalEmbeddedObjectTypeGuids;
				}
				else {
					typeGuid = TypeGuidAttribute.FromType(mos.ObjectType).Guid;
					embeddedTypeGuids = null;
					if (mos.EmbeddedObjectTypes != null) {
						embeddedTypeGuids = Array.ConvertAll(
							mos.EmbeddedObjectTypes,
							type => TypeGuidAttribute.FromType(type).Guid);
					}
				}

				// Without a precompile context there is no signature, so the node gets no comment
				// and no embedding flags.
				ISignature signature = (pcc != null) ? pcc.GetSignature(mos.ObjectGuid) : null;

				string comment = null;
				var eVisibility = SignatureFlag.None;
				if (signature != null) {

					if (VisibilityUtil.IsHiddenSignature(signature))
						return null;						

					comment = (signature as ISignature3)?.Comment;
					eVisibility = GetVisiblityFlags(signature);
				}

				var node = new LibraryBrowserNode(
					parent, 
					mos.Name,
					typeGuid,
					embeddedTypeGuids,
					mos.ObjectGuid,
					comment,
					eVisibility);

				// Children are built after this node exists, so each child's Parent can refer to
				// it.
				node.Nodes = LibraryBrowserNode.TryCreateBrowserNodeList(node, mos.ProjectHandle, mos.SubObjectGuids, pcc);
				return node;
			}
			catch {
			}
			return null;
		}

		private static LibraryBrowserNode[] TryCreateBrowserNodeList(
			LibraryBrowserNode parent,
			int projectHandle, 
			Guid[] mos, 
			IPreCompileContext pcc)
		{
			var libs = new LList<LibraryBrowserNode>();

			// A child that throws or is filtered out is omitted, and its siblings are still built.
			foreach (var subMos in mos) {
				try	{
					var subMosStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subMos);
					var child = LibraryBrowserNode.TryCreateBrowserNode(parent, subMosStub, pcc);
					if (child != null)
						libs.Add(child);
				}
				catch {
				}
			}

			return libs.ToArray();
		}

		private LibraryBrowserNode(
				ILibraryBrowserNode parent,
				string name,
				Guid typeGuid,
				Guid[] embeddedTypeGuids,
				Guid objectGuid, 
				string comment,
				SignatureFlag eVisibilitySignatureFlag)
		{			
			this.Parent = parent;
			this.Name = name;
			this.TypeGuid = typeGuid;
			this.EmbeddedTypeGuids = embeddedTypeGuids;
			this.ObjectGuid = objectGuid;
			this.Comment = comment;
			this._eVisibilitySignatureFlag = eVisibilitySignatureFlag;

			// Nodes built from a project always report a language model and are never marked
			// hidden or excluded, because those objects were filtered out earlier.
			this.ProvidesLanguageModel = true;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal LibraryBrowserNode(LibraryBrowserNode parent, XmlElement element)
        {
			if (element == null)
				throw new ArgumentNullException("element");
			Parent = parent;
			Name = element.GetAttribute("Name");
			// An empty or malformed TypeGUID or ObjectGUID throws, and the caller's loop then
			// drops this node.
			TypeGuid = new Guid(element.GetAttribute("TypeGUID"));
			EmbeddedTypeGuids = null;
			if (element.HasAttribute("EmbeddedTypeGUIDs")) {
				// Entries are separated by ';'. Empty entries, such as one after a trailing ';',
				// are dropped before Guid.Parse.
				EmbeddedTypeGuids = Array.ConvertAll(
					element.GetAttribute("EmbeddedTypeGUIDs")
						.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries),
					Guid.Parse);
			}

			Comment = element.GetAttribute("Comment");

			var attrProvidesLanguageModel = element.GetAttribute("ProvidesLanguageModel");
			// An absent ProvidesLanguageModel means true, and an absent IsHidden or
			// IsExcludedFromBuild means false. This matches Save, which writes each attribute only
			// when it differs from that default.
			ProvidesLanguageModel = string.IsNullOrEmpty(attrProvidesLanguageModel) || bool.Parse(attrProvidesLanguageModel);

			var attrIsHidden = element.GetAttribute("IsHidden");
			IsHidden = !string.IsNullOrEmpty(attrIsHidden) && bool.Parse(attrIsHidden);

			var attrIsExcludedFromBuild = element.GetAttribute("IsExcludedFromBuild");
			IsExcludedFromBuild = !string.IsNullOrEmpty(attrIsExcludedFromBuild) && bool.Parse(attrIsExcludedFromBuild);

			ObjectGuid = new Guid(element.GetAttribute("ObjectGUID"));
			var subNodes = new LList<LibraryBrowserNode>();
			foreach (var subNode in element.ChildNodes) {
				if (subNode is XmlElement subElement && (subElement.Name == "Node")) {
					try {
						var libraryNode = new LibraryBrowserNode(this, subElement);
						subNodes.Add(libraryNode);
					}
					catch {}
				}
			}
			Nodes = subNodes.ToArray();
		}

		/// <summary>
		/// Copies only the three embedding-selection flags into a fresh value and drops every other
		/// flag.
		/// </summary>
		private static SignatureFlag GetVisiblityFlags(ISignature signature)
		{
			var eVisibility = SignatureFlag.None;

			if (signature.GetFlag(SignatureFlag.ObjectSelectedForComplexEmbedding))
				eVisibility |= SignatureFlag.ObjectSelectedForComplexEmbedding;

			if (signature.GetFlag(SignatureFlag.ObjectSelectedForListEmbedding))
				eVisibility |= SignatureFlag.ObjectSelectedForListEmbedding;

			if (signature.GetFlag(SignatureFlag.ObjectSelectedForBlackboxEmbedding))
				eVisibility |= SignatureFlag.ObjectSelectedForBlackboxEmbedding;

			return eVisibility;
		}

		/// <summary>
		/// A matching node adds itself to the caller's list and is not descended into. Otherwise
		/// its children are pruned recursively, each level collecting into a fresh list and then
		/// rebuilding its array. Selection for list embedding alone does not remove a node.
		/// </summary>
		internal void MarkHiddenNodeForDeletion(List<LibraryBrowserNode> lstHiddenTopLevelNodesToDelete)
		{
			if (IsHidden 
				|| IsExcludedFromBuild 
				|| (SignatureFlag.ObjectSelectedForBlackboxEmbedding & _eVisibilitySignatureFlag) != 0
				|| (SignatureFlag.ObjectSelectedForComplexEmbedding & _eVisibilitySignatureFlag) != 0) {
				
				Comment = null; // Avoid serialization of comment.

				// This node ought to be invisible.
				lstHiddenTopLevelNodesToDelete.Add(this);
				return;
			}

			if (Nodes != null) {
				var lstHiddenTopLevelNodesToDelete2 = new List<LibraryBrowserNode>();

				foreach (var node in Nodes) 
					node?.MarkHiddenNodeForDeletion(lstHiddenTopLevelNodesToDelete2);

				if (0 < lstHiddenTopLevelNodesToDelete2.Count) {
					var nodesNew = new List<LibraryBrowserNode>();

					nodesNew.AddRange(Nodes);

					foreach (var node in lstHiddenTopLevelNodesToDelete2)
						nodesNew.Remove(node);

					Nodes = nodesNew.ToArray();
				}
			}
		}

		internal void Save(XmlWriter writer)
        {
			writer.WriteStartElement("Node");
			writer.WriteAttributeString("Name", Name);
			// Format "B" writes braces, which the Guid constructor and Guid.Parse accept when
			// reading back.
			writer.WriteAttributeString("TypeGUID", TypeGuid.ToString("B"));
			if (EmbeddedTypeGuids != null) {
				writer.WriteAttributeString(
					"EmbeddedTypeGUIDs",
					string.Join(";", Array.ConvertAll(EmbeddedTypeGuids, guid => guid.ToString("B"))));
			}
			if (!string.IsNullOrEmpty(Comment))
				writer.WriteAttributeString("Comment", Comment);
			if (!ProvidesLanguageModel)
				writer.WriteAttributeString("ProvidesLanguageModel", "false");
			if (IsHidden)
				writer.WriteAttributeString("IsHidden", "true");
			if (IsExcludedFromBuild)
				writer.WriteAttributeString("IsExcludedFromBuild", "true");
			writer.WriteAttributeString("ObjectGUID", ObjectGuid.ToString("B"));
			foreach (var node in this.Nodes)
				node.Save(writer);
			writer.WriteEndElement();
		}
	}
}
