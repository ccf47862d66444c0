/*
 * Reads a list of profile names together with two display flags from a ProfileSelectionList
 * element. Both flags come from attributes and default to false. Each Profile child contributes
 * its trimmed text, and any other child element raises an XmlSchemaException. The names are kept
 * in document order in an array exposed through read/write properties.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

namespace PELTELOR.ElreVia.PackageManagement
{
	class ProfileSelectionList : IProfileSelectionList
	{
		#region private fields

		private bool _bHide;
		private bool _bActiveProfileOnly;
		private string[] _astProfileNames;

		#endregion

		#region constructors

		public ProfileSelectionList(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			XmlHelper.CheckAllowedElements(element, "Profile");
			// Hide and ActiveProfileOnly are optional attributes; an absent attribute gives false.
			_bHide = XmlHelper.GetOptionalBooleanAttribute(element, "Hide", false);
			_bActiveProfileOnly = XmlHelper.GetOptionalBooleanAttribute(element, "ActiveProfileOnly", false);
			List<string> listProfiles = new List<string>();
			foreach (XmlNode n in element.ChildNodes)
			{
				if (n.NodeType != XmlNodeType.Element)
					continue;
				if (n.Name == "Profile")
				{
					// Surrounding whitespace is trimmed, so "  Base  " is stored as "Base"; an
					// empty Profile element adds an empty string.
					string stProfileName = n.InnerText.Trim();
					listProfiles.Add(stProfileName);
				}
				else
					throw new XmlSchemaException(string.Format(Properties.Resources.UnknownElement,
						n.Name, element.Name));
			}
			// The list is copied into a fixed-size array of exactly its count, which is zero when
			// there are no Profile children.
			_astProfileNames = new string[listProfiles.Count];
			listProfiles.CopyTo(_astProfileNames);
		}

		#endregion

		#region IProfileSelectionList Members

		public bool Hide
		{
			get
			{
				return _bHide;
			}
			set
			{
				_bHide = value;
			}
		}

		public bool ActiveProfileOnly
		{
			get
			{
				return _bActiveProfileOnly;
			}
			set
			{
				_bActiveProfileOnly = value;
			}
		}

		public string[] Profiles
		{
			get
			{
				return _astProfileNames;
			}
			set
			{
				_astProfileNames = value;
			}
		}

		#endregion
	}
}
