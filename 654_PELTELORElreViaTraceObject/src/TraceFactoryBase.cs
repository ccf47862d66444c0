/*
 * Shared base for the trace object factories. Create builds a TraceObject and begins online
 * modification, taking the task from the wizard page only if that page was already built.
 * ObjectCreated, invoked after creation, names the record, sets up one default diagram and time
 * axis, writes the object back and ends online modification. Subclasses choose only the wizard
 * mode. The wizard is built lazily and reused.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TraceObject.Resources;

namespace PELTELOR.ElreVia.TraceObject
{
    public abstract class TraceFactoryBase
    {
        protected abstract TraceObjectWizard CreateTraceObjectWizard();
        protected TraceFactoryBase()
        {
            m_confWizard = null;
        }
        /// <summary>Invoked after the creation of a new instance in the specified project</summary>
        /// <param name="nProj">New object's project</param>
        /// <param name="gd">New object's guid</param>
        public void ObjectCreated(int nProj, Guid gd)
        {
            IMetaObject mo = null;

            // The finally block writes the object back and ends online modification even if the
            // cast or the adjustment throws, pairing the Begin call made in DoCreate.
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(nProj, gd);
                ITraceObject6 to = (ITraceObject6)mo.Object;
                AdjustNewTraceObject(nProj, gd, to, mo.Name, false);
            }
            finally
            {
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, true);
                EndAllowOnlineModification();
            }
        }

        public static void AdjustNewTraceObject(int nProj, Guid gd, ITraceObject6 to, string name, bool bSkipStorageFormatUpdate)
        {
            to.Record.stRecordName = name;

            // record diagram stuff for new objects
            TraceRecord rec = to.Record as TraceRecord;
            // Only records of the concrete TraceRecord class get diagrams; other record
            // implementations keep just the name.
            if (rec != null)
            {
                // Automatically update storage profile if diagrams are used (but suppress messageboxes during trace object creation in CSV wizard).
                bool bContinue = true;

                // When bSkipStorageFormatUpdate is true the upgrade check is bypassed and diagrams
                // are always created. Otherwise, a declined upgrade leaves the record without the
                // new diagram set.
                if (!bSkipStorageFormatUpdate && rec.StorageFormatUpgradeForDiagramsNecessary(nProj)
                    && APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(nProj, gd) == false)
                {
                    bContinue = false; // Cancelled the upgrade => don't create any more diagrams
                }

                if (bContinue)
                {
                    // The record starts with exactly one diagram, named through the numbered
                    // pattern with 1, plus a default time axis. Appearance is then reset to match.
                    rec.Diagrams = new TraceDiagramCollection();
                    rec.Diagrams.Add(rec.Diagrams.CreateDiagram());
                    rec.Diagrams[0].Name = String.Format(Strings.NumberedDiagramNamePattern, 1);

                    rec.TimeAxis = AxisSettings.CreateDefault(true);
                    rec.ResetDiagramBasedAppearance();
                }
            }
        }

        #region IObjectFactory Members

        #region IBase Members

        public System.Type ObjectType { get { return typeof(TraceObject); } }

        #endregion

        #region IDynamicTreeChild Members

        public System.Type[] EmbeddedObjectTypes { get { return null; } }

        #endregion

        #region IAppearanceProvider Members

        public Icon SmallIcon { get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TraceObject.Resources.TraceSmall.ico"); } }
        public Icon LargeIcon { get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TraceObject.Resources.TraceLarge.ico"); } }
        #endregion

        #region IWizardProvider Members

        public Control WizardPage
        {
            get
            {
                // The page is built on first access and kept, so its state survives between calls
                // and DoCreate can read its selected task.
                if (m_confWizard == null)
                {
                    m_confWizard = CreateTraceObjectWizard();
                }
                return m_confWizard;
            }
        }

        /// <summary>
        /// This goes through WizardPage, so reading the name control also builds the wizard if
        /// needed.
        /// </summary>
        public Control ObjectNameControl { get { return ((TraceObjectWizard)WizardPage).NameControl; } }

        #endregion

        #region IObjectFactory Members

        public Guid Namespace
        {
            get { return GUID_NAMESPACE; }
        }

        public IObject Create()
        {
            return DoCreate();
        }

        #endregion
        #endregion

        #region IObjectFactory Members

        /// <summary>
        /// Batch arguments are ignored, and creation behaves exactly like Create().
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return DoCreate();
        }

        #endregion

        /// <summary>
        /// Begins online modification, which ObjectCreated ends later. It reads the selected task
        /// from the wizard page when that page has been built, else keeps the default task.
        /// </summary>
        private TraceObject DoCreate()
        {
            BeginAllowOnlineModification();

            string stTaskName = m_confWizard != null ? m_confWizard.SelectedTask : null;

            TraceObject t = new TraceObject();
            if (!string.IsNullOrEmpty(stTaskName))
                t.Record.stTaskName = stTaskName;

            return t;
        }

        private static readonly Guid GUID_NAMESPACE = new Guid("{CB50B5A1-F9F6-4743-ACD6-E9918DFCD607}");


        /// <summary>
        /// Both helpers do nothing when no online UI manager exists, so creation still works
        /// without one.
        /// </summary>
        static void BeginAllowOnlineModification()
        {
            if (APEnvironment.OnlineUIMgrOrNull != null)
                APEnvironment.OnlineUIMgrOrNull.BeginAllowOnlineModification();
        }


        static void EndAllowOnlineModification()
        {
            if (APEnvironment.OnlineUIMgrOrNull != null)
                APEnvironment.OnlineUIMgrOrNull.EndAllowOnlineModification();
        }

        TraceObjectWizard m_confWizard;
    }
}
