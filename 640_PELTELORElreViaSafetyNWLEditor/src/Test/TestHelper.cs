namespace PELTELOR.ElreVia.SafetyNWLEditor.Test {

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Class for managing test driver objects
    /// This helper class manages cross-references inside the ELREVIA Safety assemblies
    /// that have been implemented for the purpose of being manipulated for tests.
    /// ATTENTION: This code is intended to be used for software testing only and not for
    /// any other purpose! Usage of this code in any other context is prohibited!
    /// </summary>
    internal static class TestHelper {

        /// <summary>
        /// GUID of test driver plugin implementing safety editor functionality
        /// </summary>
        private const string ID_TEST_DRIVER_SAFETY = "3156DF7F-DFE2-431c-922C-A0BC31AFC74E";

        /// <summary>
        /// GUID of test driver plugin implementing scripting functionality
        /// </summary>
        private const string ID_TEST_DRIVER_SCRIPTING = "1D246F4F-8C1C-4a0c-8659-A27927C79BCF";

        /// <summary>
        /// List of kosher calling assemblies
        /// </summary>
        private static List<string> s_kosherCallingAssemblies = null;

        /// <summary>
        /// Reference to a data manipulation manager
        /// </summary>
        private static DataManipulationMgr s_dataManipulationManager = null;

        /// <summary>
        /// Handles once-only initialization of variables
        /// </summary>
        static TestHelper() {
            // The driver identifiers are stored in lower case, because VerifyCallingPlugin
            // lower-cases the code base before the substring check.
            s_kosherCallingAssemblies = new List<string>();
            s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SAFETY.ToLowerInvariant());
            s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SCRIPTING.ToLowerInvariant());
        }

        /// <summary>
        /// Gets a list of kosher calling assemblies
        /// </summary>
        internal static List<string> KosherCallingAssemblies {
            get {
                return s_kosherCallingAssemblies;
            }
        }

        /// <summary>
        /// Gets a reference to a data manipulation manager
        /// </summary>
        internal static DataManipulationMgr DataManipulationManager {
            get {
                return s_dataManipulationManager;
            }
            // Only the first non-null manager is kept. Setting null clears it, and after that a
            // new manager can register again.
            set {
                // Overwrite reference to data manipulation manager only if the reference is not set
                // In this way only the first instance of a data manipulation manager will be notified.
                if (s_dataManipulationManager == null) {
                    s_dataManipulationManager = value;
                }

                // If the specified data manipulation manager is null, clear manager reference
                else if (value == null) {
                    s_dataManipulationManager = null;
                }

                // If overwrite attempt is not allowed, throw away incoming reference!
                else {
                    // Any other non-null value is dropped while a manager is set.
                    DoNothingButRespectCodingRules();
                }
            }
        }

        /// <summary>
        /// Do nothing to preserve necessary complexity of control space
        /// to keep code coverage to the max
        /// </summary>
        internal static void DoNothingButRespectCodingRules() {
        }

        /// <summary>
        /// Verify, whether or not the calling plugin is the driver
        /// </summary>
        internal static void VerifyCallingPlugin() {
            // The frames are read without file information. Frame 0 is this method and frame 1 is
            // the method that called it.
            StackTrace callingStackTrace = new StackTrace(false);
            StackFrame[] callingFrames = callingStackTrace.GetFrames();

            // With fewer than two frames there is no caller to check, so the process ends.
            if (callingFrames == null || callingFrames.Length < 2) {
                // If the stack trace does not contain a method call
                // prevent any further operations
                Environment.Exit(1);
            }
            else {
                DoNothingButRespectCodingRules();
            }

            // If the method call stack contain the stack trace of this method
            // (VerfiyCallingPlugin), this method has been called from any other
            // method. The assembly that declares the calling instance may be 
            // allowed to retieve, retrieve, compare, and otherwise manipulate
            // certain values of safety editor objects.
            Assembly assmOfCallingObject = callingFrames[1].GetMethod().DeclaringType.Assembly;
            Assembly assmOfCaller = null;

            // Starting at frame 2, mscorlib frames are skipped until the first frame from another
            // assembly, so framework plumbing such as reflection or delegate invoke is not taken
            // as the caller.
            for (Int32 currentFrame = 2; currentFrame < callingFrames.Length; currentFrame++) {
                assmOfCaller = callingFrames[currentFrame].GetMethod().DeclaringType.Assembly;

                if (String.Equals(assmOfCaller.GetName().Name, "mscorlib",
                        StringComparison.OrdinalIgnoreCase)) {
                    // If the next item in the stack is declared by mscorlib, ignore it and use the 
                    // next one to skip further invocations of methods introduced as part of the
                    // Microsoft Framework implementation as well.
                    assmOfCaller = null; // Reset value of the assembly to allow the next frame to be processed
                    continue;
                }
                else {
                    break;
                }
            }

            // If the declaring assembly could not be determined, prevent any further operations
            if (assmOfCaller == null) {
                // If every later frame belongs to mscorlib, or there is none, no caller can be
                // identified and the process ends.
                Environment.Exit(0);
            }
            else {
                DoNothingButRespectCodingRules();
            }

            // If the calling method is declared by the invoking method, the calling instance is able to see the call of this method.
            // Hence, the code may be executed without restrictions, because it has been called as part of implementation object
            if (assmOfCallingObject == assmOfCaller) {
                // Leave further processing procedures and allow the call to be executed as usual
            }
            else {
                DoNothingButRespectCodingRules();
                // If the code has not been called as part of implementation object, it must have been called from somewhere in the
                // test driver object model. If this is the case, the calling assembly must be on the list of kosher calling assemblies.

                if (KosherCallingAssemblies == null) {
                    return;
                }

                DoNothingButRespectCodingRules();
                // The test driver object model may be implemented either as a plugin or as an add-in. In either case, the
                // implementation of the model must be included in the assembly's file name.

                foreach (string strKosherCallingAssemblyName in KosherCallingAssemblies) {
                    // The match is a case-insensitive substring test on the caller's file
                    // location, so the driver identifier has to appear in its path or file name.
                    if (assmOfCaller.ManifestModule.Assembly.CodeBase.ToLowerInvariant().Contains(strKosherCallingAssemblyName)) {
                        // Leave further processing procedures and allow the call to be executed as usual
                        return;
                    }
                    else {
                        DoNothingButRespectCodingRules();
                        continue;
                    }
                }

                // If the loop ends without finding a match in the list of kosher calling assemblies
                // prevent any further operations
                Environment.Exit(0);
            }
        }
    }
}
