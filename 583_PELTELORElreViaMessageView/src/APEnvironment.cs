/*
 * Gives the message view code static access to six shared platform services: the object manager,
 * message storage, option storage, engine, and the compiler and precompile message categories. The
 * static class holds one lazily built DependencyBag, whose constructor asks the component model to
 * inject a provider into each attributed property. Every accessor then returns that provider's
 * Value. Nothing is resolved until the first accessor runs, so the component model must be ready
 * by then.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.MessageView
{
	static class APEnvironment
	{
        /// <summary>
        /// Lazy&lt;T&gt; built with this constructor is thread-safe, so concurrent first calls
        /// still build one bag and inject only once.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IObjectManager6 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IMessageStorage3 MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IMessageCategory CompilerMessageCategory
        {
            get { return s_bag.Value.CompilerMessageCategoryProvider.Value; }
        }

        public static IMessageCategory PreCompileMessageCategory
        {
            get { return s_bag.Value.PreCompileMessageCategoryProvider.Value; }
        }
	}

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing the runtime type lets injection find the attributed properties below. If
            // this step is skipped they stay null, and each APEnvironment accessor throws when it
            // reads Value.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> PreCompileMessageCategoryProvider { get; private set; }

        /// <summary>
        /// Required by IDependencyInjectable; no extra work is needed once the providers are set.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
