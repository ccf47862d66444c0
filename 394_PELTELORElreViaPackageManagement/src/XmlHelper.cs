/*
 * Validating readers for package-description XML. Most getters find a child by name through
 * GetOptionalSingleElement, which rejects duplicates. They then call
 * CheckAllowedElementsNoAttributes so that the value element holds only text, and finally parse
 * its InnerText. Required variants throw XmlSchemaException when the child is missing, while
 * optional ones return a supplied default or null. Parse failures of any kind are rethrown as
 * XmlSchemaException with a localized message naming the element or attribute, so callers see one
 * exception type for malformed input.
 */
using System;
using System.Xml;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using System.Globalization;


// Needed in ExtensionMethods.ToBytes(Icon icon)

namespace PELTELOR.ElreVia.PackageManagement
{
	internal static class XmlHelper
	{
		/// <summary>
		/// The child check runs first, so an unknown child element is reported before any
		/// attribute. Only the first attribute's name appears in the message.
		/// </summary>
		internal static void CheckAllowedElementsNoAttributes(XmlElement element, params string[] names)
		{
			XmlHelper.CheckAllowedElements(element, names);
			if (element.HasAttributes)
			{
				throw new System.Xml.Schema.XmlSchemaException(string.Format(Properties.Resources.UnknownAttribute, element.Attributes[0].Name, element.Name));
			}
		}
        
        internal static void CheckAllowedElements(XmlElement element, params string[] names)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			
			// With names given, listed child elements are allowed but any text node is rejected.
			// With no names, text is allowed but every child element is rejected. Example:
			// <Version>1.0</Version> passes with no names but fails with "Version" listed.
			// Comment, whitespace and CDATA nodes pass in both branches.
			if (names.Length > 0)
			{
				foreach (XmlNode childNode in element.ChildNodes)
				{
					// A text node is reported through the unknown-element message, with its text
					// in place of a name.
					if (childNode.NodeType == XmlNodeType.Text)
					{
						throw new System.Xml.Schema.XmlSchemaException(
							string.Format(
								Properties.Resources.UnknownElement,
								childNode.InnerText,
								element.Name));
					}
					if (childNode.NodeType == XmlNodeType.Element &&
					Array.IndexOf(names, childNode.Name) < 0)
					{
						throw new System.Xml.Schema.XmlSchemaException(
							string.Format(
								Properties.Resources.UnknownElement,
								childNode.Name,
								element.Name));
					}
				}
			}
			else
			{
				foreach (XmlNode childNode in element.ChildNodes)
				{
					if (childNode.NodeType == XmlNodeType.Element)
					{
						throw new System.Xml.Schema.XmlSchemaException(
							string.Format(
								Properties.Resources.UnknownElement,
								childNode.Name,
								element.Name));
					}
				}
			}
		}
        
