/*
 * Exposes the bookmark manager, option storage, engine, object manager and message service as
 * static properties for the rest of the bookmark code. Every getter goes through one lazily
 * created DependencyBag, so injection runs on the first read of any property, and each read then
 * takes the current instance from that bag's provider.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Bookmarks
{
  internal static class APEnvironment
  {
    #region [Properties].[Internal].[Static].[ReadOnly]
    public static BookmarkManager BookmarkMgr
    {
      get { return s_bag.Value.BookmarkMgrProvider.Value; }
    }
    public static IOptionStorage OptionStorage
    {
      get { return s_bag.Value.OptionStorageProvider.Value; }
    }
    public static IEngine Engine
    {
      get { return s_bag.Value.EngineProvider.Value; }
    }
    public static IObjectManager20 ObjectMgr
    {
      get { return s_bag.Value.ObjectMgrProvider.Value; }
    }
    public static IMessageServiceWithKeys MessageService
    {
      get { return s_bag.Value.MessageServiceProvider.Value; }
    }
    #endregion

    #region [Fields].[Private].[Static]
    /// <summary>
    /// Lazy&lt;T&gt; built from a factory delegate uses its default thread-safe mode, so the bag is
    /// constructed at most once even when several threads read a property at the same time.
    /// </summary>
    private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    #endregion
  }
}
