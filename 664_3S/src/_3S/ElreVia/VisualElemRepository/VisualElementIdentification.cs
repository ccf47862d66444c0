#region Using directives
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.ProjectInfoObject;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Interface IVisualElementIdentification
	/// <summary>Data structure containing an identification for a visualization element 
	/// implementation, consisting out of properties, such as:
	/// * name
	/// * description
	/// * minimum/maximum/immediate addable elements
	/// * implementation area width/height
	/// As well as some stuff for admin purposes, such as:
	/// * date of last modification
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementIdentification
	{
		// Held by the implementer (665's VisualElementIdentification) and read by the element model (663).
		/// <summary>The element's type name, the key the repository finds it by.</summary>
		string TypeName { get; }
		/// <summary>The element's name.</summary>
		string Name { get; }
		/// <summary>The kind of element.</summary>
		VisualElementType ElementType { get; }
		/// <summary>The names of the element's sub element types.</summary>
		string[] SubElementTypes { get; }
		// The member of the element that holds its sub element (665's identification holds it, 663's input utilities read it).
		string SubElementMember { get; }
		/// <summary>The type node tree of the element's generic description.</summary>
		PELTELOR.ElreVia.VisualElem.ITypeNodeTree GenericElementTree { get; }

		/// <summary>Stores optional symbol by which the elements get identified, eg "RECTANGLE" or "COMBOBOX"</summary>
		/// <returns>just returns the member value</returns>
		string Symbol { get; }

		/// <summary>Returns the IRepositorySource out of which the element was installed.</summary>
		/// <returns>just returns the member value</returns>
		IRepositorySource SourceInstalledFrom { get; }

		/// <summary>Returns the library out of which the element was installed.</summary>
		/// <returns>just returns the member value</returns>
		string LibraryInstalledFrom { get; }

		/// <summary>Returns the library out of which the element should/can be updated again.</summary>
		/// <returns>just returns the member value</returns>
		string InstallationLibrary { get; }

		/// <summary>Method to create instances, that is to execute the CreateElement 
		/// method (interface CreateElementFunction) with initialized parameters 
		/// correctly. Not to be confused with interface CreateElementFunction.</summary>
		/// <see cref="CreateElement(ITypeNodeTree, IVisuToPlc, IUnitConverter)"/>
		/// <returns>New instance</returns>
		IVisualElement GetVisuElemInstance();

		/// <summary>Method to get the image of the element.</summary>
		/// <returns>Resulting image</returns>
		Image GetImage(IVisualizationStyle style);

		/// <summary>Method to get the id of a language model</summary>
		string GetLanguageModelGuid (int nIndex);
		
		/// <summary>The source the element is installed in.</summary>
		IRepositorySource Source { get; }
		
		Icon[] SmallIcons { get; }
		
		Icon[] LargeIcons { get; }
		
		IVisualElementInputInformation[] AvailableInputs { get; }

		// Held by the implementer (665's VisualElementIdentification) and shown by the HTML5 control details dialog.
		/// <summary>The element's description.</summary>
		string Description { get; }
		/// <summary>The toolbox category the element is sorted into.</summary>
		string Category { get; }
	}
	#endregion


	#region Interface IVisualElementIdentification2
	/// <summary>Data structure containing an identification for a visualization element 
	/// implementation, consisting out of properties, such as:
	/// * name
	/// * description
	/// * minimum/maximum/immediate addable elements
	/// * implementation area width/height
	/// * available input events for ExecuteEvent
	/// As well as some stuff for admin purposes, such as:
	/// * date of last modification
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementIdentification2 : IVisualElementIdentification
	{
		/// <summary>Returns the available input events of the visu element,
		/// that is, the available move commands of the element type. 
		/// How the available input events are initialised for the repository 
		/// depends on the specific visu element implementation in order to 
		/// fulfill the following assertions:
		/// * eq(index_used_by_Model_in_InputEvent, index_used_in_each_AvailableEvent) == true
		///   that is, that index 
		///   should match exactly for plugin elements available in both - the repository AND the document model</summary>
		/// <returns>Array of available events</returns>
		IAvailableInputEvent[] AvailableInputEvents { get; }
	}
	#endregion
	#region Interface IVisualElementIdentification3
	/// <summary>Data structure containing an identification for a visualization element 
	/// implementation, consisting out of properties, such as:
	/// * name
	/// * description
	/// * minimum/maximum/immediate addable elements
	/// * implementation area width/height
	/// * available input events for ExecuteEvent
	/// * supported language model
	/// As well as some stuff for admin purposes, such as:
	/// * date of last modification
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementIdentification3 : IVisualElementIdentification2
	{
		/// <summary>Returns the number of supported language models. 
		/// By default, the element always supports a standard language model (all properties have output parameters)</summary>
		/// <returns>number of supported language models</returns>
		int NumberOfLanguageModelGuids { get; }
	}
	#endregion
	#region Interface IVisualElementIdentification4

	/// <summary>Data structure containing an identification for a visualization element 
	/// implementation, consisting out of properties, such as:
	/// * name
	/// * description
	/// * minimum/maximum/immediate addable elements
	/// * implementation area width/height
	/// * available input events for ExecuteEvent
	/// * supported language model
	/// * sort flag
	/// * guid of visu element delegate
	/// * is visible in visu management
	/// * installation profile
	/// As well as some stuff for admin purposes, such as:
	/// * date of last modification
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementIdentification4 : IVisualElementIdentification3
	{
		/// <summary>Returns an integer value which is used for the display in dropdown-boxes. The 
		/// values are restricted</summary>
		/// <returns>The sortflag which was read from pou property</returns>
		int GetSortFlag();

		/// <summary>Returns the name of the element delegate (which is never implemented as a ElreVia IElementDelegateFactory or IElementDelegate!)</summary>
		/// <returns>Full Name of the visu element DELEGATE_POU</returns>
		string GetVisualElemDelegateGuid();

		/// <summary>Returns true if it is visible in visu management</summary>
		bool Visible { get; }

        /// <summary>The profile the element was installed from</summary>
        IRepositoryProfile InstallationProfile { get; }
    }
	#endregion
	#region Interface IVisualElementIdentification5

	/// <summary>Data structure containing an identification for a visualization element 
	/// implementation, consisting out of properties, such as:
	/// * name
	/// * description
	/// * minimum/maximum/immediate addable elements
	/// * implementation area width/height
	/// * available input events for ExecuteEvent
	/// * supported language model
	/// * sort flag
	/// * guid of visu element delegate
	/// * is visible in visu management
	/// * attributes (toolbox ini file)
	/// As well as some stuff for admin purposes, such as:
	/// * date of last modification
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementIdentification5 : IVisualElementIdentification4
	{
		/// <summary>Indicates that the toolbox ini file of the visu element contains a certain attribute.</summary>
		bool HasAttribute(string stAttribute);

		/// <summary>Returns the value for a certain attribute. If the attribute is not found, an empty string is returned.</summary>
		string GetAttributeValue(string stAttribute);
	}
	#endregion
	#region Interface IVisualElementIdentification6

	/// <summary>Data structure containing an identification for a visualization element 
	/// implementation, consisting out of properties, such as:
	/// * name
	/// * description
	/// * localized name for toolbox
	/// * minimum/maximum/immediate addable elements
	/// * implementation area width/height
	/// * available input events for ExecuteEvent
	/// * supported language model
	/// * sort flag
	/// * guid of visu element delegate
	/// * is visible in visu management
	/// * attributes (toolbox ini file)
	/// * type names available in element
	/// As well as some stuff for admin purposes, such as:
	/// * date of last modification
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementIdentification6 : IVisualElementIdentification5
	{
		/// <summary>Returns the localized name.</summary>
		string LocalizedName { get; }

        /// <summary>Gets an array of localized subelement type names.</summary>
        string[] LocalizedSubElementTypes { get; }
	}
	#endregion
	#region Interface IVisualElementIdentification7

	/// <summary>Data structure containing an identification for a visualization element 
	/// implementation, consisting out of properties, such as:
	/// * name
	/// * description
	/// * localized name for toolbox
	/// * minimum/maximum/immediate addable elements
	/// * implementation area width/height
	/// * available input events for ExecuteEvent
	/// * supported language model
	/// * supported interfaces
	/// * sort flag
	/// * guid of visu element delegate
	/// * is visible in visu management
	/// * attributes (toolbox ini file)
	/// * type names available in element
	/// As well as some stuff for admin purposes, such as:
	/// * date of last modification
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementIdentification7 : IVisualElementIdentification6
	{
		/// <summary>Tells if an interface is implemented. The search includes all parent interfaces.
		/// Only library interfaces which derive from IVisuElementBase may be searched.</summary>
		bool IsInterfaceImplemented(string stInterface);
	}
	#endregion
	#region Interface IVisualElementIdentification8

	/// <summary>Data structure containing an identification for a visualization element 
	/// implementation, consisting out of properties, such as:
	/// * name
	/// * description
	/// * localized name for toolbox
	/// * minimum/maximum/immediate addable elements
	/// * implementation area width/height
	/// * available input events for ExecuteEvent
	/// * supported language model
	/// * supported interfaces
	/// * sort flag
	/// * guid of visu element delegate
	/// * is visible in visu management
	/// * attributes (toolbox ini file)
	/// * type names available in element
	/// As well as some stuff for admin purposes, such as:
	/// * date of last modification
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementIdentification8 : IVisualElementIdentification7
	{
		/// <summary>Method to get the image of the element. If no image exist for the given prefered image size, the nearest available will be returned.</summary>
		/// <returns>Resulting image</returns>
		Image GetImageWithPreferedImageSize(IVisualizationStyle style, int iPreferedImageSize);
	}
	#endregion
	#region Interface IVisualElementIdentification9

	/// <summary>Data structure containing an identification for a visualization element 
	/// implementation, consisting out of properties, such as:
	/// * name
	/// * description
	/// * localized name for toolbox
	/// * valid toolbox category name
	/// * localization table of category names
	/// * minimum/maximum/immediate addable elements
	/// * implementation area width/height
	/// * available input events for ExecuteEvent
	/// * supported language model
	/// * supported interfaces
	/// * sort flag
	/// * guid of visu element delegate
	/// * is visible in visu management
	/// * attributes (toolbox ini file)
	/// * type names available in element
	/// As well as some stuff for admin purposes, such as:
	/// * date of last modification
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementIdentification9 : IVisualElementIdentification8
	{
		/// <summary>Valid toolbox category of the element.</summary>
		string DefaultCategory { get; }
		/// <summary>Localization table of category names for the element.</summary>
		Dictionary<string, string> CategoryLocalization { get; }
	}
	#endregion


	#region Interface IVisualElementInputInformation
	/// <summary>Data structure containing an identification for a visualization element 
	/// extension, consisting out of properties, such as:
	/// * name of the extension (name of DUT which extends existing visu elements)
	/// * name and version type of the visualization element that is extended
	/// As well as some stuff for admin purposes, such as:
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementInputInformation
	{
		/// <summary>Source for installation.</summary>
		IRepositorySource Source { get; }

		/// <summary>Installation library.</summary>
		string InstallationLibrary { get; }

		/// <summary>Returns the name of the extension.</summary>
		string Name { get; }

		/// <summary>Returns the type name of the visualization element that is extended.
		/// The type name is composed as: NAME_OF_ELEMENT (VERSION)</summary>
		string TypeName { get; }

		/// <summary>Returns the description.</summary>
		string Description { get; }

		/// <summary>Returns the complete base declaration.</summary>
		string Category { get; }

		/// <summary>The pre-defined tree for obtaining the complete initial data set.</summary>
		ITypeNodeTree GenericInputTree { get; }

		/// <summary>Returns the version of the visu element that is extended.</summary>
		[Obsolete("This property is not necessary")]
		IVersion Version { get; }
	}
	#endregion

	#region Interface IVisualElementInputInformation2
	/// <summary>Data structure containing an identification for a visualization element 
	/// extension, consisting out of properties, such as:
	/// * name of the extension (name of DUT which extends existing visu elements)
	/// * name and version type of the visualization element that is extended
	/// * the methods which are implemented in the extension
	/// As well as some stuff for admin purposes, such as:
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementInputInformation2 : IVisualElementInputInformation
	{		
		/// <summary>Returns all specified input methods.</summary>
		IVisualElementInputMethod[] ImplementedMethods { get; }
	}
	#endregion

	#region Interface IVisualElementInputInformation3
	/// <summary>Data structure containing an identification for a visualization element 
	/// extension, consisting out of properties, such as:
	/// * name of the extension (name of DUT which extends existing visu elements)
	/// * name and version type of the visualization element that is extended
	/// * the methods which are implemented in the extension
	/// * the profile that the input has been installed from
	/// As well as some stuff for admin purposes, such as:
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementInputInformation3 : IVisualElementInputInformation2
	{
		/// <summary>The profile the input was installed from</summary>
		IRepositoryProfile InstallationProfile { get; }
	}
	#endregion

	#region Interface IVisualElementInputInformation4

	/// <summary>Data structure containing an identification for a visualization element 
	/// extension, consisting out of properties, such as:
	/// * name of the extension (name of DUT which extends existing visu elements)
	/// * name and version type of the visualization element that is extended
	/// * the methods which are implemented in the extension
	/// * the profile that the input extension has been installed from
    /// * attributes (toolbox ini file)
	/// As well as some stuff for admin purposes, such as:
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementInputInformation4 : IVisualElementInputInformation3
	{
		/// <summary>Indicates that the extension ini file contains a certain attribute.</summary>
		bool HasAttribute(string stAttribute);

		/// <summary>Returns the value for a certain attribute. If the attribute is not found, an empty string is returned.</summary>
		string GetAttributeValue(string stAttribute);
	}
	#endregion

	#region Interface IVisualElementInputInformation5

	/// <summary>Data structure containing an identification for a visualization element 
	/// extension, consisting out of properties, such as:
	/// * name of the extension (name of DUT which extends existing visu elements)
	/// * name and version type of the visualization element that is extended
	/// * the methods which are implemented in the extension
	/// * the profile that the input extension has been installed from
	/// * attributes (toolbox ini file)
	/// As well as some stuff for admin purposes, such as:
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementInputInformation5 : IVisualElementInputInformation4
	{
		/// <summary>Localized name.</summary>
		string LocalizedName { get; }
	}
	#endregion

	#region Interface IVisualElementInputInformation6

	/// <summary>Data structure containing an identification for a visualization element 
	/// extension, consisting out of properties, such as:
	/// * name of the extension (name of DUT which extends existing visu elements)
	/// * name and version type of the visualization element that is extended
	/// * the methods which are implemented in the extension
	/// * the profile that the input extension has been installed from
	/// * attributes (toolbox ini file)
	/// * supported interfaces
	/// As well as some stuff for admin purposes, such as:
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementInputInformation6 : IVisualElementInputInformation5
	{
		/// <summary>Tells if an interface is implemented. The search includes the interface that are implemented in the interfaces.
		/// Only library interfaces which derive from IVisuInputBase may be searched.</summary>
		bool IsInterfaceImplemented(string stInterface);
	}
	#endregion

	#region Interface IVisualElementInputMethod
	/// <summary>Data structure containing an identification for a visualization input 
	/// extension method, consisting out of properties, such as:
	/// * name of the method
	/// * method event or not
	/// * the name of the event method that is called
	/// * consumed variables
	/// As well as some stuff for admin purposes, such as:
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementInputMethod
	{
		/// <summary>Indiacates that the method ini file contains a certain extension attribute for it.</summary>
		bool HasAttribute(string stAttrKey);

		/// <summary>Returns the value for a certain extension attribute. If the attribute 
		/// is not found, an empty string is returned.</summary>
		string GetAttributeValue(string stAttrKey);

		/// <summary>Returns the name of the visu element.</summary>
		string MethodName { get; }

		/// <summary>Returns true if it is an event method.</summary>
		bool EventMethod { get; }

		/// <summary>Returns the event method name that is called as downside event.</summary>
		string ToCallInEvent { get; }

		/// <summary>Returns the variables.</summary>
		IVisualElementInputVariable[] Variables { get; }
	}
	#endregion

	#region Interface IVisualElementInputVariable
	/// <summary>Data structure containing an identification for a visualization input 
	/// extension method variable, consisting out of properties, such as:
	/// * name of the variable
	/// * the type of the variable
	/// * the datatype of the variable
	/// As well as some stuff for admin purposes, such as:
	/// * repository-source and library it was installed from and can be updated from</summary>
	[ReleasedInterface]
	public interface IVisualElementInputVariable
	{
		/// <summary>Indiacates that the variable ini file contains a certain extension attribute for it.</summary>
		bool HasAttribute(string stAttrKey);

		/// <summary>Returns the value for a certain extension attribute. If the attribute 
		/// is not found, an empty string is returned.</summary>
		string GetAttributeValue(string stAttrKey);

		/// <summary>Returns the name.</summary>
		string Name { get; }

		/// <summary>Returns the type name.</summary>
		string Type { get; }

		/// <summary>Returns the internal type specification.</summary>
		Operator VariableType { get; }
	}
	#endregion
}
