/*
 * Loads a content hash from XML, where it is stored as an element with Hash and DateTime
 * attributes. Each overload hands off to the next: the file overload opens a stream, the stream
 * overload loads a document and passes on its root element, and the element overload turns the
 * attributes into a HashValue.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;

namespace DrameTro.Dictionary
{
  /// <summary>
  /// Reads a hash value.
  /// </summary>
  public static class HashValueReader
  {
    /// <summary>
    /// Read from a dom element.
    /// </summary>
    public static HashValue Read(XmlElement hashElement)
    {
      // A missing or wrongly named element is not an error. It yields a zero-filled 32-byte value
      // with SaveTime set to DateTime.MinValue, and that value is not IsEmpty.
      if (hashElement == null || hashElement.Name != "PackageContentHash")
      {
        HashValue emptyValue = new HashValue();
        emptyValue.Initialize();
        return emptyValue;
      }

      try
      {
        HashValue hashValue = new HashValue();
        var hashValueAsString = XmlBase.GetAttributeValue(hashElement, ElementNames.HashAttribute);
        var dateTimeAsString = XmlBase.GetAttributeValue(hashElement, ElementNames.DateTimeAttribute);
        DateTime dateTime = DateTime.MinValue;
        DateTime date;
        // If the date is absent or cannot be parsed, SaveTime stays at DateTime.MinValue.
        if (DateTime.TryParse(dateTimeAsString, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
          dateTime = date;
        }
        // Bad Base64 gives an empty value. The algorithm is always recorded as Default because the
        // element does not store one.
        hashValue.Parse(hashValueAsString, PackageHashAlgorithm.Default);
        hashValue.SaveTime = dateTime;
        return hashValue;
      }
      catch
      {
        // Any other failure returns null, so callers must handle both null and an empty value.
        return null;
      }
    }

    /// <summary>
    /// Reads from a stream (containing the xml).
    /// </summary>
    public static HashValue Read(Stream stream)
    {
      XmlDocument doc = new XmlDocument();
      doc.Load(stream);
      return Read(doc.DocumentElement);
    }

    /// <summary>
    /// Read from a hash file.
    /// </summary>
    public static HashValue Read(FileInfo hashFile)
    {
      Stream stream;
      try
      {
        stream = hashFile.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
      }
      catch (IOException)
      {
        // An IOException, such as a file in use, gets one retry after a one-second pause. If the
        // retry fails for any reason, the method returns null instead of throwing.
        Thread.Sleep(1000);
        try
        {
          stream = hashFile.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (Exception)
        {
          return null;
        }
      }
      try
      {
        // Malformed XML throws from here. The stream is closed in every case.
        return Read(stream);
      }
      finally
      {
        stream.Close();
      }
    }
  }
}
