/*
 * Holds the wizard form's per-row records for its motor and encoder grids, the thermal sensor
 * option items, and a fixed-culture formatter.
 */
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Model;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Lanrovel.Gui.MotorAndEncoder
{
    public partial class WizardWithPresetValuesForm : Form
    {
        /// <summary>
        /// Created with useUserOverride false, so values use stock en-US formats and ignore the
        /// user's regional overrides.
        /// </summary>
        private static readonly CultureInfo CiEnUs = new CultureInfo("en-US", false);

        internal class MotorDataForDataGridView
        {
            internal int C86Code;
            internal string MotorName;
            internal double RatedPowerValue;
            internal IMotorDescriptionIndexEntry MotorDescriptionIndexEntry;
            internal DataGridViewRow DataGridViewRow;
        }

        internal class ThermalSensorOptionItem
        {
            internal string InternalOptionValue;
            internal string GuiText;

            /// <summary>
            /// List controls without a display member show an item through ToString, so users see
            /// GuiText while InternalOptionValue stays hidden.
            /// </summary>
            public override string ToString()
            {
                return GuiText;
            }
        }

        internal class EncoderDataForDataGridView
        {
            internal string Type;
            internal string EncoderInterface;
            internal uint IncrementsPerRevolution;
            internal UInt16 AbsoluteRevolutions;
            internal IEncoderDescription EncoderDescription;
            internal DataGridViewRow DataGridViewRow;
        }
    }
}
