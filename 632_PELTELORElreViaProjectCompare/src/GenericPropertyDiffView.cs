/*
 * Diff control built on GenericDiffView for one object property, which labels itself after the
 * compared property's runtime type.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("D8DE6578-468F-4D58-B44B-1D9A73214B0C")]
    public partial class GenericPropertyDiffView : GenericDiffView, IObjectPropertyDiffViewer, IEmbeddedDiffViewerWithCaption
    {
        public string Caption { get; set; } = "Uninitialized generic diff viewer";

        public GenericPropertyDiffView()
            : base()
        {
            InitializeComponent();
        }
        Type _propertyType;

        /// <summary>
        /// Uses the left property's type, or the right one's when the left is null; if both are
        /// null it throws ArgumentException. A property of type Foo from assembly Bar gives the
        /// caption "Foo (Bar)", which becomes both side labels in the base Initialize.
        /// </summary>
        internal void Initialize(PropertyXmlDiffContentProvider contentProvider,
            IObjectProperty propLeft, IMetaObjectStub mosLeft,
            IObjectProperty propRight, IMetaObjectStub mosRight,
            ProjectDiffOptions options)
        {
            IObjectProperty prop = propLeft ?? propRight;
            if (prop == null) throw new ArgumentException("propLeft");

            _propertyType = prop.GetType();
            string propertyName = _propertyType.Name;
            string assemblyName = _propertyType.Assembly.GetName().Name;
            Caption = $"{propertyName} ({assemblyName})";

            Initialize(contentProvider, options, Caption, Caption);
        }

        public Type PropertyType => _propertyType;
    }
}
