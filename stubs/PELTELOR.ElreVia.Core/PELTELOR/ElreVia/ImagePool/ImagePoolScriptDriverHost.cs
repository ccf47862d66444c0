// Stand-in for the IDE platform's image pool contracts (the image pool object is a host piece that no
// part holds): the members that the image pool script driver (643) calls. Called members only.
using System;

namespace PELTELOR.ElreVia.ImagePool
{
   public partial interface IImagePoolObject
   {
      /// <summary>The number of items, empty ones included.</summary>
      int Count { get; }

      /// <summary>The item at the position; setting one puts the item at that position.</summary>
      IImagePoolItem this[int nIndex] { get; set; }

      void Remove(IImagePoolItem item);

      /// <summary>The item with the item id (the id that stays when the item's ID is renamed), or null.</summary>
      IImagePoolItem2 GetImagePoolItemFromItemId(Guid itemId);
   }

   /// <summary>An image pool item whose ID can be renamed; it keeps its item id.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IImagePoolItem2 : IImagePoolItem
   {
      new string ID { get; set; }

      Guid ItemId { get; }
   }

   /// <summary>The image pool's object property: its download and symbol settings.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IImagePoolObjectProperty3 : PELTELOR.ElreVia.Core.Objects.IObjectProperty
   {
      bool DownloadOnlyUsedImages { get; set; }

      /// <summary>An internal pool belongs to its application; one that is not is a global image pool.</summary>
      bool Internal { get; set; }

      /// <summary>The id of the text list of the symbols, or null.</summary>
      string SymbolTextList { get; set; }
   }
}
