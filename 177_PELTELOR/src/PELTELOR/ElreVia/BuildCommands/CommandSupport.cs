/*
 * Supplies the message type and the message category used to report results of the pool-object
 * check. Each CheckAllPoolObjectsMessage carries its text, a severity used only to choose an icon,
 * and the category it belongs to. It points at no object or position. Its details handler opens a
 * context menu at the mouse position. The menu entry re-posts every stored message of that
 * category. The category type is shared through a single static instance.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;


using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.BuildCommands
{
  /// <summary>
  /// Implementations of the message for the build and check all pool objects operation.
  /// </summary>
  [TypeGuid("{A0BB5740-A55C-4280-8E3F-C5DBA286FF41}")]
  public class CheckAllPoolObjectsMessage : IMessage4
  {

    /// <summary>
    /// The icons are loaded once, when the class is first used, from embedded resources named after
    /// the severity.
    /// </summary>
    private static readonly Icon ICON_INFORMATION = GetIcon("Information");
    private static readonly Icon ICON_WARNING     = GetIcon("Warning");
    private static readonly Icon ICON_ERROR       = GetIcon("Error");

    internal static Icon GetIcon(string stIconName)
    {
      return APEnvironment.Engine.ResourceManager.GetIcon(typeof(CheckAllPoolObjectsMessage), String.Format("PELTELOR.ElreVia.BuildCommands.Resources.{0}.ico", stIconName));
    }

    string Message { get; set; }
    IMessageCategory Category { get; set; }
    /// <summary>
    /// Defaults to Error, so an instance made with the public constructor shows the error icon.
    /// </summary>
    Severity LocalSeverity { get; set; } = Severity.Error;

    public CheckAllPoolObjectsMessage()
    {
    }

    internal CheckAllPoolObjectsMessage(string stMessage, Severity severity, IMessageCategory categroy)
    {
      this.Message = stMessage;
      this.LocalSeverity = severity;
      this.Category = categroy;
    }

    #region IMessage2 Members

    public Int32 ProjectHandle
    {
      // Falls back to -1 when no primary project is open.
      get { return APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1; }
    }

    public Guid ObjectGuid
    {
      // An empty GUID and zero position values mean the message is not tied to any object or
      // source location.
      get { return Guid.Empty; }
    }

    public long Position
    {
      get { return 0; }
    }

    public Int16 PositionOffset
    {
      get { return 0; }
    }

    public Int16 Length
    {
      get { return 0; }
    }

    #endregion

    #region IMessage Members

    public string Text
    {
      get { return this.Message; }
    }

    public Severity Severity
    {
      // The message view always receives Information here; LocalSeverity only decides which icon
      // is drawn.
      get { return Severity.Information; }
    }


    public Icon Icon
    {
      get
      {
        switch (this.LocalSeverity)
        {
          case Severity.Error:
            return ICON_ERROR;
          case Severity.Warning:
            return ICON_WARNING;
          case Severity.Information:
            return ICON_INFORMATION;
        }
        // Reached for any severity other than the three handled above, which leaves the message
        // without an icon.
        return null;
      }
    }

    public virtual UInt32? Number
    {
      get
      {
        return null;
      }
    }


    public virtual string Prefix
    {
      get { return String.Empty; }
    }


    public MessageDetailsHandler DetailsHandler
    {
      get
      {
        return delegate (IMessage message, object data)
        {
          MenuItem CreateWindow = new MenuItem
            (
              APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ShowMessages")
            );

          CreateWindow.Click += delegate
          {
            // The messages are read before the category is cleared; otherwise they would be lost.
            // Adding them back re-posts the same messages to the category.
            IMessage[] storedMessages = APEnvironment.MessageStorage.GetMessages(this.Category);
            APEnvironment.MessageStorage.ClearMessages(this.Category);

            foreach (IMessage storedMessage in storedMessages)
              APEnvironment.MessageStorage.AddMessage(this.Category, storedMessage);
          };

          ContextMenu CreateMenu = new ContextMenu();
          CreateMenu.MenuItems.Add(CreateWindow);
          // The menu is shown only if the active view is a Control. The cursor position is
          // converted into that control's coordinates.
          if (APEnvironment.Engine.Frame.ActiveView is Control control)
            CreateMenu.Show(control, control.PointToClient(Cursor.Position));
        };
      }
    }

    public object DetailsHandlerData
    {
      get { return this; }
    }

    public Color FontColor
    {
      get { return Color.Empty; }
    }

    #endregion

  }

  /// <summary>
  /// Message category for the "Check App. Pool" command.
  /// </summary>
  [TypeGuid("{A91C442D-D356-491B-97D1-A96781D3E4E6}")]
  public class CheckAllPoolObjectsMessageCategory64 : IMessageCategory
  {
    /// <summary>
    /// The one shared instance, used wherever this category is needed.
    /// </summary>
    internal static readonly CheckAllPoolObjectsMessageCategory64 Singleton = new CheckAllPoolObjectsMessageCategory64();

    #region IMessageCategory Members

    public Icon Icon
    {
      get { return null; }
    }

    public string Text
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckAllPoolObjects64MessageCategory"); }
    }

    #endregion
  }
}
