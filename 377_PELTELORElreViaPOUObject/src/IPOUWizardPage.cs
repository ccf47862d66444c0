/*
 * Describes a wizard page that hands a host its control, its name field, the chosen language
 * factories and generated declaration text. It can also be refilled from such text.
 * IPOUWizardPage2 adds a choice of method language.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.POUObject
{
    interface IPOUWizardPage
    {
        Control Control { get;  }
        Control ObjectNameControl { get; }
        IImplementationObjectFactory ImplementationObjectFactory { get; }
        IImplementationObjectFactory MethodImplementationObjectFactory { get; }
        string InterfaceText { get; }
        void SelectLanguage(string p);
        void FillFromInterfaceText(string stItf);
        bool SafePOU { get; set; }
        POULevel Level { get; }
    }

    interface IPOUWizardPage2 : IPOUWizardPage
    {
        void SelectMethodLanguage(string p);
    }
}
