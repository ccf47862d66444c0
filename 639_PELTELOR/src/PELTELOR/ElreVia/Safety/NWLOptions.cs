// Written from its callers: the safety network editors' settings that their hosts set: the text of an operand not yet
// filled in (the NWL editor, 640) and the colours of inserted, deleted and changed elements, which the safety
// application object takes from the options and hands on.
using System.Drawing;

namespace PELTELOR.ElreVia.Safety
{
    public static class NWLOptions
    {
        private static string s_stEmptyOperand = "???";

        public static string EmptyOperand
        {
            get { return s_stEmptyOperand; }
            set { s_stEmptyOperand = value; }
        }

        public static Color Inserted { get; set; } = Color.Green;

        public static Color Deleted { get; set; } = Color.Red;

        public static Color Changed { get; set; } = Color.Blue;
    }
}
