/*
 * Ranks sets of visualization library information so that sets with newer library versions sort
 * later. The comparer first returns on null arguments. It then compares the element libraries of
 * each main customer in the configured order, then the placeholder-replacement libraries, then
 * whether either side holds any main-customer library, then all libraries, and finally the library
 * count. Version comparisons only pair libraries with the same title and company. The main
 * customers are read from the OEM customization on each comparison, with "System" as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	internal static class LibrariesComparison
	{
		private class LibrariesInfoComparer : IComparer<LibrariesInformation>
		{
			#region IComparer<LibrariesInformation> Members

			public int Compare(LibrariesInformation x, LibrariesInformation y)
			{
				// A null set sorts before a non-null one, and two nulls are equal.
				if (x == null && y != null)
				{
					return -1;
				}
				if (x != null && y == null)
				{
					return 1;
				}
				if (x == null && y == null)
				{
					return 0;
				}
				Debug.Assert((x != null) && (y != null));

				//which one contain libraries of the main customers ?
				//let them depend a customer
				bool bContainsLibrariesX = false;
				bool bContainsLibrariesY = false;


				foreach (string stMainCustomer in MainCustomersForSorting)
				{
					FindLibraryByConstraint finder = new FindLibraryByConstraint(stMainCustomer,
																				 VisuLibraryUsage.ElementLibrary);
					IVisualizationLibrary[] libsX = FindLibrariesByConstraint(x, new Predicate<IVisualizationLibrary>(finder.CustomerMatches));
					IVisualizationLibrary[] libsY = FindLibrariesByConstraint(y, new Predicate<IVisualizationLibrary>(finder.CustomerMatches));

					// The flags latch once true, so they record whether any main customer matched
					// on each side; they are consulted only after the placeholder comparison.
					if (!bContainsLibrariesX)
					{
						bContainsLibrariesX = (libsX.Length > 0);
					}
					if (!bContainsLibrariesY)
					{
						bContainsLibrariesY = (libsY.Length > 0);
					}

					//rising
					int iResultSystem = CompareLibraryArrays(libsX, libsY);

					if (iResultSystem != 0)
					{
						return iResultSystem;
					}
				}

				// This constraint has no comparison string, so only UsageMatches may be used with
				// it; CustomerMatches would trip its assertion.
				FindLibraryByConstraint constraint = new FindLibraryByConstraint(VisuLibraryUsage.PlaceholderReplacementLibrary);
				IVisualizationLibrary[] libsXPlaceholderReplacement = FindLibrariesByConstraint(x, new Predicate<IVisualizationLibrary>(constraint.UsageMatches));
				IVisualizationLibrary[] libsYPlaceholderReplacement = FindLibrariesByConstraint(y, new Predicate<IVisualizationLibrary>(constraint.UsageMatches));
				int iResultPlaceholder = CompareLibraryArrays(libsXPlaceholderReplacement, libsYPlaceholderReplacement);

				if (iResultPlaceholder != 0)
				{
					return iResultPlaceholder;
				}

                // the one, which contains a library is the more important
				if (bContainsLibrariesX && !bContainsLibrariesY)
				{
					return 1;
				}
				else if (!bContainsLibrariesX && bContainsLibrariesY)
				{
					return -1;
				}

				// Libraries builds a new array on each call, so the in-place sort inside
				// CompareLibraryArrays leaves the stored list order untouched.
				int iResultAll = CompareLibraryArrays(x.Libraries, y.Libraries);

				if (iResultAll != 0)
				{
					return iResultAll;
				}

				// This is the last tie-break: 5 entries against 3 gives 2, so the larger set sorts
				// later.
				return x._Libraries.Count - y._Libraries.Count; //use not sorted array because of count
			}
			#endregion

			/// <summary>
			/// Split at ';' so that, for example, "System;Other" checks System libraries before
			/// Other. If the value is missing, or the engine instance is not found, the single
			/// entry "System" is used.
			/// </summary>
			private static string[] MainCustomersForSorting
			{
				get
				{
					string[] arDefault = null;
					//optional: use defined customers for comparison
					try
					{
						string stCustomers = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue(
							"VisualElemRepository",
							"MainCustomersForProfileSorting");
						if (stCustomers != null)
						{
							arDefault = stCustomers.Split(';');
						}
					}
					catch (SystemInstanceNotFound)
					{
					}
					if (arDefault != null)
					{
						return arDefault;
					}

					return (new string[] { "System" });
				}
			}


		    /// <summary>
		    /// Carries the comparison values for the predicate methods handed to
		    /// FindLibrariesByConstraint and Array.Find. All constructors chain to the first one;
		    /// usage None makes UsageMatches accept every library.
		    /// </summary>
		    private class FindLibraryByConstraint
		    {
		        readonly string _stComparison;
		        string _stComparison2;
		        VisuLibraryUsage _usageType;

		        public FindLibraryByConstraint(string stComparison, VisuLibraryUsage usage)
		        {
		            this._stComparison = stComparison;
		            this._usageType = usage;
		        }

		        public FindLibraryByConstraint(string stComparison)
		            : this(stComparison, VisuLibraryUsage.None)
		        {
		        }

		        public FindLibraryByConstraint(string stComparison, string stComparison2)
		            : this(stComparison, VisuLibraryUsage.None)
		        {
		            this._stComparison2 = stComparison2;
		        }

		        public FindLibraryByConstraint(VisuLibraryUsage usage)
		            : this(null, usage)
		        {
		        }

		        public bool CustomerMatches(IVisualizationLibrary lib)
		        {
		            Debug.Assert(lib != null);
		            Debug.Assert(_stComparison != null);
		            return lib.Company.Equals(_stComparison, StringComparison.OrdinalIgnoreCase);
		        }

		        public bool TitleMatches(IVisualizationLibrary lib)
		        {
		            Debug.Assert(lib != null);
		            Debug.Assert(_stComparison != null);
		            return lib.Title.Equals(_stComparison, StringComparison.OrdinalIgnoreCase);
		        }

		        public bool TitleAndCustomerMatches(IVisualizationLibrary lib)
		        {
		            Debug.Assert(lib != null);
		            Debug.Assert(_stComparison != null);
		            Debug.Assert(_stComparison2 != null);
		            return lib.Title.Equals(_stComparison, StringComparison.OrdinalIgnoreCase) &&
		                   lib.Company.Equals(_stComparison2, StringComparison.OrdinalIgnoreCase);
		        }

		        public bool UsageMatches(IVisualizationLibrary lib)
		        {
		            Debug.Assert(lib != null);
		            return this.AllowedByUsage(lib);
		        }

		        /// <summary>
		        /// Only SingleLibraryInformation entries carry a usage, so with a specific usage
		        /// any other implementation is rejected.
		        /// </summary>
		        private bool AllowedByUsage(IVisualizationLibrary lib)
		        {
                    if (_usageType == VisuLibraryUsage.None)
                    {
                        return true;
                    }
                    SingleLibraryInformation sli = lib as SingleLibraryInformation;
                    if (sli == null)
                    {
                        return false;
                    }
                    return sli.UsageType == _usageType;
		        }
		    }

		    /// <summary>
		    /// Walks the stored list in order and returns a new array, so callers may sort the
		    /// result freely.
		    /// </summary>
		    private static IVisualizationLibrary[] FindLibrariesByConstraint(LibrariesInformation libs, Predicate<IVisualizationLibrary> constraint)
			{
				Debug.Assert(constraint != null);
				Debug.Assert(libs != null);
				List<IVisualizationLibrary> libsRet = new List<IVisualizationLibrary>();

				foreach (IVisualizationLibrary lib in libs._Libraries)
				{
					if (constraint(lib))
					{
						libsRet.Add(lib);
					}
				}

				return libsRet.ToArray();
			}

			/// <summary>
			/// Orders by title first, then by company, both case-insensitive ordinal; for example
			/// "a" from Z sorts before "B" from A.
			/// </summary>
			private static int SortLibrariesByTitleAndCustomer(IVisualizationLibrary lib1, IVisualizationLibrary lib2)
			{
				Debug.Assert(lib1 != null);
				Debug.Assert(lib2 != null);

				int iTitle = String.Compare(lib1.Title, lib2.Title, StringComparison.OrdinalIgnoreCase);
				if (iTitle != 0)
				{
					return iTitle;
				}
				return String.Compare(lib1.Company, lib2.Company, StringComparison.OrdinalIgnoreCase);
			}

			/// <summary>
			/// Sorts both arrays in place, then visits libs1 in title/company order and looks up
			/// the same title and company in libs2. The first version difference decides; unmatched
			/// libraries contribute nothing, and two empty arrays give 0. Example: libs1 {A 1.0, B
			/// 2.0} and libs2 {B 2.1}: A has no partner, and B 2.0 against 2.1 gives a negative
			/// result.
			/// </summary>
			private static int CompareLibraryArrays(IVisualizationLibrary[] libs1, IVisualizationLibrary[] libs2)
			{
				Debug.Assert(libs1 != null);
				Debug.Assert(libs2 != null);

				Array.Sort<IVisualizationLibrary>(libs1, SortLibrariesByTitleAndCustomer);
				Array.Sort<IVisualizationLibrary>(libs2, SortLibrariesByTitleAndCustomer);

				for (int i = 0; i < libs1.Length; ++i)
				{
				    FindLibraryByConstraint finder = new FindLibraryByConstraint(libs1[i].Title, libs1[i].Company);
				    IVisualizationLibrary libOther = Array.Find(libs2,
					                                            new Predicate<IVisualizationLibrary>(finder.TitleAndCustomerMatches));
					if (libOther != null)
					{
						int iComp = libs1[i].Version.CompareTo(libOther.Version);
						if (iComp != 0)
						{
							return iComp;
						}
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// A new comparer is built on each access; it holds no state of its own.
		/// </summary>
		public static IComparer<LibrariesInformation> DefaultComparer
		{
			get
			{
				return (new LibrariesInfoComparer());
			}
		}
	}
}
