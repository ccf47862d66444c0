// Stand-in for the platform's C-style printf formatter (UtilitiesContrib), which the EtherCAT editor (035)
// fills diagnosis message texts with: %d %i %u %x %X %o %c %s %f %e %g and %%, with flags (-, 0), width
// and precision; a placeholder without an argument is left as it stands.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.UtilitiesContrib
{
   public class PrintFImplementation
   {
      private static readonly Regex Spec = new Regex(@"%(?<flags>[-0+ #]*)(?<width>\d+)?(?:\.(?<prec>\d+))?(?:hh|h|ll|l|L)?(?<conv>[diuxXoscfeEgG%])");
      private readonly string _stFormat;

      public PrintFImplementation(string stFormat)
      {
         _stFormat = stFormat ?? string.Empty;
      }

      public string Printf(params object[] args)
      {
         int iArg = 0;
         return Spec.Replace(_stFormat, m =>
         {
            char conv = m.Groups["conv"].Value[0];
            if (conv == '%')
               return "%";
            if (args == null || iArg >= args.Length)
               return m.Value;
            object arg = args[iArg++];
            string flags = m.Groups["flags"].Value;
            int prec = m.Groups["prec"].Success ? int.Parse(m.Groups["prec"].Value) : -1;
            string st;
            switch (conv)
            {
               case 'd': case 'i': case 'u':
                  st = Convert.ToInt64(arg is bool b ? (b ? 1 : 0) : arg, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                  break;
               case 'x': case 'X': case 'o':
                  ulong ul = unchecked((ulong)Convert.ToInt64(arg, CultureInfo.InvariantCulture));
                  st = conv == 'o' ? Convert.ToString((long)ul, 8) : ul.ToString(conv == 'x' ? "x" : "X");
                  break;
               case 'c':
                  st = Convert.ToChar(arg, CultureInfo.InvariantCulture).ToString();
                  break;
               case 'f': case 'e': case 'E': case 'g': case 'G':
                  st = Convert.ToDouble(arg, CultureInfo.InvariantCulture).ToString(char.ToUpperInvariant(conv) == 'G' ? "G" : conv + (prec < 0 ? 6 : prec).ToString(), CultureInfo.InvariantCulture);
                  break;
               default:
                  st = Convert.ToString(arg, CultureInfo.InvariantCulture);
                  if (prec >= 0 && st.Length > prec)
                     st = st.Substring(0, prec);
                  break;
            }
            int width = m.Groups["width"].Success ? int.Parse(m.Groups["width"].Value) : 0;
            if (st.Length < width)
               st = flags.Contains("-") ? st.PadRight(width) : st.PadLeft(width, flags.Contains("0") && conv != 's' && conv != 'c' ? '0' : ' ');
            return st;
         });
      }
   }
}
