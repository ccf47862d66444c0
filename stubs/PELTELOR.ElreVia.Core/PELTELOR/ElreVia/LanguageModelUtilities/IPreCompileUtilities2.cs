// Stand-in for the IDE platform's host members that the visu element implementation extensions (670) call and that
// the stand-in lacked. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>The pre-compile utilities with the evaluation context of an object seen from another (primary) project.</summary>
   [ReleasedInterface]
   public interface IPreCompileUtilities2 : IPreCompileUtilities
   {
      IEvaluationContext CreateContext2(int nProjectHandle, int nPrimaryProjectHandle, Guid objectGuid);
   }
}
