// Written for the build: the members the i750 motor feedback page calls that none of its parts holds, as the
// i900 page's siblings are (351's Basic/MotorFeedback/MotorFeedbackControl.Page.cs).
using System;
using System.Globalization;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.ParameterDialogs.Devicei750.Basic.MotorFeedback
{
    public partial class MotorFeedbackControl
    {
        /// <summary>The values of 0x2C40:0 that the page's panels Eq1 to Eq7 are named after.</summary>
        private enum MotorFeedbackProcessingType
        {
            SinCosAbsolute = 1,
            Resolver = 2,
            hallSensorsAndEncoderTracks = 3,
            Hall = 4,
            SinCosIncremental = 5,
            EncoderEnDat3 = 6,
            TemperatureSensor = 7
        }

        /// <summary>The feedback system the motor encoder value (0x2C42:16) stands for.</summary>
        private MotorFeedbackSystem ActiveMotorFeedbackSystem =>
            Enum.IsDefined(typeof(MotorFeedbackSystem), this.motorEncoderValue) ? (MotorFeedbackSystem)this.motorEncoderValue : MotorFeedbackSystem.NoneOrUnknown;

        private void GetFunctionOfTerminalX109(IParameterResult parameterResult)
        {
            try
            {
                this.functionOfTerminalX109 = Convert.ToByte(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                this.tracing?.Debug("Value conversion error related to: {0}", nameof(this.functionOfTerminalX109));
            }
        }

        /// <summary>The waiting level of the i²t identification (0x2C61:3) is shown where the device has a value for it.</summary>
        private void ShowI2tWaitingLevel(IParameterResult parameterResult)
        {
            this.parameterControl0x2C61Sub3.Visible = parameterResult?.ParameterValue?.Value != null && !parameterResult.HasError;
        }

        /// <summary>The EnDat 3 panel is offered where the device has its movement parameter 0x2C4C:7.</summary>
        private void ToggleofPanelsforEnDat3()
        {
            this.expandablePanelOctX109EnDat3.Visible = Defines.ExistsParameter(this.Device, new IndexId(0x2C4C, 7));
        }

        /// <summary>0x2DE1:1 value 10 opens the EnDat 3 panel, 11 the HIPERFACE DSL panel.</summary>
        private void UpdateEnDat3AndHiperfaceDslExpansionState()
        {
            this.expandablePanelOctX109EnDat3.IsExpanded = this.parameter2DE1Sub1Value == 10;
            this.expandablePanelOctX109HiperfaceDsl.IsExpanded = this.parameter2DE1Sub1Value == 11;
        }
    }
}
