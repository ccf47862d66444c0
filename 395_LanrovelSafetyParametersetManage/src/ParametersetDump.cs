using System;
using System.Collections.ObjectModel;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.ParametersetManager
{
    /// <summary>
    /// Implements the parameterset dump
    /// </summary>
    internal class ParametersetDump : IParametersetDump
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParametersetDump"/> class.
        /// </summary>
        /// <param name="parameterValues">Parameter value collection</param>
        /// <param name="safetyOptionVersion">Version of the safety option module</param>
        /// <param name="safetyOptionInternalVersion">Safty option internal version</param>
        public ParametersetDump(ReadOnlyCollection<IParameterValue> parameterValues, Version safetyOptionVersion, Version safetyOptionInternalVersion)
        {
            // Holds the loaded values together with the module versions read with them. The
            // properties are set only here.
            this.ParameterValues = parameterValues;
            this.SafetyOptionVersion = safetyOptionVersion;
            this.SafetyOptionInternalVersion = safetyOptionInternalVersion;
        }

        /// <inheritdoc/>
        public ReadOnlyCollection<IParameterValue> ParameterValues { get; private set; }

        /// <inheritdoc/>
        public Version SafetyOptionVersion { get; private set; }

        /// <inheritdoc/>
        public Version SafetyOptionInternalVersion { get; private set; }
    }
}
