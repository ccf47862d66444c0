/*
 * Owns the message file in a fixed folder under the temp path: it creates the file on demand,
 * appends trimmed lines for the watcher to relay, and deletes the folder.
 */
using System;
using System.IO;
using System.Threading;

namespace Lanrovel.Setup.MessageTunnel
{
    public class MessageFileWriter
    {
        private readonly string directory;
        private readonly string file;

        public MessageFileWriter()
        {
            directory = Path.Combine( Path.GetTempPath(), Constants.MonitorFolder );
            file = Path.Combine(directory, Constants.FileName);
        }

        public void DeleteFile()
        {
            // The recursive delete removes the folder together with every file in it.
            System.IO.Directory.Delete(directory, true);
        }

        public string EnsureFile()
        {
            if( !Directory.Exists( directory ) )
            {
                Directory.CreateDirectory( directory );
            }

            if (!File.Exists(file))
            {
                File.WriteAllText(file, string.Empty);
            }

            return file;
        }

        public void SendText(string text)
        {
            // Three append attempts; an IOException waits 37, 150, then 263 ms, and if all three
            // fail the text is dropped without an error.
            for (int n = 0; n < 3; n++)
            {
                try
                {
                    File.AppendAllLines(file, new[] { text.Trim() });
                    break;
                }
                catch (IOException)
                {
                    Thread.Sleep( 37 + (n * 113) );
                    continue;
                }
            }
        }
    }
}
