/*
 * Reacts to a changed entry in a dependency facade by rewriting other entries whose codes lie in
 * the same 3000-wide band. Two private helpers split the incoming code into a band start and a
 * base code, and both public handlers use them to address their writes relative to that band.
 * Config7 clears four code ranges and then fills a fixed layout of subcode values chosen by the
 * new value. Config354 keeps a value code and a flag code in step in both directions, tied to the
 * 2^31 part of the value. The class holds no state; every read and write goes through the facade
 * passed in.
 */
using System;
using Lanrovel.Contracts.Dependencies;

namespace Dep8400BaseLineV2
   {

   /// <summary>
   /// Has only static methods and no fields, so each call depends solely on the facade it receives.
   /// </summary>
   public class Dep8400BaseLine

     {

      /// <summary>
      /// Maps a code to the start of its band: below 3000 gives 0, 3000 to 5999 gives 3000, 6000 to
      /// 8999 gives 6000, and 9000 or more gives 9000. Negative codes pass the first test and give
      /// 0. For example, 6354 gives 6000.
      /// </summary>
      private static int GetCodeOffset(int code)
        {
        if (code < 3000) return 0;
        if (code < 6000) return 3000;
        if (code < 9000) return 6000;
        // There is no upper band limit, so 12007 gives 9000 and a base code of 3007, which matches
        // neither handler.
        return 9000;
        }
        
      /// <summary>
      /// Code minus its band start, e.g. 3007 - 3000 = 7; for codes below 3000 the base code is the
      /// code itself.
      /// </summary>
      private static int GetBaseCode(int code)
        {
        return code - GetCodeOffset(code);
        }

     /// <summary>
     /// Handles a change to a base-7 code: it resets four related code ranges in the same band and
     /// then, for new values 10, 12, 14, 16, 20, 21 or 30, writes a fixed layout into them. At most
     /// one case applies, since each test compares against a distinct constant.
     /// </summary>
     public static void Config7(IDependencyFacade dependencyFacade)

        {

        // Every write below adds this band start, so a change at 3007 touches 3700, 3701, 3620 and
        // 3621, while a change at 7 touches 700, 701, 620 and 621.
        var offset2 = GetCodeOffset(dependencyFacade.Code);
        var baseCode = GetBaseCode(dependencyFacade.Code);
        var newValue = Convert.ToDouble(dependencyFacade.NewValue);

        if (baseCode == 7)
            {
              // Because baseCode is Code minus offset2, this holds whenever the outer test does.
              if (dependencyFacade.Code == offset2 + 7)
            {
              // The four loops zero subcodes 1 to 9 of +700, 1 to 18 of +701, 1 to 27 of +620 and
              // 1 to 61 of +621, since each bound is exclusive; subcode 0 is left as it is.
              // Clearing first means entries written for an earlier selection do not survive a
              // switch to another one, and a value matching no case leaves all four ranges at
              // zero.
              for (var i = 1; i < 10; i++)
                {
                  dependencyFacade.SetValue(offset2 + 700, i, 0d);
                }
                
              for (var i = 1; i < 19; i++)
                {
                  dependencyFacade.SetValue(offset2 + 701, i, 0d);
                }
              
              for (var i = 1; i < 28; i++)
                {
                  dependencyFacade.SetValue(offset2 + 620, i, 0d);
                }
              
              for (var i = 1; i < 62; i++)
                {
                  dependencyFacade.SetValue(offset2 + 621, i, 0d);
                }
              
              // Each case writes on top of the cleared ranges; cases 10, 12, 14 and 16 write the
              // same +621 and +700 entries and differ only in the +701 subcodes they fill.
              if (newValue == 10)
                {
                 dependencyFacade.SetValue(offset2 + 621, 1, 50d);
                 dependencyFacade.SetValue(offset2 + 621, 2, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 6, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 8, 65d);
                 dependencyFacade.SetValue(offset2 + 621, 9, 62d);
                 dependencyFacade.SetValue(offset2 + 621, 10, 63d);
                 dependencyFacade.SetValue(offset2 + 621, 11, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 12, 60d);
                 dependencyFacade.SetValue(offset2 + 621, 13, 51d);
                 dependencyFacade.SetValue(offset2 + 700, 1, 10d);
                 dependencyFacade.SetValue(offset2 + 700, 2, 22d);
                 dependencyFacade.SetValue(offset2 + 700, 3, 22d);
                 // Reads code 136 without the band offset, so the same absolute entry decides this
                 // for every band; +700 subcode 5 gets 6 only when that entry is non-null and
                 // otherwise stays at the zero from the clearing loop.
                 if (dependencyFacade.GetValue(136, 2) != null)
                   {
                    dependencyFacade.SetValue(offset2 + 700, 5, 6d);
                   }
                 dependencyFacade.SetValue(offset2 + 700, 6, 1d);
                 dependencyFacade.SetValue(offset2 + 700, 8, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 2, 15d);
                 dependencyFacade.SetValue(offset2 + 701, 4, 13d);
                 dependencyFacade.SetValue(offset2 + 701, 5, 14d);
                 dependencyFacade.SetValue(offset2 + 701, 6, 11d);
                 dependencyFacade.SetValue(offset2 + 701, 7, 12d);
                 dependencyFacade.SetValue(offset2 + 701, 15, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 17, 1d);
                }
              
              if (newValue == 12)
                {
                 dependencyFacade.SetValue(offset2 + 621, 1, 50d);
                 dependencyFacade.SetValue(offset2 + 621, 2, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 6, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 8, 65d);
                 dependencyFacade.SetValue(offset2 + 621, 9, 62d);
                 dependencyFacade.SetValue(offset2 + 621, 10, 63d);
                 dependencyFacade.SetValue(offset2 + 621, 11, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 12, 60d);
                 dependencyFacade.SetValue(offset2 + 621, 13, 51d);
                 dependencyFacade.SetValue(offset2 + 700, 1, 10d);
                 dependencyFacade.SetValue(offset2 + 700, 2, 22d);
                 dependencyFacade.SetValue(offset2 + 700, 3, 22d);
                 if (dependencyFacade.GetValue(136, 2) != null)
                   {
                    dependencyFacade.SetValue(offset2 + 700, 5, 6d);
                   }
                 dependencyFacade.SetValue(offset2 + 700, 6, 1d);
                 dependencyFacade.SetValue(offset2 + 700, 8, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 2, 15d);
                 // Differs from case 10 here: subcode 3 rather than subcode 4 receives 13.
                 dependencyFacade.SetValue(offset2 + 701, 3, 13d);
                 dependencyFacade.SetValue(offset2 + 701, 5, 14d);
                 dependencyFacade.SetValue(offset2 + 701, 6, 11d);
                 dependencyFacade.SetValue(offset2 + 701, 7, 12d);
                 dependencyFacade.SetValue(offset2 + 701, 15, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 17, 1d);
                }
              
              if (newValue == 14)
                {
                 dependencyFacade.SetValue(offset2 + 621, 1, 50d);
                 dependencyFacade.SetValue(offset2 + 621, 2, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 6, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 8, 65d);
                 dependencyFacade.SetValue(offset2 + 621, 9, 62d);
                 dependencyFacade.SetValue(offset2 + 621, 10, 63d);
                 dependencyFacade.SetValue(offset2 + 621, 11, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 12, 60d);
                 dependencyFacade.SetValue(offset2 + 621, 13, 51d);
                 dependencyFacade.SetValue(offset2 + 700, 1, 10d);
                 dependencyFacade.SetValue(offset2 + 700, 2, 22d);
                 dependencyFacade.SetValue(offset2 + 700, 3, 22d);
                 if (dependencyFacade.GetValue(136, 2) != null)
                   {
                    dependencyFacade.SetValue(offset2 + 700, 5, 6d);
                   }
                 dependencyFacade.SetValue(offset2 + 700, 6, 1d);
                 dependencyFacade.SetValue(offset2 + 700, 8, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 2, 15d);
                 // Case 14 moves 12 and 11 to subcodes 4 and 5, puts 13 and 14 on subcodes 8 and
                 // 9, and adds a 1 at subcode 11.
                 dependencyFacade.SetValue(offset2 + 701, 4, 12d);
                 dependencyFacade.SetValue(offset2 + 701, 5, 11d);
                 dependencyFacade.SetValue(offset2 + 701, 8, 13d);
                 dependencyFacade.SetValue(offset2 + 701, 9, 14d);
                 dependencyFacade.SetValue(offset2 + 701, 11, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 15, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 17, 1d);
                }
              
              if (newValue == 16)
                {
                 dependencyFacade.SetValue(offset2 + 621, 1, 50d);
                 dependencyFacade.SetValue(offset2 + 621, 2, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 6, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 8, 65d);
                 dependencyFacade.SetValue(offset2 + 621, 9, 62d);
                 dependencyFacade.SetValue(offset2 + 621, 10, 63d);
                 dependencyFacade.SetValue(offset2 + 621, 11, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 12, 60d);
                 dependencyFacade.SetValue(offset2 + 621, 13, 51d);
                 dependencyFacade.SetValue(offset2 + 700, 1, 10d);
                 dependencyFacade.SetValue(offset2 + 700, 2, 22d);
                 dependencyFacade.SetValue(offset2 + 700, 3, 22d);
                 if (dependencyFacade.GetValue(136, 2) != null)
                   {
                    dependencyFacade.SetValue(offset2 + 700, 5, 6d);
                   }
                 dependencyFacade.SetValue(offset2 + 700, 6, 1d);
                 dependencyFacade.SetValue(offset2 + 700, 8, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 2, 15d);
                 dependencyFacade.SetValue(offset2 + 701, 6, 11d);
                 dependencyFacade.SetValue(offset2 + 701, 7, 12d);
                 dependencyFacade.SetValue(offset2 + 701, 15, 1d);
                 // In this case subcode 17 gets 13 rather than 1, and subcode 18, the last one the
                 // clearing loop reaches, gets 14.
                 dependencyFacade.SetValue(offset2 + 701, 17, 13d);
                 dependencyFacade.SetValue(offset2 + 701, 18, 14d);
                }
              
              if (newValue == 20)
                {
                 // Cases 20 and 21 also fill +620 subcodes 5, 9 and 10 and +621 subcodes 16 and
                 // 17, which the earlier cases leave at zero.
                 dependencyFacade.SetValue(offset2 + 620, 5, 70d);
                 dependencyFacade.SetValue(offset2 + 620, 9, 52d);
                 dependencyFacade.SetValue(offset2 + 620, 10, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 1, 50d);
                 dependencyFacade.SetValue(offset2 + 621, 2, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 6, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 8, 65d);
                 dependencyFacade.SetValue(offset2 + 621, 9, 62d);
                 dependencyFacade.SetValue(offset2 + 621, 10, 63d);
                 dependencyFacade.SetValue(offset2 + 621, 11, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 12, 60d);
                 dependencyFacade.SetValue(offset2 + 621, 13, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 16, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 17, 50d);
                 // Here +700 subcodes 1 to 3 become 26, 24 and 25 instead of the 10, 22, 22
                 // written by cases 10 to 16.
                 dependencyFacade.SetValue(offset2 + 700, 1, 26d);
                 dependencyFacade.SetValue(offset2 + 700, 2, 24d);
                 dependencyFacade.SetValue(offset2 + 700, 3, 25d);
                 if (dependencyFacade.GetValue(136, 2) != null)
                   {
                    dependencyFacade.SetValue(offset2 + 700, 5, 6d);
                   }
                 dependencyFacade.SetValue(offset2 + 700, 6, 1d);
                 dependencyFacade.SetValue(offset2 + 700, 8, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 2, 15d);
                 // Case 20 fills +701 subcodes 3 to 7 with the consecutive values 36 to 40.
                 dependencyFacade.SetValue(offset2 + 701, 3, 36d);
                 dependencyFacade.SetValue(offset2 + 701, 4, 37d);
                 dependencyFacade.SetValue(offset2 + 701, 5, 38d);
                 dependencyFacade.SetValue(offset2 + 701, 6, 39d);
                 dependencyFacade.SetValue(offset2 + 701, 7, 40d);
                 dependencyFacade.SetValue(offset2 + 701, 15, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 17, 1d);
                }
              
              if (newValue == 21)
                {
                 dependencyFacade.SetValue(offset2 + 620, 5, 70d);
                 dependencyFacade.SetValue(offset2 + 620, 9, 52d);
                 dependencyFacade.SetValue(offset2 + 620, 10, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 1, 50d);
                 dependencyFacade.SetValue(offset2 + 621, 2, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 6, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 8, 65d);
                 dependencyFacade.SetValue(offset2 + 621, 9, 62d);
                 dependencyFacade.SetValue(offset2 + 621, 10, 63d);
                 dependencyFacade.SetValue(offset2 + 621, 11, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 12, 60d);
                 dependencyFacade.SetValue(offset2 + 621, 13, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 16, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 17, 50d);
                 // Unlike case 20, +700 subcodes 1 to 3 become 20, 22 and 22, and +701 subcode 3
                 // stays zero.
                 dependencyFacade.SetValue(offset2 + 700, 1, 20d);
                 dependencyFacade.SetValue(offset2 + 700, 2, 22d);
                 dependencyFacade.SetValue(offset2 + 700, 3, 22d);
                 if (dependencyFacade.GetValue(136, 2) != null)
                   {
                    dependencyFacade.SetValue(offset2 + 700, 5, 6d);
                   }
                 dependencyFacade.SetValue(offset2 + 700, 6, 1d);
                 dependencyFacade.SetValue(offset2 + 700, 8, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 2, 15d);
                 dependencyFacade.SetValue(offset2 + 701, 4, 22d);
                 dependencyFacade.SetValue(offset2 + 701, 5, 23d);
                 dependencyFacade.SetValue(offset2 + 701, 6, 20d);
                 dependencyFacade.SetValue(offset2 + 701, 7, 21d);
                 dependencyFacade.SetValue(offset2 + 701, 15, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 17, 1d);
                }
              
              if (newValue == 30)
                {
                 // Case 30 fills +620 at subcodes 20 to 22 instead of 5, 9 and 10, and leaves +621
                 // subcodes 16 and 17 at zero.
                 dependencyFacade.SetValue(offset2 + 620, 20, 70d);
                 dependencyFacade.SetValue(offset2 + 620, 21, 52d);
                 dependencyFacade.SetValue(offset2 + 620, 22, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 1, 50d);
                 dependencyFacade.SetValue(offset2 + 621, 2, 51d);
                 dependencyFacade.SetValue(offset2 + 621, 6, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 8, 65d);
                 dependencyFacade.SetValue(offset2 + 621, 9, 62d);
                 dependencyFacade.SetValue(offset2 + 621, 10, 63d);
                 dependencyFacade.SetValue(offset2 + 621, 11, 64d);
                 dependencyFacade.SetValue(offset2 + 621, 12, 60d);
                 dependencyFacade.SetValue(offset2 + 621, 13, 51d);
                 dependencyFacade.SetValue(offset2 + 700, 1, 31d);
                 dependencyFacade.SetValue(offset2 + 700, 2, 22d);
                 dependencyFacade.SetValue(offset2 + 700, 3, 22d);
                 // Unlike every other case, +700 subcode 5 is set to 30 without checking code 136.
                 dependencyFacade.SetValue(offset2 + 700, 5, 30d);
                 dependencyFacade.SetValue(offset2 + 700, 6, 1d);
                 dependencyFacade.SetValue(offset2 + 700, 8, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 2, 15d);
                 dependencyFacade.SetValue(offset2 + 701, 3, 11d);
                 dependencyFacade.SetValue(offset2 + 701, 4, 111d);
                 dependencyFacade.SetValue(offset2 + 701, 5, 115d);
                 dependencyFacade.SetValue(offset2 + 701, 6, 112d);
                 dependencyFacade.SetValue(offset2 + 701, 7, 113d);
                 dependencyFacade.SetValue(offset2 + 701, 12, 108d);
                 dependencyFacade.SetValue(offset2 + 701, 15, 1d);
                 dependencyFacade.SetValue(offset2 + 701, 17, 1d);
                 return;
                }
              }
             }
        else
            {
            // For any other base code, subcode 0 of the base-7 code in the same band is zeroed;
            // for example, a call with Code 3354 writes 0 to code 3007, subcode 0.
            dependencyFacade.SetValue(offset2 + 7, 0,  0);
            }

        }

      /// <summary>
      /// Keeps a value code (base 354) and a flag code (base 389) in the same band consistent. A
      /// change to the value sets the flag from whether the value reaches 2^31. A change to the
      /// flag adds or removes 2^31 in the value. Changes at base 389 arrive through the else
      /// branch, because their base code is not 354.
      /// </summary>
      public static void Config354(IDependencyFacade dependencyFacade)

        {

        var offset = GetCodeOffset(dependencyFacade.Code);
        var baseCode = GetBaseCode(dependencyFacade.Code);
        // The facade's SubCode is used for every read and write here, so each value and its flag
        // are paired per subcode.
        var newValue = Convert.ToDouble(dependencyFacade.NewValue);

        if (baseCode == 354)
            {
            if (dependencyFacade.Code == offset + 354)
                {
                // 2147483648 is 2^31, and a value at or above it counts as having that part set.
                // For example, NewValue 2147483653 sets the +389 flag for this subcode to 1, while
                // NewValue 5 sets it to 0.
                if (newValue >= 2147483648)
                    {
                     dependencyFacade.SetValue(offset + 389, dependencyFacade.SubCode, 1d);
                     return;
                    }
                dependencyFacade.SetValue(offset + 389, dependencyFacade.SubCode, 0d);
                return;
                }
            }
        else
            {    
            // This read runs for every code whose base is not 354, including codes other than
            // +389, before the check below; a null stored value converts to 0.
            var value413 = Convert.ToDouble(dependencyFacade.GetValue(offset + 354, dependencyFacade.SubCode));

            if (dependencyFacade.Code == offset + 389)
                {
                // A flag of 1 adds 2^31 only when it is not already present, so repeated 1s do not
                // add it twice: a stored 5 becomes 2147483653 once and then stays there.
                if ((newValue == 1) && (value413 < 2147483648))
                    {
                     value413 += 2147483648;
                     dependencyFacade.SetValue(offset + 354, dependencyFacade.SubCode, value413);
                    }
                // A flag of 0 removes 2^31 if it is present, turning 2147483653 back into 5; a
                // flag value other than 0 or 1 leaves the stored value unchanged.
                if ((newValue == 0) && (value413 >= 2147483648))
                    {
                     value413 -= 2147483648;
                     dependencyFacade.SetValue(offset + 354, dependencyFacade.SubCode, value413);
                    }

                }
             }


        }
}
}
