using System;

namespace Lanrovel.Engineering.Configuration.Contracts.Services
{

    /// <summary>
    /// Service FÜR Access von XML-Dateien für Typen
    /// </summary>
    [Service]
    public interface IXmlConfigurationAccess
    {

        /// <summary>
        /// Lesen von XML-Datei
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="filePath">File path</param>
        /// <returns>Instanz vom Typ T</returns>
        T Read<T>(string filePath) where T : class, new();

        /// <summary>
        /// Konfiguration schreiben mit Anonymen Typ
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="filePath">File path</param>
        /// <param name="config">config Object</param>
        void Write<T>(string filePath, T config) where T : class, new();
    }
}
