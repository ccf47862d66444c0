using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Lanrovel.Engineering.PackageDictionaries.Dictionary
{
    /// <summary>
    /// Writes the checksum file format that HashValueReader reads.
    /// </summary>
    public static class HashValueWriter
    {
        /// <summary>
        /// Writes a hash value to a specified file.
        /// </summary>
        /// <param name="hashValue">The hash value.</param>
        /// <param name="hashFile">The hash file.</param>
        public static void Write(HashValue hashValue, FileInfo hashFile)
        {
            Stream stream = null;

            try
            {
                // FileMode.Create truncates any existing checksum file.
                stream = hashFile.Open(FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

                //write with XML DOM
                var doc = new XmlDocument();
                Write(hashValue, null, doc);
                doc.Save(stream);
            }
            catch
            {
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
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Writes a hash value to a specified <see cref="XmlElement"/>.
        /// </summary>
        /// <param name="hashValue">The hash value.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="doc">An <see cref="XmlDocument"/>.</param>
        public static void Write(HashValue hashValue, XmlNode parentNode, XmlDocument doc)
        {
            // A null doc writes nothing at all.
            if (doc != null)
            {
                var hashNode = doc.CreateElement($"{ElementNames.PackageContentHashElement}");
                if (parentNode != null)
                {
                    parentNode.AppendChild(hashNode);
                }
                else
                {
                    doc.AppendChild(hashNode);
                }

                // Writing stamps the current local time on the passed object as a side effect.
                hashValue.SaveTime = DateTime.Now;
                // The invariant culture keeps the date format the same as the one the reader
                // parses.
                XmlBase.SetAttributeValue(hashNode, $"{ElementNames.DateTimeAttribute}", hashValue.SaveTime.ToString(CultureInfo.InvariantCulture));
                XmlBase.SetAttributeValue(hashNode, $"{ElementNames.HashAttribute}", hashValue.ToString());
            }
        }
    }
}
