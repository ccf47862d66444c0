using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Interface for declaration code generation across the AlarmConfigurationObject and its Extensions (e.g. AlarmClass)
    /// </summary>
    internal interface IAlarmNotifableSTCodeGenerator
    {
        /// <summary>
        /// The name of the generated FB which creates an instance of a certain POU.
        /// </summary>
        string FbName { get; }

        /// <summary>
        /// Generate the instance identifier for a certain POU depending on the serial number of the instance.
        /// </summary>
        /// <param name="iIndex">The index of the instance, the serial number.</param>
        /// <param name="stClassName">The complete name of the POU which class is instantiated.</param>
        /// <returns>The unique instance identifier. (iIndex is 0, if instance is not array)</returns>
        string GetInstanceName(int iIndex, string stClassName);

        /// <summary>
        /// Generates the content of the declaration section from the code tables.
        /// </summary>
        /// <param name="codeTables">The source code tables for code generation</param>
        /// <returns>The generated content of the declaration section.</returns>
        string GenerateCode(List<List<string>> codeTables);
    }
}
