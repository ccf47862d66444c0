/*
 * Finds a process's parent through Windows Process performance counters: it locates the counter
 * instance whose ID Process equals the pid, then reads that instance's Creating Process ID.
 */
using System.Diagnostics;

namespace Lanrovel.Setup.Frame.Silent
{
    public static class ProcessExtensions
    {
        /// <summary>
        /// Any exception along the way, such as a parent that has already exited, is caught and
        /// returned as null.
        /// </summary>
        public static Process Parent(this Process process)
        {
            try
            {
                return FindPidFromIndexedProcessName(FindIndexedProcessName(process.Id));
            }
            catch
            {
                return null;
            }
        }

        private static string FindIndexedProcessName(int pid)
        {
            var processName = Process.GetProcessById(pid).ProcessName;
            var processesByName = Process.GetProcessesByName(processName);

            string processIndexdName = null;

            // Same-named instances are named name, name#1, name#2 and so on; each is probed until
            // its id matches. If none matches, the last name tried is returned.
            for (var index = 0; index < processesByName.Length; index++)
            {
                processIndexdName = index == 0 ? processName : processName + "#" + index;
                var processId = new PerformanceCounter("Process", "ID Process", processIndexdName);
                if ((int)processId.NextValue() == pid)
                {
                    return processIndexdName;
                }
            }

            return processIndexdName;
        }

        private static Process FindPidFromIndexedProcessName(string indexedProcessName)
        {
            if (string.IsNullOrWhiteSpace(indexedProcessName))
            {
                return null;
            }

            var parentId = new PerformanceCounter("Process", "Creating Process ID", indexedProcessName);
            return Process.GetProcessById((int)parentId.NextValue());
        }
    }
}
