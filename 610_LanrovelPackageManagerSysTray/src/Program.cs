/*
 * Entry point of the tray application. It loads the customization file next to the assembly, then
 * uses a named mutex built from the company key to keep one instance per key. The first instance
 * listens on a named pipe for a close request, initializes the services and runs a message loop
 * with a tray icon until the close request ends it. A later instance started with "-close" sends
 * that request over the pipe; any other later start exits without effect.
 */
namespace Lanrovel.PackageManagerSysTray
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Threading;
	using System.Windows.Forms;
	using Lanrovel.Engineering;
	using Lanrovel.Engineering.Customization;
	using Lanrovel.Engineering.Customization.Contracts.Services;

	internal static class Program
	{
		private static TrayIconManager trayIcon;

		[STAThread]
		private static int Main(string[] args)
		{
			ICustomization customization;
			try
			{
				customization = new Customization(GetCustomizationFile());
				Engineering.SystemManager.RegisterInstance(customization);
			}
			catch (CustomizationException)
			{
				// A customization failure ends startup with exit code -1 before any mutex or pipe
				// exists.
				Application.Exit();
				return -1;
			}

			EventLogging.CurrentEventSource = EventSource.PackageManager;

			bool createdNew;

			string companyNameKey = customization.CompanyNameKey;
			// For a key K, the mutex is named "K.PackageManagerSysTray" and the pipe
			// "KPackageManagerSysTray".
			string mutexName = string.Format(CultureInfo.InvariantCulture, "{0}.PackageManagerSysTray", companyNameKey);
			string servicePipeName = string.Format(CultureInfo.InvariantCulture, "{0}PackageManagerSysTray", companyNameKey);

			using (new Mutex(true, mutexName, out createdNew))
			{
				if (createdNew)
				{
					// "-close" on the first instance has nothing to close, so it exits at once
					// with 0.
					if (CloseRequested(args))
						return 0;

					var singleApplicationManager = new SingleApplicationManager();
					singleApplicationManager.InitializeReceiver(servicePipeName);
					// DoClose ends the message loop started by Application.Run below.
					SingleApplicationManager.DoClose += SingleApplicationManager_DoClose;

					Application.EnableVisualStyles();
					Application.SetCompatibleTextRenderingDefault(false);

					if (Path.GetDirectoryName(Application.ExecutablePath) == null)
						return -99;

					try
					{
						PackageManagerSysTrayStartUp.InitializeEnvironment(new FileInfo(Application.ExecutablePath), null);
					}
					catch (Engineering.Settings.Contracts.CustomSettingsException)
					{
						// exception may occur if installation of command line interface tools is not desired
						// ignore it
					}

					trayIcon = new TrayIconManager();
					// Only the first argument is checked, case-insensitively; "-development" in
					// any later position is ignored.
					bool development = args.Length > 0 && string.Compare("-development", args[0], StringComparison.OrdinalIgnoreCase) == 0;
					trayIcon.InitializeTrayIcon(development);

					// Runs without a main form, so only Application.Exit in
					// SingleApplicationManager_DoClose ends this loop.
					Application.Run();

					return 0;
				}
				else
				{
					if (CloseRequested(args))
					{
						SingleApplicationManager.CloseApplication(servicePipeName);
					}
				}
			}
			return 0;
		}

		private static FileInfo GetCustomizationFile()
		{
			string executableDirectory = Path.GetDirectoryName(typeof(Program).Assembly.CodeBase.Replace("file:///", ""));
			if (executableDirectory == null)
				throw new DirectoryNotFoundException("Directory of executable cannot be evaluated");

			return new FileInfo(Path.Combine(executableDirectory, "Customization\\Customization.xml"));
		}

		private static bool CloseRequested(string[] args)
		{
			return args.Length > 0 && string.Compare(args[0], "-close", StringComparison.OrdinalIgnoreCase) == 0;
		}

		private static void SingleApplicationManager_DoClose(object sender, EventArgs e)
		{
			if (trayIcon != null)
			{
				// The tray icon is disposed before the loop ends; it is null if the close arrives
				// before the icon is created.
				trayIcon.Dispose();
			}

			Application.Exit();
		}
	}
}
