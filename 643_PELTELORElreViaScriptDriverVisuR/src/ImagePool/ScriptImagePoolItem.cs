/*
 * Exposes one image pool entry to scripts. Reads go through the cached _item and its file
 * reference. Every change opens a modifiable copy from the owner and commits it. The file
 * reference is resolved again through Utilities on each access, so a missing reference makes any
 * property throw ArgumentException. Changing filepath does not edit the entry in place: it removes
 * the entry and adds a new one with the same ID, link flags and update mode, then moves it back to
 * its former position.
 */
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.ImagePool
{
  internal class ScriptImagePoolItem : IScriptImagePoolItem
  {
    private readonly ScriptImagePoolObject _owner;
    private IImagePoolItem2 _item;

    internal ScriptImagePoolItem(ScriptImagePoolObject owner, IImagePoolItem2 item)
    {
      _owner = owner;
      _item  = item;
    }

    /// <summary>
    /// Looks the item up by ItemId in the writable copy, because _item comes from the read side.
    /// The action's edits persist only through Commit, which is skipped if the action throws.
    /// </summary>
    private void PerformWithWritable(Action<IImagePoolItem2> action)
    {
      using (var modifyerObject = _owner.GetModifyable())
      {
        var writableItem = modifyerObject.ImagePool.GetImagePoolItemFromItemId(_item.ItemId);
        action(writableItem);
        modifyerObject.Commit();
      }
    }

    /// <summary>
    /// The action receives FileRef built from the cached _item, not the writable item that
    /// PerformWithWritable passes in.
    /// </summary>
    private void PerformWithWritableFileRef(Action<IFileReference> action)
    {
      PerformWithWritable(item => action(FileRef));
    }

    private IFileReference FileRef
    {
      get
      {
        var fileReference = Utilities.GetFileReferenceByItem(_item, _owner.ProjectHandle, _owner.ObjectGuid);
        if (fileReference == null)
          throw new ArgumentException(String.Format(Strings.NoFileRefFount, _item.FileID));

        return fileReference;
      }
    }
    
    public string filepath
    {
      get { return PathInternal; }
      set
      {
        if (value == PathInternal)
          return;
        using (var modifyerObject = _owner.GetModifyable())
        {
          // ID, position, link flags and update mode are all read here, before Remove, because
          // they come from the old entry and its file reference.
          string id = _item.ID;
          int oldindex = Utilities.ItemIndex(modifyerObject.ImagePool, id);
          bool bEmbedded = Utilities.IsEmbedded(linktype);
          bool bLinked = Utilities.IsLinked(linktype);
          AutoUpdateMode updateMode = updatemode;
          modifyerObject.ImagePool.Remove(modifyerObject.ImagePool.GetImagePoolItemFromID(id));
          _item = modifyerObject.ImagePool.AddNewItem(id, value, bEmbedded, bLinked, updateMode);
          // Moves the new entry from wherever AddNewItem placed it back to oldindex; e.g. if it
          // lands at index 4 and oldindex was 2, MoveHelp(pool, 4, 2) restores the order.
          Utilities.MoveHelp(modifyerObject.ImagePool, Utilities.ItemIndex(modifyerObject.ImagePool, id), oldindex);
          modifyerObject.Commit();
        }
      }
    }

    private string PathInternal
    {
      get
      {
        string path = FileRef.RelativePath;
        // Embedded files report only the part after the last backslash, e.g. images\logo.png
        // becomes logo.png; linked files keep the full relative path.
        if (FileRef.Embedded)
        {
          int start = path.LastIndexOf('\\');
          if (start >= 0)
            return path.Substring(start + 1);
        }
        return path;
      }
    }

    public string id
    {
      get { return _item.ID; }
      set
      {
        // An unchanged value is a no-op; null, empty or an ID already held by another item is
        // rejected before anything is written.
        if (value == _item.ID)
          return;
        if (value == null)
          throw new ArgumentNullException("id");
        if (value == String.Empty)
          throw new ArgumentException("id");
        if (_owner.GetReadable().GetImagePoolItemFromID(value) != null)
          throw new ArgumentException(String.Format(Strings.IdAlreadyExisting, value), "id");
        PerformWithWritable(item => item.ID = value);
      }
    }

    public ImageLinkType linktype
    {
      get
      {
        // Embedded and frozen maps to Embedded, embedded but not frozen to EmbeddedAndLinked, and
        // anything not embedded to Linked.
        if (FileRef.Embedded)
          return FileRef.Frozen ? ImageLinkType.Embedded : ImageLinkType.EmbeddedAndLinked;
        return ImageLinkType.Linked;
      }
      set
      {
        if (value == linktype)
          return;
        PerformWithWritableFileRef(fr =>
        {
          // Crossing between Embedded and another type first clears Embedded, then sets it from
          // the new type, and freezes only for Embedded; e.g. Embedded to EmbeddedAndLinked gives
          // false, true, no freeze.
          if (Utilities.IsEmbeddedAndFrozen(linktype) != Utilities.IsEmbeddedAndFrozen(value))
            fr.Embedded = false;
          fr.Embedded = Utilities.IsEmbedded(value);
          if (value == ImageLinkType.Embedded)
            fr.Freeze();
        });
      }
    }

    public AutoUpdateMode updatemode
    {
      get { return FileRef.AutoUpdateMode; }
      set
      {
        if (value == updatemode)
          return;
        PerformWithWritableFileRef(fr => fr.AutoUpdateMode = value);
      }
    }
  }
}
