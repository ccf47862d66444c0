// Stand-in for the native ECI symbol database library that reads the variable tables of a 9400
// application file (*.ECI; not served by a registry, and the file format is its own). It checks
// that the file exists and opens it as an empty database: project id 0, no signatures, no tasks.
using System;
using System.Collections.Generic;
using System.IO;

namespace EciDatabase
{
    public static class NativeMethods
    {
        private static readonly Dictionary<IntPtr, string> OpenDatabases = new Dictionary<IntPtr, string>();
        private static int lastHandle;

        public static IntPtr OpenDatabase(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("The ECI file does not exist.", filename);
            }

            lock (OpenDatabases)
            {
                var handle = new IntPtr(++lastHandle);
                OpenDatabases.Add(handle, filename);
                return handle;
            }
        }

        public static void CloseDatabase(IntPtr database)
        {
            lock (OpenDatabases)
            {
                OpenDatabases.Remove(database);
            }
        }

        public static uint GetProjectId(IntPtr database) => 0;

        public static int GetSignatureCount(IntPtr database) => 0;

        public static IntPtr GetSignature(IntPtr database, int index) => throw new ArgumentOutOfRangeException(nameof(index));

        public static int GetTaskCount(IntPtr database) => 0;

        public static IntPtr GetTask(IntPtr database, int index) => throw new ArgumentOutOfRangeException(nameof(index));

        // The database holds no signatures, tasks or variables, so nothing can ask for their data.
        public static string GetSignatureName(IntPtr signature) => throw new ArgumentException("No such signature.");

        public static int GetSignatureType(IntPtr signature) => throw new ArgumentException("No such signature.");

        public static int GetVarCount(IntPtr signature) => throw new ArgumentException("No such signature.");

        public static IntPtr GetVar(IntPtr signature, int index) => throw new ArgumentException("No such signature.");

        public static int GetTaskCallCount(IntPtr task) => throw new ArgumentException("No such task.");

        public static string GetTaskCall(IntPtr task, int index) => throw new ArgumentException("No such task.");

        public static string GetEventTaskName(IntPtr eventTask) => throw new ArgumentException("No such task.");

        public static string GetEventTaskCalledPOU(IntPtr eventTask) => throw new ArgumentException("No such task.");

        public static string GetVarName(IntPtr variable) => throw new ArgumentException("No such variable.");

        public static uint GetVarOffset(IntPtr variable) => throw new ArgumentException("No such variable.");

        public static byte GetVarRefId(IntPtr variable) => throw new ArgumentException("No such variable.");

        public static int GetVarTypeClass(IntPtr variable) => throw new ArgumentException("No such variable.");

        public static string GetVarTypeName(IntPtr variable) => throw new ArgumentException("No such variable.");

        public static uint GetVarSize(IntPtr variable) => throw new ArgumentException("No such variable.");

        public static bool GetVarFlag(IntPtr variable, uint flags) => throw new ArgumentException("No such variable.");
    }
}
