/*
 * Keeps a parameter set consistent when one of two selectors changes, writing all values through
 * the dependency facade. For code 5, Config5 wipes code ranges, loads the matching Cfg table, then
 * fills the block picked by the stored code 7 and the new value; for any other code it re-checks
 * the current values against the active table and sets code 5 to the type or to 0. Config7 picks
 * the same blocks from a new code 7 and the table type, and zeroes code 7 for other codes. Both
 * treat each 3000-wide band alike, and every block ends by writing type plus state to code 8.
 */
using System;
using Lanrovel.Contracts.Dependencies;

namespace Dep8400ProtecStateLine
{
    /// <summary>
    /// Every member is static, so instances carry no state of their own. The two entry points are
    /// linked only through the facade: Config5 reads code 7, which Config7 sets back to 0 for any
    /// edit of another code, and Config7 reads code 5, which Config5 sets, checks and clears.
    /// </summary>
    public class Dep8400ProtecStateLine
    {
        /// <summary>
        /// Table loaded when code 5 is set to 1000. Each row gives code, sub-code, value and a
        /// fourth field, and Config5 writes the value to offset plus code at that sub-code, so the
        /// row (611, 36, 42000) lands at 3611/36 when code 3005 is edited. Each of the 23 numbers
        /// in the 455 rows reappears further down as a 2994 sub-code, and 2994/100 to 102 are there
        /// as well, so the two lists have to grow together. The else branch of Config5 also checks
        /// the stored values against these rows.
        /// </summary>
        private static CfgDat[] CfgDat1000 = {
            new CfgDat(455, 1, 151, 1),
            new CfgDat(455, 2,  73, 1),
            new CfgDat(455, 3,  62, 1),
            new CfgDat(455, 4,  63, 1),
            new CfgDat(455, 5, 250, 1),
            new CfgDat(455, 6,  51, 1),
            new CfgDat(455, 7,  52, 1),
            new CfgDat(455, 8,  68, 1),
            new CfgDat(455, 9,  43, 1),
            new CfgDat(455,10,  13, 1),
            new CfgDat(455,11,  36, 1),
            new CfgDat(455,12,  44, 1),
            new CfgDat(455,13,  33, 1),
            new CfgDat(455,14,  32, 1),
            new CfgDat(455,15,  23, 1),
            new CfgDat(455,16,  64, 1),
            new CfgDat(455,17,  69, 1),
            new CfgDat(455,18,  34, 1),
            new CfgDat(455,19,  66, 1),
            new CfgDat(455,20,  65, 1),
            new CfgDat(455,21,  54, 1),
            new CfgDat(455,22,  25, 1),
            new CfgDat(455,23, 152, 1),
            new CfgDat(456, 1,   1, 1),
            new CfgDat(611,36,42000, 1),
            new CfgDat(611,37,42001, 1),
            new CfgDat(611,33,32209, 1),
            new CfgDat(611,14,36003, 1),
            new CfgDat(611,15,42005, 1),
            new CfgDat(611,16,36005, 1),
            new CfgDat(611,17,42008, 1),
            new CfgDat(611,18,42009, 1),
            new CfgDat(611,19,42010, 1),
            new CfgDat(611,20,42011, 1),
            new CfgDat(611,21,42012, 1),
            new CfgDat(611,22,42013, 1),
            new CfgDat(611,23,42014, 1),
            new CfgDat(611,24,42015, 1),
            new CfgDat(611,27,32200, 1),
            new CfgDat(611,30,32202, 1),
            new CfgDat(611,31,32201, 1),
            new CfgDat(611,34,32203, 1),
            new CfgDat(611,73,42017, 1),
            new CfgDat(611,72,42018, 1),
            new CfgDat(611,74,42019, 1),
            new CfgDat(611,79,42003, 1),
            new CfgDat(611,80,42020, 1),
            new CfgDat(611,35,32206, 1),
            new CfgDat(611,67,32207, 1),
            new CfgDat(611,68,32208, 1),
            new CfgDat(611,13,42023, 1),
            new CfgDat(611,66,42024, 1),
            new CfgDat(611,63,42025, 1),
            new CfgDat(611,64,42026, 1),
            new CfgDat(611,65,42027, 1),
            new CfgDat(611,26,32023, 1),
            new CfgDat(611, 8,42004, 1),
            new CfgDat(611, 9,32024, 1),
            new CfgDat(611, 4,42028, 1),
            new CfgDat(611, 5,42029, 1),
            new CfgDat(611, 6,42030, 1),
            new CfgDat(611,100,42031, 1),
            new CfgDat(611,106,42032, 1),
            new CfgDat(611, 77,42033, 1),
            new CfgDat(611, 55,36010, 1),
            new CfgDat(611, 56,42002, 1),
            new CfgDat(611, 58,36011, 1),
            new CfgDat(611, 59,42007, 1),
            new CfgDat(611, 11,42034, 1),
            new CfgDat(611, 12,42035, 1),
            new CfgDat(611, 89,36004, 1),
            new CfgDat(611, 98,32214, 1),
            new CfgDat(706, 1,32101, 1),
            new CfgDat(706, 2,32106, 1),
            new CfgDat(706, 3,32110, 1),
            new CfgDat(706, 4,32022, 1),
            new CfgDat(706, 5,32112, 1),
            new CfgDat(706, 6,32113, 1),
            new CfgDat(706,18,32006, 1),
            new CfgDat(706,19,36016, 1),
            new CfgDat(706,10,36019, 1),
            new CfgDat(706,11,36020, 1),
            new CfgDat(706,12,36021, 1),
            new CfgDat(706,13,36022, 1),
            new CfgDat(706, 8,36012, 1),
            new CfgDat(706, 9,36017, 1),
            new CfgDat(706,14,32204, 1),
            new CfgDat(706,15,32205, 1),
            new CfgDat(706,16,36013, 1),
            new CfgDat(706,20,36014, 1),
            new CfgDat(706,21,36009, 1),
            new CfgDat(706,22,36025, 1),
            new CfgDat(610,37,42000, 1),
            new CfgDat(610,38,42001, 1),
            new CfgDat(610,28,42003, 1),
            new CfgDat(610,29,42002, 1),
            new CfgDat(610,62,42004, 1),
            new CfgDat(610,61,36025, 1),
            new CfgDat(610,80,42005, 1),
            new CfgDat(610,34,36019, 1),
            new CfgDat(610,36,36005, 1),
            new CfgDat(610,56,36096, 1),
            new CfgDat(610,12,42010, 1),
            new CfgDat(610,13,42011, 1),
            new CfgDat(610,57,42007, 1),
            new CfgDat(610,63,42017, 1),
            new CfgDat(610,72,36020, 1),
            new CfgDat(610,24,32201, 1),
            new CfgDat(610,22,32202, 1),
            new CfgDat(610,27,32203, 1),
            new CfgDat(610,31,42015, 1),
            new CfgDat(610,32,32209, 1),
            new CfgDat(610,81,36004, 1),
            new CfgDat(610,82,42012, 1),
            new CfgDat(610,14,42008, 1),
            new CfgDat(610,15,42009, 1),
            new CfgDat(610,16,42013, 1),
            new CfgDat(610,17,42014, 1),
            new CfgDat(610,33,32018, 1),
            new CfgDat(610,41,32000, 1),
            new CfgDat(610,42,36032, 1),
            new CfgDat(610,89,36018, 1),
            new CfgDat(610,64,42016, 1),
            new CfgDat(610,66,42018, 1),
            new CfgDat(610,18,32210, 1),
            new CfgDat(610,26,42019, 1),
            new CfgDat(610,79,42020, 1),
            new CfgDat(610,92,42006, 1),
            new CfgDat(705, 1,32100, 1),
            new CfgDat(705, 2,32102, 1),
            new CfgDat(705, 3,32007, 1),
            new CfgDat(705, 4,32000, 1),
            new CfgDat(705,15,32202, 1),
            new CfgDat(705, 5,32004, 1),
            new CfgDat(705, 6,32006, 1),
            new CfgDat(705,10,36021, 1),
            new CfgDat(705,11,36022, 1),
            new CfgDat(705,12,36027, 1),
            new CfgDat(705,13,36028, 1),
            new CfgDat(705,14,32012, 1),
            new CfgDat(705, 7,36013, 1),
            new CfgDat(705, 8,36011, 1),
            new CfgDat(705, 9,36029, 1),
            new CfgDat(705,16,32103, 1),
            new CfgDat(612, 4,32202, 1),
            new CfgDat(612, 5,32201, 1),
            new CfgDat(612, 6,32203, 1),
            new CfgDat(2994, 151,1076920330, 1),
            new CfgDat(2994,  51,1079148626, 1),
            new CfgDat(2994,  52,1080852577, 1),
            new CfgDat(2994,  68,1079509205, 1),
            new CfgDat(2994,  43,1078624383, 1),
            new CfgDat(2994, 250,1078886455, 1),
            new CfgDat(2994,  13,1077837955, 1),
            new CfgDat(2994,  36,1078755508, 1),
            new CfgDat(2994,  44,1078755592, 1),
            new CfgDat(2994,  62,1076658277, 1),
            new CfgDat(2994,  63,1077182565, 1),
            new CfgDat(2994,  73,1076658232, 1),
            new CfgDat(2994,  33,1080852932, 1),
            new CfgDat(2994,  32,1081442756, 1),
            new CfgDat(2994,  23,1082229188, 1),
            new CfgDat(2994,  64,1082556868, 1),
            new CfgDat(2994,  69,1081901508, 1),
            new CfgDat(2994,  34,1083146692, 1),
            new CfgDat(2994,  66,1080132037, 1),
            new CfgDat(2994,  65,1079411141, 1),
            new CfgDat(2994,  54,1075773908, 1),
            new CfgDat(2994,  25,1083605444, 1),
            new CfgDat(2994, 152,1074070035, 1),
            new CfgDat(2994, 100,1075609985, 1),
            new CfgDat(2994, 101,1077313862, 1),
            new CfgDat(2994, 102,1074069757, 1),
            new CfgDat(2995, 200,4244594133 , 1),
            new CfgDat(2995, 201,   522197 , 1),
            new CfgDat(2995, 202,   524368 , 1),
            new CfgDat(2995, 203,4294705152 , 1),
            new CfgDat(2995, 204,4294901760 , 1),
            new CfgDat(2995, 205,4294901760 , 1),
            new CfgDat(2995, 211,4294903111 , 1),
            new CfgDat(2995, 198,4294923605 , 1),
            new CfgDat(2995, 199,4294923605 , 1),
            new CfgDat(2995, 206,4294925781 , 1),
            new CfgDat(2995, 207,4294966773 , 1),
            new CfgDat(2995, 208,4294967295 , 1),
            new CfgDat(2995, 209,4294967295 , 1),
            new CfgDat(2995, 210,4294905727 , 1),
            new CfgDat(2995, 69,  4294923605 , 1),
            new CfgDat(2995, 72,  4294923615 , 1),
            new CfgDat(2995, 13,  4294923613 , 1),
            new CfgDat(2995, 55,  4294923597 , 1),
            new CfgDat(2995, 56,  4294923597 , 1),
            new CfgDat(2995, 14,  4294925815 , 1),
            new CfgDat(2995, 15,  4294923605 , 1),
            new CfgDat(2995, 16,  4294923613 , 1),
            new CfgDat(2995, 29,  4294923775 , 1),
            new CfgDat(2995, 30,  4294933879 , 1),
            new CfgDat(2995, 31,  4294923607 , 1),
            new CfgDat(2995, 34,  4294923647 , 1),
            new CfgDat(2995, 39,  4294923605 , 1),
            new CfgDat(2995, 40,  4294923607 , 1),
            new CfgDat(2995, 7,   4294923647 , 1),
            new CfgDat(2995, 6,   4294923615 , 1),
            new CfgDat(2995, 8,   4294923615 , 1),
            new CfgDat(2995, 62,  4294923607 , 1),
            new CfgDat(2995, 59,  4294923605 , 1),
            new CfgDat(2995, 58,  4294923605 , 1),
            new CfgDat(2995, 42,  4294923613 , 1),
            new CfgDat(2995, 11,  4294923647 , 1),
            new CfgDat(2995, 100, 4294923605 , 1),
            new CfgDat(2995, 101, 4294926165 , 1),
            new CfgDat(2995, 102, 4294931797 , 1),
            new CfgDat(2995, 103, 4294924117 , 1),
            new CfgDat(2995, 105, 4294923733 , 1),
            new CfgDat(2995, 106, 4294923605 , 1),
            new CfgDat(2995, 116, 4294925685 , 1),
            new CfgDat(2995, 117, 4294923605 , 1),
            new CfgDat(2995, 118, 4294924245 , 1),
            new CfgDat(2995, 119, 4294923733 , 1),
            new CfgDat(2995, 120, 4294923605 , 1),

            new CfgDat(0,0,    0, 0)};
        /// <summary>
        /// Holds only its zero row, as every ParDat table in this class does, so the Par loop in
        /// Config5 adds nothing beyond that one row for type 1000.
        /// </summary>
        private static ParDat[] ParDat1000 = {
            new ParDat(0,0,    0d)};
        /// <summary>
        /// Apart from its zero row this table is empty, so choosing 2000 wipes the ranges and loads
        /// nothing else. No state block in either method handles type 2000, although the 458 scans
        /// can still derive 2000 from a 153 entry.
        /// </summary>
        private static CfgDat[] CfgDat2000 = {
            new CfgDat(0,0,    0, 0)};
        /// <summary>
        /// Zero row only, like the other ParDat tables.
        /// </summary>
        private static ParDat[] ParDat2000 = {
            new ParDat(0,0,    0d)};
        /// <summary>
        /// Table for type 3000. Compared with the 1000 table its 455 list has 20 numbers, its 42xxx
        /// values for 610 and 611 sit in the 422xx range instead of 420xx, codes 765 and 766 take
        /// the place of 705 and 706, and its 2995 rows open with 244 to 250 where the 1000 table
        /// has 198 to 211. Here too every 455 value reappears as a 2994 sub-code, next to 2994/100
        /// to 102.
        /// </summary>
        private static CfgDat[] CfgDat3000 = {
            new CfgDat(455, 1,157, 1),
            new CfgDat(455, 2, 73, 1),
            new CfgDat(455, 3, 62, 1),
            new CfgDat(455, 4, 63, 1),
            new CfgDat(455, 5, 51, 1),
            new CfgDat(455, 6, 52, 1),
            new CfgDat(455, 7,235, 1),
            new CfgDat(455, 8, 13, 1),
            new CfgDat(455, 9, 36, 1),
            new CfgDat(455,10, 33, 1),
            new CfgDat(455,11, 32, 1),
            new CfgDat(455,12, 23, 1),
            new CfgDat(455,13, 64, 1),
            new CfgDat(455,14, 69, 1),
            new CfgDat(455,15, 34, 1),
            new CfgDat(455,16, 66, 1),
            new CfgDat(455,17, 65, 1),
            new CfgDat(455,18, 54, 1),
            new CfgDat(455,19, 25, 1),
            new CfgDat(455,20,158, 1),
            new CfgDat(456, 1,  1, 1),
            new CfgDat(611, 4,42231, 1),
            new CfgDat(611, 5,42232, 1),
            new CfgDat(611, 6,42233, 1),
            new CfgDat(611, 8,42204, 1),
            new CfgDat(611, 9,32024, 1),
            new CfgDat(611,11,42206, 1),
            new CfgDat(611,12,42207, 1),
            new CfgDat(611,13,42226, 1),
            new CfgDat(611,14,36003, 1),
            new CfgDat(611,15,36131, 1),
            new CfgDat(611,16,36005, 1),
            new CfgDat(611,17,36132, 1),
            new CfgDat(611,18,36133, 1),
            new CfgDat(611,19,42219, 1),
            new CfgDat(611,20,42220, 1),
            new CfgDat(611,21,42221, 1),
            new CfgDat(611,22,42222, 1),
            new CfgDat(611,23,42223, 1),
            new CfgDat(611,24,42224, 1),
            new CfgDat(611,26,32023, 1),
            new CfgDat(611,27,32200, 1),
            new CfgDat(611,30,32202, 1),
            new CfgDat(611,31,32201, 1),
            new CfgDat(611,33,32209, 1),
            new CfgDat(611,34,32203, 1),
            new CfgDat(611,35,32206, 1),
            new CfgDat(611,36,42200, 1),
            new CfgDat(611,37,42201, 1),
            new CfgDat(611,55,36010, 1),
            new CfgDat(611,56,42202, 1),
            new CfgDat(611,58,36011, 1),
            new CfgDat(611,59,42205, 1),
            new CfgDat(611,63,42228, 1),
            new CfgDat(611,64,42229, 1),
            new CfgDat(611,65,42230, 1),
            new CfgDat(611,66,42227, 1),
            new CfgDat(611,67,32207, 1),
            new CfgDat(611,68,32208, 1),
            new CfgDat(611,79,42203, 1),
            new CfgDat(611,80,42225, 1),
            new CfgDat(611,89,36004, 1),
            new CfgDat(611,98,32214, 1),
            new CfgDat(611,111,42208, 1),
            new CfgDat(611,112,42209, 1),
            new CfgDat(611,113,42210, 1),
            new CfgDat(611,114,42211, 1),
            new CfgDat(611,115,42212, 1),
            new CfgDat(611,116,42213, 1),
            new CfgDat(611,117,42214, 1),
            new CfgDat(611,118,42215, 1),
            new CfgDat(611,119,42216, 1),
            new CfgDat(611,120,42217, 1),
            new CfgDat(611,121,42218, 1),
            new CfgDat(766, 1,32106, 1),
            new CfgDat(766, 2,32104, 1),
            new CfgDat(766, 3,32108, 1),
            new CfgDat(766, 4,32101, 1),
            new CfgDat(766, 5,32110, 1),
            new CfgDat(766, 6,32109, 1),
            new CfgDat(766, 7,32022, 1),
            new CfgDat(766, 8,32112, 1),
            new CfgDat(766, 9,32113, 1),
            new CfgDat(766,10,32006, 1),
            new CfgDat(766,11,36016, 1),
            new CfgDat(766,12,36014, 1),
            new CfgDat(766,13,32204, 1),
            new CfgDat(766,14,32205, 1),
            new CfgDat(766,15,36012, 1),
            new CfgDat(766,16,36017, 1),
            new CfgDat(766,17,36013, 1),
            new CfgDat(766,18,36009, 1),
            new CfgDat(766,19,36025, 1),
            new CfgDat(766,20,36019, 1),
            new CfgDat(766,21,36020, 1),
            new CfgDat(766,22,36021, 1),
            new CfgDat(766,23,36022, 1),
            new CfgDat(610,12,42211, 1),
            new CfgDat(610,13,42212, 1),
            new CfgDat(610,14,42209, 1),
            new CfgDat(610,15,42210, 1),
            new CfgDat(610,16,42214, 1),
            new CfgDat(610,17,42215, 1),
            new CfgDat(610,18,32210, 1),
            new CfgDat(610,22,32202, 1),
            new CfgDat(610,24,32201, 1),
            new CfgDat(610,26,42203, 1),
            new CfgDat(610,27,32203, 1),
            new CfgDat(610,28,42206, 1),
            new CfgDat(610,29,42205, 1),
            new CfgDat(610,31,42202, 1),
            new CfgDat(610,32,32209, 1),
            new CfgDat(610,33,32018, 1),
            new CfgDat(610,34,36004, 1),
            new CfgDat(610,36,36005, 1),
            new CfgDat(610,37,42200, 1),
            new CfgDat(610,38,42201, 1),
            new CfgDat(610,41,32000, 1),
            new CfgDat(610,42,36032, 1),
            new CfgDat(610,56,42207, 1),
            new CfgDat(610,57,42208, 1),
            new CfgDat(610,66,42204, 1),
            new CfgDat(610,72,36018, 1),
            new CfgDat(610,82,42213, 1),
            new CfgDat(610,79,42216, 1),
            new CfgDat(765, 1,32100, 1),
            new CfgDat(765, 2,32102, 1),
            new CfgDat(765, 3,32103, 1),
            new CfgDat(765, 4,32007, 1),
            new CfgDat(765, 5,32202, 1),
            new CfgDat(765, 6,32000, 1),
            new CfgDat(765, 7,32004, 1),
            new CfgDat(765, 8,32006, 1),
            new CfgDat(765, 9,32012, 1),
            new CfgDat(765,10,36013, 1),
            new CfgDat(765,11,36011, 1),
            new CfgDat(765,12,36029, 1),
            new CfgDat(765,13,36021, 1),
            new CfgDat(765,14,36022, 1),
            new CfgDat(765,15,36027, 1),
            new CfgDat(765,16,36028, 1),
            new CfgDat(612, 4,32202, 1),
            new CfgDat(612, 5,32201, 1),
            new CfgDat(612, 6,32203, 1),
            new CfgDat(2994, 157,1076920330, 1),
            new CfgDat(2994,  73,1076658241, 1),
            new CfgDat(2994,  62,1076658294, 1),
            new CfgDat(2994,  63,1077182582, 1),
            new CfgDat(2994,  51,1079017537, 1),
            new CfgDat(2994,  52,1081901181, 1),
            new CfgDat(2994, 235,1079279681, 1),
            new CfgDat(2994,  13,1077837942, 1),
            new CfgDat(2994,  36,1079804086, 1),
            new CfgDat(2994,  33,1082163624, 1),
            new CfgDat(2994,  32,1082753448, 1),
            new CfgDat(2994,  23,1083539880, 1),
            new CfgDat(2994,  64,1083867560, 1),
            new CfgDat(2994,  69,1083212200, 1),
            new CfgDat(2994,  34,1084457384, 1),
            new CfgDat(2994,  66,1078657450, 1),
            new CfgDat(2994,  65,1078133191, 1),
            new CfgDat(2994,  54,1075904937, 1),
            new CfgDat(2994,  25,1084916136, 1),
            new CfgDat(2994, 158,1074070005, 1),
            new CfgDat(2994, 100,1076789593, 1),
            new CfgDat(2994, 101,1078493460, 1),
            new CfgDat(2994, 102,1074069780, 1),
            new CfgDat(2995, 244,4294934485 , 1),
            new CfgDat(2995, 245,4294959103 , 1),
            new CfgDat(2995, 246,4294965247 , 1),
            new CfgDat(2995, 247,4294967295 , 1),
            new CfgDat(2995, 248,4294923605 , 1),
            new CfgDat(2995, 249,4294923605 , 1),
            new CfgDat(2995, 250,4294923605 , 1),
            new CfgDat(2995, 72,  4294923615 , 1),
            new CfgDat(2995, 13,  4294923597 , 1),
            new CfgDat(2995, 55,  4294923597 , 1),
            new CfgDat(2995, 56,  4294923597 , 1),
            new CfgDat(2995, 14,  4294934007 , 1),
            new CfgDat(2995, 15,  4294923605 , 1),
            new CfgDat(2995, 16,  4294923613 , 1),
            new CfgDat(2995, 73,  4294923605 , 1),
            new CfgDat(2995, 74,  4294923605 , 1),
            new CfgDat(2995, 31,  4294923607 , 1),
            new CfgDat(2995, 34,  4294923647 , 1),
            new CfgDat(2995, 39,  4294923605 , 1),
            new CfgDat(2995, 40,  4294923607 , 1),
            new CfgDat(2995, 7,   4294923647 , 1),
            new CfgDat(2995, 6,   4294923615 , 1),
            new CfgDat(2995, 8,   4294923615 , 1),
            new CfgDat(2995, 62,  4294923607 , 1),
            new CfgDat(2995, 59,  4294923605 , 1),
            new CfgDat(2995, 58,  4294923605 , 1),
            new CfgDat(2995, 42,  4294923613 , 1),
            new CfgDat(2995, 11,  4294923647 , 1),
            new CfgDat(2995, 100, 4294923605 , 1),
            new CfgDat(2995, 101, 4294926165 , 1),
            new CfgDat(2995, 102, 4294931797 , 1),
            new CfgDat(2995, 103, 4294924117 , 1),
            new CfgDat(2995, 105, 4294923733 , 1),
            new CfgDat(2995, 106, 4294923605 , 1),
            new CfgDat(2995, 116, 4294925685 , 1),
            new CfgDat(2995, 117, 4294923605 , 1),
            new CfgDat(2995, 118, 4294924245 , 1),
            new CfgDat(2995, 119, 4294923733 , 1),
            new CfgDat(2995, 120, 4294923605 , 1),


            new CfgDat(0,0,    0, 0)};
        /// <summary>
        /// Zero row only; type 3000 adds no Par values.
        /// </summary>
        private static ParDat[] ParDat3000 = {
            new ParDat(0,0,    0d)};
        /// <summary>
        /// Table for type 10. It holds only its zero row, so selecting 10 just wipes the ranges,
        /// and neither method has a state block for type 10.
        /// </summary>
        private static CfgDat[] CfgDat0010 = {
            new CfgDat(0,0,    0, 0)};
        /// <summary>
        /// Zero row only.
        /// </summary>
        private static ParDat[] ParDat0010 = {
            new ParDat(0,0,    0d)};
        /// <summary>
        /// Pairs of code and sub-code count that drive the first wipe in Config5. For each pair it
        /// zeroes sub-codes 1 up to count minus 1, so {612, 8} clears 612/1 to 612/7. A count of 0
        /// would clear sub-code 0 instead, and the {0, 0} pair ends the scan. The explicit loops
        /// that follow clear several of the same codes over wider ranges, for example 612/1 to
        /// 612/8.
        /// </summary>
        private static int[][] CfgCodes = {
            new int[] {610, 92},
            new int[] {611,123},
            new int[] {612,  8},
            new int[] {620, 75},
            new int[] {621,125},
            new int[] {700, 29},
            new int[] {701, 48},
            new int[] {705, 25},
            new int[] {706, 35},
            new int[] {760, 25},
            new int[] {761, 47},
            new int[] {762,  7},
            new int[] {765, 25},
            new int[] {766, 36},
            new int[] {767,  7},
            new int[] {0, 0}};

