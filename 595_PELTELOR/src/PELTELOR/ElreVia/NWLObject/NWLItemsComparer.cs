/*
 * Decides whether two NWL items are structurally equal by dispatching on their runtime kind and
 * recursing into children: networks into IL lines or box trees, IL lines and operand trees into
 * operands, and boxes into instance, outputs, input subtrees and ST snippets. Text fields go
 * through TextsEqual, which treats null and empty alike and can forgive leading and trailing
 * whitespace. The whitespace and comment options come from the constructor for the two-argument
 * Equals or from the caller of the five-argument overload. The dependency option comes only from
 * Initialize. The first mismatch returns false at once.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// <para>Implementation of the project compare interface IDiffComparer that can compare the items of a NWL object: networks. After comparing it is better to
    /// check the properties of both objects, too, because they are ignored by this comparer.</para>
    /// </summary>
    [TypeGuid("{ECCDB23A-37FB-4d91-AC87-B5113FCA7988}")]
    public class NWLItemsComparer : INWLDiffComparer
    {
        /// <summary>
        /// A NWLItemsComparer that ignores Whitespaces, but not comments.
        /// </summary>
        public static readonly NWLItemsComparer IgnoreWhitespaces = new NWLItemsComparer(true, false);
        /// <summary>
        /// Another NWLItemsComparer that only ignores comments.
        /// </summary>
        public static readonly NWLItemsComparer IgnoreComments = new NWLItemsComparer(false, true);
        /// <summary>
        /// Another NWLItemsComparer that ignores both comments and Whitespaces.
        /// </summary>
        public static readonly NWLItemsComparer IgnoreAll = new NWLItemsComparer(true, true);

        /// <summary>
        /// Set only by Initialize; when true, differences in IL operands, box instances, box
        /// outputs and box input subtrees are tolerated.
        /// </summary>
        bool _bIgnoreDependencies;
        /// <summary>
        /// Read only by the two-argument Equals; the five-argument overload takes its own
        /// whitespace flag.
        /// </summary>
        bool _bIgnoreWhitespaces;
        /// <summary>
        /// Likewise read only by the two-argument Equals; the comment option governs operand
        /// comments, network comments and network titles.
        /// </summary>
        bool _bIgnoreComments;
        /// <summary>
        /// Default constructor that creates a NWLItemsComparer that considers both Whitespaces and comments to be significant. 
        /// </summary>
        public NWLItemsComparer()
        {
        }
        /// <summary>
        /// Backs the three shared static instances; the public constructor leaves both flags false,
        /// so whitespace and comments count there.
        /// </summary>
        private NWLItemsComparer(bool ignoreWhitespaces, bool ignoreComments)
        {
            _bIgnoreWhitespaces = ignoreWhitespaces;
            _bIgnoreComments = ignoreComments;
        }

		#region #IDiffComparer

        ///<summary>
        /// Initializes the NWLItemsComparer with the supported DiffComparerParams flags.
        ///</summary>
		public void Initialize(DiffComparerParams diffComparerParams)
		{
			// Only the IgnoreDependencies bit is read, so other flags have no effect here and
			// passing 0 keeps dependencies significant.
			_bIgnoreDependencies = (diffComparerParams & DiffComparerParams.IgnoreDependencies) > 0;
		}

		/// <summary>
		/// With bIgnoreWhitespace set, only leading and trailing whitespace is forgiven: "a " and
		/// "a" compare equal then, but "a b" and "a  b" never do, because their trimmed forms still
		/// differ.
		/// </summary>
		bool TextsEqual(string stLeft, string stRight, bool bIgnoreWhitespace)
		{
            // One side null or empty against text is unequal even when that text is only spaces,
            // since IsNullOrEmpty does not trim: " " against "" fails with any option.
            if ((string.IsNullOrEmpty(stLeft) && !string.IsNullOrEmpty(stRight)) || (!string.IsNullOrEmpty(stLeft) && string.IsNullOrEmpty(stRight)))
            {
                return false;
            }
			// Both null or empty counts as equal, e.g. null against "".
			if (string.IsNullOrEmpty(stLeft) && string.IsNullOrEmpty(stRight))
			{
				return true;
			}
			if ((stLeft == null && stRight != null) || (stLeft != null && stRight == null))
			{
				return false;
			}
			// The trimmed texts must match in every mode.
			if (stLeft.Trim() != stRight.Trim())
			{
				return false;
			}
			// The raw strings can now differ only in outer whitespace, which counts unless
			// bIgnoreWhitespace is set.
			if (stLeft != stRight && bIgnoreWhitespace == false)
			{
				return false;
			}
			return true;
		}

        ///<summary>
        /// Compares to INWLItems using their properties, child INWLItem and subtrees as well.<para/>
        /// Example: The IBoxTreeOperand instance will be compared by looking at the IOperand property in the IBoxTreeOperand object and then calling the Equals override accepting an object parameter of the both passed IOperands.
        ///<para/>
        /// The object will then be compared against for its run-type, that means that e.g. two IBoxTreeOperands will be compared by its IOperands (in the IBoxTreeOperand object) and its IFlags
        /// using the Object version of these interfaces.
        ///</summary>
        public bool Equals(INWLItem leftItem, INWLItem rightItem)
        {
            // Uses the whitespace and comment flags chosen at construction and always passes true
            // for bIgnoreProperties.
            return this.Equals(leftItem, rightItem, _bIgnoreWhitespaces, _bIgnoreComments, true);
        }

		#endregion

        ///<summary>
        /// The same as the other Equals method with two parameters but there you can overwrite the values for bIgnoreWhitespaces and bIgnoreComments flags passed
        /// to the constructor.
        ///</summary>
        public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // Arguments that are not INWLItem make the cast throw, and a null on either side
            // throws the Exception below instead of comparing unequal.
            INWLItem leftNWLItem = (INWLItem)leftItem;
            INWLItem rightNWLItem = (INWLItem)rightItem;
            if (leftNWLItem == null || rightNWLItem == null)
            {
                throw new Exception("not NWLItems");
            }

            // Exact runtime types must match, so two different classes implementing the same
            // interfaces are never equal.
            if (leftItem.GetType() != rightItem.GetType())
            {
                return false;
            }

            // Branches are tested in order, so an item implementing several of these interfaces is
            // compared only by the first one that matches; a type matching none of them is equal
            // once its runtime type has matched.
            if (leftItem is IOperand)
            {
                IOperand iLeftOp = (IOperand)leftItem;
                IOperand iRightOp = (IOperand)rightItem;

                // The expression text always counts, the comment counts only when comments are not
                // ignored, and the flags must be equal in every mode.
                if (!TextsEqual(iLeftOp.OperandExpr, iRightOp.OperandExpr, bIgnoreWhitespace))
                {
                    return false;
                }
                if (!TextsEqual(iLeftOp.Comment, iRightOp.Comment, bIgnoreWhitespace) && !bIgnoreComments)
                {
                    return false;
                }
                if (!iLeftOp.Flags.Equals(iRightOp.Flags))
                {
                    return false;
                }
            }
            else if (leftItem is INetwork)
            {
                INetwork iLeftNw = (INetwork)leftItem;
                INetwork iRightNw = (INetwork)rightItem;

                // Equal item counts let the tree loop below index both networks with the same
                // position.
                if (iLeftNw.NetworkItemCount != iRightNw.NetworkItemCount)
                {
                    return false;
                }

                if (iLeftNw.OutCommented != iRightNw.OutCommented)
                {
                    return false;
                }

                // The label is compared with whitespace significant whatever the caller's option,
                // so "L1 " and "L1" differ.
                if (!TextsEqual(iLeftNw.Label, iRightNw.Label, false))
                {
                    return false;
                }
                // Network comment and title are both governed by the comment option, not by a
                // separate flag.
                if (!TextsEqual(iLeftNw.Comment, iRightNw.Comment, bIgnoreWhitespace) && !bIgnoreComments)
                {
                    return false;
                }
                if (!TextsEqual(iLeftNw.Title, iRightNw.Title, bIgnoreWhitespace) && !bIgnoreComments)
                {
                    return false;
                }
                // The active flag and the line count are compared always; then either the IL lines
                // or the graphical trees are compared, depending on whether IL is active, never
                // both.
                INetworkWithIL iLeftILNw = (INetworkWithIL)leftItem;
                INetworkWithIL iRightILNw = (INetworkWithIL)rightItem;
                if ((iLeftILNw != null) && (iRightILNw == null) || (iLeftILNw == null) && (iRightILNw != null))
                {
                    return false;
                }
                if ((iLeftILNw != null) && (iRightILNw != null))
                {
                    if (iLeftILNw.ILActive != iRightILNw.ILActive)
                    {
                        return false;
                    }
                    if (iLeftILNw.ILLineCount != iRightILNw.ILLineCount)
                    {
                        return false;
                    }
                    if (iLeftILNw.ILActive)
                    {
                        for (int i = 0; i < iLeftILNw.ILLineCount; i++)
                        {
                            IILStatement iLeftIL = iLeftILNw.GetILLine(i);
                            IILStatement iRightIL = iRightILNw.GetILLine(i);
                            if (!this.Equals(iLeftIL, iRightIL, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < iLeftILNw.NetworkItemCount; i++)
                        {
                            INWLItem iLeftNWLItem = iLeftILNw.GetTree(i);
                            INWLItem iRightNWLItem = iRightILNw.GetTree(i);
                            // An empty tree slot holds a split point, which is compared in its
                            // place.
                            if (iLeftNWLItem == null)
                            {
                                iLeftNWLItem = iLeftILNw.GetSplitPoint(i);
                            }
                            if (iRightNWLItem == null)
                            {
                                iRightNWLItem = iRightILNw.GetSplitPoint(i);
                            }
                            if (!this.Equals(iLeftNWLItem, iRightNWLItem, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            else if (leftItem is IILStatement)
            {
                IILStatement iLeftIL = (IILStatement)leftItem;
                IILStatement iRightIL = (IILStatement)rightItem;
                // Operator, postfix and prefix follow the whitespace option; the operand is still
                // compared, but a mismatch is accepted when dependencies are ignored.
                if (!TextsEqual(iLeftIL.Operator, iRightIL.Operator, bIgnoreWhitespace))
                {
                    return false;
                }
                if (!TextsEqual(iLeftIL.PostFix, iRightIL.PostFix, bIgnoreWhitespace))
                {
                    return false;
                }
                if (!TextsEqual(iLeftIL.PreFix, iRightIL.PreFix, bIgnoreWhitespace))
                {
                    return false;
                }
                if (!this.Equals(iLeftIL.Operand, iRightIL.Operand, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties) && !_bIgnoreDependencies)
                {
                    return false;
                }
            }
            else if (leftItem is IBoxTree)
            {
                IBoxTree iLeftBT = (IBoxTree)leftItem;
                IBoxTree iRightBT = (IBoxTree)rightItem;
                if (iLeftBT is IBoxTreeOperand)
                {
                    IBoxTreeOperand iLeftOpBT = (IBoxTreeOperand)leftItem;
                    IBoxTreeOperand iRightOpBT = (IBoxTreeOperand)rightItem;
                    // An operand tree compares its operand recursively and then its flags.
                    if (!this.Equals(iLeftOpBT.Operand, iRightOpBT.Operand, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    {
                        return false;
                    }
                    if (!iLeftOpBT.Flags.Equals(iRightOpBT.Flags))
                    {
                        return false;
                    }
                }
                else if (iLeftBT is IBoxTreeBox)
                {
                    IBoxTreeBox iLeftBox = (IBoxTreeBox)leftItem;
                    IBoxTreeBox iRightBox = (IBoxTreeBox)rightItem;
                    // The box type text follows the whitespace option, a differing instance is
                    // accepted when dependencies are ignored, and the flags must always match.
                    if (!TextsEqual(iLeftBox.BoxType, iRightBox.BoxType, bIgnoreWhitespace))
                    {
                        return false;
                    }
                    if (!this.Equals(iLeftBox.Instance, iRightBox.Instance, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties) && !_bIgnoreDependencies)
                    {
                        return false;
                    }
                    if (!iLeftBox.Flags.Equals(iRightBox.Flags))
                    {
                        return false;
                    }
                    // ST snippets are compared only when both boxes are IBoxTreeBox7 with a
                    // non-null snippet; if either side lacks one, this check is skipped.
                    if (iLeftBox is IBoxTreeBox7 && (iLeftBox as IBoxTreeBox7).STSnippet != null && iRightBox is IBoxTreeBox7 && (iRightBox as IBoxTreeBox7).STSnippet != null)
                    {
                        if (!this.Equals((iLeftBox as IBoxTreeBox7).STSnippet, (iRightBox as IBoxTreeBox7).STSnippet, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                        {
                            return false;
                        }
                    }
                    // Input parameter names are compared up to the longer list, with the shorter
                    // one padded by empty strings: ["IN1", ""] matches ["IN1"], but ["IN1", "IN2"]
                    // does not.
                    for (int i = 0; i < Math.Max(iLeftBox.InputParams.Names.Length, iRightBox.InputParams.Names.Length); i++)
                    {
                        string param1 = i < iLeftBox.InputParams.Names.Length ? iLeftBox.InputParams.Names[i] : string.Empty;
                        string param2 = i < iRightBox.InputParams.Names.Length ? iRightBox.InputParams.Names[i] : string.Empty;
                        if (!TextsEqual(param1, param2, bIgnoreWhitespace))
                        {
                            return false;
                        }
                    }
                    // A different count of output parameter names is accepted only when
                    // Common.OperatorLikeCall holds for both boxes and one side has exactly one
                    // blank name while the other has none, e.g. [" "] against []; with equal
                    // counts every name pair is compared as text.
                    if (iLeftBox.OutputParams.Names.Length != iRightBox.OutputParams.Names.Length)
                    {
                        if (Common.OperatorLikeCall(iLeftBox) &&
                            Common.OperatorLikeCall(iRightBox))
                        {
                            if (iLeftBox.OutputParams.Names.Length == 1 &&
                                iRightBox.OutputParams.Names.Length == 0)
                            {
                                if (!string.IsNullOrWhiteSpace(iLeftBox.OutputParams.Names[0]))
                                {
                                    return false;
                                }
                            }
                            else if (iLeftBox.OutputParams.Names.Length == 0 &&
                                     iRightBox.OutputParams.Names.Length == 1)
                            {
                                if (!string.IsNullOrWhiteSpace(iRightBox.OutputParams.Names[0]))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < iLeftBox.OutputParams.Names.Length; i++)
                        {   
                            if (!TextsEqual(iLeftBox.OutputParams.Names[i], iRightBox.OutputParams.Names[i], bIgnoreWhitespace))
                            {
                                return false;
                            }
                        }
                    }

                    // Output operands and input subtrees are compared only while dependencies
                    // count.
                    if (!_bIgnoreDependencies)
                    {
                        // Output lists of different length follow the same operator-like rule as
                        // the names, except that the single extra entry must be null rather than
                        // blank.
                        if (iLeftBox.Outputs.List.Length != iRightBox.Outputs.List.Length)
                        {
                            if (Common.OperatorLikeCall(iLeftBox) &&
                                Common.OperatorLikeCall(iRightBox))
                            {
                                if (iLeftBox.Outputs.List.Length == 1 &&
                                    iRightBox.Outputs.List.Length == 0)
                                {
                                    if (iLeftBox.Outputs.List[0] != null)
                                    {
                                        return false;
                                    }
                                }
                                else if (iLeftBox.Outputs.List.Length == 0 &&
                                         iRightBox.Outputs.List.Length == 1)
                                {
                                    if (iRightBox.Outputs.List[0] != null)
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else if (Common.OperatorLikeCall(iLeftBox) &&
                                 Common.OperatorLikeCall(iRightBox) &&
                                 iLeftBox.Outputs.List.Length == 1 &&
                                 iRightBox.Outputs.List.Length == 1)
                        {
                            IOperand left = iLeftBox.Outputs.List[0];
                            IOperand right = iRightBox.Outputs.List[0];
                            // Stays false when one side is null and the other has a non-empty
                            // expression.
                            bool bSame = false;
                            if (left == null && right == null)
                            {
                                bSame = true;
                            }
                            else if (right == null && left != null && string.IsNullOrEmpty(left.OperandExpr.Trim()))
                            {
                                bSame = true;
                            }
                            else if (left == null && right != null && string.IsNullOrEmpty(right.OperandExpr.Trim()))
                            {
                                bSame = true;
                            }
                            else if (left != null && right != null)
                            {
                                bSame = this.Equals(left, right, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
                            }
                            if (!bSame)
                            {
                                return false;
                            }

                        }
                        else
                        {
                            // Lengths are equal here; each slot must be null on both sides or hold
                            // equal operands.
                            for (int i = 0; i < iLeftBox.Outputs.List.Length; i++)
                            {
                                IOperand left = iLeftBox.Outputs.List[i];
                                IOperand right = iRightBox.Outputs.List[i];
                                if (((left == null) && (right != null)) || ((left != null) && (right == null)))
                                {
                                    return false;
                                }
                                if ((left != null) && (right != null) && !this.Equals(left, right, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                                {
                                    return false;
                                }
                            }
                        }
                        // Input subtrees must match in count and pairwise.
                        if (iLeftBox.InputItemList.Length != iRightBox.InputItemList.Length)
                        {
                            return false;
                        }
                        for (int i = 0; i < iLeftBox.InputItemList.Length; i++)
                        {
                            IBoxTree left = iLeftBox.InputItemList[i];
                            IBoxTree right = iRightBox.InputItemList[i];
                            if (!this.Equals(left, right, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                            {
                                return false;
                            }
                            // The IFlags2 entry of the IBoxTreeBox6 view at the same index must
                            // also be equal.
                            IFlags2 leftFlags = (iLeftBox as IBoxTreeBox6).InputFlags[i];
                            IFlags2 rightFlags = (iRightBox as IBoxTreeBox6).InputFlags[i];
                            if (!leftFlags.Equals(rightFlags))
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // With dependencies ignored, subtrees are skipped and only input flags are
                        // compared over the shorter input list, e.g. 3 inputs against 2 check
                        // positions 0 and 1.
                        for (int i = 0; i < Math.Min(iLeftBox.InputItemList.Length, iRightBox.InputItemList.Length); i++)
                        {
                            IFlags2 leftFlags = (iLeftBox as IBoxTreeBox6).InputFlags[i];
                            IFlags2 rightFlags = (iRightBox as IBoxTreeBox6).InputFlags[i];
                            if (!leftFlags.Equals(rightFlags))
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (iLeftBT is IBoxTreeAssign)
                {
                    IBoxTreeAssign iLeftAss = (IBoxTreeAssign)leftItem;
                    IBoxTreeAssign iRightAss = (IBoxTreeAssign)rightItem;
                    // An assignment compares flags, then output operands pairwise in order, then
                    // the right-hand tree, whatever the dependency option.
                    if (!iLeftAss.Flags.Equals(iRightAss.Flags))
                    {
                        return false;
                    }
                    if (iLeftAss.Outputs.List.Length != iRightAss.Outputs.List.Length)
                    {
                        return false;
                    }
                    for (int i = 0; i < iLeftAss.Outputs.List.Length; i++)
                    {
                        IOperand left = iLeftAss.Outputs.List[i];
                        IOperand right = iRightAss.Outputs.List[i];
                        if (!this.Equals(left, right, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                        {
                            return false;
                        }
                    }
                    IBoxTree leftRvalue = iLeftAss.RValue;
                    IBoxTree rightRvalue = iRightAss.RValue;
                    if (!this.Equals(leftRvalue, rightRvalue, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    {
                        return false;
                    }
                }
                else if (iLeftBT is IBoxTreeDemux)
                {
                    IBoxTreeDemux iLeftDemux = (IBoxTreeDemux)leftItem;
                    IBoxTreeDemux iRightDemux = (IBoxTreeDemux)rightItem;
                    // A demux compares its flags and then returns the result for its input
                    // directly; two missing inputs count as equal.
                    if (!iLeftDemux.Flags.Equals(iRightDemux.Flags))
                    {
                        return false;
                    }
                    if (iLeftDemux.Input == null && iRightDemux.Input != null ||
                        iLeftDemux.Input != null && iRightDemux.Input == null)
                    {
                        return false;
                    }
                    if (iLeftDemux.Input != null && iRightDemux.Input != null)
                    {
                        return this.Equals(iLeftDemux.Input, iRightDemux.Input, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
                    }
                }
                else if (iLeftBT is IBoxTreeParallel)
                {
                    IBoxTreeParallel iLeftP = (IBoxTreeParallel)leftItem;
                    IBoxTreeParallel iRightP = (IBoxTreeParallel)rightItem;
                    // A parallel branch needs matching input presence and equal inputs, the same
                    // Mode, and pairwise equal trees in order.
                    if (iLeftP.Input == null && iRightP.Input != null ||
                        iLeftP.Input != null && iRightP.Input == null)
                    {
                        return false;
                    }
                    if (iLeftP.Input != null && iRightP.Input != null)
                    {
                        if (!this.Equals(iLeftP.Input, iRightP.Input, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                        {
                            return false;
                        }
                    }
                    if (iLeftP.Mode != iRightP.Mode)
                    {
                        return false;
                    }
                    if (iLeftP.Trees.Length != iRightP.Trees.Length)
                    {
                        return false;
                    }
                    for (int i = 0; i < iLeftP.Trees.Length; i++)
                    {
                        IBoxTree left = iLeftP.Trees[i];
                        IBoxTree right = iRightP.Trees[i];
                        if (!this.Equals(left, right, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                        {
                            return false;
                        }
                    }
                }
                else if (iLeftBT is IBoxTreeTerminator)
                {
                    IBoxTreeTerminator iLeftT = (IBoxTreeTerminator)leftItem;
                    IBoxTreeTerminator iRightT = (IBoxTreeTerminator)rightItem;
                    // A terminator is compared by its input alone, and two missing inputs count as
                    // equal.
                    if (iLeftT.Input == null && iRightT.Input != null ||
                        iLeftT.Input != null && iRightT.Input == null)
                    {
                        return false;
                    }
                    if (iLeftT.Input != null && iRightT.Input != null)
                    {
                        if (!this.Equals(iLeftT.Input, iRightT.Input, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Any other box tree kind throws instead of returning a result.
                    throw new Exception("Unknown NWLItem");
                }
            }
            else if (leftItem is ISTSnippet)
            {
                ISTSnippet iLeftST = (ISTSnippet)leftItem;
                ISTSnippet iRightST = (ISTSnippet)rightItem;
                // The full document texts are compared under the whitespace option; the comment
                // option is not applied here.
                if (!TextsEqual(iLeftST.Snippet.TextDocument.Text, iRightST.Snippet.TextDocument.Text, bIgnoreWhitespace))
                {
                    return false;
                }
            }
            // Reached only when every check of the selected branch has passed.
            return true;
        }

        /// <summary>
        /// Not available, because INWLItem is too complicated with respect to children objects or subtrees.
        /// </summary>
        public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            //Not available, because INWLItem is too complicated with respect to children objects or subtrees
            return 0;
        }
	}
}
