/*
 * Message category for the visual element repository, shared through a singleton, with a localized
 * text and an icon that is fetched from an embedded resource through the engine resource manager
 * on every Icon read.
 */
#region Using Directives

using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{4BB8ED78-88D1-4403-BA7B-DE0F4FCEAE95}")]
    public class VisualElementRepositoryMessageCategory : IMessageCategory
    {
        public readonly static VisualElementRepositoryMessageCategory Singleton = new VisualElementRepositoryMessageCategory();

        #region Interface IMessageCategory

        public Icon Icon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"PELTELOR.ElreVia.VisualElemRepository.Resources.VisualElemSmall.ico"); }
        }

        public string Text
        {
            get { return Strings.VisualElementRepositoryMessageCategory; }
        }

        #endregion
    }
}
