using System.Collections.Generic;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Holds the engineering modules in the order they were added. Their services are added by
    /// <see cref="SystemManager.Startup"/>; each module is initialized once, after that.
    /// </summary>
    public class EngineeringModulesContainer
    {
        private readonly List<IEngineeringModule> modules = new List<IEngineeringModule>();
        private readonly HashSet<IEngineeringModule> started = new HashSet<IEngineeringModule>();
        private readonly HashSet<IEngineeringModule> initialized = new HashSet<IEngineeringModule>();

        internal EngineeringModulesContainer()
        {
        }

        public EngineeringModulesContainer Add(IEngineeringModule module)
        {
            modules.Add(module);
            return this;
        }

        /// <summary>
        /// Calls Initialize of every module whose services were added and that was not initialized
        /// yet.
        /// </summary>
        public void InitializeModules()
        {
            foreach (var module in modules.ToArray())
            {
                if (started.Contains(module) && initialized.Add(module))
                {
                    module.Initialize();
                }
            }
        }

        /// <summary>
        /// Adds the services of all modules that did not add them yet; all services are added
        /// before any module is initialized.
        /// </summary>
        internal void AddServices(EngineeringServicesContainer services)
        {
            foreach (var module in modules.ToArray())
            {
                if (started.Add(module))
                {
                    module.AddServices(services);
                }
            }
        }
    }
}
