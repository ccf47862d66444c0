// Stand-in for the IDE platform's language-model engine and image pool pieces that the visual object's code generator
// (666) names and no part declares (the platform host is not rebuilt): the language model's data type (a DUT the
// generator builds and adds to the model), the exception handler an expression finder reports to, the SVG profile
// a device's image pool supports, the image pool's SVG file information cache and its download property. The builder and model members of the version the generator was written against
// stand in new numbered interfaces; the extension class hands the generator's calls to them. Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A data type (DUT) of the language model: its declaration and whether online change is inhibited for it.</summary>
   [ReleasedInterface]
   public interface ILMDataType
   {
      string Name { get; }

      Guid ObjectGuid { get; }

      bool InhibitOnlineChange { get; set; }

      /// <summary>The data type's declaration (a struct declaration in a sequence).</summary>
      ISequenceStatement Interface { get; set; }
   }

   /// <summary>The builder creates the language model's data types.</summary>
   [ReleasedInterface]
   public interface ILanguageModelBuilder13 : ILanguageModelBuilder12
   {
      ILMDataType CreateDataType(string stName, Guid guidObject);
   }

   /// <summary>A language model holding data types besides its POUs and global variable lists.</summary>
   [ReleasedInterface]
   public interface ILanguageModel4 : ILanguageModel3
   {
      void AddDataType(ILMDataType dataType);

      IEnumerable<ILMDataType> DataTypes { get; }
   }

   /// <summary>The generator calls the data type members on the builder and model it holds: they are the numbered versions above.</summary>
   public static class LanguageModelDataTypeExtensions
   {
      public static ILMDataType CreateDataType(this ILanguageModelBuilder3 builder, string stName, Guid guidObject)
      {
         return ((ILanguageModelBuilder13)builder).CreateDataType(stName, guidObject);
      }

      public static void AddDataType(this ILanguageModel languageModel, ILMDataType dataType)
      {
         ((ILanguageModel4)languageModel).AddDataType(dataType);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>Receives the exceptions an expression finder meets while it scans code.</summary>
   [ReleasedInterface]
   public interface IExpressionFinderExceptionHandler
   {
      void HandleException(Exception ex);
   }
}

namespace PELTELOR.ElreVia.ImagePool
{
   /// <summary>The SVG profile a device renders: the full profile or only SVG Tiny (target setting SupportedSVGProfile).</summary>
   public enum SVGProfileType
   {
      Full = 0,
      Tiny = 1,
   }

   /// <summary>The image pool's knowledge of SVG files (system instance): the profile an SVG file needs.</summary>
   [ReleasedInterface]
   public interface ISVGFileInfoCache
   {
      SVGProfileType DeriveSVGProfileType(PELTELOR.ElreVia.Core.External.IFileReference fileReference);
   }

   /// <summary>The image pool object's property whether only the images the visualizations use are downloaded.</summary>
   [ReleasedInterface]
   public interface IImagePoolObjectProperty : PELTELOR.ElreVia.Core.Objects.IObjectProperty
   {
      bool DownloadOnlyUsedImages { get; set; }
   }
}
