using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Eases access to the system instances which are created by the framework.
    /// </summary>
    [ReleasedClass]
    public abstract class SystemInstances
    {
        /// <summary>
        /// Each field caches the instance for one property pair. The strict getter and its OrNull
        /// getter share the field, so a value found by either one is returned by both afterwards.
        /// </summary>
        private static LanguageModel.ILanguageModelManager s_languageModelMgr;
        private static Messages.IMessageStorage s_messageStorage;
        private static Objects.IObjectManager s_objectMgr;
        private static Online.IOnlineManager s_onlineMgr;
        private static Options.IOptionStorage s_optionStorage;
        private static TargetSettings.ITargetSettingsManager s_targetSettingsMgr;
        private static IEngine s_engine;
        private static Views.IWinFormWrapper s_frameForm;
        private static Views.IFrame s_lastFrame;
        private static IMessageServiceWithKeys s_messageServiceWithKeys;
        private static LanguageModel.ICompilerVersionManager s_compilerVersionMgr;
        private static Options.IFeatureSettingsManager s_featureSettingsMgr;

       public static LanguageModel.ILanguageModelManager LanguageModelMgr
       {
          get
          {
             // Only a non-null result ends the lookup. If GetSystemInstance returns null, the next
             // call asks the component manager again.
             if(s_languageModelMgr == null)
             {
                s_languageModelMgr = ComponentManager.Singleton.GetSystemInstance<LanguageModel.ILanguageModelManager>();
             }
             return s_languageModelMgr;
          }
       }
       /// <summary>
       /// Gets the LanguageModelManager or <c>null</c>.
       /// </summary>
       public static LanguageModel.ILanguageModelManager LanguageModelMgrOrNull
       {
          get
          {
             if(s_languageModelMgr == null)
             {
                // TryGetSystemInstance is used so that a missing instance gives null here. A null
                // result is not cached, so a later call can still find an instance registered
                // after this one ran.
                s_languageModelMgr = ComponentManager.Singleton.TryGetSystemInstance<LanguageModel.ILanguageModelManager>();
             }
             return s_languageModelMgr;
          }
       }
       /// <summary>
       /// Returns <c>true</c> if the LanguageModelManager is available
       /// </summary>
       public static bool IsLanguageModelMgrAvailable
       {
          get
          {
             // This check goes through the OrNull getter, so it may fill the shared cache as a
             // side effect.
             return LanguageModelMgrOrNull != null;
          }
       }

       /// <summary>
       /// Gets the instance of the message storage for your application.
       /// </summary>
       public static Messages.IMessageStorage MessageStorage
       {
          get
          {
             if(s_messageStorage == null)
             {
                // The first non-null result is kept for the lifetime of the process. An instance
                // registered later under the same type is not picked up.
                s_messageStorage = ComponentManager.Singleton.GetSystemInstance<Messages.IMessageStorage>();
             }
             return s_messageStorage;
          }
       }
       /// <summary>
       /// Gets the MessageStorage or <c>null</c>.
       /// </summary>
       public static Messages.IMessageStorage MessageStorageOrNull
       {
          get
          {
             if(s_messageStorage == null)
             {
                // The result is not cached while it is null, so an absent storage is looked up
                // again on every call.
                s_messageStorage = ComponentManager.Singleton.TryGetSystemInstance<Messages.IMessageStorage>();
             }
             return s_messageStorage;
          }
       }
       /// <summary>
       /// Returns <c>true</c> if the message storage instance is available.
       /// </summary>
       public static bool IsMessageStorageAvailable
       {
          get
          {
             return MessageStorageOrNull != null;
          }
       }

       /// <summary>
       /// Gets the instance of the object manager for your application.
       /// </summary>
       public static Objects.IObjectManager ObjectMgr
       {
          get
          {
             if(s_objectMgr == null)
             {
                s_objectMgr = ComponentManager.Singleton.GetSystemInstance<Objects.IObjectManager>();
             }
             return s_objectMgr;
          }
       }

       /// <summary>
       /// Gets the ObjectMgr or <c>null</c>.
       /// </summary>
       public static Objects.IObjectManager ObjectMgrOrNull
       {
          get
          {
             if(s_objectMgr == null)
             {
                // When the lookup succeeds, the found instance is also returned by ObjectMgr from
                // then on.
                s_objectMgr = ComponentManager.Singleton.TryGetSystemInstance<Objects.IObjectManager>();
             }
             return s_objectMgr;
          }
       }
       /// <summary>
       /// Returns <c>true</c> if the object manager instance is available.
       /// </summary>
       public static bool IsObjectMgrAvailable
       {
          get
          {
             return ObjectMgrOrNull != null;
          }
       }

       /// <summary>
       /// Gets the instance of the online manager for your application.
       /// </summary>
       public static Online.IOnlineManager OnlineMgr
       {
          get
          {
             if(s_onlineMgr == null)
             {
                s_onlineMgr = ComponentManager.Singleton.GetSystemInstance<Online.IOnlineManager>();
             }
             return s_onlineMgr;
          }
       }
       /// <summary>
       /// Gets the OnlineManager or <c>null</c>.
       /// </summary>
       public static Online.IOnlineManager OnlineMgrOrNull
       {
          get
          {
             if(s_onlineMgr == null)
             {
                // When the lookup succeeds, the found instance is also returned by OnlineMgr from
                // then on.
                s_onlineMgr = ComponentManager.Singleton.TryGetSystemInstance<Online.IOnlineManager>();
             }
             return s_onlineMgr;
          }
       }
       /// <summary>
       /// Returns <c>true</c> if the online manager is available.
       /// </summary>
       public static bool IsOnlineMgrAvailable
       {
          get
          {
             return OnlineMgrOrNull != null;
          }
       }

       /// <summary>
       /// Gets the instance of the options storage for your application.
       /// </summary>
       public static Options.IOptionStorage OptionStorage
       {
          get
          {
             if(s_optionStorage == null)
             {
                s_optionStorage = ComponentManager.Singleton.GetSystemInstance<Options.IOptionStorage>();
             }
             return s_optionStorage;
          }
       }
       /// <summary>
       /// Gets the OptionStorage or <c>null</c>.
       /// </summary>
       public static Options.IOptionStorage OptionStorageOrNull
       {
          get
          {
             if(s_optionStorage == null)
             {
                // When the lookup succeeds, the found instance is also returned by OptionStorage
                // from then on.
                s_optionStorage = ComponentManager.Singleton.TryGetSystemInstance<Options.IOptionStorage>();
             }
             return s_optionStorage;
          }
       }
       /// <summary>
       /// Returns <c>true</c> if the option manager instance is available.
       /// </summary>
       public static bool IsOptionStorageAvailable
       {
          get
          {
             return OptionStorageOrNull != null;
          }
       }

       /// <summary>
       /// Gets the instance of the target settings manager for your application.
       /// </summary>
       public static TargetSettings.ITargetSettingsManager TargetSettingsMgr
       {
          get
          {
             if(s_targetSettingsMgr == null)
             {
                s_targetSettingsMgr = ComponentManager.Singleton.GetSystemInstance<TargetSettings.ITargetSettingsManager>();
             }
             return s_targetSettingsMgr;
          }
       }
       /// <summary>
       /// Gets the TargetSettingsMgr or <c>null</c>.
       /// </summary>
       public static TargetSettings.ITargetSettingsManager TargetSettingsMgrOrNull
       {
          get
          {
             if(s_targetSettingsMgr == null)
             {
                s_targetSettingsMgr = ComponentManager.Singleton.TryGetSystemInstance<TargetSettings.ITargetSettingsManager>();
             }
             return s_targetSettingsMgr;
          }
       }
       /// <summary>
       /// This is an instance property on an abstract class, so it can only be read through an
       /// instance of a derived type. It gives the same result as the static
       /// IsTargetSettingsManagerAvailable.
       /// </summary>
       [Obsolete("Use IsTargetSettingsManagerAvailable")]
       public bool IsTargetSettingsMgrAvailable
       {
           get
           {
               return TargetSettingsMgrOrNull != null;
           }
       }
       /// <summary>
       /// Returns <c>true</c> if the target settings manager instance is available.
       /// </summary>
       public static bool IsTargetSettingsManagerAvailable
       {
          get
          {
             // Reading this can fill the field that TargetSettingsMgr also returns.
             return TargetSettingsMgrOrNull != null;
          }
       }
       public static IEngine Engine
       {
           get
           {
               if(s_engine == null)
               {
                   // The engine cached here is also what FrameForm reads its frame from.
                   s_engine = ComponentManager.Singleton.GetSystemInstance<IEngine>();
               }
               return s_engine;
           }
       }
       /// <summary>
       /// Gets the Engine or <c>null</c>.
       /// </summary>
       public static IEngine EngineOrNull
       {
          get
          {
             if(s_engine == null)
             {
                // When the lookup succeeds, the found engine is also returned by Engine and used
                // by FrameForm.
                s_engine = ComponentManager.Singleton.TryGetSystemInstance<IEngine>();
             }
             return s_engine;
          }
       }
       /// <summary>
       /// Returns <c>true</c> if the engine instance is available.
       /// </summary>
       public static bool IsEngineAvailable
       {
          get
          {
             return EngineOrNull != null;
          }
       }

       public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm
       {
          get
          {
             // The wrapper is rebuilt only when the engine's frame reference changes, so repeated
             // calls return the same wrapper until the frame is replaced. Engine is used here
             // rather than EngineOrNull, so this getter follows the strict lookup path for the
             // engine.
             if(Engine.Frame != s_lastFrame)
             {
                // The new frame is recorded before the wrapper is chosen, so a frame that yields a
                // null wrapper is not examined again on the next call.
                s_lastFrame = Engine.Frame;
                // A frame that already implements the wrapper interface is used as is. Otherwise a
                // default wrapper is built around its Form. A null frame or a frame without a Form
                // yields null.
                if(Engine.Frame is PELTELOR.ElreVia.Core.Views.IWinFormWrapper)
                {
                   s_frameForm = (PELTELOR.ElreVia.Core.Views.IWinFormWrapper)Engine.Frame;
                }
                else if(Engine.Frame != null && Engine.Frame.Form != null)
                {
                   s_frameForm = new Views.DefaultWinFormWrapper(Engine.Frame.Form);
                }
                else
                {
                   s_frameForm = null;
                }
             }
             return s_frameForm;
          }
       }
       /// <summary>
       /// This fixed type key selects the implementation that CreateInstance builds for the message
       /// service. It is not looked up as a system instance like the other members.
       /// </summary>
       private static readonly Guid MessageServiceWithKeysTypeGuid = new Guid("{C599ECA7-9DDD-4BB9-ABE7-233A124934F4}");
       public static IMessageServiceWithKeys MessageService
       {
          get
          {
             if(s_messageServiceWithKeys == null)
             {
                // A created instance is cached, so the service is created only once as long as
                // CreateInstance returns non-null.
                s_messageServiceWithKeys = ComponentManager.Singleton.CreateInstance<IMessageServiceWithKeys>(MessageServiceWithKeysTypeGuid);
             }
             return s_messageServiceWithKeys;
          }
       }
       /// <summary>
       /// Gets the instance of the compiler version manager for your application.
       /// </summary>
       public static LanguageModel.ICompilerVersionManager CompilerVersionMgr
       {
          get
          {
             if(s_compilerVersionMgr == null)
             {
                // The first non-null result is kept and shared with CompilerVersionMgrOrNull.
                s_compilerVersionMgr = ComponentManager.Singleton.GetSystemInstance<LanguageModel.ICompilerVersionManager>();
             }
             return s_compilerVersionMgr;
          }
       }
       /// <summary>
       /// Gets the CompilerVersionMgr or <c>null</c>.
       /// </summary>
       public static LanguageModel.ICompilerVersionManager CompilerVersionMgrOrNull
       {
          get
          {
             if(s_compilerVersionMgr == null)
             {
                s_compilerVersionMgr = ComponentManager.Singleton.TryGetSystemInstance<LanguageModel.ICompilerVersionManager>();
             }
             return s_compilerVersionMgr;
          }
       }
       /// <summary>
       /// Returns <c>true</c> if the compiler version manager instance is available.
       /// </summary>
       public static bool IsCompilerVersionMgrAvailable
       {
          get
          {
             return CompilerVersionMgrOrNull != null;
          }
       }

       /// <summary>
       /// Gets the instance of the feature settings manager for your application.
       /// </summary>
       public static Options.IFeatureSettingsManager FeatureSettingsMgr
       {
          get
          {
             if(s_featureSettingsMgr == null)
             {
                // The first non-null result is kept and shared with FeatureSettingsMgrOrNull.
                s_featureSettingsMgr = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager>();
             }
             return s_featureSettingsMgr;
          }
       }
       /// <summary>
       /// Gets the FeatureSettingsMgr or <c>null</c>.
       /// </summary>
       public static Options.IFeatureSettingsManager FeatureSettingsMgrOrNull
       {
          get
          {
             if(s_featureSettingsMgr == null)
             {
                // A null result leaves the cache empty, so the next call repeats the lookup.
                s_featureSettingsMgr = ComponentManager.Singleton.TryGetSystemInstance<Options.IFeatureSettingsManager>();
             }
             return s_featureSettingsMgr;
          }
       }
       /// <summary>
       /// Returns <c>true</c> if the feature settings manager instance is available.
       /// </summary>
       public static bool IsFeatureSettingsMgrAvailable
       {
          get
          {
             return FeatureSettingsMgrOrNull != null;
          }
       }
    }
}
