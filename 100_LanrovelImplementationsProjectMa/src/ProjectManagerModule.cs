/*
 * Registers ObjectFactory as the IObjectFactory service and ProjectManager as IProjectManager in
 * the engineering services container, chaining the two Add calls.
 */
using Unity;

using Lanrovel.Engineering;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;


namespace Lanrovel.Implementations.ProjectManager
{
    public class ProjectManagerModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<IObjectFactory, ObjectFactory>().Add<IProjectManager, ProjectManager>();
        }


        #region IEngineeringModule Membership
        public void Initialize()
        {
        }
        #endregion // IEngineeringModule Membership
    }
}
