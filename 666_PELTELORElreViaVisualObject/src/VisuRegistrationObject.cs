using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using System.Xml.XPath;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// sammelt die Visus, die registriert werden müssen
	/// </summary>
	public class VisuRegistrationCollection
	{
		/// <summary>
		/// Visus collected for registration during init; supplied by the caller or filled in later
		/// through VisusToRegister.
		/// </summary>
		private List<VisuRegistrationObject> _lstVisusToRegister;
        /// <summary>
        /// All visualizations used in the project, a superset of the ones registered.
        /// </summary>
        private List<VisuRegistrationObject> _lstAllUsedVisus;
        /// <summary>
        /// Names of registered visualization POUs that could not be found; kept as plain strings
        /// since there is no object to hold.
        /// </summary>
        private List<string> _lstMissingVisus;

		/// <summary>
		/// Konstruktor
		/// </summary>
		internal VisuRegistrationCollection()
		{
			_lstVisusToRegister = new List<VisuRegistrationObject>();
			_lstAllUsedVisus = new List<VisuRegistrationObject>();
			_lstMissingVisus = new List<string>();
		}
		
        /// <summary>
        /// Konstruktor mit einer Liste der zu registrierenden Visus.
        /// </summary>
        /// <param name="visusToRegister"></param>
        public VisuRegistrationCollection(List<VisuRegistrationObject> visusToRegister)
        {
            // The caller's list is kept by reference, not copied, so later changes on either side
            // are seen by both.
            _lstVisusToRegister = visusToRegister;
            _lstAllUsedVisus = new List<VisuRegistrationObject>();
            _lstMissingVisus = new List<string>();
        }
      
		/// <summary>
		/// Liste aller Visualisierungen, die beim Init hinzugeladen werden sollen
		/// </summary>
		internal List<VisuRegistrationObject> VisusToRegister
		{
			get
			{
				return _lstVisusToRegister;
			}
		}

        /// <summary>
        /// Liste aller im Projekt verwendeten Visualisierungen
        /// </summary>
        internal List<VisuRegistrationObject> UsedVisus
        {
            get { return _lstAllUsedVisus; }
        }

        /// <summary>
        /// Liste mit Namen der registrierten Visualizations-Pous, die nicht gefunden wurden.
        /// </summary>
        internal List<string> MissingVisus
        {
            get { return _lstMissingVisus; }
        }
	}


	/// <summary>
	/// fasst alle Informationen für eine zu regisitrierende Visualisierung zusammen
	/// </summary>
	public class VisuRegistrationObject
	{
		/// <summary>
		/// -1 marks "no project"; it stays so only when CreateWithOptionalMos gets a null stub, and
		/// ProjectHandle asserts against it.
		/// </summary>
		private int _nProjectHandle = -1;
		private Guid _gdObject;
		private string _stPouName;
		private string _stVisuName;
		private VisualUsageType _usage;
		/// <summary>
		/// Defaults to one instance; only the constructor taking nInstances changes it.
		/// </summary>
		private int _nInstances = 1;
        private string _stXmlFilename;
        private Guid _gdSearchApplication;
        private string _stInstanceName;

        /// <summary>
        /// Skalierung des Fensters.
        /// </summary>
        internal int ScalingFactor
        {
            // Defaults to 1000; the unit is not fixed here.
            get;
            set;
        } = 1000;

        /// <summary>
		/// Konstructor
		/// </summary>
		/// <param name="id">Id für eine Visulisierung / Visu-Pou</param>
        /// <param name="gdSearchApplication">Guid der Applikation, in der die Suche ausgeführt wird.</param>
		public VisuRegistrationObject(IVisualObjectId id, Guid gdSearchApplication)
		{
			Debug.Assert(id != null);

			// The stub is read here only to find the usage type; InitCommon reads it again for the
			// name.
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(id.ProjectHandle, id.VisualObject);

		    // Falls back to Managed when the object carries no VisualProperty.
		    VisualUsageType type = VisualUsageType.Managed;
            VisualProperty vp = mos.GetProperty(VisualProperty.Guid) as VisualProperty;
            if (vp != null)
            {
                type = vp.UsageType;
            }

            InitCommon(id.ProjectHandle, id.VisualObject, type, gdSearchApplication);
		}
        
		/// <summary>
		/// Konstructor
		///  </summary>
        /// <param name="id">Id für eine Visulisierung / Visu-Pou</param>
        /// <param name="gdSearchApplication">Guid der Applikation, in der die Suche ausgeführt wird.</param>
		/// <param name="nInstances">Anzahlt der Instanzen</param>
        public VisuRegistrationObject(IVisualObjectId id, Guid gdSearchApplication, int nInstances)
            : this(id, gdSearchApplication)
		{
			_nInstances = nInstances;
		}

        /// <summary>
        /// Constructor, initializes all the data from a meta object and a given usage
        /// </summary>
        /// <param name="mo">The meta object.</param>
        /// <param name="usage">The usage of the visualization.</param>
        /// <param name="gdSearchApplication">Guid der Applikation, in der die Suche ausgeführt wird.</param>
        public VisuRegistrationObject(IMetaObject mo, VisualUsageType usage, Guid gdSearchApplication)
		{
            Debug.Assert(mo != null);

            InitCommon(mo.ProjectHandle, mo.ObjectGuid, usage, gdSearchApplication);
		}

        /// <summary>
        /// Shared by both public constructors: the visu name always comes from the object stub,
        /// while the POU name is resolved lazily in PouName.
        /// </summary>
        private void InitCommon(int nProjectHandle, Guid gdVisuObject, VisualUsageType usage, Guid gdSearchApplication)
        {
            _usage = usage;
            _nProjectHandle = nProjectHandle;
            _gdObject = gdVisuObject;
            _gdSearchApplication = gdSearchApplication;
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisuObject);
            _stVisuName = mos.Name;
        }

        /// <summary>
        /// Konstruktor für CreateWithOptionalMos
        /// </summary>
        private VisuRegistrationObject()
        {
        }

		/// <summary>
		/// Erzeugt ein Objekt mit optionalem IMetaObjectStub
		/// </summary>
		/// <param name="stPouName"></param>
		/// <param name="usage"></param>
		/// <param name="mos">kann auch null sein</param>
		public static VisuRegistrationObject CreateWithOptionalMos(string stPouName, VisualUsageType usage, IMetaObjectStub mos)
		{
			// The POU name doubles as visu name until a stub supplies the real name.
			Debug.Assert(stPouName != null);

			VisuRegistrationObject registerObj = new VisuRegistrationObject();
			registerObj._stPouName = stPouName;
            registerObj._stVisuName = stPouName;
			registerObj._usage = usage;

            // Without a stub the handle stays -1 and the guid empty, so ProjectHandle and
            // ObjectGuid assert in debug builds and PouName cannot be resolved.
            if (mos != null)
            {
                registerObj._nProjectHandle = mos.ProjectHandle;
                registerObj._gdObject = mos.ObjectGuid;
                registerObj._stVisuName = mos.Name;
            }
			
			return registerObj;
		}

		
		/// <summary>
		/// Valid only for objects built from an object id, a meta object or a non-null stub.
		/// </summary>
		public int ProjectHandle
		{
			get
			{
				Debug.Assert(_nProjectHandle != -1);
				return _nProjectHandle;
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				Debug.Assert(_gdObject != Guid.Empty);
				return _gdObject;
			}
		}

        /// <summary>
        /// Instanzname, wie er in der Registration verwendet wird.
        /// </summary>
        public string InstanceName
        {
            // Computed once and cached; a later change of the compiler version or project layout
            // does not alter it.
            get
            {
                if (_stInstanceName == null)
                {
                    // From V3.4 on the name may hold the library id and the version-specific
                    // prefix; before, dots in the POU name become underscores, e.g. "A.B" gives
                    // "instA_B".
                    if (CompilerVersions.GE_V34)
                    {
                        _stInstanceName = VisuInstanceNameBuilder.BuildInstanceName(this._nProjectHandle, this._stVisuName);
                    }
                    else
                    {
                        _stInstanceName = "inst" + this.PouName.Replace('.', '_');
                    }
                }

                return _stInstanceName;
            }
        }

		/// <summary>
		/// Eigenschaft des Pouonamen, fuer den zu registrierenden Funktionsbaustein
		/// </summary>
		public string PouName
		{
			// Resolved once from the object stub and cached; needs a valid handle and guid unless
			// CreateWithOptionalMos already set the name.
			get
			{
				if (_stPouName == null)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdObject);
                    // From V3.3 on the full name depends on the search application; older versions
                    // ignore it.
                    if (CompilerVersions.GE_V33)
                    {
                        _stPouName = Common.GetVisuTypename(VisuNameUtils.GetFullVisuname(mos, _gdSearchApplication));
                    }
                    else
                    {
                        _stPouName = Common.GetVisuTypename(VisuNameUtilsBefore33.GetFullVisuname(mos));
                    }
				}

				return _stPouName;
			}
		}

		/// <summary>
		/// Eigenschaft der VisualUsageType
		/// </summary>
		public VisualUsageType Usage
		{
			get
			{
				return _usage;
			}
		}

		/// <summary>
		/// Eigenschaft des Visualisierungsnamen
		/// </summary>
		public string VisualizationName
		{
			get
            {
                return _stVisuName;
			}
        }

        /// <summary>
        /// Store the filename of the xml to parse for the vars (especially inout vars) for each registration Object
        /// </summary>
        internal string XmlFileName
        {
            set
            {
                _stXmlFilename = value;
            }
            get
            {
                return _stXmlFilename;
            }
        }
            
		/// <summary>
		/// interne Eigenschaft der Anzahl der Instantiierungen
		/// </summary>
		internal int NumberOfInstances
		{
			get
			{
				return _nInstances;
			}
		}
	}

    /// <summary>
    /// Klasse zum Aufbau des Visu-Instanznamen
    /// </summary>
    internal static class VisuInstanceNameBuilder
    {
        /// <summary>
        /// Building blocks for names such as "inst__Name" or, from V3.5.16, "visu__inst__Name".
        /// </summary>
        const string CstInstNameSeparator = "__";
        const string CstInstNamePrefix = "inst";
        const string CstInstNamePartAfterInstPrefix = CstInstNamePrefix + CstInstNameSeparator;
        const string CstInstGvlName = "__VisuInitInstantiation_Gvl";
        const string CstInstInstanceName = "__VisuInitInstantiation_Instance";
        const string CstInstNamePartAfterV35_16 = "visu" + CstInstNameSeparator + CstInstNamePartAfterInstPrefix;

        /// <summary>
        /// Baut einen Visu-Instanznamen für die aktuelle Konfiguration.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="stVisuName"></param>
        /// <returns></returns>
        public static string BuildInstanceName(int nProjectHandle, string stVisuName)
        {
            // Null is rejected because it would be appended as an empty name without notice.
            if (stVisuName == null)
            {
                throw new ArgumentNullException("stVisuName");
            }

            string libId = null;

            IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
            // A library id is used only for visus that live in a library project other than the
            // primary project; visus in the primary project, or when none is open, get no
            // namespace part.
            if (prim != null && nProjectHandle != prim.Handle)
            {
                // visus have been found outside the primary project
                IProject libProj = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
                if (libProj != null && libProj.Library)
                {
                    libId = libProj.Id;
                }
            }
            
            return BuildInstanceName(libId, stVisuName, false);
        }

        /// <summary>
        /// Generiert einen Instanznamen nach dem Muster __VisuInitInstantiation_Gvl.visu__inst__TestVisu4.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdSearchApplication"></param>
        /// <param name="stQualifiedVisuName">Qualifizierter Visuname incl. Bibliotheksnamen!</param>
        /// <returns></returns>
        public static string BuildInstanceNameWithPrefix(int nProjectHandle, Guid gdSearchApplication, string stQualifiedVisuName)
        {
            // Empty or null input yields an empty string rather than an exception.
            if (string.IsNullOrEmpty(stQualifiedVisuName))
                return string.Empty;

            // Only the last dotted part is used as the visu name; the qualifying parts serve only
            // to find the owning project.
            string[] lstQualifiedNameParts = stQualifiedVisuName.Split('.');
            // raw visu name, i.e. a single name without any qualifying prefix
            if (lstQualifiedNameParts.Length <= 1)
            {
                // An unqualified name is never searched, so it never gets a library id.
                return BuildInstanceName((string)null, stQualifiedVisuName, true);
            }

            VisualizationAlgorithmHelper algoHelper = new VisualizationAlgorithmHelper();

            int nFoundProjectHandle;
            Guid gdFoundApp;

            string libId = null;

            // If the search fails the name is built without a library id.
            if (algoHelper.FindVisualization(stQualifiedVisuName, nProjectHandle, gdSearchApplication, out nFoundProjectHandle, out gdFoundApp))
            {
                IProject source = APEnvironment.Engine.Projects.GetProjectByHandle(nFoundProjectHandle);
                if (source != null && source.Library)
                {
                    libId = source.Id;
                }
            }

            return BuildInstanceName(libId, lstQualifiedNameParts[lstQualifiedNameParts.Length - 1], true);
        }

        /// <summary>
        /// bWithPrefix adds the GVL path; before V3.5.16 the instance variable is also part of it.
        /// </summary>
        private static string BuildInstanceName(string stLibId, string stVisuName, bool bWithPrefix)
        {
            var sb = new System.Text.StringBuilder();

            // Example from V3.5.16 on, with prefix and no library:
            // "__VisuInitInstantiation_Gvl.visu__inst__TestVisu4".
            if (bWithPrefix)
            {
                // using the type name here would be nicer, but causes doubling VisuElems.VisuElems if VisuElems is missing from
                // the declaration in gvlinst, so in order to keep backward compatibility we have to restrict ourselves to the variable name
                sb.Append(CstInstGvlName).Append(".");
                if (!CompilerVersions.GE_V35_16)
                {
                    sb.Append(CstInstInstanceName).Append(".");
                }
            }

            if (CompilerVersions.GE_V35_16)
            {
                sb.Append(CstInstNamePartAfterV35_16);
            }
            else
            {

                sb.Append(CstInstNamePartAfterInstPrefix);
            }
            

            //Namespace
            if (stLibId != null)
            {
                // The project id is escaped so it can be used inside an identifier; it comes right
                // before the visu name with no separator.
                sb.Append(VisuUtilities.LanguageModelUtils.EscapeProjectId(stLibId));
            }

            //VisuName
            sb.Append(stVisuName);

            return sb.ToString();
        }
    }

    /// <summary>
    /// Lazily created, cached map from element type to code-generation namespace prefix; it is
    /// reset whenever the repository, the primary project, the profile or the extensions change.
    /// </summary>
    public static class LocalCodegenTypesMap
    {
        private static ILocalCodegenTypesMap s_singleton;
        private static bool s_bAttached;

        /// <summary>
        /// Wraps the base map so each type is asked only once; lookups ignore case.
        /// </summary>
        private class CachingInterfaceBasedTypesMap : ILocalCodegenTypesMap
        {
            private Dictionary<string, string> _dictMap;
            private ILocalCodegenTypesMap _baseMap;

            public CachingInterfaceBasedTypesMap(ILocalCodegenTypesMap baseMap)
            {
                if (baseMap == null)
                    throw new ArgumentNullException("baseMap");

                // Runs before _baseMap is assigned; Invalidate only replaces the dictionary, so
                // the order does not matter.
                Invalidate();
                _baseMap = baseMap;
            }

            public void Invalidate()
            {
                _dictMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }

            public string GetNamespacePrefix(string stType)
            {
                string prefix;
                if (_dictMap.TryGetValue(stType, out prefix))
                {
                    return prefix;
                }
                else
                {
                    prefix = _baseMap.GetNamespacePrefix(stType);
                    // Null results are cached too, so a type without a prefix is not asked for
                    // again.
                    _dictMap.Add(stType, prefix);
                    return prefix;
                }
            }
        }

        /// <summary>
        /// Returns the cached codegen types map, or null if none is available.
        /// </summary>
        public static ILocalCodegenTypesMap Singleton
        {
            get
            {
                // Subscribes once on first use; later calls return the cache.
                if (!s_bAttached)
                    AttachToEvents();

                if (s_singleton != null)
                {
                    return s_singleton;
                }

                var created = CreateTypesMapIfPossible();
                // When no map can be created nothing is cached, so every access tries again.
                if (created == null)
                    return null;

                s_singleton = new CachingInterfaceBasedTypesMap(created);
                return s_singleton;
            }
        }

        /// <summary>
        /// Every event only drops the cached map; a new one is built on the next Singleton access.
        /// </summary>
        private static void AttachToEvents()
        {
            //The repository has changed (i.e. library plugins added/removed)
            APEnvironment.VisualElementRepository.RepositorySourceUpdated += OnRepositorySourceUpdated;
            APEnvironment.VisualElementRepository.RepositorySourceRemoved += OnRepositorySourcesChanged;
            APEnvironment.VisualElementRepository.RepositorySourceAdded += OnRepositorySourcesChanged;

            //The primary project is about to change
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += OnBeforePrimaryProjectSwitched;

            //The profile or the extensions are about to change
            try
            {
                // Profile events are optional; any failure here is swallowed so the other
                // subscriptions still work.
                APEnvironment.VisualizationProfileMgr.BeforeActiveProfileChanging += OnBeforeProfileChanged;
                APEnvironment.VisualizationProfileMgr.BeforeActiveExtensionsChanging += OnBeforeExtensionsChanged;
            }
            catch { }

            // Set even when the profile subscription failed, so attaching is never retried.
            s_bAttached = true;
        }

        private static void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            InvalidateCache();
        }

        private static void OnBeforeProfileChanged(object sender, VisualizationProfileChangingEventArgs e)
        {
            InvalidateCache();
        }

        private static void OnBeforeExtensionsChanged(object sender, VisualizationExtensionsChangingEventArgs e)
        {
            InvalidateCache();
        }

        private static void OnRepositorySourcesChanged(object sender, RepositorySourceEventArgs e)
        {
            InvalidateCache();
        }

        private static void OnRepositorySourceUpdated(object sender, RepositorySourceUpdatedEventArgs e)
        {
            InvalidateCache();
        }

        private static void InvalidateCache()
        {
            s_singleton = null;
        }

        /// <summary>
        /// The direct interface-based map wins; the XML exchange is used only when it is not
        /// available.
        /// </summary>
        private static ILocalCodegenTypesMap CreateTypesMapIfPossible()
        {
            var repository = APEnvironment.VisualElementRepository;

            //did the repository provide an interface-based types map?
            var result = Repos2BasedTypesMap.CreateFromRepositoryIfPossible(repository);
            if (result != null)
                return result;

            //try via xml exchange
            return XmlInterfaceBasedTypesMap.CreateFromRepositoryIfPossible(repository);
        }
    }

    /// <summary>
    /// Provides a namespace type mapping for the ELREVIA VisuElems. If external does not care, we use namespace "VisuElems."
    /// </summary>

    internal class XmlInterfaceBasedTypesMap : ILocalCodegenTypesMap
    {
        private Dictionary<string, string> _dictMap;

        public static ILocalCodegenTypesMap CreateFromRepositoryIfPossible(IVisualElementRepository repository)
        {
            //we call the IGenericInterfaceExtensionProvider
            var ext = repository as IGenericInterfaceExtensionProvider;

            //the repository didn't return the interface function
            if (ext == null || !ext.IsFunctionAvailable("GetTypesMapNoParam"))
                return null;

            // Keys ignore case, matching the caching wrapper.
            var dictMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var root = new XmlDocument();
            root.AppendChild(root.CreateElement("root"));
            // The function expects an empty root element as argument.
            var res = ext.CallFunction("GetTypesMapNoParam", root);

            foreach (XmlElement node in res.DocumentElement.ChildNodes)
            {
                if (node.Name == "entry")
                {
                    string type = node.GetAttribute("type");
                    string value = node.GetAttribute("value");

                    // Entries missing a type or a value are skipped; a duplicate type makes Add
                    // throw.
                    if (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(value))
                    {
                        // "$DEFAULT$" stands for the built-in VisuElems namespace; other values
                        // get a trailing dot, e.g. "MyLib" becomes "MyLib.".
                        if (value == "$DEFAULT$")
                            dictMap.Add(type, "VisuElems.");
                        else
                            dictMap.Add(type, value + ".");
                    }
                }
            }

            return new XmlInterfaceBasedTypesMap(dictMap);
        }

        private XmlInterfaceBasedTypesMap(Dictionary<string, string> dictMap)
        {
            Debug.Assert(dictMap != null);
            _dictMap = dictMap;
        }

        public string GetNamespacePrefix(string stType)
        {
            string prefix;
            // Unknown types yield null.
            _dictMap.TryGetValue(stType, out prefix);
            return prefix;
        }
    }

    /// <summary>
    /// A namespace map as a wrapper for ICodegenerationTypesMap
    /// </summary>

    internal class Repos2BasedTypesMap : ILocalCodegenTypesMap
    {
        private ICodegenerationTypesMap _baseMap;

        public static ILocalCodegenTypesMap CreateFromRepositoryIfPossible(IVisualElementRepository repository)
        {
            IVisualElementRepository2 repos2 = repository as IVisualElementRepository2;

            if (repos2 == null)
                return null;
            ICodegenerationTypesMap map = repos2.GetTypesMap();

            if (map != null)
                return new Repos2BasedTypesMap(map);
            return null;

        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="baseMap"></param>
        public Repos2BasedTypesMap(ICodegenerationTypesMap baseMap)
        {
            if (baseMap == null)
                throw new ArgumentNullException("baseMap");
            _baseMap = baseMap;
        }

        public string GetNamespacePrefix(string stType)
        {
            string ns = _baseMap.GetNamespacePrefix(stType);
            // Only the "$DEFAULT$" marker is replaced; other values, including null, are returned
            // unchanged and without an added dot.
            if (!string.IsNullOrEmpty(ns) && ns == "$DEFAULT$")
            {
                return "VisuElems.";
            }

            return ns;
        }
    
    }
}
