/*
 * Gives the task configuration helpers static access to platform services and object factories.
 * Every member goes through one DependencyBag, which is created on first use. Its constructor asks
 * the component model to inject the four provider properties that carry InjectSingleInstance
 * attributes. The object manager comes from a shared provider's Value, while the utilities, task
 * configuration and task objects come from each provider's Create.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TaskConfig;

namespace _3S.ElreVia.TaskConfigUtilities
{
    static class APEnvironment
    {
        #region Factory

        public static IObjectManagerUtilities CreateObjectMgrUtilities()
        {
            return s_bag.Value.ObjectMgrUtilitiesProvider.Create();
        }

        #endregion


        

        #region Services

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        #endregion


        

        #region Objects

        public static ITaskConfigObject CreateTaskConfigObject()
        {
            return s_bag.Value.TaskConfigObjectProvider.Create();
        }

        public static ITaskObject CreateTaskObject()
        {
            return s_bag.Value.TaskObjectProvider.Create();
        }

        #endregion


        #region Private attributes

        /// <summary>
        /// In its default mode, Lazy&lt;T&gt; builds the bag at most once, even when several
        /// threads touch APEnvironment for the first time together.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion
    }








    class DependencyBag : IDependencyInjectable
    {
        


        public DependencyBag()
        {
            // Injection runs inside the constructor, so the providers are set before s_bag hands
            // the bag to any APEnvironment member.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }




        #region Dependencies

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }


        [InjectSingleInstance()]
        public ISingleInstanceProvider<ITaskConfigObject> TaskConfigObjectProvider { get; private set; }

        [InjectSingleInstance()]
        public ISingleInstanceProvider<ITaskObject> TaskObjectProvider { get; private set; }




        #endregion




        #region IDependencyInjectable Members

        public void InjectionComplete()
        {}

        #endregion

    }
}
