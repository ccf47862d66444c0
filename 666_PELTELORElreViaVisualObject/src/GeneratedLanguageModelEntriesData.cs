using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Builds and parses the version comment of the generated language model, in the form
    /// "LM-Version: &lt;number&gt;".
    /// </summary>
    internal abstract class LanguageModelVersionHelper
    {
        private const string LMVERSION_PREFIX = "LM-Version: ";

        public static string RecentVersionComment
        {
            get { return GetVersionString(MostRecentLmVersion); }
        }

        public static int GetVersionNumber(string stVersionComment)
        {
            // Null or too-short input counts as version 0, so unversioned comments are treated as
            // the oldest model.
            if (stVersionComment == null || stVersionComment.Length < LMVERSION_PREFIX.Length)
                return 0;
            
            if (stVersionComment.StartsWith(LMVERSION_PREFIX))
            {
                string stNumber = stVersionComment.Substring(LMVERSION_PREFIX.Length);
                // A non-numeric suffix after the prefix also yields 0 rather than throwing.
                try
                {
                    return int.Parse(stNumber);
                }
                catch
                {
                }
            }
            return 0;
        }

        public static string GetVersionString(int iNumber)
        {
            // Example: 3 gives "LM-Version: 3", which GetVersionNumber parses back to 3.
            return LMVERSION_PREFIX + iNumber.ToString();
        }

        private static int MostRecentLmVersion
        {
            get
            {
                // With no converters registered the most recent version is 0.
                int mostRecentVersion = 0;
                foreach (ILanguageModelConverter converter in APEnvironment.LanguageModelConverters)
                {
                    mostRecentVersion = Math.Max(mostRecentVersion, converter.VersionAfterConversion);
                }
                return mostRecentVersion;
            }
        }
    }


	#region GeneratedLanguageModelEntriesData class

	/// <summary>
	///<para>Contains structures for languageModel only.</para> 
	///<para>Data which are not neccessary to save <see cref="IXmlArchive"> e.g. </see> the elements are not serialized,
	///because the languagemodel can be created after loading , e.g. by opening the visualization editor.</para>
	/// </summary>
	[TypeGuid("{703465DC-4679-4ff2-BCC3-C57D0A204DA3}")]
    [StorageVersion("3.3.0.0")]
    public class GeneratedLanguageModelEntriesData : GenericObject2, IVisualizationLanguageModelGuidInfo2
    {
		/// <summary>
		///<para> just the declaration is needed . </para>
		/// </summary>
		[DefaultSerializationAttribute("GeneratedVisuFbDescription")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		private CodeGeneration.GenericFbDescription _VisuFbDescription;

		/// <summary>
		/// <para> this guid identifies the visu global GVL</para>
		/// </summary>
		[DefaultSerializationAttribute("GeneratedGlobalVisuVarsGuid")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		private Guid _GlobalsGuid;

		/// <summary>
		///<para> description for settings FB. It isn't always available.</para>
		/// </summary>
		[DefaultSerializationAttribute("SettingsPou")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		private CodeGeneration.GenericFbDescription _visSettingsPou;


		/// <summary>
		/// <para> description for memory manager initialization POU.</para>
		/// </summary>
		[DefaultSerializationAttribute("MemManPou")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		private CodeGeneration.GenericFbDescription _memManInitPou;

        /// <summary> 
        /// <para> this guid identifies the equally named global VarList, in which the register-ID variables are created</para> 
        /// </summary>
        [DefaultSerializationAttribute("GeneratedGlobalTheVisuVarlistGuid")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		private Guid _theVisuGlobalsGuid = Guid.NewGuid();

		/// <summary>
		///<para> this guid identifies the visu constants GVl. </para>
		/// </summary>
		[DefaultSerializationAttribute("GeneratedGlobalVisuConstants")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Guid _visuConstants = Guid.NewGuid();


		/// <summary>
		///<para> all generated elements. Add the key in guiElement.StID of the IVisualElem- object and want the guids of the Elements in the IL</para>
		/// </summary>
		[DefaultSerializationAttribute("GeneratedAllElementsEntries")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		private Hashtable _ElementEntries = new Hashtable();

		/// <summary>
		/// <para> contains the Struct description of the genegenerated value registers. </para>
		/// </summary>
		[DefaultSerializationAttribute("VisuRegDesc")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		private CodeGeneration.GenericFbDescription _VisuRegisterDescription = new CodeGeneration.GenericFbDescription();
        
		/// <summary>
		///<para> this guid identifies the equally named global VarList, in which the register-ID's are created</para>
		/// </summary>
		[DefaultSerializationAttribute("VisuRegisterGvl")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		private Guid _VisuRegisterGVL = Guid.NewGuid();


		/// <summary>
		///<para> descriptions for the inputs fb </para>
		/// </summary>
		[DefaultSerializationAttribute("InputsPou")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		private CodeGeneration.GenericFbDescription _visuInputsPou = new CodeGeneration.GenericFbDescription();

        /// <summary>
        ///<para> dialog datatype guid </para>
        /// </summary>
        [DefaultSerializationAttribute("DialogDut")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Guid _dialogDutGuid = Guid.NewGuid();

        /// <summary>
		///<para> Constructor. </para>
		/// </summary>
		public GeneratedLanguageModelEntriesData()
		{
			// The parameterless constructor still builds the register and inputs descriptions, so
			// their getters never return null after construction; the visu FB description stays
			// null until it is created or loaded.
			_VisuRegisterDescription = CodeGeneration.GenericFbDescription.CreateVisuRegisterDescription();
			_visuInputsPou = CodeGeneration.GenericFbDescription.CreateVisuInputsDescription(false, null);
		}

		/// <summary>
		///<para> Constructor. Create all GUIDs, and needDescriptions if required. </para>
		/// </summary>
		/// <param name="bCreate"> true, create all functionblock descriptions</param>
		public GeneratedLanguageModelEntriesData( bool bCreate )
		{
			if( bCreate )
			{
                // Created with major version 0 and not for a dialog; RecreateVisuFbDescription
                // replaces it when another version or the dialog variant is needed.
                _VisuFbDescription = CodeGeneration.GenericFbDescription.CreateVisuFbDescription(MajorLanguageModelVersion.Version_0, false);

				// The field initializers already assign new GUIDs to most identifiers; this
				// constructor only adds the globals GUID, which is otherwise left as Guid.Empty.
				_GlobalsGuid = System.Guid.NewGuid();

				_theVisuGlobalsGuid = System.Guid.NewGuid();

				_VisuRegisterDescription = CodeGeneration.GenericFbDescription.CreateVisuRegisterDescription();

				_visuInputsPou = CodeGeneration.GenericFbDescription.CreateVisuInputsDescription(false, null);
			}
		}

        /// <summary>
        /// Re-creates the VisuFbDescription
        /// </summary>
        /// <param name="version">Version of the LM</param>
        /// <param name="bForDialog">True, if VisuFbDescription is for a dialog ; false if just for normal visualization FB</param>
        public void RecreateVisuFbDescription(MajorLanguageModelVersion version, bool bForDialog)
		{
            _VisuFbDescription = CodeGeneration.GenericFbDescription.CreateVisuFbDescription(version, bForDialog);
		}


		/// <summary>
		/// <para> get all descriptions of the vizu fb.</para>
		/// </summary>
		public CodeGeneration.GenericFbDescription VisuFbDescription
		{
			get { return _VisuFbDescription; }
		}

        /// <summary>
		/// <para> get the guid of the dialog DUT. </para>
		/// </summary>
        public Guid DialogDutGuid
		{
			get { return _dialogDutGuid; }
		}

		/// <summary>
		///<para> get all needdescriptions of the RegisterFb.</para>
		/// </summary>
		public CodeGeneration.GenericFbDescription VisuRegisterDescription
		{
			get { return _VisuRegisterDescription; }
		}


		/// <summary>
		///<para> get the GUID of the GlobalVarList  in which the register ID pointers are declared.</para>
		/// </summary>
		public System.Guid VisuRegisterGVL
		{
			get { return _VisuRegisterGVL; }
		}
		

		/// <summary>
		/// <para> get all ConvertDescriptions for the inputs fb </para>
		/// </summary>
		public CodeGeneration.GenericFbDescription VisuInputsPou
		{
			get { return _visuInputsPou; }
		}


		/// <summary>
		///<para> get the Guid of the GVL in which the VisuContext-ID is declared</para>
		/// </summary>
		public System.Guid GlobalVarList
		{
			get { return _GlobalsGuid; }
		}
		

		/// <summary>
		///<para> Sets the GlobalVarList to Guid.Empty.</para>
		/// </summary>
		public void ResetGlobalVarList()
		{
			_GlobalsGuid = System.Guid.Empty;
		}


		/// <summary>
		///<para> get the Guid of the GVL in which the VisuContext-ID is declared, the parentcontext ID pointers of the visu are declared in it</para>
		/// </summary>
		public System.Guid TheVisuGlobalVarList
		{
			get { return _theVisuGlobalsGuid; }
		}
		

		/// <summary>
		///<para> Sets the TheVisuGlobalVarList to Guid.Empty.</para>
		/// </summary>
		public void ResetTheVisuGlobalVarList()
		{
			_theVisuGlobalsGuid = Guid.Empty;
		}
		

        /// <summary>
        ///<para> get the Guid of the visu constants GVL</para>
        /// </summary>
        public System.Guid GlobalVisuConstants
        {
            get { return _visuConstants; }
        }

		/// <summary>
		///<para> Returns the descriptions for the settings-class-creator pou. Will be null, if V3.4 visulanguage-model is existing.</para>
		/// </summary>
		public CodeGeneration.GenericFbDescription VisuSettingsPou
		{
			get { return _visSettingsPou; }
		}

		/// <summary>
		///<para> Returns the descriptions for the memory manager initialization pou.</para>
		/// </summary>
		public CodeGeneration.GenericFbDescription MemoryManInitPou
		{
			get { return _memManInitPou; }
		}

		/// <summary>
		///<para> Sets _visSettingsPou to null. </para>
		/// </summary>
		public void ResetSettingsPou()
		{
			_visSettingsPou = null;
		}

		/// <summary>
		///<para> Sets _memManInitPou to null. </para>
		/// </summary>
		public void ResetMemManInitPou()
		{
			_memManInitPou = null;
		}


		/// <summary>
		/// <para> Gets the entry data of an element, if existing.</para>
		/// </summary>
		public GeneratedElementLanguageModelEntriesData GetElementDataIfExisting(Guid elementGuid)
		{
			// Returns null when the element has no entry, because the Hashtable indexer yields
			// null for a missing key.
			return (GeneratedElementLanguageModelEntriesData)_ElementEntries[elementGuid];
		}


		/// <summary>
		/// Collects all fb e.g. FB_Descriptions, from all IEC derived elements
		/// </summary>
		/// <returns> all FB_Names (e.g. VisuFb, GenericFbDescription)</returns>
		public IEnumerable<string> GlobalSignatureNames
		{
			get
			{
				LList<string> fbnames = new LList<string>();

				// Throws if no visu FB description exists, since _VisuFbDescription is
				// dereferenced without a null check.
				fbnames.Add(_VisuFbDescription.FbName);

				// Every value in _ElementEntries must be a
				// GeneratedElementLanguageModelEntriesData, otherwise the foreach cast throws.
				foreach( GeneratedElementLanguageModelEntriesData ggled in _ElementEntries.Values )
				{
					fbnames.AddRange( ggled.GlobalSignatureNames );
				}


				return fbnames;
			}
		}

		/// <summary>
		///<para> creates new GUIDs for the all 1st Level entries</para>
		/// </summary>
		public void Update()
		{
			// Gives this object fresh identity, e.g. after duplication, so generated code does not
			// clash with another visualization's GVLs and POUs.
			if( _VisuFbDescription != null )
				_VisuFbDescription.UpdateGuids();

			_GlobalsGuid = System.Guid.NewGuid();

			_theVisuGlobalsGuid = System.Guid.NewGuid();

			_visuConstants = System.Guid.NewGuid();

			_VisuRegisterGVL = System.Guid.NewGuid();

			if( _VisuRegisterDescription != null )
				_VisuRegisterDescription.UpdateGuids();
			
			if( _visuInputsPou != null )
				_visuInputsPou.UpdateGuids();
			
			// Element entries are dropped rather than renewed; they are created again with new
			// GUIDs when the language model is next built.
			_ElementEntries.Clear();

            _dialogDutGuid = System.Guid.NewGuid();
		}

		/// <summary>
		/// <para> Get the guid of the Inputs fb if it is existing.</para>
		/// </summary>
		public Guid VisuInputsFBGuid
		{
			get
			{
				// Guid.Empty means there is no inputs FB.
				if( _visuInputsPou != null )
					return _visuInputsPou.FbGuid;
				else
					return Guid.Empty;
			}
		}

		/// <summary>
		/// Some Guids are necessary, but cannot be serialized (because they do not exist in every version).
		/// Check whether such description exist, and create descriptions and Guids on demand.
		/// </summary>
		public void AssureAllNecessaryGuidsAvailable()
		{
			// Call after loading so that method GUIDs not stored by older archives are filled in
			// before code is generated.
			AddUsermanagementGuidsIfNecessary();
		}

		private void AddUsermanagementGuidsIfNecessary()
		{
			// Each method gets a GUID only if it is missing, so GUIDs that are already stored keep
			// their value across calls; _VisuFbDescription must not be null here.
			if (!_VisuFbDescription.Methods.Contains("HasInputAccess"))
			{
				_VisuFbDescription.Methods.Add("HasInputAccess", Guid.NewGuid());
			}

			if (!_VisuFbDescription.Methods.Contains("HasVisibilityAccess"))
			{
				_VisuFbDescription.Methods.Add("HasVisibilityAccess", Guid.NewGuid());
			}

			if (!_VisuFbDescription.Methods.Contains("GetLocalUsergroup"))
			{
				_VisuFbDescription.Methods.Add("GetLocalUsergroup", Guid.NewGuid());
			}

			if (!_VisuFbDescription.Methods.Contains("HasInputAccessIntern"))
			{
				_VisuFbDescription.Methods.Add("HasInputAccessIntern", Guid.NewGuid());
			}

			if (!_VisuFbDescription.Methods.Contains("HasVisibilityAccessIntern"))
			{
				_VisuFbDescription.Methods.Add("HasVisibilityAccessIntern", Guid.NewGuid());
			}
		}
	}
	#endregion



	#region GeneratedElementLanguageModelEntriesData class
	/// <summary>
	/// <para> All syntactic-descriptions(e.g.Fb,variablelist) and guids,for languagemodel-creation of one element.</para>
	/// </summary>
	[TypeGuid("{C5EB29C6-97EE-4404-8EB3-5F3156B7A6AE}")]
    [StorageVersion("3.3.0.0")]
    public class GeneratedElementLanguageModelEntriesData : GenericObject2
	{
		/// <summary>
		///<para> contains only the guids used as inputs accessible. E.g. of one transformelement</para>
		/// </summary>
		[DefaultSerializationAttribute("ElementInputEntries")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
		private CodeGeneration.GenericFbDescription _InputFbDescription;
		
		
		/// <summary>
		/// <para> Collects all fb e.g. FB_Descriptions, from all IEC derived element properties.</para>
		/// </summary>
		/// <returns> all FB_Names (e.g. <see cref="CodeGeneration.GenericFbDescription"/></returns>
		public IEnumerable<string> GlobalSignatureNames
		{
			get
			{
				LList<string> fbnames = new LList<string>();

				if( _InputFbDescription != null )
					fbnames.Add( _InputFbDescription.FbName );
				
				return fbnames;
			}
		}

		/// <summary>
		/// <para> create a new inputdescription if not existing and get it.</para>
		/// </summary>
		public CodeGeneration.GenericFbDescription InputDescription
		{
			get
			{
				// Created lazily on first access with its own FB GUID, so GlobalSignatureNames
				// only lists elements that actually have inputs.
				if( _InputFbDescription == null )
				{
					_InputFbDescription = new CodeGeneration.GenericFbDescription();
					_InputFbDescription.FbGuid = Guid.NewGuid();
				}

				return _InputFbDescription;
			}
		}

		/// <summary>
		///<para> creates new guids for all definitions</para>
		/// </summary>
		public void Update()
		{
			if( _InputFbDescription != null )
			{
				_InputFbDescription.UpdateGuids();

				// The FB name is cleared together with the GUIDs, so a new name has to be assigned
				// before it is used again.
				_InputFbDescription.FbName = null;
			}
		}

		/// <summary>
		///<para> removes the input description</para>
		/// </summary>
		public void Reset()
		{
			_InputFbDescription = null;
		}
	}
	#endregion
}
