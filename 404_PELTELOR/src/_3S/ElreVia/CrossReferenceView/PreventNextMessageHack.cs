/*
 * Stops the next and previous message commands from running while a guarded view is the one they
 * would act on. The constructor hooks command manager and frame events when those interfaces are
 * available. The frame handler records which of three view factories was last active and, when the
 * guarded view itself becomes active, the guarded view's own factory. While these two match, the
 * command handlers cancel the next and previous message commands and silence the exceptions those
 * commands raise.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace _3S.ElreVia.CrossReferenceView
{ 
  /// <summary>
  /// 20235 Interims Fix to prevent that the F4 / ... switches to the next error message
  /// - 21121 was rejected to fix this on the framework and to supply better mechanisms
  /// Note: it seems not relialbe that one has one instance of this class preventing
  /// all F4 command always from target manager, crossreference view etc...
  /// </summary>
  public class PreventNextMessageHack
  { 
    private readonly static Guid NextMessageCmdGuid = new Guid("{126CBD4C-05DA-4ac8-94E8-8B6F8BFF23A7}");
    private readonly static Guid PreviousMessageCmdGuid = new Guid("{213CEE13-E457-468b-9313-4279FC8E7134}");
    private readonly static Guid CrossRefViewFactoryGuid = new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");
    private readonly static Guid CallTreeFactoryGuid = new Guid("{06aaca20-35b4-45c6-a564-394bb9445f4d}");
    private readonly static Guid MessageViewFactoryGuid = new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");
    /// <summary>
    /// A view from a factory outside this set never changes _lastActiveFactoryGuid, so focusing
    /// another kind of view leaves the last of these factories in charge.
    /// </summary>
    private readonly static HashSet<Guid> FactoriesWithF4Support = new HashSet<Guid> { CrossRefViewFactoryGuid, CallTreeFactoryGuid, MessageViewFactoryGuid };

    private IView _viewToHandle;
    private Guid _lastActiveFactoryGuid = Guid.Empty;
    /// <summary>
    /// Stays empty until the guarded view has been active once, which keeps IsCommandToHandle false
    /// until then.
    /// </summary>
    private Guid _thisFactoryGuid = Guid.Empty;

    public PreventNextMessageHack(IView viewToHandle)
    { 
      _viewToHandle = viewToHandle;

      if (APEnvironment.Engine.CommandManager is ICommandManager7 cmdMgr)
      { 
        cmdMgr.CommandExecuting += new EventHandler<CommandExecutingEventArgs>(CmdMgr_CommandExecuting);
        cmdMgr.CommandRaisedException += new EventHandler<CommandExceptionEventArgs>(CmdMgr_CommandRaisedException);
      }

      if (APEnvironment.Engine.Frame is IFrame8 frame)
      {
        frame.ActiveViewChanged += new EventHandler(Frm_ActiveViewChanged);
      }
    }

    void CmdMgr_CommandExecuting(object sender, CommandExecutingEventArgs e)
    {
      // Cancelling with an exception stops the command from running.
      if (IsCommandToHandle(e.CommandGuid))
        e.Cancel(new Exception());
    }

    void CmdMgr_CommandRaisedException(object sender, CommandExceptionEventArgs e)
    {
      // Uses the same check, so exceptions reported for these commands show no message.
      if (IsCommandToHandle(e.CommandGuid))
        e.SuppressMessage();
    }

    void Frm_ActiveViewChanged(object sender, EventArgs e)
    {
      if (APEnvironment.Engine.Frame is IFrame5 frame)
      {
        if (frame.ActiveView != null)
        {
          IViewInfo viewInfo = frame.GetViewInfo(frame.ActiveView);

          if (viewInfo != null)
          {
            var factoryGuid = viewInfo.FactoryGuid;
            if (FactoriesWithF4Support.Contains(factoryGuid))
            {
              _lastActiveFactoryGuid = factoryGuid;
              // The reference comparison picks out the guarded view instance; other views of the
              // same factory only update _lastActiveFactoryGuid.
              if (frame.ActiveView == _viewToHandle)
              { 
                _thisFactoryGuid = factoryGuid;
              }
            }
          }
        }
      }
    }

    private bool IsCommandToHandle(Guid cmdGuid)
    {
      // Matching is by factory, not by view. For example, if the guarded view was active, then an
      // editor, and then F4 is pressed, the last factory still equals this factory, so the command
      // is cancelled.
      return _thisFactoryGuid != Guid.Empty && _lastActiveFactoryGuid == _thisFactoryGuid && (cmdGuid == PreviousMessageCmdGuid || cmdGuid == NextMessageCmdGuid);
    }
  }
}
