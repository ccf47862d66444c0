// Stand-in for the platform's language-model utilities (host, not rebuilt): the cross reference node that
// the refactoring contracts (324) hand around. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>One place in the project's code that refers to a declaration.</summary>
   [ReleasedInterface]
   public partial interface ICrossReferenceNode
   {
      Guid ObjectGuid { get; }
      IMetaObject MetaObject { get; }

      /// <summary>The position id of the reference in its object, and its offset there.</summary>
      long Position { get; }
      short PositionOffset { get; }
   }
}
