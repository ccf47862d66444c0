/*
 * Command category that groups the go to source position, next message and previous message
 * commands. Its texts come from localized strings.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.MessageView
{
    [TypeGuid("{6D26A0CC-3BFD-4dc8-9DF0-7617B5FE4001}")]
    public class MessageViewCommandCategory : ICommandCategory
    {
        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageViewCommandCategory_Description");
            }
        }

        public string Text
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageViewCommandCategory_Name");
            }
        }

        public static Guid Guid
        {
            get
            {
                // Reflection reads the TypeGuid attribute on every call. Without that attribute,
                // the [0] index throws.
                return ((TypeGuidAttribute)typeof(MessageViewCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
    }
}
