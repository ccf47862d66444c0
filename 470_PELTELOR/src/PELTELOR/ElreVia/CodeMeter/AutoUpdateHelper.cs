/*
 * Groups the fixed values for CodeMeter license auto-update: firm codes and activation IDs for a
 * hardware dongle and a soft container, a success string and a no-updates result code. It also
 * holds a mutable state object with the server, target container, updated licenses and outcome.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CodeMeter;
namespace PELTELOR.ElreVia.CodeMeter
{
    public static class AutoUpdateHelper
    {
        #region C O N S T

        public const uint FIRMCODE_DONGLE = 101597;
        public const uint FIRMCODE_SOFTCONTAINER = 5000304;
        public static readonly string RESULT_OK = "Ok";
        public static readonly string ACTID_DONGLE = "1000";
        public static readonly string ACTID_SOFT = "2001";
        public const int RESULT_NO_UPDATES_AVAILABLE = 403046432;

        #endregion
    }

    public class AutoUpdateState
    {
        public string ServerUrl { get; set; }
        public string Serial { get; set; }
        public uint Firmcode { get; set; }
        public string ActId { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so entries can be added at once.
        /// </summary>
        public IList<string> UpdatedLicenses { get; set; } = new List<string>();

        public Exception Exception { get; set; }
        public string ResultMessage { get; set; }
        public JsonGetAutoUpdateInformation UpdateInfo { get; set; }
    }
}
