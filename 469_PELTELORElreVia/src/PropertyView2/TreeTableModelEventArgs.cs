using System;

namespace PELTELOR.ElreVia.PropertyView2
{
	/// <summary>
	/// Event args for TreeTableModelEvents.
	/// </summary>
	[Serializable()]
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public class TreeTableModelEventArgs : EventArgs
	{
		/// <summary>
		/// Fields are set only by the constructors, so the event arguments stay fixed once created.
		/// </summary>
		private ITreeTableNode m_parent;
		private int m_nChildIndex;
		private ITreeTableNode m_child;
		private bool m_bDontCreateViewNode;

		/// <summary>
		/// Constructor.
		/// </summary>
		public TreeTableModelEventArgs(ITreeTableNode parent, int nChildIndex, ITreeTableNode child)
		{
			m_parent = parent;
			m_nChildIndex = nChildIndex;
			m_child = child;
			// The three-argument form always requests that a view node be created.
			m_bDontCreateViewNode = false;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public TreeTableModelEventArgs(ITreeTableNode parent, int nChildIndex, ITreeTableNode child, bool bDoNotCreateViewNode)
		{
			// Same as the first constructor, except that the caller can suppress creation of the
			// view node.
			m_parent = parent;
			m_nChildIndex = nChildIndex;
			m_child = child;
			m_bDontCreateViewNode = bDoNotCreateViewNode;
		}

		/// <summary>
		/// Gets the parent of this node.
		/// </summary>
		public ITreeTableNode Parent
		{
			get
			{
				return m_parent;
			}
		}
		
		/// <summary>
		/// Gets the child index.
		/// </summary>
		public int ChildIndex
		{
			get
			{
				return m_nChildIndex;
			}
		}
		
		/// <summary>
		/// Gets the child.
		/// </summary>
		public ITreeTableNode Child
		{
			get
			{
				return m_child;
			}
		}

		/// <summary>
		/// Gets whether no view node shall be created.
		/// </summary>
		public bool DontCreateViewNode
		{
			get
			{
				return m_bDontCreateViewNode;
			}
		}
	}
}
