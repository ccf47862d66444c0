/*
 * Relays lines appended to a shared temp message file into the setup log. The constructor creates
 * that file through MessageFileWriter and watches its folder for size or write changes to that one
 * file. Nothing is relayed until Start stores the config and enables events. Each change rereads
 * the whole file under a lock and logs only the lines past the count already logged. Stop halts
 * events and deletes the monitor folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.MessageTunnel
{
    public class MessageFileWatcher
    {
        private readonly string filePath;

        private readonly MessageFileWriter messageFileWriter;

        private readonly FileSystemWatcher watcher;

        private ISetupConfig configuration;

        private readonly object lockObject = new object();

        /// <summary>
        /// Number of file lines already logged; each change skips this many, so only newly appended
        /// lines are relayed.
        /// </summary>
        private int lineCounter;

        public MessageFileWatcher()
        {
            messageFileWriter = new MessageFileWriter();

            filePath = messageFileWriter.EnsureFile();

            watcher = new FileSystemWatcher(Path.GetDirectoryName(filePath) ?? string.Empty )
            {
                Filter = Path.GetFileName(filePath),
                NotifyFilter = NotifyFilters.Size | NotifyFilters.LastWrite
            };

            watcher.Changed += OnWatcherChanged;
        }

        public void Start(ISetupConfig config)
        {
            configuration = config;
            watcher.EnableRaisingEvents = true;
        }

        public void Stop()
        {
            watcher.EnableRaisingEvents = false;
            // Removes the whole monitor folder, not only the message file.
            messageFileWriter.DeleteFile();
        }

        private void LogText(string text)
        {
            configuration?.Log(text, LogLevelType.Standard, true);
            lineCounter++;
        }

        private void OnWatcherChanged(object _, FileSystemEventArgs e)
        {
            // Change events can arrive on different threads; the lock stops two reads from logging
            // the same lines twice or racing on lineCounter.
            lock (lockObject)
            {
                ReadAllText().Skip(lineCounter).ToList().ForEach(LogText);
            }
        }

        private string[] ReadAllText()
        {
            // Up to three attempts: an IOException, such as the writer holding the file, waits
            // 100, 200, then 300 ms; any other error is logged and ends retrying.
            for (int n = 0; n < 3; n++)
            {
                try
                {
                    return File.ReadAllLines(filePath);
                }
                catch (IOException)
                {
                    Thread.Sleep( 100 + (100 * n) );
                    continue;
                }
                catch (Exception e)
                {
                    configuration?.Log(e.ToString(), LogLevelType.Error, false);
                    break;
                }
            }

            // An empty result logs nothing and leaves lineCounter unchanged, so those lines are
            // picked up on a later change.
            return Array.Empty<string>();
        }
    }
}
