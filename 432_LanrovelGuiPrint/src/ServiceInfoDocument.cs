/*
 * Collects per-device parameter values and logbook lines for a service-information report and
 * hands them to a ServiceInfoReportMaker, which it also installs as the base class's ReportMaker.
 * The title and three header-line properties pass straight through to that maker, so the document
 * and the maker share this header state. Callers Add each device first; the maker later walks
 * Devices and asks for each device's parameter values and logbook entries.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Print.Properties;
using Lanrovel.Model.Device;
using Lanrovel.Gui.CustomPrintDialog;

namespace Lanrovel.Gui.Print
{
    public class ServiceInfoDocument : ReportDocument
    {
        private readonly ServiceInfoReportMaker serviceInfoReportMaker;
        /// <summary>
        /// Keys of this dictionary define the device list; Add writes both dictionaries together,
        /// so the two hold the same devices.
        /// </summary>
        private readonly Dictionary<IDevice, IEnumerable<IParameterValue>> parameterValuesDictionary = 
            new Dictionary<IDevice, IEnumerable<IParameterValue>>();
        private readonly Dictionary<IDevice, IEnumerable<string>> logbookEntriesDictionary =
            new Dictionary<IDevice, IEnumerable<string>>();

        public ServiceInfoDocument()
        {
            serviceInfoReportMaker = new ServiceInfoReportMaker();
            ReportMaker = serviceInfoReportMaker;
        }

        public string Title
        {
            get { return serviceInfoReportMaker.Title; }
            set { serviceInfoReportMaker.Title = value; }
        }

        public string Line1Text
        {
            get { return serviceInfoReportMaker.Line1Text; }
            set { serviceInfoReportMaker.Line1Text = value; }
        }

        public string Line2Text
        {
            get { return serviceInfoReportMaker.Line2Text; }
            set { serviceInfoReportMaker.Line2Text = value; }
        }

        public string Line3Text
        {
            get { return serviceInfoReportMaker.Line3Text; }
            set { serviceInfoReportMaker.Line3Text = value; }
        }       

        public IEnumerable<IDevice> Devices {
            get { return parameterValuesDictionary.Keys; }
        }

        /// <summary>
        /// Adding a device that is already present replaces both its parameter values and its
        /// logbook entries instead of appending to them.
        /// </summary>
        public void Add(IDevice device, IEnumerable<IParameterValue> parameterValues, IEnumerable<string> logbookEntries)
        {
            parameterValuesDictionary[device] = parameterValues;
            logbookEntriesDictionary[device] = logbookEntries;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a device that was never added.
        /// </summary>
        public IEnumerable<IParameterValue> GetParameterValues(IDevice device)
        {
            return parameterValuesDictionary[device];
        }

        public IEnumerable<string> GetLogbookEntries(IDevice device)
        {
            return logbookEntriesDictionary[device];
        }
    }
}
