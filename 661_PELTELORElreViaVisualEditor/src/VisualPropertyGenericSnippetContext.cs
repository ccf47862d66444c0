/*
 * Holds the context a compare-view property snippet works with: the meta object it refers to and
 * the viewer that hosts it. Both are plain settable properties.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor
{
    [TypeGuid("{E4BA6FC2-EB0D-4101-BDCC-72F2F7690C49}")]
    internal sealed class VisualPropertyGenericSnippetContext : IVisualPropertyGenericSnippetContext, IDiffGenericSnippetContext
    {
        /// <summary>
        /// The class never assigns this itself, so it stays null until a caller sets it.
        /// </summary>
        public IDiffGenericViewer ParentViewer { get; set; }

        #region IVisualPropertyGenericSnippetContext Members

        public IMetaObject MetaObject
        {
            get;
            set;
        }

        #endregion
    }
}
