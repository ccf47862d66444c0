/*
 * Sends a curve file from disk to the device as a series of parameter writes. The whole file is
 * read as ASCII into memory and must hold exactly DataSize + 2 lines. Its first line must equal
 * the count read from the device at CodeId(506, 1). After 0 is written to CodeId(505, 2), each of
 * the DataSize middle lines is parsed and written in order to CodeId(504, 2), with progress
 * reported per line, and the last line is written to CodeId(509, 0). Abort sets a flag that the
 * write loop checks before each data line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.Strategies;
using Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.StrategyLibrary;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter.Downloads
{
    [StrategyComponent]
    public class CurveLC7FileDownloadDefault : ICurveLC7FileDownload, IDeviceStrategy
    {
        #region Fields

        /// <summary>
        /// Set by Abort, checked once per data line, and reset at the start of every download.
        /// </summary>
        bool aborted;
        /// <summary>
        /// Count of data lines between the first and the last line, so a file that passes the check
        /// has 1243 lines.
        /// </summary>
        const uint DataSize = 1241;

        #endregion


        #region Properties

        #region IParameterPart

        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        #endregion


        #region IStrategyBase

        public IDevice Device { get; set; }

        #endregion


        #region ICurveLC7FileDownload

        public bool HasCurveLC7FileDownload
        {
            get { return true; }
        }

        #endregion
        
        #endregion


        #region Methoden

        #region ICurveLC7FileDownload

        /// <summary>
        /// Returns false at the first failing step: an unreadable file, a wrong line count, a count
        /// mismatch, a failed read or write, a non-numeric data line, or an abort. Writes already
        /// sent to the device are left as they are.
        /// </summary>
        public bool DownloadCurveLC7File(string curveLC7File, ICurveLC7FileTransferNotification notification)
        {
            aborted = false;
            bool result = false;
            var lines = new List<string>();
            try
            {
                var srFile = new StreamReader(curveLC7File, Encoding.ASCII);
                while (true)
                {
                    string line = srFile.ReadLine();
                    if (line == null)
                        break;
                    lines.Add(line);
                }
                srFile.Close();
            }
            catch (Exception)
            {
                return false;
            }

            // Example: a file of 1242 or 1244 lines is rejected before any device access.
            if (lines.Count != DataSize + 2)
                return false;

            IResult<ParameterId, uint> curveLineCount = ParameterCommunication.ReadUInt(Device, new CodeId(506, 1));
            if (curveLineCount.HasError)
                return false;
            string data = lines[0];
            uint curveLineCountFile;
            // An empty first line, one that is not an unsigned integer, or a different value all
            // leave result false.
            if (!string.IsNullOrEmpty(data) && uint.TryParse(data, out curveLineCountFile) && curveLineCount.ResultObject == curveLineCountFile)
                result = true;

            if (!result)
                return false;

            if (ParameterCommunication.WriteUInt(Device, new CodeId(505, 2), 0).HasError)
                return false;

            // Indices 1 through DataSize skip the first line at index 0 and stop before the last
            // line at index DataSize + 1.
            for (int i = 1; i <= DataSize; i++)
            {
                if (aborted)
                    return false;
                uint curveData;
                if (uint.TryParse(lines[i], out curveData))
                {
                    if (ParameterCommunication.WriteUInt(Device, new CodeId(504, 2), curveData).HasError)
                        return false;
                }
                else
                    return false;

                // Progress runs from 1 up to 1241 of 1241 after the last data line, with an empty
                // message.
                notification.NotifyProgress(i, (int)DataSize, "");
            }
            
            uint curveCrc;
            // If the last line does not parse, nothing is written to CodeId(509, 0) and the method
            // still returns true.
            if (uint.TryParse(lines[lines.Count - 1], out curveCrc))
            {
                if (ParameterCommunication.WriteUInt(Device, new CodeId(509, 0), curveCrc).HasError)
                    return false;
            }

            return true;
        }

        public void Abort()
        {
            // The flag is cleared when the next download starts.
            aborted = true;
        }

        #endregion

        #endregion
    }
}
