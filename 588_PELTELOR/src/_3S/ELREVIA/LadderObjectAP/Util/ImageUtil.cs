using System.Drawing;

namespace _3S.ELREVIA.LadderObjectAP.Util
{
	/// <summary>
	/// Adapted version of the utility class from the second ELREVIA Automation Task installation example.
	/// </summary>
    internal static class ImageUtil
    {
        #region Methods

        public static Image GetImageFromIcon(Icon icon)
        {
	        if (icon == null)
		        return null;

	        // MakeTransparent keys on white, so any white pixels in the icon also become
	        // transparent. The result is copied into a new Bitmap before it is returned.
	        var bmp = icon.ToBitmap();
	        bmp.MakeTransparent(Color.White);
	        return new Bitmap(bmp);
        }

        #endregion
    }
}
