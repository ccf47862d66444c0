// Stand-in for the IDE platform host members that the machine-module tool (572, AlleTro) calls (the host is not
// rebuilt): the injection of one plug-in class's type information named by its type guid, and the host types that
// its files name only in using-alias lines (the message class Message, the file version IFileVersion), as empty
// placeholders. Called members only.
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>
   /// Marks a property that receives the type information of the plug-in class with the type guid; Optional leaves
   /// it null where no loaded plug-in has the guid.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public sealed class InjectSpecificTypeInformationAttribute : Attribute
   {
      public InjectSpecificTypeInformationAttribute(string stTypeGuid)
      {
         TypeGuid = new Guid(stTypeGuid);
      }

      public Guid TypeGuid { get; }

      public bool Optional { get; set; }
   }

   public sealed partial class ComponentModel
   {
      private sealed class SpecificTypeInformation : ISpecificTypeInformation
      {
         public SpecificTypeInformation(Type type)
         {
            Type = type;
         }

         public Type Type { get; }
      }

      /// <summary>A property marked InjectSpecificTypeInformation gets the type of the loaded plug-in class with the guid.</summary>
      private static void InjectSpecificTypeInformation(object target, PropertyInfo property)
      {
         InjectSpecificTypeInformationAttribute specific = (InjectSpecificTypeInformationAttribute)Attribute.GetCustomAttribute(property, typeof(InjectSpecificTypeInformationAttribute));
         if (specific == null)
            return;
         Type type = ComponentManager.Singleton.FindTypeByGuid(specific.TypeGuid);
         if (type == null && !specific.Optional)
            throw new InvalidOperationException("No plug-in has the type guid " + specific.TypeGuid.ToString("B") + " for " + property.DeclaringType.FullName + "." + property.Name);
         if (type != null)
            property.GetSetMethod(true).Invoke(target, new object[] { new SpecificTypeInformation(type) });
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      /// <summary>The loaded plug-in class with the type guid, or null.</summary>
      internal Type FindTypeByGuid(Guid typeGuid)
      {
         lock (_lock)
         {
            return FindType(typeGuid);
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   /// <summary>The host's message class; its callers name it only in a using-alias line.</summary>
   public class Message
   {
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>The host's file version; its callers name it only in a using-alias line.</summary>
   [ReleasedInterface]
   public interface IFileVersion
   {
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class AlleTroEngineMembers
   {
      extension(IEngine5 engine)
      {
         /// <summary>The project manager of the engine: the system instance of IProjectManager.</summary>
         public IProjectManager Projects => ComponentManager.Singleton.GetSystemInstance<IProjectManager>();

         /// <summary>The editor manager of the engine: the system instance of IEditorManager.</summary>
         public IEditorManager EditorManager => ComponentManager.Singleton.GetSystemInstance<IEditorManager>();
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>The node members of another version that the machine-module tool calls, done through the object manager.</summary>
   public static class AlleTroNodeMembers
   {
      private static IObjectManager ObjectManager => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      extension(ISVNode node)
      {
         /// <summary>The node's object, as a copy to modify.</summary>
         public IMetaObject GetObjectToModify() => ObjectManager.GetObjectToModify(node.ProjectHandle, node.ObjectGuid);

         public ISVNode GetChild(int nIndex) => node.Children[nIndex];
      }

      extension(IPSNode node)
      {
         /// <summary>The node of the object among the node's children (and, recursive, their descendants), or null.</summary>
         public IPSNode FindNode(Guid objectGuid, bool bRecursive)
         {
            foreach (IPSNode child in node.GetNodes())
            {
               if (child.ObjectGuid == objectGuid)
                  return child;
               IPSNode found = bRecursive ? child.FindNode(objectGuid, true) : null;
               if (found != null)
                  return found;
            }
            return null;
         }

         /// <summary>Removes the node's object and its children from the project.</summary>
         public void Remove() => ObjectManager.RemoveObject(node.ProjectHandle, node.ObjectGuid);

         public string GetFullName() => ObjectManager.GetFullName(node.ProjectHandle, node.ObjectGuid);
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class AlleTroScannerMembers
   {
      /// <summary>The scanner's next token, in the form of another version that passes the token by reference.</summary>
      public static TokenType GetNext(this IScanner scanner, ref IToken token)
      {
         return scanner.GetNext(out token);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class TreeTableView
   {
      private System.Windows.Forms.HScrollProperties _horizontalScroll;

      /// <summary>The horizontal scroll bar's settings (kept; the rows scroll in the view's client-area control).</summary>
      public System.Windows.Forms.HScrollProperties HorizontalScroll => _horizontalScroll ?? (_horizontalScroll = new System.Windows.Forms.HScrollProperties(new System.Windows.Forms.ScrollableControl()));
   }
}
