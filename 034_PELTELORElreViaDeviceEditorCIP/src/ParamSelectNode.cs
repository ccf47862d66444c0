using System;
using System.Collections;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	using ParameterNode=ITreeTableNode;

	/// <summary>
	/// Node for the readable Parameter Tab in the CIP-Editor
	/// </summary>

	internal class ParamSelectNode : ITreeTableNode
	{
		#region Constructor
		///<summary>
		///Constructor: create a node 
		///</summary>
		///<param name="item">Contains the Parameter-Data</param>
		///<param name="model">The Model</param>
		///<param name="parent">The parent-node. Null for no parent node</param>

		public ParamSelectNode(CIPParameter item, ParamSelectModel model, ParamSelectNode parent)
		{
			// The child registers itself with its parent here, so the model never adds children
			// explicitly. A null parent makes a root parameter.
			if(parent != null)
			{
				parent._children.Add(this);
			}
			GroupData = null;
			ParamData=item;
			_parent = parent;
		}

		public ParamSelectNode(CIPParameterGroup item, ParamSelectModel model)
		{
			GroupData=item;
			ParamData=null;
		}
		#endregion

		public object GetValue(int nColumnIndex)
		{
			// A node holds either GroupData or ParamData. A non-null GroupData selects the group
			// columns.
			return GroupData==null ? GetValueForParam(nColumnIndex) : GetValueForGroup(nColumnIndex);
		}

		private object GetValueForParam(int nColumnIndex){
			// Only the first CIP object of the link path feeds the class, instance and attribute
			// columns. With no objects, those columns show empty strings.
			var cip = ParamData.LinkPath.GetCIPObjects();
			var obj = cip!=null && cip.Length>0 ? cip[0] : null;
			switch (nColumnIndex){
				case COLUMN_CLASS:
					return obj?.Class.ToString() ?? string.Empty;
				case COLUMN_INSTANCE:
					return obj?.Instance.ToString() ?? string.Empty;
				case COLUMN_ATTRIBUTE:
					return obj?.Attribute.ToString() ?? string.Empty;
				case COLUMN_NAME:
					return ParamData.ParameterName;
				case COLUMN_TYPE:
					// Scaled parameters are labelled as engineering values, with the raw data type
					// shown in brackets.
					if(ParamData.SupportScaling || ParamData.SupportsExtendedPrecisionScaling)
						return $"Engineering Value ({ParamData.Datatype.ToDataTypeString()})";
					return ParamData.Datatype.ToDataTypeString();
				case COLUMN_DEFAULT:
					return ParamData.GetDefaultValue(false) ?? string.Empty;
				case COLUMN_MINIMUM:
					return GetMinimumValue();
				case COLUMN_MAXIMUM:
					return GetMaximumValue();
				case COLUMN_UNIT:
					return ParamData.UnitString;
				default:
					throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
			}
		}

		private string GetMaximumValue() {
			// For bit-string types the value is passed through unchanged, null included. Other
			// types get an empty string instead of null.
			if(ParamData.Datatype.IsBitString())
				return ParamData.GetMaximumValue(false);

			return ParamData.GetMaximumValue(false) ?? string.Empty;
		}

		private string GetMinimumValue() {
			if(ParamData.Datatype.IsBitString())
				return ParamData.GetMinimumValue(false);

			return ParamData.GetMinimumValue(false) ?? string.Empty;
		}

		/// <summary>
		/// Group rows show only their name. Every other column is blank, and no index is out of
		/// range here.
		/// </summary>
		private object GetValueForGroup(int nColumnIndex){
			switch(nColumnIndex){
				case COLUMN_NAME:
					return GroupData.GroupName;
				default:
					return "";
			}
		}

		#region Data

		public CIPParameter ParamData { get; set; }//CIPParameter contains all stuff
		public CIPParameterGroup GroupData { get; }//Or CIPParameterGroup
        
		#endregion

		#region ITreeTableNode Members

		/// <summary>
		///    Link to the parent node
		/// </summary>
		public ParameterNode Parent{
			get => _parent;
		}

		public bool HasChildren{
			get => ChildCount > 0;
		}

		public int ChildCount{
			get => _children.Count;
		}

		public bool IsParamGroup => GroupData != null;

		public bool IsParameter => ParamData != null;

		///<summary>
		///Sets the Value of the Node
		///</summary>
		///<param name="nColumnIndex">Column index</param>
		///<param name="value">The new Value</param>
		public void SetValue(int nColumnIndex,object value)
		{
			// Every column is read-only, matching IsEditable.
			throw new InvalidOperationException("This cell is read-only.");
		}

		/// <summary>
		///    Gets the index of the specified child node
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}


		/// <summary>
		///    Swaps the children of the node 
		/// </summary>
		public void SwapChildren(int nIndex1,int nIndex2)
		{
		}

		/// <summary>
		///    Retrieves the specified child node
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			// A negative index is not checked here. Indices at or past the count return null.
			if(nIndex < _children.Count)
			{
				return (ITreeTableNode)_children[nIndex];
			}
			return null;
		}

		/// <summary>
		///    Gets a flag that indicates if the specified column is editable.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		#endregion

		#region Private
		private readonly ParamSelectNode _parent=null;
		private readonly ArrayList _children=new ArrayList();
		#endregion

		/// <summary>
		/// These values are column positions in the order ParamSelectModel adds its columns.
		/// </summary>
		private const int COLUMN_NAME=0;
		private const int COLUMN_CLASS=1;
		private const int COLUMN_INSTANCE=2;
		private const int COLUMN_ATTRIBUTE=3;
		private const int COLUMN_TYPE=4;
		private const int COLUMN_MINIMUM=5;
		private const int COLUMN_MAXIMUM=6;
		private const int COLUMN_DEFAULT=7;
		private const int COLUMN_UNIT=8;
	}
}
