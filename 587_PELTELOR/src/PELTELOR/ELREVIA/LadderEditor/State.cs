
/*
 * Holds one settable visibility flag, which is false until assigned.
 */
namespace PELTELOR.ELREVIA.LadderEditor
{
    public sealed class State
    {
        public bool Visible
        {
            get;
            set;
        }
    }
}
