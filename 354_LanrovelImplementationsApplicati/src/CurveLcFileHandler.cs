using System;
using System.IO;
using System.Text;

namespace Lanrovel.Implementations.ApplicationData
{

    /// <summary>
    /// Class to parse sc files version 1.x
    /// </summary>
    internal class CurveLcFileHandler
    {
        /// <summary>
        /// Gets or sets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public ushort DataType { get; set; }
        
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public uint Version { get; set; }
        
        /// <summary>
        /// Gets or sets the size of the data.
        /// </summary>
        /// <value>
        /// The size of the data.
        /// </value>
        public uint RealSize { get; set; }

        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>
        /// The timestamp.
        /// </value>
        public uint Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the license info.
        /// </summary>
        /// <value>
        /// The license info.
        /// </value>
        public ushort LicenseInfo { get; set; }

        
        /// <summary>
        /// Gets or sets the name of the symbolic.
        /// </summary>
        /// <value>
        /// The name of the symbolic.
        /// </value>
        public string SymbolicName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurveLcFileHandler"/> class.
        /// </summary>
        /// <param name="fileName">The sc file name.</param>
        public CurveLcFileHandler(string fileName)
        {
            this.Evaluate(fileName);
        }

        /// <summary>
        /// Evaluate the specified file name.
        /// </summary>
        /// <param name="fileName">The lcs file.</param>
        /// <returns>True if successful.</returns>
        private bool Evaluate(string fileName)
        {
            if (System.IO.File.Exists(fileName) == true)
            {
                BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read));
                try
                {
                    // A leading word of 0 stops parsing before any field is set, and the method
                    // then returns false.
                    ushort lcscheck = reader.ReadUInt16();
                    if (lcscheck == 0)
                    {
                        return false;
                    }

                    this.DataType = reader.ReadUInt16();
                    this.Version = reader.ReadUInt32();
                    this.RealSize = reader.ReadUInt32();
                    this.Timestamp = reader.ReadUInt32();
                    this.LicenseInfo = reader.ReadUInt16();
                    // This length counts the two bytes of the length word itself, so only textData
                    // - 2 name bytes follow; for example 10 means an 8-byte name.
                    ushort textData = reader.ReadUInt16();
                    // A value below 2 would make the byte count negative, so parsing stops here
                    // and the name stays null.
                    if (textData < 2)
                    {
                        return false;
                    }

                    // ReadBytes returns fewer bytes at the end of the file instead of throwing, so
                    // a cut-off name is kept short.
                    this.SymbolicName = System.Text.Encoding.ASCII.GetString(reader.ReadBytes(textData - 2));
                }
                catch (EndOfStreamException e)
                {
                    Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
                }
                finally
                {
                    // The reader is closed in all cases, which also releases the file stream it
                    // wraps.
                    reader.Close();
                }
            }

            // True is also returned when the file does not exist or the header was cut off; only
            // the two early checks return false.
            return true;
        }
    }
}
