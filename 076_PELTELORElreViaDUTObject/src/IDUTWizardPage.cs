/*
 * Contract between the wizard host and a data unit type page, plus a text list extension.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DUTObject
{
	interface IDUTWizardPage
	{
		Control Control { get; }
		Control ObjectNameControl { get; }
		string InterfaceText { get; }
		void FillFromInterfaceText(string stItf);
	}

    interface IDUTWizardPage2 : IDUTWizardPage
    {
        bool IsTextListEnumeration { get; set; }
    }
}
