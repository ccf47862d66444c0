using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety.NWLImplementation {
	/// <summary>
	/// Assign Implementation
	/// </summary>
	[TypeGuid("{7EBC3E49-33CB-44ce-AC61-2A4680CEABDA}")]
	[StorageVersion("3.4.4.70")]
    class BoxTreeAssign : AbstractNWLItem, IBoxTreeAssign {
		/// <summary>
		/// Constructor
		/// </summary>
		public BoxTreeAssign() {
		}

		/// <summary>
		/// the assigned value
		/// </summary>
		public IBoxTree RValue {
			get { return _ibtRValue; }
			set { _ibtRValue = value; }
		}
		[DefaultSerialization("RValue")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]	
		IBoxTree _ibtRValue;

		/// <summary>
		/// Return items
		/// </summary>
		public IOutputItemList Outputs {
			get { return _outputItemList; }
		}
		[DefaultSerialization("OutputItems")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
        OutputItemList _outputItemList = new OutputItemList();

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
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
        Flags _flags = new Flags();

		/// <summary>
		/// Visit this item
		/// </summary>
		/// <param name="ibtv">Visitor</param>
		public void Visit(IBoxTreeVisitor ibtv) {
			ibtv.VisitAssign(this);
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
			// An assignment has a single input, so the index is ignored and the value always
			// replaces RValue.
			RValue = ibtTree;
		}
	}
}
