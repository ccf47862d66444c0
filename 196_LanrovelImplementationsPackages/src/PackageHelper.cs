/*
 * Reads and writes package data as child elements and attributes of XML nodes. Localized texts are
 * stored as sibling elements of the same name, told apart by a "Lang" attribute, and an element
 * without that attribute stands for the invariant culture. Write finds or creates the element for
 * one culture, and ReadCulturedTexts collects all of them into a dictionary keyed by culture. A
 * null parent gives an empty result when reading and does nothing when writing.
 */
namespace Lanrovel.Implementations.Packages
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Text.RegularExpressions;
  using System.Xml;

  public static class PackageHelper
  {
    private const string LanguageAttribute = "Lang";

    public static string Read(XmlNode parent, string name)
    {
      if (parent == null)
      {
        return string.Empty;
      }

      // The name is used as an XPath expression, and only the first match is read.
      var childNode = parent.SelectSingleNode(name);
      return childNode == null ? string.Empty : childNode.InnerText;
    }

    public static IDictionary<CultureInfo, string> ReadCulturedTexts(XmlNode parent, string name)
    {
      var texts = new Dictionary<CultureInfo, string>();
      if (parent == null)
      {
        return texts;
      }

      var childNodes = parent.SelectNodes(name);
      if (childNodes == null || childNodes.Count == 0)
      {
        return texts;
      }

      foreach (XmlElement childNode in childNodes)
      {
        // An unknown culture name makes the CultureInfo constructor throw, and a second element
        // for the same culture makes Add throw; the catch drops that element, so the first one for
        // each culture is kept.
        try
        {
          if (childNode.GetAttributeNode(LanguageAttribute) != null)
          {
            var lo = childNode.GetAttribute(LanguageAttribute);

            texts.Add(new CultureInfo(lo), childNode.InnerText);
          }
          else
          {
            texts.Add(CultureInfo.InvariantCulture, childNode.InnerText);
          }
        }
        catch (Exception)
        {
        }
      }

      return texts;
    }

    public static void Write(XmlNode parent, string name, string value, CultureInfo language)
    {
      if (parent == null || value == null)
      {
        return;
      }

      var document = parent.OwnerDocument;
      if (document == null)
      {
        throw new ArgumentException("Parent node is not part of an XML document.");
      }

      XmlElement childNode;

      // A null or invariant language selects the element with no Lang attribute; for example,
      // "de-DE" builds the path name[@Lang='de-DE'].
      if (language == null || Equals(language, CultureInfo.InvariantCulture))
      {
        childNode = parent.SelectSingleNode(
          string.Format(
            CultureInfo.InvariantCulture,
            "{0}[not(@{1})]",
            name,
            LanguageAttribute)) as XmlElement;
      }
      else
      {
        childNode = parent.SelectSingleNode(
          string.Format(
            CultureInfo.InvariantCulture,
            "{0}[@{1}='{2}']",
            name,
            LanguageAttribute,
            language.Name)) as XmlElement;
      }

      if (childNode == null)
      {
        childNode = document.CreateElement(name);
      }

      childNode.InnerText = value;
      if (language != null && !Equals(language, CultureInfo.InvariantCulture))
      {
        childNode.SetAttribute(LanguageAttribute, language.Name);
      }

      // If the element already existed, AppendChild moves it to the end of the parent's children
      // rather than adding a copy.
      parent.AppendChild(childNode);
    }

    internal static string GetAttributeValue(XmlNode parent, string name)
    {
      if (parent.Attributes == null)
      {
        throw new Model.PackageReadException("Parent node does not have attributes.");
      }

      // Returns null when the attribute is missing, but throws when the node has no attribute
      // collection at all.
      var attribute = parent.Attributes[name];

      if (attribute == null)
      {
        return null;
      }

      return attribute.Value;
    }

    internal static void SetAttributeValue(XmlElement parent, string name, string value)
    {
      // A null value leaves any existing attribute unchanged.
      if (value == null)
      {
        return;
      }

      if (parent.OwnerDocument == null)
      {
        throw new ArgumentException("Parent node is not part of an XML document.");
      }

      XmlAttribute attribute;

      if (parent.Attributes[name] == null)
      {
        attribute = parent.OwnerDocument.CreateAttribute(name);
        parent.Attributes.Append(attribute);
      }
      else
      {
        attribute = parent.Attributes[name];
      }

      attribute.Value = value;
    }

    internal static string CreateValidFileName(string name)
    {
      // Each character outside the allowed set becomes an underscore, so "Setup: v1/2" becomes
      // "Setup_ v1_2".
      var regex = new Regex("[^~()0-9 a-zA-Z._äöüÄÖÜß-]");
      return regex.Replace(name, "_").Replace("/", "_");
    }
  }
}
