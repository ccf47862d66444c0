// Stand-in for the IDE platform host (not rebuilt): the language-model and message types that the
// IEC code converter's interfaces (part 391) name. The host's compiler hands them in; no member is called.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A declared IEC variable.</summary>
   [ReleasedInterface]
   public partial interface IVariable { }

   /// <summary>An IEC data type.</summary>
   [ReleasedInterface]
   public partial interface IType { }

   /// <summary>The signature of a POU or data type.</summary>
   [ReleasedInterface]
   public partial interface ISignature { }

   /// <summary>The compiler's context of one application.</summary>
   [ReleasedInterface]
   public partial interface ICompileContext { }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   /// <summary>A message shown in the host's message view.</summary>
   [ReleasedInterface]
   public partial interface IMessage { }
}
