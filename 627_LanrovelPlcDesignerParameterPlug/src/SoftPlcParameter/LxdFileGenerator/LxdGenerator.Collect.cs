using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
    /// <summary>
    /// The first pass of the generator: collects the parameters of the compiled application of the
    /// plc device into the tables that the second pass and the file creation read.
    /// </summary>
    internal partial class LxdGenerator
    {
        /// <summary>
        /// Collects the function blocks with parameters (LanrovelParamExist with their templates),
        /// their instances (LanrovelParamInst, and the motion nodes of the soft plc parameter
        /// devices in IOCONFIG_GLOBALS), the single parameter variables (LanrovelParamVar_) and the
        /// TA default values, then sorts them into index parameters and menus. Errors set
        /// creationError and go to the compiler messages.
        /// </summary>
        private void GenerateWithoutDataLocation(Guid guidPlcDevice)
        {
            // The tables of an earlier pass are dropped, so each pass starts from the application
            // as it is compiled now.
            guidPlcDeviceOfLastRunningPass1 = guidPlcDevice;
            creationError = false;
            paramInstBaseIndexTable.Clear();
            paramVarTable.Clear();
            paramInstBaseIndexOffsetTable.Clear();
            lanrovelParamExistTable.Clear();
            taDefaults.Clear();
            paramIndexParameterTable = null;
            menuItems = null;
            IsCia402Application = false;

            int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            IDeviceObject devPlc = APEnvironment.ObjectMgr.GetObjectToRead(primaryProjectHandle, guidPlcDevice).Object as IDeviceObject;
            if (devPlc == null)
                return;
            Guid[] subObjectGuids = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, guidPlcDevice).SubObjectGuids;

            IMessageCategory msgCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
            ILesControllerDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidPlcDevice) as ILesControllerDevice;
            IDevDescCustomItemsPlc devDescCustomItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(devPlc);
            ICompilerVersionManager7 compilerVersionManager = (ICompilerVersionManager7)ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICompilerVersionManager>();

            Guid guidApplication = FindApplication(primaryProjectHandle, subObjectGuids);
            ICompileContext13 compileContext = guidApplication == Guid.Empty ? null : ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(guidApplication) as ICompileContext13;
            if (compileContext == null)
                return;

            ISignature[] signatures = compileContext.AllSignatures ?? new ISignature[0];

            // The function blocks with parameters.
            foreach (ISignature signature in signatures)
            {
                if (signature.HasAttribute(AttributeLanrovelCiaApplication))
                    IsCia402Application = true;

                SearchForDefaultValuesInSignature(signature, lesControllerDevice, msgCategory);

                if (signature.HasAttribute(AttributeNameLanrovelParamExist))
                    GetLanrovelParamExist(compileContext, signature, devPlc, devDescCustomItemsPlc, compilerVersionManager, msgCategory);
            }

            // The motion nodes: the variables of the soft plc parameter devices in the io
            // configuration, each with the base index of its device.
            Dictionary<string, SoftPlcParameterDevice> softPlcParameterDevices = new Dictionary<string, SoftPlcParameterDevice>(StringComparer.OrdinalIgnoreCase);
            if (lesControllerDevice != null)
                CollectSoftPlcParameterDevices(primaryProjectHandle, lesControllerDevice, subObjectGuids, softPlcParameterDevices);

            // The instances and single parameter variables, of the programs and variable lists.
            foreach (ISignature signature in signatures)
            {
                bool ioConfigGlobals = string.Equals(signature.Name, IoConfigGlobals, StringComparison.OrdinalIgnoreCase);
                foreach (IVariable variable in signature.All)
                {
                    LanrovelParamInst rootInst = null;
                    SoftPlcParameterDevice softPlcParameterDevice;
                    if (ioConfigGlobals && softPlcParameterDevices.TryGetValue(variable.Name, out softPlcParameterDevice))
                    {
                        rootInst = new LanrovelParamInstMotionNode(variable, softPlcParameterDevice);
                    }
                    else if (variable.HasAttribute(AttributeLanrovelParamInst))
                    {
                        LanrovelParamInst paramInst = new LanrovelParamInst(variable);
                        string errorMessage;
                        if (!paramInst.Parse(variable.GetAttributeValue(AttributeLanrovelParamInst), out errorMessage))
                        {
                            AddCompilerError(msgCategory, string.Format(ResourceLxd.LxdErrorStart, AttributeLanrovelParamInst, signature.Name, variable.OrgName, errorMessage));
                        }
                        // An instance with an index offset at the top level has nothing to be
                        // relative to; it is taken only inside a function block.
                        else if (paramInst.IsBaseIndex)
                        {
                            rootInst = paramInst;
                        }
                    }

                    if (rootInst != null && ResolveInstance(compileContext, rootInst, msgCategory))
                        paramInstBaseIndexTable.Add(rootInst);

                    foreach (string attribute in variable.Attributes)
                    {
                        if (attribute.IndexOf(AttributeLanrovelParamVar, StringComparison.Ordinal) != 0)
                            continue;
                        LanrovelParamVar paramVar = new LanrovelParamVar(compileContext, signature, variable);
                        string errorMessage;
                        if (paramVar.Parse(compileContext, variable.GetAttributeValue(attribute), devDescCustomItemsPlc, compilerVersionManager, out errorMessage))
                        {
                            if (paramVar.Variable == null)
                                paramVar.Variable = variable;
                            paramVarTable.Add(paramVar);
                        }
                        else
                        {
                            AddCompilerError(msgCategory, string.Format(ResourceLxd.LxdErrorStart, attribute, signature.Name, variable.OrgName, errorMessage));
                        }
                    }
                }
            }

            // Motion nodes first (the easy starter menus look for them there), each group by base
            // index.
            List<LanrovelParamInst> sorted = paramInstBaseIndexTable
                .OrderBy(p => p is LanrovelParamInstMotionNode ? 0 : 1)
                .ThenBy(p => p.BaseIndex)
                .ToList();
            paramInstBaseIndexTable.Clear();
            paramInstBaseIndexTable.AddRange(sorted);
            foreach (LanrovelParamInst paramInst in paramInstBaseIndexTable)
            {
                List<LanrovelParamInst> sameBaseIndex;
                if (!paramInstBaseIndexOffsetTable.TryGetValue(paramInst.BaseIndex, out sameBaseIndex))
                {
                    sameBaseIndex = new List<LanrovelParamInst>();
                    paramInstBaseIndexOffsetTable.Add(paramInst.BaseIndex, sameBaseIndex);
                }
                sameBaseIndex.Add(paramInst);
            }

            string collectErrorMessage;
            paramIndexParameterTable = CollectAllIndexParameter(out collectErrorMessage, out menuItems);
            if (collectErrorMessage != null)
                AddCompilerError(msgCategory, collectErrorMessage);

            if (lesControllerDevice != null)
                AddDefaultValuesFromOtherPlugIns(devPlc, lesControllerDevice);
        }

        /// <summary>
        /// The parameters of the function block, read once per signature.
        /// </summary>
        private LanrovelParamExist GetLanrovelParamExist(ICompileContext compileContext, ISignature signature, IDeviceObject devPlc, IDevDescCustomItemsPlc devDescCustomItemsPlc, ICompilerVersionManager7 compilerVersionManager, IMessageCategory msgCategory)
        {
            LanrovelParamExist lanrovelParamExist;
            if (lanrovelParamExistTable.TryGetValue(signature.Id, out lanrovelParamExist))
                return lanrovelParamExist;

            lanrovelParamExist = new LanrovelParamExist(signature);
            lanrovelParamExistTable.Add(signature.Id, lanrovelParamExist);

            Dictionary<string, IVariable> allVariablesOfFb = new Dictionary<string, IVariable>();
            GetAllVariablesOfFunctionBlockAndBaseFb(compileContext, signature, allVariablesOfFb);
            SerachForParamTemplate(signature, lanrovelParamExist, devPlc, devDescCustomItemsPlc, compilerVersionManager, compileContext, allVariablesOfFb, msgCategory, ref creationError);
            GetVariableInfoForControlInhibit(compileContext, signature, lanrovelParamExist, allVariablesOfFb, msgCategory, ref creationError);
            return lanrovelParamExist;
        }

        /// <summary>
        /// Joins the instance to the parameters of its function block and, recursively, its
        /// variables with an index offset; false when the type of the variable has no parameters.
        /// </summary>
        private bool ResolveInstance(ICompileContext compileContext, LanrovelParamInst paramInst, IMessageCategory msgCategory)
        {
            ISignature typeSignature = GetTypeSignature(compileContext, paramInst.Variable);
            LanrovelParamExist lanrovelParamExist;
            if (typeSignature == null || !lanrovelParamExistTable.TryGetValue(typeSignature.Id, out lanrovelParamExist))
                return false;

            paramInst.LanrovelParamExist = lanrovelParamExist;
            lanrovelParamExist.UsedInInstancesCounter++;

            Dictionary<string, IVariable> variablesOfFb = new Dictionary<string, IVariable>();
            GetAllVariablesOfFunctionBlockAndBaseFb(compileContext, typeSignature, variablesOfFb);
            foreach (IVariable variable in variablesOfFb.Values)
            {
                LanrovelParamInst nestedInst = SearchForBaseIndexOffset(typeSignature, variable, paramInst, msgCategory, ref creationError);
                if (nestedInst != null && !nestedInst.IsBaseIndex && !ResolveInstance(compileContext, nestedInst, msgCategory))
                {
                    // A nested instance whose type has no parameters adds nothing.
                    paramInst.ParamInstIndexOffsets.Remove(nestedInst);
                }
            }
            return true;
        }

        private static ISignature GetTypeSignature(ICompileContext compileContext, IVariable variable)
        {
            IUserdefType userdefType = variable.CompiledType as IUserdefType;
            return userdefType == null ? null : compileContext.GetSignatureById(userdefType.SignatureId);
        }

        /// <summary>
        /// The soft plc parameter devices below the plc device, by the name of their device object.
        /// </summary>
        private static void CollectSoftPlcParameterDevices(int projectHandle, ILesControllerDevice lesControllerDevice, Guid[] subObjectGuids, Dictionary<string, SoftPlcParameterDevice> softPlcParameterDevices)
        {
            foreach (Guid subObjectGuid in subObjectGuids)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subObjectGuid);
                if (metaObjectStub == null)
                    continue;
                SoftPlcParameterDevice softPlcParameterDevice = lesControllerDevice.GetSoftPlcParameterDeviceWithoutRestore(subObjectGuid) as SoftPlcParameterDevice;
                if (softPlcParameterDevice != null && !softPlcParameterDevices.ContainsKey(metaObjectStub.Name))
                    softPlcParameterDevices.Add(metaObjectStub.Name, softPlcParameterDevice);
                CollectSoftPlcParameterDevices(projectHandle, lesControllerDevice, metaObjectStub.SubObjectGuids, softPlcParameterDevices);
            }
        }

        /// <summary>
        /// The first application below the device (the plc logic holds it); Guid.Empty when none.
        /// </summary>
        private static Guid FindApplication(int projectHandle, Guid[] subObjectGuids)
        {
            foreach (Guid subObjectGuid in subObjectGuids)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subObjectGuid);
                if (metaObjectStub == null)
                    continue;
                if (typeof(IOnlineApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    return subObjectGuid;
                Guid found = FindApplication(projectHandle, metaObjectStub.SubObjectGuids);
                if (found != Guid.Empty)
                    return found;
            }
            return Guid.Empty;
        }

        private void AddCompilerError(IMessageCategory msgCategory, string message)
        {
            creationError = true;
            if (msgCategory != null)
            {
                APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(message, Severity.Error, Guid.Empty));
            }
        }
    }
}
