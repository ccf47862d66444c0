/*
 * Keeps the profiling and coverage state of one POU as a node in a tree, with children and a
 * parent. Each node holds flags, a line count, instance names, statement positions and a count of
 * statements not reached. ProfilingInfoNodeList is the typed child collection. AddChild adds the
 * node to the child list and also sets its parent. Setting Coverage does not fire CoverageChanged;
 * the caller has to call RaiseCoverageChanged for that.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor {
	/// <summary>
	/// prf info node for POU
	/// </summary>
 	public class ProfilingInfoNode : IProfilingInfoNode, IComparable {
		/// <summary>
		/// Only RaiseCoverageChanged fires this event; the Coverage setter and the other setters
		/// never do.
		/// </summary>
		public event EventHandler CoverageChanged;

		private bool _active;
		private bool _marked;
		private bool _coverage;
		private bool _bUsed;
		private string _name;
		private ProfilingInfoNode  _parent;
		private ProfilingInfoNodeList _children;
		private Guid _objectGuid;
		private int _lines;
		private string[] _instances;
		/// <summary>
		/// Stays null until StatementPositions is assigned, because the constructor does not create
		/// it.
		/// </summary>
		private System.Collections.ArrayList _positions;
		private int _nStatementsNotReached;

		#region construction
		public ProfilingInfoNode(string name, Guid guid, string[] instances) {
			_name = name;
			_active = false;
			_marked = false;
			_coverage = false;
			_children = new ProfilingInfoNodeList();
			_objectGuid = guid;
			// Stays -1 until a caller assigns Lines.
			_lines = -1;
			_instances = instances;
		}
		#endregion

		public bool Active {
			get{ return _active; }
			set { _active = value; }
		}

		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		public bool Coverage {
			get { return _coverage; }
			set { _coverage = value; }
		}

		public bool Mark {
			get { return _marked; }
			set { _marked = value; }
		}

		public bool Used {
			get { return _bUsed; }
			set { _bUsed = value; }
		}

		public int Lines {
			get { return _lines; }
			set { _lines = value; }
		}

		public string[] Instances {
			get { return _instances; }
		}

		public void SetParent(IProfilingInfoNode node) {
			// The cast means any IProfilingInfoNode that is not a ProfilingInfoNode throws
			// InvalidCastException here.
			_parent = (ProfilingInfoNode) node;
		}

		public void AddChild(IProfilingInfoNode node) {
			// The child is added first and then linked back, so the node points to this parent.
			// Any list under a previous parent still holds it.
			_children.Add(node);
			node.SetParent(this);
		}

		public IProfilingInfoNodeList Children {
			get { return _children; }
		}

		public Guid ObjectGuid {
			get {return _objectGuid;}
			set {_objectGuid = value;}
		}

		/// <summary>
		/// Only the name is compared, so nodes with different guids or instances but the same name
		/// count as equal. ProfilingInfoNodeList.Remove also matches by this rule.
		/// </summary>
		public override bool Equals(object obj) {
			if(obj == null || GetType() != obj.GetType()) {
				return false;
			}
			ProfilingInfoNode node = obj as ProfilingInfoNode;
			return _name == node._name;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public int CompareTo(object obj) {
			return -1;
		}

		public System.Collections.ArrayList StatementPositions {
			get {return _positions;}
			set {_positions = value;}
		}

		public int StatementsNotReached {
			get {return _nStatementsNotReached;}
			set {_nStatementsNotReached = value;}
		}

		public void RaiseCoverageChanged() {
			if (CoverageChanged != null)
				CoverageChanged(this, new EventArgs());
		}
	}

	/// <summary>
	/// Typed wrapper over CollectionBase. The indexer casts each stored item back to
	/// IProfilingInfoNode.
	/// </summary>
	public class ProfilingInfoNodeList : System.Collections.CollectionBase, IProfilingInfoNodeList {
		#region construction
		#endregion

		public int Add(IProfilingInfoNode node) {
			return this.List.Add(node);
		}

		public void Insert(int nIndex, IProfilingInfoNode node) {
			this.List.Insert(nIndex, node);
		}
		
		public void Remove(IProfilingInfoNode node) {
			this.List.Remove(node);
		}

		public IProfilingInfoNode this[int nIndex]  {
			get {return (IProfilingInfoNode)this.List[nIndex];}
			set {this.List[nIndex] = value;}
		}
	}
}
