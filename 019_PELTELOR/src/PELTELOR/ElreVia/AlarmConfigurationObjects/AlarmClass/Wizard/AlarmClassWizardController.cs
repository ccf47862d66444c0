using PELTELOR.ElreVia.AlarmConfigurationObjects.APExtensionMethods;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ImageList;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard
{
    /// <summary>
    /// The controller of the alarm class wizard: serves as communicator between the alarm class wizard page and the usecase.
    /// </summary>
    internal sealed class AlarmClassWizardController : IAlarmClassWizardViewListener
    {
        private IAlarmClassWizardModelListener _alarmClassWizardModelListener = null;
        private IAlarmClassTemplateObject _alarmClassTemplateObject = null;

        /// <summary>
        /// Creates the AlarmClassWizardController.
        /// </summary>
        /// <param name="alarmClassWizardModelListener">The model object wizard page.</param>
        internal AlarmClassWizardController(IAlarmClassWizardModelListener alarmClassWizardModelListener)
        {
            _alarmClassWizardModelListener = alarmClassWizardModelListener;
        }

        #region IAlarmClassWizardViewListener Members

        /// <summary>
        /// initializes the view with all available alarm class templates (including one empty template)
        /// </summary>
        public void Initialize()
        {
            // Throws when no primary project is open.
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Guid.Empty unless exactly one node is selected and it has exactly one owning
            // application. In that case only library manager objects with an empty parent are read
            // below.
            Guid guidApplication = DetermineApplicationGuid();

            List<AlarmClassTemplateWrapper> alarmClassTemplates = new List<AlarmClassTemplateWrapper>();

            // Create a library hierarchy of all directly required libraries and add a hash fingerprint to determine
            //  whether an alarm class template should appear in the wizard.
            // The directly referenced libraries are merely referenced atop.ext like 'BASE' and 'TARGET' are.
            Dictionary<string, object> htAllReferencedLibraries = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // Used as a case-insensitive set of library display names; the values are always null.
            List<IObject> allLibManObjsCandidates = APEnvironment.ObjectMgr.GetAllObjectsOfApplication(
                                                        nProjectHandle, typeof(ILibManObject), guidApplication, true);
            CollectAllReferencedLibraries(allLibManObjsCandidates, htAllReferencedLibraries, guidApplication);

            // One caching helper serves all path lookups of this run.
            IVisualObjectSearchAlgorithms3 visualObjectSearchAlgorithms = APEnvironment.CreateCachingVisualizationAlgorithmHelper();

            // collect all library dependent objects in all primary project libraries
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                // get all library dependent objects in all _USED_ primary project libraries
                if ((false == project.Library /* non libraries are always used */) ||
                    (project.Library && htAllReferencedLibraries.ContainsKey(project.Id)))
                {
                    // search only in libraries currently referenced in the application
                    foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
                    {
                        // Non-library projects are always searched. A library project is searched
                        // only when its Id matches a collected display name, ignoring case.
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objGuid);
                        // The type is checked on the stub, so only templates are loaded for
                        // reading.
                        if (typeof(IAlarmClassTemplateObject).IsAssignableFrom(mos.ObjectType))
                        {
                            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, objGuid);

                            // The display text is the object's path as seen from the primary
                            // project and application, so library templates show their context.
                            string qualifiedName = visualObjectSearchAlgorithms.GetObjectPathWithContext(mo.ProjectHandle, mo.ObjectGuid, nProjectHandle, guidApplication);

                            IAlarmClassTemplateObject template = (IAlarmClassTemplateObject)mo.Object;
                            alarmClassTemplates.Add(new AlarmClassTemplateWrapper(template, qualifiedName));
                        }
                    }
                }
            }

            // The list may be empty; the page then offers only the no-template entry.
            _alarmClassWizardModelListener.SetAlarmClassTemplateInstances(alarmClassTemplates);
        }

        /// <summary>
        /// Null means no template was chosen.
        /// </summary>
        public void TemplateChanged(IAlarmClassTemplateObject alarmClassTemplateObject)
        {
            _alarmClassTemplateObject = alarmClassTemplateObject;
        }

        public IAlarmClassTemplateObject AlarmClassTemplate
        {
            get 
            {
                return _alarmClassTemplateObject;
            }
        }
        #endregion

        /// <summary>
        /// Zero or several selected nodes, or zero or several owning applications, all give
        /// Guid.Empty.
        /// </summary>
        private Guid DetermineApplicationGuid()
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            Guid gdAppl = Guid.Empty;
            if (null != primaryProject &&
                primaryProject.SelectedSVNodes != null &&
                1 == primaryProject.SelectedSVNodes.Length)
            {
                // The guid associated with the alarm configuration object in treeview is passed to method AddAlarmClassObject(...),
                //  thus it should be available.
                IList<IMetaObjectStub> lOwningApplicationStub = ((IObjectManagerUtilities2)APEnvironment.ObjectMgrUtilities).FindOwningObjects(primaryProject.Handle, primaryProject.SelectedSVNodes[0].ObjectGuid, typeof(IApplicationObject));
                if (1 == lOwningApplicationStub.Count)
                {
                    gdAppl = lOwningApplicationStub[0].ObjectGuid;
                }
            }

            return gdAppl;
        }

        /// <summary>
        /// Fills the given hashTable with all referenced libraries (including the hash value - we misuse the hashtable here as hashset) recursively. 
        /// </summary>
        /// <param name="libmannode">The LibManNode</param>
        /// <param name="htAllReferencedLibraries">The hashtable (hash set) to be filled with all referned libraries</param>
        private void CollectAllReferencedLibraries(ILibManNode libmannode, Dictionary<string, object> htAllReferencedLibraries)
        {
            // Nodes without a managed library are skipped together with their children. There is
            // no visited check, so a library reached twice is walked again but stored once.
            if (null != libmannode.ManagedLibrary)
            {
                string stPrjIdForLibrary = libmannode.ManagedLibrary.DisplayName;
                if (!htAllReferencedLibraries.ContainsKey(stPrjIdForLibrary))
                {
                    htAllReferencedLibraries.Add(stPrjIdForLibrary, null);
                }

                // now do the same recursively for all sub-libraries
                foreach (ILibManNode childLibManNode in libmannode.ChildNodes)
                {
                    CollectAllReferencedLibraries(childLibManNode, htAllReferencedLibraries);
                }
            }
        }

        /// <summary>
        /// Fills the given hashTable with all referenced libraries (including the hash value - we misuse the hashtable here as hashset) .
        /// </summary>
        private void CollectAllReferencedLibraries(List<IObject> allLibManObjsCandidates, Dictionary<string, object> htAllReferencedLibraries, Guid gdAppl)
        {
            // Only objects under the given application or with an empty parent count. With an
            // empty application GUID, only the latter match.
            foreach (IObject objLibManCandidate in allLibManObjsCandidates)
            {
                // add only references in the corresponding application, avoid duplicates
                if ((gdAppl == objLibManCandidate.MetaObject.ParentObjectGuid) || (Guid.Empty == objLibManCandidate.MetaObject.ParentObjectGuid))
                {
                    // avoid problematic objects, so use "as" instead of "is"

                    ILibManObject6 libmanobject6 = objLibManCandidate as ILibManObject6;
                    // Objects not implementing ILibManObject6 are skipped without error.
                    if (libmanobject6 != null) // only support ILibManObject6 instances
                    {
                        foreach (ILibManNode ilibmannode in GetLibraryHierarchy(libmanobject6))
                        {
                            CollectAllReferencedLibraries(ilibmannode, htAllReferencedLibraries);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the library hierarchy from an ILibManObject.
        /// </summary>
        /// <param name="lmo">The library management object.</param>
        /// <returns>Collection of ILibManNode items.</returns>
        private IEnumerable<ILibManNode> GetLibraryHierarchy(ILibManObject6 lmo)
        {
            Debug.Assert(lmo != null, "lmo != null");
            // Uses the compact hierarchy when ILibManObject9 is available, otherwise the full one.
            ILibManObject9 lmob9 = lmo as ILibManObject9;
            if (lmob9 != null)
            {
                return lmob9.GetLibraryHierarchyCompact();
            }
            else
            {
                return lmo.GetLibraryHierarchy();
            }
        }
    }
}
