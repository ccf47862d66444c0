/*
 * Base for downloaders that collect the trend storage transfers of one application; subclasses
 * supply CollectDownloads. The constructor reads the device's page size once, and that value
 * decides which file version NewestTrendStorageFileVersion reports. The Uses... helpers scan the
 * variables of a trace packet for one feature each: a description text ID, an attached Y axis, a
 * non-default line style or width, or a curve type other than Directly. Each helper returns false
 * for a null packet or a null variable list.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Data.SQLite;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
    internal abstract class TrendStorageDownloaderBase
    {
        protected readonly string _stRootDirectory;
        protected readonly bool _bSupportsSynchronizedFileTransfer;
        /// <summary>
        /// Null when Utilities.GetPageSize gives no value for the device.
        /// </summary>
        protected readonly int? _iPageSize;

        internal abstract IEnumerable<ITrendStorageDownload> CollectDownloads(TrendRecordingManagerObject trendRecordingManager, int nProjectHandle, Guid gdAppl);

        protected TrendStorageDownloaderBase(string stRootDirectory, bool bSupportsSynchronizedFileTransfer, IDeviceObject5 device)
        {
            Debug.Assert(null != device, "device != null");

            _stRootDirectory = stRootDirectory;
            _bSupportsSynchronizedFileTransfer = bSupportsSynchronizedFileTransfer;
            _iPageSize = Utilities.GetPageSize(device);
        }

        /// <summary>
        /// Variables that do not implement ITraceMgrVariable4 are skipped.
        /// </summary>
        protected bool UsesVariablesWithDescription(ITraceMgrPacket packet)
        {
            bool bUsesDescription = false;

            if( null != packet )
            {
                ITraceMgrVariable[] arVariables = packet.Variables;
                if (null != arVariables)
                {
                    // The loop stops on the first variable whose flag becomes true, so later
                    // variables cannot reset it: for IDs "", "T1", "" the result is true.
                    for (int i = 0; i < arVariables.Length && !bUsesDescription; i++)
                    {
                        ITraceMgrVariable4 var = arVariables[i] as ITraceMgrVariable4;
                        if (null != var)
                        {
                            bUsesDescription = !string.IsNullOrEmpty(var.DescriptionTextID);
                        }
                    }
                }
            }
            
            return bUsesDescription;
        }

        protected bool UsesVariablesWithAttachedYAxis(ITraceMgrPacket packet)
        {
            bool bUsesAttachedYAxis = false;

            if (null != packet)
            {
                ITraceMgrVariable[] arVariables = packet.Variables;
                if (null != arVariables)
                {
                    for (int i = 0; i < arVariables.Length && !bUsesAttachedYAxis; i++)
                    {
                        ITraceMgrVariable4 var = arVariables[i] as ITraceMgrVariable4;
                        if (null != var)
                        {
                            // The flag is overwritten for each variable, but the loop condition
                            // stops the scan on the first non-empty value, so any single one is
                            // enough.
                            bUsesAttachedYAxis = !string.IsNullOrEmpty(var.AttachedYAxis);
                        }
                    }
                }
            }

            return bUsesAttachedYAxis;
        }

        protected bool UsesVariablesWithLineProperties(ITraceMgrPacket packet)
        {
            bool bUsesLineProperties = false;

            if (null != packet)
            {
                ITraceMgrVariable[] arVariables = packet.Variables;
                if (null != arVariables)
                {
                    for (int i = 0; i < arVariables.Length && !bUsesLineProperties; i++)
                    {
                        ITraceMgrVariable5 var = arVariables[i] as ITraceMgrVariable5;
                        if (null != var)
                        {
                            // A variable counts if its style is not Solid or its width is above 1;
                            // a Solid line with width 1 does not count.
                            bUsesLineProperties = EPenStyle.Solid != var.LineStyle || 1 < var.LineWidth;
                        }
                    }
                }
            }

            return bUsesLineProperties;
        }

        protected bool UsesVariablesWithAreaChartProperties(ITraceMgrPacket packet)
        {
            bool bUsesAreaChartProperties = false;

            if (null != packet)
            {
                ITraceMgrVariable[] arVariables = packet.Variables;
                if (null != arVariables)
                {
                    for (int i = 0; i < arVariables.Length; i++)
                    {
                        ITraceMgrVariable7 var = arVariables[i] as ITraceMgrVariable7;
                        // Variables that do not implement ITraceMgrVariable7 are ignored; the
                        // first non-Directly curve type ends the scan.
                        if (null != var && ECurveType.Directly != var.CurveType)
                        {
                            bUsesAreaChartProperties = true;
                            break;
                        }
                    }
                }
            }

            return bUsesAreaChartProperties;
        }

        /// <summary>
        /// The file name from the controller is reused unchanged as the local name in the temporary
        /// directory.
        /// </summary>
        protected static string GetLocalFileName(string stFilenameOnPlc)
        {
            return Path.Combine(Utilities.TemporaryPath, stFilenameOnPlc);
        }

        protected ETrendStorageVersionsIncompatibleChanges NewestTrendStorageFileVersion
        {
            get
            {
                ETrendStorageVersionsIncompatibleChanges version = ETrendStorageVersionsIncompatibleChanges.Version0_Initial;
                // Version1_PageSize when the device has a page size, otherwise Version0_Initial.
                if (null != _iPageSize && null != _iPageSize)
                {
                    version = ETrendStorageVersionsIncompatibleChanges.Version1_PageSize;
                }
                return version;
            }
        }
    }
}
