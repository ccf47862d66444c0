/*
 * Keeps one root key per option root, raises the option keys' events, reads and writes option keys
 * as XML archives, and shares chosen sub keys between running instances through files.
 * APEnvironment builds one DependencyBag on first use, and its injected providers supply the
 * engine and the archive reader and writer. The internal Raise methods hold events back while an
 * update is open. Live sub keys are registered by parent name. Their values stay in the key's own
 * tables, reached through LocalAccess, and each write or delete rewrites the key's whole file,
 * which RegisterLiveSubKey reads back in another instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ComponentModel;
using ELREVIA.Engine;

namespace PELTELOR.ElreVia.OptionStorage
{
    /// <summary>
    /// Every member goes through s_bag, so the first use of any of them builds the bag and runs the
    /// injection. The Create methods ask their provider for an instance on each call, while Engine
    /// and SandboxService read the provider's Value.
    /// </summary>
    internal static class APEnvironment
    {
        #region Public
        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;
        public static IEnumerable<IOptionEditor> CreateOptionEditors() => s_bag.Value.OptionEditorsProvider.Create();
        public static IArchiveReader CreateXmlArchiveReader() => s_bag.Value.XmlArchiveReaderProvider.Create();
        public static IArchiveWriter CreateXmlArchiveWriter() => s_bag.Value.XmlArchiveWriterProvider.Create();
        public static IEnumerable<IExportableOption> CreateExportableOptions() => s_bag.Value.ExportableOptionsProvider.Create();
        public static ISandboxService SandboxService => s_bag.Value.SandboxServiceProvider.Value;
        #endregion

        #region Non-Public
        /// <summary>
        /// Lazy with a factory and no mode uses ExecutionAndPublication, so concurrent first uses
        /// still build a single bag.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
        #endregion
    }

    internal class DependencyBag: IDependencyInjectable
    {
        public DependencyBag()
        {
            // The attributed properties below stay null until this call fills them from the
            // component model.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        public void InjectionComplete(){}

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectMultipleInstances(Optional=true)]
        public IMultipleInstancesProvider<IOptionEditor> OptionEditorsProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> XmlArchiveReaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter> XmlArchiveWriterProvider { get; private set; }

        [InjectMultipleInstances(Optional=true)]
        public IMultipleInstancesProvider<IExportableOption> ExportableOptionsProvider { get; private set; }
        
        [InjectSingleInstance(Shared=true,Optional=false)]
        public ISharedSingleInstanceProvider<ISandboxService> SandboxServiceProvider {get;private set;}
    }

    /// <summary>
    /// The platform's option storage (system instance): one root key per option root, the events of
    /// its keys (held back between BeginUpdate and EndUpdate and then raised in their order), option
    /// files written with the XML archive, and the live (shared) sub keys, whose values every running
    /// instance shares through a file in the live options folder.
    /// </summary>
    [TypeGuid("{3B6C2A1E-8F4D-4E57-A0C9-1D2E3F405162}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Options.IOptionStorage")]
    public class OptionStorage : IOptionStorage2
    {
        /// <summary>
        /// Filled on demand by GetRootKey, at most one key per OptionRoot value, and never emptied.
        /// </summary>
        private readonly Dictionary<OptionRoot, OptionKey> _roots = new Dictionary<OptionRoot, OptionKey>();
        private readonly List<Action> _heldEvents = new List<Action>();
        /// <summary>
        /// Depth of open BeginUpdate calls; events are held while it is above zero.
        /// </summary>
        private int _nUpdateCount;

        // Live sub keys by the name of their parent key, then by their own name.
        private readonly Dictionary<string, Dictionary<string, OptionKey>> _liveSubKeys = new Dictionary<string, Dictionary<string, OptionKey>>();
        private readonly LiveOptionHandler _liveOptionHandler = new LiveOptionHandler();

        public event OptionEventHandler OptionChanged;

        public event OptionEventHandler OptionDeleted;

        public event OptionEventHandler OptionCreated;

        public IOptionKey GetRootKey(OptionRoot root)
        {
            OptionKey key;
            if (!_roots.TryGetValue(root, out key))
            {
                // The project root carries the name that CreateSubKey refuses live keys under.
                key = new OptionKey(this, null, root == OptionRoot.Project ? "<ProjectRoot>" : "<" + root + "Root>");
                _roots.Add(root, key);
            }
            return key;
        }

        #region Events

        internal void RaiseCreated(OptionKey key, string stValue) => Raise(() => OptionCreated, key, stValue);

        internal void RaiseChanged(OptionKey key, string stValue) => Raise(() => OptionChanged, key, stValue);

        internal void RaiseDeleted(OptionKey key, string stValue) => Raise(() => OptionDeleted, key, stValue);

        private void Raise(Func<OptionEventHandler> handler, OptionKey key, string stValue)
        {
            // The arguments are built now, so a held event still reports the key and value it had
            // when it was raised.
            OptionEventArgs args = new OptionEventArgs(key, stValue);
            if (_nUpdateCount > 0)
            {
                // The handler is read only when the held action runs, so the subscribers at
                // EndUpdate time receive the event, not those at Raise time.
                _heldEvents.Add(() => handler()?.Invoke(this, args));
            }
            else
            {
                handler()?.Invoke(this, args);
            }
        }

        /// <summary>Holds back the events of the keys until the matching EndUpdate; the calls nest.</summary>
        public void BeginUpdate()
        {
            _nUpdateCount++;
        }

        /// <summary>Ends an update; the last one raises the held events in the order they came.</summary>
        public void EndUpdate()
        {
            // BeginUpdate twice gives 2; the first EndUpdate brings it to 1 and returns, and the
            // second brings it to 0 and flushes.
            if (--_nUpdateCount > 0)
            {
                return;
            }
            // An EndUpdate without a matching BeginUpdate would leave -1; this resets the count so
            // later events are not held forever.
            _nUpdateCount = 0;
            // The copy and the clear come before any handler runs, so a handler that opens a new
            // update and raises events adds to an empty list instead of changing the one being
            // walked.
            Action[] held = _heldEvents.ToArray();
            _heldEvents.Clear();
            foreach (Action raise in held)
            {
                raise();
            }
        }

        #endregion

        #region Option files

        /// <summary>Reads a key written by Save; it belongs to no storage and has no parent.</summary>
        public IOptionKey Load(Stream stream)
        {
            IArchiveReader reader = APEnvironment.CreateXmlArchiveReader();
            reader.Initialize(stream);
            // The archive's root object must be an OptionKey, or the cast throws
            // InvalidCastException.
            OptionKey key = (OptionKey)reader.Load();
            // The parents are not archived: set them down the whole tree.
            key.SetParent(null);
            return key;
        }

        public void Save(IOptionKey key, Stream stream)
        {
            IArchiveWriter writer = APEnvironment.CreateXmlArchiveWriter();
            // Save also casts, so only OptionKey instances can be written.
            writer.Initialize(stream, Encoding.UTF8);
            writer.Save((OptionKey)key);
        }

        #endregion

        #region Live options

        internal void RegisterLiveSubKey(OptionKey parentKey, IOptionKey subKey, string stSubKey)
        {
            // The handler and the exit hook are set up together, so the cleanup in OnEngineExiting
            // is attached when live options are first used.
            if (!_liveOptionHandler.Initialized)
            {
                _liveOptionHandler.InitializeAndRegister();
                APEnvironment.Engine.Exiting += OnEngineExiting;
            }
            Dictionary<string, OptionKey> subKeys;
            // Entries are grouped by the parent's name, not its instance, so parents with equal
            // names share one table.
            if (!_liveSubKeys.TryGetValue(parentKey.Name, out subKeys))
            {
                subKeys = new Dictionary<string, OptionKey>();
                _liveSubKeys.Add(parentKey.Name, subKeys);
            }
            OptionKey liveKey = (OptionKey)subKey;
            // Registering the same name again replaces the earlier key.
            subKeys[stSubKey] = liveKey;

            // Another instance may have written the key's values already.
            string stFile = LiveFile(parentKey.Name, stSubKey);
            if (File.Exists(stFile))
            {
                IOptionKey written;
                using (Stream stream = File.OpenRead(stFile))
                {
                    written = Load(stream);
                }
                // The copied values go into the key's own tables with live access off.
                LocalAccess(liveKey, () =>
                {
                    foreach (string stValue in written.ValueNames)
                    {
                        liveKey[stValue] = written[stValue];
                    }
                    return null;
                });
            }
        }

        internal string[] GetLiveSubkeyNamesForParent(string stParentName)
        {
            Dictionary<string, OptionKey> subKeys;
            // Returns a new array, or an empty one when nothing is registered under that name.
            return _liveSubKeys.TryGetValue(stParentName, out subKeys) ? subKeys.Keys.ToArray() : new string[0];
        }

        internal bool HasLiveSubKey(OptionKey parentKey, string stSubKey)
        {
            Dictionary<string, OptionKey> subKeys;
            // A null name gives false instead of a dictionary exception.
            return stSubKey != null && _liveSubKeys.TryGetValue(parentKey.Name, out subKeys) && subKeys.ContainsKey(stSubKey);
        }

        internal IOptionKey OpenLiveSubKey(OptionKey parentKey, string stSubKey)
        {
            // The parent name and sub key must be registered, or the indexer throws
            // KeyNotFoundException.
            return _liveSubKeys[parentKey.Name][stSubKey];
        }

        internal void DeleteLiveOptionSubKey(OptionKey parentKey, string stSubKey)
        {
            Dictionary<string, OptionKey> subKeys;
            if (stSubKey != null && _liveSubKeys.TryGetValue(parentKey.Name, out subKeys) && subKeys.Remove(stSubKey))
            {
                // The file is deleted only when an entry was removed; File.Delete does not throw
                // for a missing file. The parent's table stays, even when it is empty.
                File.Delete(LiveFile(parentKey.Name, stSubKey));
            }
        }

        internal object ReadLiveOptionValue(OptionKey key, string stValue)
        {
            return LocalAccess(key, () => key[stValue]);
        }

        internal bool HasLiveValue(OptionKey key, string stValue, Type type)
        {
            return (bool)LocalAccess(key, () => key.HasValue(stValue, type));
        }

        internal void SaveLiveOption(OptionKey key, string stValue, object value)
        {
            // The whole key is written after each change, so the file always holds every value the
            // key has.
            LocalAccess(key, () => key[stValue] = value);
            WriteLiveFile(key);
        }

        internal void DeleteLiveOptionValue(OptionKey key, string stValue)
        {
            LocalAccess(key, () =>
            {
                key.DeleteValue(stValue);
                return null;
            });
            WriteLiveFile(key);
        }

        /// <summary>A live key keeps its values in its own tables: reach them with the live access off.</summary>
        private static object LocalAccess(OptionKey key, Func<object> access)
        {
            // The flag is set back to true even when the access throws, whatever it was before.
            key.UseLiveAccess = false;
            try
            {
                return access();
            }
            finally
            {
                key.UseLiveAccess = true;
            }
        }

        private void WriteLiveFile(OptionKey key)
        {
            // File.Create overwrites an existing file. The key needs a parent, whose name forms
            // part of the file name.
            using (Stream stream = File.Create(LiveFile(key.ParentKey.Name, key.Name)))
            {
                Save(key, stream);
            }
        }

        private string LiveFile(string stParentName, string stSubKey)
        {
            // Characters invalid in a file name become underscores, so parent "Editor" and sub key
            // "A/B" give "Editor.A_B.liveoption".
            string stName = string.Concat((stParentName + "." + stSubKey).Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            return Path.Combine(_liveOptionHandler.LiveOptionsFolderPath, stName + ".liveoption");
        }

        /// <summary>The last running instance takes the live options with it.</summary>
        private void OnEngineExiting()
        {
            // The instance check runs before this instance unregisters, and only the last one
            // deletes every live option file in the folder.
            if (_liveOptionHandler.IsLastInstance())
            {
                foreach (string stFile in Directory.GetFiles(_liveOptionHandler.LiveOptionsFolderPath, "*.liveoption"))
                {
                    File.Delete(stFile);
                }
            }
            _liveOptionHandler.UnRegister();
        }

        #endregion
    }
}
