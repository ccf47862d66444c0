/*
 * Provides test-only fault injection for safety data. A single DataManipulationMgr registers
 * itself in TestHelper's static slot. While that slot is filled, code can ask TestHelper whether a
 * one-time manipulation is still due, and can get a copy of a byte array with one byte changed.
 * Objects passed to ManipulateIncomingObject go to IncomingObject subscribers through
 * IncomingObjectEventArgs, and the subscribers may replace ObjectData. Before raising the event,
 * ManipulateIncomingObject and OnIncomingObject both check the call stack with
 * VerifyCallingPlugin.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.Safety.Test
{
    [ConditionalActivateMessages("AP.Safety")]
    [TypeGuid("6F76C35E-E13F-44A7-88FA-185E52ADD734")]
    static internal class TestHelper
    {
        #region Fields, private
        /// <summary>
        /// Both ID strings are lower-cased in the static constructor and then matched as substrings
        /// of a lower-cased code base, so their case here does not matter.
        /// </summary>
        private const string ID_TEST_DRIVER_SAFETY = "3156DF7F-DFE2-431c-922C-A0BC31AFC74E";
        private const string ID_TEST_DRIVER_SCRIPTING = "1D246F4F-8C1C-4a0c-8659-A27927C79BCF";

        private static List<string> s_kosherCallingAssemblies = null;
        /// <summary>
        /// This is the shared registration slot; a non-null value enables GetCorruptedByteArray and
        /// ShouldPerformOneTimeManipulation.
        /// </summary>
        private static DataManipulationMgr s_dataManipulationManager = null;

        #endregion

        #region Construction/Destruction
        static TestHelper()
        {
            s_kosherCallingAssemblies = new List<string>();
            s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SAFETY.ToLowerInvariant());
            s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SCRIPTING.ToLowerInvariant());
        }
        #endregion

        #region Properties, internal
        /// <summary>
        /// A list of strings that represent the kosher calling plugins.
        /// </summary>
        internal static List<string> KosherCallingAssemblies
        {
            get
            {
                return s_kosherCallingAssemblies;
            }
        }

        internal static DataManipulationMgr DataManipulationManager
        {
            get
            {
                return s_dataManipulationManager;
            }
            // The first non-null assignment wins: while a manager is registered, another non-null
            // value is ignored, and only assigning null clears the slot so that a new manager can
            // register.
            set
            {
                if (s_dataManipulationManager == null)
                {
                    s_dataManipulationManager = value;
                }
                else if (value == null)
                {
                    s_dataManipulationManager = null;
                }
                else
                    DoNothingButRespectCodingRules();
            }
        }
        #endregion


        #region Methods, internal

        /// <summary>
        /// Has no effect; it is called in branches that need no action.
        /// </summary>
        internal static void DoNothingButRespectCodingRules()
        {
        }

        /// <summary>
        /// Returns a copy in which the first non-zero byte is incremented modulo 255 and every
        /// other byte is unchanged, so the caller's array stays intact; for example {0, 65, 7}
        /// becomes {0, 66, 7}, and a first non-zero byte of 254 becomes 0.
        /// </summary>
        internal static byte[] GetCorruptedByteArray(byte[] originalArray)
        {
            if (DataManipulationManager != null)
            {
                byte[] corruptedCopy = new byte[originalArray.Length];
                Array.Copy(originalArray, corruptedCopy, (int)originalArray.Length);

                for (int index = 0; index < corruptedCopy.Length; index++)
                {
                    byte oneByte = corruptedCopy[index];

                    if (oneByte != (byte)0)
                    {
                        corruptedCopy[index] = (byte)((oneByte + 1) % 255);
                        // Only corrupt one byte.
                        return corruptedCopy;
                    }
                }
                
            }

            // Reached when no manager is registered, and also when the array has no non-zero byte,
            // which includes an empty array.
            throw new InvalidOperationException("Unexpected call of Testfunction");
        }

        /// <summary>
        /// True only when a manager is registered, it has not yet recorded its one-time
        /// manipulation, and the caller's condition holds; completion is recorded through
        /// OneTimeManipulationDone.
        /// </summary>
        internal static bool ShouldPerformOneTimeManipulation(bool additionalCondition)
        {
            return (DataManipulationManager != null && !DataManipulationManager.ManipulationDoneOnce && additionalCondition ? true : false);
        }

        /// <summary>
        /// Frame 0 is this method and frame 1 is its direct caller, whose assembly becomes
        /// callingAssembly. The check passes when the outer caller's assembly is the same, or when
        /// its code base contains one of the KosherCallingAssemblies entries. Otherwise the process
        /// exits with code 0, and fewer than two frames exits with code 1.
        /// </summary>
        internal static void VerifyCallingPlugin()
        {
            Assembly callingAssembly = null;
            Assembly expectedCallingAssembly = null;
            StackTrace st = new StackTrace(false);
            StackFrame[] frames = st.GetFrames();
            if (frames == null || frames.Length < 2)
            {
                Environment.Exit(1);
            }
            else
            {
                DoNothingButRespectCodingRules();
            }
            callingAssembly = frames[1].GetMethod().DeclaringType.Assembly;
            // Frames from mscorlib are skipped, so the first other frame from index 2 gives the
            // outer caller; if none is found, expectedCallingAssembly ends up null and the process
            // exits.
            for (Int32 n = 2; n < frames.Length; ++n)
            {
                expectedCallingAssembly = frames[n].GetMethod().DeclaringType.Assembly;
                if (string.Equals(expectedCallingAssembly.GetName().Name, "mscorlib", StringComparison.OrdinalIgnoreCase))
                {
                    expectedCallingAssembly = null;
                }
                else
                    break;
            }
            if(expectedCallingAssembly == null)
            {
                Environment.Exit(0);
            }
            else
            {
                DoNothingButRespectCodingRules();
            }
            if (callingAssembly == expectedCallingAssembly)
            {
            }
            else
            {
                DoNothingButRespectCodingRules();
                if (KosherCallingAssemblies == null)
                {
                    return;
                }
                else
                {
                    DoNothingButRespectCodingRules();
                    foreach (string assembly1 in KosherCallingAssemblies)
                    {
                        // This is a substring test on the lower-cased code base, so an ID matches
                        // anywhere in the path.
                        if (expectedCallingAssembly.ManifestModule.Assembly.CodeBase.ToLowerInvariant().Contains(assembly1))
                        {
                            return;
                        }
                        DoNothingButRespectCodingRules();
                    }
                    
                    Environment.Exit(0);
                }
            }
        }
        #endregion

    }


    [ConditionalActivateMessages("AP.Safety")]
    public class DataManipulationMgr
    {
        #region Fields, private

        private bool _manipulationDoneOnce = false;

        #endregion

        #region Fields, internal
        internal bool DoManipulationNow = false;
        #endregion


        #region Events, public
        public event IncomingObjectEventHandler IncomingObject;

        #endregion

        #region Properties, internal
        internal byte[] StoredTestData
        {
            get;
            set;
        }
        #endregion

        #region Methods, public
        /// <summary>
        /// Registers this instance only if no manager is registered yet; a second instance stays
        /// unregistered, and TestHelper keeps using the first.
        /// </summary>
        public DataManipulationMgr()
        {
            if (TestHelper.DataManipulationManager == null)
            {
                TestHelper.DataManipulationManager = this;
            }
            else
                TestHelper.DoNothingButRespectCodingRules();
        }

        /// <summary>
        /// Subscribers may overwrite ObjectData in the shared args, and the value left there after
        /// all handlers run is returned; with no subscribers the input comes back unchanged.
        /// </summary>
        public object ManipulateIncomingObject(
            object objectData,
            string stDataIdentifier)
        {
            TestHelper.VerifyCallingPlugin();

            Object objectlet;
            if(IncomingObject != null)
            {
                IncomingObjectEventArgs ea = new IncomingObjectEventArgs(objectData, stDataIdentifier);
                IncomingObject (this, ea);
                objectlet = ea.ObjectData;
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
                objectlet = objectData;
            }

            return objectlet;
        }


        /// <summary>
        /// Raises IncomingObject with the args supplied by the caller, so any ObjectData change
        /// made by a handler is visible in that same args object afterwards.
        /// </summary>
        protected virtual void OnIncomingObject(IncomingObjectEventArgs e)
        {
            TestHelper.VerifyCallingPlugin();
            if (IncomingObject != null)
            {
                IncomingObject(this, e);
            }
            else
                TestHelper.DoNothingButRespectCodingRules();
        }
        #endregion


        #region Properties, internal
        internal bool ManipulationDoneOnce
        {
            get
            {
                return _manipulationDoneOnce;
            }
        }

        #endregion


        #region Methods,  internal

        /// <summary>
        /// Throws on a second call, so the flag moves from false to true at most once per manager.
        /// </summary>
        internal void OneTimeManipulationDone()
        {
            if(_manipulationDoneOnce)
            {
                throw new InvalidOperationException("State was already set");
            }
            _manipulationDoneOnce = true;
        }


        #endregion

    }

    [ConditionalActivateMessages("AP.Safety")]
    public class IncomingObjectEventArgs : EventArgs
    {
        #region Fields, private
        private Object _objectData = null;

        private string _stDataIdentifier = string.Empty;


        #endregion


        #region Construction/Destruction
        public IncomingObjectEventArgs(Object objectData, string stDataIdentifier)
        {
            _objectData = objectData;
            _stDataIdentifier = stDataIdentifier;
        }
        #endregion


        #region Properties, public
        public string DataIdentifier
        {
            get
            {
                return _stDataIdentifier;
            }

        }

        /// <summary>
        /// Writable so that event handlers can substitute the data; DataIdentifier has no setter
        /// and stays fixed.
        /// </summary>
        public Object ObjectData
        {
            get
            {
                return _objectData;
            }
            set
            {
                _objectData = value;
            }
        }
        #endregion
    }

}
