/*
 * A read-only pair of an element's id and its position, built by ArgumentsInfo from each
 * id,position argument.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class IdPosition
    {
        public IdPosition(long lId, Pos pos)
        {
            _lId = lId;
            _pos = pos;
        }

        public long Id
        {
            get
            {
                return _lId;
            }
        }

        public Pos Pos
        {
            get
            {
                return _pos;
            }
        }
        private long _lId;
        private Pos _pos;
    }
}
