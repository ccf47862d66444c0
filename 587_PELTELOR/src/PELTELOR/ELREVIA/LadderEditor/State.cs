using PELTELOR.ELREVIA.Util;
using PELTELOR.ELREVIA.Util.UndoManager;
using PELTELOR.ELREVIA.Util.XmlSerializerHelper;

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
