// Stand-in for the IDE platform's tree-table renderers (the platform host is not rebuilt): the constructors the remote
// alarms editor's renderers (018) call. Called members only.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public partial class LabelTreeTableViewRenderer
    {
        /// <summary>A label renderer; whether the node's read-only state colours the text is the host's concern.</summary>
        public LabelTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly) : this(bPathEllipses) { }
    }

    public partial class IconLabelTreeTableViewRenderer
    {
        public IconLabelTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly) : base(bPathEllipses, bConsiderReadOnly) { }
    }
}
