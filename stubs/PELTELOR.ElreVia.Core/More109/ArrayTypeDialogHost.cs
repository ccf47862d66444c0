// Stand-in for host contracts that the DUT object (part 076) uses and that no part declares: the array type
// dialog service (part 021, auto declare, implements it and is not built) and the parser that reports why a
// type declaration failed to start (the host's language model is not rebuilt). Called members only.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AutoDeclare
{
   /// <summary>Shows the dialog that builds an ARRAY type; returns the new type text, or null when cancelled.</summary>
   public interface IArrayTypeDialogService
   {
      string Invoke(IWin32Window owner, string stType);
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A parser that also hands out the message with which a type declaration failed to start.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IParser4 : IParser3
   {
      ICompiledType ParseTypeDeclaration(out PELTELOR.ElreVia.Core.Messages.IMessage startParseError);
   }
}
