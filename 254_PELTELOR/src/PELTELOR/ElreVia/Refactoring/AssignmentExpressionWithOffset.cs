/*
 * Pairs an assignment expression with the character span of its two sides, where the span starts
 * at the lower of the two visitors' minimum offsets and ends at the higher of their maximum
 * offsets. Pairs sort by start offset, then end offset, then by the assignment's ordinal text, so
 * that different assignments with different text over the same span do not compare as equal.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
namespace PELTELOR.ElreVia.Refactoring
{
	internal struct AssignmentExpressionWithOffset : IComparable<AssignmentExpressionWithOffset>
	{
		internal readonly IAssignmentExpression Assignment;
		internal readonly int MinOffset;
		internal readonly int MaxOffset;
		internal int Length
		{
			get
			{
				return this.MaxOffset - this.MinOffset;
			}
		}
		internal AssignmentExpressionWithOffset(IAssignmentExpression exprement, MinMaxOffsetVisitor left, MinMaxOffsetVisitor right)
		{
			this.Assignment = exprement;
			this.MinOffset = Math.Min(left.MinOffset, right.MinOffset);
			this.MaxOffset = Math.Max(left.MaxOffset, right.MaxOffset);
		}
		public int CompareTo(AssignmentExpressionWithOffset other)
		{
			int num = this.MinOffset.CompareTo(other.MinOffset);
			if (num == 0)
			{
				num = this.MaxOffset.CompareTo(other.MaxOffset);
			}
			if (num == 0 && this.Assignment != other.Assignment)
			{
				num = StringComparer.Ordinal.Compare(this.Assignment.ToString(), other.Assignment.ToString());
			}
			return num;
		}
	}
}
