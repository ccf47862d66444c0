/*
 * Gathers, per visualization element, the data the code converter needs to install it: its type
 * name, inputs, libraries to load and optional attribute-driven settings. Instances come either
 * from repository content through CreateInstances, one per listed element, or from a single IEC
 * signature through CreateInstance. The private constructor leaves every field null until one of
 * these factories fills it. The Needs* properties report whether an optional attribute string is
 * non-empty, and RequiredIdentifiers parses the semicolon-separated identifier attribute into
 * RequiredIdentifier objects, rejecting entries that differ only in case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.LanguageModel;
using ElreViaStrings = PELTELOR.ElreVia.VisualElemRepository.Strings;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
	/// <summary>
	/// Attributes:
	/// 
	/// Project installed visualization element attributes:
	/// <list type="bullet">
	///	<item><description><c>visucodeconversion_additional_pou</c></description></item>
	///	<item><description><c>visucodeconversion_interfaceassembly</c></description></item>
	///	<item><description><c>visucodeconversion_publicobjectfactoryinterface</c></description></item>
	///	<item><description><c>visucodeconversion_predefinedidentifiers</c></description></item>
	/// </list>
	/// </summary>
	/// <seealso cref="PELTELOR.ElreVia.Core.Attributes.LanguageAttributeRefSearchScopes">PELTELOR.ElreVia.Core.Attributes.LanguageAttributeRefSearchScopes</seealso>
	internal sealed class InstallableVisualElement
	{
		#region const

		/// <summary>
		/// Defines IEC objects/implementations in a visualization library which should be installed into project context - IPousAttributeContainer.PousAttributeValue.
		/// </summary>
		private const string ATTRIBUTE_ADDITIONAL_POU = "visucodeconversion_additional_pou";

		/// <summary>
		/// Installs the visualization library projectwide - IPousAttributeContainer.PousAttributeValue.
		/// </summary>
		private const string ATTRIBUTE_INTERFACE_ASSEMBLY = "visucodeconversion_interfaceassembly";

		/// <summary>
		/// Defines the type of a IGeneratedElementObjectFactory factory which should be generated - IPousAttributeContainer.PousAttributeValue.
		/// </summary>
		private const string ATTRIBUTE_PUBLICOBJECTFACTORY_INTERFACE = "visucodeconversion_publicobjectfactoryinterface";

		/// <summary>
		/// Defines all additional required identifiers (i.e. variables that have to be declared with value type VI_VALUE_TYPE). Semicolon separated
		/// list of identifiers. The identifiers must be locased and must not contain leading and endling blanks. For example, in the element.xml file:
		/// &lt;attribute name="visucodeconversion_predefinedidentifiers" value="CurrentRecipe;MyVar"/&gt;
		/// - IPousAttributeContainer.PousAttributeValue.
		/// The project (i.e. the application visualization component) also allows these attributes, but
		/// in this case for attribute, the 'usage' of these variables means that they are parameters/arguments in function calls (for genericelements they are
		/// 'variables'!).
		/// </summary>
		internal const string ATTRIBUTE_REQUIRED_IDENTIFIERS = "visucodeconversion_predefinedidentifiers";

		#endregion const

		#region fields

		private string _stTypeName;
		/// <summary>
		/// Set only by CreateInstances; instances built from a signature leave this and
		/// _availableInputs null.
		/// </summary>
		private ITypeNodeTree _genericElementTree;
		private IVisualElementInputInformation[] _availableInputs;
		/// <summary>
		/// Installation library first, then the additional libraries of the element and of each
		/// input; duplicates are not removed.
		/// </summary>
		private string[] _stNecessaryLibraries;
		private string _stInstallationLibrary;
		private string _stAdditionalPous;
		/// <summary>
		/// Holds the full path with CommonFolder prefixed, not the raw attribute value.
		/// </summary>
		private string _stInterfaceAssembly;
		private string _stPublicObjectFactoryInterface;
		/// <summary>
		/// Raw semicolon-separated attribute value; it is parsed again on every read of
		/// RequiredIdentifiers.
		/// </summary>
		private string _stRequiredIdentifiers;

		#endregion fields

		#region construction

		/// <summary>
		/// Builds one instance per entry of reposContent.Elements, in the same order.
		/// Attribute-based settings are read only when the identification also implements
		/// IVisualElementIdentification5; otherwise they stay null and the matching Needs*
		/// properties return false.
		/// </summary>
		internal static InstallableVisualElement[] CreateInstances(IRepositoryContent reposContent)
		{
			IVisualElementIdentification[] identifications = reposContent.Elements;

			InstallableVisualElement[] installables = new InstallableVisualElement[identifications.Length];

			for (int i = 0; i < installables.Length; i++)
			{
				installables[i] = new InstallableVisualElement();

				installables[i]._stTypeName = identifications[i].TypeName;
				installables[i]._genericElementTree = identifications[i].GenericElementTree;
				installables[i]._availableInputs = identifications[i].AvailableInputs;
				installables[i]._stNecessaryLibraries = GetNecessaryLibraries(identifications[i]);
				installables[i]._stInstallationLibrary = identifications[i].InstallationLibrary;

				IVisualElementIdentification5 ivei5 = identifications[i] as IVisualElementIdentification5;

				if (ivei5 != null)
				{
					if (ivei5.HasAttribute(ATTRIBUTE_ADDITIONAL_POU))
					{
						installables[i]._stAdditionalPous = ivei5.GetAttributeValue(ATTRIBUTE_ADDITIONAL_POU);
					}
					if (ivei5.HasAttribute(ATTRIBUTE_REQUIRED_IDENTIFIERS))
					{
						installables[i]._stRequiredIdentifiers = ivei5.GetAttributeValue(ATTRIBUTE_REQUIRED_IDENTIFIERS);
					}
					if (ivei5.HasAttribute(ATTRIBUTE_INTERFACE_ASSEMBLY))
					{
						installables[i]._stInterfaceAssembly = ivei5.GetAttributeValue(ATTRIBUTE_INTERFACE_ASSEMBLY);
						// The attribute value is joined to the common folder with a backslash, so
						// a folder X and value Y.dll give X\Y.dll.
						installables[i]._stInterfaceAssembly = String.Format("{0}\\{1}", Core.Components.ComponentManager.Singleton.CommonFolder, installables[i]._stInterfaceAssembly);
					}
					if (ivei5.HasAttribute(ATTRIBUTE_PUBLICOBJECTFACTORY_INTERFACE))
					{
						installables[i]._stPublicObjectFactoryInterface = ivei5.GetAttributeValue(ATTRIBUTE_PUBLICOBJECTFACTORY_INTERFACE);
					}
				}
			}

			return installables;
		}

		/// <summary>
		/// The element's installation library always comes first, even when null or empty, whereas
		/// input installation libraries are added only when non-empty. Additional library lists of
		/// the element and of each input are appended where present.
		/// </summary>
		private static string[] GetNecessaryLibraries(IVisualElementIdentification element)
		{
			List<string> libraries = new List<string>();

			libraries.Add(element.InstallationLibrary);
			INeedsAdditionalLibraries additionals = element as INeedsAdditionalLibraries;
			if (additionals != null && additionals.AdditionalLibrariesToLoad != null)
			{
				libraries.AddRange(additionals.AdditionalLibrariesToLoad);
			}

			foreach (IVisualElementInputInformation input in element.AvailableInputs)
			{
				if (!String.IsNullOrEmpty(input.InstallationLibrary))
				{
					libraries.Add(input.InstallationLibrary);
				}

				additionals = input as INeedsAdditionalLibraries;
				if (additionals != null && additionals.AdditionalLibrariesToLoad != null)
				{
					libraries.AddRange(additionals.AdditionalLibrariesToLoad);
				}
			}

			return libraries.ToArray();
		}

		/// <summary>
		/// Builds an instance from an IEC signature: the type name comes from OrgName, and the
		/// signature's LibraryPath serves both as the only necessary library and as the
		/// installation library. GenericElementTree and AvailableInputs stay null for such
		/// instances.
		/// </summary>
		internal static InstallableVisualElement CreateInstance(ISignature signature)
		{
			InstallableVisualElement installable = new InstallableVisualElement();
			installable._stTypeName = signature.OrgName;
			if (signature.HasAttribute(ATTRIBUTE_ADDITIONAL_POU))
			{
				installable._stAdditionalPous = signature.GetAttributeValue(ATTRIBUTE_ADDITIONAL_POU);
			}
			if (signature.HasAttribute(ATTRIBUTE_REQUIRED_IDENTIFIERS))
			{
				installable._stRequiredIdentifiers = signature.GetAttributeValue(ATTRIBUTE_REQUIRED_IDENTIFIERS);
			}
			if (signature.HasAttribute(ATTRIBUTE_INTERFACE_ASSEMBLY))
			{
				installable._stInterfaceAssembly = signature.GetAttributeValue(ATTRIBUTE_INTERFACE_ASSEMBLY);
				// Same common-folder prefixing as in CreateInstances, so InterfaceAssembly means
				// the same thing for both kinds of instance.
				installable._stInterfaceAssembly = String.Format("{0}\\{1}", Core.Components.ComponentManager.Singleton.CommonFolder, installable._stInterfaceAssembly);
			}
			if (signature.HasAttribute(ATTRIBUTE_PUBLICOBJECTFACTORY_INTERFACE))
			{
				installable._stPublicObjectFactoryInterface = signature.GetAttributeValue(ATTRIBUTE_PUBLICOBJECTFACTORY_INTERFACE);
			}
			installable._stNecessaryLibraries = new string[] { signature.LibraryPath };
			installable._stInstallationLibrary = signature.LibraryPath;

			return installable;
		}

		/// <summary>
		/// Private, so instances come only from CreateInstances or CreateInstance.
		/// </summary>
		private InstallableVisualElement()
		{
		}

		#endregion construction

		#region properties

		internal string TypeName
		{
			get
			{
				return _stTypeName;
			}
		}

		internal ITypeNodeTree GenericElementTree
		{
			get
			{
				return _genericElementTree;
			}
		}

		internal IVisualElementInputInformation[] AvailableInputs
		{
			get
			{
				return _availableInputs;
			}
		}

		internal string[] NecessaryLibraries
		{
			get
			{
				return _stNecessaryLibraries;
			}
		}

		internal string InstallationLibrary
		{
			get
			{
				return _stInstallationLibrary;
			}
		}

		/// <summary>
		/// The Needs* properties treat a null and an empty attribute value alike as absent.
		/// </summary>
		internal bool NeedsAdditionalPous
		{
			get
			{
				return !String.IsNullOrEmpty(_stAdditionalPous);
			}
		}

		internal string AdditionalPous
		{
			get
			{
				return _stAdditionalPous;
			}
		}

		internal bool NeedsInterfaceAssembly
		{
			get
			{
				return !String.IsNullOrEmpty(_stInterfaceAssembly);
			}
		}

		internal string InterfaceAssembly
		{
			get
			{
				return _stInterfaceAssembly;
			}
		}

		internal bool NeedsPublicObjectFactoryInterface
		{
			get
			{
				return !String.IsNullOrEmpty(_stPublicObjectFactoryInterface);
			}
		}

		internal string PublicObjectFactoryInterface
		{
			get
			{
				return _stPublicObjectFactoryInterface;
			}
		}

		internal bool NeedsRequiredIdentifiers
		{
			get
			{
				return !String.IsNullOrEmpty(_stRequiredIdentifiers);
			}
		}

		/// <summary>
		/// Builds a new list on every read. Call it only when NeedsRequiredIdentifiers is true,
		/// since the raw field is split directly.
		/// </summary>
		internal ICollection<RequiredIdentifier> RequiredIdentifiers
		{
			get
			{
				List<RequiredIdentifier> required = new List<RequiredIdentifier>();
				// Case-sensitive set of identifiers already emitted; an exact repeat is skipped
				// without error.
				Dictionary<string, object> determinedOnceIdentifiers = new Dictionary<string, object>();
				// Case-insensitive map from an identifier to its first spelling, used to find
				// entries that differ only in case.
				Dictionary<string, string> temp = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);

				// Empty entries from doubled or trailing semicolons are dropped; entries are not
				// trimmed, so surrounding spaces stay part of the identifier.
				string[] identifiers = _stRequiredIdentifiers.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string st in identifiers)
				{
					if (!determinedOnceIdentifiers.ContainsKey(st))
					{
						string stConflicting = null;
						// Example: "MyVar;myvar" makes the second entry pass the exact check but
						// match "MyVar" here, so a ConversionException names both spellings;
						// "MyVar;MyVar" yields a single identifier.
						if (temp.TryGetValue(st, out stConflicting))
						{
							throw new IECCodeConverter.ConversionException(String.Format(ElreViaStrings.RequiredIdentifierConflict1_Error,
								ATTRIBUTE_REQUIRED_IDENTIFIERS,
								_stTypeName, stConflicting, st));
						}

						required.Add(new RequiredIdentifier(st, _stTypeName, true));
						determinedOnceIdentifiers.Add(st, null);
						temp.Add(st, st);
					}
				}
				return required;
			}
		}

		#endregion properties
	}
}
