/*
 * Checks the encoded-type predicates of the add-in equator classes against previews that carry
 * nothing but an encoded type. The facts cover prefix matching, letter case, single variant codes,
 * family membership, and the refusal of empty, null or non-preview input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceApplication.Tests
{
    public class EncodedTypeEquatorTests
    {
        /// <summary>A device application preview as the add-ins receive it; only the encoded type is read.</summary>
        private sealed class Preview : IDeviceApplicationPreview
        {
            /// <summary>
            /// Every member except EncodedType returns null, zero or false, so each predicate can
            /// only decide by the encoded type.
            /// </summary>
            public Preview(string encodedType) { EncodedType = encodedType; }
            public string EncodedType { get; }
            public FileInfo File => null;
            public string PdbId => null;
            public string Name => null;
            public int ParameterCount => 0;
            public IDictionary<ParameterId, string> SoftwareIdentificationPatterns => null;
            public Version Version => null;
            public string DeviceProductName => null;
            public bool HasSafetyFiles => false;
            public ulong SafetyParameterChecksum => 0;
            public string GetProgramDescriptionProperty(string propertyName) => null;
            public string DevicePassword => null;
            public ConnectionInformation ConnectionInformation => null;
            public IDeviceDescription DeviceDescription => null;
        }

        [Fact]
        public void I750AndI900PrefixesMatchIgnoringCaseAndSafetyVariantsAreFamilyMembers()
        {
            Assert.True(Lanrovel.AddIn.DeviceI750Base.I750EncodedTypeEquator.IsI750(new Preview("690750010000")));
            // The lower-case letters at the end still match, so the comparison ignores case.
            Assert.True(Lanrovel.AddIn.DeviceI750Base.I750EncodedTypeEquator.IsI750ExtendedSafety(new Preview("69075003ab")));
            Assert.True(Lanrovel.AddIn.DeviceI750Base.I750EncodedTypeEquator.IsI750ExtendedSafety(new Preview("69075005")));
            Assert.False(Lanrovel.AddIn.DeviceI750Base.I750EncodedTypeEquator.IsI750ExtendedSafety(new Preview("69075001")));
            // An empty encoded type is not recognised.
            Assert.False(Lanrovel.AddIn.DeviceI750Base.I750EncodedTypeEquator.IsI750(new Preview("")));
            // IsI750 also accepts an argument that is not a preview, and answers false for it.
            Assert.False(Lanrovel.AddIn.DeviceI750Base.I750EncodedTypeEquator.IsI750("not a device"));

            // The I900 base's own I750 check knows only the advanced safety variant.
            Assert.True(Lanrovel.AddIn.DeviceI900Base.I750EncodedTypeEquator.IsI750AdvancedSafety(new Preview("69075005")));
            // The I900 base's check accepts only one variant code, which the I750 base's
            // extended-safety check also accepts.
            Assert.False(Lanrovel.AddIn.DeviceI900Base.I750EncodedTypeEquator.IsI750AdvancedSafety(new Preview("69075003")));
            Assert.True(Lanrovel.AddIn.DeviceI900Base.I900EncodedTypeEquator.IsI900ExtendedSafety(new Preview("1900#11x")));
            // The I900 extended-safety check refuses this shorter code while accepting the longer
            // one above.
            Assert.False(Lanrovel.AddIn.DeviceI900Base.I900EncodedTypeEquator.IsI900ExtendedSafety(new Preview("1900#10")));
        }

        [Fact]
        public void I700DoubleAxisNeedsTheExactCode()
        {
            // The I700 equator is used through an instance, whereas the I750 and I900 equators
            // above are called statically.
            var equator = new Lanrovel.AddIn.DeviceI700Base.I700EncodedTypeEquator();
            Assert.True(equator.IsI700(new Preview("690700AB")));
            Assert.True(equator.IsDoubleAxis(new Preview("69070002")));
            // One extra trailing digit makes the check fail, so the double-axis test compares the
            // whole code rather than a prefix.
            Assert.False(equator.IsDoubleAxis(new Preview("690700021")));
            // A null encoded type yields false instead of an exception.
            Assert.False(equator.IsI700(new Preview(null)));
        }
    }
}
