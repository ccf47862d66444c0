// Stand-ins for the IDE platform: the precompile scope's local scope of a signature (the scope in which that
// signature's members are found), handed on to a scope that offers it; only what the visual element model calls.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A precompile scope that opens the local scope of a signature.</summary>
   public interface IPrecompileScopeWithLocalScopes : IPrecompileScope
   {
      IPrecompileScope NewLocalScope(ISignature signature);
   }

   public static class PrecompileScopeLocalScopes
   {
      extension(IPrecompileScope scope)
      {
         /// <summary>The local scope of the signature (the table element's data type), or null where the scope
         /// opens none.</summary>
         public IPrecompileScope NewLocalScope(ISignature signature) => (scope as IPrecompileScopeWithLocalScopes)?.NewLocalScope(signature);
      }
   }
}
