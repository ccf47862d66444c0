// Host stand-in (platform): host contracts the visual object (666) names that the stand-in did not give yet.
// Called members only.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using PELTELOR.ElreVia.Core.Components;

   /// <summary>Marks a structured language-model provider that can hand out its model in a delayed (partial) form.</summary>
   [ReleasedInterface]
   public interface IStructuredLanguageModelProviderDelayedSupport { }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using PELTELOR.ElreVia.Core.Components;

   /// <summary>A component access (left.right) in the newer expression form, as the builder hands it out.</summary>
   [ReleasedInterface]
   public interface ICompoAccessExpression2 : ICompoAccessExpression, IExpression2 { }
}

namespace PELTELOR.ElreVia.ImagePool
{
   using PELTELOR.ElreVia.Core.Components;

   /// <summary>An image path the generated code builds from an expression (the prefix) and a relative path.</summary>
   [ReleasedInterface]
   public interface IImagePathReplacementInfo
   {
      string PathPrefixExpression { get; }

      string PathSuffix { get; }
   }

   /// <summary>Special handling of the absolute image paths of one image pool.</summary>
   [ReleasedInterface]
   public interface IAbsoluteImagePathHandling
   {
      IImagePathReplacementInfo GetPathReplacement(string pathToCheck);
   }

   /// <summary>The expressions the generated code uses for the image paths.</summary>
   [ReleasedInterface]
   public interface IImagePoolCodeGenerationAdjustmentExpressions
   {
      string SVGFileExtension { get; }

      string SVGTinyFileExtension { get; }

      string ProjectPath { get; }

      string ImageReplacementExtension { get; }

      string TransferFilesToPlc { get; }

      string RootPath { get; }
   }

   /// <summary>What a plug-in tells the image pool's code generation about image paths.</summary>
   [ReleasedInterface]
   public interface IImagePoolCodeGenerationEnvironment
   {
      IImagePoolCodeGenerationAdjustmentExpressions PathAdjustmentExpressions { get; }

      IImagePathReplacementInfo GetPathReplacementIfNecessary(string pathToCheck);

      IAbsoluteImagePathHandling IsHandledSpecially(IImagePoolObject imagePool);
   }

   /// <summary>Replaces the absolute image paths of older image pools in the generated code.</summary>
   [ReleasedInterface]
   public interface ILegacyAbsoluteImagePathProvider
   {
      void Initialize(IImagePoolObject imagePool, string concatExpression);

      string GetReplacedPath(string pathToCheck);
   }
}
