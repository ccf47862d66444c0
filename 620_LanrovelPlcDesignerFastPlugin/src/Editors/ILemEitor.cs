/*
 * Declares a single editor save operation that takes a commit flag.
 */
namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    internal interface ILemEitor
    {
        void Save(bool bCommit);
    }
}
