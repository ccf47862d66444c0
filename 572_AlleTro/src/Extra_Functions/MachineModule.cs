/*
 * Describes which optional actions exist under one machine module's MFB node and applies changes
 * to them. The constructor finds the module node in the project structure, and Initialize locates
 * the MFB node and sets each flag to whether its action exists in the expected folder. The flags
 * are then edited in memory, for example through the tree table node. WriteToProject applies them
 * by adding or removing whole folders under the MFB.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
namespace AlleTro.Extra_Functions
{
    public class MachineModule
    {
        /// <summary>
        /// Leaves the project structure, module node and MFB guid unset, so Initialize,
        /// MachineModuleName and WriteToProject cannot be used on such an instance.
        /// </summary>
        public MachineModule()
        {
        }

        /// <summary>
        /// The module node is searched through the whole project structure by the guid the helper
        /// returns for the name inside the given application.
        /// </summary>
        public MachineModule(string stMM, int nProjectHandle, IMetaObjectStub applicationObject)
        {
            _projStructure = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);
            Guid guidMM = AlleTroHelper.GetMachineModuleGuid(applicationObject, stMM);
            _machineModule = _projStructure.FindNode(guidMM, true);
            Initialize();
        }

        internal void Initialize()
        {
            // Every occurrence of MM_PREFIX in the full name is replaced by MFB_PREFIX to get the
            // name of the MFB node searched below the module.
            string machineModul = _machineModule.GetFullName().Replace(RefactoringConstants.MM_PREFIX, RefactoringConstants.MFB_PREFIX);
            IPSNode psnMFB = null;
            // Throws InvalidOperationException when no such MFB node exists, before any flag is
            // set.
            if (!AlleTroHelper.PSNodeExists(_machineModule, machineModul, out psnMFB))
            {
                throw new InvalidOperationException();
            }
            _mfbObjectGuid = psnMFB.ObjectGuid;
            // Each flag is true only if an action with that exact name lies directly inside its
            // folder.
            _bReadInputs = GetFunction(psnMFB, RefactoringConstants.READ_INPUT_NAME, RefactoringConstants.MFB02_INPUT_FOLDER_NAME) != null;
            _bWriteOutputs = GetFunction(psnMFB, RefactoringConstants.WRITE_OUTPUT_NAME, RefactoringConstants.MFB04_OUTPUT_FOLDER_NAME) != null;
            _bMTCLogic = GetFunction(psnMFB, RefactoringConstants.MULTI_TASK_LOGIC, RefactoringConstants.MFB05_MULTITASK_FOLDER_NAME) != null;
            _bMTCFree = GetFunction(psnMFB, RefactoringConstants.MULTI_TASK_FREE, RefactoringConstants.MFB05_MULTITASK_FOLDER_NAME) != null;
        }

        /// <summary>
        /// Throws ArgumentException for a null node. It returns the first direct child of the named
        /// folder whose name equals stActionName, or null when the folder or the action is missing.
        /// </summary>
        private IPSNode GetFunction(IPSNode psnMFB, string stActionName, string stFolderName)
        {
            if (psnMFB == null)
                throw new ArgumentException("psnMFB == null");

            IPSNode psnFolder = null;
            IPSNode psnAction = null;

            if (AlleTroHelper.PSNodeExists(psnMFB, stFolderName, out psnFolder))
            {
                foreach (IPSNode psn in psnFolder.GetNodes())
                {
                    if (psn.GetName(true) == stActionName)
                    {
                        psnAction = psn;
                        break;
                    }
                }
            }
            return psnAction;
        }

        #region "Properties"
        public bool ReadInputs
        {
            get { return _bReadInputs; }
            set { _bReadInputs = value; }
        }

        public bool WriteOutputs
        {
            get { return _bWriteOutputs; }
            set { _bWriteOutputs = value; }
        }

        public bool MTCLogic
        {
            get { return _bMTCLogic; }
            set { _bMTCLogic = value; }
        }

        public bool MTCFree
        {
            get { return _bMTCFree; }
            set { _bMTCFree = value; }
        }

        public string MachineModuleName { get { return _machineModule.GetFullName(); } }
        #endregion

        #region "Write functions"
        internal void WriteToProject()
        {
            UpdateActionToMFB(RefactoringConstants.MFB02_INPUT_FOLDER_NAME, new string[] { RefactoringConstants.READ_INPUT_NAME }, _bReadInputs);
            UpdateActionToMFB(RefactoringConstants.MFB04_OUTPUT_FOLDER_NAME, new string[] { RefactoringConstants.WRITE_OUTPUT_NAME }, _bWriteOutputs);
            // Both multi-task actions live in one folder driven only by _bMTCLogic, so they are
            // added or removed together.
            UpdateActionToMFB(RefactoringConstants.MFB05_MULTITASK_FOLDER_NAME, new string[] { RefactoringConstants.MULTI_TASK_LOGIC, RefactoringConstants.MULTI_TASK_FREE }, _bMTCLogic);
        }

        /// <summary>
        /// Works per folder, not per action. A missing folder is created by adding all listed
        /// actions, and an existing folder is removed with everything in it. When the folder exists
        /// and should exist, nothing changes, even if one of its actions is missing.
        /// </summary>
        internal void UpdateActionToMFB(string stFolderName, string[] actionNames, bool bShouldExist)
        {
            IPSNode folder = null;
            IPSNode mfb = _machineModule.FindNode(_mfbObjectGuid, true);
            bool bIsExisting = AlleTroHelper.PSNodeExists(mfb, stFolderName, out folder);

            if (bShouldExist && !bIsExisting)
            {
                foreach (string actionName in actionNames)
                    AlleTroHelper.AddActionToMFB(_projStructure, _mfbObjectGuid, stFolderName, actionName);
            }
            else if (!bShouldExist && bIsExisting)
            {
                if (folder != null)
                    folder.Remove();
            }
        }
        #endregion


        #region "PrivateFields"
        private Guid _mfbObjectGuid;
        private IPSNode _machineModule;
        private IProjectStructure _projStructure;
        private bool _bReadInputs = default(bool);
        private bool _bWriteOutputs = default(bool);
        private bool _bMTCLogic = default(bool);
        private bool _bMTCFree = default(bool);
        #endregion
    }
}
