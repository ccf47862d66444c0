// Stand-in for the IDE platform host (not rebuilt): the message storage that collects the messages
// of the plug-ins by category, the build and precompile categories of the host's compiler, and the
// message, project and resource members that the message view plug-in (part 583) names.
// Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Messages
{
   public partial interface IMessage
   {
      /// <summary>The handle of the project the message belongs to, or -1.</summary>
      int ProjectHandle { get; }

      Guid ObjectGuid { get; }

      long Position { get; }

      short PositionOffset { get; }

      short Length { get; }
   }

   [ReleasedInterface]
   public interface IMessage4 : IMessage3
   {
      Icon Icon { get; }

      uint? Number { get; }

      string Prefix { get; }
   }

   /// <summary>A message that does its own navigation when the user activates it.</summary>
   [ReleasedInterface]
   public interface IMessageWithCustomActivationMethod
   {
      void Activate();
   }

   [ReleasedDelegate]
   public delegate void MessageEventHandler(IMessageCategory category, IMessage message);

   [ReleasedDelegate]
   public delegate void MessageCategoryEventHandler(IMessageCategory category);

   public class MessageCategoryEventArgs : EventArgs
   {
      public MessageCategoryEventArgs(IMessageCategory category)
      {
         Category = category;
      }

      public IMessageCategory Category { get; }
   }

   public class MessagesRemovedEventArgs : EventArgs
   {
      public MessagesRemovedEventArgs(IMessageCategory category, IMessage[] messages)
      {
         Category = category;
         Messages = messages;
      }

      public IMessageCategory Category { get; }

      public IMessage[] Messages { get; }

      /// <summary>Whether the message is one of those removed (all of the category where none are named).</summary>
      public System.Predicate<IMessage> Match => message => Messages == null || System.Array.IndexOf(Messages, message) >= 0;
   }

   public partial interface IMessageStorage
   {
      /// <summary>The categories that hold messages, in the order they were added.</summary>
      IMessageCategory[] Categories { get; }

      void ClearMessages(IMessageCategory category);

      event MessageCategoryEventHandler CategoryAdded;

      event EventHandler<MessageCategoryEventArgs> CategoryRemoved;

      event MessageEventHandler MessageAdded;

      event MessageCategoryEventHandler MessagesCleared;

      event EventHandler<MessagesRemovedEventArgs> MessagesRemoved;
   }

   /// <summary>The category of the host compiler's build messages.</summary>
   [TypeGuid("{97F48D64-A2A3-4856-B640-75C046E37EA9}")]
   public class CompilerMessageCategory : IMessageCategory
   {
      public string Text => "Build";

      public Icon Icon => null;
   }

   /// <summary>The category of the messages the host compiler finds while the user edits.</summary>
   [TypeGuid("{217bc73e-759b-4a3c-bfa1-991c938a6541}")]
   public class PreCompileMessageCategory : IMessageCategory
   {
      public string Text => "Precompile";

      public Icon Icon => null;
   }
}

namespace PELTELOR.ElreVia.MessageStorage
{
   /// <summary>
   /// The host's message storage: the messages of each category in the order they were added. A
   /// category is known by its type guid, so instances of one category class share its messages.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Messages.IMessageStorage")]
   public class MessageStorage : IMessageStorage3, IMessageStorage2
   {
      private readonly object _lock = new object();
      private readonly List<IMessageCategory> _categories = new List<IMessageCategory>();
      private readonly Dictionary<Guid, List<IMessage>> _messages = new Dictionary<Guid, List<IMessage>>();

      public IMessageCategory[] Categories
      {
         get { lock (_lock) return _categories.ToArray(); }
      }

      public event MessageCategoryEventHandler CategoryAdded;
      public event EventHandler<MessageCategoryEventArgs> CategoryRemoved;
      public event MessageEventHandler MessageAdded;
      public event MessageCategoryEventHandler MessagesCleared;
      public event EventHandler<MessagesRemovedEventArgs> MessagesRemoved;

      private static Guid KeyOf(IMessageCategory category)
      {
         if (category == null)
            throw new ArgumentNullException(nameof(category));
         return TypeGuidAttribute.FromObject(category).Guid;
      }

