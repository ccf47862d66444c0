/*
 * Declares one parameterless method, PrefixIfPossible, which returns nothing.
 */
namespace PELTELOR.ElreVia.VisualElemRepository
{
    interface IMessageCanAddObjectPrefix
    {
        void PrefixIfPossible();
    }
}
