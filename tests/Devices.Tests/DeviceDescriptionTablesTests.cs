/*
 * Each test builds a ParameterSetFacade from the parameter that was set (code, subcode and value)
 * and adds other entries through its indexer. It then calls a static Config method of one table's
 * dependency class and checks the values the method wrote. Reading an entry that was never written
 * gives null, as the last test shows.
 */
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// The dependency methods of the device-description tables, called as the parameter manager
    /// calls them: with the facade of the parameter that was set.
    /// </summary>
    public class DeviceDescriptionTablesTests
    {
        [Fact]
        public void BaseLineControlModeRoutesItsSignalsInTheSameParameterSet()
        {
            var set = new ParameterSetFacade(3007, 0, 10d);
            // It is set to 55 beforehand so the test can see Config7 clear it to 0.
            set[3701, 9] = 55d;

            Dep8400BaseLine.Dep8400BaseLine.Config7(set);

            // The value 10 of code 3007 is copied to 3700/1, and the routing entry 3621/6 is set
            // to 63.
            Assert.Equal(10d, set[3700, 1]);
            Assert.Equal(63d, set[3621, 6]);
            Assert.Equal(0d, set[3701, 9]);
        }

        [Fact]
        public void BaseLineControlModeWithoutRoutingClearsTheEarlierModesRouting()
        {
            var set = new ParameterSetFacade(3007, 0, 0d);
            set[3700, 5] = 30d;

            Dep8400BaseLine.Dep8400BaseLine.Config7(set);

            Assert.Equal(0d, set[3700, 5]);
        }

        [Fact]
        public void BaseLineV2StatusWordTopBitSetsItsFlag()
        {
            // 2147483653 is 2^31 + 5, so bit 31 is set. Config354 turns that into 1 at 389/2.
            var set = new ParameterSetFacade(354, 2, 2147483653d);

            Dep8400BaseLineV2.Dep8400BaseLine.Config354(set);

            Assert.Equal(1d, set[389, 2]);
        }

        [Fact]
        public void StateLineMotorProfileIsLoadedFromTheTable()
        {
            // Selecting 1000 in code 5 loads the table entry 151 into 455/1.
            var set = new ParameterSetFacade(5, 0, 1000d);

            Dep8400StateLine.Dep8400StateLine.Config5(set);

            Assert.Equal(151d, set[455, 1]);
        }

        [Fact]
        public void StateLineProfileChangeClearsTheListCodesOfTheEarlierProfile()
        {
            var first = new ParameterSetFacade(5, 0, 1000d);
            // The values the first call wrote are copied into a new set, so the second call sees
            // profile 1000's codes as already loaded when the selection changes to 10.
            Dep8400StateLine.Dep8400StateLine.Config5(first);
            var set = new ParameterSetFacade(5, 0, 10d);
            foreach (var value in first.Values)
                set.Values[value.Key] = value.Value;

            Dep8400StateLine.Dep8400StateLine.Config5(set);

            Assert.Equal(0d, set[705, 15]);
            Assert.Equal(0d, set[706, 20]);
        }

        [Fact]
        public void ProtecStateLineMotorProfileIsLoadedInTheChangedSet()
        {
            // The codes here are the StateLine ones shifted by 3000 (5 becomes 3005 and 455
            // becomes 3455), and the same selection 1000 gives the same 151.
            var set = new ParameterSetFacade(3005, 0, 1000d);

            Dep8400ProtecStateLine.Dep8400ProtecStateLine.Config5(set);

            Assert.Equal(151d, set[3455, 1]);
        }

        [Fact]
        public void ProtecStateLineEditOfAPresetEntryInTheSecondBandResetsThePreset()
        {
            // The changed parameter is the list entry 3455/1, edited to 152 while preset 1000 is
            // selected. Config5 then resets the preset to 0.
            var set = new ParameterSetFacade(3455, 1, 152d);
            set[3005, 0] = 1000d;

            Dep8400ProtecStateLine.Dep8400ProtecStateLine.Config5(set);

            Assert.Equal(0d, System.Convert.ToDouble(set[3005, 0]));
        }

        [Fact]
        public void ProtecHighLinePresetInfersTheDeviceTypeFromItsMarker()
        {
            var set = new ParameterSetFacade(7, 0, 10d);
            set[456, 1] = 1d;
            // With 456/1 at 1 and 458/3 at 150, Config7 with 10 writes 100 to 458/1 and 20000 to
            // 701/34.
            set[458, 3] = 150d;

            Dep8400ProtecHighLine.Dep8400ProtecHighLine.Config7(set);

            Assert.Equal(100d, set[458, 1]);
            Assert.Equal(20000d, set[701, 34]);
        }

        [Fact]
        public void ProtecHighLineSelection1000WithPreset14KeepsEveryEntryOfTheList()
        {
            // This is the mirror of the next test: here the selection 1000 changes while the
            // preset is 14. Both orders must keep 106, 17 and 150 at 458/7, 8 and 10.
            var set = new ParameterSetFacade(5, 0, 1000d);
            set[7, 0] = 14d;

            Dep8400ProtecHighLine.Dep8400ProtecHighLine.Config5(set);

            Assert.Equal(106d, set[458, 7]);
            Assert.Equal(17d, set[458, 8]);
            Assert.Equal(150d, set[458, 10]);
        }

        [Fact]
        public void ProtecHighLinePreset14ForDevice1000KeepsEveryEntryOfTheList()
        {
            var set = new ParameterSetFacade(7, 0, 14d);
            set[5, 0] = 1000d;

            Dep8400ProtecHighLine.Dep8400ProtecHighLine.Config7(set);

            Assert.Equal(106d, set[458, 7]);
            Assert.Equal(17d, set[458, 8]);
            Assert.Equal(150d, set[458, 10]);
        }

        [Fact]
        public void HighLinePresetFollowsTheSelectedDevice()
        {
            var set = new ParameterSetFacade(7, 0, 10d);
            set[5, 0] = 1000d;

            Dep8400HighLine.Dep8400HighLine.Config7(set);

            Assert.Equal(100d, set[458, 1]);
            Assert.Equal(1003d, set[620, 1]);
        }

        [Fact]
        public void MotecMotorNumberLoadsTheNameplateAndMarksIt()
        {
            var set = new ParameterSetFacade(3086, 0, 1241d);
            // The earlier value 5 becomes 32773, which is 32768 + 5: bit 15 is added and the low
            // bits are kept.
            set[3143, 0] = 5d;

            Dep8400motec.Dep8400motec.Config86(set);

            Assert.Equal(1277.7, set[3092, 0]);
            Assert.Equal(32773d, set[3143, 0]);
        }

        [Fact]
        public void I5xxGearIndexGivesTheMaximumVelocity()
        {
            // Code 13310 is index 0x2C01 mirrored below 24576; -119 is index 0x6076.
            var set = new ParameterSetFacade(13310, 4, 2d);
            set[13310, 6] = 10d;
            set[13435, 6] = 1d;

            Depi5xx.Depi5xx.Config2C01Sub4(set);

            // The third argument compares to 3 decimal places.
            Assert.Equal(47746.482, (double)set[-119, 0], 3);

            // An index of zero, entered or not yet set, gives no velocity.
            set = new ParameterSetFacade(13310, 4, 0d);
            set[13310, 6] = 10d;
            Depi5xx.Depi5xx.Config2C01Sub4(set);
            // The result is null and not 0: no velocity is written at all.
            Assert.Null(set[-119, 0]);
            set = new ParameterSetFacade(13310, 6, 10d);
            // Null stands for an index that was never set. Config2C01Sub6 runs because subindex 6
            // is the one that changed.
            set[13310, 4] = null;
            Depi5xx.Depi5xx.Config2C01Sub6(set);
            Assert.Null(set[-119, 0]);
        }
    }
}
