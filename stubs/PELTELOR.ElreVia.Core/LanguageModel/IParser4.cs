// Stand-in for the host contract that the DUT object (part 076) uses and that no part declares: the parser that
// reports why a type declaration failed to start (the host's language model is not rebuilt). Called members only.
// (The array type dialog service it also calls is 021's: in 021's Interfaces.)
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A parser that also hands out the message with which a type declaration failed to start.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IParser4 : IParser3
   {
      ICompiledType ParseTypeDeclaration(out PELTELOR.ElreVia.Core.Messages.IMessage startParseError);
   }
}
