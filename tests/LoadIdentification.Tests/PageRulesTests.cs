using System;
using System.Linq;
using System.Windows.Forms;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.GUI;
using LoadIdentificationAddIn.Interfaces;
using LoadIdentificationAddIn.Manager;
using LoadIdentificationAddIn.Tools;
using Moq;
using Xunit;

namespace LoadIdentification.Tests
{
    public class PageRulesTests
    {
        /// <summary>
        /// The speed box takes a whole speed above 0 up to the rated speed in rpm, or up to the
        /// maximum in units/s; a rejected box is marked.
        /// </summary>
        [Fact]
        public void UpdateSpeedBox_LimitsTheSpeedByItsUnit()
        {
            var unit = new ComboBox();
            unit.Items.AddRange(new object[] { "rpm", "units/s" });
            var box = new TextBox { Text = "3500" };

            unit.SelectedIndex = 0;
            Assert.False(ValueParser.UpdateSpeedBox(box, unit, 3000, 5000));
            Assert.NotEqual(System.Drawing.SystemColors.Window, box.BackColor);
            unit.SelectedIndex = 1;
            Assert.True(ValueParser.UpdateSpeedBox(box, unit, 3000, 5000));
            box.Text = "0";
            Assert.False(ValueParser.UpdateSpeedBox(box, unit, 3000, 5000));
        }

        /// <summary>
        /// The results panel calculates the speed controller from the Bode diagram for its default
        /// 60° phase margin at 20 Hz: the values the step stage runs with as the calculated ones.
        /// </summary>
        [Fact]
        public void SetPrbsData_IntegratorPlant_GivesTheControllerForTheDefaultMarginAndCrossover()
        {
            var manager = new IdentificationManager(Mock.Of<IIdentificationDevice>(), new PrbsManager9400());
            var results = new ResultsControl9400 { IdentManager = manager };
            double[] frequency = Enumerable.Range(1, 100).Select(i => (double)i).ToArray();

            results.SetPrbsData(new AnalysisResultPrbs
            {
                Frequency = frequency,
                Amplitude = frequency.Select(f => 20 * Math.Log10(1000 / (2 * Math.PI * f))).ToArray(),
                Phase = frequency.Select(f => -90.0).ToArray()
            });

            double omega = 2 * Math.PI * 20, tn = results.GetCalculatedTn();
            Assert.Equal(60.0, 90 - Math.Atan(1 / (omega * tn)) * 180 / Math.PI, 3);
            Assert.Equal(1.0, results.GetCalculatedVp() * Math.Sqrt(1 + 1 / Math.Pow(omega * tn, 2)) * 1000 / omega, 3);
        }
    }
}
