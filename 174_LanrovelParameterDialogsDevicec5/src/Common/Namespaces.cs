// Written for the build: namespaces the pages name in using lines and take no type from; no part declares them.
namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.WinForms { }
namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.WinForms.ParameterComponents { }
namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.WinForms.Services { }
namespace Lanrovel.Gui.OpcUaServerDialogs.Controls { }
namespace Lanrovel.Gui.ParameterContainer { }
