// Stand-in for the IDE platform: the call forms the visual element model's input assistant (663) uses on an
// identifier's info, read from the kind flags the stand-in's identifier info holds.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class IdentifierInfoExtensions
   {
      extension(IIdentifierInfo identifierInfo)
      {
         /// <summary>Whether the identifier names a variable.</summary>
         public bool IsVariable => (identifierInfo.Flags & IdFlags.Variable) != 0;

         /// <summary>Whether the identifier names a signature (a POU or a type).</summary>
         public bool IsSignature => (identifierInfo.Flags & IdFlags.Signature) != 0;
      }
   }
}
