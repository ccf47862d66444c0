/*
 * Defines a fixed set of integer slot values: NotUsed at -1, then Ordinal00000 through
 * Ordinal28800 in steps of 100, which makes 289 numbered slots whose five name digits equal their
 * value. A further 81 named members reuse the values of Ordinal12000 through Ordinal20000. They
 * take one slot each, in the same ascending order and with no gaps, so those slots can be reached
 * by number or by name. This using brings in ReleasedEnumMember, which every member carries. The
 * enum holds 371 names but only 290 distinct values.
 */
using PELTELOR.ElreVia.Core.Components;

#pragma warning disable 1591	// no XML documentation
namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// The underlying type is the default int, so every value from -1 to 28800 fits and any other
    /// int can still be cast in. Enum.IsDefined is true only for -1 and for the multiples of 100
    /// from 0 to 28800, because every alias lands on one of those values. An undefined value such
    /// as 150 formats through ToString as its plain number "150".
    /// </summary>
    public enum RegisterIdentifiersOrdinal
    {
        /// <summary>
        /// NotUsed is the only negative member, and no other name shares -1. A range check such as
        /// "value &gt;= Ordinal00000" therefore separates it from every real slot.
        /// </summary>
        [ReleasedEnumMember]
        NotUsed = -1,
        /// <summary>
        /// Ordinal00000 has value 0, so default(RegisterIdentifiersOrdinal), an unassigned field of
        /// this type and each element of a new array all hold Ordinal00000, not NotUsed. Code that
        /// needs an explicit "no slot" state has to assign NotUsed itself.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal00000 = 0,
        /// <summary>
        /// Consecutive slots differ by exactly 100, so value / 100 gives a slot's position counting
        /// Ordinal00000 as position 0. For example, 13400 / 100 = 134. Values between two slots,
        /// such as 101 to 199 here, have no name.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal00100 = 100,
        [ReleasedEnumMember]
        Ordinal00200 = 200,
        [ReleasedEnumMember]
        Ordinal00300 = 300,
        [ReleasedEnumMember]
        Ordinal00400 = 400,
        [ReleasedEnumMember]
        Ordinal00500 = 500,
        [ReleasedEnumMember]
        Ordinal00600 = 600,
        [ReleasedEnumMember]
        Ordinal00700 = 700,
        [ReleasedEnumMember]
        Ordinal00800 = 800,
        [ReleasedEnumMember]
        Ordinal00900 = 900,
        /// <summary>
        /// The name digits are zero padded to five places, so string order of these names matches
        /// numeric order. For example, "Ordinal00900" sorts before "Ordinal01000" just as 900 is
        /// less than 1000.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal01000 = 1000,
        [ReleasedEnumMember]
        Ordinal01100 = 1100,
        [ReleasedEnumMember]
        Ordinal01200 = 1200,
        [ReleasedEnumMember]
        Ordinal01300 = 1300,
        [ReleasedEnumMember]
        Ordinal01400 = 1400,
        [ReleasedEnumMember]
        Ordinal01500 = 1500,
        [ReleasedEnumMember]
        Ordinal01600 = 1600,
        [ReleasedEnumMember]
        Ordinal01700 = 1700,
        [ReleasedEnumMember]
        Ordinal01800 = 1800,
        [ReleasedEnumMember]
        Ordinal01900 = 1900,
        [ReleasedEnumMember]
        Ordinal02000 = 2000,
        [ReleasedEnumMember]
        Ordinal02100 = 2100,
        [ReleasedEnumMember]
        Ordinal02200 = 2200,
        [ReleasedEnumMember]
        Ordinal02300 = 2300,
        [ReleasedEnumMember]
        Ordinal02400 = 2400,
        [ReleasedEnumMember]
        Ordinal02500 = 2500,
        [ReleasedEnumMember]
        Ordinal02600 = 2600,
        [ReleasedEnumMember]
        Ordinal02700 = 2700,
        [ReleasedEnumMember]
        Ordinal02800 = 2800,
        [ReleasedEnumMember]
        Ordinal02900 = 2900,
        [ReleasedEnumMember]
        Ordinal03000 = 3000,
        [ReleasedEnumMember]
        Ordinal03100 = 3100,
        [ReleasedEnumMember]
        Ordinal03200 = 3200,
        [ReleasedEnumMember]
        Ordinal03300 = 3300,
        [ReleasedEnumMember]
        Ordinal03400 = 3400,
        [ReleasedEnumMember]
        Ordinal03500 = 3500,
        [ReleasedEnumMember]
        Ordinal03600 = 3600,
        [ReleasedEnumMember]
        Ordinal03700 = 3700,
        [ReleasedEnumMember]
        Ordinal03800 = 3800,
        [ReleasedEnumMember]
        Ordinal03900 = 3900,
        [ReleasedEnumMember]
        Ordinal04000 = 4000,
        [ReleasedEnumMember]
        Ordinal04100 = 4100,
        [ReleasedEnumMember]
        Ordinal04200 = 4200,
        [ReleasedEnumMember]
        Ordinal04300 = 4300,
        [ReleasedEnumMember]
        Ordinal04400 = 4400,
        [ReleasedEnumMember]
        Ordinal04500 = 4500,
        [ReleasedEnumMember]
        Ordinal04600 = 4600,
        [ReleasedEnumMember]
        Ordinal04700 = 4700,
        [ReleasedEnumMember]
        Ordinal04800 = 4800,
        [ReleasedEnumMember]
        Ordinal04900 = 4900,
        [ReleasedEnumMember]
        Ordinal05000 = 5000,
        [ReleasedEnumMember]
        Ordinal05100 = 5100,
        [ReleasedEnumMember]
        Ordinal05200 = 5200,
        [ReleasedEnumMember]
        Ordinal05300 = 5300,
        [ReleasedEnumMember]
        Ordinal05400 = 5400,
        [ReleasedEnumMember]
        Ordinal05500 = 5500,
        [ReleasedEnumMember]
        Ordinal05600 = 5600,
        [ReleasedEnumMember]
        Ordinal05700 = 5700,
        [ReleasedEnumMember]
        Ordinal05800 = 5800,
        [ReleasedEnumMember]
        Ordinal05900 = 5900,
        [ReleasedEnumMember]
        Ordinal06000 = 6000,
        [ReleasedEnumMember]
        Ordinal06100 = 6100,
        [ReleasedEnumMember]
        Ordinal06200 = 6200,
        [ReleasedEnumMember]
        Ordinal06300 = 6300,
        [ReleasedEnumMember]
        Ordinal06400 = 6400,
        [ReleasedEnumMember]
        Ordinal06500 = 6500,
        [ReleasedEnumMember]
        Ordinal06600 = 6600,
        [ReleasedEnumMember]
        Ordinal06700 = 6700,
        [ReleasedEnumMember]
        Ordinal06800 = 6800,
        [ReleasedEnumMember]
        Ordinal06900 = 6900,
        [ReleasedEnumMember]
        Ordinal07000 = 7000,
        [ReleasedEnumMember]
        Ordinal07100 = 7100,
        [ReleasedEnumMember]
        Ordinal07200 = 7200,
        [ReleasedEnumMember]
        Ordinal07300 = 7300,
        [ReleasedEnumMember]
        Ordinal07400 = 7400,
        [ReleasedEnumMember]
        Ordinal07500 = 7500,
        [ReleasedEnumMember]
        Ordinal07600 = 7600,
        [ReleasedEnumMember]
        Ordinal07700 = 7700,
        [ReleasedEnumMember]
        Ordinal07800 = 7800,
        [ReleasedEnumMember]
        Ordinal07900 = 7900,
        [ReleasedEnumMember]
        Ordinal08000 = 8000,
        [ReleasedEnumMember]
        Ordinal08100 = 8100,
        [ReleasedEnumMember]
        Ordinal08200 = 8200,
        [ReleasedEnumMember]
        Ordinal08300 = 8300,
        [ReleasedEnumMember]
        Ordinal08400 = 8400,
        [ReleasedEnumMember]
        Ordinal08500 = 8500,
        [ReleasedEnumMember]
        Ordinal08600 = 8600,
        [ReleasedEnumMember]
        Ordinal08700 = 8700,
        [ReleasedEnumMember]
        Ordinal08800 = 8800,
        [ReleasedEnumMember]
        Ordinal08900 = 8900,
        [ReleasedEnumMember]
        Ordinal09000 = 9000,
        [ReleasedEnumMember]
        Ordinal09100 = 9100,
        [ReleasedEnumMember]
        Ordinal09200 = 9200,
        [ReleasedEnumMember]
        Ordinal09300 = 9300,
        [ReleasedEnumMember]
        Ordinal09400 = 9400,
        [ReleasedEnumMember]
        Ordinal09500 = 9500,
        [ReleasedEnumMember]
        Ordinal09600 = 9600,
        [ReleasedEnumMember]
        Ordinal09700 = 9700,
        [ReleasedEnumMember]
        Ordinal09800 = 9800,
        [ReleasedEnumMember]
        Ordinal09900 = 9900,
        /// <summary>
        /// This is the first value where the leading padded digit is non-zero. Thanks to the
        /// padding, "Ordinal09900" still sorts before "Ordinal10000" as a string, which keeps a
        /// name-sorted list in value order.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal10000 = 10000,
        [ReleasedEnumMember]
        Ordinal10100 = 10100,
        [ReleasedEnumMember]
        Ordinal10200 = 10200,
        [ReleasedEnumMember]
        Ordinal10300 = 10300,
        [ReleasedEnumMember]
        Ordinal10400 = 10400,
        [ReleasedEnumMember]
        Ordinal10500 = 10500,
        [ReleasedEnumMember]
        Ordinal10600 = 10600,
        [ReleasedEnumMember]
        Ordinal10700 = 10700,
        [ReleasedEnumMember]
        Ordinal10800 = 10800,
        [ReleasedEnumMember]
        Ordinal10900 = 10900,
        [ReleasedEnumMember]
        Ordinal11000 = 11000,
        [ReleasedEnumMember]
        Ordinal11100 = 11100,
        [ReleasedEnumMember]
        Ordinal11200 = 11200,
        [ReleasedEnumMember]
        Ordinal11300 = 11300,
        [ReleasedEnumMember]
        Ordinal11400 = 11400,
        [ReleasedEnumMember]
        Ordinal11500 = 11500,
        [ReleasedEnumMember]
        Ordinal11600 = 11600,
        [ReleasedEnumMember]
        Ordinal11700 = 11700,
        [ReleasedEnumMember]
        Ordinal11800 = 11800,
        /// <summary>
        /// Ordinal11900 is the last of the 120 slots from 0 to 11900 that have only their numeric
        /// name. That count follows from 11900 / 100 + 1 = 120.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal11900 = 11900,
        /// <summary>
        /// Ordinal12000 is the first slot that a named member below also points at, as
        /// SysTimeRtc_ISysTimeDate4. From here up to Ordinal20000 each value has two names.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal12000 = 12000,
        [ReleasedEnumMember]
        Ordinal12100 = 12100,
        [ReleasedEnumMember]
        Ordinal12200 = 12200,
        [ReleasedEnumMember]
        Ordinal12300 = 12300,
        [ReleasedEnumMember]
        Ordinal12400 = 12400,
        [ReleasedEnumMember]
        Ordinal12500 = 12500,
        [ReleasedEnumMember]
        Ordinal12600 = 12600,
        [ReleasedEnumMember]
        Ordinal12700 = 12700,
        [ReleasedEnumMember]
        Ordinal12800 = 12800,
        [ReleasedEnumMember]
        Ordinal12900 = 12900,
        [ReleasedEnumMember]
        Ordinal13000 = 13000,
        [ReleasedEnumMember]
        Ordinal13100 = 13100,
        [ReleasedEnumMember]
        Ordinal13200 = 13200,
        [ReleasedEnumMember]
        Ordinal13300 = 13300,
        [ReleasedEnumMember]
        Ordinal13400 = 13400,
        [ReleasedEnumMember]
        Ordinal13500 = 13500,
        [ReleasedEnumMember]
        Ordinal13600 = 13600,
        [ReleasedEnumMember]
        Ordinal13700 = 13700,
        [ReleasedEnumMember]
        Ordinal13800 = 13800,
        [ReleasedEnumMember]
        Ordinal13900 = 13900,
        [ReleasedEnumMember]
        Ordinal14000 = 14000,
        [ReleasedEnumMember]
        Ordinal14100 = 14100,
        [ReleasedEnumMember]
        Ordinal14200 = 14200,
        [ReleasedEnumMember]
        Ordinal14300 = 14300,
        [ReleasedEnumMember]
        Ordinal14400 = 14400,
        [ReleasedEnumMember]
        Ordinal14500 = 14500,
        [ReleasedEnumMember]
        Ordinal14600 = 14600,
        [ReleasedEnumMember]
        Ordinal14700 = 14700,
        [ReleasedEnumMember]
        Ordinal14800 = 14800,
        [ReleasedEnumMember]
        Ordinal14900 = 14900,
        [ReleasedEnumMember]
        Ordinal15000 = 15000,
        [ReleasedEnumMember]
        Ordinal15100 = 15100,
        [ReleasedEnumMember]
        Ordinal15200 = 15200,
        [ReleasedEnumMember]
        Ordinal15300 = 15300,
        [ReleasedEnumMember]
        Ordinal15400 = 15400,
        [ReleasedEnumMember]
        Ordinal15500 = 15500,
        [ReleasedEnumMember]
        Ordinal15600 = 15600,
        [ReleasedEnumMember]
        Ordinal15700 = 15700,
        [ReleasedEnumMember]
        Ordinal15800 = 15800,
        [ReleasedEnumMember]
        Ordinal15900 = 15900,
        /// <summary>
        /// Ordinal16000 is shared with VisuGenerated_ISysTimeDate. Changing this value would also
        /// change that alias, because the alias is defined by referring to this member.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal16000 = 16000,
        [ReleasedEnumMember]
        Ordinal16100 = 16100,
        [ReleasedEnumMember]
        Ordinal16200 = 16200,
        [ReleasedEnumMember]
        Ordinal16300 = 16300,
        [ReleasedEnumMember]
        Ordinal16400 = 16400,
        [ReleasedEnumMember]
        Ordinal16500 = 16500,
        [ReleasedEnumMember]
        Ordinal16600 = 16600,
        [ReleasedEnumMember]
        Ordinal16700 = 16700,
        [ReleasedEnumMember]
        Ordinal16800 = 16800,
        [ReleasedEnumMember]
        Ordinal16900 = 16900,
        [ReleasedEnumMember]
        Ordinal17000 = 17000,
        [ReleasedEnumMember]
        Ordinal17100 = 17100,
        [ReleasedEnumMember]
        Ordinal17200 = 17200,
        [ReleasedEnumMember]
        Ordinal17300 = 17300,
        [ReleasedEnumMember]
        Ordinal17400 = 17400,
        [ReleasedEnumMember]
        Ordinal17500 = 17500,
        [ReleasedEnumMember]
        Ordinal17600 = 17600,
        [ReleasedEnumMember]
        Ordinal17700 = 17700,
        [ReleasedEnumMember]
        Ordinal17800 = 17800,
        [ReleasedEnumMember]
        Ordinal17900 = 17900,
        [ReleasedEnumMember]
        Ordinal18000 = 18000,
        [ReleasedEnumMember]
        Ordinal18100 = 18100,
        [ReleasedEnumMember]
        Ordinal18200 = 18200,
        [ReleasedEnumMember]
        Ordinal18300 = 18300,
        [ReleasedEnumMember]
        Ordinal18400 = 18400,
        [ReleasedEnumMember]
        Ordinal18500 = 18500,
        [ReleasedEnumMember]
        Ordinal18600 = 18600,
        [ReleasedEnumMember]
        Ordinal18700 = 18700,
        [ReleasedEnumMember]
        Ordinal18800 = 18800,
        [ReleasedEnumMember]
        Ordinal18900 = 18900,
        [ReleasedEnumMember]
        Ordinal19000 = 19000,
        [ReleasedEnumMember]
        Ordinal19100 = 19100,
        [ReleasedEnumMember]
        Ordinal19200 = 19200,
        [ReleasedEnumMember]
        Ordinal19300 = 19300,
        [ReleasedEnumMember]
        Ordinal19400 = 19400,
        [ReleasedEnumMember]
        Ordinal19500 = 19500,
        [ReleasedEnumMember]
        Ordinal19600 = 19600,
        [ReleasedEnumMember]
        Ordinal19700 = 19700,
        [ReleasedEnumMember]
        Ordinal19800 = 19800,
        /// <summary>
        /// Ordinal19900 is shared with VisuGenerated_IVisualisationDialogIEC__RegOrdinal, the
        /// second-to-last alias.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal19900 = 19900,
        /// <summary>
        /// Ordinal20000 is the highest slot with a second name,
        /// VisuGenerated_IVisualisationDialogOutputWriter__RegOrdinal. Above it no alias points
        /// anywhere.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal20000 = 20000,
        /// <summary>
        /// Ordinal20100 through Ordinal28800 are 88 slots with only their numeric name, since
        /// (28800 - 20100) / 100 + 1 = 88. Together with the 120 slots below 12000 and the 81
        /// shared ones, this gives the 289 numbered slots.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal20100 = 20100,
        [ReleasedEnumMember]
        Ordinal20200 = 20200,
        [ReleasedEnumMember]
        Ordinal20300 = 20300,
        [ReleasedEnumMember]
        Ordinal20400 = 20400,
        [ReleasedEnumMember]
        Ordinal20500 = 20500,
        [ReleasedEnumMember]
        Ordinal20600 = 20600,
        [ReleasedEnumMember]
        Ordinal20700 = 20700,
        [ReleasedEnumMember]
        Ordinal20800 = 20800,
        [ReleasedEnumMember]
        Ordinal20900 = 20900,
        [ReleasedEnumMember]
        Ordinal21000 = 21000,
        [ReleasedEnumMember]
        Ordinal21100 = 21100,
        [ReleasedEnumMember]
        Ordinal21200 = 21200,
        [ReleasedEnumMember]
        Ordinal21300 = 21300,
        [ReleasedEnumMember]
        Ordinal21400 = 21400,
        [ReleasedEnumMember]
        Ordinal21500 = 21500,
        [ReleasedEnumMember]
        Ordinal21600 = 21600,
        [ReleasedEnumMember]
        Ordinal21700 = 21700,
        [ReleasedEnumMember]
        Ordinal21800 = 21800,
        [ReleasedEnumMember]
        Ordinal21900 = 21900,
        [ReleasedEnumMember]
        Ordinal22000 = 22000,
        [ReleasedEnumMember]
        Ordinal22100 = 22100,
        [ReleasedEnumMember]
        Ordinal22200 = 22200,
        [ReleasedEnumMember]
        Ordinal22300 = 22300,
        [ReleasedEnumMember]
        Ordinal22400 = 22400,
        [ReleasedEnumMember]
        Ordinal22500 = 22500,
        [ReleasedEnumMember]
        Ordinal22600 = 22600,
        [ReleasedEnumMember]
        Ordinal22700 = 22700,
        [ReleasedEnumMember]
        Ordinal22800 = 22800,
        [ReleasedEnumMember]
        Ordinal22900 = 22900,
        [ReleasedEnumMember]
        Ordinal23000 = 23000,
        [ReleasedEnumMember]
        Ordinal23100 = 23100,
        [ReleasedEnumMember]
        Ordinal23200 = 23200,
        [ReleasedEnumMember]
        Ordinal23300 = 23300,
        [ReleasedEnumMember]
        Ordinal23400 = 23400,
        [ReleasedEnumMember]
        Ordinal23500 = 23500,
        [ReleasedEnumMember]
        Ordinal23600 = 23600,
        [ReleasedEnumMember]
        Ordinal23700 = 23700,
        [ReleasedEnumMember]
        Ordinal23800 = 23800,
        [ReleasedEnumMember]
        Ordinal23900 = 23900,
        [ReleasedEnumMember]
        Ordinal24000 = 24000,
        [ReleasedEnumMember]
        Ordinal24100 = 24100,
        [ReleasedEnumMember]
        Ordinal24200 = 24200,
        [ReleasedEnumMember]
        Ordinal24300 = 24300,
        [ReleasedEnumMember]
        Ordinal24400 = 24400,
        [ReleasedEnumMember]
        Ordinal24500 = 24500,
        [ReleasedEnumMember]
        Ordinal24600 = 24600,
        [ReleasedEnumMember]
        Ordinal24700 = 24700,
        [ReleasedEnumMember]
        Ordinal24800 = 24800,
        [ReleasedEnumMember]
        Ordinal24900 = 24900,
        [ReleasedEnumMember]
        Ordinal25000 = 25000,
        [ReleasedEnumMember]
        Ordinal25100 = 25100,
        [ReleasedEnumMember]
        Ordinal25200 = 25200,
        [ReleasedEnumMember]
        Ordinal25300 = 25300,
        [ReleasedEnumMember]
        Ordinal25400 = 25400,
        [ReleasedEnumMember]
        Ordinal25500 = 25500,
        [ReleasedEnumMember]
        Ordinal25600 = 25600,
        [ReleasedEnumMember]
        Ordinal25700 = 25700,
        [ReleasedEnumMember]
        Ordinal25800 = 25800,
        [ReleasedEnumMember]
        Ordinal25900 = 25900,
        [ReleasedEnumMember]
        Ordinal26000 = 26000,
        [ReleasedEnumMember]
        Ordinal26100 = 26100,
        [ReleasedEnumMember]
        Ordinal26200 = 26200,
        [ReleasedEnumMember]
        Ordinal26300 = 26300,
        [ReleasedEnumMember]
        Ordinal26400 = 26400,
        [ReleasedEnumMember]
        Ordinal26500 = 26500,
        [ReleasedEnumMember]
        Ordinal26600 = 26600,
        [ReleasedEnumMember]
        Ordinal26700 = 26700,
        [ReleasedEnumMember]
        Ordinal26800 = 26800,
        [ReleasedEnumMember]
        Ordinal26900 = 26900,
        [ReleasedEnumMember]
        Ordinal27000 = 27000,
        [ReleasedEnumMember]
        Ordinal27100 = 27100,
        [ReleasedEnumMember]
        Ordinal27200 = 27200,
        [ReleasedEnumMember]
        Ordinal27300 = 27300,
        [ReleasedEnumMember]
        Ordinal27400 = 27400,
        [ReleasedEnumMember]
        Ordinal27500 = 27500,
        [ReleasedEnumMember]
        Ordinal27600 = 27600,
        [ReleasedEnumMember]
        Ordinal27700 = 27700,
        [ReleasedEnumMember]
        Ordinal27800 = 27800,
        [ReleasedEnumMember]
        Ordinal27900 = 27900,
        [ReleasedEnumMember]
        Ordinal28000 = 28000,
        [ReleasedEnumMember]
        Ordinal28100 = 28100,
        [ReleasedEnumMember]
        Ordinal28200 = 28200,
        [ReleasedEnumMember]
        Ordinal28300 = 28300,
        [ReleasedEnumMember]
        Ordinal28400 = 28400,
        [ReleasedEnumMember]
        Ordinal28500 = 28500,
        [ReleasedEnumMember]
        Ordinal28600 = 28600,
        [ReleasedEnumMember]
        Ordinal28700 = 28700,
        /// <summary>
        /// Ordinal28800 is the highest value in the enum. All named members below point at lower
        /// slots, so no member exceeds 28800.
        /// </summary>
        [ReleasedEnumMember]
        Ordinal28800 = 28800,
        // The names the generated visualization interfaces (170) give their slots, written against another version of
        // this enum: each stands for a slot above, one slot each, above those 170 gives by number (300 to 11300).
        [ReleasedEnumMember]
        SysTimeRtc_ISysTimeDate4 = Ordinal12000,
        /// <summary>
        /// Each alias is set to an Ordinal member rather than to a literal, so its value follows
        /// that member if the member changes. Parsing either name gives the same value. Because the
        /// value is shared, casting, equality, comparison and sorting cannot tell the alias from
        /// its numbered twin. ToString and Enum.GetName on a shared value may return either name,
        /// so code that stores names should not rely on which one comes back.
        /// </summary>
        [ReleasedEnumMember]
        VisuElemBase_IVisuFbAnalyzeTextVarsConverted = Ordinal12100,
        /// <summary>
        /// Aliases run in value order, one slot apart: VisuElemBase_IVisuFbAnalyzeTextVarsConverted
        /// is 12100, so this one is 12200 and the next is 12300. Inserting a name here without
        /// shifting the rest would make two aliases share one slot.
        /// </summary>
        [ReleasedEnumMember]
        VisuElemBase_IVisuFbInputBase2 = Ordinal12200,
        [ReleasedEnumMember]
        VisuElemBase_IVisuFbSimpleRectangleList = Ordinal12300,
        [ReleasedEnumMember]
        VisuElemBase_IVisuGeneratedAssemblyAccess = Ordinal12400,
        [ReleasedEnumMember]
        VisuElemBase_IVisuGeneratedAssemblyObjectFactory = Ordinal12500,
        [ReleasedEnumMember]
        VisuElemBase_IVisuGlobalContextAccess = Ordinal12600,
        [ReleasedEnumMember]
        VisuElemBase_IVisuGlobalContextAccess2 = Ordinal12700,
        [ReleasedEnumMember]
        VisuElemBase_IVisuGlobalContextAccess3 = Ordinal12800,
        [ReleasedEnumMember]
        VisuElemBase_IVisuGlobalContextAccess4 = Ordinal12900,
        [ReleasedEnumMember]
        VisuElemBase_IVisuGlobalContextAccess5 = Ordinal13000,
        [ReleasedEnumMember]
        VisuElemBase_IVisuGlobalContextAccess6 = Ordinal13100,
        [ReleasedEnumMember]
        VisuElemBase_IVisuGlobalContextAccess7 = Ordinal13200,
        [ReleasedEnumMember]
        VisuElemBase_IVisuGlobalContextProxy = Ordinal13300,
        /// <summary>
        /// VisuElemBase_IVisuGlobalContextProxy2 closes the VisuElemBase names. Fourteen of them
        /// occupy 12100 to 13400, since (13400 - 12100) / 100 + 1 = 14.
        /// </summary>
        [ReleasedEnumMember]
        VisuElemBase_IVisuGlobalContextProxy2 = Ordinal13400,
        /// <summary>
        /// The VisuGenerated names start here at 13500 and run to 20000, which is 66 names. A
        /// switch cannot list both an alias and its numbered twin as separate cases, because C#
        /// rejects two case labels with the same constant value.
        /// </summary>
        [ReleasedEnumMember]
        VisuGenerated_IFrameElementBase = Ordinal13500,
        [ReleasedEnumMember]
        VisuGenerated_IFrameManagerBase = Ordinal13600,
        [ReleasedEnumMember]
        VisuGenerated_IGeneratedElementObjectFactory = Ordinal13700,
        [ReleasedEnumMember]
        VisuGenerated_IGeneratedElementObjectFactory2 = Ordinal13800,
        [ReleasedEnumMember]
        VisuGenerated_IGeneratedPaintResult = Ordinal13900,
        [ReleasedEnumMember]
        VisuGenerated_IGeneratedPaintResult2 = Ordinal14000,
        /// <summary>
        /// The digit suffix on a name does not match its own value order or spacing. For example,
        /// VisuGenerated_IGeneratedVisualizationInstance is 14100 and
        /// VisuGenerated_IGeneratedVisualizationInstance2 is 14200, and only the referenced Ordinal
        /// member sets the number.
        /// </summary>
        [ReleasedEnumMember]
        VisuGenerated_IGeneratedVisualizationInstance = Ordinal14100,
        [ReleasedEnumMember]
        VisuGenerated_IGeneratedVisualizationInstance2 = Ordinal14200,
        [ReleasedEnumMember]
        VisuGenerated_IGenericAccess = Ordinal14300,
        [ReleasedEnumMember]
        VisuGenerated_IInputDelegate = Ordinal14400,
        [ReleasedEnumMember]
        VisuGenerated_IInternCommandManagerBase = Ordinal14500,
        [ReleasedEnumMember]
        VisuGenerated_ILanguageManager = Ordinal14600,
        [ReleasedEnumMember]
        VisuGenerated_ILanguageManager2 = Ordinal14700,
        [ReleasedEnumMember]
        VisuGenerated_IRequiredExternalMethods = Ordinal14800,
        [ReleasedEnumMember]
        VisuGenerated_IRequiredExternalMethods2 = Ordinal14900,
        [ReleasedEnumMember]
        VisuGenerated_IRequiredExternalMethods3 = Ordinal15000,
        [ReleasedEnumMember]
        VisuGenerated_IRequiredExternalMethods4 = Ordinal15100,
        [ReleasedEnumMember]
        VisuGenerated_IRequiredExternalMethods5 = Ordinal15200,
        [ReleasedEnumMember]
        VisuGenerated_IRequiredExternalMethods6 = Ordinal15300,
        [ReleasedEnumMember]
        VisuGenerated_IRequiredExternalMethods7 = Ordinal15400,
        [ReleasedEnumMember]
        VisuGenerated_IRequiredExternalMethods8 = Ordinal15500,
        [ReleasedEnumMember]
        VisuGenerated_IRequiredExternalMethods9 = Ordinal15600,
        [ReleasedEnumMember]
        VisuGenerated_IResettable = Ordinal15700,
        [ReleasedEnumMember]
        VisuGenerated_IStringApproxMeasurer = Ordinal15800,
        [ReleasedEnumMember]
        VisuGenerated_IStringApproxMeasurer2 = Ordinal15900,
        [ReleasedEnumMember]
        VisuGenerated_ISysTimeDate = Ordinal16000,
        [ReleasedEnumMember]
        VisuGenerated_ISysTimeDate3 = Ordinal16100,
        /// <summary>
        /// From here to the end, every name carries the "__RegOrdinal" suffix, which makes 39 names
        /// from 16200 to 20000. Earlier names do not have it, so searches by name must include the
        /// suffix for these slots.
        /// </summary>
        [ReleasedEnumMember]
        VisuGenerated_IVisuGlobalContextProxy3__RegOrdinal = Ordinal16200,
        [ReleasedEnumMember]
        VisuGenerated_IVisuGlobalContextProxy4__RegOrdinal = Ordinal16300,
        [ReleasedEnumMember]
        VisuGenerated_IVisuGlobalContextProxy5__RegOrdinal = Ordinal16400,
        [ReleasedEnumMember]
        VisuGenerated_IVisuGlobalContextProxy6__RegOrdinal = Ordinal16500,
        [ReleasedEnumMember]
        VisuGenerated_IVisuGlobalContextProxy7__RegOrdinal = Ordinal16600,
        [ReleasedEnumMember]
        VisuGenerated_IVisuGlobalContextProxy8__RegOrdinal = Ordinal16700,
        [ReleasedEnumMember]
        VisuGenerated_IVisuManagerBase__RegOrdinal = Ordinal16800,
        /// <summary>
        /// VisuGenerated_IVisuOnlineManager2__RegOrdinal takes 16900, one slot below the unsuffixed
        /// VisuGenerated_IVisuOnlineManager__RegOrdinal at 17000. The digit in a name therefore
        /// says nothing about which slot is lower.
        /// </summary>
        [ReleasedEnumMember]
        VisuGenerated_IVisuOnlineManager2__RegOrdinal = Ordinal16900,
        [ReleasedEnumMember]
        VisuGenerated_IVisuOnlineManager__RegOrdinal = Ordinal17000,
        /// <summary>
        /// VisuGenerated_IVisuOnlineVariable2, 3 and 4 take 17100 to 17300, and
        /// VisuGenerated_IVisuOnlineVariable__RegOrdinal follows at 17400. This repeats the pattern
        /// where the numbered forms come first.
        /// </summary>
        [ReleasedEnumMember]
        VisuGenerated_IVisuOnlineVariable2__RegOrdinal = Ordinal17100,
        [ReleasedEnumMember]
        VisuGenerated_IVisuOnlineVariable3__RegOrdinal = Ordinal17200,
        [ReleasedEnumMember]
        VisuGenerated_IVisuOnlineVariable4__RegOrdinal = Ordinal17300,
        [ReleasedEnumMember]
        VisuGenerated_IVisuOnlineVariable__RegOrdinal = Ordinal17400,
        [ReleasedEnumMember]
        VisuGenerated_IVisuSettingsMgr__RegOrdinal = Ordinal17500,
        [ReleasedEnumMember]
        VisuGenerated_IVisuStructClientData2__RegOrdinal = Ordinal17600,
        [ReleasedEnumMember]
        VisuGenerated_IVisuStructClientData__RegOrdinal = Ordinal17700,
        [ReleasedEnumMember]
        VisuGenerated_IVisuStructColors__RegOrdinal = Ordinal17800,
        [ReleasedEnumMember]
        VisuGenerated_IVisuStructDialogOutputInfoList__RegOrdinal = Ordinal17900,
        [ReleasedEnumMember]
        VisuGenerated_IVisuStructDialogOutputInfo__RegOrdinal = Ordinal18000,
        [ReleasedEnumMember]
        VisuGenerated_IVisuStructGlobalClientData2__RegOrdinal = Ordinal18100,
        [ReleasedEnumMember]
        VisuGenerated_IVisuStructGlobalClientData__RegOrdinal = Ordinal18200,
        [ReleasedEnumMember]
        VisuGenerated_IVisuStructPoint2__RegOrdinal = Ordinal18300,
        [ReleasedEnumMember]
        VisuGenerated_IVisuStructSimpleRectangle2__RegOrdinal = Ordinal18400,
        [ReleasedEnumMember]
        VisuGenerated_IVisuTextTranslator__RegOrdinal = Ordinal18500,
        [ReleasedEnumMember]
        VisuGenerated_IVisu_EditboxInput2__RegOrdinal = Ordinal18600,
        [ReleasedEnumMember]
        VisuGenerated_IVisu_EditboxInput__RegOrdinal = Ordinal18700,
        /// <summary>
        /// VisuGenerated_IVisu_InputChecks2__RegOrdinal is 18800 and the unnumbered
        /// VisuGenerated_IVisu_InputChecks__RegOrdinal is 18900. The same ordering applies to the
        /// EditboxInput pair at 18600 and 18700.
        /// </summary>
        [ReleasedEnumMember]
        VisuGenerated_IVisu_InputChecks2__RegOrdinal = Ordinal18800,
        [ReleasedEnumMember]
        VisuGenerated_IVisu_InputChecks__RegOrdinal = Ordinal18900,
        [ReleasedEnumMember]
        VisuGenerated_IVisu_InputData__RegOrdinal = Ordinal19000,
        [ReleasedEnumMember]
        VisuGenerated_IVisu_InternCommandParameters__RegOrdinal = Ordinal19100,
        [ReleasedEnumMember]
        VisuGenerated_IVisu_StructElementInfo__RegOrdinal = Ordinal19200,
        /// <summary>
        /// VisuGenerated_IVisualElementIEC2 and 3 take 19300 and 19400, and
        /// VisuGenerated_IVisualElementIEC__RegOrdinal takes 19500. Each value still comes only
        /// from its Ordinal reference.
        /// </summary>
        [ReleasedEnumMember]
        VisuGenerated_IVisualElementIEC2__RegOrdinal = Ordinal19300,
        [ReleasedEnumMember]
        VisuGenerated_IVisualElementIEC3__RegOrdinal = Ordinal19400,
        [ReleasedEnumMember]
        VisuGenerated_IVisualElementIEC__RegOrdinal = Ordinal19500,
        [ReleasedEnumMember]
        VisuGenerated_IVisualElementOfflineScalingIEC__RegOrdinal = Ordinal19600,
        [ReleasedEnumMember]
        VisuGenerated_IVisualElementStaticIEC__RegOrdinal = Ordinal19700,
        [ReleasedEnumMember]
        VisuGenerated_IVisualisationCallerInfo__RegOrdinal = Ordinal19800,
        [ReleasedEnumMember]
        VisuGenerated_IVisualisationDialogIEC__RegOrdinal = Ordinal19900,
        /// <summary>
        /// VisuGenerated_IVisualisationDialogOutputWriter__RegOrdinal is the last member and points
        /// at Ordinal20000. Casting it to int gives 20000, and casting 20000 back gives a value
        /// equal to both this name and Ordinal20000.
        /// </summary>
        [ReleasedEnumMember]
        VisuGenerated_IVisualisationDialogOutputWriter__RegOrdinal = Ordinal20000,
    }
}
#pragma warning restore 1591	// no XML documentation
