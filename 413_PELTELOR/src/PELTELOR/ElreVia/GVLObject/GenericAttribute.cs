/*
 * Implements IAttribute as an attribute carrying only the name given to its constructor.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.GVLObject
{
    class GenericAttribute : IAttribute
    {
        string _name;
        public GenericAttribute(string name)
        {
            _name = name;
        }
        public string Name
        {
            get { return _name; }
        }
    }
}
