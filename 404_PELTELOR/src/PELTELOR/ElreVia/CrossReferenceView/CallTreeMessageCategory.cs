/*
 * Supplies the message category and message type that report call-tree failures to the message
 * storage; CallTreeNode.GetQualifiedName creates a CallTreeMessage with the shared category when
 * building a name throws.
 */
namespace PELTELOR.ElreVia.CrossReferenceView
{
   using System;
   using System.Drawing;
   using PELTELOR.ElreVia.Core.Components;
   using PELTELOR.ElreVia.Core.Messages;

   [TypeGuid("{DE517F50-B44F-4C1D-B522-AF46059D87B4}")]
   public class CallTreeMessageCategory : IMessageCategory
   {
      private static CallTreeMessageCategory _singleton = null;

      #region IMessageCategory Members

      public Icon Icon
      {
         get { return null; }
      }
      public String Text
      {
         get { return Strings.CallTree; }
      }

      #endregion

      public static CallTreeMessageCategory Instance
      {
         get
         {
            // The instance is created on first access and reused afterwards, so every call-tree
            // message reports the same category object.
            if (null == _singleton) {
               _singleton = new CallTreeMessageCategory();
            }
            return _singleton;
         }
      }
   }

   public class CallTreeMessage : IMessage
   {
      private String _text;
      public CallTreeMessage(String text)
      {
         this._text = text;
      }

      #region IMessage Members

      /// <summary>
      /// The message is not tied to a project, object or source position, so these members return
      /// fixed values and the severity is always Error.
      /// </summary>
      public Int32 ProjectHandle
      {
         get { return -1; }
      }
      public Guid ObjectGuid
      {
         get { return Guid.Empty; }
      }
      public Int64 Position
      {
         get { return 0; }
      }
      public short PositionOffset
      {
         get { return 0; }
      }
      public Int16 Length
      {
         get { return 0; }
      }
      public String Text
      {
         get { return _text; }
      }
      public Severity Severity
      {
         get { return Severity.Error; }
      }

      #endregion
   }
}
