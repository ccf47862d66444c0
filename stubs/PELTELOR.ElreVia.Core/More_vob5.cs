// Stand-in for the IDE platform (the host, not rebuilt), vob5: its image pool: the restrictions of the target that a plug-in
// offers the image pool for the images it holds (colours, file formats), as the visual object's
// ImagePoolTargetConstraintImageRestrictionsProvider implements them (the host asks them; no part does); and the
// compile attribute the visual object's textual generator writes.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ImagePool
{
   [ReleasedInterface]
   public interface ITargetConstraintImageRestrictionsProvider
   {
      IEnumerable<ITargetConstraintImageColorRestrictions> GetColorRestrictions(int projectHandle, Guid objectGuid);

      IEnumerable<ITargetConstraintImageFormatRestrictions> GetImageFormatRestrictions(int projectHandle, Guid objectGuid);
   }

   /// <summary>The colour values the target can show.</summary>
   [ReleasedInterface]
   public interface ITargetConstraintImageColorRestrictions
   {
      IEnumerable<uint> SupportedColorValues { get; }
   }

   /// <summary>The image file extensions the target can show.</summary>
   [ReleasedInterface]
   public interface ITargetConstraintImageFormatRestrictions
   {
      IEnumerable<string> SupportedImageFileExtensions { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The attribute the visual object's textual generator (666) writes on its generated code (the compiler skips its checks).</summary>
   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_NO_CHECK = "no_check";
   }
}
