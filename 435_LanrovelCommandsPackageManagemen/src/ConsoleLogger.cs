using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.IO;
using System.Globalization;

namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Command logger for writes information into the console.
    /// </summary>
    public sealed class ConsoleLogger : ICommandLogger, IDisposable {

        /// <summary>
        /// Redirects all logging information to the passed file.
        /// </summary>
        /// <param name="logFile">The log file.</param>
        public void SetOutputFile( FileInfo logFile )
        {
            try
            {
                stream = logFile.Open( FileMode.Append, FileAccess.Write );
                writer = new StreamWriter( stream );
            }
            catch
            {
                writer = Console.Out;
            }
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public void WriteLine( string format, params object[] args )
        {
            try
            {
                var line = string.Format( CultureInfo.InvariantCulture, format, args );
                writer.WriteLine( "[{0}] {1}", DateTime.Now.ToString( CultureInfo.InvariantCulture ), line );
            }
            catch
            {
                // ignored
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if ( stream != null )
            {
                writer.Close();
                stream.Close();
            }
        }

        #endregion

        #region ICommandLogger Members

        /// <summary>
        /// Writes the command detail.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public void WriteCommandDetail( string format, params object[] args )
        {
            WriteLine( format, args );
        }

        /// <summary>
        /// Writes the debug.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public void WriteDebug( string format, params object[] args )
        {
            WriteLine( format, args );
        }

        /// <summary>
        /// Writes the verbose.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public void WriteVerbose( string format, params object[] args )
        {
            WriteLine( format, args );
        }

        /// <summary>
        /// Writes the warning.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public void WriteWarning( string format, params object[] args )
        {
            WriteLine( format, args );
        }

        /// <summary>
        /// Writes the error.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public void WriteError( string format, params object[] args )
        {
            WriteLine( format, args );
        }

        /// <summary>
        /// Writes the result.
        /// </summary>
        /// <param name="result">The result.</param>
        public void WriteResult( ExecuteResult result )
        {
            if ( result.HasError ) {
                WriteLine("Failure: {0} - {1}", result.ErrorNumber, result.ErrorMessage);
            } else {
                WriteLine("Finished successfully");
            }
        }

        #endregion

        private TextWriter writer = Console.Out;
        private Stream stream;
    }
}
