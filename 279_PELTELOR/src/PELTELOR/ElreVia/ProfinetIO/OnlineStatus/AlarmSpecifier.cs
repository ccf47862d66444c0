using PELTELOR.ElreVia.ProfinetIO;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// Class to interpret an alarm specifier.
    /// </summary>
    class AlarmSpecifier
    {
        private readonly ushort _alarmSpecifier;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="alarmSpecifier">The alarm specifier</param>
        internal AlarmSpecifier(ushort alarmSpecifier)
        {
            _alarmSpecifier = alarmSpecifier;
        }

        /// <summary>
        /// The sequence number of the alarm notification.
        /// </summary>
        public ushort SequenceNumber
        {
            get
            {
                // The low 11 bits carry the sequence number, range 0 to 2047, e.g. 0x1803 gives 3.
                return (ushort)(_alarmSpecifier & 0x07FF);
            }
        }
        /// <summary>
        /// The availability of this alarm notification
        /// </summary>
        public bool ChannelDiagnosis
        {
            get
            {
                // Bit 11; the bits 12, 13 and 15 below are read the same way, and bit 14 is not
                // read.
                return ((_alarmSpecifier & 0x0800) == 0x0800);
            }
        }
        /// <summary>
        /// The availability of this alarm notification
        /// </summary>
        public bool ManufacturerSpecificDiagnosis
        {
            get
            {
                return ((_alarmSpecifier & 0x1000) == 0x1000);
            }
        }
        /// <summary>
        /// The availability of this alarm notification
        /// </summary>
        public bool SubmoduleDiagnosisState
        {
            get
            {
                return ((_alarmSpecifier & 0x2000) == 0x2000);
            }
        }
        /// <summary>
        /// The availability of this alarm notification
        /// </summary>
        public bool ARDiagnosisState
        {
            get
            {
                return ((_alarmSpecifier & 0x8000) == 0x8000);
            }
        }
    }
}
