using System;

namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents a parameter, that is located in a parameterfile.
    /// </summary>
    public class ParameterFileEntry
    {
        /// <summary>
        /// This member stores the index of the parameters CiA-402-Address.
        /// </summary>
        public ushort Index;

        /// <summary>
        /// This member stores the subindex of the parameters CiA-402-Address.
        /// </summary>
        public ushort SubIndex;

        /// <summary>
        /// This member stores the number of bytes that have to be transmitted when writing this parameter.
        /// </summary>
        public ushort DataLength;

        /// <summary>
        /// This member stores the value of the parameter.
        /// </summary>
        public object Value;
    }
}
