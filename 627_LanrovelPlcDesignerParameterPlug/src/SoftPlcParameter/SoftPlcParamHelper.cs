/*
 * Manages the soft PLC parameter devices that a LES controller keeps for soft motion device nodes
 * of the primary project. ExistSoftPlcParameterDevice and RestoreAllSoftPlcParamDevice follow the
 * same chain: the device object, then its host stub, then the host's LES controller. The restore
 * pass uses this chain to create missing parameter devices from the base index stored on a node's
 * connector. AddNewSoftPlcParameterDevice and GetNextBaseIndex choose base indices that stay
 * inside the configured ranges and avoid indices already in use. CheckCinhDependency opens a LES
 * connection to the controller, reads one cinh bit per affected parameter device and reports which
 * parameters have it set.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;
using IParameter = PELTELOR.ElreVia.DeviceObject.IParameter;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
    internal partial class SoftPlcParamHelper
    {
        internal const string CustomItemLesParameterValueSection = "LesParameterValues";

        /// <summary>
        /// Host parameter id that GetBaseIndexRuntimeParameter looks up on each connector to find
        /// the stored base index.
        /// </summary>
        private const long PARAMID_BASEINDEX = 3;

        #region Exist SoftPlc ParameterDevice

        /// <summary>
        /// Result of ExistSoftPlcParameterDevice. NoSoftMotionNode covers every failure along the
        /// lookup chain. NotExist means the host controller was reached but holds no parameter
        /// device for the object.
        /// </summary>
        public enum SoftPlcParaDeviceExistStatus
        {
            NoSoftMotionNode,
            Exist,
            NotExist
        }

        /// <summary>
        /// Checks the device object, the soft PLC parameter node test, the host stub and the host
        /// LES controller, in that order. Any missing link returns NoSoftMotionNode, so Exist or
        /// NotExist is reported only after the controller itself has been queried.
        /// </summary>
        public static SoftPlcParaDeviceExistStatus ExistSoftPlcParameterDevice(int projectHandle, Guid objectGuid)
        {
            IDeviceObject devObjLanrovelMotionMcn;

            IMetaObject devObjLanrovelMotionMeta = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            if ((devObjLanrovelMotionMcn = devObjLanrovelMotionMeta.Object as IDeviceObject) == null)
                return SoftPlcParaDeviceExistStatus.NoSoftMotionNode;

            if (!DevDescCustomItemsSoftPlcParameterDevice.IsSoftPlcParameterDeviceNode(devObjLanrovelMotionMcn))
                return SoftPlcParaDeviceExistStatus.NoSoftMotionNode;

            IMetaObjectStub host = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(projectHandle, objectGuid);
            if (host == null)
                return SoftPlcParaDeviceExistStatus.NoSoftMotionNode;

            ILesControllerDevice devController;
            if ((devController = APEnvironment.LanrovelLesAdapter.GetLesDevice(host.ObjectGuid) as ILesControllerDevice) == null)
                return SoftPlcParaDeviceExistStatus.NoSoftMotionNode;

            ISoftPlcParameterDevice paraDevice = devController.GetSoftPlcParameterDevice(objectGuid);

            if (paraDevice == null)
                return SoftPlcParaDeviceExistStatus.NotExist;

            return SoftPlcParaDeviceExistStatus.Exist;
        }

        #endregion // Exist SoftPlc ParameterDevice

        #region Load device description and normalize

        /// <summary>
        /// Scans every device stub of the primary project. For each soft PLC parameter node whose
        /// host controller has no parameter device for it yet, it creates one from the base index
        /// stored on the node's connector. Nodes that are already known, have no host controller,
        /// or have no usable stored index are skipped, so a second run adds nothing for them.
        /// </summary>
        public static void RestoreAllSoftPlcParamDevice()
        {
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            foreach (IMetaObjectStub metaObj in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(projHandle, typeof(IDeviceObject)))
            {
                IDeviceObject devObjLanrovelMotionMcn = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, metaObj.ObjectGuid).Object as IDeviceObject;
                if (devObjLanrovelMotionMcn == null)
                    continue;

                if (!DevDescCustomItemsSoftPlcParameterDevice.IsSoftPlcParameterDeviceNode(devObjLanrovelMotionMcn))
                    continue;

                IMetaObjectStub host = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(projHandle, metaObj.ObjectGuid);
                if (host == null)
                    continue;

                ILesControllerDevice devController;
                if ((devController = APEnvironment.LanrovelLesAdapter.GetLesDevice(host.ObjectGuid) as ILesControllerDevice) == null)
                    continue;

                ISoftPlcParameterDevice paraDevice = devController.GetSoftPlcParameterDeviceWithoutRestore(metaObj.ObjectGuid);
                // Existing parameter devices are left untouched; only missing ones are built
                // below.
                if (paraDevice != null)
                    continue;

                //--- unknown SoftPlcParamDevice - > create from BaseIndexRuntime-Value
                IParameter parameterBase = GetBaseIndexRuntimeParameter(devObjLanrovelMotionMcn);
                if (parameterBase == null ||
                    parameterBase.Value == null)
                    continue;

                // The stored value is text. A non-numeric value or a value below 1 counts as no
                // index: "0" or "abc" skips the node, while "1200" gives BaseIndex 1200.
                int iBaseIndex;
                if (!int.TryParse(parameterBase.Value, out iBaseIndex) ||
                    iBaseIndex < 1)
                    continue;

                paraDevice = new SoftPlcParameterDevice(devController, metaObj.ObjectGuid)
                {
                    BaseIndex = iBaseIndex,
                };

                // The new device is registered with the controller before its device description
                // custom items are read.
                devController.AddSoftPlcParameterDevice(paraDevice);
                ((SoftPlcParameterDevice)paraDevice).ReadDeviceDescCustomsItems();
            }
        }

        #endregion // Load device description and normalize

        #region GetBaseIndexRuntimeParameter

        /// <summary>
        /// Returns the host parameter with id PARAMID_BASEINDEX from the first connector that has
        /// one, searching in enumeration order. Returns null if no connector has it or the device
        /// has no connectors.
        /// </summary>
        public static IParameter GetBaseIndexRuntimeParameter(IDeviceObject devObjLanrovelMotion)
        {
            foreach (IConnector conn in devObjLanrovelMotion.Connectors)
            {
                IParameter parameterBase = conn.HostParameterSet.GetParameter(PARAMID_BASEINDEX);
                if (parameterBase != null)
                    return parameterBase;
            }
            return null;
        }

        #endregion // GetBaseIndexRuntimeParameter

        #region DeleteSoftPlcParameterDeviceNode

        /// <summary>
        /// Removes the parameter device from the first LES controller that reports holding it, then
        /// stops. Returns true even when no controller holds the guid. Returns false only after an
        /// exception, whose message is shown through the message service.
        /// </summary>
        public static bool DeleteSoftPlcParameterDeviceNode(Guid objectGuid)
        {
            try
            {
                foreach (ILesControllerDevice lesController in APEnvironment.LanrovelLesAdapter.GetAllLesControllerDevices())
                {
                    if (lesController.HasSoftPlcParameterDevice(objectGuid))
                    {
                        lesController.DeleteSoftPlcParameterDevice(objectGuid);
                        break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(String.Format("An error occurs in methode SoftPlcParamHelper.DeleteSoftPlcParameterDeviceNode\n\nError Message:\n{0}", ex.Message));
            }

            return false;
        }

        #endregion // DeleteSoftPlcParameterDeviceNode

        #region CreateParameterListFor

        public static bool CopySoftPlcParameterFromDeviceToPlc(Guid guidSource, IDeviceObject devObjTarget)
        {
            List<IConnector> nodes = new List<IConnector>();
            foreach (IConnector5 conn5 in devObjTarget.Connectors)
            {
                FindSoftMotionNode(conn5.CreateModuleIterator(), nodes);
            }
            return true;
        }

        #endregion // CreateParameterListFor

        #region AddNewSoftPlcParameterDevice

        /// <summary>
        /// Chooses a base index for a new parameter device and registers it with the controller.
        /// The stored runtime index is kept only if it parses, lies between the manager's motion
        /// start and last index, and no device of this controller already uses it. For example,
        /// with a range of 1000 to 1999, an unused stored "1500" is kept, while "2500" or a 1500
        /// already taken falls through. In that case DefaultBaseIndex is used unless it is -1, and
        /// then GetNewBaseIndex picks an index by device type.
        /// </summary>
        private static void AddNewSoftPlcParameterDevice(ILesControllerDevice lesController, SoftPlcParameterDevice softPlcParamDev)
        {
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // The direct cast throws InvalidCastException if the object is not a device object.
            IDeviceObject devObjLanrovelMotion = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(projHandle, softPlcParamDev.DeviceObjectGuid).Object;
            IParameter parameter = GetBaseIndexRuntimeParameter(devObjLanrovelMotion);

            // Stays true unless the stored index passes every check below. A failed TryParse
            // leaves iBaseIndex at 0, but that value is never used because the flag stays set.
            bool bIsNewIndex = true;
            int iBaseIndex = -1;

            if (parameter != null &&
                parameter.Value != null &&
                int.TryParse(parameter.Value, out iBaseIndex) &&
                iBaseIndex >= APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftplcParameterMotionStartIndex &&
                iBaseIndex <= APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftplcParameterMotionLastIndex)
            {
                bool bIndexAlreadyExist = false;
                foreach (ISoftPlcParameterDevice parameterDevice in lesController.SoftPlcParameterDevices)
                {
                    if (parameterDevice.BaseIndex == iBaseIndex)
                    {
                        bIndexAlreadyExist = true;
                        break;
                    }
                }
                if (!bIndexAlreadyExist)
                    bIsNewIndex = false;
            }

            if (bIsNewIndex)
            {
                if (softPlcParamDev.DefaultBaseIndex != -1)
                    softPlcParamDev.BaseIndex = softPlcParamDev.DefaultBaseIndex;
                else
                {
                    // Any device type other than AxisRef is allocated from the AxisGroup range.
                    if (softPlcParamDev.DeviceType == SoftPlcParameterDevice.DeviceTypeDef.AxisRef)
                        softPlcParamDev.BaseIndex = GetNewBaseIndex(lesController, SoftPlcParameterDevice.DeviceTypeDef.AxisRef);
                    else
                        softPlcParamDev.BaseIndex = GetNewBaseIndex(lesController, SoftPlcParameterDevice.DeviceTypeDef.AxisGroup);
                }
            }
            else
                softPlcParamDev.BaseIndex = iBaseIndex;

            // After the device is added, its description is marked dirty, and the LES parameters
            // of both the controller and the device are marked dirty as well.
            lesController.AddSoftPlcParameterDevice(softPlcParamDev);

            lesController.SetDirtySoftPlcParamDescription(softPlcParamDev.DeviceObjectGuid);

            lesController.SetDirtyLesParameter();
            softPlcParamDev.SetDirtyLesParameter();
        }

        /// <summary>
        /// Searches for a free base index of the given axis type. It steps in blocks of
        /// GetMaxIndexOffset, starting from the controller's remembered next index and wrapping to
        /// the range start. Example with start 100, last 199, offset 10 and a stored next index of
        /// 170: it probes 180 and 190; then 200 exceeds 199, so it jumps to 100, then 110, and so
        /// on, for at most 100 / 10 = 10 probes. The first index that is not a key of
        /// usedBaseIndices is saved back as the controller's next index and returned. -1 means
        /// every probe was taken.
        /// </summary>
        private static int GetNextBaseIndex(ILesControllerDevice lesController, Dictionary<int, int> usedBaseIndices, SoftPlcParameterDevice.DeviceTypeDef axisType)
        {
            int iLastIndex;
            int iNextBaseIndex;
            int iStartIndex;

            ISoftPlcParamDeviceManager managerParameter = APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager;

            // get valid boundaries and next index from lesController
            if (axisType == SoftPlcParameterDevice.DeviceTypeDef.AxisRef)
            {
                iStartIndex = managerParameter.SoftplcParameterAxisRefStartIndex;
                iLastIndex = managerParameter.SoftplcParameterAxisRefLastIndex;
                iNextBaseIndex = lesController.NextIndexSoftPlcParameterAxisRef;
            }

            else
            {
                iStartIndex = managerParameter.SoftplcParameterAxisGroupStartIndex;
                iLastIndex = managerParameter.SoftplcParameterAxisGroupLastIndex;
                iNextBaseIndex = lesController.NextIndexSoftPlcParameterAxisGroup;
            }

            // calculate loop count
            int iMaxOffset = SoftPlcParameterDevice.GetMaxIndexOffset(axisType); // == reserved indices for each device
            // The range is inclusive at both ends. Integer division drops a partial block at the
            // end, and an offset of zero would throw DivideByZeroException.
            int iBoundaryRange = iLastIndex - iStartIndex + 1;
            int iLoopCount = iBoundaryRange / iMaxOffset;

            // search loop for new BaseIndex until it's free or loopCount == 0
            for (int iLoop = 0; iLoop < iLoopCount; iLoop++)
            {
                // new Index + handle wraparound
                iNextBaseIndex += iMaxOffset;
                // Wraps to exactly iStartIndex rather than start plus the overshoot, so probes
                // after a wrap follow the block grid from the range start.
                if (iNextBaseIndex > iLastIndex)
                    iNextBaseIndex = iStartIndex;

                // is this index free to use?
                if (!usedBaseIndices.ContainsKey(iNextBaseIndex))
                {
                    // overwrite value in LesController with new BaseIndex
                    if (axisType == SoftPlcParameterDevice.DeviceTypeDef.AxisRef)
                        lesController.NextIndexSoftPlcParameterAxisRef = iNextBaseIndex;

                    else
                        lesController.NextIndexSoftPlcParameterAxisGroup = iNextBaseIndex;

                    return iNextBaseIndex;
                }
            }
            // no free index in range found
            return -1;
        }

        #endregion // AddNewSoftPlcParameterDevice

        #region FindSoftMotionNode

        /// <summary>
        /// Depth-first walk of the module tree below the iterator's current node. It adds the
        /// connector of every soft PLC parameter device node to connectors. A matching node is
        /// added and its children are not visited. The returned bool is true only when the current
        /// node itself matched; callers ignore it. Exceptions from the iterator are swallowed and
        /// return false.
        /// </summary>
        private static bool FindSoftMotionNode(IIoModuleIterator iterator, List<IConnector> connectors)
        {
            IIoModule moduleRef = iterator.Current;
            IConnector conn5 = null;

            if (moduleRef.IsConnector)
            {
                // The editor helper is disposed as soon as the connector has been fetched.
                using (IIoModuleEditorHelper moduleEditor = moduleRef.CreateEditorHelper())
                {
                    conn5 = moduleEditor.GetConnector(false);
                }
            }
            if (conn5 != null && DevDescCustomItemsSoftPlcParameterDevice.IsSoftPlcParameterDeviceNode(conn5.GetDeviceObject()))
            {
                connectors.Add(conn5);
                return true;
            }

            try
            {
                if (iterator.MoveToFirstChild())
                {
                    FindSoftMotionNode(iterator, connectors);
                    try
                    {
                        while (iterator.MoveToNextSibling())
                        {
                            FindSoftMotionNode(iterator, connectors);
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    // Moves the iterator back to the node this call started on, so the caller's
                    // sibling loop continues from the right place.
                    iterator.MoveToParent();
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        #endregion // FindSoftMotionNode

        #region CheckCinhDependency

        /// <summary>
        /// Decides which of the given parameters depend on a cinh bit that is currently set on the
        /// controller. Returns an empty result when the list is null or empty, or when the
        /// controller object cannot be read. Sets CommunicationError when the connection, a cinh
        /// parameter lookup, a read or the value type fails. It stops at the first such failure and
        /// keeps the entries found so far.
        /// </summary>
        public static OnlineChangeCheckCinhDependencyResult CheckCinhDependency(object client, ILesControllerDevice lesControllerDevice, IDevDescCustomItemsCinhMotionAxis cinhMotionAxis, List<Lanrovel.Engineering.Parameter.Contracts.Model.IParameter> parameterWithCinhDependend)
        {
            OnlineChangeCheckCinhDependencyResult result = new OnlineChangeCheckCinhDependencyResult();

            if (parameterWithCinhDependend == null || parameterWithCinhDependend.Count == 0)
                return result;

            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, lesControllerDevice.DeviceObjectGuid);

            if (metaObject == null || metaObject.Object == null)
                return result;

            IConnector connector = null;
            // Only the first connector of the controller device is used for the connection; if
            // there are no connectors, it stays null.
            foreach (IConnector conn5 in ((IDeviceObject)metaObject.Object).Connectors)
            {
                connector = conn5;
                break;
            }

            IConnection connection = APEnvironment.LanrovelLesAdapter.LesCommunication.AddConnection(client, connector, lesControllerDevice.GetDeviceFromLes());
            if (connection == null)
            {
                result.CommunicationError = true;
                result.DeviceObjectGuidCommunicationError = lesControllerDevice.DeviceObjectGuid;
                return result;
            }

            try
            {
                // Caches the bit per cinh index, so parameters that share a parameter device cause
                // only one online read.
                Dictionary<int, bool> dicIndexValuesOfCinhAxis = new Dictionary<int, bool>();
                // search for parameters that are cinh dependend
                foreach (Lanrovel.Engineering.Parameter.Contracts.Model.IParameter param in parameterWithCinhDependend)
                {
                    IIndexParameter indexParameter = param as IIndexParameter;
                    if (indexParameter == null)
                        continue;

                    // Parameters whose index belongs to no parameter device of this controller are
                    // ignored.
                    ISoftPlcParameterDevice softPlcParameterDevice = lesControllerDevice.GetSoftPlcParameterDeviceFromIndex(indexParameter.Index);
                    if (softPlcParameterDevice == null)
                        continue;

                    // get index-value of cinh axis from device & axis
                    int cinhIndex = softPlcParameterDevice.BaseIndex + cinhMotionAxis.Index;

                    // The cinh index is the device's BaseIndex plus the axis offset. For example,
                    // BaseIndex 1200 and cinhMotionAxis.Index 5 give 1205, which is read at
                    // cinhMotionAxis.SubIndex. A cache hit fills cinhValueForIndex and skips the
                    // read.
                    bool cinhValueForIndex = false;
                    if (!dicIndexValuesOfCinhAxis.TryGetValue(cinhIndex, out cinhValueForIndex))
                    {
                        IIndexParameter cinhIndexParameter = APEnvironment.EngineeringSystemProvider.IndexParameterManager.GetIndexParameter(lesControllerDevice.GetDeviceFromLes(), cinhIndex, cinhMotionAxis.SubIndex);
                        if (cinhIndexParameter == null)
                        {
                            result.CommunicationError = true;
                            break;
                        }
                        IItemDefinition itemDef = APEnvironment.LanrovelLesAdapter.LesCommunication.CreateItemDefinitionFromIndex(connection, cinhIndexParameter.Index, cinhIndexParameter.SubIndex, cinhIndexParameter.ItemDataType);
                        IResult<IItemDefinition, object> resultReadItem = APEnvironment.LanrovelLesAdapter.LesCommunication.ReadItem(connection, itemDef);
                        if (resultReadItem.HasError || resultReadItem.ResultObject == null)
                        {
                            result.CommunicationError = true;
                            result.DeviceObjectGuidCommunicationError = lesControllerDevice.DeviceObjectGuid;
                            break;
                        }

                        // parse the resultReadItem
                        switch (Type.GetTypeCode(resultReadItem.ResultObject.GetType()))
                        {
                            // Each integer type is masked with 1 shifted left by
                            // cinhMotionAxis.Bit. For example, a value of 12 with Bit 2 gives 12 &
                            // 4 = 4, so the bit counts as set.
                            case TypeCode.SByte:
                                cinhValueForIndex = (Convert.ToSByte(resultReadItem.ResultObject) & (1 << cinhMotionAxis.Bit)) != 0;
                                break;
                            case TypeCode.Int16:
                                cinhValueForIndex = (Convert.ToInt16(resultReadItem.ResultObject) & (1 << cinhMotionAxis.Bit)) != 0;
                                break;
                            case TypeCode.Int32:
                                cinhValueForIndex = (Convert.ToInt32(resultReadItem.ResultObject) & (1 << cinhMotionAxis.Bit)) != 0;
                                break;
                            case TypeCode.Int64:
                                // The 64-bit cases use a 64-bit shift operand, because C# takes an
                                // int shift count modulo 32 and would test the wrong bit above 31.
                                cinhValueForIndex = (Convert.ToInt64(resultReadItem.ResultObject) & (1L << cinhMotionAxis.Bit)) != 0L;
                                break;

                            case TypeCode.Byte:
                                cinhValueForIndex = (Convert.ToByte(resultReadItem.ResultObject) & (1 << cinhMotionAxis.Bit)) != 0;
                                break;
                            case TypeCode.UInt16:
                                cinhValueForIndex = (Convert.ToUInt16(resultReadItem.ResultObject) & (1 << cinhMotionAxis.Bit)) != 0;
                                break;
                            case TypeCode.UInt32:
                                cinhValueForIndex = (Convert.ToUInt32(resultReadItem.ResultObject) & (1U << cinhMotionAxis.Bit)) != 0U;
                                break;
                            case TypeCode.UInt64:
                                cinhValueForIndex = (Convert.ToUInt64(resultReadItem.ResultObject) & (1UL << cinhMotionAxis.Bit)) != 0UL;
                                break;

                            // A value that is not an integer cannot carry the bit and counts as a
                            // communication error.
                            default:
                                result.CommunicationError = true;
                                break;
                        }
                        // The break inside the switch only leaves the switch; this second break is
                        // what ends the parameter loop.
                        if (result.CommunicationError)
                        {
                            break;
                        }
                        dicIndexValuesOfCinhAxis.Add(cinhIndex, cinhValueForIndex);
                    }

                    // A set bit marks the parameter as cinh dependent. It is recorded together
                    // with its parameter device's object guid.
                    if (cinhValueForIndex)
                    {
                        result.CinhParameterList.Add(new OnlineChangeCheckCinhDependencyResult.CinhParameter(indexParameter, softPlcParameterDevice.DeviceObjectGuid));
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(String.Format("An error occurs in methode SoftPlcParamHelper.CheckCinhDependency\n\nError Message:\n{0}", ex.Message));
                result.CommunicationError = true;
            }
            finally
            {
                // Runs after the connection was opened on every path, including the early breaks
                // and exceptions, so the connection is released each time.
                APEnvironment.LanrovelLesAdapter.LesCommunication.RemoveConnection(connection, client);
            }

            return result;
        }

        #endregion // CheckCinhDependency
    }
}
