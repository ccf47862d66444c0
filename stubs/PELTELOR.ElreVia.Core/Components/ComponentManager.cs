// Stand-in for the IDE platform's component manager (the host that loads the plug-in parts is not
// rebuilt). It finds the plug-in classes in the part assemblies by their attributes, creates them
// and hands out the system instances.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      private static ComponentManager s_singleton;

      private readonly object _lock = new object();
      private readonly HashSet<Assembly> _scanned = new HashSet<Assembly>();
      private readonly Dictionary<Guid, Type> _typesByGuid = new Dictionary<Guid, Type>();
      // Abstract classes with a type guid: named by archives (the element type of a stored array), never created.
      private readonly Dictionary<Guid, Type> _abstractTypesByGuid = new Dictionary<Guid, Type>();
      private readonly Dictionary<string, Type> _systemTypes = new Dictionary<string, Type>();
      // Every class with a system interface, also those another class serves before under the same name.
      private readonly List<Type> _allSystemTypes = new List<Type>();
      private readonly Dictionary<Type, object> _systemInstances = new Dictionary<Type, object>();
      // The plug-ins folder loaded last; a root folder set after that (a test's) has its folder loaded as well.
      private string _stLoadedPlugInsFolder;

      /// <summary>
      /// The last component manager created; one is created on first use where none is.
      /// </summary>
      public static ComponentManager Singleton
      {
         get
         {
            if (s_singleton == null)
            {
               new ComponentManager();
            }
            return s_singleton;
         }
      }

      /// <summary>
      /// The plug-in cache file of an installation's root folder: one per user and root folder, in
      /// the user's local application data, named by a hash of the root folder's full path.
      /// </summary>
      public static string CalculatePlugInCacheFile(string stRootFolder, bool bCreateDirectoryIfNotExisting)
      {
         string stFullRoot = Path.GetFullPath(stRootFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).ToLowerInvariant();
         string stHash;
         using (System.Security.Cryptography.SHA1 sha1 = System.Security.Cryptography.SHA1.Create())
         {
            stHash = BitConverter.ToString(sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(stFullRoot))).Replace("-", "");
         }
         string stFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ELREVIA", "PlugInCaches");
         if (bCreateDirectoryIfNotExisting)
         {
            Directory.CreateDirectory(stFolder);
         }
         return Path.Combine(stFolder, stHash + ".plugincache");
      }

      /// <summary>
      /// The plug-in cache files of an installation's root folder.
      /// </summary>
      public static string[] CalculatePlugInCacheFile(string stRootFolder)
      {
         return new string[] { CalculatePlugInCacheFile(stRootFolder, false) };
      }

      /// <summary>
      /// The two prefixes of the platform name one namespace.
      /// </summary>
      private static string NormalizeName(string stName)
      {
         return stName.StartsWith("_3S.") ? "PELTELOR." + stName.Substring(4) : stName;
      }

      private void Scan()
      {
         foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
         {
            if (assembly.IsDynamic || !_scanned.Add(assembly))
            {
               continue;
            }
            Type[] types;
            try
            {
               types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
               types = e.Types.Where(t => t != null).ToArray();
            }
            foreach (Type type in types)
            {
               // Enums with a type guid are found too: archives name the type of a stored enum value by it.
               if ((!type.IsClass || type.IsAbstract) && !type.IsEnum)
               {
                  if ((type.IsClass || type.IsInterface) && Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute), false) is TypeGuidAttribute abstractGuid
                      && !_abstractTypesByGuid.ContainsKey(abstractGuid.Guid))
                  {
                     _abstractTypesByGuid.Add(abstractGuid.Guid, type);
                  }
                  continue;
               }
               TypeGuidAttribute typeGuid = (TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute), false);
               if (typeGuid != null && !_typesByGuid.ContainsKey(typeGuid.Guid))
               {
                  _typesByGuid.Add(typeGuid.Guid, type);
               }
               SystemInterfaceAttribute systemInterface = (SystemInterfaceAttribute)Attribute.GetCustomAttribute(type, typeof(SystemInterfaceAttribute), false);
               if (systemInterface != null)
               {
                  // The stand-in's own system classes serve only where no part brings its own; among the
                  // others the last one scanned serves.
                  string stInterfaceName = NormalizeName(systemInterface.InterfaceName);
                  _allSystemTypes.Add(type);
                  Type registered;
                  if (!_systemTypes.TryGetValue(stInterfaceName, out registered) || IsStandIn(registered) || !IsStandIn(type))
                  {
                     _systemTypes[stInterfaceName] = type;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Loads the assemblies of the plug-ins folder once for each folder, so that plug-ins not yet loaded are found.
      /// </summary>
      private void LoadPlugInsFolder()
      {
         _stLoadedPlugInsFolder = PlugInsFolder;
         HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
         foreach (string stFile in Directory.Exists(PlugInsFolder) ? Directory.GetFiles(PlugInsFolder, "*.dll") : new string[0])
         {
            if (loaded.Contains(Path.GetFileNameWithoutExtension(stFile)))
            {
               continue;
            }
            try
            {
               Assembly.LoadFrom(stFile);
            }
            catch (BadImageFormatException)
            {
            }
            catch (FileLoadException)
            {
            }
         }
      }

      private bool PlugInsFolderLoaded
      {
         get { return _stLoadedPlugInsFolder == PlugInsFolder; }
      }

      private Type FindType(Guid typeGuid)
      {
         Type type;
         Scan();
         if (!_typesByGuid.TryGetValue(typeGuid, out type) && !PlugInsFolderLoaded)
         {
            LoadPlugInsFolder();
            Scan();
            _typesByGuid.TryGetValue(typeGuid, out type);
         }
         return type;
      }

      /// <summary>
      /// The abstract class (or interface) of the loaded parts that carries the type guid, or null: archives name the element
      /// type of a stored array by it (the type nodes of a visual element's description, 663/665; an input event's actions,
      /// IInputAction); it is never created.
      /// </summary>
      public Type FindAbstractClass(Guid typeGuid)
      {
         lock (_lock)
         {
            Scan();
            Type type;
            return _abstractTypesByGuid.TryGetValue(typeGuid, out type) ? type : null;
         }
      }

      private Type FindSystemType(Type interfaceType)
      {
         for (int nPass = 0; nPass < 2; nPass++)
         {
            Scan();
            Type type;
            if (_systemTypes.TryGetValue(NormalizeName(interfaceType.FullName), out type))
            {
               return type;
            }
            // A newer interface version is served by a class that implements it, where the class serving the name does not.
            type = _systemTypes.Values.Concat(_allSystemTypes).FirstOrDefault(t => interfaceType.IsAssignableFrom(t));
            if (type != null || PlugInsFolderLoaded)
            {
               return type;
            }
            LoadPlugInsFolder();
         }
         return null;
      }

      private static bool IsStandIn(Type type)
      {
         return type.Assembly == typeof(ComponentManager).Assembly;
      }

      /// <summary>
      /// The class that serves the interface: its system class, else the one plug-in class with a
      /// type guid that implements it.
      /// </summary>
      private Type FindImplementation(Type interfaceType)
      {
         Type type = FindSystemType(interfaceType);
         if (type == null)
         {
            // Where one serving class derives from another (the global text list from the text list), the base serves.
            List<Type> candidates = _typesByGuid.Values.Where(t => interfaceType.IsAssignableFrom(t)).ToList();
            type = candidates.FirstOrDefault(t => !candidates.Any(c => t.IsSubclassOf(c)));
         }
         return type;
      }

      /// <summary>
      /// Whether a loaded plug-in class serves the interface.
      /// </summary>
      public bool HasImplementation(Type interfaceType)
      {
         lock (_lock)
         {
            return FindImplementation(interfaceType) != null;
         }
      }

      /// <summary>
      /// The one instance of the class that serves the interface, shared by all callers.
      /// </summary>
      public object GetSharedInstance(Type interfaceType)
      {
         lock (_lock)
         {
            Type type = FindImplementation(interfaceType);
            if (type == null)
            {
               throw new InvalidOperationException("No plug-in class implements " + interfaceType.FullName);
            }
            return SharedInstanceOf(type);
         }
      }

      /// <summary>
      /// The one shared instance of the plug-in class, created on first use. Called under the lock.
      /// </summary>
      private object SharedInstanceOf(Type type)
      {
         object instance;
         if (!_systemInstances.TryGetValue(type, out instance))
         {
            instance = Activator.CreateInstance(type, true);
            _systemInstances.Add(type, instance);
         }
         return instance;
      }

      /// <summary>
      /// A new instance of the class that serves the interface.
      /// </summary>
      public object CreateInstanceOf(Type interfaceType)
      {
         Type type;
         lock (_lock)
         {
            type = FindImplementation(interfaceType);
         }
         if (type == null)
         {
            throw new InvalidOperationException("No plug-in class implements " + interfaceType.FullName);
         }
         return Activator.CreateInstance(type, true);
      }

      /// <summary>
      /// Creates a new instance of the plug-in class with the given type guid.
      /// </summary>
      public object CreateInstance(Guid typeGuid)
      {
         Type type;
         lock (_lock)
         {
            type = FindType(typeGuid);
         }
         if (type == null)
         {
            throw new TypeNotFoundException("No plug-in class has the type guid " + typeGuid.ToString("B"));
         }
         return Activator.CreateInstance(type, true);
      }

      public T CreateInstance<T>(Guid typeGuid)
      {
         return (T)CreateInstance(typeGuid);
      }

      public object TryCreateInstance(Guid typeGuid)
      {
         Type type;
         lock (_lock)
         {
            type = FindType(typeGuid);
         }
         return type == null ? null : Activator.CreateInstance(type, true);
      }

      /// <summary>
      /// Returns the system instance of the interface, or null where no plug-in class serves it.
      /// </summary>
      public T TryGetSystemInstance<T>() where T : class
      {
         lock (_lock)
         {
            Type type = FindSystemType(typeof(T));
            if (type == null)
            {
               return null;
            }
            return SharedInstanceOf(type) as T;
         }
      }

      /// <summary>
      /// Returns the system instance of the interface; throws where no plug-in class serves it.
      /// </summary>
      public T GetSystemInstance<T>() where T : class
      {
         T instance = TryGetSystemInstance<T>();
         if (instance == null)
         {
            throw new InvalidOperationException("No system instance for " + typeof(T).FullName);
         }
         return instance;
      }

      /// <summary>
      /// Creates the system instance of every system interface found (where the active profile lists
      /// plug-ins, only those of its plug-ins and the host's own), then tells those that ask for it that
      /// all are there.
      /// </summary>
      public void CreateSystemInstances(object callback)
      {
         CreateSystemInstances();
      }

      public void CreateSystemInstances()
      {
         List<object> created = new List<object>();
         lock (_lock)
         {
            if (!PlugInsFolderLoaded)
            {
               LoadPlugInsFolder();
            }
            Scan();
            Profile profile = _activeProfile;
            HashSet<Guid> plugIns = profile == null ? null : new HashSet<Guid>(profile.GetEntries());
            foreach (Type type in _systemTypes.Values.Distinct())
            {
               if (plugIns != null && plugIns.Count > 0 && type.Assembly != typeof(ComponentManager).Assembly && !plugIns.Contains(PlugInCache.GetPlugInGuid(type.Assembly)))
               {
                  continue;
               }
               if (!_systemInstances.ContainsKey(type))
               {
                  _systemInstances.Add(type, Activator.CreateInstance(type, true));
               }
            }
            created.AddRange(_systemInstances.Values);
         }
         foreach (ISystemInstanceRequiresInitialization instance in created.OfType<ISystemInstanceRequiresInitialization>())
         {
            instance.OnAllSystemInstancesAvailable();
         }
      }
   }
}
