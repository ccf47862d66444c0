/*
 * Gives the plug-in static access to host services: the active profile and its name, the object
 * manager, the engine, type lookup by GUID and the registered required-type providers. Every
 * property reads through one lazily created DependencyBag. The bag's constructor asks the
 * component model to fill its attributed properties, so nothing is resolved until a member of
 * APEnvironment is first used.
 */
using System;
using System.Collections.Generic;
using ELREVIA.InstallerIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.ProjectInspection.Plugin
{
    public static class APEnvironment
    {
        public static IEnumerable<IRequiredTypeGuidProvider> RequiredTypeGuidProviders => s_bag.Value.RequiredTypeGuidProvidersProvider.Value;

        /// <summary>
        /// gets the name of the active profile
        /// </summary>
        public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;

        /// <summary>
        /// gets the active profile
        /// </summary>
        public static Profile Profile => s_bag.Value.ProfileInformation.Profile;

        /// <summary>
        /// gets the object manager
        /// </summary>
        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        /// <summary>
        /// gets the engine
        /// </summary>
        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;


        /// <summary>
        /// tries to get the information of the specified type
        /// </summary>
        public static TypeInformation TryGetTypeInformation(Guid typeGuid) => s_bag.Value.AnyTypeInfo.TryGetTypeInformation(typeGuid);


        /// <summary>
        /// Lazy in its default mode builds the bag once, even when first accessed concurrently, and
        /// every later read reuses the same injected providers.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the properties are set before the Lazy
            // hands the bag out; InjectionComplete adds nothing afterwards.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectAnyTypeInformation]
        public IAnyTypeInformation AnyTypeInfo { get; private set; }

        /// <summary>
        /// Marked optional, so injection does not fail when no required-type provider is
        /// registered.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IRequiredTypeGuidProvider> RequiredTypeGuidProvidersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }


        public void InjectionComplete()
        {
        }
    }
}
