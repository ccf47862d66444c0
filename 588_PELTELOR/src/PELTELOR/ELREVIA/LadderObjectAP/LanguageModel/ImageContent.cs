/*
 * PNG-encoded image bytes for ladder elements, built either from a fixed table of operator icons
 * or from a POU image property. The outCommented flag picks the gray icon table or the faded
 * image. Both static helpers funnel into GetImageContent, which turns a missing image into null.
 * The constructor encodes eagerly, so every instance already holds its finished bytes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using _3S.ELREVIA.LadderObjectAP.Util;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.POUImage;

namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
  public sealed class ImageContent : IImageContent
  {
    /// <summary>
    /// Built once when the class is first used. Operators not listed here, such as MuxInternal, get
    /// no image, and a null result follows.
    /// </summary>
    internal static readonly Dictionary<Operator, Image> operatorImages = new Dictionary<Operator, Image>
    {
      { Operator.Equal, ImageUtil.GetImageFromIcon(Icons.OperatorEqBig) },
      { Operator.Unequal, ImageUtil.GetImageFromIcon(Icons.OperatorNeBig) },
      { Operator.Lower, ImageUtil.GetImageFromIcon(Icons.OperatorLtBig) },
      { Operator.Greater, ImageUtil.GetImageFromIcon(Icons.OperatorGtBig) },
      { Operator.LowerOrEqual, ImageUtil.GetImageFromIcon(Icons.OperatorLeBig) },
      { Operator.GreaterOrEqual, ImageUtil.GetImageFromIcon(Icons.OperatorGeBig) },
      { Operator.And, ImageUtil.GetImageFromIcon(Icons.OperatorAndBig) },
      { Operator.Or, ImageUtil.GetImageFromIcon(Icons.OperatorOrBig) },
      { Operator.Xor, ImageUtil.GetImageFromIcon(Icons.OperatorXorBig) },
      { Operator.Add, ImageUtil.GetImageFromIcon(Icons.OperatorAddBig) },
      { Operator.Sub, ImageUtil.GetImageFromIcon(Icons.OperatorSubBig) },
      { Operator.Mul, ImageUtil.GetImageFromIcon(Icons.OperatorMulBig) },
      { Operator.Div, ImageUtil.GetImageFromIcon(Icons.OperatorDivBig) }
    };

    /// <summary>
    /// Gray variants shown for commented-out elements. They are keyed by the same thirteen
    /// operators as operatorImages, so both lookups cover the same cases.
    /// </summary>
    internal static readonly Dictionary<Operator, Image> operatorFadedImages = new Dictionary<Operator, Image>
    {
      { Operator.Equal, ImageUtil.GetImageFromIcon(Icons.OperatorEqGrayBig) },
      { Operator.Unequal, ImageUtil.GetImageFromIcon(Icons.OperatorNeGrayBig) },
      { Operator.Lower, ImageUtil.GetImageFromIcon(Icons.OperatorLtGrayBig) },
      { Operator.Greater, ImageUtil.GetImageFromIcon(Icons.OperatorGtGrayBig) },
      { Operator.LowerOrEqual, ImageUtil.GetImageFromIcon(Icons.OperatorLeGrayBig) },
      { Operator.GreaterOrEqual, ImageUtil.GetImageFromIcon(Icons.OperatorGeGrayBig) },
      { Operator.And, ImageUtil.GetImageFromIcon(Icons.OperatorAndGrayBig) },
      { Operator.Or, ImageUtil.GetImageFromIcon(Icons.OperatorOrGrayBig) },
      { Operator.Xor, ImageUtil.GetImageFromIcon(Icons.OperatorXorGrayBig) },
      { Operator.Add, ImageUtil.GetImageFromIcon(Icons.OperatorAddGrayBig) },
      { Operator.Sub, ImageUtil.GetImageFromIcon(Icons.OperatorSubGrayBig) },
      { Operator.Mul, ImageUtil.GetImageFromIcon(Icons.OperatorMulGrayBig) },
      { Operator.Div, ImageUtil.GetImageFromIcon(Icons.OperatorDivGrayBig) }
    };

    public string MimeType { get; set; }

    public byte[] Content { get; set; }

    /// <summary>
    /// Encoding to PNG in memory happens right away. Content is therefore a separate byte array,
    /// and the passed Image is not kept by this object.
    /// </summary>
    public ImageContent(Image image)
    {
      MimeType = "image/png";
      using (var memStream = new MemoryStream())
      {
        image.Save(memStream, ImageFormat.Png);
        Content = memStream.ToArray();
      }
    }

    internal static IImageContent GetImageContentForOperator (IOperatorInformation opInfo, bool outCommented)
    {
      Image img;
      if (outCommented)
      {
        // TryGetValue leaves img null on a missing key; GetImageContent then returns null instead
        // of throwing.
        operatorFadedImages.TryGetValue(opInfo.Operator, out img);
      }
      else
      {
        operatorImages.TryGetValue(opInfo.Operator, out img);
      }
      return GetImageContent(img);
    }

    internal static IImageContent GetImageContentFromImageProperty(IPOUImageProperty2 prop, bool outCommented)
    {
      // RenderedImage is read through the IPOUImageProperty interface; FadedImage comes from
      // IPOUImageProperty2.
      return GetImageContent(outCommented ? prop.FadedImage : ((IPOUImageProperty)prop).RenderedImage);
    }

    private static IImageContent GetImageContent(Image image)
    {
      // Callers must handle null, since a missing image yields no content object at all.
      if (image == null)
      {
        return null;
      }
      var imgContent = new ImageContent(image);
      if (imgContent.MimeType == string.Empty)
      {
        return null;
      }
      return imgContent;
    }
  }
}
