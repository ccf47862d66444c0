// Stand-in for the host compiler's relocation contracts that the x86-64 code generator's stored code (264) implements and
// calls. Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A relocation of stored compiled code: the code offset to fix.</summary>
   [ReleasedInterface]
   public interface IRelocation
   {
      int Offset { get; }
   }

   /// <summary>A relocation whose value is the address of a called signature.</summary>
   [ReleasedInterface]
   public interface IDirectCallRelocation : IRelocation { }

   /// <summary>The relocations of one memory area of stored compiled code.</summary>
   [ReleasedInterface]
   public interface IRelocationAreaList2 { }

   /// <summary>The relocation list that a code entry adds its relocations to.</summary>
   [ReleasedInterface]
   public interface IRiscRelocationList
   {
      void AddRelocation(int iArea, int nOffset);
   }
}
