// The motion-and-logic plug-in's contracts, declared by no part: written from their callers in 624.
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Contracts
{
    /// <summary>The plug-in's system interface: the host hands it out to the PLC designer's plug-ins.</summary>
    [ReleasedInterface]
    public interface ILanrovelMotionAndLogic
    {
        /// <summary>The multicore rules of the plug-in (which task is a data-sync task).</summary>
        ILanrovelMultiCore MultiCore { get; }
    }

    /// <summary>The multicore rules the plug-in hands out.</summary>
    public interface ILanrovelMultiCore
    {
        bool IsSyncTask(ITaskObject taskObject);
    }
}

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
    /// <summary>A FAST motion profile read from its XML file: its header, features and placeholder resolutions.</summary>
    public interface ILanrovelMotionProfile
    {
        FASTProfileHeader Header { get; set; }

        string Date { get; set; }

        ProfileFeatures Features { get; set; }

        IDictionary<string, LMProfileEntry> Entries { get; set; }

        string Filename { get; set; }

        XmlDocument FileContend { get; set; }
    }

    /// <summary>The version of a FAST motion profile, its date and the text shown beside the version.</summary>
    public class FASTProfileHeader
    {
        public FASTProfileHeader(Version version, DateTime versionDate, string addDisplayInfo, bool isValid)
        {
            Version = version;
            VersionDate = versionDate;
            AddDisplayInfo = addDisplayInfo;
            IsValid = isValid;
        }

        public Version Version { get; }

        public DateTime VersionDate { get; }

        public string AddDisplayInfo { get; }

        public bool IsValid { get; }

        public override bool Equals(object obj) => obj is FASTProfileHeader other && Equals(Version, other.Version);

        public override int GetHashCode() => Version?.GetHashCode() ?? 0;

        public override string ToString() => string.IsNullOrEmpty(AddDisplayInfo) ? Convert.ToString(Version) : Version + " " + AddDisplayInfo;
    }
}
