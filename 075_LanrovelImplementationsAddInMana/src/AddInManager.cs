/*
 * Keeps one list of started add-ins and serves as the hub that loads, queries and shuts them down.
 * Add-ins enter the list from DLL files found in a directory, from an assembly scanned by
 * reflection, or directly, and each one is started before it is added. Queries for control
 * descriptions and controls walk the list in registration order and log add-ins that throw.
 * ShutDown raises OnBeforeShutDown first, then stops the add-ins and empties the list.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Drawing;

namespace Lanrovel.Implementations.AddInManagement
{
    [Component(LifetimeType.Singleton)]
    public class AddInManager : IAddInManager
    {
        private readonly ITracing tracing;
        /// <summary>
        /// Registration order decides which factory CreateControl tries first and the order in
        /// which add-ins are stopped.
        /// </summary>
        private readonly List<IAddIn> addIns = new List<IAddIn>();

        public AddInManager()
        {
            tracing = SystemManager.GetTracing(this);
        }

        public void RegisterAssembly(Assembly assembly)
        {
            tracing.EnterService(assembly);

            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            // If any type cannot be loaded, GetTypes throws and no add-in of this assembly is
            // registered; RegisterAddInFiles logs that and goes on with the next file.
            var assemblyTypes = assembly.GetTypes();
            foreach (var assemblyType in assemblyTypes)
            {
                // Activator can only build concrete classes, so interfaces, abstract classes and
                // static classes (which reflection reports as abstract) are skipped.
                if (!assemblyType.IsClass || assemblyType.IsAbstract)
                {
                    continue;
                }

                // GetInterfaces also returns inherited interfaces and lists each interface once,
                // so a matching type yields exactly one instance; a type without a public
                // parameterless constructor makes CreateInstance throw.
                foreach (var addIn in assemblyType.GetInterfaces().Where(interfaceType => interfaceType == typeof(IAddIn)).Select(interfaceType => Activator.CreateInstance(assemblyType)).OfType<IAddIn>())
                {
                    // Start-up runs before the add-in is stored, so an add-in whose start-up
                    // throws is never listed and never shut down.
                    addIn.StartUpAddIn();
                    addIns.Add(addIn);
                }
            }
            tracing.LeaveService();
        }

        public IAddInManager RegisterAddIn(IAddIn addIn)
        {
            addIn.StartUpAddIn();
            addIns.Add(addIn);
            // Returning the manager allows chaining, e.g.
            // manager.RegisterAddIn(a).RegisterAddIn(b).
            return this;
        }

        public void ShutDown()
        {
            tracing.EnterService();

            // Handlers run while every add-in is still running; if a handler throws, ShutDown ends
            // before any add-in is stopped.
            RaiseOnBeforeShutDown();

            foreach (var addIn in addIns)
            {
                // Each add-in gets its own try, so one failing shutdown does not keep the rest
                // from stopping.
                try
                {
                    addIn.ShutDownAddIn();
                }
                catch (Exception exception)
                {
                    this.tracing.Exception("Shut down of add-in failed.", exception);
                }
            }
            // Clearing keeps a second ShutDown from stopping the same add-ins again and lets the
            // manager be filled anew.
            addIns.Clear();

            tracing.LeaveService();
        }

        private void RaiseOnBeforeShutDown()
        {
            tracing.EnterService();

            if (this.OnBeforeShutDown != null)
            {
                this.OnBeforeShutDown(this, new EventArgs());
            }

            tracing.LeaveService();
        }

        public event EventHandler<EventArgs> OnBeforeShutDown;

        public ICollection<IAddIn> AddIns
        {
            get
            {
                tracing.EnterService();
                tracing.LeaveService(addIns);
                // The wrapper reflects later registrations but rejects changes; calling Add on it
                // throws NotSupportedException.
                return addIns.AsReadOnly();
            }
        }

        public IAddInControlDescription CreateAddInControlDescription(IAddIn addIn, string systemName, string text, int displayOrder, Image image)
        {
            return new AddInToolControlDescription(addIn, systemName, text, displayOrder, image);
        }

        public IEnumerable<IAddInControlDescription> GetAddInControlDescriptions(object context)
        {
            var addInControlDescriptions = new List<IAddInControlDescription>();
            if (context == null)
            {
                return addInControlDescriptions;
            }

            // A throwing add-in is logged and skipped, yet descriptions it yielded before the
            // exception stay in the result.
            foreach (var addIn in this.AddIns)
            {
                try
                {
                    var addInControlDescriptionsOfAddIn = addIn.GetControlDescriptions(context);

                    if (addInControlDescriptionsOfAddIn != null)
                    {
                        foreach (var addInControlDescription in addInControlDescriptionsOfAddIn)
                        {
                            addInControlDescriptions.Add(addInControlDescription);
                        }
                    }
                }
                catch (Exception exception)
                {
                    this.tracing.Exception("Collect add-in control descriptions failed.", exception);
                }
            }

            // Sort add-in descriptions by the display order.
            return addInControlDescriptions.OrderBy(description => description.DisplayOrder);
        }

        public TAddInControlType CreateControl<TAddInControlType>() where TAddInControlType : IAddInControl
        {
            // The first add-in implementing IAddInControlFactory decides the result even if it
            // returns null; only an exception moves the search on to the next one.
            foreach (var addIn in this.AddIns)
            {
                try
                {
                    var factory = addIn as IAddInControlFactory;
                    if (factory != null)
                    {
                        return factory.CreateControl<TAddInControlType>();
                    }
                }
                catch (Exception exception)
                {
                    this.tracing.Exception("Can not create add-in control.", exception);
                }
            }

            // Reached when no add-in is a factory or every factory threw; for a class type this is
            // null.
            return default(TAddInControlType);
        }

        public void RegisterAddInFiles(string addInDirectoryPath)
        {
            this.tracing.EnterService(addInDirectoryPath);
            DirectoryInfo requestedProgramDirectory = new DirectoryInfo(addInDirectoryPath);

            // A missing directory is not an error; nothing is registered.
            if (!requestedProgramDirectory.Exists)
            {
                this.tracing.LeaveService();
                return;
            }

            // Only the directory itself is searched, not its subdirectories.
            FileInfo[] assemblyFiles = requestedProgramDirectory.GetFiles("*.dll");

            foreach (FileInfo assemblyFile in assemblyFiles)
            {
                try
                {
                    // A DLL that is not a managed assembly throws here and is logged and skipped.
                    Assembly assembly = Assembly.LoadFrom(assemblyFile.FullName);

                    this.RegisterAssembly(assembly);
                }
                catch (Exception exception)
                {
                    this.tracing.Exception("Exception during registration of add-in dll occurred.", exception);
                }
            }
            this.tracing.LeaveService();
        }
    }
}
