using System;

namespace Lanrovel.Model.Safety
{
    /// <summary>Enumeration for the Motion Level (version level of safety) for a drive.</summary>
    public enum DriveMode
    {
        /// <summary>No Motion Level (Version level of safety) Available as of now. 
        /// May be invalid within a project where every drive needs to have one. 
        /// May occur on setups without any safety (i.e. i900, Fieldbus).</summary>
        None = 0,
        /// <summary>Even Basic Frequency Inverters may carry a Motion Level, 
        /// as the term in the internal documents uses LogicDrive to describe them</summary>
        LogicDrive = 1,
        /// <summary>MotionDrives like ETS or ETV are 3rd Generation Frequency Inverters providing 
        /// motion safety level.</summary>
        MotionDrive = 2
    }
}
