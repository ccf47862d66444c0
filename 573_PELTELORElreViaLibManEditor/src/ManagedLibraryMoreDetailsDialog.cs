/*
 * Shows a modal dialog with the file details and project information properties of one managed
 * library. Initialize must supply the repository and library before the form loads, because OnLoad
 * uses both fields. OnLoad resolves the library's file path and fills the size, date and attribute
 * boxes, or "not applicable" when no file exists. It then binds a read-only PropertiesModel of
 * PropertyNode rows, built from the library's ProjectInfo, to the tree table view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls.Controls;
using System.IO;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor {
	public partial class ManagedLibraryMoreDetailsDialog : Form {
		/// <summary>
		/// Set only by Initialize. OnLoad reads it to choose how the file path is resolved.
		/// </summary>
		private IManagedLibraryRepository _repository;

		private IManagedLibrary _managedLibrary;

		public ManagedLibraryMoreDetailsDialog() {
			InitializeComponent();
		}

		internal void Initialize(IManagedLibraryRepository repository, IManagedLibrary managedLibrary) {
			_repository = repository;
			_managedLibrary = managedLibrary;
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			string stFilePath;
			// Repositories that implement IManagedLibraryRepository2 resolve the path themselves.
			// Any other repository falls back to the global managed library manager.
			IManagedLibraryRepository2 repo2 = _repository as IManagedLibraryRepository2;
			if (repo2 != null) {
				stFilePath = repo2.GetFilePath(_managedLibrary);
			}
			else {
				stFilePath = APEnvironment.ManagedLibraryMgr.GetFilePath(_managedLibrary);
			}
			FileInfo fileInfo = null;
			// A null or empty path leaves fileInfo null, which sends control to the branch that
			// shows NotApplicable in every box.
			if (!string.IsNullOrEmpty(stFilePath)) {
				fileInfo = new FileInfo(stFilePath);
			}

			if (fileInfo != null && fileInfo.Exists) {
				_sizeTextBox.Text = GetFileSizeText(fileInfo.Length);
				// "F" is the full date and long time pattern of the current culture.
				_createdTextBox.Text = fileInfo.CreationTime.ToString("F");
				_changedTextBox.Text = fileInfo.LastWriteTime.ToString("F");
				_lastAccessTextBox.Text = fileInfo.LastAccessTime.ToString("F");

				// Letters are added in the fixed order R, H, A, S. For example, a read-only
				// archived file shows "RA", and a file with none of these flags shows an empty
				// string.
				LStringBuilder lstrbl = new LStringBuilder(4);
				if ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0) {
					lstrbl.Append('R');
				}
				if ((fileInfo.Attributes & FileAttributes.Hidden) != 0) {
					lstrbl.Append('H');
				}
				if ((fileInfo.Attributes & FileAttributes.Archive) != 0) {
					lstrbl.Append('A');
				}
				if ((fileInfo.Attributes & FileAttributes.System) != 0) {
					lstrbl.Append('S');
				}
				_attributesTextBox.Text = lstrbl.ToString();
			}
			else {
				_sizeTextBox.Text = Strings.NotApplicable;
				_createdTextBox.Text = Strings.NotApplicable;
				_changedTextBox.Text = Strings.NotApplicable;
				_lastAccessTextBox.Text = Strings.NotApplicable;
				_attributesTextBox.Text = Strings.NotApplicable;
			}

			// The properties list is filled even when the file is missing, because it comes from
			// ProjectInfo rather than from the file.
			_propertiesTreeTableView.Model = new PropertiesModel(_managedLibrary.ProjectInfo);
		}

		/// <summary>
		/// Picks the largest unit below the size. For example, 1536 bytes is at least 1024 but
		/// below 1048576, so the KB pattern gets 1.5 and the raw 1536. The KB, MB and GB patterns
		/// receive the scaled float and the byte count, while the byte pattern receives only the
		/// count.
		/// </summary>
		private static string GetFileSizeText(long fileSize) {
			const long KB = 1024;
			const long MB = 1024 * KB;
			const long GB = 1024 * MB;

			if (fileSize < KB) {
				return (string.Format(Strings.B_Pattern, fileSize));
			}
			else if (fileSize < MB) {
				return (string.Format(Strings.KB_Pattern, (float)(fileSize) / KB, fileSize));
			}
			else if (fileSize < GB) {
				return (string.Format(Strings.MB_Pattern, (float)(fileSize) / MB, fileSize));
			}
			else {
				return (string.Format(Strings.GB_Pattern, (float)(fileSize) / GB, fileSize));
			}
		}
	}

	/// <summary>
	/// A childless, read-only row with a key column and a value column. The constructor rejects
	/// null for either argument, so GetValue can call ToString on the value without a check.
	/// </summary>
	internal class PropertyNode : ITreeTableNode {
		#region Columns

		private const int COLIDX_KEY = 0;
		private const int COLIDX_VALUE = 1;

		#endregion

		private string _stKey;

		private object _value;

		public PropertyNode(string stKey, object value) {
			if (stKey == null) {
				throw new ArgumentNullException("stKey");
			}
			if (value == null) {
				throw new ArgumentNullException("value");
			}

			_stKey = stKey;
			_value = value;
		}
		#region Implementation of ITreeTableNode

		public bool HasChildren {
			get { return false; }
		}

		public int ChildCount {
			get { return 0; }
		}

		/// <summary>
		/// Column 0 returns the key and column 1 returns the value's text. Any other index throws.
		/// </summary>
		public object GetValue(int nColumnIndex) {
			switch (nColumnIndex) {
				case COLIDX_KEY: {
					return _stKey;
				}
				case COLIDX_VALUE: {
					return _value.ToString();
				}
				default: {
					throw new ArgumentOutOfRangeException("nColumnIndex");
				}
			}
		}

		public void SetValue(int nColumnIndex, object value) {
			throw new InvalidOperationException("This node is not modifiable.");
		}

		/// <summary>
		/// As a leaf, the node owns no children: GetIndex reports -1, GetChild throws for any index
		/// and SwapChildren does nothing.
		/// </summary>
		public int GetIndex(ITreeTableNode node) {
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2) {
		}

		public ITreeTableNode GetChild(int nIndex) {
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex) {
			return false;
		}

		public ITreeTableNode Parent {
			get { return null; }
		}

		#endregion
	}

	/// <summary>
	/// A two-column model with one root row per project info key that has a value.
	/// </summary>
	internal class PropertiesModel : AbstractTreeTableModel {
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public PropertiesModel(IProjectInfoObject projectInfo) {
			if (projectInfo == null) {
				throw new ArgumentNullException("projectInfo");
			}

			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnKey"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnValue"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			string[] keys = projectInfo.Keys;
			// Rows follow the sorted key order.
			Array.Sort(keys);
			foreach (string key in keys) {
				object value = null;
				// The identifier list is skipped as its own row because it is folded into the
				// LibraryCategories row below.
				if (key == "LibraryCategoryIds") continue;
				if (key == "LibraryCategories") {
					value = GetLibraryCategories(projectInfo.GetValue("LibraryCategories") as IEnumerable<ILibraryCategory>, projectInfo.GetValue("LibraryCategoryIds") as IEnumerable<Guid>);
				} else {
				 value = projectInfo.GetValue(key);
				}
				// Keys whose value is null produce no row. This includes LibraryCategories when
				// either of its two inputs is missing.
				if (value != null) {
					UnderlyingModel.AddRootNode(new PropertyNode(key, value));
				}
			}
		}

		/// <summary>
		/// Produces one path per category identifier, in identifier order, joined with ";". For
		/// example, ids X and Y give "Drives|Motion;IO". An identifier with no matching category
		/// adds an empty entry.
		/// </summary>
		private static string GetLibraryCategories(IEnumerable<ILibraryCategory> categories, IEnumerable<Guid> categoryIds) {
			if (categories == null || categoryIds == null) return null;
			return string.Join(";", categoryIds.Select(id => FindLibraryCategory(categories, id)).Select(category => GetLibraryCategoryString(categories, category)));
		}

		/// <summary>
		/// Recurses up the parent chain, writing ancestors first with "|" between levels. For
		/// example, "Motion" whose parent "Drives" has no parent yields "Drives|Motion". A parent
		/// id that matches no category ends the chain there.
		/// </summary>
		private static string GetLibraryCategoryString(IEnumerable<ILibraryCategory> categories, ILibraryCategory category) {
		
			if (category == null || categories == null) return string.Empty;
			var res = "";
			if (category.ParentCategoryId != Guid.Empty) {
				var parent = FindLibraryCategory(categories, category.ParentCategoryId);
				if (parent != null) {
					res = GetLibraryCategoryString(categories, parent) + "|";
				}
				
			}
			return res + category.DefaultName;
		}

		/// <summary>
		/// Returns the first category with the given Id, or null when none matches.
		/// </summary>
		private static ILibraryCategory FindLibraryCategory(IEnumerable<ILibraryCategory> categories, Guid categoryId) {
			if (categories == null) return null;
			return categories.FirstOrDefault(category => category.Id == categoryId);
		}

	}
}
