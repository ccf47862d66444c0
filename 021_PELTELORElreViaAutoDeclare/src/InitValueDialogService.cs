/*
 * Exposes the init value dialog as a service: Invoke shows the dialog for one variable and returns
 * the resulting value.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AutoDeclare
{
	// Implements Service interface IInitValueDialogService for PELTELOR.ElreVia.AutoDeclare
	[TypeGuid("{B099B507-CD99-4274-BB21-10BFDDF19A05}")]
	public class InitValueDialogService : IInitValueDialogService
	{
        public string Invoke(IWin32Window owner, string stVariable, string stType, string stInitValue, IMetaObjectStub invokedBy)
		{
			string value;
            IEnumerable<IAdditionalFBInitParameter> updatedAdditionalParameter;
			IEnumerable<IAdditionalFBInitParameter> additionalParameterList = null;
			// No additional FB init parameters are passed in, and the updated list the dialog
			// reports is not returned to the caller.
			InitValueDialog.ShowDialogAndStoreState(owner, stVariable, stType, stInitValue, additionalParameterList, invokedBy, false, out value, out updatedAdditionalParameter);
			return value;
		}
	}
}
