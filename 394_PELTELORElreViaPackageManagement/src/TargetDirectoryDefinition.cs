/*
 * Builds a target directory definition from its XML element and exposes the parsed values as
 * settable properties. The constructor validates the allowed child elements and reads the required
 * Id and Name, an optional Description, and PromptUser, which defaults to true. DefaultValue is
 * optional only while prompting; a definition that does not prompt the user must supply one.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Representation of a target directory definition element.
	/// </summary>
	internal class TargetDirectoryDefinition : ITargetDirectoryDefinition2, IHasAssociatedOnlineHelpTopic
	{
		#region Member variables
		private int _nId;
		private ILocalizedString _lstName;
		private ILocalizedString _lstDescription;
		private bool _bPromptUser;
		private string _stDefaultValue;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="element">XmlElement instance of TargetDefinitionElement.</param>
		/// <param name="package">Package instance of actual package.</param>
		internal TargetDirectoryDefinition(XmlElement element, Package package)
		{
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}
			if (package == null)
			{
				throw new ArgumentNullException(nameof(package));
			}

			// Annotation passes this check but is never read.
			XmlHelper.CheckAllowedElementsNoAttributes(element, "Id",
				"Name", "Description", "PromptUser", "DefaultValue", "Annotation");

			_nId = XmlHelper.GetRequiredIntElement(element, "Id");
			_lstName = XmlHelper.GetRequiredLocalizedStringElement(element, "Name", package.StringTable);
			// An absent Description is given string.Empty as its fallback.
			_lstDescription = XmlHelper.GetOptionalLocalizedStringElement(
				element, "Description", string.Empty, package.StringTable);
			_bPromptUser = XmlHelper.GetOptionalBoolElement(element, "PromptUser", true);

			XmlElement e = XmlHelper.GetOptionalSingleElement(element, "DefaultValue");

			if (e != null)
			{
				XmlHelper.CheckAllowedElementsNoAttributes(e);
				_stDefaultValue = e.InnerText;

				// Whitespace-only text such as "  " is stored as null; this runs before any
				// PromptUser check, so a blank DefaultValue with PromptUser false is accepted and
				// reads back null.
				if (_stDefaultValue.Trim().Length == 0)
				{
					_stDefaultValue = null; /* Attention */
				}
			}
			else if (!_bPromptUser)
			{
				// Reached only when DefaultValue is absent and PromptUser was explicitly false,
				// since it defaults to true.
				throw new XmlSchemaException(Resources.MissingDefaultValue);
			}
		}

		#region ITargetDirectoryDefinition Members
		/// <summary>
		/// Setters bypass the parse-time checks; setting PromptUser to false later does not require
		/// a DefaultValue.
		/// </summary>
		public int Id
		{
			get => _nId;
			set => _nId = value;
		}

		public ILocalizedString Name
		{
			get => _lstName;
			set => _lstName = value;
		}

		public ILocalizedString Description
		{
			get => _lstDescription;
			set => _lstDescription = value;
		}

		public bool PromptUser
		{
			get => _bPromptUser;
			set => _bPromptUser = value;
		}

		public string DefaultValue
		{
			get => _stDefaultValue;
			set => _stDefaultValue = value;
		}
		#endregion

		#region IPackageDesignEntity Members
		/// <summary>
		/// No child entity is ever accepted.
		/// </summary>
		public bool AcceptsChild(object child)
		{
			return false;
		}
		#endregion

		/// <summary>
		/// Returns the OnlineHelp URL.
		/// </summary>
		/// <returns>The OnlineHelp URL.</returns>
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_TargetDirectoryDefinition.htm";
		}

		/// <summary>
		/// Returns the OnlineHelp Keyword. The string may
		/// contain many keywords seperated by ';' (Automation Help).
		/// </summary>
		/// <returns>The OnlineHelp Keyword.</returns>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}
	}
}
