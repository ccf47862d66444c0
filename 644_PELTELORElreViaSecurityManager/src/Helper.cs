using System;
using System.Text;

using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.IO;
using System.Xml;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SecurityManager
{
  internal static class Helper
  {
    /// <summary>
    /// Extracts the specific value field from name info
    /// </summary>
    /// <param name="cert">Cert info</param>
    /// <returns>x509 common name</returns>
    internal static string ExtractCommonNameFromX509(X509Certificate2 cert)
    {
      // Fails early when there is no subject name, because the fallback below parses that name.
      if (cert == null || cert.SubjectName == null || string.IsNullOrEmpty(cert.SubjectName.Name))
      {
        throw new ArgumentException("cert");
      }

      // The simple name may be empty when the subject has no usable CN, which triggers the
      // fallback.
      string commonName = cert.GetNameInfo(X509NameType.SimpleName, false);
      if (string.IsNullOrEmpty(commonName))
      {
        // Possible workaround as control doesn't know these characters: '| <>?:"*/\'
        foreach (string nameElement in cert.SubjectName.Name.Split(','))
        {
          // Compares without regard to case and ignores spaces around each comma-separated part,
          // so " CN=x" also matches.
          if (nameElement.Trim().ToLowerInvariant().StartsWith("cn="))
          {
            // Skips the three characters of "cn=".
            commonName = nameElement.Substring(3).Trim();
            break;
          }
        }

        // Only the fallback result is capped at 256 characters; the value from GetNameInfo is not
        // shortened.
        if (commonName.Length > 256)
        {
          commonName = commonName.Substring(0, 256);
        }
      }

      // Semicolons are replaced, so the name never contains ';'. For example "a;b" becomes "a_b".
      return commonName.Replace(";", "_");
    }

    /// <summary>
    /// Get the common names from each cert in the certificate collection
    /// </summary>
    /// <param name="certs">The certificates</param>
    /// <returns>The common names, separated by commas</returns>
    internal static string GetCommonNamesFromCerts(X509Certificate2Collection certs)
    {
      // A null collection gives "?".
      string commonNames = "?";
      if (certs != null)
      {
        // An empty collection skips the loop and gives an empty string.
        if (certs.Count == 1)
        {
          commonNames = certs[0].GetNameInfo(X509NameType.SimpleName, false);
        }
        else
        {
          commonNames = string.Empty;
          for (int i = 0; i < certs.Count; i++)
          {
            commonNames += certs[i].GetNameInfo(X509NameType.SimpleName, false);
            // No separator after the last name. For example three certificates give "A, B, C".
            if (i < certs.Count - 1)
            {
              commonNames += ", ";
            }
          }
        }
      }

      return commonNames;
    }

    /// <summary>
    /// reformat xml string
    /// </summary>
    /// <param name="stXml">The xml string</param>
    /// <returns>Formatted string</returns>
    internal static string BeautifyXml(string stXml)
    {
      // If the text cannot be parsed or written, the input is returned unchanged.
      string retVal = stXml;
      try
      {
        XmlDocument xDoc = new XmlDocument();
        xDoc.LoadXml(stXml);

        XmlWriterSettings settings = new XmlWriterSettings()
        {
          Indent = true,
          IndentChars = "  ",
          NewLineChars = Environment.NewLine,
          NewLineHandling = NewLineHandling.Replace,
          Encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false) // avoid BOM
        };
        using (MemoryStream stream = new MemoryStream())
        {
          using (XmlWriter writer = XmlWriter.Create(stream, settings))
          {
            xDoc.Save(writer);
            // Encoding.UTF8.GetString does not remove a BOM, so the writer encoding is set above
            // to write none.
            retVal = Encoding.UTF8.GetString(stream.ToArray());
          }
        }
      }
      catch
      {
        // cannot format xml ignore
      }
      return retVal;
    }
  }
}
