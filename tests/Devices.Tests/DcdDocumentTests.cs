/*
 * Each test writes a small DCD XML to a temp file with the DCD extension and reads it with
 * DcdReader. It then checks the typed values of the elements read, and deletes the file in a
 * finally block even when an assert fails. The second test also builds and changes elements in
 * code and checks how the element API answers on empty elements.
 */
using System.IO;
using DcdDocument;
using Xunit;

namespace Devices.Tests
{
    public class DcdDocumentTests
    {
        [Fact]
        public void ReaderBuildsTheDriveSolutionTheImportReads()
        {
            // The random file name keeps test runs from sharing a file, and the extension is the
            // one the reader's format expects.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + Dcd.DcdExtension);
            File.WriteAllText(path,
                "<DriveCommissioningData Format=\"1.0\"><DriveSolution>" +
                "<Supply Voltage=\"400\"/>" +
                "<Inverter><Type EncodedTypePattern=\"I55AE*\"><AdditionalSelector Name=\"Safety\" Value=\"STO\"/></Type>" +
                "<Settings><MotorMonitoring OverloadResponse=\"Fault\"/></Settings></Inverter>" +
                "<Motor><ThermalSensor Type=\"Pt1000\"/></Motor>" +
                "</DriveSolution></DriveCommissioningData>");
            try
            {
                var dcd = new DcdReader().Read(path, new ReaderOptions());

                // ReadFormat turns the root's Format attribute "1.0" into Version 1.0.
                Assert.Equal(new System.Version(1, 0), new DcdReader().ReadFormat(path));
                // The Voltage attribute text "400" comes back as the unsigned number 400u.
                Assert.Equal(400u, dcd.DriveSolution.Supply.VoltageValue);
                Assert.Equal("I55AE*", dcd.DriveSolution.Inverter.Type.EncodedTypePattern);
                // The additional selector is found by its Name attribute, "Safety", and gives its
                // Value, "STO".
                Assert.Equal("STO", dcd.DriveSolution.Inverter.Type.GetAdditionalSelectorValue("Safety"));
                Assert.Equal(MotorMonitoring.Response.Fault, dcd.DriveSolution.Inverter.Settings.MotorMonitoring.OverloadResponseValue);
                Assert.Equal(ThermalSensor.ThermalSensorValue.Pt1000, dcd.DriveSolution.Motor.ThermalSensor.TypeValue);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ElementsMadeInCodeAreFoundAndElementsWithoutChildrenOrAttributesAnswerPlainly()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + Dcd.DcdExtension);
            File.WriteAllText(path,
                "<DriveCommissioningData Format=\"1.0\"><DriveSolution><Supply Voltage=\"400\"/></DriveSolution></DriveCommissioningData>");
            try
            {
                var solution = new DcdReader().Read(path, new ReaderOptions()).DriveSolution;

                // A clone of the supply lands under the given parent with its attributes.
                var clone = (Supply)solution.Supply.CloneTo(solution);
                // After cloning, the solution holds two supplies: the original one and the clone.
                Assert.Equal(2, solution.GetChildren(Supply.ConstSupply).Count);
                Assert.Equal(400u, clone.VoltageValue);

                // A motor made in code carries its own element name.
                var motor = solution.CreateChild<Motor>();
                Assert.Same(motor, Assert.Single(solution.GetChildren<Motor>(Motor.ConstMotor)));

                // The new motor has neither children nor attributes.
                Assert.False(motor.HasChildren);
                Assert.False(motor.HasAttributes);
                Assert.False(motor.HasChild(OperatingPoint.ConstOperatingPoint));
                // When there are no children of that name, GetChildren returns null, not an empty
                // list.
                Assert.Null(motor.GetChildren(OperatingPoint.ConstOperatingPoint));
                // The clone sits under the solution and not under the motor, so the motor's index
                // for it is -1.
                Assert.Equal(-1, motor.IndexOfChild(clone));
                Assert.Null(motor.SelectSingleElement(new[] { OperatingPoint.ConstOperatingPoint }));
                // The motor has no Name attribute yet, and removing it anyway doesn't stop the
                // test.
                motor.RemoveAttribute("Name");
                motor.SetAttribute("Name", "M1");
                Assert.Equal("M1", motor.GetAttributeValue("Name"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
