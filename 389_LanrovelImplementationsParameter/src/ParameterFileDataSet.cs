/*
 * Holds one parameter file's description together with its device and an ordered list of parameter
 * sets that callers add after construction. The file info and device are set once in the
 * constructor and cannot be replaced from outside afterwards.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Implementations.ParameterFileManager.FileFormats;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ParameterFileManager
{
    internal class ParameterFileDataSet : IParameterFileDataSet
    {
        #region Fields

        /// <summary>
        /// Grows only through Add; the ParameterSets property wraps this list in a new
        /// Engineering.ReadOnlyCollection on every read.
        /// </summary>
        private readonly List<IParameterSetValues> parameterSets = new List<IParameterSetValues>();

        #endregion

        #region Constructors

        public ParameterFileDataSet(IParameterFileInfo parameterFileInfo, IDevice device)
        {
            this.ParameterFileInfo = parameterFileInfo;
            this.Device = device;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the content of the parameter file
        /// </summary>
        public IParameterFileInfo ParameterFileInfo { get; private set; }

        /// <summary>
        /// Gets the device
        /// </summary>
        public IDevice Device { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets all parameter set values
        /// </summary>
        public Engineering.ReadOnlyCollection<IParameterSetValues> ParameterSets => new Engineering.ReadOnlyCollection<IParameterSetValues>(this.parameterSets);

        /// <summary>
        /// Add Parameter set
        /// </summary>
        /// <param name="parameterSet">Parameterset</param>
        public void Add(ParameterSet parameterSet)
        {
            // Appends in call order without checking for null or duplicates, so the same set can
            // appear more than once.
            this.parameterSets.Add(parameterSet);
        }
        #endregion
    }
}
