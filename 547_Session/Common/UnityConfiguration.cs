// The motion editor's own container set-up (Lanrovel.Motion.Common), which no part holds: the
// session (547) builds its presenter, service and manager containers from config files with it.
// The files use the Unity configuration form; the Unity package (served) does the resolving.
using System;
using System.Linq;
using System.Xml.Linq;
using Unity;
using Unity.Lifetime;

namespace Lanrovel.Motion.Common
{
    public static class UnityConfiguration
    {
        /// <summary>
        /// Builds a container from the register elements of a config file:
        /// &lt;register type="..." mapTo="..." name="..."&gt;, with an optional
        /// &lt;lifetime type="singleton"/&gt; for one instance per container.
        /// </summary>
        public static UnityContainer GetConfiguredContainer(string configPath)
        {
            var container = new UnityContainer();
            IUnityContainer registry = container;
            foreach (var register in XDocument.Load(configPath).Descendants("register"))
            {
                Type from = Type.GetType((string)register.Attribute("type"), true);
                Type to = register.Attribute("mapTo") == null ? from : Type.GetType((string)register.Attribute("mapTo"), true);
                string name = (string)register.Attribute("name");
                bool singleton = register.Elements("lifetime").Any(l => (string)l.Attribute("type") == "singleton");
                if (singleton)
                {
                    registry.RegisterType(from, to, name, (ITypeLifetimeManager)new ContainerControlledLifetimeManager());
                }
                else
                {
                    registry.RegisterType(from, to, name);
                }
            }
            return container;
        }
    }
}
