/*
 * Reports a process that ended with a non-zero exit code, carrying its file name and arguments.
 * Message is always built from those two values, and the parameterless constructor leaves both
 * null. GetObjectData writes both under their property names and the protected constructor reads
 * them back, so they survive serialization.
 */
using System;
using System.Dynamic;
using System.Runtime.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration
{
    [Serializable]
    public class ProcessNotFinishedSuccessfullyException : Exception
    {
        public string FileName { get; }
        
        public string Arguments { get; }

        public ProcessNotFinishedSuccessfullyException()
        {
        }

        public ProcessNotFinishedSuccessfullyException(string fileName, string arguments)
        {
            FileName = fileName;
            Arguments = arguments;
        }

        protected ProcessNotFinishedSuccessfullyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            FileName = info.GetString(nameof(FileName));
            Arguments = info.GetString(nameof(Arguments));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(FileName), FileName);
            info.AddValue(nameof(Arguments), Arguments);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Example: "tool.exe" with "/q" gives "tool.exe returned with non zero exit code.
        /// Arguments: /q".
        /// </summary>
        public override string Message => $"{FileName} returned with non zero exit code. Arguments: {Arguments}";
    }
}
