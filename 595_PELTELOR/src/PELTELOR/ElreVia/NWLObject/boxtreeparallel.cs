using System;
using System.Text;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Implementation of <see cref="IBoxTreeParallel"/>.
	/// </summary>
	[TypeGuid("{827B9EC2-2032-40DA-9F4E-7670CA2D55A8}")]
	[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
	[DebuggerDisplay("{ToString(),nq}")]
	public class BoxTreeParallel : AbstractNWLItem, IBoxTreeParallel
	{
		#region Serializable Members

		/// <summary>
		/// Input box of the parallel operator.
		/// </summary>
		[DefaultSerialization("Input")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private IBoxTree _ibtInput;

		/// <summary>
		/// Variable used for operating mode.
		/// </summary>
		[DefaultSerialization("Mode")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Content)]
		private OperationMode _mode = 0;

		/// <summary>
		/// Trees of the parallel operator.
		/// </summary>
		[DefaultSerialization("Trees")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private LList<IBoxTree> _ibtTrees = new LList<IBoxTree>();

		#endregion

        #region Interface ISerializableObject

        /// <summary>
        ///  (placeholder for) Stub for deserialization constructor
        /// </summary>
        public BoxTreeParallel()
        {
        }
        #endregion
        #region Interface IBoxTreeParallel

		/// <summary>
		/// Query parallel trees.
		/// </summary>
		// 		[PL]	Abfrage parallelen Baum
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Required by interface")]
        public IBoxTree[] Trees
        {
            // Returns a fresh array on each read, so callers that change the array leave the
            // stored list untouched; use Set, Insert or Remove to change the trees.
            get { return _ibtTrees.ToArray(); }
        }

        /// <summary>
		/// Gets and sets the connection mode variable.
		/// </summary>
		// 		[PL]	Holt und schreibt Verbindungsmodus-Variable
        public OperationMode Mode
        {
            // Stored as is; the value is not checked against the defined OperationMode members.
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
            }
        }

        /// <summary>
		/// Gets the input for the mode.
		/// </summary>
		// 		[PL]	Holt Eingang für Modusumschaltung
        public IBoxTree Input
        {
            // Can be null, in which case ToString writes no input part and the repairer does not
            // visit an input.
            get { return _ibtInput; }
        }

        /// <summary>
		/// Gets a tree.
		/// </summary>
		/// <param name="i">the index into the list of trees (0-based)</param>
		/// <returns>the IBoxTree at position i</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">If i is out of range</exception>
		// 		[PL]	holt einen Baum
		// //		[PL]	<param name="i">Position (beginnend bei 0) des abzufragenden Baumes</param>
		// //		[PL]	<returns>Der IBoxTree an Position i</returns>
		public IBoxTree GetTree(int i)
        {
            // Only the upper bound is checked here; a negative index passes and fails in the list
            // itself.
            if (i >= _ibtTrees.Count)
                throw new ArgumentOutOfRangeException("i");

            return _ibtTrees[i];
        }

        /// <summary>
        /// Sets tree at position i in list.
        /// </summary>
        /// <param name="i">index</param>
        /// <param name="ibt">tree</param>
        [SuppressMessage("AP.Naming", "AvoidReservedWords", Justification = "Required by interface")]
        public void Set(int i, IBoxTree ibt)
        {
            // Replaces an existing slot only; it never grows the list, so a new tree needs Append
            // or Insert.
            if (i >= _ibtTrees.Count)
                throw new ArgumentOutOfRangeException("i");

            _ibtTrees[i] = ibt;
        }

        /// <summary>
        /// Append a tree.
        /// </summary>
        /// <param name="ibt"></param>
		// 		[PL]	Einen Baum anhängen
        public void Append(IBoxTree ibt)
        {
            _ibtTrees.Add(ibt);
        }

        /// <summary>
        /// Insert at position i.
        /// </summary>
        /// <param name="i">index</param>
        /// <param name="ibt">tree to append.</param>
        // 		[PL]	Einfügen auf Position I
        // //		[PL]	<param name="i">Position auf der der neue Baum eingefügt werden soll</param>
        // //		[PL]	<param name="ibt">anzuhängender Baum</param>
        public void Insert(int i, IBoxTree ibt)
        {
            // Insert at index Count is rejected, so appending at the end must go through Append;
            // an empty list therefore cannot take an Insert at all.
            if (i >= _ibtTrees.Count)
                throw new ArgumentOutOfRangeException("i");

            _ibtTrees.Insert(i, ibt);
        }

        /// <summary>
        /// Remove the tree at position i.
        /// </summary>
        /// <param name="i">index</param>
        // 		[PL]	Löschen des Baumes an Position i
        public void Remove(int i)
        {
            // Indices of all later trees shift down by one after the removal.
            if (i >= _ibtTrees.Count)
                throw new ArgumentOutOfRangeException("i");

            _ibtTrees.RemoveAt(i);
        }

        /// <summary>
        /// Remove all trees.
        /// </summary>
        // 		[PL]	Alle Bäume löschen
        public void RemoveAll()
        {
            _ibtTrees.Clear();
        }

        /// <summary>
        /// Part of implementation of IBoxTree.
        /// </summary>
        /// <param name="ibtv"></param>
        public void Visit(IBoxTreeVisitor ibtv)
        {
            // Visitors that do not implement IBoxTreeVisitor4 are silently skipped, unlike Mux and
            // Demux, which cast directly.
            IBoxTreeVisitor4 ibtv4 = ibtv as IBoxTreeVisitor4;
            if (ibtv4 != null) ibtv4.Visit(this);
        }
        #endregion
        #region Interface IBoxTree

        /// <summary>
        /// Implementation of <see cref="IBoxTree.IsOperand"/>.
        /// </summary>
        public bool IsOperand()
        {
            return false;
        }

        /// <summary>
        /// Implementation of <see cref="IBoxTree.Flags"/>.
        /// </summary>
        public IFlags Flags
        {
            // A new default Flags on every read, so any change made through this property is lost;
            // parallel nodes carry no modifiers of their own.
            get { return new Flags(); }
        }

        /// <summary>
        /// Implementation of <see cref="IBoxTree.ClearID"/>.
        /// </summary>
        public void ClearID()
        {
            // Id clearing runs as a visit over this node, so it reaches whatever the visitor walks
            // below it.
            this.Visit(new NWLItemVisitor(new NWLItemIdClearer()));
        }

        /// <summary>
        /// Sets the input tree.
        /// </summary>
        /// <param name="iIndex"></param>
        /// <param name="ibtTree"></param>
        public void SetInputTree(int iIndex, IBoxTree ibtTree)
        {
            // The index is ignored; a parallel node has a single input slot.
            _ibtInput = ibtTree;
        }
        #endregion
        #region Overrides
        /// <summary>
        /// See also <see cref="AbstractNWLItem.ToString()"/>.
        /// </summary>
        public override string ToString()
        {
            // Produces the form "-input-{{-a,-b}}": each part gets a leading dash if it has none,
            // e.g. input "x" and trees "a", "-b" give "-x-{{-a,-b}}".
            StringBuilder builder = new StringBuilder();
            if (this.Input != null)
            {
                string stInput = this.Input.ToString();
                if (!stInput.StartsWith("-"))
                    stInput = stInput.Insert(0, "-");

                builder.Append(stInput);
                builder.Append("-");
            }

            builder.Append("{{");

            // Trees is read on each pass and copies the list every time; the count stays stable as
            // long as nothing changes the list during the loop.
            string[] strs = new string[this.Trees.Length];
            for (int i = 0; i < this.Trees.Length; i++)
            {
                string stPara = this.Trees[i].ToString();
                if (!stPara.StartsWith("-"))
                    stPara = stPara.Insert(0, "-");
                strs[i] = stPara;
            }
            // With no trees the result is just "{{}}" after any input part.
            builder.Append(String.Join(",", strs));

            builder.Append("}}");

            return builder.ToString();
        }
        #endregion
    }
}
