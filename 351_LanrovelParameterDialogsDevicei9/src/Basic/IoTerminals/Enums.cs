using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.IoTerminals
{
    /// <summary>None indexed</summary>
    /// <remarks>AnalogIn</remarks>
    public enum AnalogIn
    {
        /// <summary>None</summary>
        None = 0,

        /// <summary>AIn 1</summary>
        AIn = 2,
    }

    /// <summary>None indexed</summary>
    /// <remarks>DigitalIn</remarks>
    public enum DigitalIn
    {
        /// <summary>None</summary>
        None = 0,

        /// <summary>DigIn 1</summary>
        DigIn1 = 2,

        /// <summary>DigIn 2</summary>
        DigIn2,

        /// <summary>DigIn 3</summary>
        DigIn3,

        /// <summary>DigIn 4</summary>
        DigIn4,

        /// <summary>DigIn 5</summary>
        DigIn5,

        /// <summary>DigIn 6</summary>
        DigIn6,

        /// <summary>DigIn 7</summary>
        DigIn7,

        /// <summary>DigIn 8</summary>
        DigIn8,

        /// <summary>DigIn 9</summary>
        DigIn9,
    }
}
