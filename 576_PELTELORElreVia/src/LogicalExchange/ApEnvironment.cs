/*
 * Supplies this assembly's shared services through one lazily built DependencyBag. On first use
 * the Lazy creates the bag, whose constructor asks the component model to fill its three provider
 * properties. After that the static accessors hand out a new switchable declaration editor on each
 * call, or the shared object manager and engine. The default Lazy mode lets only one thread run
 * the factory, so the bag is created once.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using System;

namespace PELTELOR.ElreVia.LogicalExchange
{
    internal static class APEnvironment
    {
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag( ) ) ;

        public static ISwitchableDeclarationEditor CreateSwitchableDeclarationEditor( )
             => s_bag.Value.SwitchableDeclarationEditorProvider.Create( );

        public static IObjectManager ObjectMgr
             => s_bag.Value.ObjectMgrProvider.Value;

        public static Core.IEngine Engine
             => s_bag.Value.EngineProvider.Value;
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag( )
        {
            // Injection runs inside the constructor, so the providers are set before the Lazy
            // hands the bag to any caller.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies( this, GetType( ) );
        }

        public void InjectionComplete( ) { }

        [ InjectSingleInstance]
        public ISingleInstanceProvider<ISwitchableDeclarationEditor> SwitchableDeclarationEditorProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.IEngine> EngineProvider { get; private set; }
    }
}
