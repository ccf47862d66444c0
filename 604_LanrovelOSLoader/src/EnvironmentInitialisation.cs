/*
 * Brings up the loader's runtime. It initialises the SystemManager service registry if needed and
 * registers this process with the module repository. It then loads and starts implementations,
 * collects add-ins, configures tracing, registers strategy libraries and installs communication
 * adapters. InitializeEnvironment drives the whole sequence, and the private helpers scan folders
 * next to the executable and load assemblies by reflection. Add-in instances go into a static list
 * shared by the process and exposed read-only through AddIns. Most load steps catch and log their
 * own exceptions, so a failing file or missing folder does not end the sequence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.Adapters.Communication.GDD;
using Lanrovel.Adapters.Communication.GDD.Contracts;
using Lanrovel.Adapters.Communication.SOLTANO;
using Lanrovel.Adapters.Communication.OpcUa;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Adapter;
using Lanrovel.Engineering.Certificates.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Xceed.SSH.Client;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.OSLoader.Contracts;

namespace Lanrovel.OSLoader
{
  internal class EnvironmentInitialisation
  {
    /// <summary>
    /// Static, so add-ins gathered by any instance are shared process-wide. Each
    /// InitializeEnvironment call appends again and never clears or de-duplicates the list.
    /// </summary>
    private static readonly List<IDeveloperControl> addIns = new List<IDeveloperControl>();
    /// <summary>
    /// Assigned early in InitializeEnvironment; LoadAddInImplementations and every catch block
    /// below dereference it, so it must be set before they run.
    /// </summary>
    private ITracing tracing;
    internal static OldStyleLogFile LogFile;
    internal static bool DisableCodeBasedChecks;
    internal static bool ReReadVersionInBatchMode;
    internal static bool NoCodeAccess;
    internal static bool SupportI950OpcUa;

    public static ICollection<IDeveloperControl> AddIns
    {
      get
      {
        // AsReadOnly wraps the live list rather than copying it, so callers see add-ins added
        // after they read the property but cannot add their own.
        return (ICollection<IDeveloperControl>) EnvironmentInitialisation.addIns.AsReadOnly();
      }
    }

    public void InitializeEnvironment(object app)
    {
      // Every folder used below (add-ins, trace config, strategy libraries, GDD drivers) is
      // resolved relative to the executable's directory.
      FileInfo fileInfo = new FileInfo(Application.ExecutablePath);
      DirectoryInfo directory = fileInfo.Directory;
      // Initialises SystemManager only once. A non-null app that is not ISynchronizeInvoke still
      // ends up as null through the as-cast.
      if (!SystemManager.IsInitialized)
      {
        ISynchronizeInvoke app1 = app as ISynchronizeInvoke;
        SystemManager.Initialize(app != null ? app1 : (ISynchronizeInvoke) null);
      }
      // Must follow initialisation, because the logging in every following catch block depends on
      // this object.
      this.tracing = SystemManager.GetTracing((object) this);
      try
      {
        // A connection failure is only logged; GetService may then return null, which skips
        // process registration.
        SystemManager.ConnectService<IModuleRepositoryServer>();
      }
      catch (Exception ex)
      {
        this.tracing.Exception(ex);
      }
      IModuleRepositoryServer service = SystemManager.GetService<IModuleRepositoryServer>();
      if (service != null)
      {
        try
        {
          service.RegisterProcess(Process.GetCurrentProcess().Id);
        }
        catch (Exception ex)
        {
          this.tracing.Exception(ex);
        }
      }
      // The directory may be null here, and each implementation-loading failure is routed to the
      // tracing callback instead of aborting. Services are loaded, started, and only then injected
      // into this instance.
      SystemManager.LoadImplementations(directory != null ? directory.FullName : (string) null, (Action<Exception>) (ex => this.tracing.Exception("Implementation loader failed.", ex)));
      SystemManager.Startup();
      SystemManager.InjectServices((object) this);
      if (directory != null)
      {
        // Add-ins are loaded before tracing is configured, so their trace output follows the
        // adapter's initial settings.
        this.LoadAddInImplementations(Path.Combine(directory.FullName, "FirmwareLoaderAddIns"));
        FileInfo fileInfo1 = new FileInfo(Path.Combine(directory.FullName, "TraceConfig.xml"));
        // Without TraceConfig.xml every trace level is switched off. With it, only the levels
        // named in the file change.
        if (fileInfo1.Exists)
          EnvironmentInitialisation.InitTracing(fileInfo1.FullName);
        else
          EnvironmentInitialisation.SwitchOffTracing();
      }
      if (directory != null)
      {
        // Matches files whose name contains "StrategyLibrary" anywhere and ends in ".dll",
        // ignoring case. For example, "MyStrategyLibrary.DLL" matches and "StrategyLibrary.pdb"
        // does not.
        FileInfo[] array = ((IEnumerable<string>) Directory.GetFiles(directory.FullName)).Select<string, FileInfo>((Func<string, FileInfo>) (filePath => new FileInfo(filePath))).Where<FileInfo>((Func<FileInfo, bool>) (fi =>
        {
          if (fi.Name.IndexOf("StrategyLibrary", StringComparison.OrdinalIgnoreCase) >= 0)
            return fi.Name.EndsWith(".DLL", StringComparison.OrdinalIgnoreCase);
          return false;
        })).ToArray<FileInfo>();
        foreach (FileInfo fileInfo1 in array)
        {
          // Each library is loaded by exact path and registered separately, so one failing file is
          // logged and the rest are still tried.
          try
          {
            SystemManager.RegisterStrategyComponents(Assembly.LoadFile(fileInfo1.FullName));
          }
          catch (Exception ex)
          {
            this.tracing.Exception(ex);
          }
        }
      }
      ICommunication service1 = SystemManager.GetService<ICommunication>();
      ICommunicationAdapterPool service2 = SystemManager.GetService<ICommunicationAdapterPool>();
      // Adapters are registered only when ICommunication is present. The GDD adapter also needs
      // the GDDrivers folder, while OPC UA and SOLTANO are always added here.
      if (service1 != null)
      {
        CommunicationAdapterGdd communicationAdapterGdd = new CommunicationAdapterGdd();
        if (directory != null)
        {
          DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(directory.FullName, "GDDrivers"));
          if (directoryInfo.Exists)
          {
            // The drivers are materialised into a list so the same set is registered on the
            // adapter and then logged. They are registered on the adapter before the adapter joins
            // the pool.
            IList<IDriver> list = (IList<IDriver>) communicationAdapterGdd.LoadDrivers(directoryInfo.FullName).ToList<IDriver>();
            communicationAdapterGdd.Register((IEnumerable<IDriver>) list);
            service2.Register((ICommunicationAdapter) communicationAdapterGdd);
            this.tracing.Debug("Communication adapter {0} registered", (object) list);
          }
          else
            this.tracing.Debug("Direct driver directory is missing");
        }
        // The OPC UA adapter receives whatever ICertificatesManager the registry currently
        // returns.
        service2.Register((ICommunicationAdapter) new CommunicationAdapterOpcUa(SystemManager.GetService<ICertificatesManager>()));
        service2.Register((ICommunicationAdapter) new CommunicationAdapterSoltano());
      }
      // Runs after the adapter block, whether or not ICommunication was found.
      Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";
    }

    /// <summary>
    /// Gets all types from an assembly that can be loaded.
    /// </summary>
    /// <param name="assembly">The assmebly to search.</param>
    /// <returns>Returns the loadable types in the specified assembly.</returns>
    private IEnumerable<Type> GetLoadableTypes(Assembly assembly)
    {
      // The null check fires at call time, before any type enumeration.
      if (null == assembly)
        throw new ArgumentNullException("assembly");
      try
      {
        return (IEnumerable<Type>) assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException ex)
      {
        // A partial load leaves null slots in ex.Types for the types that failed. Filtering them
        // keeps the types that did load usable, and the filtering is deferred until the caller
        // enumerates.
        return ((IEnumerable<Type>) ex.Types).Where<Type>((Func<Type, bool>) (t => t != (Type) null));
      }
    }

    /// <summary>
    /// Loads the file at driverFile by exact path and adapts a SOLTANO driver to the GDD driver
    /// contract through SoltanoWrapper. Activator.CreateInstance needs a public parameterless
    /// constructor; otherwise the exception is caught and null is returned.
    /// </summary>
    private Lanrovel.Adapters.Communication.GDD.Contracts.IDriver GetGddDriverFromSoltanoDriver(string driverFile)
    {
      try
      {
        foreach (Type type in this.GetLoadableTypes(Assembly.LoadFile(driverFile)))
        {
          // The first public concrete class implementing the SOLTANO driver interface wins. The result
          // is null when none matches or anything throws.
          if (type.IsClass && type.IsPublic && (!type.IsAbstract && typeof (Soltano.Driver.Contracts.IDriver).IsAssignableFrom(type)))
            return (Lanrovel.Adapters.Communication.GDD.Contracts.IDriver) new SoltanoWrapper(Activator.CreateInstance(type) as Soltano.Driver.Contracts.IDriver);
        }
        return (Lanrovel.Adapters.Communication.GDD.Contracts.IDriver) null;
      }
      catch (Exception ex)
      {
        Console.WriteLine((object) ex);
        return (Lanrovel.Adapters.Communication.GDD.Contracts.IDriver) null;
      }
    }

    private void LoadAddInImplementations(string addInImplementationsDirectoryPath)
    {
      this.tracing.EnterMethod(new object[1]
      {
        (object) addInImplementationsDirectoryPath
      });
      try
      {
        foreach (string file in Directory.GetFiles(addInImplementationsDirectoryPath))
        {
          FileInfo fileInfo = new FileInfo(file);
          // Accepts names such as "FirmwareLoaderAddIn.Demo.dll". Because the prefix ends in a
          // dot, "FirmwareLoaderAddIn.dll" itself also matches.
          if (fileInfo.Name.ToUpperInvariant().StartsWith("FIRMWARELOADERADDIN.", StringComparison.OrdinalIgnoreCase) && fileInfo.Name.ToUpperInvariant().EndsWith(".DLL", StringComparison.OrdinalIgnoreCase))
          {
            try
            {
              Assembly assemblyFrom = Assembly.LoadFrom(fileInfo.FullName);
              if (assemblyFrom != (Assembly) null)
              {
                // Unlike GetLoadableTypes, GetTypes throws here on a partial load, and that skips
                // the whole file through the per-file catch.
                foreach (Type type in assemblyFrom.GetTypes())
                {
                  if (type.IsClass && !type.IsAbstract)
                  {
                    // GetInterfaces includes inherited interfaces, so each concrete class
                    // implementing IDeveloperControl yields exactly one instance. The query is
                    // lazy, so the instance is created inside the following foreach.
                    IEnumerable<object> objects = ((IEnumerable<Type>) type.GetInterfaces()).Where<Type>((Func<Type, bool>) (interfaceType => interfaceType == typeof (IDeveloperControl))).Select<Type, object>((Func<Type, object>) (interfaceType => Activator.CreateInstance(type)));
                    // If a constructor throws partway through a file, instances already added from
                    // that file stay in the list.
                    foreach (IDeveloperControl developerControl in objects.OfType<IDeveloperControl>())
                      EnvironmentInitialisation.addIns.Add(developerControl);
                  }
                }
              }
            }
            catch (Exception ex)
            {
              this.tracing.Exception("AddIn loading failed.", ex);
            }
          }
        }
      }
      catch (FileNotFoundException ex)
      {
        // Both handlers cover only the directory listing. After either one, LeaveMethod still
        // runs; any other exception from GetFiles propagates and skips it.
        this.tracing.Exception("No file in AddIn directory.", (Exception) ex);
      }
      catch (DirectoryNotFoundException ex)
      {
        this.tracing.Exception("No AddIn directory.", (Exception) ex);
      }
      this.tracing.LeaveMethod(new object[0]);
    }

    /// <summary>
    /// Switches off tracing.
    /// </summary>
    private static void SwitchOffTracing()
    {
      try
      {
        // Only a TracingBase adapter exposes these switches. Any other adapter type is left
        // untouched.
        TracingBase currentTraceAdapter = SystemManager.CurrentTraceAdapter as TracingBase;
        if (currentTraceAdapter != null)
        {
          currentTraceAdapter.IsDebugEnabled = false;
          currentTraceAdapter.IsWarnEnabled = false;
          currentTraceAdapter.IsInfoEnabled = false;
          currentTraceAdapter.IsErrorEnabled = false;
          currentTraceAdapter.IsFatalEnabled = false;
          currentTraceAdapter.IsMethodTraceEnabled = false;
          currentTraceAdapter.IsServiceTraceEnabled = false;
          DefaultTraceAdapter currentTraceAdapter1 = SystemManager.CurrentTraceAdapter as DefaultTraceAdapter;
          if (currentTraceAdapter1 != null)
            currentTraceAdapter1.AddNamespaceToFilter("NoValidEntryToPreventTracing");
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Initialize the tracing.
    /// </summary>
    private static void InitTracing(string filename)
    {
      try
      {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(filename);
        XmlElement documentElement = xmlDocument.DocumentElement;
        if (documentElement == null)
          return;
        XmlElement element = documentElement["Output"];
        if (element != null)
          Trace.Listeners.Add((TraceListener) new TextWriterTraceListener((Stream) File.OpenWrite(element.InnerText)));
        TracingBase currentTraceAdapter = SystemManager.CurrentTraceAdapter as TracingBase;
        if (currentTraceAdapter != null)
        {
          // Each setting is applied only when its element is present, and bool.Parse accepts
          // "true" or "false" in any case. If TraceDebug is "true" and TraceWarn is "yes", debug
          // is enabled, then the parse throws. The outer catch then leaves the remaining levels
          // and the namespace filters unchanged.
          element = documentElement["TraceDebug"];
          if (element != null)
            currentTraceAdapter.IsDebugEnabled = bool.Parse(element.InnerText);
          element = documentElement["TraceWarn"];
          if (element != null)
            currentTraceAdapter.IsWarnEnabled = bool.Parse(element.InnerText);
          element = documentElement["TraceInfo"];
          if (element != null)
            currentTraceAdapter.IsInfoEnabled = bool.Parse(element.InnerText);
          element = documentElement["TraceError"];
          if (element != null)
            currentTraceAdapter.IsErrorEnabled = bool.Parse(element.InnerText);
          element = documentElement["TraceFatal"];
          if (element != null)
            currentTraceAdapter.IsFatalEnabled = bool.Parse(element.InnerText);
          element = documentElement["TraceMethods"];
          if (element != null)
            currentTraceAdapter.IsMethodTraceEnabled = bool.Parse(element.InnerText);
          element = documentElement["TraceServices"];
          if (element != null)
            currentTraceAdapter.IsServiceTraceEnabled = bool.Parse(element.InnerText);
        }
        // GetElementsByTagName also finds nested elements, e.g.
        // <Namespaces><Namespace>Lanrovel.OSLoader</Namespace></Namespaces> adds one filter entry.
        // This applies only to a DefaultTraceAdapter.
        element = documentElement["Namespaces"];
        if (element == null)
          return;
        DefaultTraceAdapter currentTraceAdapter1 = SystemManager.CurrentTraceAdapter as DefaultTraceAdapter;
        if (currentTraceAdapter1 == null)
          return;
        // Each matching element's text is added as a separate filter entry, in document order.
        foreach (XmlElement elementsByTagName in element.GetElementsByTagName("Namespace"))
          currentTraceAdapter1.AddNamespaceToFilter(elementsByTagName.InnerText);
      }
      catch (Exception ex)
      {
      }
    }
  }
}
