using System.Collections.Generic;
namespace Lanrovel.Gui.CompareParameterSet
{
    /// <summary>
    /// In order to print comparemode properly to the paper, these properties must be set before starting printing.
    /// </summary>
    internal class PrintDialogProperties
    {
        /// <summary>
        /// The constructor is private because all members are static. The values are shared
        /// process-wide and persist between print runs until they are overwritten.
        /// </summary>
        private PrintDialogProperties()
        { 
        }

        /// <summary>
        /// The report title.
        /// </summary>
        public static string ReportTitle { get; set; }

        /// <summary>
        /// The report also contains printed values from here...
        /// </summary>
        public static List<DeviceData> DeviceData { get; set; }

        /// <summary>
        /// Line 1 text from printdialog is also included to report header
        /// </summary>
        public static string Line1Text { get; set; }
        /// <summary>
        ///  Line 2 text from printdialog is also included to report header
        /// </summary>
        public static string Line2Text { get; set; }
        /// <summary>
        ///  Line 3 text from printdialog is also included to report header
        /// </summary>
        public static string Line3Text { get; set; }
    }
}
