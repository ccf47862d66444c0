/*
 * Supplies the display name and description of a command category, both read by key from the
 * engine's resource manager each time the property is read rather than stored.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.BrowserCommands
{
    [TypeGuidAttribute("{17416da3-1630-4ab1-b220-0325594825f3}")]
    public class BrowserCommandsCategory : PELTELOR.ElreVia.Core.Commands.ICommandCategory
    {
        #region ICommandCategory Members

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BrowsingCommandCategory_Description"); }
        }

        public string Text
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BrowsingCommandCategory_Name"); }
        }

        #endregion
    }
}
