/*
 * An immutable pair: an expression that stands for a path prefix, and the literal path text that
 * follows it. The replacement providers build these to rewrite absolute image paths.
 */
namespace PELTELOR.ElreVia.VisualObject.ImagePoolSupport
{
  using PELTELOR.ElreVia.ImagePool;

  class ImagePathReplacementInfo : IImagePathReplacementInfo
  {
    internal ImagePathReplacementInfo(string pathPrefix, string pathSuffix)
    {
      PathPrefixExpression = pathPrefix;
      PathSuffix = pathSuffix;
    }

    public string PathPrefixExpression { get; }

    public string PathSuffix { get; }
  }
}