        /// <summary>
        /// Attributes are matched by LocalName but reported by Name, so a prefixed attribute is
        /// compared without its prefix. An empty names list rejects every attribute.
        /// </summary>
        internal static void CheckAllowedAttributes(XmlElement element, params string[] names)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (Array.IndexOf(names, attribute.LocalName) < 0)
				{
					throw new System.Xml.Schema.XmlSchemaException(
						string.Format(
							Properties.Resources.UnknownAttribute,
							attribute.Name,
							element.Name));
				}
			}
		}
        
        /// <summary>
        /// Scans only direct children, using an exact, case-sensitive name match. It returns null
        /// when there is no match and throws DuplicateElement on a second match, so the whole list
        /// is scanned even after the first hit.
        /// </summary>
        internal static XmlElement GetOptionalSingleElement(XmlElement element, string stName)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			
			XmlElement result = null;
			foreach (XmlNode childNode in element.ChildNodes)
			{
				if (childNode.NodeType == XmlNodeType.Element && childNode.Name == stName)
				{
					if (result == null)
						result = (XmlElement)childNode;
					else
						throw new System.Xml.Schema.XmlSchemaException(
							string.Format(Properties.Resources.DuplicateElement, element.Name, stName));
				}
			}
			return result;
		}
        
        /// <summary>
        /// A missing child raises MissingElement, with the child name first and the parent name
        /// second.
        /// </summary>
        internal static XmlElement GetRequiredSingleElement(XmlElement element, string stName)
		{
			XmlElement result = XmlHelper.GetOptionalSingleElement(element, stName);
			if (result == null)
				throw new System.Xml.Schema.XmlSchemaException(
					string.Format(Properties.Resources.MissingElement, stName, element.Name));
			return result;
		}
        
        /// <summary>
        /// Returns an empty array rather than null when no child matches; the order follows the
        /// document.
        /// </summary>
        internal static XmlElement[] GetOptionalMultipleElements(XmlElement element, string stName)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			List<XmlElement> result = new List<XmlElement>();
			foreach (XmlNode childNode in element.ChildNodes)
			{
				if (childNode.NodeType == XmlNodeType.Element && childNode.Name == stName)
					result.Add((XmlElement)childNode);
			}
			
			return result.ToArray();
		}
        
        internal static XmlElement[] GetRequiredMultipleElements(XmlElement element, string stName)
		{
			XmlElement[] result = XmlHelper.GetOptionalMultipleElements(element, stName);
			// At least one matching child is needed.
			if (result.Length < 1)
				throw new System.Xml.Schema.XmlSchemaException(
					string.Format(Properties.Resources.MissingElement, stName, element.Name));
			return result;
		}

        /// <summary>
        /// The child must contain only text and no attributes. Any Guid parsing failure, including
        /// one caused by empty text, becomes ElementIsNotAGuid.
        /// </summary>
        internal static Guid GetOptionalGuidElement(XmlElement element, string stName, Guid defaultGuid)
        {
            XmlElement e = XmlHelper.GetOptionalSingleElement(element, stName);
            if (e == null)
                return defaultGuid;

            CheckAllowedElementsNoAttributes(e);
            try
            {
                return new Guid(e.InnerText);
            }
            catch
            {
                throw new System.Xml.Schema.XmlSchemaException(
                    string.Format(Properties.Resources.ElementIsNotAGuid, stName));
            }
        }
        
        internal static Guid GetRequiredGuidElement(XmlElement element, string stName)
		{
			XmlElement e = GetRequiredSingleElement(element, stName);
            CheckAllowedElementsNoAttributes(e);
			try
			{				
				return new Guid(e.InnerText);
			}
			catch
			{
				throw new System.Xml.Schema.XmlSchemaException(
					string.Format(Properties.Resources.ElementIsNotAGuid, stName));
			}
		}
        
        /// <summary>
        /// int.Parse uses the current culture. Text such as "12a", or a value beyond Int32 range,
        /// becomes ElementIsNotAnInt.
        /// </summary>
        internal static int GetOptionalIntElement(XmlElement element, string name, int defaultValue)
        {
            XmlElement e = XmlHelper.GetOptionalSingleElement(element, name);
            if (e == null)
                return defaultValue;

            CheckAllowedElementsNoAttributes(e);
            try
            {
                return int.Parse(e.InnerText);
            }
            catch
            {
                throw new System.Xml.Schema.XmlSchemaException(
                    string.Format(Properties.Resources.ElementIsNotAnInt, name));
            }
        }
        
        /// <summary>
        /// Same as the overload above, but it returns null instead of a default when the child is
        /// absent, so callers can tell an absent value from zero.
        /// </summary>
        internal static int? GetOptionalIntElement(XmlElement element, string name)
        {
            XmlElement e = XmlHelper.GetOptionalSingleElement(element, name);
            if (e == null)
                return null;

            CheckAllowedElementsNoAttributes(e);
            try
            {
                return int.Parse(e.InnerText);
            }
            catch
            {
                throw new System.Xml.Schema.XmlSchemaException(
                    string.Format(Properties.Resources.ElementIsNotAnInt, name));
            }
        }
        
        internal static int GetRequiredIntElement(XmlElement element, string name)
        {
			XmlElement e = GetRequiredSingleElement(element, name);
            CheckAllowedElementsNoAttributes(e);
			try
			{				
				return int.Parse(e.InnerText);
			}
			catch
			{
				throw new System.Xml.Schema.XmlSchemaException(
					string.Format(Properties.Resources.ElementIsNotAnInt, name));
			}
        }

        internal static Version GetOptionalVersionElement(XmlElement element, string stName, Version defaultVersion)
        {
            XmlElement e = XmlHelper.GetOptionalSingleElement(element, stName);

            if (e == null)
                return defaultVersion;

            CheckAllowedElementsNoAttributes(e);
            try
            {
                return new Version(e.InnerText);
            }
            catch
            {
                throw new System.Xml.Schema.XmlSchemaException(
                    string.Format(Properties.Resources.ElementIsNotAVersion, stName));
            }
        }

	    /// <summary>
	    /// Returns null when the child is absent, while a present empty element yields the empty
	    /// string.
	    /// </summary>
	    internal static string GetOptionalStringElement(XmlElement element, string stName)
	    {
		    XmlElement e = GetOptionalSingleElement(element, stName);
		    if (e == null)
			    return null;
		    CheckAllowedElementsNoAttributes(e);
		    return e.InnerText;
	    }
        
        internal static Version GetRequiredVersionElement(XmlElement element, string stName)
		{
			XmlElement e = XmlHelper.GetRequiredSingleElement(element, stName);
			CheckAllowedElementsNoAttributes(e);
			try
			{				
				return new Version(e.InnerText);
			}
			catch
			{
				throw new System.Xml.Schema.XmlSchemaException(
					string.Format(Properties.Resources.ElementIsNotAVersion, stName));
			}
		}

	    /// <summary>
	    /// Expects exactly one child that names the constraint form. For example,
	    /// &lt;NewestBetween&gt;&lt;FromVersion&gt;1.0&lt;/FromVersion&gt;&lt;ToVersion&gt;2.0&lt;/ToVersion&gt;&lt;/NewestBetween&gt;
	    /// yields a NewestBetweenVersionConstraint for 1.0 and 2.0.
	    /// </summary>
	    internal static VersionConstraint GetRequiredVersionConstraintElement(XmlElement element, string stName)
	    {
		    XmlElement e = XmlHelper.GetRequiredSingleElement(element, stName);
			CheckAllowedElementsNoAttributes(e, "Exact", "NewestBefore", "NewestBetween", "Newest", "OldestAfter", "OldestBetween", "Oldest");
		    if (e.ChildNodes.Count != 1)
			    throw new System.Xml.Schema.XmlSchemaException(string.Format(PELTELOR.ElreVia.PackageManagement.Properties.Resources.ElementIsNotAVersion, stName));
		    XmlElement versionspec = e.FirstChild as XmlElement;
		    // Every failure inside is replaced by the same ElementIsNotAVersion error, so the
		    // original message is lost. This includes schema errors from the nested checks, a
		    // missing Version child and Version.Parse errors.
		    try
		    {
				VersionConstraint result = null;
				switch (versionspec.Name)
				{
					case "Exact":
						CheckAllowedElementsNoAttributes(versionspec, "Version");
						result = new ExactVersionConstraint(System.Version.Parse(GetRequiredSingleElement(versionspec, "Version").InnerText));
							break;
					case "NewestBefore":
						CheckAllowedElementsNoAttributes(versionspec, "Version");
						result = new NewestBeforeVersionConstraint(System.Version.Parse(GetRequiredSingleElement(versionspec, "Version").InnerText));
						break;
					case "NewestBetween":
						CheckAllowedElementsNoAttributes(versionspec, "FromVersion", "ToVersion");
						Version fromversionNewer = System.Version.Parse(GetRequiredSingleElement(versionspec, "FromVersion").InnerText);
						Version toversionNewer = System.Version.Parse(GetRequiredSingleElement(versionspec, "ToVersion").InnerText);
						result = new NewestBetweenVersionConstraint(fromversionNewer, toversionNewer);
						break;
					// Newest and Oldest take no version and must have no child elements.
					case "Newest":
						CheckAllowedElementsNoAttributes(versionspec);
						result = new NewestVersionConstraint();
						break;
					case "OldestAfter":
						CheckAllowedElementsNoAttributes(versionspec, "Version");
						result = new OldestAfterVersionConstraint(System.Version.Parse(GetRequiredSingleElement(versionspec, "Version").InnerText));
						break;
					case "OldestBetween":
						CheckAllowedElementsNoAttributes(versionspec, "FromVersion", "ToVersion");
						Version fromversionOlder = System.Version.Parse(GetRequiredSingleElement(versionspec, "FromVersion").InnerText);
						Version toversionOlder = System.Version.Parse(GetRequiredSingleElement(versionspec, "ToVersion").InnerText);
						result = new OldestBetweenVersionConstraint(fromversionOlder, toversionOlder);
						break;
					case "Oldest":
						CheckAllowedElementsNoAttributes(versionspec);
						result = new OldestVersionConstraint();
						break;
					default:
						throw new System.Xml.Schema.XmlSchemaException(string.Format(PELTELOR.ElreVia.PackageManagement.Properties.Resources.ElementIsNotAVersion, stName));
				}
				return result;
			}
		    catch
		    {
			    throw new System.Xml.Schema.XmlSchemaException(string.Format(PELTELOR.ElreVia.PackageManagement.Properties.Resources.ElementIsNotAVersion, stName));
			}
	    }

		/// <summary>
		/// Enum.Parse accepts a Shortcut member name such as "CtrlS" or a numeric string. Anything
		/// else becomes ElementIsNotAShortcut.
		/// </summary>
		internal static System.Windows.Forms.Shortcut GetRequiredShortcutElement(XmlElement element, string stName)
		{
			XmlElement e = GetRequiredSingleElement(element, stName);
			CheckAllowedElementsNoAttributes(e);
			try
			{				
				return (System.Windows.Forms.Shortcut)Enum.Parse(typeof(System.Windows.Forms.Shortcut), e.InnerText);
			}
			catch
			{
				throw new System.Xml.Schema.XmlSchemaException(
					string.Format(Properties.Resources.ElementIsNotAShortcut, stName));
			}
		}

	    /// <summary>
	    /// bool.Parse accepts "true" or "false" in any case, with surrounding whitespace. Text such
	    /// as "1" or "yes" becomes ElementIsNotABool.
	    /// </summary>
	    internal static bool GetOptionalBoolElement(XmlElement element, string stName, bool bDefault)
	    {
		    XmlElement e = GetOptionalSingleElement(element, stName);
		    if (e == null)
			    return bDefault;
		    CheckAllowedElementsNoAttributes(e);
		    try
		    {				
			    return bool.Parse(e.InnerText);
		    }
		    catch
		    {
			    throw new System.Xml.Schema.XmlSchemaException(
				    string.Format(Properties.Resources.ElementIsNotABool, stName));
		    }
	    }

	    internal static string GetRequiredStringElement(XmlElement element, string stName)
        {
            XmlElement e = GetRequiredSingleElement(element, stName);
            CheckAllowedElementsNoAttributes(e);
            return e.InnerText;
        }
        
        internal static ILocalizedString GetRequiredLocalizedStringElement(XmlElement element, string stName, StringTable stringTable)
        {
            XmlElement e = GetRequiredSingleElement(element, stName);
            CheckAllowedElementsNoAttributes(e);
            return AbstractLocalizedString.Create(e.InnerText, stringTable);
        }
        
        /// <summary>
        /// When the element is absent, stDefault goes through the same factory, so the default is
        /// also paired with the string table.
        /// </summary>
        internal static ILocalizedString GetOptionalLocalizedStringElement(XmlElement element, string stName, string stDefault, StringTable stringTable)
        {
            XmlElement singleElement = GetOptionalSingleElement(element, stName);
            if (singleElement != null)
            {
                CheckAllowedElementsNoAttributes(singleElement);
                return AbstractLocalizedString.Create(singleElement.InnerText, stringTable);
            }
            else
                return AbstractLocalizedString.Create(stDefault, stringTable);
        }
        
        /// <summary>
        /// Unlike the string variant, an absent element returns defaultPath as given, without
        /// passing it through AbstractLocalizedPath.Create.
        /// </summary>
        internal static ILocalizedPath GetOptionalLocalizedPathElement(XmlElement element, string stName, ILocalizedPath defaultPath, Package package)
        {
            XmlElement singleElement = GetOptionalSingleElement(element, stName);
            if (singleElement != null)
            {
                CheckAllowedElementsNoAttributes(singleElement);
                return AbstractLocalizedPath.Create(singleElement.InnerText, package);
            }
            else
            {
                return defaultPath;
            }
        }
        
        /// <summary>
        /// Returns null when the element is absent or stBaseDir is null or empty; in the latter
        /// case the element is not validated either. Otherwise the text is a path relative to
        /// stBaseDir, which is loaded as an Icon, converted to bytes and then disposed.
        /// </summary>
        internal static byte[] GetOptionalIconElement(XmlElement element, string stName, string stBaseDir)
        {
            byte[] result = null;

            XmlElement iconElement = GetOptionalSingleElement(element, stName);
            if (iconElement != null && !string.IsNullOrEmpty(stBaseDir))
            {
                XmlHelper.CheckAllowedElementsNoAttributes(iconElement);
                using (System.Drawing.Icon i = new System.Drawing.Icon(Utilities.LongPath.Combine(stBaseDir, iconElement.InnerText)))
                {
                    result = i.ToBytes();
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// The value is trimmed and lower-cased before bool.Parse, so " True " gives true. An
        /// absent attribute gives bDefault, while unparsable text fails with AttributeNotABoolean.
        /// </summary>
        internal static bool GetOptionalBooleanAttribute(XmlElement element, string stAttribute, bool bDefault)
        {
            if (element == null)
                throw new ArgumentNullException("element");
			
            if (!element.HasAttribute(stAttribute))
                return bDefault;
			
            try
            {
                return bool.Parse(element.GetAttribute(stAttribute).Trim().ToLowerInvariant());            
            }
            catch
            {
                throw new System.Xml.Schema.XmlSchemaException(
                    string.Format(Properties.Resources.AttributeNotABoolean, stAttribute, element.Name));
            }
        }
        
        /// <summary>
        /// An attribute that is present with an empty value passes and returns the empty string.
        /// </summary>
        internal static string GetRequiredStringAttribute(XmlElement element, string stAttribute)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            if (!element.HasAttribute(stAttribute))
                throw new System.Xml.Schema.XmlSchemaException(
                    string.Format(Properties.Resources.MissingAttribute, stAttribute, element.Name));

            return element.GetAttribute(stAttribute);
        }
        
        /// <summary>
        /// A missing attribute reports MissingAttribute first. A name that CultureInfo rejects
        /// becomes AttributeIsNotACulture.
        /// </summary>
        internal static CultureInfo GetRequiredCultureInfoAttribute(XmlElement element, string stAttribute)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			string stValue = XmlHelper.GetRequiredStringAttribute(element, stAttribute);
			try
			{				
				return new CultureInfo(stValue);
			}
			catch
			{
				throw new System.Xml.Schema.XmlSchemaException(
					string.Format(Properties.Resources.AttributeIsNotACulture, stAttribute, element.Name));
			}
		}
		
		/// <summary>
		/// Reads the culture from the element's text instead, and a rejected name becomes
		/// ElementIsNotACulture.
		/// </summary>
		internal static CultureInfo GetRequiredCultureInfoElement(XmlElement element, string stName)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			XmlElement e = XmlHelper.GetRequiredSingleElement(element, stName);
			CheckAllowedElementsNoAttributes(e);
			try
			{				
				return new CultureInfo(e.InnerText);
			}
			catch
			{
				throw new System.Xml.Schema.XmlSchemaException(
					string.Format(Properties.Resources.ElementIsNotACulture, stName));
			}
		}
    }
}
