/*
 * Creates an I/O module connector editor with one parameter page per add-in control description.
 * Each page gets this editor, its description, its zero-based position in the list and the shared
 * context object.
 */
using Lanrovel.Engineering.AddInManagement.Contracts;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
    public class LES_IoModuleParameterConnectorEditor : LES_AdapterConnectorEditor
    {
        public LES_IoModuleParameterConnectorEditor(LesDevice lesDevice, List<IAddInControlDescription> addInControlDescList, object contextObject, PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;
            List<PELTELOR.ElreVia.DeviceEditor.IEditorPage> listPages = new List<PELTELOR.ElreVia.DeviceEditor.IEditorPage>();
            int i = 0;
            foreach (IAddInControlDescription controlDesc in addInControlDescList)
            {
                listPages.Add(new LES_IoModuleParameterEditor(this, controlDesc, i, contextObject));
                i += 1;
            }
            // The pages follow the order of addInControlDescList, and an empty list gives an empty
            // page array rather than null.
            _pages = listPages.ToArray();
        }
    }
}
