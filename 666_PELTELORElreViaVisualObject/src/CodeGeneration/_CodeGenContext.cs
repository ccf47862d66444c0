using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.Compression;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using System.Security.Cryptography;
using Path = System.IO.Path;
using PELTELOR.ElreVia.Core.Messages;
using System.IO;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.ObjectManager;
using PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Context für die Code-Generierung, kapselt die VisualObject-Informationen.
	/// </summary>
	public class CodeGenContext : ICodeGenContext
	{
		private readonly VisualObject _vo;

		private IVisualElemList _vel;

		private DescriptionTreeCache _treeCache = null;
		private VisualizationInterfaceInfo _itfInfo;
		private UniqueIdentifierGenerator _idGen;
		private ILibraryIdentifiers _identifiers;
		private ILocalCodegenTypesMap _optTypesMap;
		private FlatVisualElementList _flatElements;

		private LanguageModelHelper _lmHelp;
		private ICodegenerationObjectFactory _factory;
		private bool _omitUptodateCheck = false;
		private uint _languageModelVersion = 0;

		private Size _visuSize = Size.Empty;

		private long? _visualObjectVersion = null;

		private short _siImplicitCounter;

		private bool _bInactiveAntialiasing;
		private List<Tuple<IVisualElem5, int>> _lstGroupsWithInactiveAntialiasing = null;

		/// <summary>
		/// Option for generating UTF8 encoded binary resources.
		/// </summary>
        private readonly bool _bCompileOptionUTF8;

		public bool bCompileOptionUTF8
		{
			get
			{
				return _bCompileOptionUTF8;
			}
		}

		private ComplexInputInfoCache _complexInputCache = new ComplexInputInfoCache();

		/// <summary>
		/// Erzeugt einen neuen <see cref="CodeGenContext"/>.
		/// </summary>
		/// <param name="vo">Das Visualisierungs-Objekt. Darf nicht <c>null</c> sein.</param>
		/// <param name="itfInfo">Interface-Informationen. <c>null</c> zulässig. Ohne Variablen wird stattdessen <c>null</c> übernommen.</param>
		/// <param name="idGen">Identifier-Generator; landet <see cref="IdentifierGenerator"/>. Darf nicht <c>null</c> sein.</param>
		/// <param name="idents"><see cref="ILibraryIdentifiers"/>; landet in <see cref="Identifiers"/>. Darf nicht <c>null</c> sein.</param>
		/// <param name="optTypesMap">Optionale Type-Map, falls vorhanden. Landet in <see cref="OptionalTypesMap"/>; kann <c>null</c> sein.</param>
		/// <param name="lmHelp">Optionaler <see cref="LanguageModelHelper"/>; landet in <see cref="LMHelp"/>. Bei <c>null</c> wird die obsolete Objekt-Fabrik benutzt.</param>
		public CodeGenContext(VisualObject vo, VisualizationInterfaceInfo itfInfo, UniqueIdentifierGenerator idGen, ILibraryIdentifiers idents, ILocalCodegenTypesMap optTypesMap, LanguageModelHelper lmHelp)
		{
			// vo is dereferenced at once for the project handle, object guid and element list, so
			// a null check here is required; idents is only asserted, so in a release build a null
			// slips through and fails later at first use.
			if (null == vo) throw new ArgumentNullException("vo");

			if (null == idGen) throw new ArgumentNullException("idGen");
			Debug.Assert(idents != null, "idents != null");

			// An interface info without a variable list is stored as null, so code that reads
			// InterfaceInfo needs to handle null only, not a half-filled object.
			if (null != itfInfo && null != itfInfo.Variables)
			{
				_itfInfo = itfInfo;
			}
			else
			{
				_itfInfo = null;
			}
			
			_idGen = idGen;
			_vo = vo;

			// at first, remove static elements
			TargetVisuLight tvl = new TargetVisuLight(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid);
			// On a target visu light the full element list is kept; on every other target static
			// elements are filtered out first, so _vel and everything built from it cover only the
			// non-static elements.
			if (tvl.IsTargetVisuLight())
			{
				_vel = vo.VisualElemList;
			}
			else
			{
				_vel = StaticElementOptimizer.GetElementListWithoutStaticElements(vo.VisualElemList, vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid);
			}

			// The flat list is built from the already filtered _vel, so the description tree
			// cache, the error checks and the instance name helper all see the same reduced set of
			// elements.
			_flatElements = new FlatVisualElementList(_vel);

			_identifiers = idents;
			_optTypesMap = optTypesMap;
			_lmHelp = lmHelp;

			// The choice of factory depends only on whether a LanguageModelHelper was passed in;
			// callers that pass null get the obsolete factory and no InstanceNameHelper.
			if (null != _lmHelp)
			{
				_factory = new ObjectFactory(this);
			}
			else
			{
				_factory = new Obsolete.ObsoleteObjectFactory(this);
			}

			// This must run after _vo is assigned, because both values are read from the visual
			// object and the active profile.
			_omitUptodateCheck = _vo.UseDelayedLanguageModel();
			_languageModelVersion = DeriveLanguageModelVersion();

			// The UTF8 option is read from the project settings once, at construction, and held in
			// a readonly field, so a later settings change does not reach this context.
			_bCompileOptionUTF8 = APEnvironment.CreateVisualProjectSettings().UseUtf8Encoding;

			// create instance name helper only if the LanguageModelHelper
			// is available
			if (null != _lmHelp)
				InstanceNameHelper = new ElementInstanceNameHelper(_lmHelp, AllElementsFlat);
		}

		/// <summary>
		/// The <see cref="ElementInstanceNameHelper"/> used to create instance names
		/// that also work for dynamic arrays.
		/// </summary>
		public ElementInstanceNameHelper InstanceNameHelper { get; } = null;

		/// <summary>
		/// Returns the name of this visualization.
		/// </summary>
		public string VisuName
		{
			get
			{
				if (VisualObject == null)
					return "";

				return VisualObject.MetaObject.Name;
			}
		}

		/// <summary>
		/// Returns not the name of the instance of the given <see cref="IVisualElem"/>,
		/// but the "real" instance name (eg the for-loop-variable) to which the element descriptions
		/// will be bound to.
		/// </summary>
		/// <param name="Element">The visualization element.</param>
		/// <returns>The real instance name ready to use in code generation.</returns>
		public string GetInstanceName(IVisualElem Element)
		{
			// InstanceNameHelper is only created when a LanguageModelHelper was given, so this
			// call throws a NullReferenceException on a context built without one.
			return InstanceNameHelper.GetArrayInstanceName(Element.InstanceName);
		}

		/// <summary>
		/// Tries to derive the language model version from the active
		/// visualization profile.
		/// </summary>
		/// <returns>The language model version (major version in high 16 Bits, minor version in low 16 bits) or 0 if not found.</returns>
		private uint DeriveLanguageModelVersion()
		{
			// Any profile that is not an IVisualizationProfile3, or no active profile at all,
			// gives 0, which callers must treat as an unknown version.
			IVisualizationProfile3 vp = APEnvironment.VisualizationProfileMgr.ActiveProfile as IVisualizationProfile3;
			IVersionInfo vi = vp?.ProfileInfo2.LanguageModelVersionInfo;
			if (null != vi)
			{
				// convert from hi/lo word into 32Bit
				uint uVersion = (uint)((UInt16)vi.MajorVersion << 16) | (UInt16)vi.MinorVersion;

				return uVersion;
			}

			return 0u;
		}



		/// <summary>
		/// Verwaltet die nächsten freien Identifier, z. B. für lokale Variablen, die in Ausdrücken verwendet werden.
		/// </summary>
		public UniqueIdentifierGenerator IdentifierGenerator
		{
			get
			{
				return _idGen;
			}
			set
			{
				_idGen = value;
			}
		}



		/// <summary>
		/// Liste der Elemente; für die Code-Generierung sind die statischen Elemente vorher herausgefiltert worden.
		/// </summary>
		public IVisualElemList VisualElemList
		{
			get
			{
				return _vel;
			}
			set
			{
				_vel = value;
			}
		}



		/// <summary>
		/// Eine Zusammenstellung der Element-Liste in einer flachen Baumstruktur (Vorfahrenbeziehungen).
		/// </summary>
		public FlatVisualElementList AllElementsFlat
		{
			get
			{
				return _flatElements;
			}
			set
			{
				_flatElements = value;
			}
		}

		/// <summary>
		/// Enthält die Beschreibungsbäume aller Elemente. Diese werden an mehreren Stellen benötigt, auf welche NACHEINANDER zugegriffen wird.
		/// <br/><br/>
		/// Der Cache wird beim ersten Zugriff aufgebaut und hält die Beschreibungsbäume der Elemente zwischen,
		/// um somit akzeptable Performance zu bieten.
		/// </summary>
		public DescriptionTreeCache DescriptionTrees
		{
			get
			{
				// The cache is built lazily from the flat list at first access, so replacing
				// AllElementsFlat later leaves an already built cache on the old list.
				if (null == _treeCache)
				{
					_treeCache = new DescriptionTreeCache(_flatElements);
				}

				return _treeCache;
			}
			set
			{
				// Null is rejected here because the getter only rebuilds when the field is null;
				// setting null would silently force a rebuild from the current flat list.
				if (null == value) throw new ArgumentNullException("DescriptionTrees");

				_treeCache = value;
			}
		}



		/// <summary>
		/// Interface-Informationen, die vorher abgefragt worden waren.
		/// </summary>
		public VisualizationInterfaceInfo InterfaceInfo
		{
			get
			{
				return _itfInfo;
			}
			set
			{
				_itfInfo = value;
			}
		}



		/// <summary>
		/// Das Visualisierungs-Objekt (Basisinformation für den Kontext).
		/// </summary>
		public VisualObject VisualObject
		{
			get
			{
				return _vo;
			}
		}

		internal Size VisuSize
		{
			get { return _visuSize; }
			set { _visuSize = value; }
		}

		/// <summary>
		/// determines whether the visualization should use Anitialiasing when inactive
		/// </summary>
		internal bool InactiveAntialiasing
		{
			get { return _bInactiveAntialiasing; }
			set { _bInactiveAntialiasing = value; }
		}

		/// <summary>
		/// all groups (IVisualElem5[]) with the count of their tab order entries (calculated in VisualElemsInfo) for which InactiveAntialiasing should be disabled
		/// </summary>
		internal List<Tuple<IVisualElem5, int>> GroupsWithInactiveAntialiasing
		{
			get { return _lstGroupsWithInactiveAntialiasing; }
			set { _lstGroupsWithInactiveAntialiasing = value; }
		}

		/// <summary>
		/// Returns the version number of the VisualObject the generated code is created for.
		/// </summary>
		internal long VisualObjectVersion
		{
			get
			{
				// lazy initialization
				if (!_visualObjectVersion.HasValue)
					_visualObjectVersion = _vo.ObjectVersion;

				return _visualObjectVersion.Value;
			}
		}

		internal MajorLanguageModelVersion MajorLanguageModelVersion
		{
			// The cast is unchecked; any integer value the visual object reports turns into an
			// enum value, named or not.
			get { return (MajorLanguageModelVersion)_vo.MajorLanguageModelVersion; }
		}

		/// <summary>
		/// Informationen über Bibliotheken und Typen.
		/// </summary>
		internal ILibraryIdentifiers Identifiers
		{
			get
			{
				return _identifiers;
			}
		}



		/// <summary>
		/// Enthält die Typen der Variablen, auf die in den Visualisierungselementen und in den Expressions zugegriffen wird.
		/// <br/><br/>
		/// Optional, wird in <see cref="CallingStatementGenerator.DoCreateCodeForExpression"/> geprüft, dann wird aber auch vorausgesetzt, daß ein <see cref="VisualizationInterfaceInfo"/> vorhanden ist.
		/// </summary>
		internal ILocalCodegenTypesMap OptionalTypesMap
		{
			get
			{
				return _optTypesMap;
			}
		}

		/// <summary>
		/// Der anwendungs- und auch lokalspezifische <see cref="LanguageModelHelper"/>.
		/// </summary>
		/// <returns>der <see cref="LanguageModelHelper"/>; bei Darstellung über Language Model ungleich <c>null</c></returns>
		internal LanguageModelHelper LMHelp
		{
			get
			{
				return _lmHelp;
			}
		}



		/// <summary>
		/// Die LM-Objekt-Fabrik.
		/// </summary>
		internal ICodegenerationObjectFactory ObjectFactory
		{
			get
			{
				return _factory;
			}
		}



		/// <summary>
		/// The version number of the language model.
		/// </summary>
		/// <returns>Version number; high 16 bits contain major version number, low 16 bits contain minor version number or zero if no visualization profile is found.</returns>
		internal uint LanguageModelVersionCombined
		{
			get
			{
				return _languageModelVersion;
			}
		}

		/// <summary>
		/// Getter für das Flag, ob die Precompile-Prüfung des Language Models des Codegen übersprungen werden soll.
		/// </summary>
		internal bool OmitUpToDateCheck
		{
			get
			{
				return _omitUptodateCheck;
			}
		}

		internal bool ComplexInputHandlesMouseDown(IComplexInput complexInput)
		{
			return _complexInputCache.HandlesMouseDown(complexInput);
		}

		/// <summary>
		/// Manages adding the implicit on/off pragma to the code.
		/// </summary>
		/// <param name="currentStatement">Statement to which the pragma should be added/removed.</param>
		/// <param name="bAddImplicitOn">True if the forced-typing should be activated, false if it should be deactivated.</param>
		internal void SetImplicitStatement(ISequenceStatement2 currentStatement, bool bAddImplicitOn)
		{
			if (bAddImplicitOn)
			{
				if (CheckImplicitOnPragmaNeeded())
					currentStatement.AddStatement(LMHelp.Builder.CreatePragmaStatement2(null, "implicit on"));
			}
			else
			{
				if (CheckImplicitOffPragmaNeeded())
					currentStatement.AddStatement(LMHelp.Builder.CreatePragmaStatement2(null, "implicit off"));
			}
		}

		/// <summary>
		/// Checks if the implicit on pragma needs to be inserted.
		/// </summary>
		internal bool CheckImplicitOnPragmaNeeded()
		{
			// The counter is a short, so nesting depth is limited to 32767 before it wraps.
			_siImplicitCounter++;

			return _siImplicitCounter == 1;
		}

		/// <summary>
		/// Checks if the implicit off pragma needs to be inserted.
		/// </summary>
		internal bool CheckImplicitOffPragmaNeeded()
		{
			_siImplicitCounter--;

			return _siImplicitCounter == 0;
		}

		private class ComplexInputInfoCache
		{
			internal bool HandlesMouseDown(IComplexInput ci)
			{
				Debug.Assert(null != ci, "ci != null");

				bool bCacheResult;
				// Results are cached per implementation name, so all complex inputs with the same
				// name share one answer for the lifetime of this context.
				if (!_handlesMouseDown.TryGetValue(ci.ImplementationName, out bCacheResult))
				{
					bool bHandlesMouseDown = false;
					IVisualElementInputInformation5 eii = APEnvironment.VisualElementRepository.FindInstalledInput(ci.ImplementationName) as IVisualElementInputInformation5;
					// An input that is not installed, or does not provide
					// IVisualElementInputInformation5, counts as not handling mouse down, and that
					// false result is cached too.
					if (null != eii)
					{
						bHandlesMouseDown = eii.HasAttribute("handlemousedown");
					}

					_handlesMouseDown[ci.ImplementationName] = bHandlesMouseDown;

					return bHandlesMouseDown;
				}
				return bCacheResult;
			}

			private Dictionary<string, bool> _handlesMouseDown = new Dictionary<string, bool>();
		}
	}

	/// <summary>
	/// This is a helper class helping with potentially expensive precalculation of
	/// complex structures like <see cref="VisualObject.DescriptionTree"/>, as these may involve lengthy operations,
	/// but will be used multiple times.
	/// </summary>
	public class DescriptionTreeCache
	{
		#region fields

		Dictionary<Guid, ITypeNodeTree> _cacheByGuid;

		#endregion // fields

		#region ctor

		/// <summary>
		/// Creates a new <see cref="DescriptionTreeCache"/> instance for all elements contained
		/// in the <see cref="FlatVisualElementList"/>.
		/// </summary>
		/// <param name="fvel">The <see cref="FlatVisualElementList"/> for which this instance shall precalculate the description trees.</param>
		internal DescriptionTreeCache(FlatVisualElementList fvel)
		{
			// A null list would fail inside BuildCache on fvel.Count, so it is rejected here.
			if (null == fvel) throw new ArgumentNullException("vo");

			BuildCache(fvel);
		}

		/// <summary>
		/// Creates a new <see cref="DescriptionTreeCache"/> instance for one single element.
		/// </summary>
		/// <param name="elem">The element for which this instance shall precalculate the description tree.</param>
		internal DescriptionTreeCache(IVisualElem elem)
		{
			if (null == elem) throw new ArgumentNullException("elem");
			_cacheByGuid = new Dictionary<Guid, ITypeNodeTree>(1);
			AddEntryForElement(elem);
		}

		#endregion // ctor

		#region methods

		/// <summary>
		/// Returns the corresponding description tree for the given visualization element contained
		/// inside the <see cref="FlatVisualElementList"/> given to the ctor. If called for a <see cref="IVisualElem"/>
		/// that was not contained this method throws an exception.
		/// </summary>
		/// <param name="gdElem">
		/// The visualization element's id (<see cref="IVisualElem.Identification"/> or really
		/// <see cref="VisualElemIndexOrID.VisualElementId"/>.
		/// </param>
		/// <returns>The element's description tree.</returns>
		/// <exception cref="InvalidOperationException">Thrown if the instance has not been created using one of the ctor overloads.</exception>
		/// <exception cref="KeyNotFoundException">Thrown if the visualization element was not contained inside the <see cref="FlatVisualElementList"/>.</exception>
		public ITypeNodeTree GetTypeNodeTree(Guid gdElem)
		{
			if (null == _cacheByGuid) throw new InvalidOperationException("cache not yet filled");

			// An element id not in the cache throws KeyNotFoundException rather than returning
			// null.
			return _cacheByGuid[gdElem];
		}

		/// <summary>
		/// Fills the internal cache with description trees for the given <see cref="FlatVisualElementList"/>.
		/// </summary>
		/// <param name="fvel">The <see cref="FlatVisualElementList"/> to fill the cache with.</param>
		private void BuildCache(FlatVisualElementList fvel)
		{
			_cacheByGuid = new Dictionary<Guid, ITypeNodeTree>(fvel.Count);

			for (int i = 0; i < fvel.Count; ++i)
			{
				// Dictionary.Add throws on a repeated element id, so a flat list with duplicate
				// ids makes the cache build fail with ArgumentException.
				AddEntryForElement(fvel[i].Element);
			}

		}

        /// <summary>
		/// Adds a description tree for the given <see cref="IVisualElem"/> to the internal cache and ensures
		/// that the description's validity (<see cref="VisualUpdateFlags.RetranslateDescriptionTree"/>).
		/// </summary>
		/// <param name="elem">The <see cref="IVisualElem"/> to find the description tree for and put it in the cache.</param>
		private void AddEntryForElement(IVisualElem elem)
        {
            // Elements that implement IVisualElem9 get their tree translated for the device with
            // standard translation; all others use their default DescriptionTree.
            if (elem is IVisualElem9 me9Provider)
            {
                _cacheByGuid.Add(elem.Identification, me9Provider.GetDescriptionTree(VisualTargetType.Target));
            }
            else
            {
                _cacheByGuid.Add(elem.Identification, elem.DescriptionTree);
            }
			// The update is requested after the tree has been stored, so the cached tree is the
			// one taken before the retranslation.
			elem.Update(VisualUpdateFlags.RetranslateDescriptionTree);
		}

		#endregion // methods

	}


	/// <summary>
	/// Prüft das Code-Generation-Dokument auf einige vorhandene Fehler und kann diese melden.
	/// </summary>
	public class GlobalErrorChecks
	{
		/// <summary>
		/// Stellt fest, ob es Beschreibungselemente gibt, die in der Targetvisualisierung nicht installiert sind.
		/// </summary>
		protected List<MissingElementInfo> _notInstalledElements = new List<MissingElementInfo>();

		/// <summary>
		/// Visualization elements whose ID is used more than once.
		/// </summary>
		protected List<VisualElemIndexOrID> _duplicateElementIds = new List<VisualElemIndexOrID>();

		/// <summary>
		/// Stellt fest, ob es eine Fehlermeldung für ein fehlendes aktives Profil gibt.
		/// </summary>
		protected string _stMissingProfileError;

		/// <summary>
		/// Enthält Statements, die bei Konfigurationsfehlern die CMessages enthalten.
		/// </summary>
		protected IEnumerable<IStatement> _configErrors;

		/// <summary>
		/// Erstellt eine <see cref="GlobalErrorChecks"/>-Instanz.
		/// </summary>
		/// <param name="cgCon">Sind im <see cref="CodeGenContext"/> nötige Informationen noch nicht vorhanden, gehen diese Prüfungen nicht zu machen.</param>
		public GlobalErrorChecks(CodeGenContext cgCon, LanguageModelHelper helper)
		{
			Debug.Assert(cgCon != null);

			// All checks run once in the constructor; NoErrors and ErrorStatements only report
			// these stored results and do not re-check.
			_stMissingProfileError = CheckProfileAvailable();
			CheckAllElementsInstalled(cgCon.AllElementsFlat);
			CheckDuplicateElementIds(cgCon.AllElementsFlat);
			CheckConfigErrors(cgCon.InterfaceInfo, helper);
		}

		/// <summary>
		/// Gibt an, ob hier Fehler sind, die verhindern, daß eine Visualisierung erzeugt werden kann.
		/// </summary>
		public virtual bool NoErrors
		{
			get
			{
				// The error checks are joined with AND, so any one of them alone makes the
				// visualization impossible to generate.
				return 0 == _notInstalledElements.Count
					&& 0 == _duplicateElementIds.Count
					&& null == _stMissingProfileError
					&& !_configErrors.Any();
			}
		}


		private void CheckConfigErrors(VisualizationInterfaceInfo info, LanguageModelHelper helper)
		{
			// Without a helper or interface info no config error statements can be built, so an empty list is stored
			// and NoErrors can still call Any() on it.
			if (helper != null && info != null)
				_configErrors = info.ErrorStatements(helper);
			else _configErrors = new List<IStatement>();
		}

		/// <summary>
		/// Erstellt eine Reihe von Statements, die beschreiben, wo im bisher auch errechenbaren AST die Fehlerstellen sind.
		/// </summary>
		/// <param name="lmHelp">Darf nicht <c>null</c> sein. Gibt es keine Fehler, wird ein leeres Statement zurückgegeben.</param>
		public IStatement ErrorStatements(LanguageModelHelper lmHelp)
		{
			if (null == lmHelp) throw new ArgumentNullException("lmHelp");

			// With no errors an empty statement is returned rather than null, so callers can
			// always add the result to generated code.
			if (NoErrors)
			{
				return lmHelp.Builder.CreateEmptyStatement(null);
			}
			else
			{
				ISequenceStatement2 seqStmt = lmHelp.Builder.CreateSequenceStatement(null);

				// Message bei fehlendem Profil
				if (null != _stMissingProfileError)
				{
					seqStmt.AddStatement(lmHelp.CreateMessageStatement(_stMissingProfileError, Severity.Error, false));
				}

				// not installed elements
				foreach (var missingEl in _notInstalledElements)
				{
					string error = string.Format(Strings.VisuElemNotInstalled_Pattern, missingEl.Name);

					seqStmt.AddStatement(lmHelp.CreateMessageStatement(error, Severity.Error, GetElementPosition(missingEl.IndexOrID), true));
				}

				// duplicate element ids
				foreach (var elemId in _duplicateElementIds)
				{
					seqStmt.AddStatement(lmHelp.CreateMessageStatement(Strings.DuplicateElementIds_Error, Severity.Error, GetElementPosition(elemId), true));
				}

				// Schnittstelle ungültig
				foreach (var stmt in _configErrors)
					seqStmt.AddStatement(stmt);

				return seqStmt;
			}
		}

		/// <summary>
		/// Calculates the compile position of a visualization element for showing problems
		/// with not installed elements and duplicate visualization element ids.
		/// </summary>
		/// <param name="elemIndexOrID">The visualization element to get the position for.</param>
		/// <returns>A <see cref="VisualSourcePosition"/> for showing a message in the visualization.</returns>
		private VisualSourcePosition GetElementPosition(VisualElemIndexOrID elemIndexOrID)
		{
			VisualSourcePosition pos = VisualSourcePosition.GetCompilePositionForElement(elemIndexOrID);
			// The position is marked as valid for any generated method, so the message can be
			// reported regardless of which generated method it ends up in.
			pos.AnyGeneratedMethod = true;

			return pos;
		}

		/// <summary>
		/// Prüft, ob alle im Objekt vorkommenden <see cref="VisualElement"/> in der Zielvisualisierung vorhanden sind.
		/// </summary>
		/// <param name="vel">Ist die VEL des Objekts.</param>
		private void CheckAllElementsInstalled(FlatVisualElementList vel)
		{
			// The list is cleared first so a repeated call does not report an element twice.
			_notInstalledElements.Clear();

			for (int i = 0; i < vel.Count; ++i)
			{
				IVisualElem el = vel[i].Element;
				// Elements are checked by type name in the repository; a missing element type is
				// recorded with its own element name, once per instance.
				if (null == APEnvironment.VisualElementRepository.FindInstalledElement(el.TypeName))
				{
					_notInstalledElements.Add(new MissingElementInfo(vel[i].ElementIndexOrID, el.ElementName));
				}
			}
		}

		/// <summary>
		/// Checks if IDs of <see cref="VisualElement"/> are unique.
		/// </summary>
		private void CheckDuplicateElementIds(FlatVisualElementList vel)
		{
			Dictionary<Guid, VisualElemIndexOrID> dicIds = new Dictionary<Guid, VisualElemIndexOrID>();
			foreach (var entry in vel)
			{
				// The first occurrence of an id is kept as valid, and only the second and later
				// occurrences are reported, so three elements sharing one id give two errors.
				if (dicIds.ContainsKey(entry.Element.Identification))
				{
					_duplicateElementIds.Add(entry.ElementIndexOrID);
					continue;
				}
				dicIds[entry.Element.Identification] = entry.ElementIndexOrID;
			}
		}

		/// <summary>
		/// Activated profile is checked.
		/// </summary>
		/// <returns>Text if no profile activated</returns>
		public static string CheckProfileAvailable()
		{
			// is a profile active?
			if (null == APEnvironment.VisualizationProfileMgr.ActiveProfile)
			{
				// fall project with loaded profile detected:
				// Tell user that the projects profile needs to be available
				if (null != APEnvironment.VisualizationProfileMgr.LoadedProfile)
				{
					return string.Format(Strings.ProjectProfileNotAvailable, APEnvironment.VisualizationProfileMgr.LoadedProfile.Name);
				}

				return Strings.NoActiveProfile;
			}
			// Null means a profile is active; NoErrors relies on this null and not on an empty
			// string.
			return null;
		}

		/// <summary>
		/// Hilfsklasse zur Verwaltung nicht installierter Elemente mit Instanznamen.
		/// </summary>
		protected class MissingElementInfo
		{
			private string _stName;
			private VisualElemIndexOrID _elemIndexOrID;

			/// <summary>
			/// Erzeugt eine <see cref="MissingElementInfo"/>.
			/// </summary>
			/// <param name="elemIndexOrID">Element, das nicht installiert ist.</param>
			/// <param name="stName">Name des Elements.</param>
			public MissingElementInfo(VisualElemIndexOrID elemIndexOrID, string stName)
			{
				_elemIndexOrID = elemIndexOrID;
				_stName = stName;
			}

			/// <summary>
			/// Das <see cref="VisualElemIndexOrID"/> kennzeichnet die Instanz, welche nicht installiert ist.
			/// </summary>
			public VisualElemIndexOrID IndexOrID
			{
				get { return _elemIndexOrID; }
			}

			/// <summary>
			/// Der Name der nicht installierten Element-Instanz.
			/// </summary>
			public string Name
			{
				get { return _stName; }
			}
		}
	}
}
