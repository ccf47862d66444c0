/*
 * Gives the host an online manager, registered under the IOnlineManager interface name, with
 * nothing online. Each event accessor discards the handler, so a subscriber such as the property
 * view can attach without error but is never called. Device and application lookups answer null
 * for any guid.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PropertyView.Tests
{
   /// <summary>The host's online manager, with nothing online: the property view only listens to its logins.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class TestOnlineManager : IOnlineManager2
   {
      public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } } public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } } public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } } public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } } public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
      public IOnlineApplication GetApplication(Guid guidApplication) => null;
      public event AfterApplicationDownloadEventHandler AfterApplicationDownload { add { } remove { } }
      public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout { add { } remove { } }
      public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload { add { } remove { } }
      public event BeforeApplicationLoginEventHandler BeforeApplicationLogin { add { } remove { } }
      /// <summary>
      /// Creating a watch is not supported. Any caller gets NotSupportedException, so the code
      /// under test must not get this far.
      /// </summary>
      public IOnlineVarRef CreateWatch(IVarRef varRef) => throw new NotSupportedException();
   }
}
