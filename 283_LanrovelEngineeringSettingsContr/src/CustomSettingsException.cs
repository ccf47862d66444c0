/*
 * Defines an exception that can carry the settings file involved in a failure, along with the
 * message and an optional inner exception.
 */
namespace Lanrovel.Engineering.Settings.Contracts
{
    using System;
    using System.IO;


    #region class CustomSettingsException
    public class CustomSettingsException : Exception
    {
        #region Properties

        /// <summary>
        ///     Gets the file which caused exception
        /// </summary>
        public FileInfo CustomSettingsFile { get; }

        #endregion



        #region Constructor

        /// <summary>
        /// With this overload CustomSettingsFile stays null, so handlers must check it before use.
        /// </summary>
        public CustomSettingsException(string message) : base(message) { }

        public CustomSettingsException(FileInfo customSettingsFile, string message)
            : base(message)
        { CustomSettingsFile = customSettingsFile; }

        /// <summary>
        /// Keeps the underlying exception as InnerException, so the original failure travels
        /// together with the file.
        /// </summary>
        public CustomSettingsException(FileInfo customSettingsFile, string message, Exception innerException)
            : base(message, innerException)
        { CustomSettingsFile = customSettingsFile; }

        #endregion
    }
    #endregion
}
