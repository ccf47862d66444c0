/*
 * Exercises the motor description editor's property view models, validators and the package
 * builder lookup, each fact building its objects directly and checking values, dirty flags and
 * error texts. A property is fed its initial value through InititalValueFromLXD or its
 * constructor, edited through Value, and committed with EndEdit, which is where dirty tracking and
 * rollback of invalid edits show up. The last fact needs the engineering system started in the
 * order Initialize, RegisterComponents, Startup before the builder can be read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
using Lanrovel.MotorDescriptionEditor.ViewModel;
using Lanrovel.MotorDescriptionEditor.ViewModel.PropertyImplementations;
using Lanrovel.MotorDescriptionEditor.ViewModel.Validator;
using Xunit;

namespace MotorEditor.Tests
{
    public class MotorDescriptionEditorTests
    {
        public MotorDescriptionEditorTests()
        {
            // xUnit creates a new instance for each fact, so both settings are reset to the
            // invariant culture before every test; the expected strings such as "2.50" and "10.01"
            // use a point as the decimal separator.
            CultureSettings.RegionalSettings = CultureInfo.InvariantCulture;
            CultureSettings.Language = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void EditedRatedCurrentIsCheckedAgainstItsSettingsAndAnInvalidEditIsRolledBack()
        {
            // The predicate decides whether the property is mandatory (the watermark fact shows
            // true gives "Mandatory"); here it always answers true.
            var current = new DecimalProperty("Motor", "RatedCurrent", "RatedCurrent", p => true);
            // The test expects the initial "2.5" to be shown with two decimals as "2.50" and not
            // to count as an edit.
            current.InititalValueFromLXD = "2.5";

            // None of these texts is passed in; the test expects them to come from the settings
            // found under the RatedCurrent key.
            Assert.Equal("Rated current", current.DisplayName);
            Assert.Equal("A", current.Unit);
            Assert.Equal("0 ... 10000", current.ValueRange);
            Assert.Equal("2.50", current.Value);
            Assert.False(current.IsDirty);

            // A committed value that differs from the initial one makes the property dirty.
            current.Value = "3.25";
            current.EndEdit();
            Assert.True(current.IsDirty);

            // The indexer with the column name "Value" gives the current error text; 20000 is
            // above the upper bound of 10000.
            current.Value = "20000";
            Assert.Equal("Rated current must be in the range 0 ... 10000.", current["Value"]);
            // 3.255 has three decimals against a limit of two, and its message replaces the range
            // message, so only the latest check is reported.
            current.Value = "3.255";
            Assert.Equal("Rated current allows at most 2 digits after the decimal point.", current["Value"]);
            // Committing an invalid value rolls back to the last committed value, 3.25, not to the
            // initial 2.50.
            current.EndEdit();
            Assert.Equal("3.25", current.Value);

            // Dirtiness is judged against the initial value, so going back to "2.50" clears it.
            current.Value = "2.50";
            current.EndEdit();
            Assert.False(current.IsDirty);
        }

        [Fact]
        public void InitialValueFromTheDescriptionFileIsTakenOnceAndOnlyWhenValid()
        {
            var voltage = new DecimalProperty("Motor", "RatedVoltage", "RatedVoltage", p => true);

            // 5000 is outside the voltage range of 0 ... 1000, so the value is refused and the
            // getter still gives null.
            voltage.InititalValueFromLXD = "5000";
            Assert.Null(voltage.InititalValueFromLXD);

            // Unlike rated current, no decimals are added here, so the shown format depends on the
            // property's settings.
            voltage.InititalValueFromLXD = "400";
            Assert.Equal("400", voltage.Value);
            // After one accepted value, any further assignment throws.
            Assert.Throws<InvalidOperationException>(() => voltage.InititalValueFromLXD = "230");
        }

        [Fact]
        public void PackageValidationReportsTheFirstInvalidGroupAndStops()
        {
            var package = new Package();
            // The fifth argument is the initial value; both values are out of range.
            var voltage = new DecimalProperty("Motor", "RatedVoltage", "RatedVoltage", p => true, "5000");
            var speed = new DecimalProperty("Motor", "RatedSpeed", "RatedSpeed", p => true, "200000");
            package.GetPropertyGroup("PropertyGroup_CommonData").Add(voltage);
            package.GetPropertyGroup("PropertyGroup_EquivalentCircuit").Add(speed);

            Assert.False(package.Validate(true));

            // Validation stops at the first invalid group, so the speed property in the later
            // group is never checked and carries no error.
            Assert.True(voltage.HasErrors);
            // The error is filed under "Name", not "Value".
            Assert.Equal("Rated voltage must be in the range 0 ... 1000.", voltage.GetErrors("Name").Cast<string>().Single());
            Assert.False(speed.HasErrors);
            // Adding a property to a group sets its Group back-reference.
            Assert.Same(package.GetPropertyGroup("PropertyGroup_CommonData"), voltage.Group);
        }

        [Fact]
        public void MandatoryWatermarkFollowsTheDependency()
        {
            var frequency = new DecimalProperty("Motor", "RatedFrequency", "RatedFrequency", p => false);
            // Here the fifth argument is the dependency; the predicate makes speed mandatory once
            // frequency has a value.
            var speed = new DecimalProperty("Motor", "RatedSpeed", "RatedSpeed", p => ((Property)p).Dependency.Value != null, frequency);
            var changed = new List<string>();
            speed.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Assert.Equal("Optional", speed.WaterMarkText);
            // Setting the dependency must raise WaterMarkText on the dependent property, not only
            // on frequency itself.
            frequency.Value = "50";

            Assert.Contains("WaterMarkText", changed);
            Assert.Equal("Mandatory", speed.WaterMarkText);
        }

        [Fact]
        public void SelectedEntryBecomesTheStoredValue()
        {
            // Each entry pairs a display text with a stored value; the initial "ASM" is the first
            // entry's stored value.
            var type = new SelectionProperty("Motor", "MotorType", "MotorType", p => true, "ASM")
            {
                SelectionList = new List<StringPropertyType> { new StringPropertyType("Asynchronous", "ASM"), new StringPropertyType("Synchronous", "SM") },
            };

            // Committing the second entry stores its value "SM", which differs from "ASM" and so
            // makes the property dirty.
            type.SelectedPropertyValue = type.SelectionList[1];
            type.EndEdit();

            Assert.Equal("SM", type.Value);
            Assert.True(type.IsDirty);
        }

        [Fact]
        public void UserPackageIdMustNotBeEmptyAndConfirmClosesTheWindow()
        {
            var viewModel = new EditUserPackageIdViewModel("MyMotor");
            var closed = 0;
            viewModel.CloseWindow += (s, e) => closed++;

            Assert.Equal("MyMotor", viewModel.UserPackageId.Value);
            // The message asks for at least one character, so whitespace-only text counts as empty
            // after trimming.
            viewModel.UserPackageId.Value = "  ";
            Assert.False(viewModel.UserPackageId.Validate());
            Assert.Equal("User package ID needs at least 1 characters.", viewModel.UserPackageId.ErrorString);

            // Both commands close the window, even while the ID is invalid, so the counter reaches
            // 2.
            viewModel.OkCommand.Execute(null);
            viewModel.CancelCommand.Execute(null);
            Assert.Equal(2, closed);
        }

        [Fact]
        public void NumericRulesCountTrailingZerosAndIncludeBothBounds()
        {
            string message;
            // The digit count is taken from the text: "1.50" has two decimals and fails a limit of
            // one, while "1.5" passes although both are the same number.
            Assert.False(new DigitsAfterDecimalPointValidator(1).Validate("1.50", out message));
            Assert.Equal("allows at most 1 digits after the decimal point.", message);
            Assert.True(new DigitsAfterDecimalPointValidator(1).Validate("1.5", out message));

            var range = new RangeValidator(0, 10, 0);
            // Both bounds are inclusive: 10 passes, 10.01 fails.
            Assert.True(range.Validate("10", out message));
            Assert.False(range.Validate("10.01", out message));
            // Text that is not a number fails without any message.
            Assert.False(range.Validate("ten", out message));
            Assert.Null(message);
        }

        [Fact]
        public void ANegativeValueWithDecimalsIsCheckedAgainstANegativeMinimum()
        {
            var range = new RangeValidator(-10, 10, 2);
            Assert.True(range.Validate("-2.5", out string message));
            // -10.5 lies below the minimum of -10.
            Assert.False(range.Validate("-10.5", out message));
            Assert.NotNull(message);
        }

        [Fact]
        public void TextRulesCompareTheTrimmedText()
        {
            string message;
            // Input is trimmed and compared without regard to case; the message quotes the trimmed
            // input, not the forbidden word.
            Assert.False(new ContentValidator("Motor").Validate("  motor ", out message));
            Assert.Equal("must not be \"motor\".", message);

            // The trimmed "ab" has two characters, below the minimum of three, though the raw text
            // has six.
            Assert.False(new StringLengthValidator(3, 5).Validate("  ab  ", out message));
            Assert.False(new StringLengthValidator(3, 5).Validate("abcdef", out message));
            Assert.Equal("allows at most 5 characters.", message);
        }

        [Fact]
        public void PackageBuilderComesFromTheRunningEngineeringSystem()
        {
            SystemManager.Initialize();
            SystemManager.RegisterComponents(typeof(Lanrovel.Implementations.PackageBuilder.PackageBuilder).Assembly);
            SystemManager.Startup();

            var builder = Les.PackageBuilder;

            Assert.IsType<Lanrovel.Implementations.PackageBuilder.PackageBuilder>(builder);
            // A second read gives the same instance, so the builder is held once the system has
            // started.
            Assert.Same(builder, Les.PackageBuilder);
        }
    }
}
