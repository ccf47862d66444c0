/*
 * Holds one provider property per dependency that APEnvironment exposes, and fills them by handing
 * itself to the component model's injector from its own constructor. Each property's attribute
 * states how it is injected: single instance, shared single instance, type information only, any
 * instance picked later by Guid, multiple instances, or the frame form proxy. Several attributes
 * add Optional = true. Setters are private, so code outside the class cannot replace a provider.
 * APEnvironment creates one bag through its Lazy field and reads every provider from it.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.IEC61131;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ImplementationObject;
using PropertyObject = PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ElreVia.POUObject
{
	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Injection is started inside the constructor, so no separate setup call is needed after
		/// new DependencyBag().
		/// </summary>
		public DependencyBag()
		{
			// Passes the instance together with its runtime type from GetType().
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Required by IDependencyInjectable. The bag has no follow-up work after its properties
		/// are set, so the body is empty.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Non-shared single-instance provider. APEnvironment calls Create() on providers of this
		/// kind, whereas it reads the Shared providers through Value.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<global::PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject> VarDeclObjectProvider 
		{ get; private set; }
		
		/// <summary>
		/// Shared and Optional. APEnvironment exposes it as FeatureSettingsMgrOrNull.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager> FeatureSettingsMgrProvider
		{ get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider
		{ get; private set; }
		
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider
		{ get; private set; }
		
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantService> InputAssistantServiceProvider
		{ get; private set; }
		
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager8> ObjectMgrProvider
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Refactoring.IRefactoringService> RefactoringServiceProvider
		{ get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<global::PELTELOR.ElreVia.Core.LanguageModel.ICrossReferenceService> CrossReferenceServiceProvider
		{ get; private set; }

		
		[InjectSingleInstance]
		public ISingleInstanceProvider<PropertyObject.IPropertyObject> PropertyObjectProvider
		{ get; private set; }
		
		/// <summary>
		/// Typed only as the general IObject. APEnvironment also reads this provider's TypeGuid for
		/// InterfacePropertyAccessorObjectTypeGuid.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObject> InterfacePropertyAccessorObjectProvider
		{ get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.PropertyObject.IPropertyAccessorObject> PropertyAccessorObjectProvider
		{ get; private set; }

		/// <summary>
		/// Optional, and paired with the type-information property below. APEnvironment uses this
		/// one for TryCreateSTImplementationObjectFactory.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IImplementationObjectFactory> STImplementationObjectFactoryProvider
		{ get; private set; }

		/// <summary>
		/// Supplies type information without an instance. APEnvironment reads its Type to answer
		/// ExistsSTImplementationObjectFactory.
		/// </summary>
		[InjectSingleTypeInformation]
		public ISpecificTypeInformation STImplementationObjectFactoryTypeInfo
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
		{ get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.MethodObject.IInterfaceMethodObject> InterfaceMethodObjectProvider
		{ get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.MethodObject.IAbstractPOUMethodObject> AbstractPOUMethodObjectProvider
		{ get; private set; }
		
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.MethodObject.IPOUMethodObject> POUMethodObjectProvider
		{ get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine3> EngineProvider
		{ get; private set; }
		
		
		/// <summary>
		/// Optional, and used by APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ProjectCompare.IObjectComparer> GenericEmbeddedObjectComparerProvider
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ProjectCompare.IGenericEmbeddedObject3WayMerger> GenericEmbeddedObject3WayMergerProvider
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21> LanguageModelMgrProvider
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider
		{ get; private set; }

		/// <summary>
		/// Injected through its own attribute as a proxy object rather than a provider.
		/// APEnvironment reads FrameForm from it on demand.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider
		{ get; private set; }

		/// <summary>
		/// Any-instance provider: the concrete factory is selected by the Guid passed to Create,
		/// whereas the next property yields all factories.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> AnyImplementationObjectFactoryProvider
		{ get; private set; }
		
		/// <summary>
		/// Optional multiple-instances provider over the same factory interface as the previous
		/// property.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> ImplementationObjectFactoriesProvider
		{ get; private set; }
		
		/// <summary>
		/// Shared and Optional, surfaced as LocalizationManagerOrNull.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ProjectLocalization.ILocalizationManager> LocalizationManagerProvider
		{ get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities2> LanguageModelUtilitiesProvider
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.IMethodImplementationService> MethodImplementationServiceProvider
		{ get; private set; }

		/// <summary>
		/// Shared and Optional, surfaced as CustomCheckPOUImplementationOrNull.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ICustomCheckPOUImplementation> CustomCheckPOUImplementationProvider
		{ get; private set; }
	}
}
