using System;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView {

	/// <summary>
	/// Comparer class, if sorting is done by fixed criteria (POU, line number , declaration/usage, variable, sequence number)
	/// </summary>
	internal class CrossRefComparer : IComparer {
		
		/// <summary>
		/// Häkchen, ob Wildcards berücksichtigt werden sollen
		/// </summary> 
		public static bool s_bWithWildcards = false;
		/// <summary>
		/// The per-instance flag is used by Compare; the static flag is used only by the
		/// two-argument sCompare.
		/// </summary>
		private bool _bWithWildcards = false;

		/// <summary>
		/// Constructor
		/// </summary>
		public CrossRefComparer(bool bWithWildcards) {
			_bWithWildcards = bWithWildcards;
		}
			
		#region IComparer implementation
			
		/// <summary>
		/// Comparison method
		/// </summary>
		public int Compare(Object o1, Object o2) {
			return sCompare(o1, o2, _bWithWildcards);
		}

		#endregion			
		
		/// <summary>
		/// Static comparison method
		/// </summary>
		public static int sCompare(Object o1, Object o2) {
			return sCompare(o1, o2, s_bWithWildcards);
		}
		

		/// <summary>
		/// Static comparison method
		/// </summary>
		public static int sCompare(Object o1, Object o2, bool bWithWildcards) {
			// Both arguments must be CrossRefNode instances; the casts throw on anything else.
			if(o1 == o2) {
				return 0;
			}

			CrossRefNode cn1 = (CrossRefNode)o1;
			CrossRefNode cn2 = (CrossRefNode)o2;

			int iResult = 0;

			if(bWithWildcards) { // with wildcards
				// With wildcards, several variables may match, so results are grouped by variable
				// (column 1) first and by POU (column 0) second.
				iResult = cn1.GetStringValue(1, true).CompareTo(cn2.GetStringValue(1, true));
				if(iResult == 0) {
					iResult = cn1.GetStringValue(0, true).CompareTo(cn2.GetStringValue(0, true));
				}
			}
			else { // without wildcards
				iResult = cn1.GetStringValue(0, true).CompareTo(cn2.GetStringValue(0, true));
			}

			// in case of identical results, compare sequence numbers
			if(iResult == 0) {
				// if nodes are descendants, the results should be sorted like the scope list 
				if(cn1.AccessInfo.Access == AccessFlag.Input && cn2.AccessInfo.Access != AccessFlag.Input) {
					// On equal keys, input accesses come first, then nodes are ordered by
					// ascending sequence number.
					return -1;
				}
				if(cn2.AccessInfo.Access == AccessFlag.Input && cn1.AccessInfo.Access != AccessFlag.Input) {
					return 1;
				}
				// compare sequence numbers
				if(cn1.SequenceNumber < cn2.SequenceNumber) {
					return -1;
				}

				if(cn1.SequenceNumber > cn2.SequenceNumber) {
					return 1;
				}

				return 0;
			}

			return iResult;
		}
	}

	/// <summary>
	/// Comparer class for cross reference node sorting, if sorting is done by column
	/// </summary>
	internal class CrossRefColumnComparer : IComparer {
		// index of column by which to sort
		private int _iColumn = -1;

		//  size of sorting criterium (true => ascending, false => descending)
		private bool _bAscending = true;

		/// <summary>
		/// Constructor
		/// </summary>
		public CrossRefColumnComparer(int iColumnIndex, bool bAscending) {
			_iColumn = iColumnIndex;
			_bAscending = bAscending;
		}
			
		#region -IComparer- implementation
			
		/// <summary>
		/// Comparison method
		/// </summary>
		public int Compare(Object o1, Object o2) {

			if(o1 == o2) {
				return 0;
			}

			CrossRefNode cn1 = (CrossRefNode)o1;
			CrossRefNode cn2 = (CrossRefNode)o2;

			// Column indices match the column order added in the CrossRefModel constructor.
			switch(_iColumn) {
				// POUs
				case 0: {
						int iX = cn1.GetStringValue(0, true).CompareTo(cn2.GetStringValue(0, true));
						// Ties in POU or Variable are not inverted for descending order: inputs
						// come first, then location compared without case.
						if(iX == 0) {
							// if nodes are descended, the results should be sorted like the scope list 
							if(cn1.AccessInfo.Access == AccessFlag.Input && cn2.AccessInfo.Access != AccessFlag.Input) {
								return -1;
							}
							if(cn2.AccessInfo.Access == AccessFlag.Input && cn1.AccessInfo.Access != AccessFlag.Input) {
								return 1;
							}
							// node is found more than once in a POU => sort by POU
							return cn1.Location.ToUpperInvariant().CompareTo(cn2.Location.ToUpperInvariant());
						}
						// invert sorting
						if(!_bAscending && iX < 0) {
							// Descending order is made by swapping the sign of a non-zero result.
							iX = 1;
						}
						else if(!_bAscending && iX > 0) {
							iX = -1;
						}
						return iX;
					}
				// Nodes
				case 1: {
						int iX = cn1.GetStringValue(1, true).CompareTo(cn2.GetStringValue(1, true));
						if(iX == 0) {
							// if nodes are descendants, the results should be sorted like the scope list 
							if(cn1.AccessInfo.Access == AccessFlag.Input && cn2.AccessInfo.Access != AccessFlag.Input) {
								return -1;
							}
							if(cn2.AccessInfo.Access == AccessFlag.Input && cn1.AccessInfo.Access != AccessFlag.Input) {
								return 1;
							}
							// node is found more than once in a POU => sort by POU
							return cn1.Location.ToUpperInvariant().CompareTo(cn2.Location.ToUpperInvariant());
						}
						// invert sorting
						if(!_bAscending && iX < 0) {
							iX = 1;
						}
						else if(!_bAscending && iX > 0) {
							iX = -1;
						}
						return iX;
					}
				// Access
				case 2: {
						int iX = cn1.GetStringValue(2, true).CompareTo(cn2.GetStringValue(2, true));
						if(iX == 0) {
							return iX; // return 0
						}
						// invert sorting
						if(!_bAscending && iX < 0) {
							iX = 1;
						}
						else if(!_bAscending && iX > 0) {
							iX = -1;
						}
						return iX;
					}
				// Type
				case 3: {
						int iX = cn1.GetStringValue(3, true).CompareTo(cn2.GetStringValue(3, true));
						if(iX == 0) {
							return iX; // return 0
						}
						// invert sorting
						if(!_bAscending && iX < 0) {
							iX = 1;
						}
						else if(!_bAscending && iX > 0) {
							iX = -1;
						}
						return iX;
					}
				// Scope
				case 4: {
						int iX = cn1.GetStringValue(4, true).CompareTo(cn2.GetStringValue(4, true));
						if(iX == 0) {
							return iX; // return 0
						}
						// invert sorting
						if(!_bAscending && iX < 0) {
							iX = 1;
						}
						else if(!_bAscending && iX > 0) {
							iX = -1;
						}
						return iX;
					}
				// Address
				case 5: {
						int iX = cn1.GetStringValue(5, true).CompareTo(cn2.GetStringValue(5, true));
						if(iX == 0) {
							return iX; // return 0
						}
						// invert sorting
						if(!_bAscending && iX < 0) {
							iX = 1;
						}
						else if(!_bAscending && iX > 0) {
							iX = -1;
						}
						return iX;
					}
				// Location
				case 6: {
						int iX = 0;
						// Location is ordered by sequence number rather than by its displayed
						// text.
						if(cn1.SequenceNumber < cn2.SequenceNumber) {
							iX = -1;
						}
						else if(cn1.SequenceNumber > cn2.SequenceNumber) {
							iX = 1;
						}

						if(iX == 0) {
							return iX; // return 0
						}
						// invert sorting
						if(!_bAscending && iX < 0) {
							iX = 1;
						}
						else if(!_bAscending && iX > 0) {
							iX = -1;
						}
						return iX;
					}
				// Comment	
				case 7: {
						int iX = cn1.GetStringValue(7, true).CompareTo(cn2.GetStringValue(7, true));
						if(iX == 0) {
							return iX; // return 0
						}
						// invert sorting
						if(!_bAscending && iX < 0) {
							iX = 1;
						}
						else if(!_bAscending && iX > 0) {
							iX = -1;
						}
						return iX;
					}
			} // end switch

			// An unknown column index always returns -1, so such a comparer gives no consistent
			// order.
			return -1; // unknown column
		}
		#endregion
	}
}
