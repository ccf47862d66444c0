using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The constraint check of a visual manager's visualizations against its target, and what the check run collects
	/// (kept per visual manager by VisualObjectEventWatcher, saved with the project): the errors of each checked object
	/// and the general ones, the variables and frame references, the referenced image pool items, the combo boxes' text
	/// lists, the used HTML5 controls, the visualizations that transfer files. An object is checked again only after it
	/// was invalidated. The checkers are the constraint checkers of this assembly; each is told the error handler, the
	/// cache, the object and the active style. Written from its callers and the checkers.
	/// </summary>
	[TypeGuid("{0C6E9A34-5B18-4D27-9F4A-2E8B7D1C6A95}")]
	[StorageVersion("3.4.0.0")]
	public partial class VisualConstraintCheckerCache : GenericObject2, IVisualConstraintCheckerCache8, IVisualErrorHandler
	{
		internal const string ConstraintErrorsGVLName = "Visu__VisualManager__ConstraintErrorsGVL";

		[DefaultSerialization("Version")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValue(0)]
		int _iVersion;

		[DefaultSerialization("CheckedObjects")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValueEmptyCollection]
		List<Guid> _checkedObjects = new List<Guid>();

		[DefaultSerialization("ObjectErrors")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValueEmptyCollection]
		Dictionary<Guid, List<VisualError>> _objectErrors = new Dictionary<Guid, List<VisualError>>();

		[DefaultSerialization("GeneralErrors")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValueEmptyCollection]
		List<VisualError> _generalErrors = new List<VisualError>();

		[DefaultSerialization("VariablesCount")]
		[StorageVersion("4.0.0.0")]
		VariablesCountInfo _variablesCount = new VariablesCountInfo();

		[DefaultSerialization("ImageReferences")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValueEmptyCollection]
		Dictionary<IObjectInfo, List<IObjectInfo>> _imageReferences = new Dictionary<IObjectInfo, List<IObjectInfo>>();

		[DefaultSerialization("TextlistInfos")]
		[StorageVersion("3.5.0.0")]
		[StorageDefaultValueEmptyCollection]
		List<IComboboxTextlistInfo> _textlistInfos = new List<IComboboxTextlistInfo>();

		[DefaultSerialization("UsedHtml5Controls")]
		[StorageVersion("3.5.14.0")]
		[StorageDefaultValueEmptyCollection]
		List<ISingleHtml5ControlInfo> _usedHtml5Controls = new List<ISingleHtml5ControlInfo>();

		[DefaultSerialization("FileTransferVisus")]
		[StorageVersion("3.5.14.0")]
		[StorageDefaultValueEmptyCollection]
		Dictionary<Guid, bool> _fileTransferVisus = new Dictionary<Guid, bool>();

		[DefaultSerialization("ConstraintCheckerInfos")]
		[StorageVersion("3.5.14.0")]
		[StorageDefaultValue(VisuConstraintCheckerFlags.None)]
		VisuConstraintCheckerFlags _flags;

		bool _bLoaded;
		int _nProjectHandle;
		Guid _gdApplication;
		ByteOrder _byteOrder = ByteOrder.LittleEndian;
		InformationCachedPerCheckRun _cachedInfo;
		IVisualizationStyle _activeStyle;
		List<IVisualConstraintChecker> _checkersOfRun;
		IMetaObject _moChecked;
		readonly Dictionary<Guid, ITypeNodeTree> _typeNodeTrees = new Dictionary<Guid, ITypeNodeTree>();

		public VisualConstraintCheckerCache()
		{
		}

		#region state of the cache and of the check run

		/// <summary>The version of the stored data; stored data of a version below 1 is dropped after loading.</summary>
		internal int Version
		{
			get { return _iVersion; }
			set { _iVersion = value; }
		}

		/// <summary>Whether the data was read from the project (or counted again after the project was opened).</summary>
		internal bool Loaded
		{
			get { return _bLoaded; }
			set { _bLoaded = value; }
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
			set { _nProjectHandle = value; }
		}

		public Guid ApplicationGuid
		{
			get { return _gdApplication; }
			set { _gdApplication = value; }
		}

		/// <summary>The byte order of the visual manager's device.</summary>
		internal ByteOrder ByteOrder
		{
			get { return _byteOrder; }
			set { _byteOrder = value; }
		}

		/// <summary>What the checkers look up once per check run (null outside a run).</summary>
		internal InformationCachedPerCheckRun CachedInfo
		{
			get { return _cachedInfo; }
		}

		internal void StartChecks()
		{
			_cachedInfo = new InformationCachedPerCheckRun();
			_checkersOfRun = new List<IVisualConstraintChecker>();
		}

		internal void EndChecks()
		{
			_cachedInfo = null;
			_checkersOfRun = null;
		}

		internal void SetActiveStyle(IVisualizationStyle activeStyle)
		{
			_activeStyle = activeStyle;
		}

		/// <summary>Drops all results: each object is checked again.</summary>
		internal void Clear()
		{
			_checkedObjects.Clear();
			_objectErrors.Clear();
			_generalErrors.Clear();
			_variablesCount.Clear();
			_imageReferences.Clear();
			_textlistInfos.Clear();
			_usedHtml5Controls.Clear();
			_fileTransferVisus.Clear();
			_flags = VisuConstraintCheckerFlags.None;
			_typeNodeTrees.Clear();
		}

		/// <summary>The object was changed: it is checked again in the next run.</summary>
		internal void Invalidate(IMetaObjectStub mosModified)
		{
			_checkedObjects.Remove(mosModified.ObjectGuid);
		}

		/// <summary>The object was removed: its results go.</summary>
		internal void Remove(IMetaObject moRemoved)
		{
			Guid gdObject = moRemoved.ObjectGuid;
			_checkedObjects.Remove(gdObject);
			_objectErrors.Remove(gdObject);
			_fileTransferVisus.Remove(gdObject);
			ObjectInfo objectInfo = new ObjectInfo(moRemoved);
			_variablesCount.UsedVariableList.Remove(objectInfo);
			_variablesCount.FrameVisualizationReferenceInfoList.Remove(objectInfo);
			RemoveImageReferencesOf(gdObject);
		}

		/// <summary>The visual manager's settings changed: every object is checked again against them.</summary>
		internal void VisuManagerModified(VisualManagerObject vmo)
		{
			_checkedObjects.Clear();
		}

		#endregion

		#region check

		/// <summary>
		/// Checks an object (a visualization: each element, and each type node of the checkers that want them) with the
		/// constraint checkers, unless its results of an earlier run are still valid.
		/// </summary>
		internal void Check(IMetaObject mo, IAvailableTargetProvider[] targetProviders, int nProjectHandle, Guid gdApplication, Guid gdVisuManager)
		{
			if (mo == null)
				throw new ArgumentNullException("mo");
			if (_checkedObjects.Contains(mo.ObjectGuid))
				return;

			RemoveResultsOf(mo);
			_moChecked = mo;
			try
			{
				List<IVisualConstraintChecker> checkers = CreateCheckers();
				foreach (IVisualConstraintChecker checker in checkers)
				{
					if (checker is IVisualConstraintChecker3)
						((IVisualConstraintChecker3)checker).Init(targetProviders, this, this, mo, _activeStyle, nProjectHandle, gdApplication, gdVisuManager);
					else if (checker is IVisualConstraintChecker2)
						((IVisualConstraintChecker2)checker).Init(targetProviders, this, this, mo, _activeStyle);
					else
						checker.Init(targetProviders, this);
				}

				IVisualObject visualObject = mo.Object as IVisualObject;
				if (visualObject != null && visualObject.VisualElemList != null)
				{
					FlatVisualElementList elements = new FlatVisualElementList(visualObject.VisualElemList);
					for (int iElem = 0; iElem < elements.Count; iElem++)
					{
						IVisualElem elem = elements[iElem].Element;
						ITypeNodeTree tree = elem.DescriptionTree;
						IVisualElem5 elem5 = elem as IVisualElem5;
						if (elem5 != null && tree != null)
							_typeNodeTrees[elem5.Identification] = tree;

						foreach (IVisualConstraintChecker checker in checkers)
						{
							if (checker.CheckOnlyElement() || tree == null)
								checker.Check(null, elem, iElem);
							else
								foreach (ITypeNode node in tree.TypeNodes)
									CheckNode(checker, node, elem, iElem);
						}
					}
				}

				foreach (IVisualConstraintChecker checker in checkers)
				{
					IVisualConstraintCheckerUpdateObject2 update2 = checker as IVisualConstraintCheckerUpdateObject2;
					if (update2 != null)
						update2.CheckOfSingleVisualObjectCompleted();
				}
				if (_checkersOfRun != null)
					_checkersOfRun.AddRange(checkers);
				_checkedObjects.Add(mo.ObjectGuid);
			}
			finally
			{
				_moChecked = null;
			}
		}

		static void CheckNode(IVisualConstraintChecker checker, ITypeNode node, IVisualElem elem, int iElem)
		{
			checker.Check(node, elem, iElem);
			for (int iChild = 0; iChild < node.ChildCount; iChild++)
				CheckNode(checker, node.GetChild(iChild), elem, iElem);
		}

		/// <summary>Tells the checkers of the run that the last object was checked.</summary>
		internal void UpdateAfterCheck()
		{
			if (_checkersOfRun == null)
				return;
			foreach (IVisualConstraintChecker checker in _checkersOfRun)
			{
				IVisualConstraintCheckerUpdateObject update = checker as IVisualConstraintCheckerUpdateObject;
				if (update != null)
					update.UpdateObjectAfterLastCheck();
			}
		}

		static List<IVisualConstraintChecker> CreateCheckers()
		{
			return new List<IVisualConstraintChecker>
			{
				new VisualElementTypeChecker(),
				new FontConstraintChecker(),
				new ColorConstraintChecker(),
				new GradientConstraintChecker(),
				new ButtonImagePositionChecker(),
				new ImageRefCountChecker(),
				new StyleImageRefCountChecker(),
				new UnresolvedStaticImageIDConstraintChecker(),
				new ComboboxIntegerFilteredTextsChecker(),
				new VisuHtml5ControlConstraintChecker(),
				new VisuHtml5ControlClientDependentConstraintChecker(),
				new RealPaintCoordinatesConstraintChecker(),
				new RoundRectRadiusTargetVisuConstraintChecker(),
				new SemiTransparentConstraintChecker(),
				new BackImageConfigConstraintChecker(),
				new FileTransferConstraintChecker(),
				new VisualizationUsedVariablesConstraintChecker(),
			};
		}

		void RemoveResultsOf(IMetaObject mo)
		{
			_objectErrors.Remove(mo.ObjectGuid);
			_variablesCount.Clear(new ObjectInfo(mo));
			RemoveImageReferencesOf(mo.ObjectGuid);
		}

		void RemoveImageReferencesOf(Guid gdObject)
		{
			foreach (List<IObjectInfo> referencing in _imageReferences.Values)
				referencing.RemoveAll(info => info.ObjectGuid == gdObject);
		}

		#endregion

		#region errors

		/// <summary>An error of the visual manager itself (not of a checked object).</summary>
		internal void AddError(VisualError error)
		{
			_generalErrors.Add(error);
		}

		internal void ClearGeneralErrors()
		{
			_generalErrors.Clear();
		}

		/// <summary>An error a checker found in the object being checked.</summary>
		public void AddError(VisualErrorSeverity severity, string stMessage, long lPosition)
		{
			if (_moChecked == null)
				throw new InvalidOperationException("AddError is called only while an object is checked");
			List<VisualError> errors;
			if (!_objectErrors.TryGetValue(_moChecked.ObjectGuid, out errors))
			{
				errors = new List<VisualError>();
				_objectErrors.Add(_moChecked.ObjectGuid, errors);
			}
			errors.Add(new VisualError(severity, stMessage, lPosition, Utilities.GetMessageGuidPragma(_moChecked.ObjectGuid),
				_moChecked.ProjectHandle, _moChecked.ObjectGuid));
		}

		/// <summary>All errors: the general ones first, then those of each checked object.</summary>
		internal IEnumerable<VisualError> Errors
		{
			get
			{
				foreach (VisualError error in _generalErrors)
					yield return error;
				foreach (List<VisualError> errors in _objectErrors.Values)
					foreach (VisualError error in errors)
						yield return error;
			}
		}

		/// <summary>
		/// Writes the errors as compile pragmas of a global variable list, so the compiler shows them at their objects.
		/// In the internal visualization's mode errors meant only for the target visualization are left out.
		/// </summary>
		internal void GetVisualConstraintErrorsGVL(XmlWriter writer, string stMessageGuidPragma, bool bInternalMode)
		{
			StringBuilder sb = new StringBuilder();
			foreach (VisualError error in Errors)
			{
				if (bInternalMode && (error.Severity & VisualErrorSeverity.ShowOnlyForTargetVisu) != 0)
					continue;
				sb.AppendLine(error.ToPragma());
			}
			sb.AppendLine("VAR_GLOBAL");
			sb.AppendLine("END_VAR");
			Guid gdList = GuidHelper.CreateNameBasedGuid(Guids.PluginGuid, _gdApplication, ConstraintErrorsGVLName, GuidHelper.UUIDVersion.Version5);
			TextualLanguageModelUtils.WriteGlobalVarList(writer, gdList, ConstraintErrorsGVLName, sb.ToString(), stMessageGuidPragma,
				string.Empty, VisuSignatureFlag.LinkAlways, false);
		}

		#endregion

		#region variables, frame references, type node trees

		internal ulong UsedVariablesCount
		{
			get { return _variablesCount.UsedVariablesCount; }
			set { _variablesCount.UsedVariablesCount = value; }
		}

		public void AddVariable(IObjectInfo objectInfo, IVisualVariableInfo variableInfo)
		{
			List<IVisualVariableInfo> list;
			if (!_variablesCount.UsedVariableList.TryGetValue(objectInfo, out list))
			{
				list = new List<IVisualVariableInfo>();
				_variablesCount.UsedVariableList.Add(objectInfo, list);
			}
			list.Add(variableInfo);
		}

		public void AddFrameVisualizationReferenceInfo(IObjectInfo objectInfo, IFrameVisualizationReferenceInfo frameReferenceInfo)
		{
			List<IFrameVisualizationReferenceInfo> list;
			if (!_variablesCount.FrameVisualizationReferenceInfoList.TryGetValue(objectInfo, out list))
			{
				list = new List<IFrameVisualizationReferenceInfo>();
				_variablesCount.FrameVisualizationReferenceInfoList.Add(objectInfo, list);
			}
			list.Add(frameReferenceInfo);
		}

		internal IEnumerable<IVisualVariableInfo> GetVariableList(IMetaObjectStub mos)
		{
			List<IVisualVariableInfo> list;
			if (_variablesCount.UsedVariableList.TryGetValue(new ObjectInfo(mos), out list))
				return list;
			return new IVisualVariableInfo[0];
		}

		internal IEnumerable<IFrameVisualizationReferenceInfo> GetFrameVisualizationReferenceInfoList(IMetaObjectStub mos)
		{
			List<IFrameVisualizationReferenceInfo> list;
			if (_variablesCount.FrameVisualizationReferenceInfoList.TryGetValue(new ObjectInfo(mos), out list))
				return list;
			return new IFrameVisualizationReferenceInfo[0];
		}

		/// <summary>The description tree of an element checked in this session; null for an element not checked.</summary>
		internal ITypeNodeTree GetTypeNodeTree(Guid gdElement)
		{
			ITypeNodeTree tree;
			return _typeNodeTrees.TryGetValue(gdElement, out tree) ? tree : null;
		}

		#endregion

		#region images, text lists, HTML5 controls, file transfer

		/// <summary>Counts a reference of an item (an image of a pool) by an object.</summary>
		public void AddToRefCounter(IObjectInfo itemInfo, IObjectInfo referencingObjectInfo)
		{
			List<IObjectInfo> referencing;
			if (!_imageReferences.TryGetValue(itemInfo, out referencing))
			{
				referencing = new List<IObjectInfo>();
				_imageReferences.Add(itemInfo, referencing);
			}
			if (!referencing.Contains(referencingObjectInfo))
				referencing.Add(referencingObjectInfo);
		}

		/// <summary>The number of objects that reference the item.</summary>
		internal int GetRefCount(IObjectInfo itemInfo)
		{
			List<IObjectInfo> referencing;
			return _imageReferences.TryGetValue(itemInfo, out referencing) ? referencing.Count : 0;
		}

		/// <summary>The number of objects that reference the image pool's item (its id in lower case, as the image checker counts it).</summary>
		internal int GetRefCountFromImagePoolItem(IMetaObject moImagePool, string stItemId)
		{
			return GetRefCount(new ItemObjectInfo(moImagePool, stItemId));
		}

		public void StoreTextlistinfo(IComboboxTextlistInfo textlistInfo)
		{
			if (!_textlistInfos.Exists(info => info.TextlistGuid == textlistInfo.TextlistGuid))
				_textlistInfos.Add(textlistInfo);
		}

		public IEnumerable<IComboboxTextlistInfo> GetTextlistInfos
		{
			get { return _textlistInfos; }
		}

		public void ClearUsedFontAndRangesInfos()
		{
			_usedHtml5Controls.Clear();
			_usedFontAndRangesInfos.Clear();
		}

		public void AddToUsedHtml5Controls(ISingleHtml5ControlInfo controlInfo)
		{
			_usedHtml5Controls.Add(controlInfo);
		}

		public IEnumerable<ISingleHtml5ControlInfo> UsedHtml5Controls
		{
			get { return _usedHtml5Controls; }
		}

		public void AddVisuInfoToFileTransferDict(bool bElementWithFileTransferFound, Guid gdVisualization)
		{
			_fileTransferVisus[gdVisualization] = bElementWithFileTransferFound;
		}

		/// <summary>The file wrapper is allowed when a visualization has an element that transfers files.</summary>
		public void CheckFileTransferVisusDict()
		{
			if (_fileTransferVisus.ContainsValue(true))
				_flags |= VisuConstraintCheckerFlags.AllowTargetFileWrapper;
			else
				_flags &= ~VisuConstraintCheckerFlags.AllowTargetFileWrapper;
		}

		public VisuConstraintCheckerFlags ConstraintCheckerInfos
		{
			get { return _flags; }
		}

		#endregion
	}
}
