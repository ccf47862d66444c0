/*
 * Reads raw bytes and start addresses of memory areas from a logged-in online application.
 * ReadArea fetches a block through RawDataLoader and, when a load fails, retries with a smaller
 * request size that stays lowered for later calls on the same instance. ReadAreaAddress first asks
 * the device through the get-area-offset service. That request is made only when the runtime
 * version from the device's target settings is at least 3.5.5.0. Otherwise the address is derived
 * from data-segment variables in the compile context plus a pointer read from the target.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
    internal class AreaDataLoader
    {
        private const long SERVICE_GROUP_APPLICATION = 2;
        private const ushort SERVICE_GET_AREA_OFFSET = 56;
        private const ushort TAG_APPLICATION_SESSION = 17;
        private const ushort TAG_AREA = 19;
        private const ushort TAG_AREA_OFFSET = 20;
        private const ushort TAG_ERROR = 65407;
        private const int AREA_ADDRESS_SERVICE_BUILD_VERSION = 5;

        private readonly IOnlineApplication _onlApp;
        private readonly int _pointerSize;
        /// <summary>
        /// Current request size in bytes. It starts at 90% of the device buffer, drops by
        /// _comBufSizeReduction after each failed load, and is set to 0 when the connection is
        /// lost.
        /// </summary>
        private int _comBufferSize;
        private readonly int _comBufSizeReduction;
        private readonly int _areaIndex;

        /// <summary>
        /// Requires a logged-in application and a communication buffer of at least 10 bytes;
        /// anything less throws InvalidOperationException.
        /// </summary>
        internal AreaDataLoader(IOnlineApplication onlineApp, int pointerSize, int areaIndex)
        {
            _onlApp = onlineApp;
            if (!_onlApp.IsLoggedIn)
            {
                throw new InvalidOperationException(Strings.ApplicationNotLoggedIn);
            }
            _pointerSize = pointerSize;
            _areaIndex = areaIndex;
            _comBufferSize = (_onlApp.OnlineDevice as IOnlineDevice9).CommunicationBufferSize;
            if (_comBufferSize < 1)
            {
                throw new InvalidOperationException(Strings.CommBufferSizeInvalid);
            }
            // A tenth of the buffer is held back and also used as the shrink step. Example: 1000
            // gives a step of 100 and a start size of 900. A buffer of 9 gives a step of 0, which
            // the check below rejects.
            _comBufSizeReduction = _comBufferSize / 10;
            _comBufferSize -= _comBufSizeReduction;
            if (_comBufSizeReduction < 1)
            {
                throw new InvalidOperationException(Strings.CommBufferSizeInvalid);
            }
        }

        /// <summary>
        /// Reads min(remainingSize, request size) bytes from this instance's area at offset and
        /// reports that count through size. Example: starting at 900, two failed loads make the
        /// third attempt ask for 700 bytes. An access violation, a lost connection or a request
        /// size worn down to 0 return an empty array with size 0.
        /// </summary>
        internal byte[] ReadArea(int offset, int remainingSize, out int size)
        {
            // load area data from target
            size = 0;
            var buffer = new byte[0];

            // Only load failures other than an access-rights violation shrink the size and retry.
            // The loop ends on success, access violation, lost connection, or a size of 0 or
            // below.
            while (_comBufferSize > 0)
            {
                try
                {
                    size = Math.Min(remainingSize, _comBufferSize);
                    buffer = RawDataLoader.LoadFromOnlineApplication(_onlApp, (ushort)_areaIndex, offset, size);
                }
                catch (LoadingRawDataException ex)
                {
                    if (ex.VarState == VarRefState.AccessRightViolation)
                    {
                        break;
                    }
                    _comBufferSize -= _comBufSizeReduction;
                    continue;
                }
                catch (ConnectionLostException)
                {
                    // A size of 0 ends the loop and makes every later ReadArea on this instance
                    // return empty at once.
                    _comBufferSize = 0;
                }
                break;
            }

            // After this check, a non-zero size is only reported together with a non-empty buffer.
            if (_comBufferSize < 1 || buffer.Length == 0)
            {
                size = 0;
            }

            return buffer;
        }

        /// <summary>
        /// Uses the service result when it succeeds and falls back to TryCalculateAreaAddress
        /// otherwise. If both fail, the result is 0, because the fallback clears its out value
        /// first.
        /// </summary>
        internal ulong ReadAreaAddress(int area)
        {
            ulong areaStartAddress;
            if (!ReadAreaAddressFromService(area, out areaStartAddress))
            {
                TryCalculateAreaAddress(area, out areaStartAddress);
            }

            return areaStartAddress;
        }

        /// <summary>
        /// Returns false without contacting the device on older runtimes, on an error tag in the
        /// reply or on any exception. A reply without an offset tag still counts as success and
        /// leaves the address at 0.
        /// </summary>
        private bool ReadAreaAddressFromService(int area, out ulong areaStartAddress)
        {
            bool serviceSucceeded = true;
            areaStartAddress = 0;

            if (GetRuntimeVersion(_onlApp.ApplicationGuid) < new Version(3, 5, AREA_ADDRESS_SERVICE_BUILD_VERSION, 0))
            {
                return false;
            }

            try
            {
                IOnlineDevice iOnlineDevice = _onlApp.OnlineDevice;
                var onlineServiceWriter = iOnlineDevice.CreateService(SERVICE_GROUP_APPLICATION, SERVICE_GET_AREA_OFFSET);
                onlineServiceWriter.AddDataTag(TAG_APPLICATION_SESSION, ContentAlignment.Align40).Write(_onlApp.ApplicationSessionId);
                onlineServiceWriter.AddDataTag(TAG_AREA, ContentAlignment.Align40).Write(area);

                var serviceTagReaders = iOnlineDevice.ExecuteService(onlineServiceWriter);
                foreach (var tagReader in serviceTagReaders)
                {
                    switch (tagReader.TagId)
                    {
                        case TAG_AREA_OFFSET:
                            // The width follows the pointer size given to the constructor: 4 reads
                            // a uint, any other size reads a ulong.
                            if (_pointerSize == 4)
                            {
                                areaStartAddress = tagReader.ReadUInt();
                            }
                            else
                            {
                                areaStartAddress = tagReader.ReadULong();
                            }
                            break;

                        case TAG_ERROR:
                            serviceSucceeded = false;
                            break;
                    }
                }
            }
            catch
            {
                serviceSucceeded = false;
            }
            return serviceSucceeded;
        }

        /// <summary>
        /// Reads the runtime value of the pointer to the data-segment array and subtracts that
        /// array's compiled offset in the area. Example: a pointer value of 0x20001000 with an
        /// array offset of 0x100 gives 0x20000F00. Returns false if the compile context, a
        /// signature or a variable is missing, or if the array lies in another area.
        /// </summary>
        private bool TryCalculateAreaAddress(int area, out ulong areaStartAddress)
        {
            areaStartAddress = 0;

            var compileContext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_onlApp.ApplicationGuid) as ICompileContext10;
            if (compileContext == null)
            {
                return false;
            }
            var builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder5;
            var pointerType = builder.CreateSimpleType(TypeClass.Pointer);

            var dataSegmentSig = compileContext.GetSignature("__DataSegmentInfoVariables");
            if (dataSegmentSig == null)
            {
                return false;
            }
            IScope dataSegmentScope = compileContext.CreateIScope(dataSegmentSig.Id);
            IVariable[] variables = dataSegmentScope.FindVariable("arrdataSegments");
            if (variables.Length < 1)
            {
                return false;
            }
            IDataLocation location = variables[0].DataLocation;
            if (location.Area != area)
            {
                return false;
            }
            int arrdataSegmentOffset = location.Offset;
            variables = dataSegmentScope.FindVariable("dataSegments");
            if (variables.Length < 1)
            {
                return false;
            }
            int totalOffset = variables[0].DataLocation.Offset;

            var dataSegmentsSig = compileContext.GetSignature("__DataSegments");
            if (dataSegmentsSig == null)
            {
                return false;
            }
            IScope dataSegmentsScope = compileContext.CreateIScope(dataSegmentsSig.Id);
            variables = dataSegmentsScope.FindVariable("pDataSegments");
            if (variables.Length < 1)
            {
                return false;
            }
            // The pointer lies at the offset of dataSegments plus the offset of its pDataSegments
            // member, and it is read from the requested area.
            totalOffset += variables[0].DataLocation.Offset;
            byte[] buffer = RawDataLoader.LoadFromOnlineApplication(_onlApp, (ushort)area, totalOffset, compileContext.PointerSize);

            // The pointer bytes are decoded big-endian when Codegenerator.PritatroByteOrder is
            // true, little-endian otherwise.
            ulong startAddress = (ulong)APEnvironment.LanguageModelMgr.ConvertRaw(buffer, pointerType, _onlApp.ApplicationGuid, compileContext.Codegenerator.PritatroByteOrder ? ByteOrder.BigEndian : ByteOrder.LittleEndian);
            areaStartAddress = startAddress - (ulong)arrdataSegmentOffset;
            return true;
        }

        /// <summary>
        /// Walks up the parent chain and returns the first ancestor whose object type implements
        /// IDeviceObject. The starting object itself is never tested, and Guid.Empty comes back
        /// when the root is reached.
        /// </summary>
        internal static Guid GetDeviceObjectGuid(int nProjectHandle, Guid applicationGuid)
        {
            IMetaObjectStub metaObjApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid);
            System.Diagnostics.Debug.Assert(metaObjApp != null);
            while (metaObjApp.ParentObjectGuid != Guid.Empty)
            {
                metaObjApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjApp.ParentObjectGuid);
                System.Diagnostics.Debug.Assert(metaObjApp != null);
                // object is a device object
                if (typeof(IDeviceObject).IsAssignableFrom(metaObjApp.ObjectType))
                {
                    return metaObjApp.ObjectGuid;
                }
            }

            // application is not a child object of a device
            return Guid.Empty;
        }

        internal static Version GetRuntimeVersion(Guid appGuid)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return new Version(0, 0, 0, 0);
            }
            Guid deviceGuid = GetDeviceObjectGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceGuid);
            if (metaObj == null)
            {
                return new Version(0, 0, 0, 0);
            }
            IDeviceObject deviceObject = metaObj.Object as IDeviceObject;
            if (deviceObject == null)
            {
                return new Version(0, 0, 0, 0);
            }
            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);

            string rtVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings);
            try
            {
                return new Version(rtVersion);
            }
            catch
            {
            }

            return new Version(0, 0, 0, 0);
        }
    }
}
