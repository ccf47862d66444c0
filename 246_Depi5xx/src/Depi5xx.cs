/*
 * Recomputes a derived velocity limit when either of two related settings changes. Each handler
 * combines the new value with the other stored setting, truncates the result to three decimals and
 * clamps it. It writes the result back only when that stored setting is verified. Both handlers
 * use the same formula.
 */
using System;

using Lanrovel.Contracts.Dependencies;

namespace Depi5xx
{
    public class Depi5xx
    {
        /// <summary>
        /// GetIndex and GetCode both subtract from 24575, so each undoes the other.
        /// </summary>
        private static int GetIndex(int code)
        {
            return 24575 - code;
        }

        private static int GetCode(int index)
        {
            return 24575 - index;
        }

        public static void Config2C01Sub4(IDependencyFacade dependencyFacade)
        {
            // The new value is the divisor, so zero returns early and leaves the target unchanged.
            double index = Convert.ToDouble(dependencyFacade.NewValue);
            if (index == 0)
                return;
            double number_of_units = Convert.ToDouble(dependencyFacade.GetValue(GetCode(11265), 6));
            bool isVerified = Convert.ToBoolean(dependencyFacade.IsVerified(GetCode(11265), 6));
            // For example, units 1 and index 1 give 60000 / 6.2832, about 9549.2966.
            double max_velocity = (number_of_units * 1000 * 60) / (2 * Math.PI * index);

            // Casting the scaled value to int truncates toward zero, keeping three decimals, so
            // 9549.2966 becomes 9549.296.
            max_velocity = (int)(max_velocity * 1000);
            max_velocity = max_velocity / 1000;

            // Zero becomes 0.001. A value above 1000 is capped to 1000 only when the value read at
            // 6 is null.
            if (max_velocity == 0)
                max_velocity = 0.001;
            else if (max_velocity > 1000 && dependencyFacade.GetValue(GetCode(11140), 6) == null)
                max_velocity = 1000;

            // The write happens only when the stored counterpart value is verified.
            if (isVerified)
                dependencyFacade.SetValue(GetCode(24694), 0, max_velocity);
        }

        public static void Config2C01Sub6(IDependencyFacade dependencyFacade)
        {
            double index = Convert.ToDouble(dependencyFacade.GetValue(GetCode(11265), 4));
            if (index == 0)
                return;
            // This mirrors Config2C01Sub4, but here the new value is the numerator and the stored
            // value at 4 is the divisor.
            double number_of_units = Convert.ToDouble(dependencyFacade.NewValue);
            bool isVerified = Convert.ToBoolean(dependencyFacade.IsVerified(GetCode(11265), 4));
            double max_velocity = (number_of_units * 1000 * 60) / (2 * Math.PI * index);

            max_velocity = (int)(max_velocity * 1000);
            max_velocity = max_velocity / 1000;

            if (max_velocity == 0)
                max_velocity = 0.001;
            else if (max_velocity > 1000 && dependencyFacade.GetValue(GetCode(11140), 6) == null)
                max_velocity = 1000;

            if (isVerified)
                dependencyFacade.SetValue(GetCode(24694), 0, max_velocity);
        }
    }
}
