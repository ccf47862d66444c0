// Stand-in for the IDE platform's image pool (the host that loads the plug-in parts is not rebuilt): the language model
// GUIDs of a new image pool, which the visual object's style image pool (666) sets before it adds the pool. Called
// members only.
using System;

namespace PELTELOR.ElreVia.ImagePool
{
   /// <summary>An image pool that takes the GUIDs of the language model it generates (the last one is also the GUID under
   /// which its creator adds it).</summary>
   public interface ILanguageModelGuidsImagePoolObject : IImagePoolObject3
   {
      void SetLanguageModelGuids(Guid[] lmGuids);
   }

   public static class ImagePoolObjectLanguageModelGuids
   {
      extension(IImagePoolObject3 pool)
      {
         /// <summary>Hands the language model GUIDs to the pool, where it takes them; a pool without language model of
         /// its own keeps none.</summary>
         public void SetLanguageModelGuids(Guid[] lmGuids) => (pool as ILanguageModelGuidsImagePoolObject)?.SetLanguageModelGuids(lmGuids);
      }
   }
}
