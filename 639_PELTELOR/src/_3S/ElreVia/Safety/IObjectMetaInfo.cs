namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Object info used by SafetyCodeReader and SafetyCodeWriter.
    /// </summary>
    public interface IObjectMetaInfo
    {
        /// <summary>
        /// Name of the object
        /// </summary>
        string ObjectName 
        { 
            // Reader and writer both go through this interface, so a name set here is what the
            // writer emits and what the reader fills in.
            get; 
            set; 
        }

        /// <summary>
        /// Header information of the object
        /// </summary>
        int ObjectProperties 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// CRC of code aspects
        /// </summary>
        uint ContentCRC 
        { 
            // ContentCRC covers the code aspects only and OverallCRC all aspects, so a change
            // outside the code alters OverallCRC while ContentCRC stays the same.
            get; 
            set; 
        }

        /// <summary>
        /// CRC of all aspects
        /// </summary>
        uint OverallCRC 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Version as string
        /// </summary>
        string ObjectVersionString 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Comfortable Text to display in code checker
        /// </summary>
        string ObjectComment 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Display format
        /// </summary>
        string FormatDisplay 
        {
            get;
            set;
        }
    }
}
