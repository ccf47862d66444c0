/*
 * Provides status-bar text for lazy project loading. Each time the primary project switches, it
 * stores the new project's object count as the total. Text compares that total with the objects
 * still left to load in the primary project and shows a percentage. Once loading has finished, it
 * shows the number of libraries still queued, and otherwise it shows an empty string. Width,
 * colours and visibility are fixed values, and there is no double-click command.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NavigatorControl
{
    [TypeGuid("{1C276AB8-1268-4a97-BFE3-6A3838E26C4B}")]
    public class LazyLoadProgressStatusField : ITextStatusField
    {
        /// <summary>
        /// Stays zero before the first switch and when the new project is null, and Text then
        /// returns empty; this also keeps the percentage division from dividing by zero.
        /// </summary>
        private int _nObjectsTotal;

        public LazyLoadProgressStatusField()
        {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        public string Text
        {
            get
            {
                if (_nObjectsTotal > 0)
                {
                    int nObjectsLeft;
                    // Example: 200 objects in total with 50 left gives 100 * 150 / 200 = 75;
                    // multiplying first keeps integer division from dropping everything to zero.
                    if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(APEnvironment.Engine.Projects.PrimaryProject.Handle, out nObjectsLeft))
                    {
                        return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LazyLoadProgress"),
                            100 * (_nObjectsTotal - nObjectsLeft) / _nObjectsTotal);
                    }

                    // Reached only after loading has finished; shows the number of queued
                    // libraries.
                    if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
                    {
                        return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DelayedLibraries"),
                            APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue);
                    }

                    return string.Empty;
                }
                return string.Empty;
            }
        }

        public int Width
        {
            get { return 240; }
        }

        public ICommand DoubleClickCommand
        {
            get { return null; }
        }

        public Color BackColor
        {
            get { return Color.Transparent; }
        }

        public Color ForeColor
        {
            get { return SystemColors.ControlText; }
        }

        public bool Visible
        {
            get { return false; }
        }

        /// <summary>
        /// delegate method for event <see cref="IProjects.PrimaryProjectSwitched"/>
        /// </summary>
        /// <param name="oldProject"></param>
        /// <param name="newProject"></param>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Reset first so that switching to no project leaves the total at zero.
            _nObjectsTotal = 0;
            if (newProject != null)
            {
                _nObjectsTotal = APEnvironment.ObjectMgr.GetObjectCount(newProject.Handle);
            }
        }
    }
}
