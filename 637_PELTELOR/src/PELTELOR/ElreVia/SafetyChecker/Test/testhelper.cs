using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace PELTELOR.ElreVia.SafetyChecker.Test
{
    #region TestHelper
    /// <summary>
    /// Verwaltet Prüfungen der aufrufenden Assemblies und die Manipulation der Datenstrukturen.
    /// Diese Methoden und Eigenschaften steuern das Testverhalten, müssen also in Testversionen
    /// aktiv sein. Das wird mit ConditionalActivateMessagesAttribute geregelt.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class TestHelper
    {
        #region Konstanten
        /// <summary>
        /// TestDriver-Guid SafetyNavigator (AP+4.x)
        /// </summary>
        private const string ID_TEST_DRIVER_SAFETY = "3156DF7F-DFE2-431c-922C-A0BC31AFC74E";

        /// <summary>
        /// TestDriver-Guid SafeProgrammer (SDT)
        /// </summary>
        private const string ID_TEST_DRIVER_SCRIPTING = "1D246F4F-8C1C-4a0c-8659-A27927C79BCF";
        #endregion

        #region Felder
        /// <summary>
        /// Liste der Guids, die als aufrufende Assemblies valide sind.
        /// </summary>
        private static List<string> s_kosherCallingAssemblies
            = new List<string>(new string[] { ID_TEST_DRIVER_SAFETY.ToLowerInvariant(),
                                              ID_TEST_DRIVER_SCRIPTING.ToLowerInvariant() });

        /// <summary>
        /// Holds at most one registered manager; the setter below refuses to replace one that is
        /// already set.
        /// </summary>
        private static DataManipulationMgr s_dataManipulationManager = null;
        #endregion

        #region Eigenschaften
        /// <summary>
        /// List der Guids in CaSE-INSENSITIVE Kleinbuchstaben, die als aufrufende Assemblies valide sind.
        /// </summary>
        internal static List<string> KosherCallingAssemblies
        {
            get { return s_kosherCallingAssemblies; }
        }

        internal static DataManipulationMgr DataManipulationManager
        {
            get { return s_dataManipulationManager; }
            // A non-null value is taken only while nothing is registered; once set, only null
            // clears it, and a second manager is ignored silently.
            set
            {
                // setzen
                if(s_dataManipulationManager == null)
                {
                    s_dataManipulationManager = value;
                }
                // lösen
                else if(value == null)
                {
                    s_dataManipulationManager = null;
                }
            }
        }
        #endregion

        #region öffentliche Methoden
        /// <summary>
        /// Manipuliert ein Byte-Array so, dass eine Prüfsummenabweichung entsteht.
        /// Wenn keine Manipulation durchgeführt werden kann, wird eine
        /// <code>InvalidOperationException</code> geworfen.
        /// Wenn die Änderung durchgeführt wird, wird die manipulierte Zeichenfolge zurückgegeben.
        /// </summary>
        /// <param name="originalArray"></param>
        /// <returns></returns>
        internal static byte[] GetCorruptedByteArray(byte[] originalArray)
        {
            // Darf nur aktiviert werden, wenn der korrekte TestDriver vom Aufrufer angezogen wird.
            if(TestHelper.DataManipulationManager != null)
            {
                // Eine Kopie machen, damit Array nicht verändert wird.
                byte[] corruptedArray = new byte[originalArray.Length];
                // Array.Copy throws for a null array, so callers must pass a non-null array.
                Array.Copy(originalArray, corruptedArray, originalArray.Length);

                // Suche nach dem ersten Character, das ungleich '0' (NUL) ist. Das wird geändert,
                // weil die vermutlichen NUL-Zeichen im Byte-Array die Prüfsumme nicht verändert,
                // d.h., der Algorithmus zur Berechnung der Prüfsumme ignoriert die NUL-Zeichen.
                //
                // Die 'hinteren' 3 Byte sind sicher immer '0', wenn weder Safety noch eine hinterlegte
                // Codesegmentsignatur am Ende des Arrays mitgeschickt werden. Daher ist es wohl
                // auch egal, ob der Algorithmus zwischendurch die Zeichen NUL-Zeichen ignoriert.
                for(int i = 0; i < corruptedArray.Length; i++)
                {
                    // Only the first non-zero byte changes; an empty or all-zero array leaves the
                    // loop and ends in the exception below.
                    if(corruptedArray[i] != 0)
                    {
                        // nur ordentliche Bytes sollen gemanipuliert werden, verwende einen
                        // Additionsalgorithmus, der kein Überlauf auslöst
                        corruptedArray[i] = (byte)((corruptedArray[i] + 1) % 0xFF);
                        return corruptedArray;
                    }
                }
            }
            // Thrown when no manager is registered, and also when no byte could be changed.
            throw new InvalidOperationException("Unexpected call of Testfunction");
        }

        /// <summary>
        /// Prüft, ob es sich bei der aufrufenden Routine um einen berechtigten TestDriver handelt.
        /// Ist das nicht gegeben, wird der Prozess beendet.
        /// </summary>
        internal static void VerifyCallingPlugin()
        {
            // Prüfen, ob das aufrufende Assembly zulässig ist
            StackTrace st = new StackTrace(false);

            // Frame 0 is this method and frame 1 is its caller; with fewer than two frames the
            // caller cannot be found and the process ends with code 1.
            StackFrame[] sf = st.GetFrames();
            if((sf == null) || sf.Length < 2)
            {
                Environment.Exit(1);
            }

            // Frame 1 is the assembly that asked for the check; the first frame after it outside
            // mscorlib is taken as the real caller.
            Assembly callerofHelper = sf[1].GetMethod().DeclaringType.Assembly;
            Assembly caller = null;

            for(int i = 2; i < sf.Length; i++)
            {
                caller = sf[i].GetMethod().DeclaringType.Assembly;
                if(String.Equals(caller.GetName().Name, "mscorlib", StringComparison.OrdinalIgnoreCase))
                {
                    // Systemmethoden gehören nicht zählen
                    caller = null;
                    continue;
                }
                else
                {
                    break;
                }
            }

            // evtl. Routine wird von Reflection aufgerufen, weil keine nutzerdefinierte Assembly
            // im Stacktrace vorkommt, dann ist die Intennention auch eine andere, deshalb EXIT(0)
            if(caller == null)
            {
                // Reached when every later frame is in mscorlib, or when there is no frame after
                // the caller; the process ends with code 0.
                Environment.Exit(0);
            }

            // Wenn die nutzerdefinierte Assemblies im Stacktrace gleich sind, auch nichts machen
            if(callerofHelper == caller)
            {
                // A call made from inside the asking assembly itself is accepted without looking
                // at the list.
                return;
            }

            // wenn die Guid des Asembly in der Liste der Guids steckt, ok
            if(KosherCallingAssemblies != null)
            {
                foreach(string stAssemblyGuid in KosherCallingAssemblies)
                {
                    // The list holds lower-case ids and the code base is lowered too, so the test
                    // is a case-insensitive substring match on the path.
                    if(caller.ManifestModule.Assembly.CodeBase.ToLowerInvariant().Contains(stAssemblyGuid))
                    {
                        return;
                    }
                }
                // Assembly ist nicht der erwartete TestDriver => Prozess abschießen
                Environment.Exit(0);
            }
        }
        #endregion
    }
    #endregion TestHelper

    #region Klasse ungültigesObjekt
    /// <summary>
    /// Erlaubt der Gegenstelle eine ungültige Repräsentation des Objekts zurückzuschicken.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class DataManipulationMgr
    {
        /// <summary>
        /// Der Emfpänger des Objekts kann die Datenstrukturen seines Auswertemechanismus
        /// durch Zugriff auf das Event vorabfälschen. Damit wird der Prüfsummenablgeich manipuliert.
        /// </summary>
        public event IncomingObjectEventHandler IncomingObject;

        /// <summary>
        /// Erwirbt exklusiv die Verantwortung für die Manipulation der Datenstrukturen. Weitere
        /// Objekte werden danach nicht registriert, solange das erste registriert ist.
        /// </summary>
        public DataManipulationMgr()
        {
            // Only the first instance registers itself; later instances still work, but
            // GetCorruptedByteArray only sees the first one.
            if(TestHelper.DataManipulationManager == null)
            {
                TestHelper.DataManipulationManager = this;
            }
        }


        /// <summary>
        /// Wird am Ende des Auswertevorgangs aufgerufen. Übergeben wird eine Zeichenfolge, die die Prüfung der
        /// Gegenstelle enthält.
        /// Die kann davon abhängige Zeichenkette manipulieren, sodass die Prüfsumme falsch ist.
        /// </summary>
        /// <param name="objectData"></param>
        /// <param name="stDataIdentifier"></param>
        /// <returns></returns>
        public Object ManipulateIncomingObject(Object objectData, string stDataIdentifier)
        {
            // The caller check runs before any handler, so a caller that is not accepted ends the
            // process before the data can change.
            TestHelper.VerifyCallingPlugin();

            if(IncomingObject != null)
            {
                // Den Methodenaufruf nachstellen
                IncomingObjectEventArgs e = new IncomingObjectEventArgs(objectData, stDataIdentifier);
                IncomingObject(this, e);
                // Handlers may replace ObjectData; the caller gets the value left after all
                // handlers ran, not the original.
                return e.ObjectData;
            }
            return objectData;
        }

        /// <summary>
        /// Löst das Event IncomingObject aus.
        /// Ist der Schalter eingestellt, darf sich ein anderer Prozess (TestDriver) als Event-Empfänger anmelden.
        /// Damit kann die Antwort der SK1 manipuliert werden, damit die Prüfsumme falsch wird.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnIncomingObject(IncomingObjectEventArgs e)
        {
            TestHelper.VerifyCallingPlugin();

            // The null-conditional call raises nothing when no handler is attached, and e is then
            // left as it was.
            IncomingObject?.Invoke(this, e);
        }
    }
    #endregion Klasse ungültigesObjekt

    #region IncomingObjectEventArgs
    [ConditionalActivateMessages("AP.Safety")]
    public class IncomingObjectEventArgs : EventArgs
    {
        /// <summary>
        /// Das ankommende Objekt - kann manipuliert werden.
        /// </summary>
        public Object ObjectData { get; set; } = null;

        /// <summary>
        /// Wird vom Prüfalgorithmus definiert
        /// oder null
        /// </summary>
        private readonly string _stDataIdentifier;

        public IncomingObjectEventArgs(Object objectData, string stDataIdentifier)
        {
            ObjectData = objectData;
            _stDataIdentifier = stDataIdentifier;
        }

        /// <summary>
        /// eine Zeichenkette, die informationelle Identität (stellvertretend für den Inhalt) des Objekts
        /// abbildet.
        /// </summary>
        public string DataIdentifier
        {
            get { return _stDataIdentifier; }
        }
    }
    #endregion IncomingObjectEventArgs
}
