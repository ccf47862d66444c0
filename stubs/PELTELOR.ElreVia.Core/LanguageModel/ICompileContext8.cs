// Stand-in for the IDE platform's host members that the GVL editor (part 238) calls and that no part declares
// (the host is not rebuilt). Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ICompileContext8
   {
      /// <summary>The instance paths of the signature, with the variable and the signature that hold each instance;
      /// the flags choose whether global lists, references and the signature's own instances are included.</summary>
      string[] InstancePaths(ISignature signature, out IVariable[] variables, out ISignature[] signatures, bool bIncludeGlobalVariableLists, bool bIncludeReferences, bool bIncludeOwnInstances);
   }
}
