/*
 * Decides whether a parameter dialog, identified by its id string, applies to the drive's current
 * state, by looking for it in a fixed static table. The state is three integers: motorControlMode,
 * modesOfOperationDisplay and actualControlMode. Each table row pairs a dialog id with one motor
 * control mode and a value for one of the two other inputs. The other input is left null, and null
 * acts as a wildcard. A dialog is therefore active when any row for it matches the motor control
 * mode together with either the operation-display value or the actual control mode. The table is
 * built once and is only read afterwards.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.ParameterDialogs.Devicei900.Optimizing
{
    /// <summary>
    /// Stateless static lookup holder. All behaviour comes from IsActive reading the private
    /// _signalflowList, so making a dialog active for a new drive state means adding a row to that
    /// list, not adding logic. The nested Signalflow type and the list are private. Callers can
    /// only ask yes/no questions and cannot see or change which combinations are registered.
    /// </summary>
    public class ActiveSignalflow
    {
        /// <summary>
        /// Returns true when at least one table row matches all three inputs under the wildcard
        /// rules, otherwise false. The result does not depend on row order, and duplicate rows do
        /// not change it. An unknown dialogId, or a null dialogId, matches no row and yields false
        /// without throwing, because no row has a null id and string equality handles null. A
        /// motorControlMode that appears in no row, such as 0 or 5, always yields false whatever
        /// the other two arguments are. Each call scans the list linearly until the first hit.
        /// </summary>
        public static bool IsActive(string dialogId, int motorControlMode, int modesOfOperationDisplay, int actualControlMode)
        {
            // The predicate requires an exact, case-sensitive id match and an exact motor control
            // mode match. For each nullable field, a null row value accepts any argument, and a
            // set value must equal the argument. Worked example: IsActive("PdIdSpeedLimitation",
            // 1, 10, 0). The rows for motor mode 1 that carry a modes-of-operation value list only
            // 2, 8 and 9, so they fail on 10. The row with MotorControlMode 1 and
            // ActualControlMode 0 has a null modes-of-operation value, so it matches and the call
            // returns true.
            if(_signalflowList.Any(o => o.DialogId == dialogId && o.MotorControlMode == motorControlMode
                                && (o.ModesOfOperationDisplay == null || o.ModesOfOperationDisplay == modesOfOperationDisplay)
                                && (o.ActualControlMode == null || o.ActualControlMode == actualControlMode)))
            {
                // Reached as soon as Any finds a first matching row. Any stops enumerating there,
                // so rows after the hit are never examined.
                return true;
            }           

            // Reached only when no row matched. Examples:
            // IsActive("PdIdServoControlMotorPositionControl", 6, 8, 0) is false, because that id
            // has rows only for motor control modes 1 to 4.
            // IsActive("PdIdServoControlCiAVelocityMode", 1, 9, 10) is false, because that id's
            // only rows require modesOfOperationDisplay 2. None of its rows sets
            // ActualControlMode, so the actualControlMode argument cannot rescue it.
            return false;
        }

        /// <summary>
        /// One registered combination under which a dialog counts as active. The type is private
        /// and is only created inside the list initializer below. Its two nullable properties are
        /// what make the table work in two halves. Every row in the list sets exactly one of them,
        /// so each row constrains the call on the motor control mode plus exactly one further
        /// input. A row that set both would require both to match. A row that set neither would
        /// match every value of the other two inputs for its motor control mode.
        /// </summary>
        private class Signalflow
        {
            /// <summary>
            /// Compared with the caller's dialogId using ordinary string equality, which is ordinal
            /// and case-sensitive. A row whose id differs from the caller's only in letter case or
            /// spacing never matches, and IsActive silently returns false for it rather than
            /// reporting an unknown id.
            /// </summary>
            public string DialogId { get; set; }
            /// <summary>
            /// Non-nullable, so every row constrains the motor control mode and there is no
            /// wildcard for it. A row initializer that omits this property gets the default 0, and
            /// that row then matches only calls that pass motorControlMode 0.
            /// </summary>
            public int MotorControlMode { get; set; }
            /// <summary>
            /// Null means the row ignores the modesOfOperationDisplay argument. Every row before
            /// the "ActualControlMode=0" comment in the list sets this property, using the values
            /// 2, 8, 9 or 10. Every row after that comment leaves it null.
            /// </summary>
            public int? ModesOfOperationDisplay { get; set; }
            /// <summary>
            /// Null means the row ignores the actualControlMode argument. Only the rows from the
            /// "ActualControlMode=0" comment onward set it, to 0, 1, 10 or 20. The earlier rows
            /// leave it null, so they match regardless of the actual control mode.
            /// </summary>
            public int? ActualControlMode { get; set; }
        }

        /// <summary>
        /// Built once by the static initializer before the class is first used. The readonly
        /// modifier fixes only the reference; the code here never adds to or removes from the list
        /// after construction. The first section keys rows on ModesOfOperationDisplay, and the
        /// section from the "ActualControlMode=0" comment onward keys them on ActualControlMode. A
        /// single id can appear in both sections. For example, PdIdSpeedRangeLimitation is active
        /// for motor modes 1 to 4 when the operation display is 10, or when the actual control mode
        /// is 20. Other ids appear in only one section and depend on only one of those two inputs.
        /// </summary>
        private static readonly List<Signalflow> _signalflowList = new List<Signalflow>
        {
            new Signalflow { DialogId = "PdIdServoControlCiAVelocityMode", MotorControlMode = 1, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdServoControlCiAVelocityMode", MotorControlMode = 2, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdServoControlCiAVelocityMode", MotorControlMode = 3, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdServoControlCiAVelocityMode", MotorControlMode = 4, ModesOfOperationDisplay = 2},

            new Signalflow { DialogId = "PdIdServoControlCyclicSyncPositionMode", MotorControlMode = 1, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdServoControlCyclicSyncPositionMode", MotorControlMode = 2, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdServoControlCyclicSyncPositionMode", MotorControlMode = 3, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdServoControlCyclicSyncPositionMode", MotorControlMode = 4, ModesOfOperationDisplay = 8},

            new Signalflow { DialogId = "PdIdServoControlCyclicSyncVelocityMode", MotorControlMode = 1, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdServoControlCyclicSyncVelocityMode", MotorControlMode = 2, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdServoControlCyclicSyncVelocityMode", MotorControlMode = 3, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdServoControlCyclicSyncVelocityMode", MotorControlMode = 4, ModesOfOperationDisplay = 9},

            new Signalflow { DialogId = "PdIdServoControlCyclicSyncTorqueMode", MotorControlMode = 1, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdServoControlCyclicSyncTorqueMode", MotorControlMode = 2, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdServoControlCyclicSyncTorqueMode", MotorControlMode = 3, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdServoControlCyclicSyncTorqueMode", MotorControlMode = 4, ModesOfOperationDisplay = 10},

            new Signalflow { DialogId = "PdIdVfControlCiAVelocityMode", MotorControlMode = 6, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdVfControlCiAVelocityMode", MotorControlMode = 7, ModesOfOperationDisplay = 2},

            new Signalflow { DialogId = "PdIdVfControlCyclicSyncVelocityMode", MotorControlMode = 6, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdVfControlCyclicSyncVelocityMode", MotorControlMode = 7, ModesOfOperationDisplay = 9},


            new Signalflow { DialogId = "PdIdRampFunctionVelocity2", MotorControlMode = 1, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdRampFunctionVelocity2", MotorControlMode = 2, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdRampFunctionVelocity2", MotorControlMode = 3, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdRampFunctionVelocity2", MotorControlMode = 4, ModesOfOperationDisplay = 2},

            new Signalflow { DialogId = "PdIdRampFunctionVelocity1", MotorControlMode = 6, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdRampFunctionVelocity1", MotorControlMode = 7, ModesOfOperationDisplay = 2},

            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncVelocityMode", MotorControlMode = 1, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncVelocityMode", MotorControlMode = 2, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncVelocityMode", MotorControlMode = 3, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncVelocityMode", MotorControlMode = 4, ModesOfOperationDisplay = 9},

            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncPositionMode", MotorControlMode = 1, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncPositionMode", MotorControlMode = 2, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncPositionMode", MotorControlMode = 3, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncPositionMode", MotorControlMode = 4, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncPositionMode", MotorControlMode = 7, ModesOfOperationDisplay = 8},

            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncTorqueMode", MotorControlMode = 1, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncTorqueMode", MotorControlMode = 2, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncTorqueMode", MotorControlMode = 3, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdInterpolationCyclicSyncTorqueMode", MotorControlMode = 4, ModesOfOperationDisplay = 10},

            new Signalflow { DialogId = "PdIdInterpolationVelocity", MotorControlMode = 6, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdInterpolationVelocity", MotorControlMode = 7, ModesOfOperationDisplay = 9},

            new Signalflow { DialogId = "PdIdInterpolationVFControl", MotorControlMode = 6, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdInterpolationVFControl", MotorControlMode = 7, ModesOfOperationDisplay = 9},

            new Signalflow { DialogId = "PdIdInterpolationTorqueOffset", MotorControlMode = 1, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdInterpolationTorqueOffset", MotorControlMode = 2, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdInterpolationTorqueOffset", MotorControlMode = 3, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdInterpolationTorqueOffset", MotorControlMode = 4, ModesOfOperationDisplay = 2},

            new Signalflow { DialogId = "PdIdSpeedRangeLimitation", MotorControlMode = 1, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdSpeedRangeLimitation", MotorControlMode = 2, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdSpeedRangeLimitation", MotorControlMode = 3, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdSpeedRangeLimitation", MotorControlMode = 4, ModesOfOperationDisplay = 10},

            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 1, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 1, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 1, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 2, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 2, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 2, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 6, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 6, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 3, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 3, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 3, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 4, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 4, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 4, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 7, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 7, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 7, ModesOfOperationDisplay = 9},

            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 1, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 1, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 1, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 1, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 2, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 2, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 2, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 2, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 3, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 3, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 3, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 3, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 4, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 4, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 4, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 4, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 7, ModesOfOperationDisplay = 8},

            new Signalflow { DialogId = "PdIdCurrentLimitation", MotorControlMode = 6, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdCurrentLimitation", MotorControlMode = 6, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdCurrentLimitation", MotorControlMode = 7, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdCurrentLimitation", MotorControlMode = 7, ModesOfOperationDisplay = 9},

            new Signalflow { DialogId = "PdIdOscillationDamping", MotorControlMode = 6, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdOscillationDamping", MotorControlMode = 6, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdOscillationDamping", MotorControlMode = 7, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdOscillationDamping", MotorControlMode = 7, ModesOfOperationDisplay = 9},

            new Signalflow { DialogId = "PdIdMotorPositionController", MotorControlMode = 1, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdMotorPositionController", MotorControlMode = 2, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdMotorPositionController", MotorControlMode = 3, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdMotorPositionController", MotorControlMode = 4, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdMotorPositionController", MotorControlMode = 7, ModesOfOperationDisplay = 8},

            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 1, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 1, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 1, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 2, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 2, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 2, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 3, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 3, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 3, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 4, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 4, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 4, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 7, ModesOfOperationDisplay = 8},

            new Signalflow { DialogId = "PdIdVfCharacteristic", MotorControlMode = 6, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdVfCharacteristic", MotorControlMode = 6, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdVfCharacteristic", MotorControlMode = 7, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdVfCharacteristic", MotorControlMode = 7, ModesOfOperationDisplay = 9},

            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 2, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 2, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 2, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 2, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 4, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 4, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 4, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 4, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 7, ModesOfOperationDisplay = 8},

            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 1, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 1, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 1, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 1, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 3, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 3, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 3, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 3, ModesOfOperationDisplay = 10},

            new Signalflow { DialogId = "PdIdPwmDcBrakingFlyingRestart", MotorControlMode = 6, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdPwmDcBrakingFlyingRestart", MotorControlMode = 6, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdPwmDcBrakingFlyingRestart", MotorControlMode = 7, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdPwmDcBrakingFlyingRestart", MotorControlMode = 7, ModesOfOperationDisplay = 9},

            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 2, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 2, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 2, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 2, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 4, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 4, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 4, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 4, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 7, ModesOfOperationDisplay = 8},

            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 1, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 1, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 1, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 1, ModesOfOperationDisplay = 10},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 3, ModesOfOperationDisplay = 2},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 3, ModesOfOperationDisplay = 8},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 3, ModesOfOperationDisplay = 9},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 3, ModesOfOperationDisplay = 10},


            //ActualControlMode=0: Motor Position Controller
            new Signalflow { DialogId = "PdIdServoControlMotorPositionControl", MotorControlMode = 1, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdServoControlMotorPositionControl", MotorControlMode = 2, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdServoControlMotorPositionControl", MotorControlMode = 3, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdServoControlMotorPositionControl", MotorControlMode = 4, ActualControlMode = 0},

            //ActualControlMode=1: Load Position Controller
            new Signalflow { DialogId = "PdIdServoControlLoadPositionControl", MotorControlMode = 1, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdServoControlLoadPositionControl", MotorControlMode = 2, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdServoControlLoadPositionControl", MotorControlMode = 3, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdServoControlLoadPositionControl", MotorControlMode = 4, ActualControlMode = 1},

             //ActualControlMode=10: Velocity Controller
            new Signalflow { DialogId = "PdIdServoControlVelocityControl", MotorControlMode = 1, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdServoControlVelocityControl", MotorControlMode = 2, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdServoControlVelocityControl", MotorControlMode = 3, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdServoControlVelocityControl", MotorControlMode = 4, ActualControlMode = 10},

            //ActualControlMode=20: Torque Controller
            new Signalflow { DialogId = "PdIdServoControlTorqueControl", MotorControlMode = 1, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdServoControlTorqueControl", MotorControlMode = 2, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdServoControlTorqueControl", MotorControlMode = 3, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdServoControlTorqueControl", MotorControlMode = 4, ActualControlMode = 20},

            //VF Control = 6
            // servo control mode = VelocityControl
            new Signalflow { DialogId = "PdIdVfControlVelocityControl", MotorControlMode = 6, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdVfControlVelocityControl", MotorControlMode = 7, ActualControlMode = 10},
            // servo control mode = LoadPositionControl
            new Signalflow { DialogId = "PdIdVfControlLoadPositionControl", MotorControlMode = 6, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdVfControlLoadPositionControl", MotorControlMode = 7, ActualControlMode = 1},
            
            new Signalflow { DialogId = "PdIdSpeedRangeLimitation", MotorControlMode = 1, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdSpeedRangeLimitation", MotorControlMode = 2, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdSpeedRangeLimitation", MotorControlMode = 3, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdSpeedRangeLimitation", MotorControlMode = 4, ActualControlMode = 20},

            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 1, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 1, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 1, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 2, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 2, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 2, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 6, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 6, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 3, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 3, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 3, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 4, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 4, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 4, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 7, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdSpeedLimitation", MotorControlMode = 7, ActualControlMode = 10},

            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 1, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 1, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 1, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 1, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 2, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 2, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 2, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 2, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 3, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 3, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 3, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 3, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 4, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 4, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 4, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdTorqueLimitation", MotorControlMode = 4, ActualControlMode = 20},

            new Signalflow { DialogId = "PdIdCurrentLimitation", MotorControlMode = 6, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdCurrentLimitation", MotorControlMode = 6, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdCurrentLimitation", MotorControlMode = 7, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdCurrentLimitation", MotorControlMode = 7, ActualControlMode = 10},

                        
            new Signalflow { DialogId = "PdIdOscillationDamping", MotorControlMode = 6, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdOscillationDamping", MotorControlMode = 6, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdOscillationDamping", MotorControlMode = 7, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdOscillationDamping", MotorControlMode = 7, ActualControlMode = 10},

            new Signalflow { DialogId = "PdIdMotorPositionController", MotorControlMode = 1, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdMotorPositionController", MotorControlMode = 2, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdMotorPositionController", MotorControlMode = 3, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdMotorPositionController", MotorControlMode = 4, ActualControlMode = 0},

            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 1, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 1, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 1, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 2, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 2, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 2, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 3, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 3, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 3, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 4, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 4, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdSpeedController", MotorControlMode = 4, ActualControlMode = 10},
            
            new Signalflow { DialogId = "PdIdVfCharacteristic", MotorControlMode = 6, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdVfCharacteristic", MotorControlMode = 6, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdVfCharacteristic", MotorControlMode = 7, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdVfCharacteristic", MotorControlMode = 7, ActualControlMode = 10},

            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 2, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 2, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 2, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 2, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 4, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 4, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 4, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdFieldOrientedControlAsm", MotorControlMode = 4, ActualControlMode = 20},

            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 1, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 1, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 1, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 1, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 3, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 3, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 3, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdFieldOrientedControlSm", MotorControlMode = 3, ActualControlMode = 20},

            new Signalflow { DialogId = "PdIdPwmDcBrakingFlyingRestart", MotorControlMode = 6, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdPwmDcBrakingFlyingRestart", MotorControlMode = 6, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdPwmDcBrakingFlyingRestart", MotorControlMode = 7, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdPwmDcBrakingFlyingRestart", MotorControlMode = 7, ActualControlMode = 10},

            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 2, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 2, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 2, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 2, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 4, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 4, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 4, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdMotorModelAsm", MotorControlMode = 4, ActualControlMode = 20},

            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 1, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 1, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 1, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 1, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 3, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 3, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 3, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdMotorModelSm", MotorControlMode = 3, ActualControlMode = 20},


            new Signalflow { DialogId = "PdIdInterpolationLoadPositionVelocityControl", MotorControlMode = 1, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdInterpolationLoadPositionVelocityControl", MotorControlMode = 1, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdInterpolationLoadPositionVelocityControl", MotorControlMode = 2, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdInterpolationLoadPositionVelocityControl", MotorControlMode = 2, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdInterpolationLoadPositionVelocityControl", MotorControlMode = 3, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdInterpolationLoadPositionVelocityControl", MotorControlMode = 3, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdInterpolationLoadPositionVelocityControl", MotorControlMode = 4, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdInterpolationLoadPositionVelocityControl", MotorControlMode = 4, ActualControlMode = 10},

            new Signalflow { DialogId = "PdIdInterpolationMotorPositionControl", MotorControlMode = 1, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdInterpolationMotorPositionControl", MotorControlMode = 2, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdInterpolationMotorPositionControl", MotorControlMode = 3, ActualControlMode = 0},
            new Signalflow { DialogId = "PdIdInterpolationMotorPositionControl", MotorControlMode = 4, ActualControlMode = 0},

            new Signalflow { DialogId = "PdIdInterpolationTorqueControl", MotorControlMode = 1, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdInterpolationTorqueControl", MotorControlMode = 2, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdInterpolationTorqueControl", MotorControlMode = 3, ActualControlMode = 20},
            new Signalflow { DialogId = "PdIdInterpolationTorqueControl", MotorControlMode = 4, ActualControlMode = 20},

            new Signalflow { DialogId = "PdIdInterpolationVFControl", MotorControlMode = 6, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdInterpolationVFControl", MotorControlMode = 6, ActualControlMode = 10},
            new Signalflow { DialogId = "PdIdInterpolationVFControl", MotorControlMode = 7, ActualControlMode = 1},
            new Signalflow { DialogId = "PdIdInterpolationVFControl", MotorControlMode = 7, ActualControlMode = 10}


        };

    }
}
