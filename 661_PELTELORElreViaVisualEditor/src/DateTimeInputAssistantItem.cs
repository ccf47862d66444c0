namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.Drawing;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualObject;

	/// <summary>
	/// The DateTimeInputAssistantItem is used for DateTime format strings
	/// </summary>
	public class DateTimeInputAssistantItem : IInputAssistantItem2, IInputAssistantItemSupportsDocumentation
	{
		private string _stQualifiedName = string.Empty;
		private string _stName = string.Empty;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PELTELOR.ElreVia.VisualEditor.DateTimeInputAssistantItem" /> class.
		/// </summary>
        /// <param name="stName">Name of the new <see cref="PELTELOR.ElreVia.VisualEditor.DateTimeInputAssistantItem"/>.</param>
		public DateTimeInputAssistantItem(string stName)
		{
			_stName = stName;
			_stQualifiedName = stName;
		}

		/// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantItemSupportsDocumentation.HtmlDocumentation"/>
		public string HtmlDocumentation
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the icon of this DateTimeInputAssistantItem.
		/// </summary>
		public Icon Icon
		{
			get
			{
				return Icons.DateTimePlaceholderSmall;
			}
		}


		#region IInputAssistantItem Members

		/// <summary>
		/// Gets the name of this DateTimeInputAssistantItem.
		/// </summary>
		public string Name
		{
			get { return _stName; }
		}


		/// <summary>
		/// Gets the qualified name of this DateTimeInputAssistantItem.
		/// </summary>
		public string QualifiedName
		{
			get { return _stQualifiedName; }
		}

		/// <summary>
		/// Gets a value indicating whether this DateTimeInputAssistantItem is selectable.
		/// </summary>
		public bool Selectable
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the type of this DateTimeInputAssistantItem.
		/// </summary>
		public string Type
		{
			get { return null;}
		}

		/// <summary>
        /// Gets the child items of this DateTimeInputAssistantItem.
		/// </summary>
		public IInputAssistantItem[] GetItems()
		{
			return null;
		}

		#endregion

		#region IInputAssistantItem2 Members

		/// <summary>
		/// The setter ignores the value, so Selectable stays true.
		/// </summary>
		bool IInputAssistantItem2.Selectable
		{
			set {}
		}

		/// <summary>
        /// Gets the comment of this DateTimeInputAssistantItem.
		/// </summary>
		public string Comment 
		{
			get
			{ 
				   // Comment and Documentation both come from GetDocu, so the tooltip and the help
				   // pane show the same text.
				   return GetDocu();
			}
		}

		/// <summary>
		/// Adds the intelli sense items.
		/// </summary>
		/// <param name="stAccessPath">The access path.</param>
		/// <param name="items">The dictionary containing the items by name.</param>
		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			// The first item with a given name wins. Checking first avoids the exception that
			// Dictionary.Add throws on a duplicate key.
			if (!items.ContainsKey(this.Name))
			{
				items.Add(this.Name, this);
			}
		}

		#endregion

	    #region IInputAssistantItemSupportsDocumentation Members

	    /// <see cref="IInputAssistantItemSupportsDocumentation.Documentation"/>
	    public string Documentation
	    {
            get { return GetDocu(); }
	    }

        /// <see cref="IInputAssistantItemSupportsDocumentation.InputsOutputs"/>
	    public IEnumerable<IDocumentationItem> InputsOutputs
	    {
	        get { return null; }
	    }

	    #endregion

		string GetDocu()
		{
			string stDocu = null;
			// The match is case sensitive. "M" and "MM" are months, while "m" and "mm" are
			// minutes. "H" and "h" get different texts too.
			switch (_stName)
			{
				case "d": stDocu = Strings.DateTimeInputAssistantItem_d; break;
				case "dd": stDocu = Strings.DateTimeInputAssistantItem_dd; break;
				case "ddd": stDocu = Strings.DateTimeInputAssistantItem_ddd; break;
				case "dddd": stDocu = Strings.DateTimeInputAssistantItem_dddd; break;
				case "ddddd": stDocu = Strings.DateTimeInputAssistantItem_ddddd; break;
				case "M": stDocu = Strings.DateTimeInputAssistantItem_M; break;
				case "MM": stDocu = Strings.DateTimeInputAssistantItem_MM; break;
				case "MMM": stDocu = Strings.DateTimeInputAssistantItem_MMM; break;
				case "MMMM": stDocu = Strings.DateTimeInputAssistantItem_MMMM; break;
				case "jjj": stDocu = Strings.DateTimeInputAssistantItem_jjj; break;
				case "y": stDocu = Strings.DateTimeInputAssistantItem_y; break;
				case "yy": stDocu = Strings.DateTimeInputAssistantItem_yy; break;
				case "yyyy": stDocu = Strings.DateTimeInputAssistantItem_yyyy; break;
				case "h": stDocu = Strings.DateTimeInputAssistantItem_h; break;
				case "hh": stDocu = Strings.DateTimeInputAssistantItem_hh; break;
				case "H": stDocu = Strings.DateTimeInputAssistantItem_H_Big; break;
				case "HH": stDocu = Strings.DateTimeInputAssistantItem_HH_Big; break;
				case "m": stDocu = Strings.DateTimeInputAssistantItem_min_m; break;
				case "mm": stDocu = Strings.DateTimeInputAssistantItem_min_mm; break;
				case "s": stDocu = Strings.DateTimeInputAssistantItem_s; break;
				case "ss": stDocu = Strings.DateTimeInputAssistantItem_ss; break;
				case "ms": stDocu = Strings.DateTimeInputAssistantItem_ms; break;
				case "us": stDocu = Strings.DateTimeInputAssistantItem_us; break;
				case "ns": stDocu = Strings.DateTimeInputAssistantItem_ns; break;
				case "t": stDocu = Strings.DateTimeInputAssistantItem_t; break;
				case "tt": stDocu = Strings.DateTimeInputAssistantItem_tt; break;
				// A name not listed here gives null documentation.
				default: break;
			}

			return stDocu;

		}
	}

	#region FrameInstanceCollector

	/// <summary>
	/// This class is used to create a input assistant datastructure out of all defined visualization instances
	/// on this project.
	/// </summary>
	public class FrameInstancesCollector : FramesCollectorBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FrameInstancesCollector"/> class.
		/// </summary>
		/// <param name="iProjHandle">The project handle for the requesting object.</param>
		/// <param name="gdRequestingObject">Guid to an visualization object which asks for visualization frames.</param>
		public FrameInstancesCollector(int iProjHandle, Guid gdRequestingObject)
			: base(iProjHandle, gdRequestingObject)
		{
		}

		/// <see cref="FramesCollectorBase.CreateInputAssistantItem(string, FrameInputAssistantItemBase, FrameType, bool)" />
		protected override FrameInputAssistantItemBase CreateInputAssistantItem(string stName, FrameInputAssistantItemBase parent, FrameType frameType, bool bInstance)
		{
			// Items from this collector can be selected only when they are instance nodes.
			return new FrameInstancesInputAssistantItem(stName, parent, frameType, bInstance);
		}
	}

	/// <summary>
	/// This class is used to create a input assistant datastructure out of all defined visualizations on this project.
	/// </summary>
	public class FramesStructuredCollector : FramesCollectorBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FramesStructuredCollector"/> class.
		/// </summary>
		/// <param name="iProjHandle">The project handle for the requesting object.</param>
		/// <param name="gdRequestingObject">Guid to an visualization object which asks for visualization frames.</param>
		public FramesStructuredCollector(int iProjHandle, Guid gdRequestingObject)
			: base(iProjHandle, gdRequestingObject)
		{
		}

		/// <see cref="FramesCollectorBase.CreateInputAssistantItem(string, FrameInputAssistantItemBase, FrameType, bool)" />
		protected override FrameInputAssistantItemBase CreateInputAssistantItem(string stName, FrameInputAssistantItemBase parent, FrameType frameType, bool bInstance)
		{
			// Items from this collector can be selected when they are frame or tab control nodes.
			return new FrameStructuredInputAssistantItem(stName, parent, frameType, bInstance);
		}
	}

	/// <summary>
	/// This class is used to create a input assistant datastructure out of all defined visualization instances
	/// on this project.
	/// </summary>
	public abstract class FramesCollectorBase
	{
		private Guid _gdObj;
		private int _iProjHandle;
		private IVisualObjectSearchAlgorithms2 _algorithms;
		private Guid _gdOptSearchContext = Guid.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="FramesCollectorBase"/> class.
		/// </summary>
		/// <param name="iProjHandle">The project handle for the requesting object.</param>
		/// <param name="gdRequestingObject">Guid to an visualization object which asks for visualization frames.</param>
		public FramesCollectorBase(int iProjHandle, Guid gdRequestingObject)
		{
			_iProjHandle = iProjHandle;
			_gdObj = gdRequestingObject;

			// The search context is the parent of the requesting object. With no requesting object
			// it stays Guid.Empty.
			if (_gdObj != Guid.Empty)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjHandle, _gdObj);
				_gdOptSearchContext = mos.ParentObjectGuid;
			}

			_algorithms = APEnvironment.CreateVisualizationAlgorithmHelper();
		}

		/// <summary>
		/// Creates the <see cref="FrameInputAssistantItemBase"/>.
		/// </summary>
		/// <param name="stName">The instance name of the frame visualization element.</param>
		/// <param name="parent">The parent <see cref="FrameInputAssistantItemBase"/>.</param>
		/// <param name="frameType">VisualElement represents a frame object.</param>
		/// <param name="bInstance">if set to <c>true</c> the node is an instance of a visualization.</param>
		/// <returns></returns>
		protected abstract FrameInputAssistantItemBase CreateInputAssistantItem(string stName, FrameInputAssistantItemBase parent, FrameType frameType, bool bInstance);

		/// <summary>
		/// Collect all visualization fram instances found in all visualization objects marked with 
		/// 'StartVisualization' flag 'defined' in respect to _gdRequestingObj.
		/// </summary>
		/// <returns></returns>
		public FrameInputAssistantItemBase[] CollectItems()
		{
			StartVisuItem[] startItems = this.GetStartVisuItems();

			int iCount = 0;
			// Start visualizations without any kept frames are overwritten in place. iCount
			// advances only past roots that have children.
			FrameInputAssistantItemBase[] oaFiilFilled = new FrameInputAssistantItemBase[startItems.Length];
			for (int i = 0; i < startItems.Length; i++)
			{
				IMetaObjectStub mos = startItems[i].Visualization;

				oaFiilFilled[iCount] = this.CreateInputAssistantItem(_algorithms.GetVisualizationPathWithContext(
					mos.ProjectHandle,
					mos.ObjectGuid,
					_iProjHandle,
					_gdOptSearchContext), null, FrameType.None);
                
                // This fills the root's children with the frames that were kept. ChildCount is
                // therefore only valid after this call.
                AddCalledVisualizationItems(oaFiilFilled[iCount], mos);

				if (oaFiilFilled[iCount].ChildCount > 0)
				{
					iCount++;
				}
			}

			// This shrinks the array to the roots that were kept, and it keeps their original
			// order.
			FrameInputAssistantItemBase[] oaFiil = new FrameInputAssistantItemBase[iCount];
			for (int i = 0; i < iCount; i++)
			{
				oaFiil[i] = oaFiilFilled[i];
			}

			return oaFiil;
		}

		/// <summary>
		/// Looks the in libraries.
		/// </summary>
		public bool LookInLibraries
		{
			get { return _bLookInLibs; }
			set { _bLookInLibs = value; }
		}

		private bool _bLookInLibs = true;

		#region StartVisualizationItems

		private StartVisuItem[] GetStartVisuItems()
		{
			StartVisuItem[] sarrStartVisuItems = new StartVisuItem[0];

			// If there is no requesting object, or it sits directly at project level, the
			// top-level visualizations of every application are used.
			if ((_gdObj == Guid.Empty) ||
				APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjHandle, _gdObj).ParentObjectGuid == Guid.Empty)
			{

				#region No application context

				ArrayList al = new ArrayList();
				IMetaObjectStub[] arr_mos_project_apps = CollectorUtils.GetAllProjectApplications(_iProjHandle);
				foreach (IMetaObjectStub mos_app in arr_mos_project_apps)
				{
					// All visualization of the application are visible
					IMetaObjectStub[] arr_mos_toplevel_vis = CollectorUtils.GetAllToplevelVisualizations(mos_app.ProjectHandle, mos_app.ObjectGuid);
					foreach (IMetaObjectStub mos_vis in arr_mos_toplevel_vis)
					{
						al.Add(new StartVisuItem(mos_app, mos_vis));
					}
				}

				// Copy to array
				sarrStartVisuItems = new StartVisuItem[al.Count];
				al.CopyTo(sarrStartVisuItems);

				#endregion No application context
			}
			else
			{

				#region Has application context

				// Find application object, null is returned, if requesting visualization is not in a child of an application or inside a library.
				IMetaObjectStub mos_app = CollectorUtils.GetParentApplicationIf(_iProjHandle, _gdObj);
				// A requester outside any application gets an empty array instead of a null.
				if (mos_app == null)
				{
					return sarrStartVisuItems;
				}

				// Only toplevel visualizations
				ArrayList al = new ArrayList();
				IMetaObjectStub[] arr_mos_toplevel_vis = CollectorUtils.GetAllToplevelVisualizations(mos_app.ProjectHandle, mos_app.ObjectGuid);
				foreach (IMetaObjectStub mos_vis in arr_mos_toplevel_vis)
				{
					al.Add(new StartVisuItem(mos_app, mos_vis));
				}

				// Copy to array
				sarrStartVisuItems = new StartVisuItem[al.Count];
				al.CopyTo(sarrStartVisuItems);

				#endregion
			}

			return sarrStartVisuItems;
		}

		private IEnumerable<IVisualElem> GetFramesFromVisualization(IMetaObjectStub mosVis)
		{
			// Visualization objects are cached by project handle and object guid. A visualization
			// reached through several frames is therefore read only once per collector.
			IVisualObject oaVisualObj = _dict[mosVis];
			if (oaVisualObj == null)
			{
				oaVisualObj = (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(mosVis.ProjectHandle, mosVis.ObjectGuid).Object;
				_dict[mosVis] = oaVisualObj;
			}

			Debug.Assert(oaVisualObj != null);

			// Collect all frame objects
			List<IVisualElem> fiCollected = new List<IVisualElem>();
			foreach (IVisualElem visElem in Utilities.GetElementListFlatIfPossible(oaVisualObj))
			{
				if (visElem.IsFrame)
				{
					// Found frame element
					fiCollected.Add(visElem);
				}
			}

			return fiCollected;
		}

		/// <summary>
		/// Called after each completion of a visualization and all of its child visualizations.
		/// TabControl might not contain other frames if they are never shown. This node (the tabcontrol might not be shown 
		/// in the results als well) shoult not be added to the list then. WHen we look for a tab visualization, we already include 
		/// the Tabcontrol in the path anyway.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="bResult"></param>
		private void HasFrameWithMoreThanOneVisu(FrameInputAssistantItemBase parent, ref bool bResult)
		{
			// This sets the flag when this node or any descendant is a frame or tab control with
			// at least two children. A visualization node never sets it itself.
			if (parent.FrameType != FrameType.None && parent.ChildCount > 1)
			{
				bResult = true;
			}

			foreach (FrameInputAssistantItemBase item in parent.GetItems())
			{
				HasFrameWithMoreThanOneVisu(item, ref bResult);
			}
		}

		private void AddCalledVisualizationItems(FrameInputAssistantItemBase parent, IMetaObjectStub mosVis)
		{
			List<FrameInputAssistantItemBase> framesToKeep = new List<FrameInputAssistantItemBase>();

			foreach (IVisualElem visElem in GetFramesFromVisualization(mosVis))
			{
				FrameType oType = FrameType.None;
				if (visElem.IsFrame)
				{
					if (visElem.TypeName == "VisuFbTabControl")
					{
						oType = FrameType.TabControl;
					}
					else
					{
						oType = FrameType.Frame;
					}
				}

				// This node is created for every frame element. It is kept only if the check below
				// succeeds.
				FrameInputAssistantItemBase oNew = this.CreateInputAssistantItem(visElem.InstanceName, parent, oType);

				string[] astArray = visElem.FrameInformation.ContainedVisualizations;

				Hashtable ht = new Hashtable();

				List<FrameInputAssistantItemBase> assistants = new List<FrameInputAssistantItemBase>();
				// Names that FindVisualization cannot resolve are skipped without a child node.
				foreach (string stVisuName in astArray)
				{
					Guid gdVisu;
					int iProjHandle;
					if (_algorithms.FindVisualization(stVisuName, _iProjHandle, _gdOptSearchContext, out iProjHandle, out gdVisu))
					{
						IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjHandle, gdVisu);
						string stName = stub.Name;

						// Hashtable is used to be able to create unique names on same hierarchy level
						if (ht.ContainsKey(stName))
						{
							// This makes names unique among siblings: "V", "V_1", "V_2" for three
							// hits of V. It does not check a name that already ends in a suffix.
							ht[stName] = (int)ht[stName] + 1;
							stName = String.Format("{0}_{1}", stName, (int)ht[stName]);
						}
						else
						{
							ht[stName] = 0;
						}

						FrameInputAssistantItemBase oChild = this.CreateInputAssistantItem(stName, oNew, FrameType.None);
						assistants.Add(oChild);
						// This recurses into the embedded visualization. The call replaces
						// oChild's children with the frames found there.
						this.AddCalledVisualizationItems(oChild, stub);
					}
				}

				// Children must be set before the check below, because that check walks the
				// children.
				oNew.SetChildItems(assistants);

				bool result = false;
				this.HasFrameWithMoreThanOneVisu(oNew, ref result);

				if (result)
					framesToKeep.Add(oNew);
			}

			parent.SetChildItems(framesToKeep);
		}

		/// <summary>
		/// This overload creates non-instance nodes. It is the only one that the building code
		/// calls.
		/// </summary>
		private FrameInputAssistantItemBase CreateInputAssistantItem(string stName, FrameInputAssistantItemBase parent, FrameType frameType)
		{
			return this.CreateInputAssistantItem(stName, parent, frameType, false);
		}

		/// <summary>
		/// Container class for visualization and its application
		/// </summary>
		private class StartVisuItem
		{
			private IMetaObjectStub _mosApp;
			private IMetaObjectStub _mosVisu;

			public StartVisuItem(IMetaObjectStub mosApp, IMetaObjectStub mosVisu)
			{
				if (mosApp == null)
				{
					throw new ArgumentNullException("mosApp");
				}
				if (mosVisu == null)
				{
					throw new ArgumentNullException("mosVisu");
				}
				_mosApp = mosApp;
				_mosVisu = mosVisu;
			}

			public IMetaObjectStub Application
			{
				get { return _mosApp; }
			}

			public IMetaObjectStub Visualization
			{
				get { return _mosVisu; }
			}
		}

		#endregion
        
		#region MosVisuDictionary

		/// <summary>
		/// Class that can be used to deal with Mos-VisuObjs relations.
		/// </summary>
		private class MosVisuDictionary
		{
			private Hashtable _ht = new Hashtable();

			/// <summary>
			/// indexer function which acts like a dictionary
			/// A visualization object is expected to be stored by its IMetaObjectStub.
			/// </summary>
			public IVisualObject this[IMetaObjectStub mos]
			{
				get
				{
					// A new MosItem is used as the key each time. Lookups work because Equals and
					// GetHashCode compare only project handle and guid. A missing key gives null.
					return (IVisualObject)_ht[new MosItem(mos)];
				}
				set
				{
					_ht[new MosItem(mos)] = value;
				}
			}

			private class MosItem
			{
				private IMetaObjectStub _mos;
				public MosItem(IMetaObjectStub mos)
				{
					if (mos == null)
					{
						throw new ArgumentNullException("mos");
					}

					_mos = mos;
				}

				public override bool Equals(object obj)
				{
					if (!(obj is MosItem))
					{
						return false;
					}

					MosItem o = (MosItem)obj;
					return o._mos.ProjectHandle == _mos.ProjectHandle && o._mos.ObjectGuid == _mos.ObjectGuid;
				}

				public override int GetHashCode()
				{
					// The hash uses the same two fields as Equals, so equal keys get equal hashes.
					return _mos.ObjectGuid.GetHashCode() ^ _mos.ProjectHandle.GetHashCode();
				}
			}
		}
		MosVisuDictionary _dict = new MosVisuDictionary();
		#endregion MosVisuDictionary
	}

	#endregion
}
