using System;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets
{
    public class ProgressInfo
    {
        public ProgressInfo()
        {
        }
        public ProgressInfo(int current, int max, string message)
        {
            Current = current;
            Max = max;
            Message = message;
        }
        /// <summary>Gets or sets the current.</summary>
        public int Current { get; set; }

        /// <summary>Gets or sets the maximum.</summary>
        public int Max { get; set; }

        /// <summary>Gets or sets the message.</summary>
        public string Message { get; set; }

        /// <summary>Gets or sets a value indicating whether a error has occured.</summary>
        public bool Error { get; set; }

        /// <summary>Scale the current value to the specified range.</summary>
        public int Scale(int total)
        {
            // A Max of 0 yields 0 instead of dividing by zero.
            if (Max == 0) return 0;
            try
            {
                // Integer division truncates; for example Current 3, Max 8, total 100 gives 300 /
                // 8 = 37. The multiplication can overflow for large values, and in the default
                // unchecked context it wraps instead of throwing.
                return (Current * total) / Max;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
