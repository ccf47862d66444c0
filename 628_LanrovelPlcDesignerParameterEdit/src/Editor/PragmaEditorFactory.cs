/*
 * Activates the parameter editor only for connectors whose module type is 33401. GetMatch scores
 * those connectors 100 and all others -1, and Create builds a PeConnectorEditor in the same cases
 * and returns null otherwise. The editor builds a type page and an instance page, links each page
 * to the other, and exposes them in that order. It hides the generic editor and hands back the
 * parameter filter it was given. Its Reload and Save do nothing.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeInstance;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor;

/// <summary>
/// This registration activates the parameter editor for connectors of its module type.
/// </summary>
[TypeGuid("{9FDD0D10-97BC-418B-B926-143F21BB111F}")]
public class PragmaEditorFactory : IConnectorEditorFactory
{
    #region IConnectorEditorFactory Members

    private const int PragmaEditorConnectorModuleType = 33401;

    /// <inheritdoc/>
    public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        => connector == null || connector.ModuleType != PragmaEditorConnectorModuleType ? -1 : 100;

    /// <inheritdoc/>
    public IConnectorEditor? Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        => connector == null || connector.ModuleType != PragmaEditorConnectorModuleType ? null : new PeConnectorEditor(connector, paramFilter);

    #endregion IConnectorEditorFactory Members

    /// <summary>
    /// Implementation of the IConnector Editor
    /// </summary>
    public class PeConnectorEditor : IConnectorEditor
    {
        private readonly HideParameterDelegate paramFilter;
        private readonly IEditorPage[] pages;

        /// <summary>
        /// Initialises a new instance of the <see cref="PragmaEditorFactory.PeConnectorEditor"/> class.
        /// </summary>
        public PeConnectorEditor(IConnector connector, HideParameterDelegate paramFilter)
        {
            this.paramFilter = paramFilter;

            // The array holds exactly two pages: index 0 is the type page and index 1 is the
            // instance page.
            this.pages = new IEditorPage[2];
            PeTypeCtrl pageType = new PeTypeCtrl(this);
            PeInstCtrl pageInst = new PeInstCtrl(this);
            // Init runs only after both pages exist, because each page needs a reference to the
            // other.
            pageType.Init(pageInst);
            pageInst.Init(pageType);

            this.pages[0] = pageType;
            this.pages[1] = pageInst;
        }

        #region IConnectorEditor Members

        /// <inheritdoc/>
        public IConnectorEditorFrame? ConnectorEditorFrame
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public int ConnectorId
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public HideParameterDelegate GetParameterFilter() => this.paramFilter;

        /// <inheritdoc/>
        public bool HideGenericEditor => true;

        /// <inheritdoc/>
        public IEditorPage[] Pages => this.pages;

        /// <inheritdoc/>
        public void Reload()
        {
        }

        /// <inheritdoc/>
        public void Save(bool bCommit)
        {
        }

        #endregion IConnectorEditor Members
    }
}
