using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Safety.NWLImplementation {
	/// <summary>
	/// Implementation of the terminator element
	/// </summary>
	[TypeGuid("{69A14E9C-15C4-46E2-A182-1B6AD82DE1C4}")]
	[StorageVersion("3.5.8.0")]
    class BoxTreeTerminator : AbstractNWLItem, IBoxTreeTerminator {
		/// <summary>
		/// Constructor
		/// </summary>
		public BoxTreeTerminator() {
		}

		/// <summary>
		/// The input tree
		/// </summary>
		public IBoxTree Input {
			get { return _ibtInput; }
		}
		[DefaultSerialization("Input")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		IBoxTree _ibtInput;

		/// <summary>
		/// Is this element an operand tree or a box tree
		/// </summary>
		/// <returns>false</returns>
		public bool IsOperand() {
			return false;
		}

		/// <summary>
		/// Line and box flags
		/// </summary>
		public IFlags Flags {
			get { return _flags; }
        }
		[DefaultSerialization("Flags")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
        Flags _flags = new Flags();

		/// <summary>
		/// Visit this item
		/// </summary>
		/// <param name="ibtv">Visitor</param>
		public void Visit(IBoxTreeVisitor ibtv) {
			(ibtv as IBoxTreeVisitor3).Visit(this);
		}

		/// <summary>
		/// Remove IDs from tree
		/// </summary>
		public void ClearID() {
			Visit(new NWLItemVisitor(new NWLItemIdClearer()));
		}

		/// <summary>
		/// Set input tree at index
		/// </summary>
		/// <param name="iIndex">index</param>
		/// <param name="ibtTree">new tree</param>
		public void SetInputTree(int iIndex, IBoxTree ibtTree) { 
			// A terminator has only one input, so the index is ignored.
			_ibtInput = ibtTree;
		}
	}
}
