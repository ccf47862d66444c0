/*
 * Holds an ordered list of single library entries for a profile and persists it as an array
 * through a private serialized property. It offers copy-out access for callers, live access for
 * LibrariesComparison, removal by all four identifying fields, and an order-insensitive equality
 * test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	[TypeGuid("{3BFD5459-B07F-4d6e-AE1A-A83356A55142}")]
	[StorageVersion("3.3.0.0")]
	public class LibrariesInformation : GenericObject2
	{
		private List<SingleLibraryInformation> _libraries = new List<SingleLibraryInformation>();

		/// <summary>
		/// The getter copies the list into an array. The setter appends to the existing list
		/// instead of replacing it.
		/// </summary>
		[DefaultSerializationAttribute("Libraries")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.UseFirstMethodFound)]
		private SingleLibraryInformation[] LibrariesForSave
		{
			get
			{
				return (_libraries.ToArray());
			}
			set
			{
				_libraries.AddRange(value);
			}
		}


		public LibrariesInformation()
		{
		}


		public LibrariesInformation(SingleLibraryInformation[] libraries)
		{
			if (libraries == null)
			{
				throw new ArgumentNullException("libraries");
			}
			_libraries.AddRange(libraries);
		}

		/// <summary>
		/// Returns the live list rather than a copy; the comparison code iterates it and counts it
		/// directly.
		/// </summary>
		internal ICollection<SingleLibraryInformation> _Libraries
		{
			get
			{
				return _libraries;
			}
		}

		public IVisualizationLibrary[] Libraries
		{
			get
			{
				IVisualizationLibrary[] libs = new IVisualizationLibrary[this._libraries.Count];
				for (int i = 0; i < _libraries.Count; ++i)
				{
					libs[i] = _libraries[i];
				}
				return libs;
			}
		}

		public void Add(SingleLibraryInformation lib)
		{
			if (lib == null)
			{
				throw new ArgumentNullException("lib");
			}

			_libraries.Add(lib);
		}

		/// <summary>
		/// Removes every entry matching all four fields. Title and company compare
		/// case-insensitively, while version and usage must be exactly equal.
		/// </summary>
		public void Remove(string stTitle, string stCompany, Version version, VisuLibraryUsage usage)
		{
			_libraries.RemoveAll(
				delegate(SingleLibraryInformation lib)
				{
					return lib.Company.Equals(stCompany, StringComparison.OrdinalIgnoreCase) &&
							lib.Title.Equals(stTitle, StringComparison.OrdinalIgnoreCase) &&
							lib.Version.Equals(version) &&
							lib.UsageType == usage;
				}
			);
		}

		/// <summary>
		/// Compares as sets using SingleLibraryInformation.Equals and GetHashCode, which are
		/// case-sensitive, unlike Remove. Duplicates collapse and order is ignored, so {A, A, B}
		/// equals {B, A}.
		/// </summary>
		public bool IsEqual(LibrariesInformation libsOther)
		{
			Hashtable ht = new Hashtable();
			foreach (SingleLibraryInformation lib in this._Libraries)
			{
				ht[lib] = null;
			}

			Hashtable htOther = new Hashtable();
			foreach (SingleLibraryInformation libOther in libsOther._Libraries)
			{
				htOther[libOther] = null;
			}

			if (ht.Count != htOther.Count)
			{
				return false;
			}
			foreach (SingleLibraryInformation lib in ht.Keys)
			{
				if (!htOther.ContainsKey(lib))
				{
					return false;
				}
			}

			return true;
		}
	}
}
