// Stand-in for the IDE platform's interfaces of objects embedded in a programming object (the host
// that loads the plug-in parts is not rebuilt). Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>
   /// An object that lives inside another object (e.g. the implementation of a POU).
   /// </summary>
   [ReleasedInterface]
   public partial interface IEmbeddedObject
   {
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>
   /// An object that hands the language model a snippet of its code.
   /// </summary>
   [ReleasedInterface]
   public partial interface ILanguageModelSnippetProvider
   {
   }
}

namespace PELTELOR.ElreVia.ImplementationObject
{
   /// <summary>
   /// The implementation part of a programming object, in whatever language it is written.
   /// </summary>
   [ReleasedInterface]
   public partial interface IImplementationObject
   {
   }
}
