/*
 * Gives the FAST plug-in static access to host managers and other plug-ins through one lazily
 * built DependencyBag. The first use of any member creates the bag, and the bag's constructor
 * injects every provider. After that, the properties read the Value of shared single-instance
 * providers. The Create methods ask a single-instance provider for an instance on every call. Only
 * the object manager is injected without Optional, so every other dependency is declared as one
 * that may be absent.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Fast.Plugin
{
  /// <summary>
  /// Central access of the FAST plug-in to the host's managers and the other PLC designer plug-ins.
  /// </summary>
  public static class APEnvironment
  {
    /// <summary>
    /// Lazy built from a factory uses thread-safe execution by default. If several threads touch
    /// the bag first at the same time, construction and injection still run only once.
    /// </summary>
    private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

    /// <summary>
    /// Each property reads the provider's Value on each access instead of caching it here.
    /// </summary>
    public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

    public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

    public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

    public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

    public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

    public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

    public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

    public static ILanrovelLesAdapter LanrovelLesAdapter => s_bag.Value.LanrovelLesAdapter.Value;

    public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;

    /// <summary>
    /// Unlike the properties above, these members call Create on a non-shared provider each time,
    /// rather than reading a shared Value.
    /// </summary>
    public static IUndoManager CreateUndoMgr() => s_bag.Value.UndoMgrProvider.Create();

    public static IBuildProperty CreateBuildProperty() => s_bag.Value.BuildPropertyProvider.Create();

    public static IArchiveWriter CreateBinaryArchiveWriter() => s_bag.Value.BinaryArchiveWriterProvider.Create();

    public static IArchiveReader CreateBinaryArchiveReader() => s_bag.Value.BinaryArchiveReaderProvider.Create();
  }

  /// <summary>
  /// Container for the dependency-injected instances; the other PLC designer plug-ins are optional.
  /// </summary>
  internal class DependencyBag : IDependencyInjectable
  {
    public DependencyBag()
    {
      // Injection happens in the constructor, so the bag that Lazy hands out already has its
      // providers set.
      ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    /// <summary>
    /// The bag has nothing to do after injection, so this stays empty.
    /// </summary>
    public void InjectionComplete()
    {
    }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

    /// <summary>
    /// This is the one provider without Optional = true.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

    /// <summary>
    /// These providers are not Shared, and they are reached only through the Create methods of
    /// APEnvironment.
    /// </summary>
    [InjectSingleInstance(Optional = true)]
    public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

    [InjectSingleInstance(Optional = true)]
    public ISingleInstanceProvider<IBuildProperty> BuildPropertyProvider { get; private set; }

    [InjectSingleInstance(Optional = true)]
    public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

    [InjectSingleInstance(Optional = true)]
    public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }
  }
}
