/*
 * Helpers for the scripting image pool layer. They map link types to embedded and linked flags,
 * find and reorder items by position, translate script indexes past empty entries, and resolve an
 * item's FileID to a file reference through the engine's FileReferenceManager. Failed lookups
 * return -1 or null instead of throwing.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.ImagePool
{
  internal static class Guids
  {
    internal static readonly Guid ImagePoolObjectProperty = new Guid("{A67E96C6-3FD3-4d25-A9FF-723C6B2F78CB}");
  }

  internal static class Utilities
  {
    private static readonly Guid ImageSystemFolderGuid = new Guid("{5CE3DA45-DB07-42e7-A21C-A00FFF4ED8F6}");

    internal static bool IsEmbedded(ImageLinkType type)
    {
      return type == ImageLinkType.EmbeddedAndLinked || type == ImageLinkType.Embedded;
    }

    internal static bool IsLinked(ImageLinkType type)
    {
      return type == ImageLinkType.Linked || type == ImageLinkType.EmbeddedAndLinked;
    }

    internal static bool IsEmbeddedAndFrozen(ImageLinkType type)
    {
      return type == ImageLinkType.Embedded;
    }

    internal static int ItemIndex(PELTELOR.ElreVia.ImagePool.IImagePoolObject imagePool, string id)
    {
      // Matching is by reference against the item found for the ID, so an unknown ID also yields
      // -1.
      var item = imagePool.GetImagePoolItemFromID(id);
      for (int i = 0; i < imagePool.Count; ++i)
      {
        if (item == imagePool[i])
          return i;
      }
      return -1;
    }

    /// <summary>
    /// Shifts every entry between the two indexes one step toward srcIndex and then places the
    /// moved item at dstIndex. For example, with src 4 and dst 1, slots 4 to 2 take the items from
    /// 3 to 1, and slot 1 gets the old slot 4 item.
    /// </summary>
    internal static void MoveHelp(PELTELOR.ElreVia.ImagePool.IImagePoolObject imagePool, int srcIndex, int dstIndex)
    {
      if (srcIndex == dstIndex)
        return;
      IImagePoolItem movee = imagePool[srcIndex];
      if (srcIndex > dstIndex)
      {
        for (int i = srcIndex; i > dstIndex; --i)
          imagePool[i] = imagePool[i - 1];
      }
      else
      {
        for (int i = srcIndex; i < dstIndex; ++i)
          imagePool[i] = imagePool[i + 1];
      }
      imagePool[dstIndex] = movee;
    }

    internal static bool IsEmptyItem(IImagePoolItem item)
    {
      return String.IsNullOrEmpty(item.ID) || String.IsNullOrEmpty(item.FileID);
    }

    /// <summary>
    /// Adds an extra step for each empty item at or before index. For example, index 2 with only
    /// item 1 empty gives 0, then 2, then 3.
    /// </summary>
    internal static int NormalizeIndexFromScripting(PELTELOR.ElreVia.ImagePool.IImagePoolObject imagePool, int index)
    {
      int result = -1;
      for (int i = 0; i <= index; ++i)
      {
        if (IsEmptyItem(imagePool[i]))
        {
          ++result;
        }
        ++result;
      }
      return result;
    }

    internal static IFileReference GetFileReferenceByItem(IImagePoolItem item, int nProjectHandle, Guid objectGuid)
    {
      if (item == null || item.FileID == null || item.FileID.Length == 0)
        return null;
      IFileReference result = GetFileReferenceById(item.FileID, nProjectHandle, objectGuid);
      if (result == null)
      {
        // Compatibility: retry with the image system folder guid plus the stored file name
        var idFields = item.FileID.Split('|');
        if (idFields.Length < 2)
          return null;
        // Needs at least one '|' separator. The second field is kept, and item.FileID itself is
        // overwritten with the rebuilt value before the retry.
        item.FileID = ImageSystemFolderGuid.ToString() + "|" + idFields[1];
        result      = GetFileReferenceById(item.FileID, nProjectHandle, objectGuid);
      }
      return result;
    }

    internal static IFileReference GetFileReferenceById(string stFileId, int nProjectHandle, Guid objectGuid)
    {
      if (stFileId == null || stFileId.Length == 0)
        return null;
      IFileReference result = null;
      try
      {
        // Any exception from the engine becomes a null result, the same as a null or empty ID.
        result = ((IEngine)APEnvironment.Engine).FileReferenceManager.CreateExternalFile(stFileId, nProjectHandle, objectGuid, false, Guid.Empty, null);
      }
      catch (Exception)
      {
        result = null;
      }
      return result;
    }
  }
}
