using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.EditorFacade.Logging;
using DoubleNumberSet = global::Lanrovel.Motion.Implementations.Session.NumberSystem.DoubleNumberSet;
using ViewService = global::Lanrovel.Motion.Implementations.View.ViewService;

namespace Lanrovel.Motion.Implementations.EditorFacade.View
{
    /// <summary>
    /// The cam editor's session, as SessionLoader loads it from the presenter module: it holds the
    /// model the editor works on (CamTrackModel), hands the views their presenters (the container
    /// and the toolbar presenter, whose commands change that model), the view service that checks
    /// and saves the PLC's data, and the number set the editor computes in.
    /// </summary>
    public class Presenter : ISession
    {
        private readonly List<IPresenter> presenters = new List<IPresenter>();
        private readonly List<IService> services = new List<IService>();
        private readonly Dictionary<string, object> numberSets = new Dictionary<string, object>();
        private bool initialized;
        private Permission userPermission;

        public event EventHandler<UserPermissionChangedEventArgs> UserPermissionChanged;

        /// <summary>
        /// The model of this session's cam track.
        /// </summary>
        public CamTrackModel Model { get; private set; }

        public ILogger Logger { get; private set; }

        /// <summary>
        /// The number set the editor computes in: the double number set.
        /// </summary>
        public object NumberSet => numberSets[nameof(DoubleNumberSet)];

        /// <summary>
        /// Creates the session's model, presenters and services. The loader names the presenter
        /// module, the language and the manager configuration; this session's presenters and
        /// services are its own, so they select nothing. Only the first call takes effect.
        /// </summary>
        public void Initialize(string presenterConfig, string serviceConfig, string managerConfig, ILogger logger)
        {
            if (initialized)
            {
                return;
            }

            Logger = logger;
            Model = new CamTrackModel();
            numberSets[nameof(DoubleNumberSet)] = new DoubleNumberSet();
            presenters.Add(new ContainerPresenter(Model));
            presenters.Add(new ToolBarPresenter(Model));
            foreach (var presenter in presenters)
            {
                presenter.Initialize(this);
            }

            services.Add(new ViewService());
            initialized = true;
        }

        /// <summary>
        /// The session's presenter of that type; default where the session has none.
        /// </summary>
        public T GetPresenter<T>() where T : IPresenter
        {
            return presenters.OfType<T>().FirstOrDefault();
        }

        public T GetService<T>() where T : IService
        {
            return services.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The session has no managers: its presenters keep their own commands.
        /// </summary>
        public T GetManager<T>() where T : IManager
        {
            return default(T);
        }

        /// <summary>
        /// A number set by its name; an unknown name throws KeyNotFoundException.
        /// </summary>
        public object GetNumberSetByName(string factoryName)
        {
            return numberSets[factoryName];
        }

        /// <summary>
        /// UserPermissionChanged reports each change, with the new value.
        /// </summary>
        public Permission UserPermission
        {
            get => userPermission;
            set
            {
                if (userPermission == value)
                {
                    return;
                }

                userPermission = value;
                UserPermissionChanged?.Invoke(this, new UserPermissionChangedEventArgs { Permission = value });
            }
        }
    }
}
