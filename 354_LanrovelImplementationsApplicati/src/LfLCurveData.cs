namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// Curve metadata of a package; the values are meaningful only when the curve data flag below
    /// is true.
    /// </summary>
    internal class LfLCurveData
    {
        public bool CurvePasswordDependend
        {
            get;
            internal set;
        }

        public bool CurveMemoryModuleDependend
        {
            get;
            internal set;
        }

        public string CurveMemoryModuleSerialNumber
        {
            get;
            internal set;
        }

        public string CurveFileGuid
        {
            get;
            internal set;
        }

        public int CurveTimeStamp
        {
            get;
            internal set;
        }

        public int CurveMechanicalDataNumber
        {
            get;
            internal set;
        }

        public string CurveMechanicalDataName
        {
            get;
            internal set;
        }

        public int CurveMinMemoryModuleLicence
        {
            get;
            internal set;
        }
        /// <summary>
        /// Indicates, that any curve specific meta data have been parsed. Curve
        /// support was added later. If the data were not in lfl, a parsing only
        /// takes place if <see cref="AppDataAvailablility.ReadCurveData"/> is
        /// specified (otherwise it is not necessary).
        /// </summary>
        public bool ContainsCurveData
        {
            // Read this flag before the other curve values, since false leaves them at their
            // defaults.
            get;
            internal set;
        }
    }
}