        /// <summary>
        /// Maps a type value to its tables. Config5 and the check in its else branch take the first
        /// entry whose Value equals the wanted type exactly, so a type becomes selectable only once
        /// it has an entry here. A value such as 500 matches nothing.
        /// </summary>
        private static CfgTab[] Cfg = new CfgTab[]{
            new CfgTab(  10d, CfgDat0010, ParDat0010),
            new CfgTab(1000d, CfgDat1000, ParDat1000),
            new CfgTab(2000d, CfgDat2000, ParDat2000),
            new CfgTab(3000d, CfgDat3000, ParDat3000)};

        /// <summary>
        /// Nothing to set up, since every field and both entry points are static.
        /// </summary>
        public Dep8400ProtecStateLine()
        {
        }

        /// <summary>
        /// Splits a code into a 3000-wide band and a base code. It returns 0 below 3000, then 3000,
        /// 6000, and 9000 for everything from 9000 up: 5 gives 0, 3005 gives 3000, 6007 gives 6000
        /// and 12005 gives 9000. A negative code passes the first test and gets 0.
        /// </summary>
        private static int GetCodeOffset(int code)
        {
            if (code < 3000)
                return 0;
            if (code < 6000)
                return 3000;
            if (code < 9000)
                return 6000;
            // The last band has no upper bound, so 12005 gives base code 3005. Config5 then
            // handles it as an edit of another code in band 9000, and Config7 zeroes 9007.
            return 9000;
        }

        /// <summary>
        /// Base code within the band: 3005 - 3000 = 5 and 6458 - 6000 = 458. Both entry points
        /// compare it with 5 or 7 and with the codes of the table rows.
        /// </summary>
        private static int GetBaseCode(int code)
        {
            return code - GetCodeOffset(code);
        }

        /// <summary>
        /// Entry point for edits of code 5 and of any other code. With base code 5 and a nonzero
        /// value it wipes the ranges, loads the matching table and fills the block for the stored
        /// state. For other codes it keeps code 5 in line with the current values. Results reach
        /// the caller only through the facade's stored values.
        /// </summary>
        public static void Config5(IDependencyFacade dependencyFacade)
        {
            // Every read and write adds this band, so an edit of 3005 writes 3455, 5994 and so on
            // and never leaves its own band.
            int offset = GetCodeOffset(dependencyFacade.Code);
            int baseCode = GetBaseCode(dependencyFacade.Code);
            // Read only by the else branch to find the edited table row. The code 5 path ignores
            // sub-codes, so a write to code 5 at any sub-code acts the same.
            int subCode = dependencyFacade.SubCode;
            // liefert Exception, wenn Wert nicht (vollständig) eingetragen wird
            // z.B. wird 2.5 verschickt wenn User 2.55 eintragen will
            double newValue = Convert.ToDouble(dependencyFacade.NewValue);

            // Selector edits are handled here; every other base code goes to the consistency check
            // in the else branch.
            if (baseCode == 5)
            {
                // With a base code of 5 the first test always holds, so a nonzero value is the
                // real gate. Writing 0 to code 5 changes nothing at all: no wipe, no load and no
                // check, because the else branch belongs to the outer test.
                if (dependencyFacade.Code == (offset + 5) && newValue != 0)
                {
                    // Linear search for the table of the new type; 1000 matches the second entry
                    // and 3000 the fourth.
                    for (int i = 0; i < Cfg.Length; i++)
                    {
                        // Exact double comparison: 1000.5, or any value not in Cfg, finds no
                        // table. The wipe and load are then skipped, but the state part below
                        // still runs.
                        if (Cfg[i].Value.Equals(newValue))
                        {
                            CfgTab cfg = Cfg[i];
                            // First wipe, driven by CfgCodes. GetLength(0) on this jagged array is
                            // its row count, 16 including the closing pair.
                            for (int j = 0; j < CfgCodes.GetLength(0); j++)
                            {
                                // Column 0 is the code and column 1 its count; each inner array
                                // needs both entries or the index throws.
                                int code = CfgCodes[j][0];
                                int subCount = CfgCodes[j][1];
                                if (code == 0)
                                {
                                    // The {0, 0} pair ends the scan, so rows placed after it would
                                    // never be read.
                                    break;
                                }
                                // A count of 0 clears only sub-code 0; no listed code has that
                                // count.
                                if (subCount == 0)
                                {
                                    dependencyFacade.SetValue(offset + code, 0, 0.0);
                                }
                                else
                                {
                                    // Runs for k = 1 to subCount - 1, so 611 with 123 clears 611/1
                                    // to 611/122 and 621 with 125 clears 621/1 to 621/124. The
                                    // explicit loops below reach the last sub-codes.
                                    for (int k = 1; k < subCount; k++)
                                    {
                                        dependencyFacade.SetValue(offset + code, k, 0.0);
                                    }
                                }
                            }
                            // Second wipe with fixed ranges, all starting at sub-code 1. It has to
                            // finish before the table rows are written, or the 455, 610, 611, 612
                            // and 705/706 or 765/766 values just loaded would be zeroed again.
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 455, j, 0.0);
                            }

                            // Clearing 458 removes the 150 or 156 marker of the previous type. The
                            // scans in the else branch and in Config7 derive the type from that
                            // marker.
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Clears 610/1 to 610/95; the bound is written as 96 rather than in
                            // the count-plus-one form the neighbouring loops use.
                            for (int j = 1; j < 96; j++)
                            {
                                dependencyFacade.SetValue(offset + 610, j, 0.0);
                            }

                            // Clears 611/1 to 611/123, one sub-code further than the CfgCodes pass
                            // reaches.
                            for (int j = 1; j < 123 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 611, j, 0.0);
                            }

                            for (int j = 1; j < 8 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 612, j, 0.0);
                            }

                            for (int j = 1; j < 75 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 620, j, 0.0);
                            }

                            // 621 is cleared up to 127, past its CfgCodes count of 125. Sub-code
                            // 110, which several state blocks set, lies inside this range.
                            for (int j = 1; j < 127 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 621, j, 0.0);
                            }

