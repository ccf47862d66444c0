/*
 * Keeps an XML configuration file for a tunnel server in step with the connections in use. Each
 * connection path is remembered in an in-memory list. The first dot-separated segment of the path,
 * minus its first four characters, yields a server ID, a tunnel URL and an item prefix, so
 * connections sharing that segment share one Server element. Every add or remove reloads the file
 * through OpenServerConfiguration and edits its single Servers element; SaveConfiguration then
 * writes the file, signals the named reload events and waits a second. The file location comes
 * from an install directory in the registry, and a template is written when the file is missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using Lanrovel.Engineering;
using Microsoft.Win32;

namespace Lanrovel.Adapters.Communication.Opc
{
  public class OpcTunnelConfiguration
  {
    private readonly ITracing tracing;

    /// <summary>
    /// Holds one entry per connection path. ConfigurationCreated marks entries whose Server element
    /// was written, and only those keep a shared element alive when another path is removed.
    /// </summary>
    private readonly ConnectionList configuredConnections = new ConnectionList();

    /// <summary>
    /// Cached once the registry yields an install directory. It stays null otherwise, and then no
    /// file changes are made.
    /// </summary>
    private string configFileName;

    private const string EasyStarterIdPrefix = "EASY_STARTER_to_IPC";

    private const string ServerElementName = "Server";

    private const string IdAttributeName = "ID";

    private const string registryKeySoftware = "SOFTWARE\\Lanrovel\\Lanrovel Alrotec OPC Tunnel";

    /// <summary>
    /// Access mask passed to OpenEvent before SetEvent is called.
    /// </summary>
    private const uint GenericWrite = 0x40000000;

    /// <summary>
    /// Template written when the file is missing. It contains exactly one Servers element, which
    /// OpenServerConfiguration requires, and no Server entries.
    /// </summary>
    private const string ConfigFileContent =
      "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
      "\t\t<OCT xmlns=\"http://www.softing.com/OCT/V1.30\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.softing.com/OCT/V1.30 OCT.xsd\">\r\n" +
      "\t\t<Trace>\r\n" +
      "\t\t\t<TraceFile />\r\n" +
      "\t\t</Trace>\r\n" +
      "\t\t<Settings>\r\n" +
      "\t\t\t<Identity />\r\n" +
      "\t\t\t<SystemItems />\r\n" +
      "\t\t\t<Users />\r\n" +
      "\t\t</Settings>\r\n" +
      "\t\t<Servers>\r\n" +
      "\t\t\t<Settings>\r\n" +
      "\t\t\t<SystemItems />\r\n" +
      "\t\t\t</Settings>\r\n" +
      "\t\t\t<FilterFile Path=\"\" />\r\n" +
      "\t\t</Servers>\r\n" +
      "\t\t<Storage>\r\n" +
      "\t\t<Settings>\r\n" +
      "\t\t<SystemItems />\r\n" +
      "\t\t</Settings>\r\n" +
      "\t\t<StorageFile Path=\"Storage.txt\" />\r\n" +
      "\t\t\t </Storage>\r\n" +
      "\t\t</OCT>";

    public OpcTunnelConfiguration()
    {
      this.tracing = SystemManager.GetTracing(this);
    }

    public void AddConnection(string connectionPath)
    {
      this.tracing.EnterMethod(connectionPath);

      // A path already in the list is ignored, so repeated adds neither duplicate entries nor
      // rewrite the file.
      if (this.configuredConnections.Contains(connectionPath))
      {
        this.tracing.LeaveMethod();
        return;
      }

      XmlElement serverConfiguration = this.OpenServerConfiguration();

      // Without a known configuration file, the connection is not recorded at all.
      if (serverConfiguration == null)
      {
        this.tracing.LeaveMethod();
        return;
      }

      // Example: the path "abcdA_B.Item" has first segment "abcdA_B", so ServerId is
      // "EASY_STARTER_to_IPC_A_B". A first segment shorter than four characters makes Substring
      // throw.
      ConnectionConfiguration configuration = new ConnectionConfiguration(connectionPath, false);

      if (configuration.ServerId == null)
      {
        this.tracing.LeaveMethod();
        return;
      }

      this.tracing.Debug("Add configuration");

      this.configuredConnections.Add(configuration);

      // A second path with the same first segment finds the element already present and only
      // refreshes its attributes, so each server appears once in the file.
      if (this.GetServerIds(serverConfiguration).Contains(configuration.ServerId))
      {
        this.UpdateConnectionAttributes(serverConfiguration, configuration.ServerId);
      }
      else
      {
        this.AddServerElement(serverConfiguration, connectionPath, configuration.ServerId);
      }

      // Marked only after the element exists, so that RemoveConnection and ClearConnections count
      // this entry as owning the element.
      configuration.ConfigurationCreated = true;
      this.SaveConfiguration(serverConfiguration);

      this.tracing.LeaveMethod();
    }

    public void RemoveConnection(string connectionPath)
    {
      this.tracing.EnterMethod(connectionPath);
      // The single-argument form always removes the Server element when no other created entry
      // still needs it.
      this.RemoveConnection(connectionPath, false);
      this.tracing.LeaveMethod();
    }

    public void RemoveConnection(string connectionPath, bool leaveConfiguration)
    {
      this.tracing.EnterMethod(connectionPath, leaveConfiguration);

      ConnectionConfiguration configuration = this.configuredConnections[connectionPath];

      if (configuration == null)
      {
        this.tracing.LeaveMethod();
        return;
      }

      XmlElement serverConfiguration = this.OpenServerConfiguration();

      // When the file is unknown, the entry stays in the list, because this return comes before
      // the removal.
      if (serverConfiguration == null)
      {
        this.tracing.LeaveMethod();
        return;
      }

      this.configuredConnections.Remove(connectionPath);

      // With leaveConfiguration, the entry is forgotten but its Server element stays in the file.
      // A later removal of another path on the same server can still delete it.
      if (leaveConfiguration)
      {
        this.tracing.LeaveMethod();
        return;
      }

      // Entries from other paths with the same server ID keep the shared element. It is removed
      // only when none of them has ConfigurationCreated set.
      bool serverStillNeeded = false;

      foreach (ConnectionConfiguration connection in this.configuredConnections)
      {
        if (connection.ConfigurationCreated && connection.ServerId == configuration.ServerId)
        {
          serverStillNeeded = true;
          break;
        }
      }

      if (!serverStillNeeded)
      {
        this.tracing.Debug("Remove server element");

        // The file is saved only if an element was actually removed, which avoids the write, the
        // reload signal and the one-second wait.
        if (this.RemoveServerElement(serverConfiguration, configuration.ServerId))
        {
          this.SaveConfiguration(serverConfiguration);
        }
      }

      this.tracing.LeaveMethod();
    }

    public void ClearConnections()
    {
      this.tracing.EnterMethod();

      if (this.configuredConnections.Count == 0)
      {
        this.tracing.LeaveMethod();
        return;
      }

      XmlElement serverConfiguration = this.OpenServerConfiguration();

      if (serverConfiguration == null)
      {
        this.tracing.LeaveMethod();
        return;
      }

      List<string> servers = new List<string>();

      // Collects each server ID once, so an element shared by several paths is removed only once
      // and the file is saved a single time.
      foreach (ConnectionConfiguration connection in this.configuredConnections)
      {
        if (connection.ConfigurationCreated && !servers.Contains(connection.ServerId))
        {
          servers.Add(connection.ServerId);
        }
      }

      foreach (string id in servers)
      {
        this.RemoveServerElement(serverConfiguration, id);
      }

      if (servers.Count > 0)
      {
        this.SaveConfiguration(serverConfiguration);
      }

      // The list is cleared only after the file was updated. When the file cannot be opened, the
      // entries remain.
      this.configuredConnections.Clear();

      this.tracing.LeaveMethod();
    }

    private XmlElement OpenServerConfiguration()
    {
      this.tracing.EnterMethod();

      if (this.ConfigFile == null)
      {
        this.tracing.LeaveMethod(null);
        return null;
      }

      // A missing file is replaced by the template before loading, so a new file always has its
      // Servers element.
      if (!this.ConfigFile.Exists)
      {
        this.CreateNewConfigFile();
      }

      XmlDocument document = new XmlDocument();
      // Each call reloads the file from disk. Edits to the returned element reach the file only
      // through SaveConfiguration on its OwnerDocument.
      document.Load(this.ConfigFile.FullName);

      XmlNodeList serversList = document.GetElementsByTagName("Servers");

      // Zero or several Servers elements throw, since the target for edits would be ambiguous.
      if (serversList == null || serversList.Count != 1)
      {
        throw new Exception(string.Format("Unexpected number of XML element 'Servers' in file <{0}>", this.ConfigFile));
      }

      this.tracing.LeaveMethod(serversList[0]);
      return serversList[0] as XmlElement;
    }

    private IEnumerable<string> GetServerIds(XmlElement serverConfiguration)
    {
      this.tracing.EnterMethod(serverConfiguration);

      List<string> ids = new List<string>();

      if (serverConfiguration.OwnerDocument == null)
      {
        // empty list
        return ids;
      }

      // GetElementsByTagName searches all descendants, and elements without an ID attribute are
      // skipped.
      foreach (XmlNode node in serverConfiguration.GetElementsByTagName(ServerElementName))
      {
        string id = ((XmlElement)node).GetAttribute(IdAttributeName);

        if (!string.IsNullOrEmpty(id))
        {
          ids.Add(id);
        }
      }

      this.tracing.LeaveMethod(ids);
      return ids;
    }

    private void AddServerElement(XmlElement serverConfiguration, string connectionPath, string serverId)
    {
      this.tracing.EnterMethod(serverConfiguration, connectionPath, serverId);

      if (serverConfiguration.OwnerDocument == null)
      {
        throw new ArgumentException("Server configuration is not part of an XML document");
      }

      string[] connectionTokens = connectionPath.Split('.');

      if (connectionTokens.Length < 1)
      {
        this.tracing.LeaveMethod();
        return;
      }

      // This uses the same derivation as ConnectionConfiguration.ServerId. For "abcdA_B.Item",
      // ipAddress is "A_B", the URL host becomes "A.B" with port 56765, and ItemPrefix becomes
      // "IPC:A_B".
      string ipAddress = connectionTokens[0].Substring(4);
      string serverIpAddress = ipAddress.Replace('_', '.');

      // Created in the Servers element's namespace so that the namespaced XPath in
      // UpdateConnectionAttributes can find it later.
      XmlElement serverElement = serverConfiguration.OwnerDocument.CreateElement("Server", serverConfiguration.NamespaceURI);
      serverElement.SetAttribute(IdAttributeName, serverId);
      serverElement.SetAttribute("URL", string.Format("tpda://{0}:{1}", serverIpAddress, 56765));
      serverElement.SetAttribute("ItemPrefix", string.Format("IPC:{0}", ipAddress));

      // The connection attributes are the defaults merged with any overrides from OCTConfig.txt.
      foreach (KeyValuePair<string, string> attribute in GetConnectionAttributes())
      {
        serverElement.SetAttribute(attribute.Key, attribute.Value);
      }

      serverConfiguration.AppendChild(serverElement);

      this.tracing.LeaveMethod();
    }

    private void UpdateConnectionAttributes(XmlElement serverConfiguration, string serverId)
    {
      this.tracing.EnterMethod(serverConfiguration, serverId);

      XmlDocument document = serverConfiguration.OwnerDocument;

      if (document == null)
      {
        this.tracing.LeaveMethod();
        return;
      }

      // Server elements live in the namespace of the Servers element, so the XPath needs a prefix
      // bound to it; an unprefixed name would not match them.
      XmlNamespaceManager nsmgr = new XmlNamespaceManager(document.NameTable);
      nsmgr.AddNamespace("oct", serverConfiguration.NamespaceURI);

      // Example: oct:Server[@ID='EASY_STARTER_to_IPC_A_B']. Only direct children of Servers are
      // searched.
      string xpathExpression = string.Format(CultureInfo.InvariantCulture, @"oct:{0}[@{1}='{2}']", ServerElementName, IdAttributeName, serverId);

      XmlElement serverElement = serverConfiguration.SelectSingleNode(xpathExpression, nsmgr) as XmlElement;

      if (serverElement != null)
      {
        foreach (KeyValuePair<string, string> attribute in GetConnectionAttributes())
        {
          serverElement.SetAttribute(attribute.Key, attribute.Value);
        }
      }

      this.tracing.LeaveMethod();
    }

    private bool RemoveServerElement(XmlElement serverConfiguration, string configurationId)
    {
      this.tracing.EnterMethod(serverConfiguration, configurationId);

      if (!this.GetServerIds(serverConfiguration).Contains(configurationId))
      {
        this.tracing.LeaveMethod(false);
        return false;
      }

      XmlNodeList xmlServers = serverConfiguration.GetElementsByTagName(ServerElementName);

      // Matches are collected first because the XmlNodeList is live, so removing nodes while
      // enumerating it would change the list being walked.
      List<XmlElement> removalControl = new List<XmlElement>();

      foreach (XmlElement xmlServer in xmlServers)
      {
        string id = xmlServer.GetAttribute(IdAttributeName);

        if (!string.IsNullOrEmpty(id) && id == configurationId)
        {
          removalControl.Add(xmlServer);
        }
      }

      foreach (XmlElement serverElement in removalControl)
      {
        serverConfiguration.RemoveChild(serverElement);
      }

      this.tracing.LeaveMethod(removalControl.Count > 0);
      // Returns whether anything was removed, which callers use to decide whether to save.
      return removalControl.Count > 0;
    }

    private void SaveConfiguration(XmlElement serverConfiguration)
    {
      this.tracing.EnterMethod(serverConfiguration);

      if (serverConfiguration.OwnerDocument != null)
      {
        // The whole document is written back to the file found via ConfigFile.
        serverConfiguration.OwnerDocument.Save(this.ConfigFile.FullName);
        this.SetConfigurationEvent();

        // Every save blocks the calling thread for one second after the signal.
        Thread.Sleep(1000);
      }

      this.tracing.LeaveMethod();
    }

    private IEnumerable<KeyValuePair<string, string>> GetConnectionAttributes()
    {
      this.tracing.EnterMethod();

      // Defaults, which any key in OCTConfig.txt replaces or extends.
      Dictionary<string, string> attributes = new Dictionary<string, string>
      {
        { "ProvideItems", "dynamic" }, 
        { "ConnectionCheckPeriod", "3000" }, 
        { "EstablishConnection", "always" }, 
        { "RequestTimeout", "5000" }
      };

      try
      {
        FileInfo assemblyFile = new FileInfo(Assembly.GetExecutingAssembly().Location);

        if (assemblyFile.Directory != null)
        {
          FileInfo configurationFile = new FileInfo(Path.Combine(assemblyFile.Directory.FullName, "OCTConfig.txt"));

          if (configurationFile.Exists)
          {
            TextReader reader = configurationFile.OpenText();
            string line;

            while ((line = reader.ReadLine()) != null)
            {
              // Lines are split on every '=', so "Key=a=b" stores "a" under "Key". Lines without
              // '=' are ignored, and later lines override earlier ones.
              string[] attributePair = line.Split('=');

              if (attributePair.Length >= 2)
              {
                attributes[attributePair[0]] = attributePair[1];
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure is only logged, and the defaults plus any keys read so far are still
        // returned.
        this.tracing.Exception("Reading OCT attributes failed.", ex);
      }

      this.tracing.LeaveMethod(attributes);
      return attributes;
    }

    private FileInfo ConfigFile
    {
      get
      {
        this.tracing.EnterMethod();

        // The registry is read again on each access until an install directory is found; after
        // that, the path is cached.
        if (this.configFileName == null)
        {
          RegistryKey key = RegistryReader.GetKeyFromLocalMachine(registryKeySoftware, false, true);

          if (key != null)
          {
            string installDir = key.GetValue("Installdir") as string;
            if (!string.IsNullOrEmpty(installDir))
            {
              this.configFileName = Path.Combine(installDir, "OCT.xml");
            }
          }
        }

        // A new FileInfo on each access keeps Exists current with the disk.
        FileInfo configFile = this.configFileName != null ? new FileInfo(this.configFileName) : null;

        this.tracing.LeaveMethod(configFile);
        return configFile;
      }
    }

    #region Configuration File

    internal void CreateNewConfigFile()
    {
      this.tracing.EnterMethod();

      // Uses the cached file name directly, so ConfigFile must have been read first, as
      // OpenServerConfiguration does. Any existing file is overwritten.
      StreamWriter configFile = new StreamWriter(this.configFileName);
      configFile.Write(ConfigFileContent);
      configFile.Close();

      this.tracing.LeaveMethod();
    }

    #endregion

    #region Notify OCT

    [DllImport("kernel32.dll", EntryPoint = "OpenEvent", SetLastError = true)]
    private static extern IntPtr OpenEvent(uint dwDesiredAccess, bool bInheritHandle, string lpName);

    [DllImport("kernel32.dll", EntryPoint = "SetEvent")]
    private static extern bool SetEvent(IntPtr hEvent);

    [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
    private static extern int CloseHandle(IntPtr hObject);

    private void SetConfigurationEvent()
    {
      this.tracing.EnterMethod();

      // The reload event is looked for under both its session-local name and the Global namespace.
      // A name that cannot be opened is skipped without error.
      IntPtr hEvent = OpenEvent(GenericWrite, false, "OCTLanrovelAlrotecReloadCfgEvent");

      if (hEvent != IntPtr.Zero)
      {
        SetEvent(hEvent);
        CloseHandle(hEvent);
      }

      hEvent = OpenEvent(GenericWrite, false, "Global\\OCTLanrovelAlrotecReloadCfgEvent");

      if (hEvent != IntPtr.Zero)
      {
        SetEvent(hEvent);
        CloseHandle(hEvent);
      }

      this.tracing.LeaveMethod();
    }

    #endregion

    #region Class ConnectionConfiguration

    private class ConnectionConfiguration
    {
      public ConnectionConfiguration(string connectionPath, bool configurationCreated)
      {
        this.ConnectionPath = connectionPath;
        this.ConfigurationCreated = configurationCreated;
      }

      public string ConnectionPath { get; private set; }

      public string ServerId
      {
        get
        {
          // Computed from the path on every access rather than stored.
          string[] tokens = this.ConnectionPath.Split('.');
          if (tokens.Length < 1)
          {
            return null;
          }

          string ipAddress = tokens[0].Substring(4);
          return string.Format("{0}_{1}", EasyStarterIdPrefix, ipAddress);
        }
      }



      public bool ConfigurationCreated { get; set; }
    }

    private class ConnectionList : List<ConnectionConfiguration>
    {
      /// <summary>
      /// A linear search that returns the first entry with an equal path, or null.
      /// </summary>
      public ConnectionConfiguration this[string connectionPath]
      {
        get
        {
          foreach (ConnectionConfiguration configuration in this)
          {
            if (configuration.ConnectionPath == connectionPath)
            {
              return configuration;
            }
          }

          return null;
        }
      }

      public bool Contains(string connectionPath)
      {
        return this[connectionPath] != null;
      }

      public void Remove(string connectionPath)
      {
        if (!this.Contains(connectionPath))
        {
          return;
        }

        // Matches are gathered first because a List cannot be changed while a foreach runs over
        // it. Every entry with the path is removed.
        List<ConnectionConfiguration> control = new List<ConnectionConfiguration>();

        foreach (ConnectionConfiguration configuration in this)
        {
          if (configuration.ConnectionPath == connectionPath)
          {
            control.Add(configuration);
          }
        }

        foreach (ConnectionConfiguration configuration in control)
        {
          this.Remove(configuration);
        }
      }
    }

    #endregion
  }
}
