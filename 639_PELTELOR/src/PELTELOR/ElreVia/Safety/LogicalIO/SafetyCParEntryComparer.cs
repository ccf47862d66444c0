/*
 * Compares logical IO parameter entries for the project compare. Two entries count as the same
 * item when their Id matches, while the hash also folds in value, symbolic value, comment and
 * unit.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
	/// <summary>
	/// Dieser Comparer wird vom Projektvergleich für logische IOs verwendet.
	/// Er wird an den vom Safetyeditor verwendeten allgemeinen Diff-Tree-Comparer übergeben.
	/// </summary>
	public class SafetyCParEntryComparer : IDiffComparer
	{
		public SafetyCParEntryComparer()
		{
		}
		#region IDiffComparer Members

		public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			SafetyLogicalIOParamEntry sLeftParamEntry = (SafetyLogicalIOParamEntry)leftItem;
			SafetyLogicalIOParamEntry sRightParamEntry = (SafetyLogicalIOParamEntry)rightItem;
			// Both arguments must be SafetyLogicalIOParamEntry instances, or the casts throw.
			return sLeftParamEntry.Id == sRightParamEntry.Id ? true : false;
		}

		public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			SafetyLogicalIOParamEntry sParamEntry = (SafetyLogicalIOParamEntry)item;

			// Value and symbolic value are lowercased, so they affect the hash case-insensitively,
			// while comment and unit affect it case-sensitively; both lowercased strings must be
			// non-null.
			string sHashCode = sParamEntry.Id.ToString() + sParamEntry.ParameterValue.ToLowerInvariant() + sParamEntry.ParameterSymbolicValue.ToLowerInvariant() + sParamEntry.ParameterComment + sParamEntry.ParameterUnit;
			return sHashCode.GetHashCode();
		}
		#endregion
	}
}
