namespace ELREVIA.PLCopenXMLCommon
{
  using System;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// This class wraps up the concept of sets of arbitrary documents to extend the formal PLCopenXML definition and can be used as convenient helper instance when implementing a PLCopenXML based tool.
  /// </summary>
  public class AddData
  {
    // _data is an assoc table mapping the name to the XmlDocument.
    private IDictionary<string, XmlDocument> _data = new Dictionary<string, XmlDocument>();
    // _handleUnknown tells what to do with a document:
    // "preserve": output as is
    // "discard": output not at all (but maybe empty node if tool requires this, e.g. due to schema restrictions)
    // "implementation": leave it to the implementation.
    private IDictionary<string, string> _handleUnknown = new Dictionary<string, string>();

    /// <summary>
    /// Creates a class instance.
    /// </summary>
    public AddData()
    {
    }

    /// <summary>
    /// Creates an instance from the list of data.
    /// </summary>
    /// <param name="data">The list of data to associate with the instance.</param>
    public AddData(IDictionary<string, XmlDocument> data)
    {
      // precondition checks
      if (data == null) { throw new ArgumentNullException("data"); }

      _data = data;
    }

    /// <summary>
    /// Populates an instance of AddData from the specified element using the given import reporter.
    /// </summary>
    /// <param name="element">An XmlElement object containing the serialized XML data.</param>
    /// <param name="reporter">An Import reporter used to track import operations.</param>
    public AddData(XmlElement element, object reporter)
    {
      // precondition checks
      if (element == null) { throw new ArgumentNullException("element"); }
      if (reporter == null) { throw new ArgumentNullException("reporter"); }

      // Every "data" child is parsed as a separate document. LoadXml throws if the inner XML is
      // not a single well-formed root element.
      foreach (XmlNode xn in element.ChildNodes)
      {
        if (xn.NodeType == XmlNodeType.Element && xn.Name == "data")
        {
          XmlDocument innerDoc = new XmlDocument();
          innerDoc.LoadXml(xn.InnerXml);
          string name = String.Empty;

          // A nameless entry is reported and its document dropped. Its handleUnknown value may
          // still be stored under the empty-string key.
          if (((XmlElement)xn).HasAttribute("name"))
          {
            name = ((XmlElement)xn).GetAttribute("name");
            _data[name] = innerDoc;
          }
          else
          {
            ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Data_NameMissing);
          }

          // Any value other than preserve or discard maps to "implementation". A later entry with
          // the same name overwrites an earlier one.
          if (((XmlElement)xn).HasAttribute("handleUnknown"))
          {
            String handleUnknownVal = ((XmlElement)xn).GetAttribute("handleUnknown");
            if (handleUnknownVal == "preserve")
            {
              _handleUnknown[name] = "preserve";
            }
            else if (handleUnknownVal == "discard")
            {
              _handleUnknown[name] = "discard";
            }
            else
            {
              _handleUnknown[name] = "implementation";
            }
          }
          else
          {
            ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Data_HandleUnknownMissing);
          }
        }
      }
    }

    /// <summary>
    /// Returns the addData object associated with the given name, if any.
    /// For setting new values, use AddNewData() instead!
    /// </summary>
    /// <param name="stName">The name to look up the XmlDocument.</param>
    /// <returns>The XmlDocument associated with the given name; or null if no association could be created.</returns>
    public XmlDocument this[string stName]
    {
      get
      {
        XmlDocument retval;
        // TryGetValue leaves retval null for unknown names; a null name throws from the
        // dictionary.
        _data.TryGetValue(stName, out retval);
        return retval;
      }
      set
      {
        // Assigning null removes the entry. Setting through the indexer leaves any stored
        // handleUnknown value untouched.
        if (value != null)
        {
          _data[stName] = value;
        }
        else
        {
          _data.Remove(stName);
        }
      }
    }

    /// <summary>
    /// Adds an element with the name to the set of listed addData elements.
    /// </summary>
    /// <param name="stName">The name of the element to add; the name is also added to the document via the name attribute.</param>
    /// <param name="handleUnknown">Value of the handleUnknown attribute (<c>preserve</c>|<c>implementation</c>|<c>discard</c>) to be stored in the XML document for later reference.</param>
    /// <param name="data">An XmlDocument instance containing the data to store with the name.</param>
    public void AddNewData(string stName, string handleUnknown, XmlDocument data)
    {
      if (stName == null) { throw new ArgumentNullException("stName"); }
      if (data == null) { throw new ArgumentNullException("data"); }

      _data[stName] = data;
      _handleUnknown[stName] = handleUnknown;
    }

    /// <summary>
    /// Gets the list of data elements listed with this instance providing a mechanism to interpret the data.
    /// </summary>
    /// <typeparam name="TData">Type of the information container objects.</typeparam>
    /// <param name="ctor">A constructor with 3 parameters (string, string, XmlDocument) which can be used to create instances of the specified type from an XmlDocument, a name and a handleUnknown value.</param>
    /// <returns>An array of instances of the given type providing access to the retrieved information.</returns>
    public TData[] GetAll<TData>(Func<string, string, XmlDocument, TData> ctor)
    {
      List<TData> retval = new List<TData>();
      foreach (KeyValuePair<String, XmlDocument> keyValuePair in _data)
      {
        // Entries without a recorded mode default to "implementation", matching Dump.
        string handleUnknown = "implementation";
        if (_handleUnknown.ContainsKey(keyValuePair.Key))
        {
          handleUnknown = _handleUnknown[keyValuePair.Key];
        }
        TData aData = ctor(keyValuePair.Key, handleUnknown, keyValuePair.Value);
        retval.Add(aData);
      }
      return retval.ToArray();
    }

    /// <summary>
    /// Writes the information of this instance to the specified XmlWriter instance.
    /// </summary>
    /// <param name="writer">The XmlWriter instance to write the provided information to.</param>
    public void Dump(XmlWriter writer)
    {
      // precondition checks
      if (writer == null) { throw new ArgumentNullException("writer"); }

      // No addData element is written when the set is empty, keeping output minimal.
      if (_data != null && _data.Count > 0)
      {
        writer.WriteStartElement("addData");
        foreach (KeyValuePair<String, XmlDocument> keyValuePair in _data)
        {
          string handleUnknown;
          // Both a missing and an empty handleUnknown fall back to "implementation", so the
          // attribute is never empty.
          if (!_handleUnknown.TryGetValue(keyValuePair.Key, out handleUnknown) || string.IsNullOrEmpty(handleUnknown))
          {
            handleUnknown = "implementation";
          }
          writer.WriteStartElement("data");
          writer.WriteAttributeString("name", keyValuePair.Key);
          writer.WriteAttributeString("handleUnknown", handleUnknown);
          keyValuePair.Value.WriteTo(writer);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
    }
  }
}
