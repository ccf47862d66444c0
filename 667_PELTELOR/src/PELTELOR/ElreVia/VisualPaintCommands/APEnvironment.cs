/*
 * Gives the paint commands static access to shared engine services through one lazily built
 * DependencyBag. The first access to any member creates the bag, and its constructor asks the
 * component model to inject providers into the attributed properties. Properties read a provider's
 * Value, while the Create methods call the provider's Create on every call. No result is cached in
 * this class, so later calls always go back to the providers.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
   /// <summary>
   /// Every member goes through s_bag.Value, so whichever member is touched first triggers
   /// injection for all of them at once.
   /// </summary>
   internal static class APEnvironment
   {
      public static IEngine Engine
      {
         get { return s_bag.Value.EngineProvider.Value; }
      }

      public static IOnlineManager OnlineMgr
      {
         get { return s_bag.Value.OnlineMgrProvider.Value; }
      }

      /// <summary>
      /// Unlike the property getters, this method calls Create each time rather than reading a
      /// Value, and it keeps nothing between calls.
      /// </summary>
      public static IVisualProjectSettingsProvider3 CreateVisualProjectSettings()
      {
         return s_bag.Value.VisualProjectSettingsProvider.Create();
      }

      public static ILanguageModelManager LanguageModelMgr
      {
         get { return s_bag.Value.LanguageModelMgrProvider.Value; }
      }

      public static IMessageStorage MessageStorage
      {
         get { return s_bag.Value.MessageStorageProvider.Value; }
      }

      public static ICompilerVersionManager6 CompilerVersionMgr
      {
         get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
      }

      public static IMessageCategory VisualMessageCategory
      {
         get { return s_bag.Value.VisualMessageCategoryProvider.Value; }
      }

      /// <summary>
      /// This method works like CreateVisualProjectSettings: it calls the provider's Create on each
      /// call and caches nothing here.
      /// </summary>
      public static IOfflinePaintCommandStream CreateOfflinePaintCommandStream()
      {
         return s_bag.Value.OfflinePaintCommandStreamProvider.Create();
      }

      public static IImagePoolSearcher CreateImagePoolSearcher()
      {
         return s_bag.Value.ImagePoolSearcherProvider.Create();
      }

      public static IVisualizationProfileManager6 VisualizationProfileMgr
      {
         get { return s_bag.Value.VisualizationProfileMgrProvider.Value; }
      }

      public static ILMServiceProvider LMServiceProvider
      {
         get { return s_bag.Value.LMServiceProviderProvider.Value; }
      }

      public static IObjectManagerUtilities3 ObjectMgrUtilities
      {
         get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
      }

      /// <summary>
      /// Lazy&lt;T&gt; built from a factory is thread-safe by default, so concurrent first accesses
      /// build only one DependencyBag. If the constructor throws, the exception is cached and
      /// rethrown on every later access.
      /// </summary>
      static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
   }

   /// <summary>
   /// The properties here stay null until injection sets them, and their setters are private, so
   /// nothing else in this class assigns them.
   /// </summary>
   class DependencyBag : IDependencyInjectable
   {
      public DependencyBag()
      {
         // GetType() passes the runtime type, so injection reads the attributes declared on the
         // actual class.
         Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
      }

      /// <summary>
      /// The bag needs no step after injection, so this is left empty.
      /// </summary>
      public void InjectionComplete()
      { }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

      /// <summary>
      /// This property is not marked Shared and is typed ISingleInstanceProvider, which is why
      /// APEnvironment uses Create on it instead of Value.
      /// </summary>
      [InjectSingleInstance]
      public ISingleInstanceProvider<IVisualProjectSettingsProvider3> VisualProjectSettingsProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IMessageCategory> VisualMessageCategoryProvider { get; private set; }

      [InjectSingleInstance]
      public ISingleInstanceProvider<IOfflinePaintCommandStream> OfflinePaintCommandStreamProvider { get; private set; }

      [InjectSingleInstance]
      public ISingleInstanceProvider<IImagePoolSearcher> ImagePoolSearcherProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IVisualizationProfileManager6> VisualizationProfileMgrProvider { get; private set; }
      
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }
   }
}
