/*
 * Presents a large structure as a tree node that always reports one child instead of loading all
 * of its members. The signature's variables are fetched up to MAX_CHILD_COUNT_INIT, and only the
 * first is turned into a child node. That variable is renamed to "[...]" so the child shows up as
 * a placeholder row.
 */
using System.Windows.Forms;
using System.Collections;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
	/// <summary>
	/// Handles loading of large structures (or POUs)
	/// Does not load all children. Only the first child is loaded
	/// and shown as a placeholder node ("[...]").
	/// </summary>
	internal class BrowsePouTreeTableNodeLazyChildren : BrowsePouTreeTableNode
	{
		/// <summary>
		/// Upper limit passed to VariablesWithMaximum when fetching the placeholder's source; only
		/// element 0 of the result is used.
		/// </summary>
		public static readonly int MAX_CHILD_COUNT_INIT = 100;
		public static readonly int MAX_CHILD_COUNT = 10000;

		internal BrowsePouTreeTableNodeLazyChildren(SignatureType sigType, IBrowseSignature sign, 
			AbstractBrowsePouContainerTreeTableNode parent, int iChildCount, 
			Hashtable htTypesReferencedByNode)
			: base(sigType, sign, parent, true, htTypesReferencedByNode)
		{
		}

		internal BrowsePouTreeTableNodeLazyChildren(SignatureType sigType, IBrowseSignature sign, 
			AbstractBrowsePouContainerTreeTableNode parent, int iChildCount,
			CheckState checkState,
			Hashtable htTypesReferencedByNode)
			: base(sigType, sign, parent, checkState, true, htTypesReferencedByNode)
		{
		}

		/// <summary>
		/// Always true, so the row gets an expander even before any child node exists.
		/// </summary>
		public override bool HasChildren
		{
			get { return true; }
		}
		
		/// <summary>
		/// Fixed at one: the placeholder row, whatever the signature's VariableCount is.
		/// </summary>
		public override int ChildCount
		{
			get { return 1; }
		}
		
		public override ITreeTableNode GetChild(int nIndex)
		{
			return base.GetChild(nIndex);
		}

		internal override void UpdateSignature(SignatureType sigType, IBrowseSignature sign, Hashtable htTypesReferencedByNode)
		{
			// The first branch runs only while no child node exists yet and also calls
			// AfterUpdateSignature. The second branch refreshes FromObject signatures that already
			// have a child, without that call. With VariableCount 0 neither branch runs.
			if (sign.VariableCount > 0 && this._variables.Count == 0)
			{
				IBrowseVariable child = sign.VariablesWithMaximum(MAX_CHILD_COUNT_INIT)[0];
				IBrowseSignature childBrowseSignature = child as IBrowseSignature;

				// Renames the fetched variable object itself, so the node built from it displays
				// "[...]" rather than the member's real name.
				child.Name = "[...]";
				GetOrCreateNode(sigType, child, childBrowseSignature, ref _bChangedDuringLastUpdate, htTypesReferencedByNode);

				AfterUpdateSignature();
			}
			else if(sigType == SignatureType.FromObject && sign.VariableCount > 0)
			{
				IBrowseVariable child = sign.VariablesWithMaximum(MAX_CHILD_COUNT_INIT)[0];
				IBrowseSignature childBrowseSignature = child as IBrowseSignature;

				child.Name = "[...]";
				GetOrCreateNode(sigType, child, childBrowseSignature, ref _bChangedDuringLastUpdate, htTypesReferencedByNode);
			}
		}
	}
}
