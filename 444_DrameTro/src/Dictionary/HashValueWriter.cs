/*
 * Saves a HashValue as a PackageContentHash element with DateTime and Hash attributes. The element
 * goes either under a given node of an existing document or as the root of a new hash file, in the
 * layout HashValueReader reads back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace DrameTro.Dictionary
{
  /// <summary>
  /// A writer for writing hash values.
  /// </summary>
  public static class HashValueWriter
  {
    /// <summary>
    /// Writes the hash value to a hash file.
    /// </summary>
    public static void Write(HashValue hashValue, FileInfo hashFile)
    {
      Stream stream = null;
      try
      {
        // FileMode.Create truncates any existing file. FileShare.Read lets other readers open the
        // file while it is being written.
        stream = hashFile.Open(FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
        XmlDocument document = new XmlDocument();
        Write(hashValue, null, document);
        document.Save(stream);
      }
      catch (Exception)
      {
        // The stream is closed and set to null before rethrowing, so the finally block does not
        // close it a second time.
        if (stream != null)
        {
          stream.Close();
          stream = null;
        }
        throw;
      }
      finally
      {
        if (stream != null)
          stream.Close();
      }
    }

    /// <summary>
    /// Writes the hash value to the specified document.
    /// </summary>
    public static void Write(HashValue hashValue, XmlNode parentNode, XmlDocument doc)
    {
      // A null document writes nothing and leaves SaveTime unchanged.
      if (doc != null)
      {
        XmlElement hashElement = doc.CreateElement(ElementNames.PackageContentHashElement);
        if (parentNode != null)
          parentNode.AppendChild(hashElement);
        else
          doc.AppendChild(hashElement);
        // Writing stamps the caller's instance with the current local time. The date is formatted
        // with the invariant culture, which is how the reader parses it.
        hashValue.SaveTime = DateTime.Now;
        XmlBase.SetAttributeValue(hashElement, ElementNames.DateTimeAttribute, hashValue.SaveTime.ToString(CultureInfo.InvariantCulture));
        // An empty hash is written as an empty string, which the reader parses back into an empty
        // value.
        XmlBase.SetAttributeValue(hashElement, ElementNames.HashAttribute, hashValue.ToString());
      }
    }
  }
}
