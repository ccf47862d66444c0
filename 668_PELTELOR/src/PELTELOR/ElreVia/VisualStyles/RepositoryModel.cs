/*
 * Adapts the repository singleton's list of sources to the tree-table view. RepositoryModel keeps
 * one flat RepositoryNode per source under the sentinel root, in the singleton's order. Each add,
 * remove or move changes the singleton first and then the node list, so the two orders stay in
 * step. RepositoryNode is a read-only leaf that supplies location and name per column, and
 * RepositoryTreeTableViewRenderer draws internal repositories in italics. Lookups compare
 * repositories by reference in a linear scan.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.Utilities;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member.

namespace PELTELOR.ElreVia.VisualStyles
{
	/// <summary>
	/// Leaf node wrapping one repository source: no children, no parent, and every edit is refused.
	/// </summary>
	internal class RepositoryNode : ITreeTableNode
	{
		private IRepositorySource _repository;
			
		public RepositoryNode(IRepositorySource repository)
		{
			// Rejecting null guarantees each node has a source, so reference lookups in the model
			// never match a null repository.
			if (repository == null)
				throw new ArgumentNullException("repository");

			_repository = repository;
		}
			
		public IRepositorySource Repository
		{
			get
			{
				return _repository;
			}
		}
		
		#region ITreeTableNode Members

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public object GetValue(
			int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case RepositoryModel.COLIDX_LOCATION:
					// A source without a root folder shows an empty location; otherwise the path
					// is normalized with false here, while comparisons in this code pass true.
					if (_repository.RootFolder == null)
						return string.Empty;
					return Utilities.NormalizePath(_repository.RootFolder, false);

				case RepositoryModel.COLIDX_NAME:
					return _repository.Name;

				default:
					return string.Empty;
			}
		}

		public void SetValue(
			int nColumnIndex,
			object value)
		{
			// Any write throws, consistent with IsEditable returning false for every column.
			throw new InvalidOperationException("This node is read-only.");
		}

		public int GetIndex(
			ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(
			int nIndex1,
			int nIndex2)
		{}

		public ITreeTableNode GetChild(
			int nIndex)
		{
			// With no children, every index is out of range.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(
			int nColumnIndex)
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

		#endregion ITreeTableNode Members
	}


	internal class RepositoryModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Column indices shared with GetValue; the dialog sizes columns 0 and 1 in this same
		/// order.
		/// </summary>
		public const int COLIDX_LOCATION = 0;
		public const int COLIDX_NAME = 1;

		/// <summary>
		/// Adds the location column with path ellipses and the name column without, then loads one
		/// node per existing source.
		/// </summary>
		public RepositoryModel()
		{
			this.UnderlyingModel.AddColumn(
				Strings.Column_Location,
				HorizontalAlignment.Left,
				new RepositoryTreeTableViewRenderer(
					this, true),
				TextBoxTreeTableViewEditor.TextBox,
				false);
			this.UnderlyingModel.AddColumn(
				Strings.Column_Name,
				HorizontalAlignment.Left,
				new RepositoryTreeTableViewRenderer(
					this, false),
				TextBoxTreeTableViewEditor.TextBox,
				false);

			this.Refill();
		}

		public RepositoryNode GetRepositoryNode(
			IRepositorySource repository)
		{
			// Returns null when the repository is not listed, which includes a null argument.
			for (int n = 0; n < this.UnderlyingModel.Sentinel.ChildCount; n++)
			{
				RepositoryNode node = this.UnderlyingModel.Sentinel.GetChild(n) as RepositoryNode;
				if (node.Repository == repository)
					return node;
			}
			return null;
		}

		public bool CanMoveUp(
			IRepositorySource repository)
		{
			// Find gives -1 when absent, so an absent or first entry cannot move up; index 0 gives
			// false.
			return this.Find(repository) > 0;
		}

		public bool CanMoveDown(
			IRepositorySource repository)
		{
			int nIndex = this.Find(repository);
			// With three entries, indices 0 and 1 can move down and index 2 cannot.
			return nIndex >= 0 &&
				nIndex < this.UnderlyingModel.Sentinel.ChildCount - 1;
		}

		public void MoveUp(
			IRepositorySource repository)
		{
			int nIndex = this.Find(repository);
			if (nIndex > 0)
			{
				// The singleton is changed first, so if that throws the view is untouched; the
				// node is then removed and reinserted one place earlier, e.g. from 2 to 1.
				Repository.Singleton.Sources.MoveRepositorySource(
					repository,
					nIndex - 1);

				RepositoryNode node = (RepositoryNode)this.UnderlyingModel.Sentinel.GetChild(nIndex);
				this.UnderlyingModel.RemoveRootNode(nIndex);
				this.UnderlyingModel.InsertRootNode(nIndex - 1, node);
			}
		}

		public void MoveDown(
			IRepositorySource repository)
		{
			int nIndex = this.Find(repository);
			if (nIndex >= 0 &&
				nIndex < this.UnderlyingModel.Sentinel.ChildCount - 1)
			{
				Repository.Singleton.Sources.MoveRepositorySource(
					repository,
					nIndex + 1);

				RepositoryNode node = (RepositoryNode)this.UnderlyingModel.Sentinel.GetChild(nIndex);
				this.UnderlyingModel.RemoveRootNode(nIndex);
				this.UnderlyingModel.InsertRootNode(nIndex + 1, node);
			}
		}

		public RepositoryNode Add(
			string stLocation,
			string stName,
			IRepositorySource successor)
		{
			// The folder is created before the source is registered.
			FileSystemHelper.CreateDirectoryIfNotExisting(stLocation);

			// The new source takes the successor's position, or the end when the successor is null
			// or not listed; e.g. four entries and no selection give index 4.
			int nIndex = this.Find(successor);
			if (nIndex < 0)
				nIndex = this.UnderlyingModel.Sentinel.ChildCount;
			
			IRepositorySource newRepository = 
				Repository.Singleton.Sources.AddRepositorySource(stName, stLocation, false);
			// When the singleton returns no source, nothing is inserted and null is returned.
			if (newRepository != null)
			{
				// The new source is moved to the chosen index so the singleton's order matches the
				// row inserted next.
				Repository.Singleton.Sources.MoveRepositorySource(newRepository, nIndex);
				RepositoryNode node = new RepositoryNode(newRepository);
				this.UnderlyingModel.InsertRootNode(nIndex, node);
				return node;
			}
			return null;
		}

		public void Remove(
			IRepositorySource repository,
			bool bDestroy)
		{
			// The singleton is updated first; if removal throws, the row stays.
			Repository.Singleton.Sources.RemoveRepositorySource(
				repository,
				bDestroy);
			
			// Find searches the view nodes, so the row is still found after the singleton has
			// dropped the source.
			int nIndex = this.Find(repository);
			if (nIndex >= 0)
				this.UnderlyingModel.RemoveRootNode(nIndex);
		}
		
		/// <summary>
		/// Changes location and name of the repository and, if <paramref name="bMove"/> is true, reinstalls all its visu styles there.
		/// </summary>
		public void Modify(
			IRepositorySource repository,
			string stLocation,
			string stName,
			bool bMove)
		{
			if (repository == null)
				throw new ArgumentNullException("repository");

			// Style file paths are collected while the source still has its old folder and name,
			// so they point at the files in the original place.
			List<string> vecVisuStylePaths = new List<string>();

			IEnumerable<IVisualizationStyleMetaInformation> vecStyles = Repository.Singleton.GetAllStylesUnchecked(repository);
			foreach (IVisualizationStyleMetaInformation style in vecStyles)
			{
				vecVisuStylePaths.Add(repository.GetFilePath(style.Identification));
			}

			int nIndex = this.Find(repository);

			string stOriginalLocation = repository.RootFolder;
			string stOriginalName = repository.Name;
			// The new location and name are set before reinstalling, so the installs below target
			// the updated source.
			repository.RootFolder = stLocation;
			repository.Name = stName;

			if (nIndex >= 0)
			{
				// Notifies the view that the row at nIndex changed so it shows the new values.
				this.RaiseChanged(
					new TreeTableModelEventArgs(
						null,
						nIndex,
						this.UnderlyingModel.Sentinel.GetChild(nIndex)));
			}

			if (bMove)
			{
				//only move visu styles if location or name changed
				if (Utilities.NormalizePath(stOriginalLocation, true) != Utilities.NormalizePath(stLocation, true) ||
					string.Compare(stOriginalName, stName, StringComparison.OrdinalIgnoreCase) != 0)
				{
					StringBuilder sbErrors = new StringBuilder();
					// A failing style does not stop the loop; all messages are gathered and shown
					// once, with the line count limited.
					foreach (string stVisuStylePathsInSource in vecVisuStylePaths)
					{
						//install over original style => move operation conform to repository
						try
						{
							Repository.Singleton.InstallVisualizationStyle(repository, stVisuStylePathsInSource);
						}
						catch (Exception ex)
						{
							sbErrors.AppendLine(ex.Message);
						}
					}
					if (sbErrors.Length > 0)
					{
						APEnvironment.MessageService.Error(Utilities.LimitNumberOfLines(sbErrors), "VisualStyles_MoveRepositorySource_Error");
					}
				}				
			}
		}
		
		/// <summary>
		/// Linear reference-equality search returning the row index, or -1 when absent.
		/// </summary>
		private int Find(
			IRepositorySource repository)
		{
			for (int n = 0; n < this.UnderlyingModel.Sentinel.ChildCount; n++)
			{
				RepositoryNode node = this.UnderlyingModel.Sentinel.GetChild(n) as RepositoryNode;
				if (node.Repository == repository)
					return n;
			}
			return -1;
		}

		private void Refill()
		{
			// Nodes are appended in the singleton's enumeration order, which the move and add
			// methods keep aligned.
			foreach (IRepositorySource repository in Repository.Singleton.Sources)
			{
				RepositoryNode node = new RepositoryNode(repository);
				this.UnderlyingModel.AddRootNode(node);
			}
		}


	}


	internal class RepositoryTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		private RepositoryModel _model;
		
		public RepositoryTreeTableViewRenderer(
			RepositoryModel model,
			bool bPathEllipses) : base(bPathEllipses)
		{
			if (model == null)
				throw new ArgumentNullException("model");
			
			_model = model;
		}
		
		protected override FontStyle GetFontStyle(
			TreeTableViewNode node,
			int nColumnIndex)
		{
			// The model node can only be looked up through the node's view.
			if (node.View == null)
				throw new InvalidOperationException("The specified node is not associated with a view.");

			FontStyle retStyle;
			
			RepositoryNode modelNode = node.View.GetModelNode(node) as RepositoryNode;
			// Internal repositories are italic in both columns; other rows keep the base style.
			if (modelNode != null && modelNode.Repository.Internal)
				retStyle = FontStyle.Italic;
			else
				retStyle = base.GetFontStyle(node, nColumnIndex);
			return retStyle;
		}
	}
}

#pragma warning restore 1591
