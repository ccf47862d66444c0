/*
 * Gives the rest of the assembly static access to platform services and object factories by
 * forwarding each member to a provider held in a single, lazily built DependencyBag. The first
 * read of any member runs the Lazy factory, which constructs the bag and starts dependency
 * injection. Every later read reuses that same bag. Properties read the provider's Value on each
 * call and Create methods call the provider's Create on each call, so nothing beyond the bag
 * itself is cached here. Members ending in OrNull or starting with TryCreate read providers that
 * the bag declares with Optional = true.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// Screening all global environment variables.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Reads FrameForm through the injected frame form proxy rather than through a Value
		/// provider, going through the proxy again on each access.
		/// </summary>
		public static IWinFormWrapper FrameForm {
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		public static IMessageServiceWithKeys MessageService {
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static ITextVarDeclObject CreateVarDeclObject()
		{
			return s_bag.Value.VarDeclObjectProvider.Create();
		}

		/// <summary>
		/// Backed by a provider declared Shared and Optional in DependencyBag, which matches the
		/// OrNull suffix, so check the result before use.
		/// </summary>
		public static global::PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager FeatureSettingsMgrOrNull
		{
			get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
		{
			return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
		}

		public static global::PELTELOR.ElreVia.InputAssistant.IInputAssistantService CreateInputAssistantService()
		{
			return s_bag.Value.InputAssistantServiceProvider.Create();
		}

		public static global::PELTELOR.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
		{
			return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
		}

		public static global::PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectMgr {
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.Refactoring.IRefactoringService RefactoringService {
			get { return s_bag.Value.RefactoringServiceProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.Core.LanguageModel.ICrossReferenceService CrossReferenceService {
			get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
		}
		

		public static global::PELTELOR.ElreVia.PropertyObject.IPropertyObject CreatePropertyObject()
		{
			return s_bag.Value.PropertyObjectProvider.Create();
		}

		public static global::PELTELOR.ElreVia.Core.Objects.IObject CreateInterfacePropertyAccessorObject()
		{
			return s_bag.Value.InterfacePropertyAccessorObjectProvider.Create();
		}

		/// <summary>
		/// Reads TypeGuid from the same provider that CreateInterfacePropertyAccessorObject uses,
		/// so the Guid and the created objects come from one source.
		/// </summary>
		public static Guid InterfacePropertyAccessorObjectTypeGuid {
			get { return s_bag.Value.InterfacePropertyAccessorObjectProvider.TypeGuid; }
		}

		public static global::PELTELOR.ElreVia.PropertyObject.IPropertyAccessorObject CreatePropertyAccessorObject()
		{
			return s_bag.Value.PropertyAccessorObjectProvider.Create();
		}

		public static Guid PropertyAccessorObjectTypeGuid {
			get { return s_bag.Value.PropertyAccessorObjectProvider.TypeGuid; }
		}

		/// <summary>
		/// Its provider is declared Optional. ExistsSTImplementationObjectFactory consults a
		/// separately injected type-information entry, not this provider.
		/// </summary>
		public static global::PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory TryCreateSTImplementationObjectFactory() {
			return s_bag.Value.STImplementationObjectFactoryProvider.Create();
		}

		public static global::PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage {
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.MethodObject.IInterfaceMethodObject CreateInterfaceMethodObject()
		{
			return s_bag.Value.InterfaceMethodObjectProvider.Create();
		}

		public static Guid InterfaceMethodObjectTypeGuid {
			get { return s_bag.Value.InterfaceMethodObjectProvider.TypeGuid; }
		}
		
		public static Guid AbstractPOUMethodObjectTypeGuid {
			get { return s_bag.Value.AbstractPOUMethodObjectProvider.TypeGuid; }
		}
		
		public static global::PELTELOR.ElreVia.MethodObject.IAbstractPOUMethodObject CreateAbstractPOUMethodObject()
		{
			return s_bag.Value.AbstractPOUMethodObjectProvider.Create();
		}
		
		public static global::PELTELOR.ElreVia.MethodObject.IPOUMethodObject CreatePOUMethodObject()
		{
			return s_bag.Value.POUMethodObjectProvider.Create();
		}

		public static Guid POUMethodObjectTypeGuid {
			get { return s_bag.Value.POUMethodObjectProvider.TypeGuid; }
		}

		public static global::PELTELOR.ElreVia.Core.IEngine3 Engine {
			get { return s_bag.Value.EngineProvider.Value; }
		}

		/// <summary>
		/// Backed by a provider declared Optional in DependencyBag, as the TryCreate prefix
		/// suggests.
		/// </summary>
		public static global::PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() {
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		}

		public static global::PELTELOR.ElreVia.ProjectCompare.IObjectComparer GenericEmbeddedObjectComparer
		{
			get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.ProjectCompare.IGenericEmbeddedObject3WayMerger GenericEmbeddedObject3WayMerger
		{
			get { return s_bag.Value.GenericEmbeddedObject3WayMergerProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}
		
		/// <summary>
		/// Unlike the fixed single-instance factories above, the factory here is chosen at call
		/// time by the Guid passed in, via the any-instance provider.
		/// </summary>
		public static global::PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory CreateImplementationObjectFactory(Guid typeGuid)
		{
			return s_bag.Value.AnyImplementationObjectFactoryProvider.Create(typeGuid);
		}
		
		/// <summary>
		/// Returns whatever the multiple-instances provider yields. That provider is declared
		/// Optional in DependencyBag.
		/// </summary>
		public static IEnumerable<global::PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> CreateImplementationObjectFactories()
		{
			return s_bag.Value.ImplementationObjectFactoriesProvider.Create();
		}

		/// <summary>
		/// Comes from type information injected for the ST factory, so it can be read without
		/// creating a factory instance.
		/// </summary>
		public static Type STImplementationObjectFactoryTypeOrNull 
		{
			get { return s_bag.Value.STImplementationObjectFactoryTypeInfo.Type; }
		}
		
		/// <summary>
		/// True exactly when STImplementationObjectFactoryTypeOrNull is non-null. Because it reads
		/// through that property, it also builds the bag on first use.
		/// </summary>
		public static bool ExistsSTImplementationObjectFactory		
		{
			get { return STImplementationObjectFactoryTypeOrNull != null; }
		}

		/// <summary>
		/// Backed by a Shared and Optional provider, so the value may be null.
		/// </summary>
		public static ProjectLocalization.ILocalizationManager LocalizationManagerOrNull
		{
			get { return s_bag.Value.LocalizationManagerProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities2 LanguageModelUtilities
		{
			get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
		}

		public static IMethodImplementationService MethodImplementationService
		{
			get { return s_bag.Value.MethodImplementationServiceProvider.Value; }
		}

		/// <summary>
		/// Backed by a Shared and Optional provider, so the value may be null.
		/// </summary>
		public static ICustomCheckPOUImplementation CustomCheckPOUImplementationOrNull
		{
			get { return s_bag.Value.CustomCheckPOUImplementationProvider.Value; }
		}

        /// <summary>
        /// Lazy with only a factory delegate runs in thread-safe execution-and-publication mode, so
        /// concurrent first access builds one DependencyBag. If the bag's constructor throws, Lazy
        /// caches that exception and rethrows it on every later access to any member.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
}
}