                            // Both the 70x and the 76x codes are cleared whatever the type, so
                            // loading 1000 removes 765/766 rows left by type 3000, and loading
                            // 3000 removes 705/706 rows.
                            for (int j = 1; j < 25 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 705, j, 0.0);
                            }

                            for (int j = 1; j < 35 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 706, j, 0.0);
                            }

                            for (int j = 1; j < 25 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 765, j, 0.0);
                            }

                            for (int j = 1; j < 36 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 766, j, 0.0);
                            }

                            // Clears 767/1 to 767/7; no table writes 767, so it stays all zero
                            // after a load.
                            for (int j = 1; j < 7 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 767, j, 0.0);
                            }

                            // Table load, after both wipes. Each row's value is converted to
                            // double and written at offset plus the row's code and sub-code. The
                            // loop runs over the whole array, the closing zero row included.
                            for (int j = 0; j < cfg.Cfg.Length; j++)
                            {
                                CfgDat dat = cfg.Cfg[j];
                                dependencyFacade.SetValue(offset + dat.Code, dat.SubCode, Convert.ToDouble(dat.Value));
                            }
                            // Par rows are written after the Cfg rows, so a Par row with the same
                            // code and sub-code would override the Cfg value.
                            for (int j = 0; j < cfg.Par.Length; j++)
                            {
                                ParDat dat = cfg.Par[j];
                                dependencyFacade.SetValue(offset + dat.Code, dat.SubCode, Convert.ToDouble(dat.Value));
                            }
                            // Stops at the first matching table; the four Cfg values are distinct,
                            // so at most one table ever matches.
                            break;
                        }
                    }

                    // State is read after the load. No table has a code 7 row, so this is the
                    // value code 7 held before the edit, for example 10 left there by Config7.
                    double currentState = Convert.ToDouble(dependencyFacade.GetValue(offset + 7, 0));
                    // Wipe of the state codes 700, 701, 760, 761 and 762. It runs even when no
                    // table matched, so an unknown type such as 500 still zeroes them while code 8
                    // keeps its old value.
                    for (int j = 1; j < 30; j++)
                    {
                        dependencyFacade.SetValue(offset + 700, j, 0.0);
                    }

                    for (int j = 1; j < 48 + 1; j++)
                    {
                        dependencyFacade.SetValue(offset + 701, j, 0.0);
                    }

                    for (int j = 1; j < 25 + 1; j++)
                    {
                        dependencyFacade.SetValue(offset + 760, j, 0.0);
                    }

                    for (int j = 1; j < 47 + 1; j++)
                    {
                        dependencyFacade.SetValue(offset + 761, j, 0.0);
                    }

                    for (int j = 1; j < 7 + 1; j++)
                    {
                        dependencyFacade.SetValue(offset + 762, j, 0.0);
                    }
                    // 0, 1000
                    if (currentState == 0)
                    {
                        // State 0 with type 1000 is the smallest block. It writes only 458, 2994,
                        // 2995 and code 8, so 700, 701, 620 and 621 stay as the wipes left them.
                        if (newValue == 1000)
                        {
                            // Repeats the 458 wipe of the table load. Every slot after the last
                            // one written below stays 0, and the 458 scans later read all 50
                            // slots.
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Rebuilds the 458 list with 100, 101 and 102 in slots 1 to 3 and the
                            // marker 150 in slot 10, leaving slots 4 to 9 at 0. Every number here
                            // has a 2994 row with that sub-code: 100 to 102 come from the table
                            // and 150 is written just below.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            // The scans map 150 back to type 1000. Without it, a later check run
                            // with code 5 at 0 would derive no type and leave code 5 at 0.
                            dependencyFacade.SetValue(offset + 458, 10, 150d);  // 150 Betrieb: Freigegeben
                            // ERR-2
                            dependencyFacade.SetValue(offset + 2994, 150, 81);

                            //STA-NORM
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594133);
                            // STA-NORM rows 200 to 205 and 211 repeat the values the 1000 table
                            // has just written. Rows 212 and 213 are added, as the table has none.
                            dependencyFacade.SetValue(offset + 2995, 201, 522197);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705152);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // Code 8 gets type plus state, 1000 + 0 = 1000; every block in both
                            // methods writes the same kind of sum.
                            dependencyFacade.SetValue(offset + 8, 0, 1000); // Normal operation
                        }
                        // State 0 with type 3000 puts the marker 156 in slot 9 instead of 150 in
                        // slot 10, and writes 2995 rows 235 to 242 instead of 200 to 213.
                        if (newValue == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            // The scans map 156 to type 3000; slot 10 stays 0 from the wipe.
                            dependencyFacade.SetValue(offset + 458, 9, 156d); // 156 Betrieb: Disable ist aktiv
                            // Sub-code 156 follows the marker number in 458, in line with each
                            // list number having its 2994 row.
                            dependencyFacade.SetValue(offset + 2994, 156, 100); // ERR-3
                            // Rows 235 to 242 are written only by type-3000 blocks, and type-1000
                            // blocks write 200 to 213. Neither method ever clears 2995, so after a
                            // switch of type both sets are present side by side.
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923733); // STA-DISABLE
                            dependencyFacade.SetValue(offset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(offset + 2995, 237, 24405);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794837);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 0 = 3000.
                            dependencyFacade.SetValue(offset + 8, 0, 3000); // Disable
                        }
                    }
                    // 10, 1000
                    if (currentState == 10)
                    {
                        // State 10 with type 1000. Besides the 458 list it sets 621/2 and 621/110,
                        // 700/1 to 4 and 700/7, six 701 rows, 2994 rows for 103 to 106, 15, 17 and
                        // 150, and two 2995 groups.
                        if (newValue == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Slots 1 to 10 in order: 100, 101, 102, 103, 105, 104, 106, 17, 15,
                            // 150. Every entry except 100 to 102 gets its 2994 row in this block.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 17.0);
                            dependencyFacade.SetValue(offset + 458, 9, 15.0);
                            dependencyFacade.SetValue(offset + 458, 10, 150d);  // 150 Betrieb: Freigegeben
                            // 621 was wiped by the table load, so 621/2 and 621/110 are its only
                            // nonzero rows after this block.
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            // 700 and 701 were cleared just above, so these rows are all they
                            // carry for this state. The type-3000 block writes to 760 and 761
                            // instead and leaves 700 and 701 at zero.
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16000.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            // 701/4, 8, 9, 10, 2 and 34 are set here. State 12 moves 16002 to
                            // 701/3, and state 14 spreads the same values over 701/4, 8, 18, 19
                            // and 31.
                            dependencyFacade.SetValue(offset + 701, 4, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16001.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            // 2994/150 is the row for the marker: 81 here, 91 in states 14 to 20,
                            // 104 in state 21, 77 in state 30 and 122 in state 40.
                            dependencyFacade.SetValue(offset + 2994, 150, 81);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            // Sub-code 104 takes 152 in states 10 and 12 and 162 in states 14 and
                            // 16; the type-3000 blocks of those states put 165 there.
                            dependencyFacade.SetValue(offset + 2994, 104, 152);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            dependencyFacade.SetValue(offset + 2994, 106, 1835160); //  MessID = 3051
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            // Every block from state 10 on, in both types, writes 2994/15 = 10,
                            // and every 458 list from state 10 on contains 15.
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error2
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            // 2995 rows 17, 21, 109, 110, 112, 114 and 115 are rewritten together
                            // by most blocks. Wherever 2995/21 is written, it takes 1004885 under
                            // type 1000 and 4279194965 under type 3000.
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923277); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594133);
                            // Against the table, 201 becomes 2095061 and 203 becomes 4294705216,
                            // while 200, 202, 204, 205 and 211 keep the table's values.
                            dependencyFacade.SetValue(offset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705216);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 10 = 1010.
                            dependencyFacade.SetValue(offset + 8, 0, 1010); // Ready for operation
                        }
                        // State 10 with type 3000 drops 106 from the 458 list, puts the marker 156
                        // in slot 9, and writes 760/761 rows with sub-codes of their own in place
                        // of 700/701.
                        if (newValue == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 17.0);
                            dependencyFacade.SetValue(offset + 458, 8, 15.0);
                            dependencyFacade.SetValue(offset + 458, 9, 156d); // 156 Betrieb: Disable ist aktiv
                            // Every block that writes 621/110 gives it 1212 under type 3000 and
                            // 1015 under type 1000.
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            // 760 and 761 were zeroed by the wipe above, so only these rows carry
                            // values, and 700 and 701 stay all zero under type 3000.
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 2, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 6, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 7, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 12, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 13, 16001.0);
                            // 2994/156 takes 100 here, as in states 0 to 16. State 20 uses 91,
                            // state 21 uses 114, state 30 uses 84 and state 40 uses 148.
                            dependencyFacade.SetValue(offset + 2994, 156, 100);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            // Type-3000 blocks of states 10 to 16 write no 2994/106 row, and their
                            // 458 lists have no 106 either.
                            dependencyFacade.SetValue(offset + 2994, 104, 165);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923605); // CINH                -> Gray
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923733);
                            // The disable rows of state 10 equal those of state 0; states 12, 14
                            // and later change some of 235 to 239.
                            dependencyFacade.SetValue(offset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(offset + 2995, 237, 24405);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794837);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 10 = 3010.
                            dependencyFacade.SetValue(offset + 8, 0, 3010); // Ready for operation - disable active!
                        }
                    }
                    // 12, 1000
                    if (currentState == 12)
                    {
                        // State 12 with type 1000 repeats the state 10 block except for 701/3
                        // instead of 701/4, 2995/200 = 4244594645 and code 8 = 1012.
                        if (newValue == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 17.0);
                            dependencyFacade.SetValue(offset + 458, 9, 15.0);
                            dependencyFacade.SetValue(offset + 458, 10, 150d);  // 150 Betrieb: Freigegeben
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16000.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            // 701/4 stays 0 from the wipe, so 16002 now sits only at 701/3.
                            dependencyFacade.SetValue(offset + 701, 3, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16001.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            dependencyFacade.SetValue(offset + 2994, 150, 81);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 152);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            dependencyFacade.SetValue(offset + 2994, 106, 1835160); //  MessID = 3051
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error2
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923277); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594645);
                            dependencyFacade.SetValue(offset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705216);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 12 = 1012.
                            dependencyFacade.SetValue(offset + 8, 0, 1012); // Operation inhibited, speed controller disable, controller ready for operation
                        }
                        // State 12 with type 3000 differs from state 10 in its 761 rows, which
                        // repeat 16002 and 16003 on two pairs of sub-codes, and in disable rows
                        // 235 to 238.
                        if (newValue == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 17.0);
                            dependencyFacade.SetValue(offset + 458, 8, 15.0);
                            dependencyFacade.SetValue(offset + 458, 9, 156d); // 156 Betrieb: Disable ist aktiv
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16000.0);
                            // 761/2 takes 16008 here, where state 10 puts 16002, and 20000 appears
                            // at both 761/12 and 761/13.
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 7, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 9, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 10, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 12, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 13, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 15, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 17, 16001.0);
                            dependencyFacade.SetValue(offset + 2994, 156, 100);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 165);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923605); // CINH                -> Gray
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923765);
                            // Disable rows 235 to 238 differ from state 10; 239 to 242 are the
                            // same.
                            dependencyFacade.SetValue(offset + 2995, 236, 16777045);
                            dependencyFacade.SetValue(offset + 2995, 237, 57213);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794845);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 12 = 3012.
                            dependencyFacade.SetValue(offset + 8, 0, 3012); // controller ready for operation - Operation inhibited, speed controller disable
                        }
                    }
                    // 14, 1000
                    if (currentState == 14)
                    {
                        // State 14 with type 1000 keeps the 458 and 621 rows of state 10, but 701
                        // uses sub-codes 2, 4, 8, 18, 19, 31 and 34, 2994/150 becomes 91 and
                        // several normal rows change.
                        if (newValue == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 17.0);
                            dependencyFacade.SetValue(offset + 458, 9, 15.0);
                            dependencyFacade.SetValue(offset + 458, 10, 150d);  // 150 Betrieb: Freigegeben
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16000.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            // 701/18 and 701/19 take 16002 and 16003, the pair that states 10 and
                            // 12 place at 701/4 (or 3) and 701/8.
                            dependencyFacade.SetValue(offset + 701, 18, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 19, 16003.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 4, 16001.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 31, 20000.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            dependencyFacade.SetValue(offset + 2994, 150, 91);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            // 162 and 1835170 replace the 152 and 1835160 written to 2994/104 and
                            // 106 in states 10 and 12.
                            dependencyFacade.SetValue(offset + 2994, 104, 162);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            dependencyFacade.SetValue(offset + 2994, 106, 1835170); //  MessID = 3051
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923277); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594645);
                            // Against state 12, row 202 becomes 536656, 203 becomes 4294705219 and
                            // 205 becomes 4294914048; state 20 uses the same three values. Row 201
                            // stays at 2095061.
                            dependencyFacade.SetValue(offset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(offset + 2995, 202, 536656);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705219);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294914048);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 14 = 1014.
                            dependencyFacade.SetValue(offset + 8, 0, 1014); // STATE_BIT_CINH + STATE_BIT_READY + STATE_BIT_QSP + STATE_BIT_QSP_USED
                        }
                        // State 14 with type 3000 has the longest 761 list of states 10 to 16,
                        // sub-codes 2, 7 to 10 and 12 to 17, and switches 2995/109 to 404728480.
                        if (newValue == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 17.0);
                            dependencyFacade.SetValue(offset + 458, 8, 15.0);
                            dependencyFacade.SetValue(offset + 458, 9, 156d); // 156 Betrieb: Disable ist aktiv
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16000.0);
                            // 761/14 to 17 carry 16001, 16000, 16005 and 16004; the type-3000
                            // blocks of states 30 and 40 use the same four sub-codes with 16001,
                            // 16000, 16003 and 16002.
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 7, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 9, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 10, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 12, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 13, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 14, 16001.0);
                            dependencyFacade.SetValue(offset + 761, 15, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 16, 16005.0);
                            dependencyFacade.SetValue(offset + 761, 17, 16004.0);
                            dependencyFacade.SetValue(offset + 2994, 156, 100);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 165);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // Warning 30         -> Orange 1193045
                            // 404728480 replaces 2075296 in 2995/109 only in states 14, 30 and 40
                            // of type 3000.
                            dependencyFacade.SetValue(offset + 2995, 109, 404728480);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923605); // CINH                -> Gray
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923733);
                            // Row 235 keeps the state 10 value, 236 to 238 take new ones, and 239
                            // to 242 are unchanged.
                            dependencyFacade.SetValue(offset + 2995, 236, 16777205);
                            dependencyFacade.SetValue(offset + 2995, 237, 65405);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794847);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 14 = 3014.
                            dependencyFacade.SetValue(offset + 8, 0, 3014); // STATE_BIT_READY + STATE_BIT_CINH + STATE_BIT_QSP + STATE_BIT_QSP_USED
                        }
                    }
                    // 16, 1000
                    if (currentState == 16)
                    {
                        // State 16 with type 1000 gives 701 only sub-codes 2, 9, 10, 34 and 35,
                        // and 701/34 holds 16002 where every other state writes 20000.
                        if (newValue == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 17.0);
                            dependencyFacade.SetValue(offset + 458, 9, 15.0);
                            dependencyFacade.SetValue(offset + 458, 10, 150d);  // 150 Betrieb: Freigegeben
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16000.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16001.0);
                            dependencyFacade.SetValue(offset + 701, 34, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 35, 16003.0);
                            dependencyFacade.SetValue(offset + 2994, 150, 91);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 162);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            dependencyFacade.SetValue(offset + 2994, 106, 1835170); //  MessID = 3051
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923277); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594133);
                            dependencyFacade.SetValue(offset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705216);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            // 2995/211 becomes 4294903119 only in the state 16 type-1000 blocks;
                            // every other type-1000 block writes 4294903111.
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903119);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 16 = 1016.
                            dependencyFacade.SetValue(offset + 8, 0, 1016); // STATE_BIT_READY + STATE_BIT_SPEEDKEY + STATE_BIT_QSP + STATE_BIT_READYRELAY
                        }
                        // State 16 with type 3000 writes 761 rows 2, 7, 8, 12 and 13 only. Its
                        // disable rows equal those of state 14, while 2995/109 goes back to
                        // 2075296 and 2995/115 takes 4294923601.
                        if (newValue == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 17.0);
                            dependencyFacade.SetValue(offset + 458, 8, 15.0);
                            dependencyFacade.SetValue(offset + 458, 9, 156d); // 156 Betrieb: Disable ist aktiv
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 7, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 12, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 13, 16001.0);
                            dependencyFacade.SetValue(offset + 2994, 156, 100);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 165);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923601); // CINH                -> Gray
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923733);
                            dependencyFacade.SetValue(offset + 2995, 236, 16777205);
                            dependencyFacade.SetValue(offset + 2995, 237, 65405);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794847);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 16 = 3016.
                            dependencyFacade.SetValue(offset + 8, 0, 3016); // STATE_BIT_READY + STATE_BIT_SPEEDKEY + STATE_BIT_QSP + STATE_BIT_READYRELAY
                        }
                    }
                    // 20, 1000
                    if (currentState == 20)
                    {
                        // State 20 with type 1000 has longer lists: 12 slots in 458 with 111 and
                        // 70 to 72, 620 rows 14, 15 and 18, four 621 rows, and 700/701 values
                        // mostly between 16093 and 16122 instead of 16000 to 16008.
                        if (newValue == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Slots 1 to 12: 100, 101, 102, 111, 104, 106, 70, 71, 72, 103, 15,
                            // 150. The marker moves to slot 12, and 17 is absent, which matches
                            // the missing 2994/17 row in this block.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 111.0);
                            dependencyFacade.SetValue(offset + 458, 5, 104.0);
                            dependencyFacade.SetValue(offset + 458, 6, 106.0);
                            dependencyFacade.SetValue(offset + 458, 7, 70.0);
                            dependencyFacade.SetValue(offset + 458, 8, 71.0);
                            dependencyFacade.SetValue(offset + 458, 9, 72.0);
                            dependencyFacade.SetValue(offset + 458, 10, 103.0);
                            dependencyFacade.SetValue(offset + 458, 11, 15.0);
                            dependencyFacade.SetValue(offset + 458, 12, 150d);  // 150 Betrieb: Freigegeben
                            // 620 is written for the first time in the sequence of states. It was
                            // wiped by the table load, so every 620 sub-code not set here is 0.
                            dependencyFacade.SetValue(offset + 620, 14, 1003.0);    // 1003 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 15, 1016.0);    // 1016 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 18, 1000.0);    // 1000 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            // 621/21 and 621/22 get 1000 and 1001 under type 1000; the type-3000
                            // block puts 1203 and 1200 there.
                            dependencyFacade.SetValue(offset + 621, 21, 1000.0);    // 1000 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 22, 1001.0);    // QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            // 700/7, 3 and 4 take 16122, 16120 and 16121 in place of the 16000,
                            // 20012 and 20013 of states 10 to 16.
                            dependencyFacade.SetValue(offset + 700, 7, 16122.0);
                            dependencyFacade.SetValue(offset + 700, 3, 16120.0);
                            dependencyFacade.SetValue(offset + 700, 4, 16121.0);
                            // 701 carries 16093 to 16100 on sub-codes 3, 4, 8, 9, 10, 18, 19 and
                            // 31, plus the 16008 and 20000 rows the other states share.
                            dependencyFacade.SetValue(offset + 701, 4, 16094.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16095.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16096.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16097.0);
                            dependencyFacade.SetValue(offset + 701, 31, 16098.0);
                            dependencyFacade.SetValue(offset + 701, 18, 16099.0);
                            dependencyFacade.SetValue(offset + 701, 19, 16100.0);
                            dependencyFacade.SetValue(offset + 701, 3, 16093.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            dependencyFacade.SetValue(offset + 2994, 150, 91);
                            // STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 103, 3211273); //  Warn-Nr. = 3106
                            // STA-MRES rows go to sub-codes 103, 111 and 70 to 72, each matching a
                            // number in the 458 list.
                            dependencyFacade.SetValue(offset + 2994, 111, 1572874);     // Sub-Nr. = 24
                            dependencyFacade.SetValue(offset + 2994, 70, 1179822);
                            dependencyFacade.SetValue(offset + 2994, 71, 2752686);
                            dependencyFacade.SetValue(offset + 2994, 72, 174); // Err-Nr. = 2042
                            //STA-AS
                            dependencyFacade.SetValue(offset + 2994, 104, 721070); // Warn-Nr. = 2939
                            // Any 2994 row this block skips keeps what an earlier run wrote, since
                            // 2994 is never cleared in this class.
                            dependencyFacade.SetValue(offset + 2994, 106, 2425006); //  Sub-Nr. = 9
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            // 2995 rows 63, 65, 66 and 67 are written only in state 20 and 21
                            // blocks, and the state 21 blocks leave out 67.
                            dependencyFacade.SetValue(offset + 2995, 63, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 65, 4294923613);
                            dependencyFacade.SetValue(offset + 2995, 66, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 67, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            // 2995/112 takes 4294925327 only in the type-1000 blocks of states 20
                            // and 21.
                            dependencyFacade.SetValue(offset + 2995, 112, 4294925327); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594645);
                            // Row 201 takes 2053461 here and 2054101 in state 21; states 10 to 16
                            // use 2095061.
                            dependencyFacade.SetValue(offset + 2995, 201, 2053461);
                            dependencyFacade.SetValue(offset + 2995, 202, 536656);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705219);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294914048);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 20 = 1020.
                            dependencyFacade.SetValue(offset + 8, 0, 1020); // STATE_BIT_CINH + STATE_BIT_READY + STATE_BIT_READYRELAY + STATE_BIT_QSP + STATE_BIT_SPEEDKEY + STATE_BIT_QSP_USED
                        }
                        // State 20 with type 3000 puts 16 in slot 6 where the 1000 block has 106,
                        // writes four 620 rows including 19, and gives 761 eight rows with 20005
                        // at 761/26.
                        if (newValue == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 111.0);
                            dependencyFacade.SetValue(offset + 458, 5, 104.0);
                            // 16 in slot 6 pairs with the 2994/16 row written below, and 106 is
                            // left out of the list.
                            dependencyFacade.SetValue(offset + 458, 6, 16.0);
                            dependencyFacade.SetValue(offset + 458, 7, 70.0);
                            dependencyFacade.SetValue(offset + 458, 8, 71.0);
                            dependencyFacade.SetValue(offset + 458, 9, 72.0);
                            dependencyFacade.SetValue(offset + 458, 10, 103.0);
                            dependencyFacade.SetValue(offset + 458, 11, 15.0);
                            dependencyFacade.SetValue(offset + 458, 12, 156d);  // 156 Betrieb: Disable ist aktiv
                            // All four 620 values here are in the 1200 range, against 1003, 1016
                            // and 1000 under type 1000, and 620/19 is written only in the state 20
                            // type-3000 blocks.
                            dependencyFacade.SetValue(offset + 620, 14, 1205.0);    // 1205 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 15, 1204.0);    // 1204 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 18, 1200.0);    // 1200 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 620, 19, 1201.0);    // 1201 QSP bei "Anwahl (960) Aus"
                            dependencyFacade.SetValue(offset + 621, 21, 1203.0);    // 1203 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 22, 1200.0);    // System: QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            // 760/6 to 8 take 16120 to 16122, the values the 1000 block puts in
                            // 700/3, 4 and 7.
                            dependencyFacade.SetValue(offset + 760, 6, 16120.0);
                            dependencyFacade.SetValue(offset + 760, 7, 16121.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16122.0);
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 3, 16093.0);
                            dependencyFacade.SetValue(offset + 761, 4, 16094.0);
                            dependencyFacade.SetValue(offset + 761, 6, 16095.0);
                            dependencyFacade.SetValue(offset + 761, 7, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 12, 16096.0);
                            dependencyFacade.SetValue(offset + 761, 13, 16097.0);
                            dependencyFacade.SetValue(offset + 761, 26, 20005.0);
                            // 2994/156 holds 91 here, the same value 2994/150 holds in the 1000
                            // block.
                            dependencyFacade.SetValue(offset + 2994, 156, 91);
                            // STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 103, 3080201); //  Warn-Nr. = 3006
                            dependencyFacade.SetValue(offset + 2994, 111, 1441802);     // Sub-Nr. = 22
                            dependencyFacade.SetValue(offset + 2994, 70, 1245364);
                            dependencyFacade.SetValue(offset + 2994, 71, 2425012);
                            dependencyFacade.SetValue(offset + 2994, 72, 180);      // Err-Nr. = 2064
                            //STA-AS
                            dependencyFacade.SetValue(offset + 2994, 104, 721076); // Warn-Nr. = 2940
                            // 2994/16 goes with the 16 in slot 6, and no 2994/106 row is written.
                            dependencyFacade.SetValue(offset + 2994, 16, 5439498); //  Sub-Nr. = 13
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            // 2995/18 and 19 are written in this block and in both state 21
                            // blocks: 19 ends at 21845 here, 4294901760 in 21/1000 and 0 in
                            // 21/3000.
                            dependencyFacade.SetValue(offset + 2995, 18, 4294923605);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 19, 21845);      // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 63, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 65, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 66, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 67, 4177483093);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            // No 2995/115 row is written in this block, so that row keeps whatever
                            // an earlier run left.
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294926293);
                            // Rows 235, 236, 237 and 239 take values used by no earlier state; 238
                            // and 240 to 242 match state 10.
                            dependencyFacade.SetValue(offset + 2995, 236, 16735573);
                            dependencyFacade.SetValue(offset + 2995, 237, 22357);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794837);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901813);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 20 = 3020.
                            dependencyFacade.SetValue(offset + 8, 0, 3020); // STATE_BIT_READY + STATE_BIT_READYRELAY + STATE_BIT_QSP + STATE_BIT_SPEEDKEY + STATE_BIT_QSP_USED
                        }
                    }
                    // 21, 1000
                    if (currentState == 21)
                    {
                        // State 21 with type 1000 has 13 slots in 458 with 17 and 16 in slots 4
                        // and 5, the same 620 and 621 rows as state 20, and 700/701 values mostly
                        // between 20000 and 20013.
                        if (newValue == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Slot order: 100, 101, 102, 17, 16, 104, 106, 70, 71, 72, 103, 15,
                            // 150. The marker in slot 13 is the deepest marker position any block
                            // uses.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 17.0);
                            dependencyFacade.SetValue(offset + 458, 5, 16.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 70.0);
                            dependencyFacade.SetValue(offset + 458, 9, 71.0);
                            dependencyFacade.SetValue(offset + 458, 10, 72.0);
                            dependencyFacade.SetValue(offset + 458, 11, 103.0);
                            dependencyFacade.SetValue(offset + 458, 12, 15.0);
                            dependencyFacade.SetValue(offset + 458, 13, 150d);  // 150 Betrieb: Freigegeben
                            dependencyFacade.SetValue(offset + 620, 14, 1003.0);    // 1003 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 15, 1016.0);    // 1016 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 18, 1000.0);    // 1000 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 21, 1000.0);    // 1000 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 22, 1001.0);    // QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 20010.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            dependencyFacade.SetValue(offset + 701, 4, 20003.0);
                            dependencyFacade.SetValue(offset + 701, 8, 20004.0);
                            dependencyFacade.SetValue(offset + 701, 9, 20001.0);
                            dependencyFacade.SetValue(offset + 701, 10, 20002.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            // 2994/150 = 104 only for state 21. The rows below cover list entries
                            // 16, 17, 70 to 72, 104, 106, 15 and 103.
                            dependencyFacade.SetValue(offset + 2994, 150, 104);
                            // STA-RL:
                            dependencyFacade.SetValue(offset + 2994, 16, 2490378); //  Err-Nr. = 3098 / MessID = 3016
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730);
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 70, 1179834); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 71, 2752698); //  Sub-Nr. = 26
                            dependencyFacade.SetValue(offset + 2994, 72, 186); // Err-Nr. = 2064
                            //STA-AS
                            dependencyFacade.SetValue(offset + 2994, 104, 721082); // Warn-Nr. = 2941
                            dependencyFacade.SetValue(offset + 2994, 106, 2425018); //  Sub-Nr. = 10
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            //STA-OA
                            dependencyFacade.SetValue(offset + 2994, 103, 3211304); // Warn-Nr. = 3107
                            // Static LED table error4
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            // 2995/18 and 19 both take 4294901760 here, and the 3000 block writes
                            // 4294901760 and 0.
                            dependencyFacade.SetValue(offset + 2995, 18, 4294901760);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 19, 4294901760);      // Disable            -> Blue
                            // 2995/21 keeps its usual type-1000 value, and neither state 21 block
                            // writes 2995/114.
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // CINH                -> Gray
                            dependencyFacade.SetValue(offset + 2995, 63, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 65, 4294923613);
                            dependencyFacade.SetValue(offset + 2995, 66, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294925327); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594133);
                            // 201 = 2054101 differs from state 20's 2053461; the other normal rows
                            // match state 10.
                            dependencyFacade.SetValue(offset + 2995, 201, 2054101);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705216);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 21 = 1021.
                            dependencyFacade.SetValue(offset + 8, 0, 1021); // STATE_BIT_READY + STATE_BIT_QSP  + STATE_BIT_SPEEDKEY + STATE_BIT_QSP_USED
                        }
                        // State 21 with type 3000 has the 1000 block's slots without 106, with 156
                        // in slot 12, and writes three 620 rows where state 20 writes four.
                        if (newValue == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 17.0);
                            dependencyFacade.SetValue(offset + 458, 5, 16.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 70.0);
                            dependencyFacade.SetValue(offset + 458, 8, 71.0);
                            dependencyFacade.SetValue(offset + 458, 9, 72.0);
                            dependencyFacade.SetValue(offset + 458, 10, 103.0);
                            dependencyFacade.SetValue(offset + 458, 11, 15.0);
                            dependencyFacade.SetValue(offset + 458, 12, 156d);  // 156 Betrieb: Disable ist aktiv
                            dependencyFacade.SetValue(offset + 620, 14, 1205.0);    // 1205 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 15, 1204.0);    // 1204 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 18, 1200.0);    // 1200 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 21, 1203.0);    // 1203 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 22, 1200.0);    // System: QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 20010.0);
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            // 761 carries the 701 values of the 1000 block on other sub-codes:
                            // 20003 at 4, 20004 at 6, 20001 at 12 and 20002 at 13.
                            dependencyFacade.SetValue(offset + 761, 4, 20003.0);
                            dependencyFacade.SetValue(offset + 761, 6, 20004.0);
                            dependencyFacade.SetValue(offset + 761, 7, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 12, 20001.0);
                            dependencyFacade.SetValue(offset + 761, 13, 20002.0);
                            dependencyFacade.SetValue(offset + 761, 26, 20005.0);
                            // 114 in 2994/156; 2994/16 and 17 also get values different from the
                            // 2490378 and 1310730 of the 1000 block.
                            dependencyFacade.SetValue(offset + 2994, 156, 114);
                            dependencyFacade.SetValue(offset + 2994, 16, 1900554); //  Err-Nr. = 3018 Warn-Nr. = 3018
                            dependencyFacade.SetValue(offset + 2994, 17, 1179658); // Warn-Nr. = 3095
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 70, 1245386);
                            dependencyFacade.SetValue(offset + 2994, 71, 2425034);
                            dependencyFacade.SetValue(offset + 2994, 72, 202); // Err-Nr. = 2064
                            //STA-AS
                            dependencyFacade.SetValue(offset + 2994, 104, 721098); // Warn-Nr. = 2942
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            //STA-OA
                            dependencyFacade.SetValue(offset + 2994, 103, 4194313); // Warn-Nr. = 3107
                            // Static LED table error4
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 18, 4294901760);    // Warning 30         -> Orange 1193045
                            // 2995/19 is set to 0, not left alone, so an earlier 21845 or
                            // 4294901760 is removed.
                            dependencyFacade.SetValue(offset + 2995, 19, 0);      // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // CINH                -> Gray
                            dependencyFacade.SetValue(offset + 2995, 63, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 65, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 66, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294925781);
                            // Row 235 holds 4294925781, a value the 1000 table also holds at
                            // 2995/206; 236 to 238 match state 10 and 239 matches state 20.
                            dependencyFacade.SetValue(offset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(offset + 2995, 237, 24405);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794837);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901813);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 21 = 3021.
                            dependencyFacade.SetValue(offset + 8, 0, 3021); // STATE_BIT_READY + STATE_BIT_QSP + STATE_BIT_SPEEDKEY + STATE_BIT_QSP_USED
                        }
                    }
                    // 30, 1000
                    if (currentState == 30)
                    {
                        // State 30 with type 1000 adds list entries 120 and 123, moves 620 to
                        // sub-codes 2 to 4, gives 700 a row at sub-code 8, and sets 2994/150 to
                        // 77.
                        if (newValue == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Slots: 100, 101, 102, 103, 105, 104, 106, 120, 123, 17, 15, 150,
                            // with the marker in slot 12.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 120.0);
                            dependencyFacade.SetValue(offset + 458, 9, 123.0);
                            dependencyFacade.SetValue(offset + 458, 10, 17.0);
                            dependencyFacade.SetValue(offset + 458, 11, 15.0);
                            dependencyFacade.SetValue(offset + 458, 12, 150d);  // 150 Betrieb: Freigegeben
                            // Same values as the 620 rows of states 20 and 21 (1003, 1016, 1000),
                            // now on sub-codes 3, 4 and 2 instead of 14, 15 and 18.
                            dependencyFacade.SetValue(offset + 620, 3, 1003.0);    // 1003 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 4, 1016.0);    // 1016 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 2, 1000.0);    // 1000 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            // 700/1 takes 16002 here rather than 20005, and 700/8 = 16000 is new,
                            // while 700/3 and 4 keep 20012 and 20013.
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16003.0);
                            dependencyFacade.SetValue(offset + 700, 1, 16002.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            dependencyFacade.SetValue(offset + 700, 8, 16000.0);
                            // 701 rows 3, 4, 8, 9, 10, 21, 22, 2, 6 and 34 combine 16000 to 16003
                            // with 16021 and 16024 to 16028.
                            dependencyFacade.SetValue(offset + 701, 3, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 4, 16024.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16028.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16025.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16026.0);
                            dependencyFacade.SetValue(offset + 701, 21, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 22, 16003.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 6, 16021.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            // Err
                            dependencyFacade.SetValue(offset + 2994, 150, 77);
                            // STA-FAIL
                            dependencyFacade.SetValue(offset + 2994, 103, 6029321);// Warn-Nr. = 2921
                            dependencyFacade.SetValue(offset + 2994, 104, 524430); //  Sub-Nr. = 14
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            dependencyFacade.SetValue(offset + 2994, 106, 2883753); //  MessID = 3030
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 120, 3145738); // Warn-Nr. = 3123
                            // STA-MRES uses sub-codes 120 and 123, the two new list entries, in
                            // place of 70 to 72.
                            dependencyFacade.SetValue(offset + 2994, 123, 169);
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // Warning 30         -> Orange 1193045
                            // 2995 rows 150, 151 and 156 to 158 are written only in state 30
                            // blocks; the 109 to 115 rows follow as in the other states.
                            dependencyFacade.SetValue(offset + 2995, 150, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 151, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 156, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 157, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 158, 4294923647);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            // 2995/112 takes 4294923271 in states 30 and 40 under type 1000.
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923271); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244627415);
                            // Row 200 = 4244627415 and 203 = 4294709056 are new; 201, 202, 204,
                            // 205 and 211 keep the state 10 values.
                            dependencyFacade.SetValue(offset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294709056);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 30 = 1030.
                            dependencyFacade.SetValue(offset + 8, 0, 1030); // STATE_BIT_CINH + STATE_BIT_READY + STATE_BIT_FAIL + STATE_BIT_TRIPSET
                        }
                        // State 30 with type 3000 writes eight 621 rows (5, 7, 8, 9, 10, 19, 20
                        // and 110) and a 760 list that also uses 760/9.
                        if (newValue == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 120.0);
                            dependencyFacade.SetValue(offset + 458, 8, 123.0);
                            dependencyFacade.SetValue(offset + 458, 9, 17.0);
                            dependencyFacade.SetValue(offset + 458, 10, 15.0);
                            dependencyFacade.SetValue(offset + 458, 11, 156d);  // 156 Betrieb: Disable ist aktiv
                            // The 620 rows move to the 1200 range on sub-codes 2 to 4, with 1212
                            // at 620/4.
                            dependencyFacade.SetValue(offset + 620, 2, 1200.0);    // 1200 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 3, 1205.0);    // 1205 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 4, 1212.0);    // 1212 QSP bei "Reglerfreigabe (955) Aus"
                            // 621/5 to 10 and 19, 20 appear only in state 30; state 40 puts the
                            // 1200 to 1213 values on 61 to 66 and 16066, 16067 on 75, 76.
                            dependencyFacade.SetValue(offset + 621, 5, 1200.0);    // 1200 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 7, 1203.0);    // 1203 System: QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 621, 8, 1207.0);    // 1207 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 9, 1206.0);    // 1206 System: Ausschaltart verriegeln
                            dependencyFacade.SetValue(offset + 621, 10, 1213.0);   // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 19, 16018.0);  // 16018 System: STO-Keywords
                            dependencyFacade.SetValue(offset + 621, 20, 16019.0);  // 16019 System: Optimalste Methode der Taktsperre
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            // 760/1 takes 16002, as 700/1 does in the 1000 block, and 760/8 and 9
                            // take 16003 and 16000.
                            dependencyFacade.SetValue(offset + 760, 1, 16002.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 760, 9, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            // 761 gets 15 rows, with 16018 and 16019 at 9 and 10, the same values
                            // written to 621/19 and 621/20 above.
                            dependencyFacade.SetValue(offset + 761, 6, 16028.0);
                            dependencyFacade.SetValue(offset + 761, 7, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 9, 16018.0);
                            dependencyFacade.SetValue(offset + 761, 10, 16019.0);
                            dependencyFacade.SetValue(offset + 761, 11, 16021.0);
                            dependencyFacade.SetValue(offset + 761, 12, 16025.0);
                            dependencyFacade.SetValue(offset + 761, 13, 16026.0);
                            dependencyFacade.SetValue(offset + 761, 14, 16001.0);
                            dependencyFacade.SetValue(offset + 761, 15, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 16, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 17, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 26, 16024.0);
                            dependencyFacade.SetValue(offset + 761, 18, 16005.0);
                            dependencyFacade.SetValue(offset + 761, 19, 16004.0);
                            // Err
                            dependencyFacade.SetValue(offset + 2994, 156, 84);
                            // STA-FAIL
                            dependencyFacade.SetValue(offset + 2994, 103, 5898249);
                            // No 2994/106 row in this block, in line with the list, which lacks
                            // 106.
                            dependencyFacade.SetValue(offset + 2994, 104, 2883763);
                            dependencyFacade.SetValue(offset + 2994, 105, 2359306);
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 120, 3014666); // Warn-Nr. = 3106
                            dependencyFacade.SetValue(offset + 2994, 123, 179); // Err-Nr. = 2019
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1179658); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error2
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 150, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 151, 4294923605);
                            // Rows 156 and 157 differ from the 1000 block, while 150, 151 and 158
                            // match it.
                            dependencyFacade.SetValue(offset + 2995, 156, 4294926293);
                            dependencyFacade.SetValue(offset + 2995, 157, 4294964565);
                            dependencyFacade.SetValue(offset + 2995, 158, 4294923647);
                            dependencyFacade.SetValue(offset + 2995, 109, 404728480);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            // No 2995/115 row here, unlike the 1000 block.
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923735);
                            // Rows 235, 237 and 238 take new values, while 236 and 239 to 242
                            // match state 10.
                            dependencyFacade.SetValue(offset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(offset + 2995, 237, 1114109);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290795007);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 30 = 3030.
                            dependencyFacade.SetValue(offset + 8, 0, 3030); // STATE_BIT_READY + STATE_BIT_CINH + STATE_BIT_FAIL + STATE_BIT_TRIPSET
                        }
                    }
                    // State 40 follows the state 30 layout, with list entries 126 and 127 in place
                    // of 120 and 123.
                    if (currentState == 40)
                    {
                        // Type 1000 puts 620 rows on 22 to 24, uses the state 30 sub-codes for
                        // 700, and gives 700/701 values among 16069 to 16076, 16104 and 16105.
                        if (newValue == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Slots: 100, 101, 102, 103, 105, 104, 106, 126, 127, 17, 15, 150.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 126.0);
                            dependencyFacade.SetValue(offset + 458, 9, 127.0);
                            dependencyFacade.SetValue(offset + 458, 10, 17.0);
                            dependencyFacade.SetValue(offset + 458, 11, 15.0);
                            dependencyFacade.SetValue(offset + 458, 12, 150d);  // 150 Betrieb: Freigegeben
                            dependencyFacade.SetValue(offset + 620, 23, 1003.0);    // 1003 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 24, 1016.0);    // 1016 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 22, 1000.0);    // 1000 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16105.0);
                            dependencyFacade.SetValue(offset + 700, 2, 16104.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            dependencyFacade.SetValue(offset + 700, 8, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 3, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 4, 16072.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16076.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16073.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16074.0);
                            dependencyFacade.SetValue(offset + 701, 21, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 22, 16003.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 6, 16069.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            // 2994/150 = 122; the STA-FAIL rows below reuse sub-codes 103 to 106.
                            dependencyFacade.SetValue(offset + 2994, 150, 122);
                            // STA-FAIL
                            dependencyFacade.SetValue(offset + 2994, 103, 4587576);
                            dependencyFacade.SetValue(offset + 2994, 104, 524477);
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(offset + 2994, 106, 1376445);
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 126, 3145738);
                            // The 126 and 127 rows replace state 30's 120 and 123; 2994/120 and
                            // 123 from an earlier state 30 run stay in place, since 2994 is never
                            // cleared.
                            dependencyFacade.SetValue(offset + 2994, 127, 217);
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(offset + 2994, 15, 10);
                            // Static LED table
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853);
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(offset + 2995, 110, 0);
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923271);
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173);
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923523);
                            // 2995/165 to 174 are written only in state 40 blocks, and this block
                            // leaves 150 to 158 as any earlier state 30 run set them.
                            dependencyFacade.SetValue(offset + 2995, 165, 3103806805);
                            dependencyFacade.SetValue(offset + 2995, 166, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 167, 2053461);
                            dependencyFacade.SetValue(offset + 2995, 168, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 169, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 170, 4294923607);
                            dependencyFacade.SetValue(offset + 2995, 171, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 172, 4294903165);
                            dependencyFacade.SetValue(offset + 2995, 173, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 174, 4294923605);
                            // Rows 200, 201 and 203 take values of their own; 202, 204, 205 and
                            // 211 to 213 match state 10.
                            dependencyFacade.SetValue(offset + 2995, 200, 4244627421);
                            dependencyFacade.SetValue(offset + 2995, 201, 2056149);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294706496);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 40 = 1040.
                            dependencyFacade.SetValue(offset + 8, 0, 1040); // STATE_BIT_READY + STATE_BIT_CINH + STATE_BIT_QSP + STATE_BIT_SPEEDKEY + STATE_BIT_FAIL + STATE_BIT_QSP_USED
                        }
                        // Type 3000 puts 621 rows on 61 to 66 and 75, 76, and starts 761 at
                        // sub-code 1.
                        if (newValue == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 126.0);
                            dependencyFacade.SetValue(offset + 458, 8, 127.0);
                            dependencyFacade.SetValue(offset + 458, 9, 17.0);
                            dependencyFacade.SetValue(offset + 458, 10, 15.0);
                            dependencyFacade.SetValue(offset + 458, 11, 156d);  // 156 Betrieb: Disable ist aktiv
                            // 1200, 1205 and 1212 on 620/22 to 24 are the values state 30 writes
                            // to 620/2 to 4.
                            dependencyFacade.SetValue(offset + 620, 22, 1200.0);    // 1200 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 23, 1205.0);    // 1205 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 24, 1212.0);    // 1212 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 61, 1200.0);    // 1200 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 63, 1203.0);    // 1203 System: QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 621, 64, 1207.0);    // 1207 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 65, 1206.0);    // 1206 System: Ausschaltart verriegeln
                            dependencyFacade.SetValue(offset + 621, 66, 1213.0);    // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 75, 16066.0);   // 16066 System: Method of Inhibition on field bus 0 = "Hardware-Enable inhibition (STO)", 1 = "Software Speed controller inhibition",
                            dependencyFacade.SetValue(offset + 621, 76, 16067.0);   // 16067 Hardware-Takt-/Impuls-Sperre 0 = standard, 1 = optimiert
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 16104.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16105.0);
                            dependencyFacade.SetValue(offset + 760, 9, 16000.0);
                            // Only the state 40 type-3000 blocks write 761/1; state 10 puts 16002
                            // at 761/2 and the other type-3000 blocks put 16008 there.
                            dependencyFacade.SetValue(offset + 761, 1, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 6, 16076.0);
                            dependencyFacade.SetValue(offset + 761, 7, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 9, 16066.0); //1 = "Hardware-Disable (STO)",
                            dependencyFacade.SetValue(offset + 761, 10, 16067.0);
                            dependencyFacade.SetValue(offset + 761, 11, 16069.0);
                            dependencyFacade.SetValue(offset + 761, 12, 16073.0);
                            dependencyFacade.SetValue(offset + 761, 13, 16074.0);
                            dependencyFacade.SetValue(offset + 761, 14, 16001.0);
                            dependencyFacade.SetValue(offset + 761, 15, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 16, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 17, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 26, 16072.0);
                            dependencyFacade.SetValue(offset + 761, 18, 16005.0);
                            dependencyFacade.SetValue(offset + 761, 19, 16004.0);
                            // Err
                            dependencyFacade.SetValue(offset + 2994, 156, 148);
                            // STA-FAIL
                            dependencyFacade.SetValue(offset + 2994, 103, 4456505);
                            dependencyFacade.SetValue(offset + 2994, 104, 2228432);
                            dependencyFacade.SetValue(offset + 2994, 105, 2359306);
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 126, 3014666);
                            // 258 here, against 217 in the 1000 block.
                            dependencyFacade.SetValue(offset + 2994, 127, 258);
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1179658); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853);
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173);
                            dependencyFacade.SetValue(offset + 2995, 109, 404728480);
                            dependencyFacade.SetValue(offset + 2995, 110, 0);
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524);
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923523);
                            // Rows 165, 168 and 169 differ from the 1000 block; 166, 167 and 170
                            // to 174 match it.
                            dependencyFacade.SetValue(offset + 2995, 165, 3110098261);
                            dependencyFacade.SetValue(offset + 2995, 166, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 167, 2053461);
                            dependencyFacade.SetValue(offset + 2995, 168, 4294905841);
                            dependencyFacade.SetValue(offset + 2995, 169, 4294963200);
                            dependencyFacade.SetValue(offset + 2995, 170, 4294923607);
                            dependencyFacade.SetValue(offset + 2995, 171, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 172, 4294903165);
                            dependencyFacade.SetValue(offset + 2995, 173, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 174, 4294923605);
                            // Row 235 takes a value no earlier block uses; 236 to 238 match state
                            // 30 and 239 matches state 20.
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923645);
                            dependencyFacade.SetValue(offset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(offset + 2995, 237, 1114109);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290795007);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901813);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 40 = 3040.
                            dependencyFacade.SetValue(offset + 8, 0, 3040); // 3040 Warning_30_KWRD_CINH,  STATE_BIT_READY + STATE_BIT_FAIL + STATE_BIT_CINH + STATE_BIT_QSP + STATE_BIT_SPEEDKEY + STATE_BIT_QSP_USED
                        }
                    }
                }
            }
            else
            {
                // For any code other than 5, the type stored in code 5 decides which table the
                // edit is checked against.
                double disableType = Convert.ToDouble(dependencyFacade.GetValue(offset + 5, 0));
                // With a nonzero type only the edited row is checked, not the whole table.
                if (disableType != 0)
                {
                    // A stored type that names no table, such as 500, ends at the return below
                    // with nothing changed.
                    for (int i = 0; i < Cfg.Length; i++)
                    {
                        if (Cfg[i].Value.Equals(disableType))
                        {
                            CfgTab cfg = Cfg[i];
                            for (int n = 0; n < cfg.Cfg.Length; n++)
                            {
                                CfgDat dat = cfg.Cfg[n];
                                // An entry counts as the edited parameter when baseCode equals
                                // the entry's code and the sub-codes are equal. For
                                // 455 the exact sub-code must match, so changing 455/1 away from
                                // 151 under preset 1000 resets the marker.
                                if (baseCode == dat.Code && subCode == dat.SubCode)
                                {
                                    // Compares the new value, not the stored one: under type 1000,
                                    // writing 42000 to 611/36 keeps code 5, and 42001 sets it to
                                    // 0.
                                    if (newValue != Convert.ToDouble(dat.Value))
                                    { // Parameter wurde verändert
                                        // Only code 5 is reset; none of the other values are
                                        // reverted. Config7 then has to derive the type from the
                                        // 458 marker.
                                        dependencyFacade.SetValue(offset + 5, 0, 0);
                                        return;
                                    }
                                    // The edit equals the table row, so code 5 keeps its type.
                                    return;
                                }
                            }
                            // The edited code is not in the table, for example 700/3 under type
                            // 1000, so code 5 is left alone.
                            return;
                        }
                    }
                    // Reached when no table has the stored type; the derivation below runs only
                    // when code 5 is 0.
                    return;
                }
                // With code 5 at 0 the type is derived from the 458 list, but only while 456/1 is
                // below 3; both tables with rows set 456/1 to 1.
                if (Convert.ToDouble(dependencyFacade.GetValue(offset + 456, 1)) < 3)
                {
                    // Scans all 50 slots, so the marker's position does not matter. When several
                    // markers are present, the one in the highest slot wins: 150 in slot 10 and
                    // 156 in slot 12 give 3000.
                    for (int j = 1; j < 50 + 1; j++)
                    {
                        double ecs = Convert.ToDouble(dependencyFacade.GetValue((offset + 458), j));
                        if (ecs == 150)
                        {
                            disableType = 1000;
                        }
                        if (ecs == 153)
                        {
                            // 153 maps to 2000; no block in this class writes 153, so that value
                            // can only come from elsewhere.
                            disableType = 2000;
                        }
                        if (ecs == 156)
                        {
                            disableType = 3000;
                        }
                    }
                }

                // Full check: every row of the table is tested. Code 5 ends at the type only if no
                // row fails, and the first failing row writes 0 and returns.
                if (disableType != 0)
                {
                    for (int i = 0; i < Cfg.Length; i++)
                    {
                        if (Cfg[i].Value.Equals(disableType))
                        {
                            CfgTab cfg = Cfg[i];
                            for (int n = 0; n < cfg.Cfg.Length; n++)
                            {
                                CfgDat dat = cfg.Cfg[n];
                                // The edited row is judged by the new value; every other row is
                                // judged by its value read back from the facade.
                                if (baseCode == dat.Code && subCode == dat.SubCode)
                                {
                                    if (newValue == Convert.ToDouble(dat.Value))
                                    {
                                        // Writing the type here is provisional: a later row in the
                                        // loop can still write 0 and return.
                                        dependencyFacade.SetValue(offset + 5, 0, disableType);
                                    }
                                    else
                                    {
                                        // A mismatch in the edited row ends the check with code 5
                                        // at 0.
                                        dependencyFacade.SetValue(offset + 5, 0, 0);
                                        return;
                                    }
                                }
                                else if (Convert.ToDouble(dependencyFacade.GetValue(offset + dat.Code, dat.SubCode)) == Convert.ToDouble(dat.Value))
                                {
                                    // The row holds its table value, so the type is written again;
                                    // repeated writes leave the type in place when the loop
                                    // completes.
                                    dependencyFacade.SetValue(offset + 5, 0, disableType);
                                }
                                else if (dat.Code != 456 && dat.Code != 458 && dat.Code != 2994 && dat.Code != 2995 && dat.Code != 2996)
                                {
                                    // Mismatched rows of codes 456, 458, 2994, 2995 and 2996 skip
                                    // this part and do not fail the check; no table here has 2996
                                    // rows. Any other mismatch fails unless the 455 search below
                                    // finds the value.
                                    int test = 0;
                                    if (dat.Code == 455)
                                    {
                                        // For 455 rows the value may sit in any of 455/1 to
                                        // 455/50, so 151 found at 455/4 satisfies the 455/1 row of
                                        // the 1000 table.
                                        for (int m = 1; m < 51; m++)
                                        {
                                            if (Convert.ToDouble(dependencyFacade.GetValue((offset + 455), m)) == Convert.ToDouble(dat.Value))
                                            {
                                                // Each slot that holds the value writes the type
                                                // again, and test stays 1 once any slot has matched.
                                                dependencyFacade.SetValue(offset + 5, 0, disableType);
                                                test = 1;
                                            }

                                        }
                                    }
                                    // No 455 slot held the value, or the row's code is not 455, so
                                    // the table no longer holds and code 5 goes to 0.
                                    if (test == 0)
                                    {
                                        dependencyFacade.SetValue(offset + 5, 0, 0);
                                        return;
                                    }
                                }
                            }

                            // Reaching this point means no row failed, so code 5 keeps whatever
                            // type the passing rows wrote.
                            return;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Entry point for code 7. A nonzero value for base code 7 wipes the state codes, takes the
        /// table type from code 5 or the 458 marker, and writes the block for that state and type.
        /// Any other code zeroes code 7 in its band.
        /// </summary>
        public static void Config7(IDependencyFacade dependencyFacade)
        {
            // Same band split as Config5: an edit of 3007 works on codes 3000 to 5999.
            int offset = GetCodeOffset(dependencyFacade.Code);
            int baseCode = GetBaseCode(dependencyFacade.Code);
            // liefert Exception, wenn Wert nicht (vollständig) eingetragen wird
            // z.B. wird 2.5 verschickt wenn User 2.55 eintragen will
            double newValue = Convert.ToDouble(dependencyFacade.NewValue);

            // Only base code 7 is handled here; everything else goes to the reset at the end.
            if (baseCode == 7)
            {
                // As in Config5, the first test holds whenever the base code is 7, so only a
                // nonzero value matters; writing 0 to code 7 changes nothing, code 8 included.
                if (dependencyFacade.Code == (offset + 7) && newValue != 0)
                {
                    // Wipes 700, 701, 760, 761 and 762 as Config5 does, and also 620 and 621,
                    // which Config5 clears only during a table load.
                    for (int j = 1; j < 30; j++)
                    {
                        dependencyFacade.SetValue(offset + 700, j, 0.0);
                    }

                    for (int j = 1; j < 48 + 1; j++)
                    {
                        dependencyFacade.SetValue(offset + 701, j, 0.0);
                    }

                    for (int j = 1; j < 25 + 1; j++)
                    {
                        dependencyFacade.SetValue(offset + 760, j, 0.0);
                    }

                    for (int j = 1; j < 47 + 1; j++)
                    {
                        dependencyFacade.SetValue(offset + 761, j, 0.0);
                    }

                    for (int j = 1; j < 7 + 1; j++)
                    {
                        dependencyFacade.SetValue(offset + 762, j, 0.0);
                    }

                    // 620/1 to 620/75, the range Config5 also wipes; without it the 620 rows of
                    // state 20 would remain after a switch to state 10.
                    for (int j = 1; j < 75 + 1; j++)
                    {
                        dependencyFacade.SetValue(offset + 620, j, 0.0);
                    }

                    // 621/1 to 621/125, two fewer than Config5's 1 to 127; 621/110, set by the
                    // blocks below, lies inside both.
                    for (int j = 1; j < 126; j++)
                    {
                        dependencyFacade.SetValue(offset + 621, j, 0.0);
                    }
                    // The type comes from code 5 first; this method never writes code 5.
                    double disableType = Convert.ToDouble(dependencyFacade.GetValue(offset + 5, 0));
                    // With code 5 at 0 the type is derived from 458 by the same scan Config5 uses,
                    // but the result stays local and code 5 is not written.
                    if (disableType == 0)
                    {
                        // Same 456/1 < 3 guard as in Config5; after a load of either table with
                        // rows 456/1 is 1, so the scan runs.
                        if (Convert.ToDouble(dependencyFacade.GetValue(offset + 456, 1)) < 3)
                        {
                            // The last marker found wins. With no marker the type stays 0, no
                            // block below applies, and only the wipes take effect.
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                double ecs = Convert.ToDouble(dependencyFacade.GetValue((offset + 458), j));
                                if (ecs == 150)
                                {
                                    disableType = 1000;
                                }
                                if (ecs == 153)
                                {
                                    disableType = 2000;
                                }
                                if (ecs == 156)
                                {
                                    disableType = 3000;
                                }
                            }
                        }
                    }
                    // 10, 1000
                    if (newValue == 10)
                    {
                        // Writes the same values as the Config5 block for stored state 10 and new
                        // type 1000, down to code 8 = 1010; a change to one of these blocks has to
                        // be repeated in the other.
                        if (disableType == 1000)
                        {
                            // On this path nothing else clears 458, so this loop removes a longer
                            // earlier list. After state 21 (13 slots) a switch to state 10 would
                            // otherwise leave slots 11 to 13 filled, slot 13 with the old 150.
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Slots 100 to 102 rely on 2994/100 to 102 rows from an earlier table
                            // load; Config7 loads no table itself.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 17.0);
                            dependencyFacade.SetValue(offset + 458, 9, 15.0);
                            dependencyFacade.SetValue(offset + 458, 10, 150d);  // 150 Betrieb: Freigegeben
                            // 621 was wiped from 1 to 125 above, so 621/2 and 621/110 are its only
                            // nonzero rows after this block.
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            // 700/1 to 29 and 701/1 to 48 were zeroed at the start, so these rows
                            // alone make up 700 and 701 for this state.
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16000.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            dependencyFacade.SetValue(offset + 701, 4, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16001.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            // 2994 is never wiped by either method, so rows from another state,
                            // such as 2994/120 and 123 from state 30, stay beside these.
                            dependencyFacade.SetValue(offset + 2994, 150, 81);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 152);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            dependencyFacade.SetValue(offset + 2994, 106, 1835160); //  MessID = 3051
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error2
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923277); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594133);
                            // Rows 200 to 205 and 211 to 213 are rewritten by every type-1000
                            // block, while 198, 199 and 206 to 210 keep what the last table load
                            // wrote.
                            dependencyFacade.SetValue(offset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705216);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // Code 8 is written here and in every other block but is never read in
                            // this class; Config5 keys on code 7 and Config7 on the new value.
                            dependencyFacade.SetValue(offset + 8, 0, 1010); // Ready for operation
                        }
                        // Type 3000 for state 10. When code 5 holds 2000 or 10, or the scan found
                        // 153, neither this nor the 1000 block runs and only the wipes take
                        // effect.
                        if (disableType == 3000)
                        {
                            // The list below fills nine slots, so slot 10 must be cleared here to
                            // drop a 150 from an earlier type-1000 run; otherwise the scan would
                            // meet 156 in slot 9, then 150 in slot 10, and pick 1000.
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 17.0);
                            dependencyFacade.SetValue(offset + 458, 8, 15.0);
                            dependencyFacade.SetValue(offset + 458, 9, 156d); // 156 Betrieb: Disable ist aktiv
                            // 621 keeps only 621/110 = 1212 here; the 621/2 row of the type-1000
                            // block is absent.
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            // Type 3000 writes 760 and 761 instead of 700 and 701. Both families
                            // were zeroed above, so a switch of type leaves no rows of the other
                            // family.
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 2, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 6, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 7, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 12, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 13, 16001.0);
                            // 2994/156 pairs with marker 156; a 2994/150 row from an earlier
                            // type-1000 run is left untouched.
                            dependencyFacade.SetValue(offset + 2994, 156, 100);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 165);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923605); // CINH                -> Gray
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923733);
                            // Disable rows 235 to 242 come only from type-3000 blocks, and
                            // 2995/200 to 213 from a previous type-1000 block remain as they were.
                            dependencyFacade.SetValue(offset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(offset + 2995, 237, 24405);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794837);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3010, the same value the matching Config5 block writes.
                            dependencyFacade.SetValue(offset + 8, 0, 3010); // Ready for operation - disable active!
                        }
                    }
                    // 12, 1000
                    if (newValue == 12)
                    {
                        // Same writes as Config5's state 12 type-1000 block. It differs from state
                        // 10 only in 701/3, 2995/200 and code 8.
                        if (disableType == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 17.0);
                            dependencyFacade.SetValue(offset + 458, 9, 15.0);
                            dependencyFacade.SetValue(offset + 458, 10, 150d);  // 150 Betrieb: Freigegeben
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16000.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            // 16002 lands on 701/3, and 701/4 stays 0 from the wipe at the start,
                            // which removes the 16002 an earlier state 10 run put there.
                            dependencyFacade.SetValue(offset + 701, 3, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16001.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            dependencyFacade.SetValue(offset + 2994, 150, 81);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 152);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            dependencyFacade.SetValue(offset + 2994, 106, 1835160); //  MessID = 3051
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error2
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923277); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594645);
                            // Rows 201 to 213 equal those of state 10; only 200 differs.
                            dependencyFacade.SetValue(offset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705216);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 12 = 1012.
                            dependencyFacade.SetValue(offset + 8, 0, 1012); // Operation inhibited, speed controller disable, controller ready for operation
                        }
                        // Same writes as Config5's state 12 type-3000 block.
                        if (disableType == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 17.0);
                            dependencyFacade.SetValue(offset + 458, 8, 15.0);
                            dependencyFacade.SetValue(offset + 458, 9, 156d); // 156 Betrieb: Disable ist aktiv
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16000.0);
                            // 761/2 = 16008 replaces the 16002 state 10 puts there, and
                            // 16002/16003 appear twice, at 7/8 and 9/10.
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 7, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 9, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 10, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 12, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 13, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 15, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 17, 16001.0);
                            dependencyFacade.SetValue(offset + 2994, 156, 100);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 165);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923605); // CINH                -> Gray
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923765);
                            // Rows 235 to 238 differ from state 10; 239 to 242 do not.
                            dependencyFacade.SetValue(offset + 2995, 236, 16777045);
                            dependencyFacade.SetValue(offset + 2995, 237, 57213);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794845);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 12 = 3012.
                            dependencyFacade.SetValue(offset + 8, 0, 3012); // controller ready for operation - Operation inhibited, speed controller disable
                        }
                    }
                    // 14, 1000
                    if (newValue == 14)
                    {
                        // Same writes as Config5's state 14 type-1000 block; from here through
                        // state 20, 2994/150 holds 91.
                        if (disableType == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 17.0);
                            dependencyFacade.SetValue(offset + 458, 9, 15.0);
                            dependencyFacade.SetValue(offset + 458, 10, 150d);  // 150 Betrieb: Freigegeben
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16000.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            // 701/18 and 19 are written only by some states; the 701/1 to 48 wipe
                            // at the start clears them when the next state leaves them out.
                            dependencyFacade.SetValue(offset + 701, 18, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 19, 16003.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 4, 16001.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 31, 20000.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            // 91 replaces 81 in 2994/150, and 2994/104 and 106 change too, to 162
                            // and 1835170.
                            dependencyFacade.SetValue(offset + 2994, 150, 91);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 162);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            dependencyFacade.SetValue(offset + 2994, 106, 1835170); //  MessID = 3051
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923277); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594645);
                            // Rows 202, 203 and 205 change against states 10 and 12, while 201
                            // stays at 2095061.
                            dependencyFacade.SetValue(offset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(offset + 2995, 202, 536656);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705219);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294914048);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 14 = 1014.
                            dependencyFacade.SetValue(offset + 8, 0, 1014); // STATE_BIT_CINH + STATE_BIT_READY + STATE_BIT_QSP + STATE_BIT_QSP_USED
                        }
                        // Same writes as Config5's state 14 type-3000 block.
                        if (disableType == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 17.0);
                            dependencyFacade.SetValue(offset + 458, 8, 15.0);
                            dependencyFacade.SetValue(offset + 458, 9, 156d); // 156 Betrieb: Disable ist aktiv
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16000.0);
                            // 761 rows 2, 7 to 10 and 12 to 17; 16005 and 16004 at 16 and 17
                            // appear in no type-3000 block of states 10 or 12.
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 7, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 9, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 10, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 12, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 13, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 14, 16001.0);
                            dependencyFacade.SetValue(offset + 761, 15, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 16, 16005.0);
                            dependencyFacade.SetValue(offset + 761, 17, 16004.0);
                            dependencyFacade.SetValue(offset + 2994, 156, 100);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 165);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // Warning 30         -> Orange 1193045
                            // 2995/109 = 404728480 only in states 14, 30 and 40 under type 3000;
                            // the other blocks write 2075296.
                            dependencyFacade.SetValue(offset + 2995, 109, 404728480);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923605); // CINH                -> Gray
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923733);
                            // Rows 236 to 238 differ from state 10; 235 and 239 to 242 do not.
                            dependencyFacade.SetValue(offset + 2995, 236, 16777205);
                            dependencyFacade.SetValue(offset + 2995, 237, 65405);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794847);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 14 = 3014.
                            dependencyFacade.SetValue(offset + 8, 0, 3014); // STATE_BIT_READY + STATE_BIT_CINH + STATE_BIT_QSP + STATE_BIT_QSP_USED
                        }
                    }
                    // 16, 1000
                    if (newValue == 16)
                    {
                        // Same writes as Config5's state 16 type-1000 block; 701 gets five rows
                        // only.
                        if (disableType == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 17.0);
                            dependencyFacade.SetValue(offset + 458, 9, 15.0);
                            dependencyFacade.SetValue(offset + 458, 10, 150d);  // 150 Betrieb: Freigegeben
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16000.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            // 701/34 gets 16002 here, the only block where it is not 20000, and no
                            // other block writes 701/35.
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16001.0);
                            dependencyFacade.SetValue(offset + 701, 34, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 35, 16003.0);
                            dependencyFacade.SetValue(offset + 2994, 150, 91);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 162);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            dependencyFacade.SetValue(offset + 2994, 106, 1835170); //  MessID = 3051
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923277); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594133);
                            dependencyFacade.SetValue(offset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705216);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            // 4294903119 in 2995/211 appears only in the state 16 type-1000
                            // blocks.
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903119);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 16 = 1016.
                            dependencyFacade.SetValue(offset + 8, 0, 1016); // STATE_BIT_READY + STATE_BIT_SPEEDKEY + STATE_BIT_QSP + STATE_BIT_READYRELAY
                        }
                        // Same writes as Config5's state 16 type-3000 block.
                        if (disableType == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 17.0);
                            dependencyFacade.SetValue(offset + 458, 8, 15.0);
                            dependencyFacade.SetValue(offset + 458, 9, 156d); // 156 Betrieb: Disable ist aktiv
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16000.0);
                            // Five 761 rows: 16008, 16002, 16003, 16000 and 16001 at 2, 7, 8, 12
                            // and 13.
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 7, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 12, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 13, 16001.0);
                            dependencyFacade.SetValue(offset + 2994, 156, 100);
                            // STA-BRK2
                            dependencyFacade.SetValue(offset + 2994, 103, 3145737); //  Warn-Nr. = 3107
                            dependencyFacade.SetValue(offset + 2994, 104, 165);     // Sub-Nr. = 1
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            // 2995/115 = 4294923601 only in the state 16 type-3000 blocks, and
                            // 2995/109 goes back to 2075296.
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923601); // CINH                -> Gray
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923733);
                            dependencyFacade.SetValue(offset + 2995, 236, 16777205);
                            dependencyFacade.SetValue(offset + 2995, 237, 65405);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794847);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 16 = 3016.
                            dependencyFacade.SetValue(offset + 8, 0, 3016); // STATE_BIT_READY + STATE_BIT_SPEEDKEY + STATE_BIT_QSP + STATE_BIT_READYRELAY
                        }
                    }
                    // 20, 1000
                    if (newValue == 20)
                    {
                        // Same writes as Config5's state 20 type-1000 block, and the first state
                        // here to write 620, which the wipe at the start cleared from 1 to 75.
                        if (disableType == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Twelve slots without 17, so no 2994/17 row is written; a 2994/17
                            // from an earlier state remains, since 2994 is never cleared.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 111.0);
                            dependencyFacade.SetValue(offset + 458, 5, 104.0);
                            dependencyFacade.SetValue(offset + 458, 6, 106.0);
                            dependencyFacade.SetValue(offset + 458, 7, 70.0);
                            dependencyFacade.SetValue(offset + 458, 8, 71.0);
                            dependencyFacade.SetValue(offset + 458, 9, 72.0);
                            dependencyFacade.SetValue(offset + 458, 10, 103.0);
                            dependencyFacade.SetValue(offset + 458, 11, 15.0);
                            dependencyFacade.SetValue(offset + 458, 12, 150d);  // 150 Betrieb: Freigegeben
                            // 620/14, 15 and 18 carry 1003, 1016 and 1000; states 30 and 40 put
                            // these values on other sub-codes.
                            dependencyFacade.SetValue(offset + 620, 14, 1003.0);    // 1003 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 15, 1016.0);    // 1016 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 18, 1000.0);    // 1000 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 21, 1000.0);    // 1000 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 22, 1001.0);    // QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            // 700 values 16120 to 16122 replace the 16000, 20012 and 20013 of
                            // states 10 to 16.
                            dependencyFacade.SetValue(offset + 700, 7, 16122.0);
                            dependencyFacade.SetValue(offset + 700, 3, 16120.0);
                            dependencyFacade.SetValue(offset + 700, 4, 16121.0);
                            dependencyFacade.SetValue(offset + 701, 4, 16094.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16095.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16096.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16097.0);
                            dependencyFacade.SetValue(offset + 701, 31, 16098.0);
                            dependencyFacade.SetValue(offset + 701, 18, 16099.0);
                            dependencyFacade.SetValue(offset + 701, 19, 16100.0);
                            dependencyFacade.SetValue(offset + 701, 3, 16093.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            // 2994/150 = 91 as in states 14 and 16; the rows below cover list
                            // entries 103, 111, 70 to 72, 104, 106 and 15.
                            dependencyFacade.SetValue(offset + 2994, 150, 91);
                            // STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 103, 3211273); //  Warn-Nr. = 3106
                            dependencyFacade.SetValue(offset + 2994, 111, 1572874);     // Sub-Nr. = 24
                            dependencyFacade.SetValue(offset + 2994, 70, 1179822);
                            dependencyFacade.SetValue(offset + 2994, 71, 2752686);
                            dependencyFacade.SetValue(offset + 2994, 72, 174); // Err-Nr. = 2042
                            //STA-AS
                            dependencyFacade.SetValue(offset + 2994, 104, 721070); // Warn-Nr. = 2939
                            dependencyFacade.SetValue(offset + 2994, 106, 2425006); //  Sub-Nr. = 9
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            // 2995/63, 65, 66 and 67 appear only in states 20 and 21, and state 21
                            // leaves out 67.
                            dependencyFacade.SetValue(offset + 2995, 63, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 65, 4294923613);
                            dependencyFacade.SetValue(offset + 2995, 66, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 67, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294925327); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594645);
                            dependencyFacade.SetValue(offset + 2995, 201, 2053461);
                            dependencyFacade.SetValue(offset + 2995, 202, 536656);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705219);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294914048);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 20 = 1020.
                            dependencyFacade.SetValue(offset + 8, 0, 1020); // STATE_BIT_CINH + STATE_BIT_READY + STATE_BIT_READYRELAY + STATE_BIT_QSP + STATE_BIT_SPEEDKEY + STATE_BIT_QSP_USED
                        }
                        // Same writes as Config5's state 20 type-3000 block.
                        if (disableType == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 111.0);
                            dependencyFacade.SetValue(offset + 458, 5, 104.0);
                            // 16 in slot 6 instead of 106; the 2994/16 row below pairs with it.
                            dependencyFacade.SetValue(offset + 458, 6, 16.0);
                            dependencyFacade.SetValue(offset + 458, 7, 70.0);
                            dependencyFacade.SetValue(offset + 458, 8, 71.0);
                            dependencyFacade.SetValue(offset + 458, 9, 72.0);
                            dependencyFacade.SetValue(offset + 458, 10, 103.0);
                            dependencyFacade.SetValue(offset + 458, 11, 15.0);
                            dependencyFacade.SetValue(offset + 458, 12, 156d);  // 156 Betrieb: Disable ist aktiv
                            // 620/19 = 1201 is written only by the state 20 type-3000 blocks.
                            dependencyFacade.SetValue(offset + 620, 14, 1205.0);    // 1205 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 15, 1204.0);    // 1204 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 18, 1200.0);    // 1200 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 620, 19, 1201.0);    // 1201 QSP bei "Anwahl (960) Aus"
                            dependencyFacade.SetValue(offset + 621, 21, 1203.0);    // 1203 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 22, 1200.0);    // System: QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            // 760/6 to 8 reuse the values the 1000 block writes to 700/3, 4 and 7.
                            dependencyFacade.SetValue(offset + 760, 6, 16120.0);
                            dependencyFacade.SetValue(offset + 760, 7, 16121.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16122.0);
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 3, 16093.0);
                            dependencyFacade.SetValue(offset + 761, 4, 16094.0);
                            dependencyFacade.SetValue(offset + 761, 6, 16095.0);
                            dependencyFacade.SetValue(offset + 761, 7, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 12, 16096.0);
                            dependencyFacade.SetValue(offset + 761, 13, 16097.0);
                            dependencyFacade.SetValue(offset + 761, 26, 20005.0);
                            // 2994/156 = 91 here, unlike the 100 of states 0 to 16.
                            dependencyFacade.SetValue(offset + 2994, 156, 91);
                            // STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 103, 3080201); //  Warn-Nr. = 3006
                            dependencyFacade.SetValue(offset + 2994, 111, 1441802);     // Sub-Nr. = 22
                            dependencyFacade.SetValue(offset + 2994, 70, 1245364);
                            dependencyFacade.SetValue(offset + 2994, 71, 2425012);
                            dependencyFacade.SetValue(offset + 2994, 72, 180);      // Err-Nr. = 2064
                            //STA-AS
                            dependencyFacade.SetValue(offset + 2994, 104, 721076); // Warn-Nr. = 2940
                            // 2994/16 is written and 2994/106 is not, since 106 is missing from
                            // this list.
                            dependencyFacade.SetValue(offset + 2994, 16, 5439498); //  Sub-Nr. = 13
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error3
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            // 2995/18 and 19 get their first values here; the state 21 blocks
                            // rewrite them.
                            dependencyFacade.SetValue(offset + 2995, 18, 4294923605);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 19, 21845);      // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 63, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 65, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 66, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 67, 4177483093);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            // No 2995/115 row here, so it keeps the value of an earlier run.
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294926293);
                            dependencyFacade.SetValue(offset + 2995, 236, 16735573);
                            dependencyFacade.SetValue(offset + 2995, 237, 22357);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794837);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901813);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 20 = 3020.
                            dependencyFacade.SetValue(offset + 8, 0, 3020); // STATE_BIT_READY + STATE_BIT_READYRELAY + STATE_BIT_QSP + STATE_BIT_SPEEDKEY + STATE_BIT_QSP_USED
                        }
                    }
                    // 21, 1000
                    if (newValue == 21)
                    {
                        // Same writes as Config5's state 21 type-1000 block.
                        if (disableType == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Thirteen slots, the longest list, with marker 150 in slot 13.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 17.0);
                            dependencyFacade.SetValue(offset + 458, 5, 16.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 70.0);
                            dependencyFacade.SetValue(offset + 458, 9, 71.0);
                            dependencyFacade.SetValue(offset + 458, 10, 72.0);
                            dependencyFacade.SetValue(offset + 458, 11, 103.0);
                            dependencyFacade.SetValue(offset + 458, 12, 15.0);
                            dependencyFacade.SetValue(offset + 458, 13, 150d);  // 150 Betrieb: Freigegeben
                            dependencyFacade.SetValue(offset + 620, 14, 1003.0);    // 1003 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 15, 1016.0);    // 1016 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 18, 1000.0);    // 1000 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 21, 1000.0);    // 1000 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 22, 1001.0);    // QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            // 700/7 = 20010 and the 701 rows 20001 to 20004 set this state apart
                            // from states 10 to 16.
                            dependencyFacade.SetValue(offset + 700, 7, 20010.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            dependencyFacade.SetValue(offset + 701, 4, 20003.0);
                            dependencyFacade.SetValue(offset + 701, 8, 20004.0);
                            dependencyFacade.SetValue(offset + 701, 9, 20001.0);
                            dependencyFacade.SetValue(offset + 701, 10, 20002.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            // 2994/150 = 104, used only by the state 21 type-1000 blocks.
                            dependencyFacade.SetValue(offset + 2994, 150, 104);
                            // STA-RL:
                            dependencyFacade.SetValue(offset + 2994, 16, 2490378); //  Err-Nr. = 3098 / MessID = 3016
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730);
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 70, 1179834); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 71, 2752698); //  Sub-Nr. = 26
                            dependencyFacade.SetValue(offset + 2994, 72, 186); // Err-Nr. = 2064
                            //STA-AS
                            dependencyFacade.SetValue(offset + 2994, 104, 721082); // Warn-Nr. = 2941
                            dependencyFacade.SetValue(offset + 2994, 106, 2425018); //  Sub-Nr. = 10
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            //STA-OA
                            dependencyFacade.SetValue(offset + 2994, 103, 3211304); // Warn-Nr. = 3107
                            // Static LED table error4
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            // 2995/18 and 19 both get 4294901760, and 2995/114 is not written.
                            dependencyFacade.SetValue(offset + 2995, 18, 4294901760);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 19, 4294901760);      // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // CINH                -> Gray
                            dependencyFacade.SetValue(offset + 2995, 63, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 65, 4294923613);
                            dependencyFacade.SetValue(offset + 2995, 66, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294925327); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244594133);
                            // Row 201 = 2054101; the other normal rows match state 10.
                            dependencyFacade.SetValue(offset + 2995, 201, 2054101);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294705216);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 21 = 1021.
                            dependencyFacade.SetValue(offset + 8, 0, 1021); // STATE_BIT_READY + STATE_BIT_QSP  + STATE_BIT_SPEEDKEY + STATE_BIT_QSP_USED
                        }
                        // Same writes as Config5's state 21 type-3000 block.
                        if (disableType == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            // Twelve slots, with 156 in slot 12.
                            dependencyFacade.SetValue(offset + 458, 4, 17.0);
                            dependencyFacade.SetValue(offset + 458, 5, 16.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 70.0);
                            dependencyFacade.SetValue(offset + 458, 8, 71.0);
                            dependencyFacade.SetValue(offset + 458, 9, 72.0);
                            dependencyFacade.SetValue(offset + 458, 10, 103.0);
                            dependencyFacade.SetValue(offset + 458, 11, 15.0);
                            dependencyFacade.SetValue(offset + 458, 12, 156d);  // 156 Betrieb: Disable ist aktiv
                            dependencyFacade.SetValue(offset + 620, 14, 1205.0);    // 1205 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 15, 1204.0);    // 1204 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 18, 1200.0);    // 1200 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 21, 1203.0);    // 1203 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 22, 1200.0);    // System: QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 20010.0);
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            // 761/4, 6, 12 and 13 get 20003, 20004, 20001 and 20002, and 761/26
                            // gets 20005 as in state 20.
                            dependencyFacade.SetValue(offset + 761, 4, 20003.0);
                            dependencyFacade.SetValue(offset + 761, 6, 20004.0);
                            dependencyFacade.SetValue(offset + 761, 7, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 12, 20001.0);
                            dependencyFacade.SetValue(offset + 761, 13, 20002.0);
                            dependencyFacade.SetValue(offset + 761, 26, 20005.0);
                            // 2994/156 = 114; 2994/16 and 17 differ from the 1000 block.
                            dependencyFacade.SetValue(offset + 2994, 156, 114);
                            dependencyFacade.SetValue(offset + 2994, 16, 1900554); //  Err-Nr. = 3018 Warn-Nr. = 3018
                            dependencyFacade.SetValue(offset + 2994, 17, 1179658); // Warn-Nr. = 3095
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 70, 1245386);
                            dependencyFacade.SetValue(offset + 2994, 71, 2425034);
                            dependencyFacade.SetValue(offset + 2994, 72, 202); // Err-Nr. = 2064
                            //STA-AS
                            dependencyFacade.SetValue(offset + 2994, 104, 721098); // Warn-Nr. = 2942
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            //STA-OA
                            dependencyFacade.SetValue(offset + 2994, 103, 4194313); // Warn-Nr. = 3107
                            // Static LED table error4
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 18, 4294901760);    // Warning 30         -> Orange 1193045
                            // 2995/19 is written as 0, replacing any earlier value.
                            dependencyFacade.SetValue(offset + 2995, 19, 0);      // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // CINH                -> Gray
                            dependencyFacade.SetValue(offset + 2995, 63, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 65, 4294923615);
                            dependencyFacade.SetValue(offset + 2995, 66, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294925781);
                            // Rows 236 to 238 match state 10; row 235 holds a value the 1000 table
                            // also has at 2995/206.
                            dependencyFacade.SetValue(offset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(offset + 2995, 237, 24405);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290794837);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901813);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 21 = 3021.
                            dependencyFacade.SetValue(offset + 8, 0, 3021); // STATE_BIT_READY + STATE_BIT_QSP + STATE_BIT_SPEEDKEY + STATE_BIT_QSP_USED
                        }
                    }
                    // 30, 1000
                    if (newValue == 30)
                    {
                        // Same writes as Config5's state 30 type-1000 block.
                        if (disableType == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Entries 120 and 123 in slots 8 and 9, the marker in slot 12.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 120.0);
                            dependencyFacade.SetValue(offset + 458, 9, 123.0);
                            dependencyFacade.SetValue(offset + 458, 10, 17.0);
                            dependencyFacade.SetValue(offset + 458, 11, 15.0);
                            dependencyFacade.SetValue(offset + 458, 12, 150d);  // 150 Betrieb: Freigegeben
                            // 1003, 1016 and 1000 on 620/3, 4 and 2.
                            dependencyFacade.SetValue(offset + 620, 3, 1003.0);    // 1003 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 4, 1016.0);    // 1016 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 2, 1000.0);    // 1000 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 700, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 700, 7, 16003.0);
                            // 700/1 = 16002 and 700/8 = 16000 differ from states 10 to 16.
                            dependencyFacade.SetValue(offset + 700, 1, 16002.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            dependencyFacade.SetValue(offset + 700, 8, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 3, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 4, 16024.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16028.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16025.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16026.0);
                            dependencyFacade.SetValue(offset + 701, 21, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 22, 16003.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 6, 16021.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            // Err
                            dependencyFacade.SetValue(offset + 2994, 150, 77);
                            // STA-FAIL
                            dependencyFacade.SetValue(offset + 2994, 103, 6029321);// Warn-Nr. = 2921
                            dependencyFacade.SetValue(offset + 2994, 104, 524430); //  Sub-Nr. = 14
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378); //  Err-Nr. = 3098
                            dependencyFacade.SetValue(offset + 2994, 106, 2883753); //  MessID = 3030
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 120, 3145738); // Warn-Nr. = 3123
                            // 2994/120 and 123 pair with the new list entries.
                            dependencyFacade.SetValue(offset + 2994, 123, 169);
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);    // Warning 30         -> Orange 1193045
                            // 2995/150, 151 and 156 to 158 are written only in state 30 blocks.
                            dependencyFacade.SetValue(offset + 2995, 150, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 151, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 156, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 157, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 158, 4294923647);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923271); // Voltage condition -> Magenta/purple
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923521); // CINH                -> Gray
                            // Static LED table normal
                            dependencyFacade.SetValue(offset + 2995, 200, 4244627415);
                            dependencyFacade.SetValue(offset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294709056);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 30 = 1030.
                            dependencyFacade.SetValue(offset + 8, 0, 1030); // STATE_BIT_CINH + STATE_BIT_READY + STATE_BIT_FAIL + STATE_BIT_TRIPSET
                        }
                        // Same writes as Config5's state 30 type-3000 block.
                        if (disableType == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 120.0);
                            dependencyFacade.SetValue(offset + 458, 8, 123.0);
                            dependencyFacade.SetValue(offset + 458, 9, 17.0);
                            dependencyFacade.SetValue(offset + 458, 10, 15.0);
                            dependencyFacade.SetValue(offset + 458, 11, 156d);  // 156 Betrieb: Disable ist aktiv
                            // 1200, 1205 and 1212 on 620/2 to 4.
                            dependencyFacade.SetValue(offset + 620, 2, 1200.0);    // 1200 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 3, 1205.0);    // 1205 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 4, 1212.0);    // 1212 QSP bei "Reglerfreigabe (955) Aus"
                            // 621 rows 5, 7, 8, 9, 10, 19 and 20 appear only in state 30.
                            dependencyFacade.SetValue(offset + 621, 5, 1200.0);    // 1200 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 7, 1203.0);    // 1203 System: QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 621, 8, 1207.0);    // 1207 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 9, 1206.0);    // 1206 System: Ausschaltart verriegeln
                            dependencyFacade.SetValue(offset + 621, 10, 1213.0);   // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 19, 16018.0);  // 16018 System: STO-Keywords
                            dependencyFacade.SetValue(offset + 621, 20, 16019.0);  // 16019 System: Optimalste Methode der Taktsperre
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            // 760/1 = 16002, and 760/9 is written by states 30 and 40 only.
                            dependencyFacade.SetValue(offset + 760, 1, 16002.0);
                            dependencyFacade.SetValue(offset + 760, 2, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16003.0);
                            dependencyFacade.SetValue(offset + 760, 9, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 6, 16028.0);
                            dependencyFacade.SetValue(offset + 761, 7, 20000.0);
                            // 761/9 and 10 hold 16018 and 16019, the values of 621/19 and 20.
                            dependencyFacade.SetValue(offset + 761, 9, 16018.0);
                            dependencyFacade.SetValue(offset + 761, 10, 16019.0);
                            dependencyFacade.SetValue(offset + 761, 11, 16021.0);
                            dependencyFacade.SetValue(offset + 761, 12, 16025.0);
                            dependencyFacade.SetValue(offset + 761, 13, 16026.0);
                            dependencyFacade.SetValue(offset + 761, 14, 16001.0);
                            dependencyFacade.SetValue(offset + 761, 15, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 16, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 17, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 26, 16024.0);
                            dependencyFacade.SetValue(offset + 761, 18, 16005.0);
                            dependencyFacade.SetValue(offset + 761, 19, 16004.0);
                            // Err
                            dependencyFacade.SetValue(offset + 2994, 156, 84);
                            // STA-FAIL
                            dependencyFacade.SetValue(offset + 2994, 103, 5898249);
                            // No 2994/106 row, matching the list.
                            dependencyFacade.SetValue(offset + 2994, 104, 2883763);
                            dependencyFacade.SetValue(offset + 2994, 105, 2359306);
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 120, 3014666); // Warn-Nr. = 3106
                            dependencyFacade.SetValue(offset + 2994, 123, 179); // Err-Nr. = 2019
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1179658); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table error2
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853); // Fault              -> Red
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);    // Warning 30         -> Orange 1193045
                            dependencyFacade.SetValue(offset + 2995, 150, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 151, 4294923605);
                            // Rows 156 and 157 differ from the 1000 block.
                            dependencyFacade.SetValue(offset + 2995, 156, 4294926293);
                            dependencyFacade.SetValue(offset + 2995, 157, 4294964565);
                            dependencyFacade.SetValue(offset + 2995, 158, 4294923647);
                            dependencyFacade.SetValue(offset + 2995, 109, 404728480);  // Disable            -> Blue
                            dependencyFacade.SetValue(offset + 2995, 110, 0);    // STATE_BIT_READY    -> Black
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524); // Voltage condition -> Magenta/purple
                            // No 2995/115 row in this block.
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173); // Controller ready -> Green
                            // Static LED table disable
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923735);
                            // Rows 235, 237 and 238 take new values.
                            dependencyFacade.SetValue(offset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(offset + 2995, 237, 1114109);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290795007);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901781);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 30 = 3030.
                            dependencyFacade.SetValue(offset + 8, 0, 3030); // STATE_BIT_READY + STATE_BIT_CINH + STATE_BIT_FAIL + STATE_BIT_TRIPSET
                        }
                    }
                    // 40, 1000
                    if (newValue == 40)
                    {
                        // Same writes as Config5's state 40 type-1000 block.
                        if (disableType == 1000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            // Entries 126 and 127 in slots 8 and 9.
                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 106.0);
                            dependencyFacade.SetValue(offset + 458, 8, 126.0);
                            dependencyFacade.SetValue(offset + 458, 9, 127.0);
                            dependencyFacade.SetValue(offset + 458, 10, 17.0);
                            dependencyFacade.SetValue(offset + 458, 11, 15.0);
                            dependencyFacade.SetValue(offset + 458, 12, 150d);  // 150 Betrieb: Freigegeben
                            // 1003, 1016 and 1000 on 620/23, 24 and 22.
                            dependencyFacade.SetValue(offset + 620, 23, 1003.0);    // 1003 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 24, 1016.0);    // 1016 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 22, 1000.0);    // 1000 QSP bei "Reglerfreigabe (955) Aus"
                            dependencyFacade.SetValue(offset + 621, 110, 1015.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 2, 1000.0); // 1000 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 700, 1, 20005.0);
                            // 700/7 = 16105 and 700/2 = 16104 replace the 20005 of states 10 to
                            // 21.
                            dependencyFacade.SetValue(offset + 700, 7, 16105.0);
                            dependencyFacade.SetValue(offset + 700, 2, 16104.0);
                            dependencyFacade.SetValue(offset + 700, 3, 20012.0);
                            dependencyFacade.SetValue(offset + 700, 4, 20013.0);
                            dependencyFacade.SetValue(offset + 700, 8, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 3, 16000.0);
                            dependencyFacade.SetValue(offset + 701, 4, 16072.0);
                            dependencyFacade.SetValue(offset + 701, 8, 16076.0);
                            dependencyFacade.SetValue(offset + 701, 9, 16073.0);
                            dependencyFacade.SetValue(offset + 701, 10, 16074.0);
                            dependencyFacade.SetValue(offset + 701, 21, 16002.0);
                            dependencyFacade.SetValue(offset + 701, 22, 16003.0);
                            dependencyFacade.SetValue(offset + 701, 2, 16008.0);
                            dependencyFacade.SetValue(offset + 701, 6, 16069.0);
                            dependencyFacade.SetValue(offset + 701, 34, 20000.0);
                            // 2994/150 = 122, only in state 40.
                            dependencyFacade.SetValue(offset + 2994, 150, 122);
                            // STA-FAIL
                            dependencyFacade.SetValue(offset + 2994, 103, 4587576);
                            dependencyFacade.SetValue(offset + 2994, 104, 524477);
                            dependencyFacade.SetValue(offset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(offset + 2994, 106, 1376445);
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 126, 3145738);
                            // 2994/126 and 127 pair with the list entries.
                            dependencyFacade.SetValue(offset + 2994, 127, 217);
                            dependencyFacade.SetValue(offset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(offset + 2994, 15, 10);
                            // Static LED table
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853);
                            dependencyFacade.SetValue(offset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(offset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(offset + 2995, 110, 0);
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923271);
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173);
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923523);
                            // 2995/165 to 174 are written only in state 40 blocks.
                            dependencyFacade.SetValue(offset + 2995, 165, 3103806805);
                            dependencyFacade.SetValue(offset + 2995, 166, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 167, 2053461);
                            dependencyFacade.SetValue(offset + 2995, 168, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 169, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 170, 4294923607);
                            dependencyFacade.SetValue(offset + 2995, 171, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 172, 4294903165);
                            dependencyFacade.SetValue(offset + 2995, 173, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 174, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 200, 4244627421);
                            dependencyFacade.SetValue(offset + 2995, 201, 2056149);
                            dependencyFacade.SetValue(offset + 2995, 202, 524368);
                            dependencyFacade.SetValue(offset + 2995, 203, 4294706496);
                            dependencyFacade.SetValue(offset + 2995, 204, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 205, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 211, 4294903111);
                            dependencyFacade.SetValue(offset + 2995, 212, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 213, 4294923600);

                            // 1000 + 40 = 1040.
                            dependencyFacade.SetValue(offset + 8, 0, 1040); // STATE_BIT_READY + STATE_BIT_CINH + STATE_BIT_QSP + STATE_BIT_SPEEDKEY + STATE_BIT_FAIL + STATE_BIT_QSP_USED
                        }
                        // Same writes as Config5's state 40 type-3000 block.
                        if (disableType == 3000)
                        {
                            for (int j = 1; j < 50 + 1; j++)
                            {
                                dependencyFacade.SetValue(offset + 458, j, 0.0);
                            }

                            dependencyFacade.SetValue(offset + 458, 1, 100.0);
                            dependencyFacade.SetValue(offset + 458, 2, 101.0);
                            dependencyFacade.SetValue(offset + 458, 3, 102.0);
                            dependencyFacade.SetValue(offset + 458, 4, 103.0);
                            dependencyFacade.SetValue(offset + 458, 5, 105.0);
                            dependencyFacade.SetValue(offset + 458, 6, 104.0);
                            dependencyFacade.SetValue(offset + 458, 7, 126.0);
                            dependencyFacade.SetValue(offset + 458, 8, 127.0);
                            dependencyFacade.SetValue(offset + 458, 9, 17.0);
                            dependencyFacade.SetValue(offset + 458, 10, 15.0);
                            dependencyFacade.SetValue(offset + 458, 11, 156d);  // 156 Betrieb: Disable ist aktiv
                            // 1200, 1205 and 1212 on 620/22 to 24.
                            dependencyFacade.SetValue(offset + 620, 22, 1200.0);    // 1200 QSP /QSPX
                            dependencyFacade.SetValue(offset + 620, 23, 1205.0);    // 1205 QSP schnell/langsam
                            dependencyFacade.SetValue(offset + 620, 24, 1212.0);    // 1212 QSP bei "Reglerfreigabe (955) Aus"
                            // 621 rows 61 to 66 and 75, 76 appear only in state 40.
                            dependencyFacade.SetValue(offset + 621, 61, 1200.0);    // 1200 System: QSP-Lauf bis "CINH"
                            dependencyFacade.SetValue(offset + 621, 63, 1203.0);    // 1203 System: QSP-Lauf bis "Ready"
                            dependencyFacade.SetValue(offset + 621, 64, 1207.0);    // 1207 System: Quittieren Kl. 28
                            dependencyFacade.SetValue(offset + 621, 65, 1206.0);    // 1206 System: Ausschaltart verriegeln
                            dependencyFacade.SetValue(offset + 621, 66, 1213.0);    // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 621, 75, 16066.0);   // 16066 System: Method of Inhibition on field bus 0 = "Hardware-Enable inhibition (STO)", 1 = "Software Speed controller inhibition",
                            dependencyFacade.SetValue(offset + 621, 76, 16067.0);   // 16067 Hardware-Takt-/Impuls-Sperre 0 = standard, 1 = optimiert
                            dependencyFacade.SetValue(offset + 621, 110, 1212.0);  // System: Ausschaltart freigeben
                            dependencyFacade.SetValue(offset + 760, 1, 20005.0);
                            dependencyFacade.SetValue(offset + 760, 2, 16104.0);
                            dependencyFacade.SetValue(offset + 760, 6, 20012.0);
                            dependencyFacade.SetValue(offset + 760, 7, 20013.0);
                            dependencyFacade.SetValue(offset + 760, 8, 16105.0);
                            dependencyFacade.SetValue(offset + 760, 9, 16000.0);
                            // 761/1 gets 16008, unlike the other type-3000 blocks.
                            dependencyFacade.SetValue(offset + 761, 1, 16008.0);
                            dependencyFacade.SetValue(offset + 761, 6, 16076.0);
                            dependencyFacade.SetValue(offset + 761, 7, 20000.0);
                            dependencyFacade.SetValue(offset + 761, 9, 16066.0); //1 = "Hardware-Disable (STO)",
                            dependencyFacade.SetValue(offset + 761, 10, 16067.0);
                            dependencyFacade.SetValue(offset + 761, 11, 16069.0);
                            dependencyFacade.SetValue(offset + 761, 12, 16073.0);
                            dependencyFacade.SetValue(offset + 761, 13, 16074.0);
                            dependencyFacade.SetValue(offset + 761, 14, 16001.0);
                            dependencyFacade.SetValue(offset + 761, 15, 16000.0);
                            dependencyFacade.SetValue(offset + 761, 16, 16003.0);
                            dependencyFacade.SetValue(offset + 761, 17, 16002.0);
                            dependencyFacade.SetValue(offset + 761, 26, 16072.0);
                            dependencyFacade.SetValue(offset + 761, 18, 16005.0);
                            dependencyFacade.SetValue(offset + 761, 19, 16004.0);
                            // Err
                            dependencyFacade.SetValue(offset + 2994, 156, 148);
                            // STA-FAIL
                            dependencyFacade.SetValue(offset + 2994, 103, 4456505);
                            // No 2994/106 row, in line with the list.
                            dependencyFacade.SetValue(offset + 2994, 104, 2228432);
                            dependencyFacade.SetValue(offset + 2994, 105, 2359306);
                            //STA-MRES
                            dependencyFacade.SetValue(offset + 2994, 126, 3014666);
                            // 258 in 2994/127, against 217 under type 1000.
                            dependencyFacade.SetValue(offset + 2994, 127, 258);
                            // STA-BRK
                            dependencyFacade.SetValue(offset + 2994, 17, 1179658); // Warn-Nr. = 3095
                            dependencyFacade.SetValue(offset + 2994, 15, 10);     // Sub-Nr. = 2
                            // Static LED table
                            dependencyFacade.SetValue(offset + 2995, 17, 4253504853);
                            dependencyFacade.SetValue(offset + 2995, 21, 4279194965);
                            dependencyFacade.SetValue(offset + 2995, 114, 4294137173);
                            dependencyFacade.SetValue(offset + 2995, 109, 404728480);
                            dependencyFacade.SetValue(offset + 2995, 110, 0);
                            dependencyFacade.SetValue(offset + 2995, 112, 4294923524);
                            dependencyFacade.SetValue(offset + 2995, 115, 4294923523);
                            // Rows 165, 168 and 169 differ from the 1000 block.
                            dependencyFacade.SetValue(offset + 2995, 165, 3110098261);
                            dependencyFacade.SetValue(offset + 2995, 166, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 167, 2053461);
                            dependencyFacade.SetValue(offset + 2995, 168, 4294905841);
                            dependencyFacade.SetValue(offset + 2995, 169, 4294963200);
                            dependencyFacade.SetValue(offset + 2995, 170, 4294923607);
                            dependencyFacade.SetValue(offset + 2995, 171, 4294923605);
                            dependencyFacade.SetValue(offset + 2995, 172, 4294903165);
                            dependencyFacade.SetValue(offset + 2995, 173, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 174, 4294923605);
                            // Row 235 = 4294923645 is used by no other block.
                            dependencyFacade.SetValue(offset + 2995, 235, 4294923645);
                            dependencyFacade.SetValue(offset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(offset + 2995, 237, 1114109);
                            dependencyFacade.SetValue(offset + 2995, 238, 4290795007);
                            dependencyFacade.SetValue(offset + 2995, 239, 4294901813);
                            dependencyFacade.SetValue(offset + 2995, 240, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 241, 4294901760);
                            dependencyFacade.SetValue(offset + 2995, 242, 4294901760);

                            // 3000 + 40 = 3040.
                            dependencyFacade.SetValue(offset + 8, 0, 3040); // 3040 Warning_30_KWRD_CINH,  STATE_BIT_READY + STATE_BIT_FAIL + STATE_BIT_CINH + STATE_BIT_QSP + STATE_BIT_SPEEDKEY + STATE_BIT_QSP_USED
                        }
                    }
                    // Ends the method after the wipes and at most one block. It is also reached
                    // when no block matched, for example state 11 or type 2000, and code 8 then
                    // keeps its old value.
                    return;
                }
            }
            else
            {
                // Any code other than base 7 zeroes code 7 of its band, so an edit of 3611 clears
                // 3007. This includes code 5: if Config7 runs for a code 5 edit before Config5
                // does, Config5 reads state 0.
                dependencyFacade.SetValue(offset + 7, 0, 0);
            }
        }
    }
}
