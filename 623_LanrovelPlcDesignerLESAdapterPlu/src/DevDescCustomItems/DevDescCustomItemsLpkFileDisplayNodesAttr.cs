/*
 * An immutable pair of language and name for one display node, set only by the constructor. It
 * implements the element type of the LpkFileAttr DisplayNodes list, so it can be added there.
 */
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems
{
    internal class DevDescCustomItemsLpkFileDisplayNodesAttr : IDevDescCustomItemsLpkFileDisplayNodesAttr
    {
        public DevDescCustomItemsLpkFileDisplayNodesAttr(string language, string name)
        {
            Language = language;
            Name     = name;
        }

        #region IDevDescCustomItemsLpkFileDisplayNodesAttr

        public string Language { get; }
        public string Name     { get; }

        #endregion
    }
}
