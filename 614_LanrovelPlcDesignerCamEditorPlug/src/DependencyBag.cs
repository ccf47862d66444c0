/*
 * Gathers the shared platform services this plug-in uses through attribute-driven injection, and
 * converts ObjectPermissionKind values to and from their names. Creating a DependencyBag asks the
 * component model to fill its five provider properties. The three marked Optional may stay null
 * when their plug-in is absent; the message storage and engine providers are not marked optional.
 * The converter is a pair of static switches with identical strings, so Parse(ToString(k)) returns
 * k for each of the four handled kinds.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin
{
    /// <summary>
    /// The provider properties have private setters, so nothing outside this class can replace them
    /// once injection has filled them.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyBag" /> class.
        /// </summary>
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the providers are already set when the
            // constructor returns; InjectionComplete is left empty, so no extra work follows
            // injection.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Implements <see cref="IDependencyInjectable.InjectionComplete" />
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Gets the shared LanrovelUtilities
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        /// <summary>
        /// Gets the shared LanrovelLESAdapter
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

        /// <summary>
        /// Gets the MessageStorage.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        /// <summary>
        /// Gets the LanrovelEssential
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

        /// <summary>
        /// Gets the engine.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set;}
    }

    public static class ObjectPermissionKindConverter
    {
        public static string ToString(ObjectPermissionKind val)
        {
            // Any value other than the four named cases reaches the default branch and throws
            // ArgumentOutOfRangeException with "val" as the parameter name.
            switch (val)
            {
                case ObjectPermissionKind.AddRemoveChildren:
                    return "AddRemoveChildren";
                case ObjectPermissionKind.Modify:
                    return "Modify";
                case ObjectPermissionKind.Remove:
                    return "Remove";
                case ObjectPermissionKind.View:
                    return "View";
                default:
                    throw new System.ArgumentOutOfRangeException("val");
            }
        }

        public static ObjectPermissionKind Parse(string token)
        {
            // Matching is exact and case-sensitive, so "modify" or " View" throw; a null token
            // also falls through to the default branch.
            switch (token)
            {
                case "AddRemoveChildren":
                    return ObjectPermissionKind.AddRemoveChildren;
                case "Modify":
                    return ObjectPermissionKind.Modify;
                case "Remove":
                    return ObjectPermissionKind.Remove;
                case "View":
                    return ObjectPermissionKind.View;
                default:
                    // Here the unmatched token itself is passed as the exception's parameter-name
                    // argument.
                    throw new System.ArgumentOutOfRangeException(token);
            }
        }
    }
}
