/*
 * Draws a tree-table cell that holds an image pool item path: the item's image, then its text.
 * When the item cannot be resolved, it draws a grey message instead, with a problem icon at the
 * right edge. DrawCell resolves the path through an image pool searcher that is created lazily on
 * first use with the values given to Initialize. Initialize therefore has to come before the first
 * draw, because later calls do not reach a searcher that already exists. The text is shortened
 * with a trailing ellipsis to fit the space left after the image and icon, and GetPreferredWidth
 * never reports less than MinimumWidth.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Renderer
{
	internal sealed class ImagePoolItemTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Loaded once and shared by all renderer instances; its width is reserved at the cell's
		/// right edge for entries that are not found.
		/// </summary>
		private static readonly Bitmap PROBLEM_BITMAP = ((IEngine)APEnvironment.Engine).ResourceManager.GetBitmap(typeof(ImagePoolItemTreeTableViewRenderer), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.Problem.png");
		private static readonly int PROBLEM_BITMAP_WIDTH = PROBLEM_BITMAP.Size.Width;

		public ImagePoolItemTreeTableViewRenderer() : base(false)
		{
		}

		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			int iWidth = base.GetPreferredWidth(node, nColumnIndex, g);
			if (iWidth < _iMinimumWidth) return _iMinimumWidth;
			else return iWidth;
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
            if (node == null || g == null) return;

            TreeTableView ttv = node.View;
            if (ttv == null) return;

			// The cell value is read as a string, and a non-string or empty value draws nothing.
			string stImagePoolIDWFullPath = node.CellValues[nColumnIndex] as string;
			IImagePoolItem itemImagePool = null;
			bool bIsNotFound = false;
			string stDisplayable = stImagePoolIDWFullPath;

			if (string.IsNullOrEmpty(stImagePoolIDWFullPath)) return;
			if (APEnvironment.Engine.Projects.PrimaryProject == null) return;

			IImagePoolObject imagePoolObject = ImagePoolSearcher.SearchForImagePool(stImagePoolIDWFullPath);
			if (imagePoolObject == null)
			{
				bIsNotFound = true;
			}
			else
			{
				// The item ID is the last dotted segment, so "Pool.Alarm" gives "Alarm"; the whole
				// path is what goes to the pool search.
				string[] pathpieces = stImagePoolIDWFullPath.Split('.');
				itemImagePool = imagePoolObject.GetImagePoolItemFromID(pathpieces[pathpieces.Length - 1]);
				bIsNotFound = itemImagePool == null;
			}

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.AfterImage);
            int aidejacenteWidth = bounds.Width;

            SolidBrush sb = null;
			if (bIsNotFound)
			{
				stDisplayable = string.Format(Strings.ImageIDNotFound, stImagePoolIDWFullPath);
				sb = new SolidBrush(Color.DarkGray);
				aidejacenteWidth -= PROBLEM_BITMAP_WIDTH;
			}
			else
			{
				sb = new SolidBrush(ttv.ForeColor);
			}

            Image imageImage = null;
            Size sizeImage = Size.Empty;
			if (itemImagePool != null)
			{
				// An image is shown only for items that expose image info and loaded it without an
				// access exception.
				if (itemImagePool is IImagePoolItem3) 
				{
					IImagePoolItem3 itemEnhancedImagePool = (IImagePoolItem3) itemImagePool;
					if (itemEnhancedImagePool.ImageInfo.ImageAccessException == null) 
					{
						imageImage = itemEnhancedImagePool.ImageInfo.Image;
					}
				}
			}

			if (imageImage != null)
			{
				// The image is drawn as a square whose side is the cell height, and that width is
				// taken off the room left for text.
				sizeImage = new Size(bounds.Height, bounds.Height);
				g.DrawImage(imageImage, bounds.Left, bounds.Top, bounds.Height, bounds.Height);
				aidejacenteWidth -= sizeImage.Width;
			}

			stDisplayable = GetTruncatedText(stDisplayable, aidejacenteWidth, ttv.Font);

			// The text starts right after the image, or at the left edge when no image was drawn.
			g.DrawString(stDisplayable, ttv.Font, sb, bounds.Left + sizeImage.Width, bounds.Top);

			if (bIsNotFound)
			{
				// The icon sits 2 pixels in from the right edge and 1 pixel down from the top.
				g.DrawImage(PROBLEM_BITMAP, bounds.Left + bounds.Width - PROBLEM_BITMAP_WIDTH - 2, bounds.Top + 1, PROBLEM_BITMAP.Size.Width, PROBLEM_BITMAP.Size.Height);
			}
		}

		#region public methods
		public int MinimumWidth
		{
			get
			{
				return _iMinimumWidth;
			}
			set
			{
				_iMinimumWidth = value;
			}
		}

		public void Initialize(int iSearchingProject, Guid gdSearchingObject, bool bApplicationGuid)
		{
			_iSearchingProject = iSearchingProject;
			_gdSearchingObject = gdSearchingObject;
			_bApplicationGuid = bApplicationGuid;
		}
		#endregion

		#region private variables
		private int _iSearchingProject;
		private Guid _gdSearchingObject;
		private bool _bApplicationGuid;
		private int _iMinimumWidth;
		#endregion
		#region private properties
		private IImagePoolSearcher ImagePoolSearcher
		{
			get
			{
				if (_imagePoolSearcher == null)
				{
					_imagePoolSearcher = APEnvironment.CreateImagePoolSearcher();
					_imagePoolSearcher.Initialize(_iSearchingProject, _gdSearchingObject, _bApplicationGuid);
				}
				return _imagePoolSearcher;
			}
		}
		#endregion
		#region private variables
		private IImagePoolSearcher _imagePoolSearcher;
		#endregion
		#region private methods
		/// <summary>
		/// Removes one character at a time from the end of the original text, keeping "..." after
		/// it, until the result fits. For example, "ABCDEF" becomes "ABCDE...", then "ABCD...", and
		/// so on. Text that already fits is returned without an ellipsis, and if nothing fits the
		/// result is "...".
		/// </summary>
		private string GetTruncatedText(string stText, int iColWidth, Font font)
		{
			int width = TextRenderer.MeasureText(stText, font).Width;
			if (width > iColWidth)
			{
				StringBuilder builder = new StringBuilder();
				builder.Append(stText).Append("...");

				for (int i = stText.Length - 1; width > iColWidth && i >= 0; --i)
				{
					builder.Remove(i, 1);
					stText = builder.ToString();
					width = TextRenderer.MeasureText(stText, font).Width;
				}
			}

			return stText;
		}
		#endregion
	}
}