      public void AddMessage(IMessageCategory category, IMessage message)
      {
         if (message == null)
            throw new ArgumentNullException(nameof(message));
         Guid key = KeyOf(category);
         bool bNewCategory = false;
         lock (_lock)
         {
            if (!_messages.ContainsKey(key))
            {
               _messages.Add(key, new List<IMessage>());
               _categories.Add(category);
               bNewCategory = true;
            }
         }
         // A new category is announced while it is still empty: its listeners load what it holds,
         // then hear of the message like of every later one.
         if (bNewCategory)
            CategoryAdded?.Invoke(category);
         lock (_lock)
         {
            List<IMessage> messages;
            if (_messages.TryGetValue(key, out messages))
               messages.Add(message);
         }
         MessageAdded?.Invoke(category, message);
      }

      public IMessage[] GetMessages(IMessageCategory category)
      {
         lock (_lock)
         {
            List<IMessage> messages;
            return _messages.TryGetValue(KeyOf(category), out messages) ? messages.ToArray() : new IMessage[0];
         }
      }

      public void ClearMessages(IMessageCategory category)
      {
         lock (_lock)
         {
            List<IMessage> messages;
            if (_messages.TryGetValue(KeyOf(category), out messages))
               messages.Clear();
         }
         MessagesCleared?.Invoke(category);
      }

      public void RemoveMessages(IMessageCategory category, Predicate<IMessage> match)
      {
         IMessage[] removed;
         lock (_lock)
         {
            List<IMessage> messages;
            if (!_messages.TryGetValue(KeyOf(category), out messages))
               return;
            removed = messages.FindAll(match).ToArray();
            messages.RemoveAll(match);
         }
         if (removed.Length > 0)
            MessagesRemoved?.Invoke(this, new MessagesRemovedEventArgs(category, removed));
      }

      public void RemoveCategory(IMessageCategory category)
      {
         Guid key = KeyOf(category);
         lock (_lock)
         {
            if (!_messages.Remove(key))
               return;
            _categories.RemoveAll(c => KeyOf(c) == key);
         }
         CategoryRemoved?.Invoke(this, new MessageCategoryEventArgs(category));
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The kinds of project the host opens beside the user's own.</summary>
   public enum ProjectAttributes
   {
      Library,
      CompiledLibrary
   }

   [ReleasedDelegate]
   public delegate void ProjectPathChangedHandler(IProject project);

   public partial interface IProject
   {
      bool HasAttribute(ProjectAttributes attribute);

      event ProjectPathChangedHandler PathChanged;
   }

   public partial interface IResourceManager
   {
      Bitmap GetBitmap(Type type, string stResourceName);

      System.Windows.Forms.Cursor GetCursor(Type type, string stResourceName);

      object GetObject(Type type, string stName);

      object GetObject(Type type, string stName, System.Globalization.CultureInfo culture);

      string GetString(Type type, string stName);

      string GetString(Type type, string stName, System.Globalization.CultureInfo culture);
   }
}

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
   /// <summary>A view or command that names its online help topic.</summary>
   [ReleasedInterface]
   public interface IHasAssociatedOnlineHelpTopic
   {
      string GetOnlineHelpKeyword();

      string GetOnlineHelpUrl();
   }

   [ReleasedInterface]
   public interface IHasAssociatedOnlineHelpTopic2 : IHasAssociatedOnlineHelpTopic
   {
      /// <summary>The help pages, the most specific first.</summary>
      System.Collections.Generic.IEnumerable<string> GetOnlineHelpUrls();
   }
}

namespace PELTELOR.ElreVia.Controls.Objects
{
   // A namespace only exists in an assembly through a public type; the message view imports it.
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   public partial interface IMessage2
   {
      /// <summary>The color of the message's text; Color.Empty for the view's own.</summary>
      Color FontColor { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial class ProjectLoadFinishedEventArgs
   {
      public int ProjectHandle { get; set; }
   }

   public partial class ObjectRenamedEventArgs
   {
      public int ProjectHandle { get; set; }

      public Guid ObjectGuid { get; set; }
   }
}

namespace PELTELOR.ElreVia
{
   public static class OEMCustomizationValues
   {
      /// <summary>The customization value as a flag.</summary>
      public static bool GetBoolValue(this IOEMCustomization customization, string stSection, string stKey) => Convert.ToBoolean(customization.GetValue(stSection, stKey));
   }
}

namespace PELTELOR.ElreVia.Controls.Common
{
   /// <summary>The platform's tool strip look: the professional renderer of Windows Forms.</summary>
   public class ProfessionalToolStripRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
   {
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public static class ObjectPositionTexts
   {
      /// <summary>
      /// The text of a position in the object. The stand-in's objects name no positions of their
      /// own, so a position is shown by its number; a negative position (none) as empty text.
      /// </summary>
      public static string GetPositionText(this IObject obj, long nPosition) => nPosition < 0 ? string.Empty : nPosition.ToString();
   }
}
