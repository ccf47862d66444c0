/*
 * A tree node recording one use of a variable in a visualization: the visualization's name, guid
 * and project, the element id, an index stack, a hide flag and a variable type. Tag counts live on
 * leaves and are summed recursively for parents. The qualified path and instance name are computed
 * on first read and then cached. The instance name is computed by opening the visualization
 * through the object manager and searching its flattened element list by id.
 */
#region using Directives

using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

#endregion

namespace PELTELOR.ElreVia.VisualObject
{
	internal class VariableMapNode : IVisualizationVariableInfo
	{
		private readonly string _visualizationPath;
		private readonly string _variableName;
		private readonly Lazy<string> _instanceName;
		private readonly Lazy<string> _qualifiedVisualizationPath;
		private readonly bool _hide;
		private readonly int _elementId;
		private readonly int[] _idxStack;
		private readonly VariableMapNode _parent;
		private readonly int _projectHandle;
		private readonly Guid _vnGuid;
		private readonly VisualizationVariableInfoType _variableType;
		private readonly List<IVisualizationVariableInfo> _children = new List<IVisualizationVariableInfo>();

		/// <summary>
		/// factor seeds both AllTags and Tags; Tags can be changed later while AllTags stays fixed.
		/// </summary>
		public VariableMapNode(IMetaObjectStub mos, string variableName, int factor, int elementId, VariableMapNode parent, int[] idxStack, bool hide, VisualizationVariableInfoType variableType)
		{
			_visualizationPath = mos.Name;
			_vnGuid = mos.ObjectGuid;
			_projectHandle = mos.ProjectHandle;
			_variableName = variableName;
			AllTags = factor;
			Tags = factor;
			_elementId = elementId;
			_instanceName = new Lazy<string>(() => GetInstanceName());
			_parent = parent;
			_idxStack = idxStack;
			_hide = hide;
			_variableType = variableType;
			_qualifiedVisualizationPath = new Lazy<string>(() => GetQualifiedPath());
		}

		public string VisualizationPath
		{
			get { return _visualizationPath; }
		}
		public string VisualizationQualifiedPath
		{
			get { return _qualifiedVisualizationPath.Value; }
		}

		public string VariableName
		{
			get { return _variableName; }
		}

		/// <summary>
		/// A node with children ignores its own Tags and returns the sum over children; children
		/// reporting 2 and 3 give 5.
		/// </summary>
		public int GetTags()
		{
			if (_children.Count > 0)
			{
				int parentTags = 0;
				foreach (IVisualizationVariableInfo child in _children)
				{
					parentTags += child.GetTags();
				}
				return parentTags;
			}
			else
			{
				return Tags;
			}
		}

		public int GetAllTags()
		{
			if (_children.Count > 0)
			{
				int parentAllTags = 0;
				foreach (IVisualizationVariableInfo child in _children)
				{
					parentAllTags += child.GetAllTags();
				}
				return parentAllTags;
			}
			else
			{
				return AllTags;
			}
		}

		public int AllTags { get; }

		public int Tags { get; set; }

		public int ElementId
		{
			get { return _elementId; }
		}

		public IMetaObjectStub VisualizationMetaObjectStub
		{
			get
			{
				return GetVisualizationMetaObjectStub();
			}
		}

		public IVisualizationVariableInfo Parent
		{
			get { return _parent; }
		}

		public IEnumerable<IVisualizationVariableInfo> Children
		{ get { return _children; } }

		public void AddChild(VariableMapNode child)
		{
			_children.Add(child);
		}

		/// <summary>
		/// The root yields null, so its name never appears. A root R with child A and grandchild B
		/// gives "A" for A and "A, B" for B.
		/// </summary>
		private string GetQualifiedPath()
		{
			if (_parent != null)
			{
				string parentPath = _parent.GetQualifiedPath();
				if (!string.IsNullOrEmpty(parentPath))
				{
					StringBuilder sbQualifiedPath = new StringBuilder(parentPath);
					sbQualifiedPath.Append(", ").Append(_visualizationPath);
					return sbQualifiedPath.ToString();
				}
				else
					return _visualizationPath;
			}
			return null;
		}

		public int[] IdxStack { get { return _idxStack; } }

		public string InstanceName
		{
			get
			{
				return _instanceName.Value;
			}
		}

		public bool HideNode
		{ get { return _hide; } }

		public VisualizationVariableInfoType VariableType
		{ get { return _variableType; } }

		/// <summary>
		/// A negative element id means "Hotkey" for visual objects and visual manager objects.
		/// Otherwise this returns the instance name of the element with that id, or an empty string
		/// if the object or element is not found.
		/// </summary>
		private string GetInstanceName()
		{
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _vnGuid);

			if (mo?.Object is VisualObject)
			{
				if (_elementId < 0)
					return "Hotkey";
				else
				{
					VisualObject vo = (VisualObject)mo.Object;
					if (vo != null)
					{
						IVisualElem visu = FindElementById(_elementId, vo.VisualElemList);
						if (visu != null)
							return visu.InstanceName;
					}
				}
			}
			else if (mo?.Object is VisualManagerObject && _elementId < 0)
				return "Hotkey";
			return "";
		}

		/// <summary>
		/// The flat list includes nested elements; only elements implementing IVisualElem6 expose
		/// an Id to compare.
		/// </summary>
		private static IVisualElem FindElementById(int iId, IVisualElemList vel)
		{
			IFlatVisualElementList fveList = APEnvironment.CreateFlatVisualElementList();
			fveList.Initialize(vel);
			foreach (IVisualElem vis in fveList)
			{
				IVisualElem6 ve = vis as IVisualElem6;
				if (ve != null && ve.Id == iId)
				{
					return ve;
				}
			}
			return null;
		}

		/// <summary>
		/// Looked up on every read and not cached; returns null once the object no longer exists in
		/// the project.
		/// </summary>
		private IMetaObjectStub GetVisualizationMetaObjectStub()
		{
			if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _vnGuid))
			{
				return APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _vnGuid);
			}
			return null;
		}
	}
}
