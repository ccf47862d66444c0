/*
 * Holds one expert-mode flag in a static field, so every Expertmode instance reads and writes the
 * same value.
 */
namespace PELTELOR.ElreVia.Ethercat
{
    public class Expertmode
    {
        private static bool bstate;

        public bool bExpertstate
        {
            get
            {
                return bstate;
            }
            set
            {
                bstate = value;
            }
        }
    }
}
