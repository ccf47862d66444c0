/*
 * Reads and writes objects as XML files with the framework XmlSerializer, retrying up to three
 * times when a file operation throws an IOException. Between attempts it sleeps for a random time
 * that grows with each attempt. After the last failure, the last IOException is rethrown; other
 * exceptions propagate at once.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Lanrovel.Setup.Frame.Gui.Contracts;

namespace Lanrovel.Setup.Frame.Gui.Common.Services
{
    public class XmlSerializer : ISerializer
    {
        private const int MaxWaitMs = 150;
        private const int MinWaitMs = 50;
        private const int NumberOfRetries = 3;

        private readonly Random rnd = new Random();

        public T Read<T>(string filePath) where T : class, new()
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            Exception exception = null;
            for (int i = 0; i < NumberOfRetries; i++)
            {
                try
                {
                    using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (var reader = XmlReader.Create(stream))
                        {
                            return serializer.Deserialize(reader) as T;
                        }
                    }
                }
                catch (IOException e)
                {
                    exception = e;
                    // The wait window scales with the attempt: 50–149 ms after the first failure,
                    // 100–299 ms after the second and 150–449 ms after the third, since
                    // Random.Next excludes its upper bound. The sleep also runs after the final
                    // attempt.
                    var retryTimeout = i + 1;
                    Thread.Sleep(rnd.Next(MinWaitMs * retryTimeout, MaxWaitMs * retryTimeout));
                }
            }

            if (exception != null)
            {
                throw exception;
            }

            // Reached only if the loop runs zero times; a deserialized object of another type
            // already comes back as null through the as cast above.
            return default;
        }

        public void Write<T>(string filePath, T config) where T : class, new()
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

            var settings = new XmlWriterSettings() { Indent = true, OmitXmlDeclaration = false };

            // The empty namespace mapping stops the serializer from adding xsi and xsd namespace
            // declarations to the root element.
            var ns = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

            Exception exception = null;

            for (int i = 0; i < NumberOfRetries; i++)
            {
                try
                {
                    using (var writer = XmlWriter.Create(filePath, settings))
                    {
                        serializer.Serialize(writer, config, ns);
                    }
                }
                catch (IOException e)
                {
                    exception = e;
                    var retryTimeout = i + 1;
                    Thread.Sleep(rnd.Next(MinWaitMs * retryTimeout, MaxWaitMs * retryTimeout));
                    continue;
                }

                // Leaves after the first successful write; the continue above skips this line only
                // on IOException.
                return;
            }

            if (exception != null)
            {
                throw exception;
            }
        }
    }
}
