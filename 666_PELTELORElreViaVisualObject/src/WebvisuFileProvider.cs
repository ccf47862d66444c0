/*
 * Holds, per application guid, the web visualization files and the main page template, as a single
 * system instance. A guid's entry is created by ResetApplication and then filled through Add and
 * AddMainHtm. AssureInformationAvailable runs the online-mode download handler when no entry
 * exists yet, and GetInformation returns the entry. Every ApplicationInfo shares the provider's
 * lock object, so the dictionary and each file table are guarded by one lock. Switching the
 * primary project discards all entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [SystemInterface("PELTELOR.ElreVia.WebvisuFileProvider")]
    [TypeGuid("{B2300C78-14DE-4D25-A461-6F1B1F93F6A1}")]
    public class WebvisuFileProvider : IWebvisuFileProvider, ISystemInstanceRequiresInitialization
    {
        private static WebvisuFileProvider s_singleton;

        private readonly Dictionary<Guid, ApplicationInfo> _content = new Dictionary<Guid, ApplicationInfo>();
        private readonly object _contentLock = new object();

        /// <summary>
        /// A second construction throws, which keeps Singleton pointing at the first instance.
        /// </summary>
        public WebvisuFileProvider()
        {
            if (s_singleton != null)
            {
                throw new InvalidOperationException("There must be only a single instance of WebvisuFileProvider");
            }
            s_singleton = this;
        }

        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Empties the whole cache, so later requests rebuild their files for the new project.
            _content.Clear();
        }

        internal static WebvisuFileProvider Singleton
        {
            get { return s_singleton; }
        }

        /// <summary>
        /// Replaces any existing entry, discarding its files and template. It must come before Add
        /// or AddMainHtm for that guid, as both assert the entry exists.
        /// </summary>
        internal void ResetApplication(Guid application)
        {
            lock (_contentLock)
            {
                _content[application] = new ApplicationInfo(_contentLock);
            }
        }

        internal void Add(Guid application, IWebvisuFile file)
        {
            Debug.Assert((object) file != null, "file != null");
            lock (_contentLock)
            {
                Debug.Assert(_content.ContainsKey(application), "_content.ContainsKey(application)");
                _content[application].Add(file);
            }
        }

        internal void AddMainHtm(Guid application, string configurableContent)
        {
            Debug.Assert(!string.IsNullOrEmpty(configurableContent), "!string.IsNullOrEmpty(configurableContent)");
            lock (_contentLock)
            {
                Debug.Assert(_content.ContainsKey(application), "_content.ContainsKey(application)");
                _content[application].ConfigurableWebvisuHtm = configurableContent;
            }
        }

        /// <summary>
        /// Throws ArgumentException for a guid that has no entry.
        /// </summary>
        private ApplicationInfo AppInfo(Guid application)
        {
            lock (_contentLock)
            {
                ApplicationInfo info;
                if (!_content.TryGetValue(application, out info))
                {
                    throw new ArgumentException("Invalid application guid given", "application");
                }
                return info;
            }
        }

        /// <summary>
        /// Returns at once if the guid has an entry. Otherwise it finds the guid's visualization
        /// manager in the primary project, throwing if there is none, and runs FillWebvisuFiles
        /// with the online-mode handler.
        /// </summary>
        public void AssureInformationAvailable(Guid application)
        {
            if (_content.ContainsKey(application))
            {
                return;
            }
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
            IVisualManagerObject visManager = Utilities.FindAccordingVisualManager(
                APEnvironment.Engine.Projects.PrimaryProject.Handle, application);
            if (visManager == null)
            {
                throw new ArgumentException("No visualization manager found in given application", "application");
            }
            var vmo = visManager as VisualManagerObject;
            Debug.Assert(vmo != null, "vmo != null");
            using (VisuDownloadWebvisuOnlinemode modeHandler = new VisuDownloadWebvisuOnlinemode(vmo))
            {
                modeHandler.FillWebvisuFiles();
            }
        }

        /// <summary>
        /// Throws for an unprepared guid, so AssureInformationAvailable should run first.
        /// </summary>
        public IWebvisuFileApplicationInformation GetInformation(Guid application)
        {
            var appInfo = AppInfo(application);
            return appInfo;
        }

        private class ApplicationInfo : IWebvisuFileApplicationInformation
        {
            private readonly object _accessLock;
            /// <summary>
            /// Names compare case-insensitively, and adding a file whose name is already present
            /// replaces the earlier file.
            /// </summary>
            private readonly Dictionary<string, IWebvisuFile> _files = new Dictionary<string, IWebvisuFile>(StringComparer.OrdinalIgnoreCase);
            private string _configurableWebvisuHtm;

            internal ApplicationInfo(object accessLock)
            {
                Debug.Assert(accessLock != null, "accessLock != null");
                _accessLock = accessLock;
            }

            internal void Add(IWebvisuFile file)
            {
                Debug.Assert((object) file != null, "file != null");
                lock (_accessLock)
                {
                    _files[file.FileName] = file;
                }
            }

            public IWebvisuFile GetWebvisuFile(string fileName)
            {
                if (fileName == null)
                {
                    throw new ArgumentNullException("fileName");
                }
                lock (_accessLock)
                {
                    IWebvisuFile file;
                    return _files.TryGetValue(fileName, out file) ? file : null;
                }
            }

            /// <summary>
            /// Fills the template's placeholders: {0} is "true" or "false" for scaling, {1} the
            /// width, {2} the height, and {3} "hidden" when clipping, otherwise "none". Example:
            /// scaling on, 800 by 600, no clip gives "true", 800, 600, "none". Clip is read only
            /// when args implements IWebvisuMainHtmArguments2, and a new file is built on every
            /// call.
            /// </summary>
            public IWebvisuFile GetWebvisuMainHtmFile(IWebvisuMainHtmArguments args)
            {
                if (args == null)
                {
                    throw new ArgumentNullException("args");
                }
                lock (_accessLock)
                {
                    var args2 = args as IWebvisuMainHtmArguments2;
                    var clip = args2 != null && args2.Clip;
                    var content = string.Format(ConfigurableWebvisuHtm, args.ScaleToDisplay ? "true" : "false", args.Width, args.Height, clip ? "hidden" : "none");
                    return new BytesBasedWebvisuFile(args.FileName, Encoding.UTF8.GetBytes(content));
                }
            }

            internal string ConfigurableWebvisuHtm
            {
                get { return _configurableWebvisuHtm; }
                set { _configurableWebvisuHtm = value; }
            }
        }
    }
}
