using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.Device.Description;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Combines basic <see cref="Application"/> services.
    /// </summary>
    /// <remarks>
    /// <see cref="Application"/> objects are optional for <see cref="Device"/> objects. The devices
    /// only have a direct dependency to the <see cref="ApplicationDescription"/> interface. If
    /// <see cref="Application"/> objects should be used then this component could be used to manage
    /// them.
    /// </remarks>
    [Component]
    class ApplicationManager : IApplicationManager
    {
        #region Fields
        /// <summary>
        /// Tracing is fixed at construction; the two services below are filled in later by
        /// injection.
        /// </summary>
        private readonly ITracing tracing;

        private IProjectManager projectManager;

        private IObjectFactory objectFactory;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationManager"/> class.
        /// </summary>
        public ApplicationManager()
        {
            // Obtained from SystemManager rather than injected, so tracing works even before the
            // dependencies are injected.
            this.tracing = SystemManager.GetTracing(this);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the <see cref="IProjectManager"/> service (injected).
        /// </summary>
        [Dependency]
        public IProjectManager ProjectManager
        {
            get
            {
                // Lazy injection: if Unity has not set the property yet, InjectServices fills this
                // instance's dependencies on first read, and later reads return the stored value.
                if (this.projectManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.projectManager;
            }

            set
            {
                this.projectManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IObjectFactory"/> service (injected).
        /// </summary>
        [Dependency]
        public IObjectFactory ObjectFactory
        {
            get
            {
                // Same lazy injection as ProjectManager; either getter injects all dependencies of
                // this instance.
                if (this.objectFactory == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.objectFactory;
            }

            set
            {
                this.objectFactory = value;
            }
        }
        #endregion

        #region IApplicationManager
        /// <summary>
        /// Gets the assigned <see cref="Application"/> object for the indicated <see cref="Device"/>.
        /// </summary>
        /// <param name="device">The indicated device.</param>
        /// <returns>The assigned application object, or <c>null</c> if the device has no assigned
        /// application.</returns>
        public IApplication GetApplication(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            IApplication application = null;

            // Only the first application found is returned and any further ones are ignored; an
            // empty collection gives null rather than an exception.
            ReadOnlyCollection<IApplication> applications = this.ProjectManager.GetElementsByType<IApplication>(device, false);
            if (applications.Count > 0)
            {
                application = applications[0];
            }

            this.tracing.LeaveService(application);
            return application;
        }

        /// <summary>
        /// Gets the <see cref="Device"/> object for which the indicated <see cref="Application"/>
        /// object is assigned.
        /// </summary>
        /// <param name="application">The indicated application object.</param>
        /// <returns>The device which has the application assigned, or <c>null</c> if the application
        /// is not assigned to a device.</returns>
        public IDevice GetDevice(IApplication application)
        {
            this.tracing.EnterService(application);

            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            // The "as" cast yields null both when there is no parent and when the parent is not a
            // device, so both cases read as "not assigned".
            IDevice device = this.ProjectManager.GetParent(application) as IDevice;

            this.tracing.LeaveService(device);
            return device;
        }

        /// <summary>
        /// Inserts a new <see cref="Application"/> in front of the indicated <see cref="Device"/>.
        /// </summary>
        /// <param name="description">The <see cref="ApplicationDescription"/> which is the template
        /// for the new application.</param>
        /// <param name="device">The indicated device.</param>
        /// <returns>The freshly inserted application object.</returns>
        public IApplication InsertApplication(IApplicationDescription description, IDevice device)
        {
            this.tracing.EnterService(description, device);

            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Any description that is not an LxdApplicationDescription throws InvalidCastException
            // here.
            LxdApplicationDescription lxdApplicationDescription = (LxdApplicationDescription)description;
            // A preview description is resolved first, because LxdApplication is read from it in
            // the next step to create the object.
            if (lxdApplicationDescription.IsPreview)
            {
                lxdApplicationDescription.ResolvePreview();
            }

            IApplication application = this.ObjectFactory.CreateDeviceApplication(lxdApplicationDescription.LxdApplication);
            // The application is inserted into the project before the description is attached, so
            // the data element belongs to an element already under the device.
            this.ProjectManager.Insert(device, application);
            DescriptionDataElement.GetInstance(application).Description = description;

            this.tracing.LeaveService(application);
            return application;
        }

        /// <summary>
        /// Gets a value indicating whether the indicated <see cref="Device"/> supports applications
        /// (means that an <see cref="IApplicationIdentification"/> strategy is available).
        /// </summary>
        /// <param name="device">The indicated device.</param>
        /// <returns><c>true</c> if the device supports applications; otherwise <c>false</c>.</returns>
        public bool ApplicationSupportedBy(IDevice device)
        {
            this.tracing.EnterService(device);

            bool supported = false;

            // A missing strategy manager gives false instead of an exception; support means only
            // that an identification strategy exists for the device.
            var deviceStrategyManager = SystemManager.GetService<IDeviceStrategyManager>();
            if (deviceStrategyManager != null)
            {
                var strategy = deviceStrategyManager.GetStrategy<IApplicationIdentification>(device);
                if (strategy != null)
                {
                    supported = true;
                }
            }

            this.tracing.LeaveService(supported);
            return supported;
        }
        #endregion
    }
}
