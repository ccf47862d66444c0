namespace Lanrovel.EASYStarter
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    using Lanrovel.Adapters.Communication.Simulation;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.Configuration.Contracts.Model;
    using Lanrovel.Engineering.Configuration.Contracts.Services;
    using Lanrovel.Engineering.Core;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services.Identification;
    using Lanrovel.Engineering.ProjectManager.Contracts.Services;

    /// <summary>
    /// EASY Starter's start: the engineering system as <see cref="Initializer"/> starts it, the
    /// device descriptions, strategy libraries and simulated devices found beside the exe, a
    /// project with the devices the adapters offer, and the main form as the system's main.
    /// </summary>
    public static class Program
    {
        public const string Title = "EASY Starter";

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(Start());
        }

        /// <summary>Starts the engineering system and creates the main form.</summary>
        public static MainForm Start()
        {
            var folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            Initializer.StartEngineeringSystem(Title);

            // As the Application Loader does: the description folder beside the exe unless one is
            // configured, and the strategies of every strategy library beside the exe.
            var configuration = SystemManager.GetService<IConfiguration>();
            if (configuration.GetValue("DescriptionFileFolderPath", "default") == "default")
            {
                configuration.SetValue(StorageOption.ApplicationUser, "DescriptionFileFolderPath", Path.Combine(folder, "LXD"));
            }

            SystemManager.GetService<IDescriptionManager>().LoadDescriptionIndex();
            foreach (var file in Directory.GetFiles(folder, "*StrategyLibrary*.dll"))
            {
                try
                {
                    SystemManager.RegisterStrategyComponents(Assembly.LoadFrom(file));
                }
                catch (Exception)
                {
                    // A library that cannot be loaded brings no strategies.
                }
            }

            // The communication hands on the data changes of the adapters registered once it has started.
            SystemManager.GetService<ICommunication>();
            SystemManager.GetService<ICommunicationAdapterPool>().Register(new CommunicationAdapterSimulation { ConfigDirectory = new DirectoryInfo(Path.Combine(folder, "Simulation")) });
            SystemManager.GetService<IProjectManager>().CurrentProject = SystemManager.GetService<IObjectFactory>().CreateProject(Title);
            AddAvailableDevices();

            var mainForm = new MainForm();
            SystemManager.Initialize(mainForm);
            return mainForm;
        }

        /// <summary>
        /// Identifies the device behind each connection of the available channels and adds the
        /// identified ones to the project, as the Application Loader's device search does.
        /// </summary>
        private static void AddAvailableDevices()
        {
            var communication = SystemManager.GetService<ICommunication>();
            var identification = SystemManager.GetService<IIdentification>();
            var applicationLogic = SystemManager.GetService<IApplicationLogic>();
            foreach (IChannel channel in SystemManager.GetService<ICommunicationAdapterPool>().GetAvailableChannels())
            {
                if (communication.Open(channel).HasError)
                {
                    continue;
                }

                foreach (IConnection connection in communication.GetAvailableConnections(channel))
                {
                    if (communication.Open(connection).HasError || applicationLogic.IsConnectionInUse(connection))
                    {
                        continue;
                    }

                    var result = identification.Identify(connection, null);
                    if (result.ResponseReceived && result.SelectedDescription != null)
                    {
                        applicationLogic.AddDevice(result);
                    }
                }
            }
        }
    }
}
