using System.Xml;
using System.Xml.Serialization;
using Lanrovel.Common.Tools.Contracts.Configuration;

namespace Lanrovel.Common.Tools.Contracts.Configuration
{
    /// <summary>
    /// Reads a settings object of type T from the first existing file of its locations and, while
    /// watching, raises ConfigurationChanged with each reloaded object.
    /// </summary>
    public interface IConfigurationReader<T> : IDisposable
    {
        event EventHandler<ConfigChangedEventArguments<T>> ConfigurationChanged;

        string FilePath { get; }

        bool IsWatchEnabled { get; set; }

        void AppendFilePathLocation(string path);

        T Read();
    }

    /// <summary>
    /// Makes a folder of the settings an absolute path below the system's folders (the Ld2 server's
    /// log factory, 515, asks it for the log output folder); the host hands it in.
    /// </summary>
    public interface ISystemFolderPathExtender
    {
        string ExtendSystemFolder(string folder);
    }

    public class ConfigChangedEventArguments<T> : EventArgs
    {
        public ConfigChangedEventArguments(T configuration) => Configuration = configuration;

        public T Configuration { get; }
    }
}

namespace Lanrovel.Common.Tools.Configuration
{
    /// <summary>
    /// XML reader: the locations are tried in the order appended; the first existing file is read.
    /// </summary>
    public class XmlConfigurationReader<T> : IConfigurationReader<T>
    {
        private readonly List<string> locations = new();
        private FileSystemWatcher watcher;

        public XmlConfigurationReader(params string[] paths) => locations.AddRange(paths);

        public event EventHandler<ConfigChangedEventArguments<T>> ConfigurationChanged;

        public string FilePath => locations.FirstOrDefault(File.Exists) ?? locations.FirstOrDefault() ?? string.Empty;

        public bool IsWatchEnabled
        {
            get => watcher != null;
            set
            {
                watcher?.Dispose();
                watcher = null;
                var path = Path.GetFullPath(FilePath);
                if (!value || !Directory.Exists(Path.GetDirectoryName(path)))
                    return;
                watcher = new FileSystemWatcher(Path.GetDirectoryName(path)!, Path.GetFileName(path));
                watcher.Changed += (_, _) => OnFileChanged();
                watcher.Created += (_, _) => OnFileChanged();
                watcher.EnableRaisingEvents = true;
            }
        }

        public void AppendFilePathLocation(string path) => locations.Add(path);

        public T Read()
        {
            using var stream = File.OpenRead(FilePath);
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public void Dispose() => IsWatchEnabled = false;

        private void OnFileChanged()
        {
            T configuration;
            try
            {
                configuration = Read();
            }
            catch (Exception e) when (e is IOException or InvalidOperationException)
            {
                // Still being written: the next change event reads it again.
                return;
            }
            ConfigurationChanged?.Invoke(this, new ConfigChangedEventArguments<T>(configuration));
        }
    }

    /// <summary>
    /// A settings element whose Type attribute names the class (assembly-qualified) that its child
    /// element deserializes into; Invoke creates that object.
    /// </summary>
    [Serializable]
    public class GenericNode
    {
        [XmlAttribute("Type")]
        public string TypeName { get; set; }

        [XmlAnyElement]
        public XmlElement Content { get; set; }

        public object Invoke()
        {
            var type = Type.GetType(TypeName, true);
            if (Content == null)
                return Activator.CreateInstance(type);
            using var reader = new XmlNodeReader(Content);
            return new XmlSerializer(type).Deserialize(reader);
        }
    }
}
