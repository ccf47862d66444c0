/*
 * Reports the image restrictions for a project object's target. There is at most one color
 * restriction, taken from the target's color set. There is one format restriction for each current
 * target provider that lists supported formats. Both methods are iterators, so target lookups run
 * only when the result is enumerated. An empty sequence means no restriction was found.
 */
namespace PELTELOR.ElreVia.VisualObject.ImagePoolSupport
{
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.ImagePool;
  using PELTELOR.ElreVia.VisualObject.CodeGeneration;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;

  [TypeGuid("{CD61899B-2EA4-4AF4-9F4B-FF416D767520}")]
  public class ImagePoolTargetConstraintImageRestrictionsProvider
    : ITargetConstraintImageRestrictionsProvider
  {
    public IEnumerable<ITargetConstraintImageColorRestrictions> GetColorRestrictions(
      int projectHandle,
      System.Guid objectGuid)
    {
      // TargetVisuLight must be initialized with the project and object before it is asked for
      // colors. If it returns null colors, the sequence is empty.
      TargetVisuLight light = new TargetVisuLight();
      light.Initialize(projectHandle, objectGuid);
      IVisualTargetColors colors = light.GetTargetColors();

      if (colors != null)
      {
        yield return new TargetConstraintImageColorRestrictions(colors);
      }
    }

    public IEnumerable<ITargetConstraintImageFormatRestrictions> GetImageFormatRestrictions(
      int projectHandle,
      System.Guid objectGuid)
    {
      TargetProvidersSearcher searcher = new TargetProvidersSearcher(projectHandle, objectGuid);
      foreach (IAvailableTargetProvider provider in searcher.DeriveCurrentTargetProviders())
      {
        // Providers that do not implement IAvailableTargetConstraintsProvider6 give null here and
        // are skipped, as are providers with an empty format list.
        IEnumerable<string> formats =
          (provider as IAvailableTargetConstraintsProvider6)?.AllSupportedImageFormats;

        if (formats != null
          && formats.Any())
        {
          yield return new TargetConstraintImageFormatRestrictions(formats);
        }
      }
    }

    private class TargetConstraintImageColorRestrictions : ITargetConstraintImageColorRestrictions
    {
      private IVisualTargetColors _colors;

      internal TargetConstraintImageColorRestrictions(IVisualTargetColors colors)
      {
        Debug.Assert(colors != null, "colors != null");
        _colors = colors;
      }

      public IEnumerable<uint> SupportedColorValues
      {
        // The color values are read from the stored colors each time the property is enumerated.
        get { return _colors.TargetColors.Select(c => c.ColorValue); }
      }
    }

    private class TargetConstraintImageFormatRestrictions
      : ITargetConstraintImageFormatRestrictions
    {
      internal TargetConstraintImageFormatRestrictions(IEnumerable<string> supportedFormats)
      {
        Debug.Assert(supportedFormats != null, "supportedFormats != null");
        SupportedImageFileExtensions = supportedFormats;
      }

      public IEnumerable<string> SupportedImageFileExtensions { get; }
    }
  }
}
