/*
 * Supplies the generic diff viewer with two read-only trees describing an NVL object's properties,
 * one for each compared project. The constructor reads both objects through the object manager and
 * builds each tree once, and GetLeftTree and GetRightTree return the stored trees. The accept and
 * commit members refuse or do nothing, so the comparison leaves both projects unchanged.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.NVLEditor
{
	/// <summary>
	/// Provider of input data for the NVL diff viewer. 
	/// </summary>
	internal class NVLMetaDataProvider : IDiffGenericReadOnlyContentProvider
	{
		private readonly INetVarMetaDataNode _leftNode;
		private readonly INetVarMetaDataNode _rightNode;

		public NVLMetaDataProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle,
		                           Guid rightObjectGuid)
		{
			_leftNode = CreateNode(nLeftProjectHandle, leftObjectGuid);
			_rightNode = CreateNode(nRightProjectHandle, rightObjectGuid);
		}

		/// <summary>
		/// Builds a properties root holding sender, task and import values plus the network
		/// variable nodes. An object without INVLObject3 keeps an empty file path, a false import
		/// flag and an empty time.
		/// </summary>
		private static INetVarMetaDataNode CreateNode(int nProjectHandle, Guid objectGuid)
		{
			var objMgr = APEnvironment.ObjectMgr;
			var roID = objMgr.GetObjectToRead(nProjectHandle, objectGuid);                
			// The direct cast throws if the object is not an INVLObject.
			var nvlObj = (INVLObject)roID.Object;
			var nvlObj3 = nvlObj as INVLObject3;
			string stFilePath = "";
			bool bIsImportedFromFile = false;
			string time = "";
			if (nvlObj3 != null)
			{
			    stFilePath = nvlObj3.GetImportFromFile(out bIsImportedFromFile);
			    // The stamp is read as DateTime ticks and formatted with the invariant culture, so
			    // both sides render alike on any locale. For example, a stamp of 0 gives
			    // 01/01/0001 00:00:00.
			    time = new DateTime(nvlObj3.ImportFileTimeStamp).ToString(CultureInfo.InvariantCulture);
			}
			var rootNode = APEnvironment.NetVarPropertiesDiffViewerHelper.CreateRootNode(Strings.Node_Properties);
			rootNode.Add(Strings.Node_SenderName, nvlObj.SenderGVLName);
            rootNode.Add(Strings.Node_SenderGuid, nvlObj.SenderGVLGuid);
			rootNode.Add(Strings.Node_TaskName, nvlObj.TaskName);
			rootNode.Add(Strings.Node_TaskSlot, nvlObj.guidTaskSlot);
			rootNode.Add(Strings.Node_ImportedFromFile, bIsImportedFromFile);
			rootNode.Add(Strings.Node_ImportFileName, stFilePath);
			rootNode.Add(Strings.Node_ImportTimeStamp, time);
			// nvlObj3 is null here when the object lacks INVLObject3; GetNetVarProperties is
			// passed as the accessor for its network variable properties.
			rootNode.AddNetVarNodes(nvlObj3, GetNetVarProperties);
			return rootNode;
		}

		private static INetVarProperties4 GetNetVarProperties(INVLObject3 instance)
		{
			// This cast throws if NetVarProperties does not implement INetVarProperties4.
			return (INetVarProperties4) instance.NetVarProperties;
		}

	    public bool HasChanges { get; set; }

		public IDiffGenericViewer ParentViewer { get; set; }

		public void Finish(bool commit) { }

		public  IDiffGenericNode GetLeftTree()
		{
			return _leftNode;
		}

		public  IDiffGenericNode GetRightTree()
		{
			return _rightNode;
		}

		public  bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
			return false;
		}

		public  bool AcceptSingle(IDiffGenericNodePair selection)
		{
			return false;
		}

		public  bool IsDirty()
		{
			return false;
		}
	}
}
