using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CommonIcons;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// Helper methods/properties for file transfer
  /// </summary>
  internal class FileTransferHelper
  {
    #region Image handling

    /// <summary>
    /// Load the image with the given name.
    /// </summary>
    /// <param name="stName">The given name.</param>
    /// <returns>The image or an empty image.</returns>
    public static Image GetImageFromCommonIcon(string stName)
    {
      Icon icon = null;
      ICommonIconsProvider provider;
      try
      {
        // A lookup failure while getting the provider is treated like no provider, so the image
        // can always be built.
        provider = APEnvironment.FirstCommonIconsProviderOrNull;
      }
      catch
      {
        provider = null;
      }

      if (provider != null)
      {
        icon = provider.GetIcon(stName);
      }

      if (icon != null)
      {
        return Bitmap.FromHicon(icon.Handle);
      }
      else
      {
        // Return an transparent bitmap with same dimensions...
        Bitmap bm = new Bitmap(16, 16);
        bm.MakeTransparent(bm.GetPixel(0, 0));
        return bm;
      }
    }

    #endregion Image handling
  }
}
