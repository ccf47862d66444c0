#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
	/// <summary/>
	[TypeGuid("{16582EAE-F36F-43A1-B47D-D3277622AE65}")]
	[StorageVersion("3.5.8.0")]
	class BoxTreeParallel: AbstractNWLItem, IBoxTreeParallel
	{
		#region Members

		/// <summary>
		/// Marked for reference duplication, while Mode is marked for cloning.
		/// </summary>
		[DefaultSerialization("Input")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private IBoxTree _ibtInput;
		[DefaultSerialization("Mode")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private OperationMode _mode;
		[DefaultSerialization("Trees")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private LList<IBoxTree> _ibtTrees = new LList<IBoxTree>();

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BoxTreeParallel"/> class.
		/// </summary>
		public BoxTreeParallel() {
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets the trees.
		/// </summary>
		/// <value>The trees.</value>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public IBoxTree[] Trees {
			get {
				return _ibtTrees.ToArray();
			}
		}
		/// <summary>
		/// Gets or sets the operation mode.
		/// </summary>
		/// <value>The operation mode.</value>
		public OperationMode Mode { 
			get { return _mode; }
			set { _mode = value; }
		}
		/// <summary>
		/// Gets the input.
		/// </summary>
		/// <value>The input.</value>
		public IBoxTree Input {
			get {
				return _ibtInput;
			}
		}
		/// <summary>
		/// Gets a sub tree
		/// </summary>
		/// <param name="i">The i.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentOutOfRangeException">i</exception>
		public IBoxTree GetTree(int i)
		{
			if (i >= _ibtTrees.Count) {
				throw new ArgumentOutOfRangeException("i");
			}
			return _ibtTrees[i];
		}
		#endregion

		#region Methods
		/// <summary>
		/// Sets the sub tree at position i
		/// </summary>
		/// <param name="i">The i.</param>
		/// <param name="ibt">The ibt.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">i</exception>
		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public void Set(int i, IBoxTree ibt) {
			if (i >= _ibtTrees.Count) {
				throw new ArgumentOutOfRangeException("i");
			}
			// Replaces in place; the count and the positions of the other sub trees stay the same.
			_ibtTrees[i] = ibt;
		}
		/// <summary>
		/// Appends a sub tree to the current parallel tree
		/// </summary>
		/// <param name="ibt">The tree.</param>
		public void Append(IBoxTree ibt) {
			// No check for null or duplicates; the same tree can be appended more than once.
			_ibtTrees.Add(ibt);
		}
		/// <summary>
		/// Inserts a sub tree at position i
		/// </summary>
		/// <param name="i">The index.</param>
		/// <param name="ibt">The tree.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">i</exception>
		public void Insert(int i, IBoxTree ibt) {
			// i must be below Count, so this cannot add at the end, and on an empty node it always
			// throws; use Append for that.
			if (i >= _ibtTrees.Count) {
				throw new ArgumentOutOfRangeException("i");
			}
			_ibtTrees.Insert(i, ibt);
		}
		/// <summary>
		/// Removes the sub tree at position i
		/// </summary>
		/// <param name="i">The index.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">i</exception>
		public void Remove(int i) {
			// Later sub trees shift down by one, so indices held from before the removal may point
			// to a different tree.
			if (i >= _ibtTrees.Count) {
				throw new ArgumentOutOfRangeException("i");
			}
			_ibtTrees.RemoveAt(i); 
		}
		/// <summary>
		/// Removes all sub trees
		/// </summary>
		public void RemoveAll() {
			_ibtTrees.Clear();
		}
		/// <summary>
		/// This method is part of the visitor pattern called with
		/// a <see cref="BoxTreeDepthVisitor"/>
		/// </summary>
		/// <param name="ibtv">The ibtv.</param>
		public void Visit(IBoxTreeVisitor ibtv)
		{
			(ibtv as IBoxTreeVisitor4).Visit(this);
		}
		/// <summary>
		/// This method is part of the visitor pattern called with
		/// a <see cref="BoxTreeOperandsVisitor"/>
		/// </summary>
		/// <returns></returns>
		public bool IsOperand() {
			// A parallel is never an operand; this always returns false.
			bool result = false;
			return result;
		}
		/// <summary>
		/// Returns all attribute flags of the parallel
		/// </summary>
		public IFlags Flags { 
			get { 
				// A new Flags object is built on every get, so changes made to it are not stored
				// on this node.
				IFlags ifResult = new Flags();
				return ifResult;
			} 
		}
		/// <summary>
		/// Clears the IDs of the every box tree 
		/// </summary>
		public void ClearID() {
			Visit(new NWLItemVisitor(new NWLItemIdClearer()));
		}
		/// <summary>
		/// Sets the input tree (for dfb instance)
		/// </summary>
		/// <param name="iIndex"></param>
		/// <param name="ibtTree"></param>
		public void SetInputTree(int iIndex, IBoxTree ibtTree) { 
			// Only one input is held, so each call replaces the previous one whatever index is
			// passed.
			_ibtInput = ibtTree; 
		}
		#endregion
	}
}
