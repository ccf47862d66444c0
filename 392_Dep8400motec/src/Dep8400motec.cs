using System;
using Lanrovel.Contracts.Dependencies;

namespace Dep8400motec
{
    public class Dep8400motec
    {
        /// <summary>
        /// Codes are laid out in bands of 3000, and this returns the start of the band the code
        /// falls in. Dependent codes are then addressed as band start plus base code. Examples: 5
        /// gives 0, 3005 gives 3000, 6354 gives 6000. Every code from 9000 upward returns 9000, so
        /// 12005 has base 3005 and matches none of the base codes tested in this class. Negative
        /// codes return 0 and keep a negative base.
        /// </summary>
        private static int GetCodeOffset(int code)
        {
            if (code < 3000) { return 0; }
            if (code < 6000) { return 3000; }
            if (code < 9000) { return 6000; }
            return 9000;
        }
        /// <summary>
        /// Returns the position of the code within its band. Example: 3086 gives 86. Offset plus
        /// base always equals the code, so in every method below a test on the base also fixes the
        /// full code.
        /// </summary>
        private static int GetBaseCode(int code)
        {
            return code - GetCodeOffset(code);
        }

        /// <summary>
        /// Handles a change of the motor type in Offs+5. Every index any block below can write is
        /// cleared first. Then the block for the pair of stored voltage class (Offs+7) and new
        /// motor type is written. Blocks exist only for motor types 1000, 1100 and 3000, combined
        /// with classes 9, 10, 12, 14, 16, 40 and 41. Any other pair, such as class 11 or motor
        /// type 2000, leaves every cleared index at 0.
        /// </summary>
        public static void Config5(IDependencyFacade dependencyFacade)
        {
            // Offs and cBase come from the changed code, so every write stays in that code's band.
            // Example: a change to 3005 writes 3620, 3621, 3700, 3701, 3761 and 4354, and reads
            // the class from 3007.
            int Offs = GetCodeOffset(dependencyFacade.Code);
            int cBase = GetBaseCode(dependencyFacade.Code);
            double dblNew = Convert.ToDouble(dependencyFacade.NewValue);
            // The voltage class is read from subcode 0 in the same band. Comparisons below are on
            // doubles, so a missing value, or the int 0 written by Config7's else branch, becomes
            // 0 and matches no class block.
            double dblG_No_EXT = Convert.ToDouble(dependencyFacade.GetValue(Offs + 7, 0));
            // Config5 has no else branch, so calls for codes other than Offs+5 write nothing.
            if (cBase == 5 && dependencyFacade.Code == Offs + 5)
            {
                // Clearing must come before the presets. The blocks write different index sets,
                // and without this step entries left by the previous motor type would survive next
                // to the new ones. The loop bounds cover every index the blocks use: 700 up to 19,
                // 701 up to 19, 620 up to 23, 621 up to 31, 761 up to 11, 1354 up to 3. An index
                // added beyond a loop's bound would not be reset on the next change. Index 0 of
                // each code is never cleared.
                for (int i = 1; i < 20; i++) { dependencyFacade.SetValue(Offs + 700, i, 0.0); }// Indizes loeschen
                for (int i = 1; i < 36; i++) { dependencyFacade.SetValue(Offs + 701, i, 0.0); }
                for (int i = 1; i < 28; i++) { dependencyFacade.SetValue(Offs + 620, i, 0.0); }
                for (int i = 1; i < 78; i++) { dependencyFacade.SetValue(Offs + 621, i, 0.0); }
                for (int i = 1; i < 12; i++) { dependencyFacade.SetValue(Offs + 761, i, 0.0); }
                for (int i = 1; i < 4; i++) { dependencyFacade.SetValue(Offs + 1354, i, 0.0); }
                // The class blocks are separate ifs on exact values, and the class is a single
                // value, so at most one runs. Config7 holds the same tables keyed the other way
                // round. Any change here must be repeated there, or the result will depend on
                // which of the two codes was edited last.
                if (dblG_No_EXT == 9.0)
                {
                    // Class 9, motor 1000. This is the only 1000 table that sets 700/1 to 15.
                    // Classes 10, 12, 14 and 16 use 10, class 40 uses 31, and class 41 leaves it
                    // at 0.
                    if (dblNew == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                    {	// Not controllable, fixed parameters 
                        // 621/1, 621/2 and 621/8 to 621/13 take these same eight values in every
                        // block that writes them. The only different set is in the class-40 3000
                        // table when code 1905 is present.
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        // 700/2, 700/3, 700/4, 700/6 and 700/8 take 22, 22, 15, 1 and 1 in every
                        // block. Only 700/1 and 700/5 vary between blocks.
                        dependencyFacade.SetValue(Offs + 700, 1, 15.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        // In the 1000 and 1100 tables 701/2 is always 10. The 3000 tables of
                        // classes 9 and 10 use 13 instead.
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                    }
                    // Motor 1100 is written with the same values for every voltage class, so this
                    // table appears fourteen times across Config5 and Config7. It is the only
                    // table that fills 620/13 to 620/18, 700/10, 700/19 and Offs+1354. 620/19 is
                    // skipped and stays 0 from the clearing.
                    if (dblNew == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                        dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                        dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                        dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                        dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                        dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                        dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                        dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                        dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                        dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                        dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        // Offs+1354 is written only by the 1100 tables. For every other motor type
                        // its three indices stay 0 after the clearing above.
                        dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                        dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                        dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                    }
                    // Class 9, motor 3000. 701/2 is 13 here and in class 10, while classes 12 to
                    // 41 use 10. No 761 index is set, so all stay 0.
                    if (dblNew == 3000) // 8DV1034.0 motec Ext. Speed Control
                    {	// Not controllable, fixed parameters
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 13.0); //701/2   Start//Stop
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                    }
                }
                if (dblG_No_EXT == 10.0)
                {
                    // Class 10, motor 1000. This matches the class-9 table except for 700/1, which
                    // is 10.
                    if (dblNew == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                    }
                    // The same 1100 table as every other class.
                    if (dblNew == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                        dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                        dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                        dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                        dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                        dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                        dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                        dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                        dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                        dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                        dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                        dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                        dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                    }
                    // Class 10, motor 3000. This is the class-9 table plus 761/10 and 761/11 set
                    // to 11 and 12.
                    if (dblNew == 3000) // 8DV1034.0 motec Ext. Speed Control
                    {	// Not controllable, fixed parameters
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 13.0); //701/2   Start//Stop
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 761, 10, 11.0); //761/10  Actual current
                        dependencyFacade.SetValue(Offs + 761, 11, 12.0); //761/11  Actual power
                    }
                }
                if (dblG_No_EXT == 12.0)
                {
                    // Class 12, motor 1000. 701/3 takes 13 in place of 701/4; otherwise this is
                    // the class-10 table.
                    if (dblNew == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                    }
                    // The same 1100 table as every other class.
                    if (dblNew == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                        dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                        dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                        dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                        dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                        dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                        dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                        dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                        dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                        dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                        dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                        dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                        dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                    }
                    // Class 12, motor 3000. 701/5 is not written and stays 0, and 701/17 and
                    // 701/18 take 13 and 14. 761/10 and 761/11 are set to 1 here, where classes 10
                    // and 16 set them to 11 and 12.
                    if (dblNew == 3000) // 8DV1034.0 motec Ext. Speed Control
                    {	// Not controllable, fixed parameters
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 17, 13.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 18, 14.0); //701/18  Rectangular
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 761, 1, 13.0); //761/1   Actual current
                        dependencyFacade.SetValue(Offs + 761, 2, 14.0); //761/2   Actual power
                        dependencyFacade.SetValue(Offs + 761, 4, 11.0); //761/4   Ramp function generator output
                        dependencyFacade.SetValue(Offs + 761, 6, 12.0); //761/6   Actual MSum
                        dependencyFacade.SetValue(Offs + 761, 10, 1.0); //761/10  Actual current
                        dependencyFacade.SetValue(Offs + 761, 11, 1.0); //761/11  Actual power

                    }
                }
                if (dblG_No_EXT == 14.0)
                {
                    // Class 14, motor 1000. The 701 assignments move. 701/4 and 701/5 take 12 and
                    // 11. 701/8, 701/9 and 701/11 take 13, 14 and 1. 701/6 and 701/7 are not
                    // written and stay 0.
                    if (dblNew == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 4, 12.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 11.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 8, 13.0); //701/8   Fixed frequency 2 run cw
                        dependencyFacade.SetValue(Offs + 701, 9, 14.0); //701/9   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 11, 1.0); //701/11  Quick stop
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                    }
                    // The same 1100 table as every other class.
                    if (dblNew == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                        dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                        dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                        dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                        dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                        dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                        dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                        dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                        dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                        dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                        dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                        dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                        dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                    }
                    // Class 14, motor 3000. 701 is written as in class 12. In 761, index 3 is
                    // added with 12 and index 6 is left at 0, whereas class 12 sets index 6 to 12
                    // and leaves index 3 at 0.
                    if (dblNew == 3000) // 8DV1034.0 motec Ext. Speed Control
                    {	// Not controllable, fixed parameters
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 17, 13.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 18, 14.0); //701/18  Rectangular
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 761, 1, 13.0); //761/1   Actual current
                        dependencyFacade.SetValue(Offs + 761, 2, 14.0); //761/2   Actual power
                        dependencyFacade.SetValue(Offs + 761, 3, 12.0); //761/3   Act. speed value n-actual value
                        dependencyFacade.SetValue(Offs + 761, 4, 11.0); //761/4   Ramp function generator output
                        dependencyFacade.SetValue(Offs + 761, 10, 1.0); //761/10  Actual current
                        dependencyFacade.SetValue(Offs + 761, 11, 1.0); //761/11  Actual power
                    }
                }
                if (dblG_No_EXT == 16.0)
                {
                    // Class 16, motor 1000. 701/4 and 701/5 are not written and stay 0. 701/17 and
                    // 701/18 take 13 and 14, as in the 3000 tables of classes 12 to 16.
                    if (dblNew == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 17, 13.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 18, 14.0); //701/18  Rectangular
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                    }
                    // The same 1100 table as every other class.
                    if (dblNew == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                        dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                        dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                        dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                        dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                        dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                        dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                        dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                        dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                        dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                        dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                        dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                        dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                    }
                    // Class 16, motor 3000. 701 is written as in class 12, and 761/10 and 761/11
                    // are set to 11 and 12, as in class 10.
                    if (dblNew == 3000) // 8DV1034.0 motec Ext. Speed Control
                    {	// Not controllable, fixed parameters
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 17, 13.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 18, 14.0); //701/18  Rectangular
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 761, 10, 11.0); //761/10  Actual current
                        dependencyFacade.SetValue(Offs + 761, 11, 12.0); //761/11  Actual power
                    }
                }
                if (dblG_No_EXT == 40.0)
                {
                    // Class 40, motor 1000. This table also sets 620/20 to 620/22, uses 31 and 30
                    // for 700/1 and 700/5, and uses values from 108 upward for 701/4 to 701/7 and
                    // 701/12. 701/3 takes 11.
                    if (dblNew == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                    {	// Not controllable, fixed parameters 
                        // 70, 52 and 51 differ both from the 85, 81 and 83 of the 1100 table and
                        // from the 70, 52 and 73 of the class-40 3000 table when 1905 is present.
                        dependencyFacade.SetValue(Offs + 620, 20, 70.0); //620/20  Current controller optimization
                        dependencyFacade.SetValue(Offs + 620, 21, 52.0); //620/21  I comp. of the current adjuster
                        dependencyFacade.SetValue(Offs + 620, 22, 51.0); //620/22  I component of the voltage controller
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 31.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 30.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 3, 11.0); //701/3   Fixed frequency 2 run cw
                        dependencyFacade.SetValue(Offs + 701, 4, 111.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 115.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 112.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 113.0); //701/7   Fixed frequency ccw
                        // 701/12 takes 108 here, while every 3000 table puts 205 there.
                        dependencyFacade.SetValue(Offs + 701, 12, 108.0); //701/12  Actual current
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                    }
                    // The same 1100 table as every other class.
                    if (dblNew == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                        dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                        dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                        dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                        dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                        dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                        dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                        dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                        dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                        dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                        dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                        dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                        dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                    }
                    // Class 40, motor 3000. Only entries shared by both cases of the 1905 check
                    // are written before it. 700/1, 700/5, 621/7 to 621/13, 701/5, 701/19 and 761
                    // indices 1, 2, 9, 10 and 11 are left to the branches below. 701/18 is not
                    // written and stays 0.
                    if (dblNew == 3000) // 8DV1034.0 motec Ext. Speed Control
                    {	// Not controllable, fixed parameters
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 761, 3, 12.0); //761/3   Act. speed value n-actual value
                        dependencyFacade.SetValue(Offs + 761, 4, 11.0); //761/4   Ramp function generator output
                        dependencyFacade.SetValue(Offs + 761, 5, 14.0); //761/5   Actual MChannel
                        dependencyFacade.SetValue(Offs + 761, 6, 13.0); //761/6   Actual MSum

                        // Code 1905 is read without the band offset, so the same entry decides
                        // this for every band. Only a null result selects the second branch. Any
                        // stored object, a zero included, selects the first.
                        object inverter = dependencyFacade.GetValue(1905, 0);
                        if (inverter != null)
                        {
                            // With 1905 present, 620/20 to 620/23 are set. 620/23 is not written
                            // by any table outside the class-40 3000 tables.
                            dependencyFacade.SetValue(Offs + 620, 20, 70.0);//620/20  Current controller optimization
                            dependencyFacade.SetValue(Offs + 620, 21, 52.0);//620/21  I comp. of the current adjuster
                            dependencyFacade.SetValue(Offs + 620, 22, 73.0);//620/22  I component of the voltage controller
                            dependencyFacade.SetValue(Offs + 620, 23, 72.0);//620/23  Current adjuster P component
                            dependencyFacade.SetValue(Offs + 700, 1, 31.0);//700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 5, 30.0);//700/5   Ramp function generator active
                            // 621/7 to 621/13 get a set of values different from all other tables.
                            // 621/7 is written only in this branch, so when 1905 is absent it
                            // stays 0 from the clearing.
                            dependencyFacade.SetValue(Offs + 621, 7, 50.0); // 621/7   Frequency limit selection
                            dependencyFacade.SetValue(Offs + 621, 8, 51.0); // 621/8   Switching frequency in V/f mode
                            dependencyFacade.SetValue(Offs + 621, 9, 60.0); // 621/9   Frequency limit in V/f mode
                            dependencyFacade.SetValue(Offs + 621, 10, 53.0); // 621/10  Minimum switching frequency
                            dependencyFacade.SetValue(Offs + 621, 11, 201.0); // 621/11  Base frequency
                            dependencyFacade.SetValue(Offs + 621, 12, 105.0); // 621/12  Reference speed in V/f mode
                            dependencyFacade.SetValue(Offs + 621, 13, 106.0); // 621/13  Minimum frequency for full voltage
                            // 701/5 is written only in this branch; without 1905 it stays 0.
                            // 701/19 takes 111 here and 15 otherwise.
                            dependencyFacade.SetValue(Offs + 701, 5, 115.0);//701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 19, 111.0);//701/19  Switch off an error reaction
                            // The 761 entries 1, 2, 9, 10 and 11 receive the same values in both
                            // branches, so a change to one branch's 761 values needs the same
                            // change in the other.
                            dependencyFacade.SetValue(Offs + 761, 1, 105.0);//761/1   Actual current
                            dependencyFacade.SetValue(Offs + 761, 2, 106.0);//761/2   Actual power
                            dependencyFacade.SetValue(Offs + 761, 9, 108.0);//761/9   Actual frequency of the EC/PMSM
                            dependencyFacade.SetValue(Offs + 761, 10, 112.0);//761/10  Phase angle of current
                            dependencyFacade.SetValue(Offs + 761, 11, 113.0);//761/11  Thermal motor utilization
                        }
                        else
                        {
                            // Without 1905, 700/1, 700/5 and 621/8 to 621/13 fall back to the
                            // values used by the 3000 tables of classes 9 to 16.
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0);//700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0);//700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0);//701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 761, 1, 105.0);//761/1   Actual current
                            dependencyFacade.SetValue(Offs + 761, 2, 106.0);//761/2   Actual power
                            dependencyFacade.SetValue(Offs + 761, 9, 108.0);//761/9   Actual frequency of the EC/PMSM
                            dependencyFacade.SetValue(Offs + 761, 10, 112.0);//761/10  Phase angle of current
                            dependencyFacade.SetValue(Offs + 761, 11, 113.0);//761/11  Thermal motor utilization
                        }


                    }
                }
                if (dblG_No_EXT == 41.0)
                {
                    // Class 41, motor 1000. 700/1 is not written and stays 0 from the clearing.
                    // 621/30 and 621/31 are added. 701/6, 701/7, 701/17 and 701/18 take 100 to
                    // 103.
                    if (dblNew == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        // 621/30 and 621/31 are written only in class 41: always in this table,
                        // and in the 3000 table only when 1905 is present.
                        dependencyFacade.SetValue(Offs + 621, 30, 1.0); // 621/30  Slip compensation in V/f mode (IMP-U/f)
                        dependencyFacade.SetValue(Offs + 621, 31, 51.0); // 621/31  Slip compensation filter (IMP-U/f)
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start//Stop
                        dependencyFacade.SetValue(Offs + 701, 6, 100.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 101.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 17, 102.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 18, 103.0); //701/18  Rectangular
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                    }
                    // The same 1100 table as every other class.
                    if (dblNew == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                    {	// Not controllable, fixed parameters 
                        dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                        dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                        dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                        dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                        dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                        dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                        dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                        dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                        dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                        dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                        dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                        dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                        dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                        dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                        dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                    }
                    // Class 41, motor 3000. 761 indices 1 to 6 and 9 to 11 are all set, and 701/17
                    // and 701/18 take 100 and 101. The 1905 check below only adds to or overrides
                    // these entries.
                    if (dblNew == 3000) // 8DV1034.0 motec Ext. Speed Control
                    {	// Not controllable, fixed parameters
                        dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                        dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                        dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                        dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                        dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                        dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                        dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                        dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                        dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                        dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                        dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                        dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                        dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                        dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                        dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start//Stop
                        dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                        dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                        dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                        dependencyFacade.SetValue(Offs + 701, 17, 100.0); //701/17  Software limit switch
                        dependencyFacade.SetValue(Offs + 701, 18, 101.0); //701/18  Rectangular
                        dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        dependencyFacade.SetValue(Offs + 761, 1, 100.0); //761/1   Actual current
                        dependencyFacade.SetValue(Offs + 761, 2, 101.0); //761/2   Actual power
                        dependencyFacade.SetValue(Offs + 761, 3, 12.0); //761/3   Act. speed value n-actual value
                        dependencyFacade.SetValue(Offs + 761, 4, 11.0); //761/4   Ramp function generator output
                        dependencyFacade.SetValue(Offs + 761, 5, 14.0); //761/5   Actual MChannel
                        dependencyFacade.SetValue(Offs + 761, 6, 13.0); //761/6   Actual MSum
                        dependencyFacade.SetValue(Offs + 761, 9, 108.0); //761/9   Actual frequency of the EC/PMSM
                        dependencyFacade.SetValue(Offs + 761, 10, 112.0); //761/10  Phase angle of current
                        dependencyFacade.SetValue(Offs + 761, 11, 113.0); //761/11  Thermal motor utilization
                        // Uses the same null test on the unoffset code 1905 as class 40. When the
                        // result is null, nothing is written after this point.
                        object inverter = dependencyFacade.GetValue(1905, 0);
                        if (inverter != null)
                        {
                            dependencyFacade.SetValue(Offs + 621, 30, 1.0); // 621/30  Slip compensation in V/f mode (IMP-U/f)
                            dependencyFacade.SetValue(Offs + 621, 31, 51.0); // 621/31  Slip compensation filter (IMP-U/f)
                            // This block has to follow the writes above. It replaces the 10
                            // already written to 700/1 with 0, so with 1905 present class 41 ends
                            // with 700/1 at 0 for both motor types.
                            dependencyFacade.SetValue(Offs + 700, 1, 0.0);//700/1   Display
                        }

                    }
                }

            }
        }

        /// <summary>
        /// Handles a change of the voltage class in Offs+7. It rebuilds the same presets as
        /// Config5, keyed on the motor type already stored in Offs+5. The tables repeat Config5
        /// entry for entry, so a class and motor type give the same result whichever of the two was
        /// changed last. A change to one table must be repeated in the other.
        /// </summary>
        public static void Config7(IDependencyFacade dependencyFacade) //Voltage Class
        {
            // As in Config5, every dependent write stays in the band of the changed code.
            int Offs = GetCodeOffset(dependencyFacade.Code);
            int cBase = GetBaseCode(dependencyFacade.Code);
            // Class values are compared as doubles. A null NewValue becomes 0, which matches no
            // block, so the call only clears.
            double dblNew = Convert.ToDouble(dependencyFacade.NewValue);
            // The motor type is read from subcode 0 in the same band. A missing value converts to
            // 0 and matches no motor block.
            double dblMotorCode = Convert.ToDouble(dependencyFacade.GetValue(Offs + 5, 0));
            // Any code whose base is not 7 reaches the else branch at the end, which resets the
            // stored class.
            if (cBase == 7)
            {
                // Inside the base-7 branch this test always holds, because the band offset plus
                // base 7 is exactly Offs+7.
                if (dependencyFacade.Code == Offs + 7) //Voltage Class
                {
                    // Clearing uses the same bounds as in Config5, for the same reason: every
                    // index a block below can write is reset first, so switching class leaves
                    // nothing behind from the previous class. Keep these bounds equal to
                    // Config5's.
                    for (int i = 1; i < 20; i++) { dependencyFacade.SetValue(Offs + 700, i, 0.0); }// Indizes loeschen
                    for (int i = 1; i < 36; i++) { dependencyFacade.SetValue(Offs + 701, i, 0.0); }
                    for (int i = 1; i < 28; i++) { dependencyFacade.SetValue(Offs + 620, i, 0.0); }
                    for (int i = 1; i < 78; i++) { dependencyFacade.SetValue(Offs + 621, i, 0.0); }
                    for (int i = 1; i < 12; i++) { dependencyFacade.SetValue(Offs + 761, i, 0.0); }
                    for (int i = 1; i < 4; i++) { dependencyFacade.SetValue(Offs + 1354, i, 0.0); }
                    // Class 9 tables, matching the class-9 blocks of Config5.
                    if (dblNew == 9)
                    {
                        // Class 9, motor 1000. 700/1 is 15 here, where the other classes use 10,
                        // 31 or leave it at 0.
                        if (dblMotorCode == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 15.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        }
                        // The same 1100 table as every other class.
                        if (dblMotorCode == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                            dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                            dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                            dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                            dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                            dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                            dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                            dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                            dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                            dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                            dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                            dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                            dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                        }
                        // Class 9, motor 3000. 701/2 is 13, and no 761 index is set.
                        if (dblMotorCode == 3000) // 8DV1034.0 motec Ext. Speed Control
                        {	// Not controllable, fixed parameters
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 13.0); //701/2   Start//Stop
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        }
                    }
                    // Class 10 tables, matching the class-10 blocks of Config5.
                    if (dblNew == 10)
                    {
                        // Class 10, motor 1000. This is the class-9 table with 700/1 at 10.
                        if (dblMotorCode == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        }
                        // The same 1100 table as every other class.
                        if (dblMotorCode == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                            dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                            dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                            dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                            dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                            dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                            dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                            dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                            dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                            dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                            dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                            dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                            dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                        }
                        // Class 10, motor 3000. This is the class-9 table plus 761/10 and 761/11
                        // at 11 and 12.
                        if (dblMotorCode == 3000) // 8DV1034.0 motec Ext. Speed Control
                        {	// Not controllable, fixed parameters
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 13.0); //701/2   Start//Stop
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 761, 10, 11.0); //761/10  Actual current
                            dependencyFacade.SetValue(Offs + 761, 11, 12.0); //761/11  Actual power
                        }
                    }
                    // Class 12 tables, matching the class-12 blocks of Config5.
                    if (dblNew == 12)
                    {
                        // Class 12, motor 1000. 701/3 takes 13 in place of 701/4.
                        if (dblMotorCode == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        }
                        // The same 1100 table as every other class.
                        if (dblMotorCode == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                            dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                            dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                            dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                            dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                            dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                            dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                            dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                            dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                            dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                            dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                            dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                            dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                        }
                        // Class 12, motor 3000. 701/5 stays 0, 701/17 and 701/18 take 13 and 14,
                        // and 761/10 and 761/11 are 1.
                        if (dblMotorCode == 3000) // 8DV1034.0 motec Ext. Speed Control
                        {	// Not controllable, fixed parameters
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 17, 13.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 18, 14.0); //701/18  Rectangular
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 761, 1, 13.0); //761/1   Actual current
                            dependencyFacade.SetValue(Offs + 761, 2, 14.0); //761/2   Actual power
                            dependencyFacade.SetValue(Offs + 761, 4, 11.0); //761/4   Ramp function generator output
                            dependencyFacade.SetValue(Offs + 761, 6, 12.0); //761/6   Actual MSum
                            dependencyFacade.SetValue(Offs + 761, 10, 1.0); //761/10  Actual current
                            dependencyFacade.SetValue(Offs + 761, 11, 1.0); //761/11  Actual power

                        }
                    }
                    // Class 14 tables, matching the class-14 blocks of Config5.
                    if (dblNew == 14)
                    {
                        // Class 14, motor 1000. 701/4, 701/5, 701/8, 701/9 and 701/11 take 12, 11,
                        // 13, 14 and 1, while 701/6 and 701/7 stay 0.
                        if (dblMotorCode == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 4, 12.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 11.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 8, 13.0); //701/8   Fixed frequency 2 run cw
                            dependencyFacade.SetValue(Offs + 701, 9, 14.0); //701/9   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 11, 1.0); //701/11  Quick stop
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        }
                        // The same 1100 table as every other class.
                        if (dblMotorCode == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                            dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                            dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                            dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                            dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                            dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                            dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                            dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                            dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                            dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                            dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                            dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                            dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                        }
                        // Class 14, motor 3000. 761/3 is set to 12 and 761/6 stays 0, the reverse
                        // of class 12.
                        if (dblMotorCode == 3000) // 8DV1034.0 motec Ext. Speed Control
                        {	// Not controllable, fixed parameters
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 17, 13.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 18, 14.0); //701/18  Rectangular
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 761, 1, 13.0); //761/1   Actual current
                            dependencyFacade.SetValue(Offs + 761, 2, 14.0); //761/2   Actual power
                            dependencyFacade.SetValue(Offs + 761, 3, 12.0); //761/3   Act. speed value n-actual value
                            dependencyFacade.SetValue(Offs + 761, 4, 11.0); //761/4   Ramp function generator output
                            dependencyFacade.SetValue(Offs + 761, 10, 1.0); //761/10  Actual current
                            dependencyFacade.SetValue(Offs + 761, 11, 1.0); //761/11  Actual power
                        }
                    }
                    // Class 16 tables, matching the class-16 blocks of Config5.
                    if (dblNew == 16)
                    {
                        // Class 16, motor 1000. 701/4 and 701/5 stay 0, and 701/17 and 701/18 take
                        // 13 and 14.
                        if (dblMotorCode == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 17, 13.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 18, 14.0); //701/18  Rectangular
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        }
                        // The same 1100 table as every other class.
                        if (dblMotorCode == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                            dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                            dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                            dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                            dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                            dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                            dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                            dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                            dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                            dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                            dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                            dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                            dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                        }
                        // Class 16, motor 3000. 701 is written as in class 12, and 761/10 and
                        // 761/11 are 11 and 12.
                        if (dblMotorCode == 3000) // 8DV1034.0 motec Ext. Speed Control
                        {	// Not controllable, fixed parameters
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 17, 13.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 18, 14.0); //701/18  Rectangular
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 761, 10, 11.0); //761/10  Actual current
                            dependencyFacade.SetValue(Offs + 761, 11, 12.0); //761/11  Actual power
                        }
                    }
                    // Class 40 tables, matching the class-40 blocks of Config5, including the 1905
                    // check.
                    if (dblNew == 40)
                    {
                        // Class 40, motor 1000. 620/20 to 620/22 are 70, 52 and 51. 700/1 and
                        // 700/5 are 31 and 30. 701 uses values from 108 upward.
                        if (dblMotorCode == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 620, 20, 70.0); //620/20  Current controller optimization
                            dependencyFacade.SetValue(Offs + 620, 21, 52.0); //620/21  I comp. of the current adjuster
                            dependencyFacade.SetValue(Offs + 620, 22, 51.0); //620/22  I component of the voltage controller
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 31.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 30.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 3, 11.0); //701/3   Fixed frequency 2 run cw
                            dependencyFacade.SetValue(Offs + 701, 4, 111.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 115.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 112.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 113.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 12, 108.0); //701/12  Actual current
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        }
                        // The same 1100 table as every other class.
                        if (dblMotorCode == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                            dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                            dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                            dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                            dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                            dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                            dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                            dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                            dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                            dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                            dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                            dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                            dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                        }
                        // Class 40, motor 3000. The entries that depend on 1905 are left to the
                        // check below.
                        if (dblMotorCode == 3000) // 8DV1034.0 motec Ext. Speed Control
                        {	// Not controllable, fixed parameters
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 761, 3, 12.0); //761/3   Act. speed value n-actual value
                            dependencyFacade.SetValue(Offs + 761, 4, 11.0); //761/4   Ramp function generator output
                            dependencyFacade.SetValue(Offs + 761, 5, 14.0); //761/5   Actual MChannel
                            dependencyFacade.SetValue(Offs + 761, 6, 13.0); //761/6   Actual MSum
                            // Same test as in Config5. The unoffset code 1905 decides for every
                            // band, and only null selects the fallback branch.
                            object inverter = dependencyFacade.GetValue(1905, 0);
                            if (inverter != null)
                            {
                                // With 1905 present: 620/20 to 620/23 are set, 621/7 to 621/13 use
                                // their own set of values, and 701/5 and 701/19 take 115 and 111.
                                dependencyFacade.SetValue(Offs + 620, 20, 70.0);//620/20  Current controller optimization
                                dependencyFacade.SetValue(Offs + 620, 21, 52.0);//620/21  I comp. of the current adjuster
                                dependencyFacade.SetValue(Offs + 620, 22, 73.0);//620/22  I component of the voltage controller
                                dependencyFacade.SetValue(Offs + 620, 23, 72.0);//620/23  Current adjuster P component
                                dependencyFacade.SetValue(Offs + 700, 1, 31.0);//700/1   Display
                                dependencyFacade.SetValue(Offs + 700, 5, 30.0);//700/5   Ramp function generator active
                                dependencyFacade.SetValue(Offs + 621, 7, 50.0); // 621/7   Frequency limit selection
                                dependencyFacade.SetValue(Offs + 621, 8, 51.0); // 621/8   Switching frequency in V/f mode
                                dependencyFacade.SetValue(Offs + 621, 9, 60.0); // 621/9   Frequency limit in V/f mode
                                dependencyFacade.SetValue(Offs + 621, 10, 53.0); // 621/10  Minimum switching frequency
                                dependencyFacade.SetValue(Offs + 621, 11, 201.0); // 621/11  Base frequency
                                dependencyFacade.SetValue(Offs + 621, 12, 105.0); // 621/12  Reference speed in V/f mode
                                dependencyFacade.SetValue(Offs + 621, 13, 106.0); // 621/13  Minimum frequency for full voltage
                                dependencyFacade.SetValue(Offs + 701, 5, 115.0);//701/5   To reverse (Ramp)
                                dependencyFacade.SetValue(Offs + 701, 19, 111.0);//701/19  Switch off an error reaction
                                // The 761 values here equal those in the fallback branch; keep the
                                // two in step.
                                dependencyFacade.SetValue(Offs + 761, 1, 105.0);//761/1   Actual current
                                dependencyFacade.SetValue(Offs + 761, 2, 106.0);//761/2   Actual power
                                dependencyFacade.SetValue(Offs + 761, 9, 108.0);//761/9   Actual frequency of the EC/PMSM
                                dependencyFacade.SetValue(Offs + 761, 10, 112.0);//761/10  Phase angle of current
                                dependencyFacade.SetValue(Offs + 761, 11, 113.0);//761/11  Thermal motor utilization
                            }
                            else
                            {
                                // Without 1905: 621/7 and 701/5 stay 0, and 700/1, 700/5 and 621/8
                                // to 621/13 take the values used by the 3000 tables of classes 9
                                // to 16.
                                dependencyFacade.SetValue(Offs + 700, 1, 10.0);//700/1   Display
                                dependencyFacade.SetValue(Offs + 700, 5, 6.0);//700/5   Ramp function generator active
                                dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                                dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                                dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                                dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                                dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                                dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                                dependencyFacade.SetValue(Offs + 701, 19, 15.0);//701/19  Switch off an error reaction
                                dependencyFacade.SetValue(Offs + 761, 1, 105.0);//761/1   Actual current
                                dependencyFacade.SetValue(Offs + 761, 2, 106.0);//761/2   Actual power
                                dependencyFacade.SetValue(Offs + 761, 9, 108.0);//761/9   Actual frequency of the EC/PMSM
                                dependencyFacade.SetValue(Offs + 761, 10, 112.0);//761/10  Phase angle of current
                                dependencyFacade.SetValue(Offs + 761, 11, 113.0);//761/11  Thermal motor utilization
                            }


                        }
                    }
                    // Class 41 tables, matching the class-41 blocks of Config5.
                    if (dblNew == 41)
                    {
                        // Class 41, motor 1000. 700/1 stays 0, 621/30 and 621/31 are added, and
                        // 701/6, 701/7, 701/17 and 701/18 take 100 to 103.
                        if (dblMotorCode == 1000) // all EVBEREN Motors at 198V, 1000Hz to 130W
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 30, 1.0); // 621/30  Slip compensation in V/f mode (IMP-U/f)
                            dependencyFacade.SetValue(Offs + 621, 31, 51.0); // 621/31  Slip compensation filter (IMP-U/f)
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start//Stop
                            dependencyFacade.SetValue(Offs + 701, 6, 100.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 101.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 17, 102.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 18, 103.0); //701/18  Rectangular
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                        }
                        // The same 1100 table as every other class.
                        if (dblMotorCode == 1100) // EVBEREN SM/AM 225EL to 14.8Nm
                        {	// Not controllable, fixed parameters 
                            dependencyFacade.SetValue(Offs + 620, 13, 31.0); //620/13 Speed control P gain
                            dependencyFacade.SetValue(Offs + 620, 14, 52.0); //620/14 Speed controller, I component
                            dependencyFacade.SetValue(Offs + 620, 15, 32.0); //620/15 Phase controller - Proportional component
                            dependencyFacade.SetValue(Offs + 620, 16, 56.0); //620/16  Gain of the speed observer
                            dependencyFacade.SetValue(Offs + 620, 17, 30.0); //620/17  Speed controller - D-component
                            dependencyFacade.SetValue(Offs + 620, 18, 70.0); //620/18  Current adjuster P component
                            dependencyFacade.SetValue(Offs + 620, 20, 85.0); //620/20  Current controller optimization
                            dependencyFacade.SetValue(Offs + 620, 21, 81.0); //620/21  I comp. of the current adjuster
                            dependencyFacade.SetValue(Offs + 620, 22, 83.0); //620/22  I component of the voltage controller
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 80.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 84.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 700, 10, 10.0); //700/10 n-control
                            dependencyFacade.SetValue(Offs + 700, 19, 82.0); //700/19  SM control mode
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start/Stop
                            dependencyFacade.SetValue(Offs + 701, 3, 13.0); //701/3   Fixed frequency 2 run cw
                            dependencyFacade.SetValue(Offs + 701, 4, 13.0); //701/4   Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 5, 14.0); //701/5   To reverse (Ramp)
                            dependencyFacade.SetValue(Offs + 701, 6, 11.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 12.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 17, 1.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 15, 1.0); //701/15  Start of accept, ready for operation
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 1354, 1, 5.0); //1354/1  End of bit1 = software limit switch-cw SG
                            dependencyFacade.SetValue(Offs + 1354, 2, 15.0); //1354/2  End of bit2 = software limit switch-ccw SG
                            dependencyFacade.SetValue(Offs + 1354, 3, 17.0); //1354/3  End of bit3 = software limit switch-ccw SG*-1
                        }
                        // Class 41, motor 3000. 761 indices 1 to 6 and 9 to 11 are set before the
                        // 1905 check.
                        if (dblMotorCode == 3000) // 8DV1034.0 motec Ext. Speed Control
                        {	// Not controllable, fixed parameters
                            dependencyFacade.SetValue(Offs + 621, 1, 50.0); //621/1   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 2, 51.0); //621/2   Switching frequency
                            dependencyFacade.SetValue(Offs + 621, 8, 65.0); //621/8  Current limitation
                            dependencyFacade.SetValue(Offs + 621, 9, 62.0); //621/9  Supply voltage
                            dependencyFacade.SetValue(Offs + 621, 10, 63.0); //621/10 Maximum output voltage
                            dependencyFacade.SetValue(Offs + 621, 11, 64.0); //621/11  Rated motor current
                            dependencyFacade.SetValue(Offs + 621, 12, 60.0); //621/12  Line frequency
                            dependencyFacade.SetValue(Offs + 621, 13, 51.0); //621/13  Switching frequency
                            dependencyFacade.SetValue(Offs + 700, 1, 10.0); //700/1   Display
                            dependencyFacade.SetValue(Offs + 700, 2, 22.0); //700/2   Freq. setpoint selection
                            dependencyFacade.SetValue(Offs + 700, 3, 22.0); //700/3   Function of F1-DIG
                            dependencyFacade.SetValue(Offs + 700, 4, 15.0); //700/4   Function of F1-DOUT1
                            dependencyFacade.SetValue(Offs + 700, 5, 6.0); //700/5   Ramp function generator active
                            dependencyFacade.SetValue(Offs + 700, 6, 1.0); //700/6   Direction of rotation right/left
                            dependencyFacade.SetValue(Offs + 700, 8, 1.0); //700/8  Activate setpoint
                            dependencyFacade.SetValue(Offs + 701, 2, 10.0); //701/2   Start//Stop
                            dependencyFacade.SetValue(Offs + 701, 6, 206.0); //701/6   Quick stop
                            dependencyFacade.SetValue(Offs + 701, 7, 207.0); //701/7   Fixed frequency ccw
                            dependencyFacade.SetValue(Offs + 701, 12, 205.0); //701/12  Fixed frequency 1 run cw
                            dependencyFacade.SetValue(Offs + 701, 17, 100.0); //701/17  Software limit switch
                            dependencyFacade.SetValue(Offs + 701, 18, 101.0); //701/18  Rectangular
                            dependencyFacade.SetValue(Offs + 701, 19, 15.0); //701/19  Switch off an error reaction
                            dependencyFacade.SetValue(Offs + 761, 1, 100.0); //761/1   Actual current
                            dependencyFacade.SetValue(Offs + 761, 2, 101.0); //761/2   Actual power
                            dependencyFacade.SetValue(Offs + 761, 3, 12.0); //761/3   Act. speed value n-actual value
                            dependencyFacade.SetValue(Offs + 761, 4, 11.0); //761/4   Ramp function generator output
                            dependencyFacade.SetValue(Offs + 761, 5, 14.0); //761/5   Actual MChannel
                            dependencyFacade.SetValue(Offs + 761, 6, 13.0); //761/6   Actual MSum
                            dependencyFacade.SetValue(Offs + 761, 9, 108.0); //761/9   Actual frequency of the EC/PMSM
                            dependencyFacade.SetValue(Offs + 761, 10, 112.0); //761/10  Phase angle of current
                            dependencyFacade.SetValue(Offs + 761, 11, 113.0); //761/11  Thermal motor utilization
                            // When 1905 is present, the 10 written to 700/1 above is replaced with
                            // 0 and 621/30 and 621/31 are added. This has to stay after the writes
                            // above.
                            object inverter = dependencyFacade.GetValue(1905, 0);
                            if (inverter != null)
                            {
                                dependencyFacade.SetValue(Offs + 621, 30, 1.0); // 621/30  Slip compensation in V/f mode (IMP-U/f)
                                dependencyFacade.SetValue(Offs + 621, 31, 51.0); // 621/31  Slip compensation filter (IMP-U/f)
                                dependencyFacade.SetValue(Offs + 700, 1, 0.0);//700/1   Display
                            }

                        }
                    }
                }

            }
            else 
            { 
                // Any call whose code is not the voltage class resets subcode 0 of Offs+7 to the
                // integer 0. Config5 reads that entry, so after such a call a motor-type change in
                // the same band matches no class block and only clears.
                dependencyFacade.SetValue(Offs + 7, 0, (int)0); 
            }
        }

        /// <summary>
        /// Presets nameplate data when a catalogue number is written to Offs+86. Each known number
        /// writes subcode 0 of thirteen codes in the same band: Offs+6, 15, 16, 21, 81, 84, 85, 87,
        /// 88, 89, 90, 91 and 92. Then bit 15 of Offs+143 is set.
        /// </summary>
        public static void Config86(IDependencyFacade dependencyFacade)
        {
            // All writes stay in the band of the changed code. Example: a change to 3086 writes
            // 3006 to 3092 and 3143.
            int Offs = GetCodeOffset(dependencyFacade.Code);
            int cBase = GetBaseCode(dependencyFacade.Code);
            // The number is compared as a double, so only exact integral values match an entry.
            // 1241.5 passes the range test below but matches none.
            double dblNew = Convert.ToDouble(dependencyFacade.NewValue);
            // A call for any code whose base is not 86 goes to the else branch, which writes the
            // integer 0 to subcode 1 of Offs+86. That is subcode 1, not the subcode 0 used by the
            // writes below.
            if (cBase == 86)
            {
                // Only numbers strictly between 1200 and 2000 are acted on. 1200, 2000 and
                // anything outside that range leave every code untouched, Offs+143 included. A
                // number inside the range with no entry below, such as 1260, writes no nameplate
                // data but still sets the Offs+143 bit.
                if (dependencyFacade.Code == Offs + 86  && 1200 < dblNew && dblNew < 2000)
                {
                    // Every entry follows these patterns, and a new entry should keep them. Offs+6
                    // is always 4 and Offs+90 always 400. Offs+15 and Offs+89 always take the same
                    // value, either 50 or 87. The ifs are independent, but each number appears
                    // once, so at most one entry applies per call.
                    if (dblNew == 1241)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 4.24);
                        dependencyFacade.SetValue(Offs + 21, 0, 6.0);
                        dependencyFacade.SetValue(Offs + 81, 0, 0.37);
                        dependencyFacade.SetValue(Offs + 84, 0, 21000.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 67.01);
                        dependencyFacade.SetValue(Offs + 87, 0, 1410.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 0.95);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.77);
                        dependencyFacade.SetValue(Offs + 92, 0, 1277.7);
                    }
                    // From 1241 to 1259, odd numbers carry 50 in Offs+15 and Offs+89, and even
                    // numbers carry 87. Outside that run the pairing does not hold: 1709 carries
                    // 87 and 1711 carries 50.
                    if (dblNew == 1242)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.38);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.45);
                        dependencyFacade.SetValue(Offs + 81, 0, 0.66);
                        dependencyFacade.SetValue(Offs + 84, 0, 7000.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 22.34);
                        dependencyFacade.SetValue(Offs + 87, 0, 2520.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 1.6);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.72);
                        dependencyFacade.SetValue(Offs + 92, 0, 425.9);
                    }
                    if (dblNew == 1243)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 3.9);
                        dependencyFacade.SetValue(Offs + 21, 0, 6.33);
                        dependencyFacade.SetValue(Offs + 81, 0, 0.55);
                        dependencyFacade.SetValue(Offs + 84, 0, 13100.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 42.84);
                        dependencyFacade.SetValue(Offs + 87, 0, 1405.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 1.4);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.77);
                        dependencyFacade.SetValue(Offs + 92, 0, 815.1);
                    }
                    if (dblNew == 1244)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.23);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.64);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.0);
                        dependencyFacade.SetValue(Offs + 84, 0, 4370.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 14.28);
                        dependencyFacade.SetValue(Offs + 87, 0, 2515.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 2.4);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.72 );
                        dependencyFacade.SetValue(Offs + 92, 0, 271.7);
                    }
                    if (dblNew == 1245)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 21, 0, 6.0);
                        dependencyFacade.SetValue(Offs + 81, 0, 0.75);
                        dependencyFacade.SetValue(Offs + 84, 0, 9900.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 26.7);
                        dependencyFacade.SetValue(Offs + 87, 0, 1410.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 1.9);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.8);
                        dependencyFacade.SetValue(Offs + 92, 0, 583.0);
                    }
                    if (dblNew == 1246)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.31);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.45);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.35);
                        dependencyFacade.SetValue(Offs + 84, 0, 3300.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 8.9);
                        dependencyFacade.SetValue(Offs + 87, 0, 2520.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 3.3);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.8);
                        dependencyFacade.SetValue(Offs + 92, 0, 194.3);
                    }
                    if (dblNew == 1247)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 4.17);
                        dependencyFacade.SetValue(Offs + 21, 0, 7.33);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.1);
                        dependencyFacade.SetValue(Offs + 84, 0, 7000.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 21.96);
                        dependencyFacade.SetValue(Offs + 87, 0, 1300.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 2.8);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.8);
                        dependencyFacade.SetValue(Offs + 92, 0, 454.3);
                    }
                    if (dblNew == 1248)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.38);
                        dependencyFacade.SetValue(Offs + 21, 0, 4.21);
                        dependencyFacade.SetValue(Offs + 81, 0, 2.0);
                        dependencyFacade.SetValue(Offs + 84, 0, 2330.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 7.32);
                        dependencyFacade.SetValue(Offs + 87, 0, 2500.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 4.8);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.8);
                        dependencyFacade.SetValue(Offs + 92, 0, 151.4);
                    }
                    if (dblNew == 1249)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.93);
                        dependencyFacade.SetValue(Offs + 21, 0, 7.0);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.5);
                        dependencyFacade.SetValue(Offs + 84, 0, 3830.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 10.85);
                        dependencyFacade.SetValue(Offs + 87, 0, 1395.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 3.6);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.79);
                        dependencyFacade.SetValue(Offs + 92, 0, 350.0);
                    }
                    if (dblNew == 1250)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.71);
                        dependencyFacade.SetValue(Offs + 21, 0, 4.02);
                        dependencyFacade.SetValue(Offs + 81, 0, 2.7);
                        dependencyFacade.SetValue(Offs + 84, 0, 1280.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 3.62);
                        dependencyFacade.SetValue(Offs + 87, 0, 2505.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 6.3);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.79);
                        dependencyFacade.SetValue(Offs + 92, 0, 116.7);
                    }
                    if (dblNew == 1251)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.13);
                        dependencyFacade.SetValue(Offs + 21, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 81, 0, 2.2);
                        dependencyFacade.SetValue(Offs + 84, 0, 1890.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 11.37);
                        dependencyFacade.SetValue(Offs + 87, 0, 1440.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 5.3);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.73);
                        dependencyFacade.SetValue(Offs + 92, 0, 225.8);
                    }
                    if (dblNew == 1252)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.23);
                        dependencyFacade.SetValue(Offs + 21, 0, 2.3);
                        dependencyFacade.SetValue(Offs + 81, 0, 3.9);
                        dependencyFacade.SetValue(Offs + 84, 0, 630.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 3.79);
                        dependencyFacade.SetValue(Offs + 87, 0, 2550.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 9.2);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.71);
                        dependencyFacade.SetValue(Offs + 92, 0, 75.3);
                    }
                    if (dblNew == 1253)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.26);
                        dependencyFacade.SetValue(Offs + 21, 0, 4.67);
                        dependencyFacade.SetValue(Offs + 81, 0, 3.0);
                        dependencyFacade.SetValue(Offs + 84, 0, 1480.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 9.8);
                        dependencyFacade.SetValue(Offs + 87, 0, 1430.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 7.2);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.75);
                        dependencyFacade.SetValue(Offs + 92, 0, 193.1);
                    }
                    if (dblNew == 1254)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.3);
                        dependencyFacade.SetValue(Offs + 21, 0, 2.68);
                        dependencyFacade.SetValue(Offs + 81, 0, 5.4);
                        dependencyFacade.SetValue(Offs + 84, 0, 490.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 3.27);
                        dependencyFacade.SetValue(Offs + 87, 0, 2540.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 12.5);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        // Offs+84, 85 and 92 equal those of 1525.
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.73);
                        // Offs+84, 85 and 92 equal those of 1527.
                        dependencyFacade.SetValue(Offs + 92, 0, 64.4);
                    }
                    if (dblNew == 1255)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        // Offs+84, 85 and 92 equal those of 1247, and the other values differ. A
                        // correction to those three in one entry may apply to the other as well.
                        dependencyFacade.SetValue(Offs + 16, 0, 1.72);
                        // Offs+84, 85 and 92 equal those of 1248.
                        dependencyFacade.SetValue(Offs + 21, 0, 3.33);
                        dependencyFacade.SetValue(Offs + 81, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 84, 0, 870.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 5.68);
                        dependencyFacade.SetValue(Offs + 87, 0, 1450.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 9.3);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.73);
                        dependencyFacade.SetValue(Offs + 92, 0, 110.7);
                    }
                    if (dblNew == 1256)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 0.99);
                        dependencyFacade.SetValue(Offs + 21, 0, 1.92);
                        dependencyFacade.SetValue(Offs + 81, 0, 7.1);
                        dependencyFacade.SetValue(Offs + 84, 0, 290.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 1.89);
                        dependencyFacade.SetValue(Offs + 87, 0, 2560.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 16.1);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.71);
                        dependencyFacade.SetValue(Offs + 92, 0, 36.9);
                    }
                    if (dblNew == 1257)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.73);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.67);
                        dependencyFacade.SetValue(Offs + 81, 0, 5.5);
                        dependencyFacade.SetValue(Offs + 84, 0, 650);
                        dependencyFacade.SetValue(Offs + 85, 0, 4.65);
                        dependencyFacade.SetValue(Offs + 87, 0, 1445);
                        dependencyFacade.SetValue(Offs + 88, 0, 12.5);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.77);
                        dependencyFacade.SetValue(Offs + 92, 0, 99.5);
                    }
                    if (dblNew == 1258)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.01);
                        dependencyFacade.SetValue(Offs + 21, 0, 2.11);
                        dependencyFacade.SetValue(Offs + 81, 0, 9.7);
                        dependencyFacade.SetValue(Offs + 84, 0, 220.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 1.55);
                        dependencyFacade.SetValue(Offs + 87, 0, 2555.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 21.7);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.75);
                        dependencyFacade.SetValue(Offs + 92, 0, 33.2);
                    }
                    if (dblNew == 1259)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.19);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.0);
                        dependencyFacade.SetValue(Offs + 81, 0, 7.5);
                        dependencyFacade.SetValue(Offs + 84, 0, 330.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 1.30);
                        dependencyFacade.SetValue(Offs + 87, 0, 1455.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 17.0);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.76);
                        dependencyFacade.SetValue(Offs + 92, 0, 73.3);
                    }
                    if (dblNew == 1267)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 3.26);
                        dependencyFacade.SetValue(Offs + 21, 0, 6.00);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.5);
                        dependencyFacade.SetValue(Offs + 84, 0, 4040.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 17.70);
                        dependencyFacade.SetValue(Offs + 87, 0, 1410.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 3.8);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.76);
                        dependencyFacade.SetValue(Offs + 92, 0, 298.0);
                    }
                    if (dblNew == 1406)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 3.50);
                        dependencyFacade.SetValue(Offs + 21, 0, 7.33);
                        dependencyFacade.SetValue(Offs + 81, 0, 0.75);
                        dependencyFacade.SetValue(Offs + 84, 0, 8660.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 32.6);
                        dependencyFacade.SetValue(Offs + 87, 0, 1390.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 1.9);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.8);
                        dependencyFacade.SetValue(Offs + 92, 0, 730.0);
                    }
                    if (dblNew == 1525)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.86);
                        dependencyFacade.SetValue(Offs + 21, 0, 6.00);
                        dependencyFacade.SetValue(Offs + 81, 0, 0.75);
                        dependencyFacade.SetValue(Offs + 84, 0, 7470.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 21.98);
                        dependencyFacade.SetValue(Offs + 87, 0, 1410.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 1.80);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.84);
                        dependencyFacade.SetValue(Offs + 92, 0, 667.2);
                    }
                    if (dblNew == 1526)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.64);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.45);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.35);
                        dependencyFacade.SetValue(Offs + 84, 0, 2490.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 7.33);
                        dependencyFacade.SetValue(Offs + 87, 0, 2520.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 3.1);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.84);
                        dependencyFacade.SetValue(Offs + 92, 0, 222.4);
                    }
                    if (dblNew == 1527)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.46);
                        dependencyFacade.SetValue(Offs + 21, 0, 4.67);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.1);
                        dependencyFacade.SetValue(Offs + 84, 0, 4290.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 17.30);
                        dependencyFacade.SetValue(Offs + 87, 0, 1430.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 2.7);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.76);
                        dependencyFacade.SetValue(Offs + 92, 0, 473.0);
                    }
                    if (dblNew == 1709)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.48);
                        dependencyFacade.SetValue(Offs + 21, 0, 2.49);
                        dependencyFacade.SetValue(Offs + 81, 0, 2.7);
                        dependencyFacade.SetValue(Offs + 84, 0, 1200.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 5.23);
                        dependencyFacade.SetValue(Offs + 87, 0, 2545.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 5.8);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.78);
                        dependencyFacade.SetValue(Offs + 92, 0, 135.5);
                    }
                    if (dblNew == 1711)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.28);
                        dependencyFacade.SetValue(Offs + 21, 0, 2.67);
                        dependencyFacade.SetValue(Offs + 81, 0, 5.5);
                        dependencyFacade.SetValue(Offs + 84, 0, 570.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 4.21);
                        dependencyFacade.SetValue(Offs + 87, 0, 1460.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 10.6);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.84);
                        dependencyFacade.SetValue(Offs + 92, 0, 140.1);
                    }
                    if (dblNew == 1712)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        // Offs+84, 85 and 92 equal those of 1245.
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        // Offs+84, 85 and 92 equal those of 1246.
                        dependencyFacade.SetValue(Offs + 16, 0, 1.06);
                        dependencyFacade.SetValue(Offs + 21, 0, 1.53);
                        dependencyFacade.SetValue(Offs + 81, 0, 7.5);
                        dependencyFacade.SetValue(Offs + 84, 0, 340.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 4.10);
                        dependencyFacade.SetValue(Offs + 87, 0, 1477.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 14.7);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.83);
                        dependencyFacade.SetValue(Offs + 92, 0, 105.1);
                    }
                    if (dblNew == 1731)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.99);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.73);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.1);
                        dependencyFacade.SetValue(Offs + 84, 0, 3900.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 9.40);
                        dependencyFacade.SetValue(Offs + 87, 0, 1444.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 2.4);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.80);
                        dependencyFacade.SetValue(Offs + 92, 0, 441.8);
                    }
                    if (dblNew == 1732)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.16);
                        dependencyFacade.SetValue(Offs + 21, 0, 2.30);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.9);
                        dependencyFacade.SetValue(Offs + 84, 0, 1300.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 3.13);
                        dependencyFacade.SetValue(Offs + 87, 0, 2550.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 4.2);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.75);
                        dependencyFacade.SetValue(Offs + 92, 0, 147.3);
                    }
                    if (dblNew == 1733)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.31);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.87);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.50);
                        dependencyFacade.SetValue(Offs + 84, 0, 3300.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 6.50);
                        dependencyFacade.SetValue(Offs + 87, 0, 1442.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 3.3);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.79);
                        dependencyFacade.SetValue(Offs + 92, 0, 323.3);
                    }
                    if (dblNew == 1734)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.33);
                        dependencyFacade.SetValue(Offs + 21, 0, 2.22);
                        dependencyFacade.SetValue(Offs + 81, 0, 2.6);
                        dependencyFacade.SetValue(Offs + 84, 0, 1100.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 2.17);
                        dependencyFacade.SetValue(Offs + 87, 0, 2552.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 5.7);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.79);
                        dependencyFacade.SetValue(Offs + 92, 0, 107.8);
                    }
                    if (dblNew == 1735)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.87);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.20);
                        dependencyFacade.SetValue(Offs + 81, 0, 2.2);
                        dependencyFacade.SetValue(Offs + 84, 0, 2100.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 5.0);
                        dependencyFacade.SetValue(Offs + 87, 0, 1452.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 4.2);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.88);
                        dependencyFacade.SetValue(Offs + 92, 0, 291.3);
                    }
                    if (dblNew == 1736)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.07);
                        dependencyFacade.SetValue(Offs + 21, 0, 1.84);
                        dependencyFacade.SetValue(Offs + 81, 0, 3.90);
                        dependencyFacade.SetValue(Offs + 84, 0, 700.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 1.67);
                        dependencyFacade.SetValue(Offs + 87, 0, 2562.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 7.2);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.88);
                        dependencyFacade.SetValue(Offs + 92, 0, 97.1);
                    }
                    if (dblNew == 1737)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.67);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.40);
                        dependencyFacade.SetValue(Offs + 81, 0, 3.0);
                        dependencyFacade.SetValue(Offs + 84, 0, 1400.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 3.5);
                        dependencyFacade.SetValue(Offs + 87, 0, 1449.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 5.6);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.88);
                        dependencyFacade.SetValue(Offs + 92, 0, 206.0);
                    }
                    if (dblNew == 1738)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 0.97);
                        dependencyFacade.SetValue(Offs + 21, 0, 1.95);
                        dependencyFacade.SetValue(Offs + 81, 0, 5.2);
                        dependencyFacade.SetValue(Offs + 84, 0, 470.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 1.17);
                        dependencyFacade.SetValue(Offs + 87, 0, 2559.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 9.7);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.88);
                        dependencyFacade.SetValue(Offs + 92, 0, 68.7);
                    }
                    if (dblNew == 1739)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.29);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.13);
                        dependencyFacade.SetValue(Offs + 81, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 84, 0, 780.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 3.0);
                        dependencyFacade.SetValue(Offs + 87, 0, 1453.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 7.8);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.84);
                        dependencyFacade.SetValue(Offs + 92, 0, 158.6);
                    }
                    if (dblNew == 1740)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 0.77);
                        dependencyFacade.SetValue(Offs + 21, 0, 1.72);
                        dependencyFacade.SetValue(Offs + 81, 0, 7.35);
                        dependencyFacade.SetValue(Offs + 84, 0, 260.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 1.0);
                        dependencyFacade.SetValue(Offs + 87, 0, 2565.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 14.0);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.84);
                        dependencyFacade.SetValue(Offs + 92, 0, 52.9);
                    }
                    if (dblNew == 1779)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 3.02);
                        dependencyFacade.SetValue(Offs + 21, 0, 5.33);
                        dependencyFacade.SetValue(Offs + 81, 0, 0.83);
                        dependencyFacade.SetValue(Offs + 84, 0, 7470.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 21.98);
                        dependencyFacade.SetValue(Offs + 87, 0, 1420.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 1.9);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.81);
                        dependencyFacade.SetValue(Offs + 92, 0, 667.2);
                    }
                    if (dblNew == 1781)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.55);
                        dependencyFacade.SetValue(Offs + 21, 0, 5.33);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.2);
                        dependencyFacade.SetValue(Offs + 84, 0, 4290.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 17.3);
                        dependencyFacade.SetValue(Offs + 87, 0, 1420.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 2.8);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.81);
                        dependencyFacade.SetValue(Offs + 92, 0, 473.0);
                    }
                    if (dblNew == 1787)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 4.31);
                        dependencyFacade.SetValue(Offs + 21, 0, 8.0);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.2);
                        dependencyFacade.SetValue(Offs + 84, 0, 7000.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 21.96);
                        dependencyFacade.SetValue(Offs + 87, 0, 1380.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 2.9);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.82);
                        dependencyFacade.SetValue(Offs + 92, 0, 454.3);
                    }
                    if (dblNew == 1788)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.48);
                        dependencyFacade.SetValue(Offs + 21, 0, 4.6);
                        dependencyFacade.SetValue(Offs + 81, 0, 2.16);
                        dependencyFacade.SetValue(Offs + 84, 0, 2330.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 7.32);
                        dependencyFacade.SetValue(Offs + 87, 0, 2490.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 5.0);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.82);
                        dependencyFacade.SetValue(Offs + 92, 0, 151.4);
                    }
                    if (dblNew == 1825)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.59);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.33);
                        dependencyFacade.SetValue(Offs + 81, 0, 0.75);
                        dependencyFacade.SetValue(Offs + 84, 0, 7620.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 13.3);
                        dependencyFacade.SetValue(Offs + 87, 0, 1450.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 1.6);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.80);
                        dependencyFacade.SetValue(Offs + 92, 0, 652.9);
                    }
                    if (dblNew == 1826)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 1.62);
                        dependencyFacade.SetValue(Offs + 21, 0, 1.92);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.35);
                        dependencyFacade.SetValue(Offs + 84, 0, 2540.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 4.43);
                        dependencyFacade.SetValue(Offs + 87, 0, 2560.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 3.0);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.77);
                        dependencyFacade.SetValue(Offs + 92, 0, 217.6);
                    }
                    if (dblNew == 1978)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 4.21);
                        dependencyFacade.SetValue(Offs + 21, 0, 6.67);
                        dependencyFacade.SetValue(Offs + 81, 0, 0.83);
                        dependencyFacade.SetValue(Offs + 84, 0, 9900.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 26.70);
                        dependencyFacade.SetValue(Offs + 87, 0, 1400.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 2.0);
                        dependencyFacade.SetValue(Offs + 89, 0, 50.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.81);
                        dependencyFacade.SetValue(Offs + 92, 0, 583.0);
                    }
                    if (dblNew == 1979)
                    {
                        dependencyFacade.SetValue(Offs + 6, 0, 4.0);
                        dependencyFacade.SetValue(Offs + 15, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 16, 0, 2.45);
                        dependencyFacade.SetValue(Offs + 21, 0, 3.83);
                        dependencyFacade.SetValue(Offs + 81, 0, 1.49);
                        dependencyFacade.SetValue(Offs + 84, 0, 3300.0);
                        dependencyFacade.SetValue(Offs + 85, 0, 8.90);
                        dependencyFacade.SetValue(Offs + 87, 0, 2510.0);
                        dependencyFacade.SetValue(Offs + 88, 0, 3.5);
                        dependencyFacade.SetValue(Offs + 89, 0, 87.0);
                        dependencyFacade.SetValue(Offs + 90, 0, 400.0);
                        dependencyFacade.SetValue(Offs + 91, 0, 0.82);
                        dependencyFacade.SetValue(Offs + 92, 0, 194.3);
                    }
                    // This step runs after the nameplate writes for every number inside the range,
                    // whether or not it matched an entry. 32768 is 2^15. For a value that fits in
                    // 16 bits, being below 32768 means bit 15 is clear, and adding 32768 sets that
                    // bit without changing the lower bits. Example: 5 becomes 32773, while 40000
                    // is already at least 32768 and stays as it is. A null read converts to 0 and
                    // becomes 32768.
                    double check = Convert.ToDouble(dependencyFacade.GetValue(Offs + 143, 0));
                    // The test makes the step repeatable. A second catalogue change finds the
                    // value at or above 32768 and writes nothing, so the bit is never added twice.
                    if (check < 32768)
                    {
                        check = check + 32768;
                        dependencyFacade.SetValue(Offs + 143, 0, check);   
                    }
                }
            }
            else { dependencyFacade.SetValue(Offs + 86, 1, 0); }
        }

        /// <summary>
        /// Keeps the top bit of each Offs+354 entry in step with the flag at the same subcode of
        /// Offs+389, in both directions. The value is handled as an unsigned 32-bit word stored in
        /// a double. 2147483648 is 2^31, so a value at or above it has bit 31 set. A double holds
        /// every integer up to 2^53 exactly, so adding or removing 2^31 never disturbs the lower 31
        /// bits.
        /// </summary>
        public static void Config354(IDependencyFacade dependencyFacade)
        {
            // Both Offs+354 and Offs+389 are addressed in the band of the changed code, and each
            // subcode pairs only with the same subcode. Example: 3354 subcode 2 pairs with 3389
            // subcode 2.
            int Offs = GetCodeOffset(dependencyFacade.Code);
            int cBase = GetBaseCode(dependencyFacade.Code);
            // NewValue is converted before the code is checked. In the 354 direction any numeric
            // value is accepted. In the flag direction only exact 0 and 1 have an effect.
            double dblNew = Convert.ToDouble(dependencyFacade.NewValue);
            // The base code decides the direction. A change to Offs+354 updates the flag. Any
            // other code is treated as a possible change to the flag and handled in the else
            // branch.
            if (cBase == 354)
            {
                // Once the base is 354, the code is always exactly Offs+354, so this test holds on
                // every call that reaches it.
                if (dependencyFacade.Code == Offs + 354)
                {
                    // When Offs+354 is written, the flag is derived from bit 31 alone. Example:
                    // 3000000000 is at least 2147483648, so Offs+389 at the same subcode becomes
                    // 1; 5 gives 0. The test only compares against 2^31, so any value at or above
                    // it counts as set.
                    if (dblNew >= 2147483648)
                    { dependencyFacade.SetValue(Offs + 389, dependencyFacade.SubCode, 1.0); }
                    else { dependencyFacade.SetValue(Offs + 389, dependencyFacade.SubCode, 0.0); }
                }
            }
            else
            {
                double check = Convert.ToDouble(dependencyFacade.GetValue(Offs + 354, dependencyFacade.SubCode));

                // Only the flag code itself writes back. A call for any other code reaches this
                // branch, reads Offs+354 and changes nothing.
                if (dependencyFacade.Code == Offs + 389)
                {
                    // Setting the flag adds 2^31 only while the bit is clear, so writing 1 twice
                    // does not add it twice. Example: 5 becomes 2147483653. Flag values other than
                    // exactly 0 and 1 leave the word as it is.
                    if (dblNew == 1 && check < 2147483648)
                    {
                        check = check + 2147483648;
                        // The write-back targets Offs+354 at the same subcode. If it causes this
                        // method to run again for Offs+354, that branch derives the same flag
                        // value that was just set, so the two entries agree.
                        dependencyFacade.SetValue(Offs + 354, dependencyFacade.SubCode, check);
                    }

                    // Clearing mirrors setting. Example: 2147483653 becomes 5. A word already
                    // below 2^31 is not touched, so writing 0 twice subtracts nothing the second
                    // time.
                    if (dblNew == 0 && check >= 2147483648)
                    {
                        check = check - 2147483648;
                        dependencyFacade.SetValue(Offs + 354, dependencyFacade.SubCode, check);
                    }
                }
            }
        }
    }
}
