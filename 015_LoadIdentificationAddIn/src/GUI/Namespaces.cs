// Namespaces that the page's files name in using lines only: no type of theirs is used, and no part
// declares them. Declared here, empty, so that those lines stand.
namespace LoadIdentificationAddIn.DataGenerator { }
namespace LoadIdentificationAddIn.GciManager { }
namespace LoadIdentificationAddIn.Enums { }
namespace LoadIdentificationAddIn.TroubleshootingApproach { }
namespace LoadIdentificationAddIn.Contracts { }
namespace LoadIdentificationAddIn.LXD { }
namespace LoadIdentificationAddIn.Methods.i700 { }
namespace LoadIdentificationAddIn.Methods.i900 { }
namespace LoadIdentificationAddIn.DBMethods { }
namespace LoadIdentificationAddIn.GUI.DataTransfer { }
namespace IdentificationAddIn.LoadIdentification { }
namespace Lanrovel.Engineering.Controller.ParameterToolbox.Contracts { }
namespace Lanrovel.Engineering.Parameter.Contracts.Elements { }
namespace Lanrovel.Engineering.ProjectManager { }
namespace Lanrovel.Engineering.Customization.Contracts.UIElements.Controls { }
namespace Lanrovel.Engineering.AddInManagement.Contracts.Contracts { }
namespace Lanrovel.Model.Network { }
namespace Lanrovel.Model.Device_v01 { }
namespace Microsoft.Practices.ServiceLocation { }
