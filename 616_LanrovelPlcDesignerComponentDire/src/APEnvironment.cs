using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.ComponentDirectory.Plugin
{
    /// <summary>
    /// Static environment for PlcDesigner process (ElreVia v3.5 Engine and ObjectManager instances).
    /// </summary>
    public static class APEnvironment
    {
        /// <summary>
        /// Gets the global object manager.
        /// </summary>
        /// <value>The object manager.</value>
        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        /// <summary>
        /// Gets the engine object.
        /// </summary>
        /// <value>The engine.</value>
        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

        /// <summary>
        /// Gets the language model  object manager.
        /// </summary>
        /// <value>The language model  object manager.</value>
        public static ILanguageModelManager12 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        /// <summary>
        /// Gets the Lanrovel utilities object.
        /// </summary>
        /// <value>
        /// The Lanrovel utilities object.
        /// </value>
        /// <exception cref="InvalidOperationException">Thrown when the value was accessed, but no value is available.</exception>
        public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;

        /// <summary>
        /// Dependency build-up
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
