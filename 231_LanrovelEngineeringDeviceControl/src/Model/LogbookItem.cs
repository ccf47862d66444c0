using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// A logbook item.
    /// </summary>
    public class LogbookItem
    {
        /// <summary>
        /// AddParameter, AddParameterRange and Parameters all use this same list. Because
        /// Parameters returns it as an IList, callers can also insert or remove entries directly,
        /// bypassing the Add methods.
        /// </summary>
        private readonly List<Parameter> parameterList = new List<Parameter>();

        /// <summary>
        /// Initializes a new instance of the <see cref="LogbookItem" /> class.
        /// </summary>
        /// <param name="logbook">The container logbook of this item.</param>
        public LogbookItem(Logbook logbook)
        {
            // The back-reference is stored as given, which may be null. The constructor does not
            // add this item to that logbook; the caller must also call Logbook.AddItem.
            Logbook = logbook;
        }

        /// <summary>
        /// Gets the logbook.
        /// </summary>
        /// <value>
        /// The logbook.
        /// </value>
        public Logbook Logbook { get; private set; }

        /// <summary>
        /// Gets or sets the length of the logbook entry in bytes.
        /// </summary>
        public ushort Length { get; set; }

        /// <summary>
        /// Gets or sets the version of this logbook entry.
        /// </summary>
        public byte EntryVersion { get; set; }

        /// <summary>
        /// Gets or sets the entry number of this logbook entry.
        /// </summary>
        public uint EntryNumber { get; set; }

        /// <summary>
        /// Gets or sets the id of the text list.
        /// </summary>
        public ushort TextListId { get; set; }

        /// <summary>
        /// Gets or sets the instance id of a device component or sub system.
        /// </summary>
        public uint InstanceId { get; set; }

        /// <summary>
        /// Gets or sets the instance type id of the device component or sub systems for which the state has been changed.
        /// </summary>
        public ushort InstanceTypeId { get; set; }

        /// <summary>
        /// Gets or sets the id of the event that caused this logbook entry.
        /// </summary>
        public ushort EventId { get; set; }

        /// <summary>
        /// Gets or sets the event counter of the device component or sub system.
        /// </summary>
        public ushort EventCounter { get; set; }

        /// <summary>
        /// Gets or sets the layer of the event.
        /// </summary>
        public ushort Layer { get; set; }

        /// <summary>
        /// Gets or sets the severity of the event.
        /// </summary>
        public byte Severity { get; set; }

        /// <summary>
        /// Gets or sets the low word of the time stamp that represents the event's creation time.
        /// </summary>
        public uint TimeStampLowWord { get; set; }

        /// <summary>
        /// Gets or sets the high word of the time stamp that represents the event's creation time.
        /// </summary>
        public uint TimeStampHighWord { get; set; }

        /// <summary>
        /// Gets the event time.
        /// </summary>
        public DateTime EventTime
        {
            get
            {
                // Note:
                // The epoch depends on the device. LXM32MD0x86FW305 has the epoch at 1970-1-1 0:00h, LXM32 M0xS6FW346 at 2010-1-1 0:00h
                var time = new DateTime(1970, 1, 1, 0, 0, 0, 0) + TimeSpan.FromSeconds(TimeStampHighWord);
                // This uses the same conversion as DataEventMonitor.EventTime. For example, high
                // word 3600 and low word 5000000 give 1970-01-01 01:00:00.005. Any fraction left
                // over from the division by 1000000 is discarded.
                time = time.AddMilliseconds((int)(TimeStampLowWord / 1000000));
                return time;
            }
        }

        /// <summary>
        /// Gets or sets the target group of the logbook entry.
        /// </summary>
        public byte TargetGroup { get; set; }

        /// <summary>
        /// Gets or sets an internal parameter.
        /// </summary>
        public byte EventControl { get; set; }

        /// <summary>
        /// Gets the parameters that are passed by the event.
        /// </summary>
        public IList<Parameter> Parameters => parameterList;

        /// <summary>
        /// Gets or sets the checksum.
        /// </summary>
        /// <remarks>
        /// 8 bit sum of all logbook entry bytes.
        /// </remarks>
        public uint Checksum { get; set; }

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void AddParameter(Parameter parameter)
        {
            parameterList.Add(parameter);
        }

        /// <summary>
        /// Adds the range of parameters.
        /// </summary>
        /// <param name="parameters">The parameter range.</param>
        public void AddParameterRange(IEnumerable<Parameter> parameters)
        {
            // A null sequence throws ArgumentNullException. Parameters are appended after the
            // existing ones, in the order they are enumerated.
            parameterList.AddRange(parameters);
        }
    }
}
