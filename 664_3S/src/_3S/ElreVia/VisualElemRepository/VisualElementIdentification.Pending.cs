// The input information interfaces, moved here unchanged from VisualElementIdentification.cs: they name the type node
// tree of the visual element model (ITypeNodeTree, in 662's PublicInterfaces.cs, out of 663 for now); out for now.
#region Using directives
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.LibraryManagement;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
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

}
