/*
 * Builds the two-column tree-table model behind the favorites dialog. It fills the sentinel root
 * with FavoriteNode rows and their description children, either in bulk through Refill or one at a
 * time through AddFavorite. Edits reported by the nodes come back through OnFavoriteModified,
 * which raises a change event for the table, notifies the dialog through Modified and records the
 * favorite. That record backs LastAddedFavorite.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal class FavoritesModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Column indices read by FavoriteNode.GetValue and IsEditable; they must match the order
		/// of the AddColumn calls in the constructor.
		/// </summary>
		internal const int COLUMN_IDENTIFIER = 0;
		internal const int COLUMN_DESCRIPTION = 1;

		#region Constructor

		internal FavoritesModel()
			: base()
		{
			UnderlyingModel.AddColumn(Strings.GenericIdentifier, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(Strings.GenericDescription, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
		}
		#endregion Constructor

		#region Properties

		/// <summary>
		/// Invoked after every node edit; the dialog uses it to set its changed flag.
		/// </summary>
		internal System.Action Modified;

		/// <summary>
		/// Returns the last entry of _addedFavorites: the favorite most recently added through
		/// AddFavorite or edited for the first time, or null when the list is empty.
		/// </summary>
		internal FavoriteNode LastAddedFavorite
		{
			get
			{
				if (_addedFavorites.Count == 0)
				{
					return null;
				}
				return _addedFavorites[_addedFavorites.Count-1];
			}
		}
		#endregion

		#region attributes

		private readonly List<FavoriteNode> _addedFavorites = new List<FavoriteNode>();
		
		#endregion attributes

		#region Methods

		/// <summary>
		/// Each child raises its own insert event with index ChildCount minus one, the slot it was
		/// just appended to. The model subscribes to FavoriteModified only after the children
		/// exist, so building them raises no modification.
		/// </summary>
		internal void Refill(IList<FavoriteData> infos)
		{
			UnderlyingModel.ClearRootNodes();
			foreach (FavoriteData info in infos)
			{
				FavoriteNode favorite = new FavoriteNode(info);
				UnderlyingModel.AddRootNode(favorite);

				foreach (System.Tuple<string, string> keyDescriptionPair in info.Descriptions)
				{
					FavoriteChildNode child = new FavoriteChildNode(favorite, keyDescriptionPair.Item1, keyDescriptionPair.Item2);
					favorite.AddChild(child);
					RaiseInserted(new TreeTableModelEventArgs(favorite, favorite.ChildCount - 1, child));
				}

				favorite.FavoriteModified += OnFavoriteModified;
			}
		}

		/// <summary>
		/// Unsubscribing stops a removed node's edits from reaching the model, and removing it from
		/// _addedFavorites keeps it out of LastAddedFavorite.
		/// </summary>
		internal void RemoveFavorite(FavoriteNode favorite)
		{
			if (favorite == null)
			{
				return;
			}

			UnderlyingModel.RemoveRootNode(favorite);
			favorite.FavoriteModified -= OnFavoriteModified;
			_addedFavorites.Remove(favorite);
		}

		internal void AddFavorite(FavoriteNode favorite)
		{
			if (favorite != null)
			{
				UnderlyingModel.AddRootNode(favorite);

				foreach (System.Tuple<string, string> keyDescriptionPair in favorite.Data.Descriptions)
				{
					FavoriteChildNode child = new FavoriteChildNode(favorite, keyDescriptionPair.Item1, keyDescriptionPair.Item2);
					favorite.AddChild(child);
					RaiseInserted(new TreeTableModelEventArgs(favorite, favorite.ChildCount - 1, child));
				}

				favorite.FavoriteModified += OnFavoriteModified;

				// Keeps a node listed only once if it is added again.
				if (!_addedFavorites.Contains(favorite))
				{
					_addedFavorites.Add(favorite);
				}
			}
		}

		
		/// <summary>
		/// Picks the changed favorite: the parent for a description edit, or the child itself when
		/// the parent is null after an identifier edit. A null parent is replaced by the sentinel,
		/// so GetIndex returns the favorite's root position for the change event. A favorite is
		/// appended to _addedFavorites only on its first edit; later edits leave its place
		/// unchanged.
		/// </summary>
		private void OnFavoriteModified(ITreeTableNode parent, ITreeTableNode child)
		{
			FavoriteNode modifiedFavorite = null;
			FavoriteNode fn = parent as FavoriteNode;
			if (null != fn)
			{
				modifiedFavorite = fn;
			}
			else
			{
				FavoriteNode c = child as FavoriteNode;
				if (null != c)
				{
					modifiedFavorite = c;
				}
			}

			ITreeTableNode p = parent ?? Sentinel;
			int nIndex = (child == null) ? -1 : p.GetIndex(child);
			UnderlyingModel.RaiseChanged(new TreeTableModelEventArgs(p, nIndex, child));

			if (Modified != null)
			{
				Modified();
			}
			if (null != modifiedFavorite && !_addedFavorites.Contains(modifiedFavorite))
			{
				_addedFavorites.Add(modifiedFavorite);
			}
		}
		#endregion Methods

	}
}
