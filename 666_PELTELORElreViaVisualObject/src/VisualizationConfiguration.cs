/*
 * Two data holders that are stored and deep-copied through their field attributes:
 * SingleHtml5ControlInfo keeps one type name, and VariablesCountInfo keeps, per object info, a
 * list of used variable infos and a list of frame visualization reference infos, plus a separate
 * count of used variables. The Clear overloads empty these lists, but neither of them changes
 * UsedVariablesCount, so that count has to be reset on its own.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.VisualObject
{
    [StorageVersion("3.5.14.0")]
    [TypeGuid("{8B3826C6-6C38-486A-B6F4-E2E5F4234819}")]
    public class SingleHtml5ControlInfo : GenericObject2, ISingleHtml5ControlInfo
    {
        /// <summary>
        /// Type of the Object
        /// </summary>
        [StorageVersion("3.5.14.0")]
        [DefaultSerialization("TypeName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private String _TypeName;

        /// <summary>
        /// Leaves the type name null until it is set.
        /// </summary>
        public SingleHtml5ControlInfo()
        { }
        public SingleHtml5ControlInfo(String sTypeName)
        {
            // Goes through the property setter, so the name is stored as given, null included.
            this.TypeName = sTypeName;
        }

        public String TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }
    }

	#region CountVisuList
	[StorageVersion("4.0.0.0")]
	[TypeGuid("{803CC288-452C-45ed-B018-2E0118A8E335}")]
	public class VariablesCountInfo : GenericObject2
	{
		// List of used Variables for all objects(pou) in project
		[StorageVersion("4.0.0.0")]
		[DefaultSerialization("VariableList")]
		[StorageDefaultValueEmptyCollection]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Dictionary<IObjectInfo, List<IVisualVariableInfo>> _usedVariableList = new Dictionary<IObjectInfo, List<IVisualVariableInfo>>();
		/// <summary>
		/// Returns the field itself rather than a copy, so changes made through it become part of
		/// the stored state.
		/// </summary>
		internal Dictionary<IObjectInfo, List<IVisualVariableInfo>> UsedVariableList
		{
			get { return _usedVariableList; }
		}

		// Lis of FrameAreasInfos for all objects(pou) in project
		[StorageVersion("4.0.0.0")]
		[DefaultSerialization("FrameInfoList")]
		[StorageDefaultValueEmptyCollection]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Dictionary<IObjectInfo, List<IFrameVisualizationReferenceInfo>> _frameVisualizationReferenceInfoList = new Dictionary<IObjectInfo, List<IFrameVisualizationReferenceInfo>>();
		internal Dictionary<IObjectInfo, List<IFrameVisualizationReferenceInfo>> FrameVisualizationReferenceInfoList
		{
			get { return _frameVisualizationReferenceInfoList; }
		}

		// Count of Usind Variables
		[StorageVersion("4.0.0.0")]
		[DefaultSerialization("UsedVariablesCount")]
		[StorageDefaultValue((ulong)0)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ulong _ulUsedVariablesCount = 0;
		internal ulong UsedVariablesCount
		{
			get { return _ulUsedVariablesCount; }
			set { _ulUsedVariablesCount = value; }
		}

		/// <summary>
		/// Removes every key from both dictionaries, while UsedVariablesCount keeps its value.
		/// </summary>
		internal void Clear()
		{
			_usedVariableList.Clear();
			_frameVisualizationReferenceInfoList.Clear();
		}

		/// <summary>
		/// Keeps the key but empties its list, so the object stays in the dictionary with an empty
		/// list, and an object that has no entry is ignored.
		/// </summary>
		internal void Clear(ObjectInfo info)
		{
			if (_usedVariableList.ContainsKey(info))
				_usedVariableList[info].Clear();

			if (_frameVisualizationReferenceInfoList.ContainsKey(info))
				_frameVisualizationReferenceInfoList[info].Clear();
		}
	}
	#endregion
}
