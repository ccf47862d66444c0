/*
 * Builds read-only, childless tree-table rows for the additional files that can be unpacked from
 * an archive, one per file name. Each row shows the file name and, in its second column, the
 * target folder it gets from the owning AdditionalFilesModel. Rows compare by file name ignoring
 * case, and the shared comparer lets callers sort them.
 */
using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectArchive.Properties;

namespace PELTELOR.ElreVia.ProjectArchive
{
	class AdditionalFileNode : ITreeTableNode, IComparable
	{
		private readonly AdditionalFilesModel _model;
		/// <summary>
		/// File name shown in column 0; it is also the key used to look up the target folder in the
		/// model and to sort rows.
		/// </summary>
		private readonly string _stAdditionalFile;

		internal AdditionalFileNode(AdditionalFilesModel model, string stAdditionalFile)
		{
			Debug.Assert(model != null);
			Debug.Assert(stAdditionalFile != null);

			_model = model;
			_stAdditionalFile = stAdditionalFile;
		}

		internal string AdditionalFile
		{
			get
			{
				return _stAdditionalFile;
			}
		}

		#region ITreeTableNode Elements

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Column 0 gives the file name and column 1 the extract target; any other index throws.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return _stAdditionalFile;

				case 1:
					string stExtractToFolder = _model.GetExtractToFolder(_stAdditionalFile);
					// A null folder from the model means the file is left in the archive, and the
					// "$PROJECT$" marker means the project's own folder. Each case is shown as
					// resource text rather than the raw value.
					if (stExtractToFolder == null)
					{
						return Resources.DoNotExtract;
					}
					if (stExtractToFolder == "$PROJECT$")
					{
						return Resources.ExtractToTheProjectFolder;
					}
					return stExtractToFolder;

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		#endregion

		#region IComparable Elements

		public int CompareTo(object obj)
		{
			// Ordinal, case-insensitive comparison, so "B.txt" and "b.TXT" compare equal. The
			// argument must be an AdditionalFileNode, or the cast throws.
			return String.Compare(_stAdditionalFile, ((AdditionalFileNode)obj)._stAdditionalFile, StringComparison.OrdinalIgnoreCase);
		}

		#endregion
	}

	internal class AdditionalFileNodeComparer : IComparer
	{
		#region IComparer Implementation

		public int Compare(object x, object y)
		{
			// Both arguments must be AdditionalFileNode; the comparison is passed to the left-hand
			// node's CompareTo.
			return ((AdditionalFileNode)x).CompareTo(y);
		}

		#endregion

		internal static readonly IComparer Singleton = new AdditionalFileNodeComparer();
	}
}
