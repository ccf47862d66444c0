using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;

namespace Lanrovel.Engineering.PackageDictionaries.Dictionary
{
    /// <summary>
    /// Reads the checksum file format that HashValueWriter produces.
    /// </summary>
    public static class HashValueReader
    {
        /// <summary>
        /// Reads a <see cref="HashValue"/> element.
        /// </summary>
        /// <param name="hashElement">An <see cref="XmlElement"/>.</param>
        /// <returns>A <see cref="HashValue"/>.</returns>
        public static HashValue Read(XmlElement hashElement)
        {
            // A missing element or one with another name gives a zero-filled hash, not an empty
            // one, so IsEmpty is false.
            if (hashElement == null || hashElement.Name != $"{ElementNames.PackageContentHashElement}")
            {
                var emptyHashValue = new HashValue();
                emptyHashValue.Initialize();
                return emptyHashValue;
            }

            try
            {
                var returnValue = new HashValue();
                var hash = XmlBase.GetAttributeValue(hashElement, $"{ElementNames.HashAttribute}");
                var dateTimeString = XmlBase.GetAttributeValue(hashElement, $"{ElementNames.DateTimeAttribute}");
                var saveTime = DateTime.MinValue;
                DateTime saveTimeParsed;
                // An unreadable or missing date leaves SaveTime at DateTime.MinValue.
                if (DateTime.TryParse(dateTimeString, CultureInfo.InvariantCulture, DateTimeStyles.None, out saveTimeParsed))
                {
                    saveTime = saveTimeParsed;
                }

                // The algorithm is not stored in this element, so the default is assumed.
                returnValue.Parse(hash);
                returnValue.SaveTime = saveTime;

                return returnValue;
            }
            catch
            {
                // Null means the element could not be read, which differs from the zero hash
                // returned for a wrong element.
                return null;
            }
        }

        /// <summary>
        /// Reads the hash value from the specified stream.
        /// </summary>
        public static HashValue Read(Stream stream)
        {
            //read with XML DOM
            var doc = new XmlDocument();
            doc.Load(stream);

            return Read(doc.DocumentElement);
        }

        /// <summary>
        /// Reads the hash value from the specified file.
        /// </summary>
        /// <param name="hashFile">The hash file.</param>
        /// <returns>The hash value.</returns>
        public static HashValue Read(FileInfo hashFile)
        {
            Stream stream;

            try
            {
                // FileShare.Read lets other readers open the file, but not writers.
                stream = hashFile.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                //Maybe the file was locked. Try again after 1s+.
                Thread.Sleep(1000);

                try
                {
                    stream = hashFile.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (Exception)
                {
                    // A second failure of any kind gives null; a first failure other than
                    // IOException is thrown to the caller.
                    return null;
                }
            }

            try
            {
                return Read(stream);
            }
            finally
            {
                stream.Close();
            }
        }
    }
}
