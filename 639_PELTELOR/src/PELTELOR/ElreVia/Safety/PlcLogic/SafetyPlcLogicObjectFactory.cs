/*
 * As an IObjectFactory2, supplies the names, description, icons and type for safety PLC logic
 * objects and creates them. Create builds a bare SafetyPlcLogicObject, and the two-argument
 * ObjectCreated then adds a safety application object beneath the new object under a unique name.
 * There is no wizard page, no object name control and no embedded object types, and batch
 * arguments are ignored.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.PlcLogic
{
    [TypeGuid("{0bfbc8d4-f4b8-4d04-996c-40aa27f4602d}")]
    [StorageVersion("3.4.4.70")]
    public class SafetyPlcLogicObjectFactory : IObjectFactory2
    {
        public SafetyPlcLogicObjectFactory() 
        {
        }

        public string Name 
        {
            get 
            { 
                return StringsSafety.S_PLCLOGIC; 
            }
        }

        public string ObjectBaseName 
        {
            get 
            { 
                return StringsSafety.S_PLCLOGIC; 
            }
        }

        public string Description 
        {
            get 
            { 
                return StringsSafety.PlcLogicDescription; 
            }
        }

        public System.Drawing.Icon SmallIcon 
        {
            get 
            {
                return APEnvironment.SafetyColors.Icons.SafetyIconLogic;
            }
        }

        public System.Drawing.Icon LargeIcon 
        {
            get 
            {
                return APEnvironment.SafetyColors.Icons.SafetyIconLogic;
            }
        }

        public Type ObjectType 
        {
            get 
            { 
                return typeof(SafetyPlcLogicObject); 
            }
        }

        public IObject Create() 
        {
            IObject objPlcLogic = (IObject) new SafetyPlcLogicObject();
            return objPlcLogic;
        }

        /// <summary>
        /// Batch arguments are ignored, so the result is the same as a plain Create call.
        /// </summary>
        public IObject Create(string[] stBatchArguments) 
        {
            IObject objPlcLogic = Create();
            return objPlcLogic;
        }

        /// <summary>
        /// Steps: pick a unique application name, create the application through its own factory,
        /// add it under guidObject with a new GUID, set its name and commit, then run that
        /// factory's ObjectCreated so the application gets its own follow-up setup. The empty catch
        /// swallows any exception, so a failed step skips the rest and nothing is reported to the
        /// caller.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject) 
        {
            try 
            {
                // add an application object
                string newApplicationName = SafetyApplicationObjectFactory.UniqueNewAppName(StringsSafety.S_APP_INST);
                SafetyApplicationObjectFactory factory = new SafetyApplicationObjectFactory();
                SafetyApplicationObject appObj = (SafetyApplicationObject) factory.Create();
                Guid objGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), (IObject)appObj, newApplicationName, -1);
                appObj.ObjectName = newApplicationName;
                appObj.CommitObjectChange(null);
                factory.ObjectCreated(nProjectHandle, objGuid);
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Always false, unlike SafetyPlcLogicObject.AcceptsParentObject, which checks the device.
        /// </summary>
        public bool AcceptsParentObject(IObject objPotParent) 
        {
            bool bResult = false;
            return bResult;
        }

        public System.Windows.Forms.Control WizardPage 
        {
            get  
            {
                System.Windows.Forms.Control wizardPage = null;
                return wizardPage;
            }
        }

        public System.Windows.Forms.Control ObjectNameControl 
        {
            get  
            {
                System.Windows.Forms.Control wizardPage = null;
                return wizardPage;
            }
        }

        [SuppressMessage("AP.Patterns","AvoidPropertiesReturningArrays", 
            Justification = "In accordance with specified API in interface IObjectFactory")]
        public Type[] EmbeddedObjectTypes 
        {
            get 
            {
                Type[] types = null;
                return types;
            }
        }

        #region IObjectFactory2

        [SuppressMessage("AP.Naming","AvoidReservedWords", MessageId = "Namespace", 
            Justification = "In accordance with specified API in interface IObject")]
        public Guid Namespace 
        {
            get 
            {
                return Guid.Empty;
            }
        }

        public string[] CreateBatchArgumentsFromWizardPage(System.Windows.Forms.Control wizardPage) 
        {
            // Returns an empty array rather than null.
            string[] stsArguments = new string[]{};
            return stsArguments;
        }

        public void AssignBatchArgumentsToWizardPage(System.Windows.Forms.Control wizardPage, string[] stsArguments) 
        {
        }

        /// <summary>
        /// This overload does nothing; only the two-argument ObjectCreated adds the application.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments) 
        {
        }

        #endregion

    }
}
