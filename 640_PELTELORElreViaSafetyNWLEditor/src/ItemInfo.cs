/*
 * An info string paired with a language-model type; both are set only in the constructor and can
 * only be changed by the class itself.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    internal class ItemInfo
    {
        internal string Info
        {
            get;
            private set;
        }
        
        internal IType Type
        {
            get;
            private set;
        }

        internal ItemInfo(string stInfo, IType stType)
        {
            Info = stInfo;
            Type = stType;
        }
    }
}
