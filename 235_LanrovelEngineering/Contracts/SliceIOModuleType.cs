/*
 * The module types that IsSpecifiedModule accepts as its second argument, with one named member
 * for each kind of module it can check for.
 */
namespace Lanrovel.Engineering.SliceIO.Contracts.Strategies
{
    /// <summary>
    /// The SliceIO module types that <see cref="IModuleDataAccess.IsSpecifiedModule"/> tells apart.
    /// </summary>
    public enum SliceIOModuleType
    {
        /// <summary>
        /// No member has an explicit value, so they are numbered from 0 in the order written;
        /// inserting a member shifts the numbers of all that follow.
        /// </summary>
        AbsEncoderR1915,
        AbsEncoderR192Feod,
        AbsEncoderR192Feou,
        DILM4EC,
        DILN4TEC,
        EPM_S620_INC_2DIGI01,
        EPM_S_207_R001,
        EPM_S_310_R001,
        EPM_S_620_R001,
        EPM_S_640_R001,
        EPM_S_650_R001,
        Encoder,
        IOLINK,
        IOLINKTHREE,
        OSSD1,
        OSSD2,
        Pwm,
        RSM_AB,
        RSM_ABBA,
        S207,
        S208,
        S310,
        S604,
        S620,
        S640,
        S650,
        SSI,
        STM310_1PT100_2DIGI_IN_OUT_STD,
        STR001_ECI
    }
}
