/*
 * Turns a stored message into an indication the ladder editor can draw. Create returns null unless
 * the message belongs to the editor's object and project, comes from a compile, static analysis or
 * precompile category, and is a warning, error or exception. Otherwise it splits the position to
 * get an item id, flattens and shortens the text, and records whether the message came from
 * precompilation.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using _3S.ELREVIA.LadderObjectAP;
using PELTELOR.ELREVIA.LadderObjectAP;

namespace _3S.ELREVIA.LadderEditor.Indication
{
    using LadderEditor = PELTELOR.ELREVIA.LadderEditor.LadderEditor;
    public class MessageIndication
    {
        public long ItemId { get; private set; }
		public string Text { get; private set; }
        public Severity Severity { get; private set; }
        public bool Precompile { get; private set; }
        public Guid ObjectGuid { get; private set; }
        public Guid CategoryGuid { get; private set; }
        public IMessage Message { get; private set; }

        private MessageIndication() { }

        private static readonly Predicate<IMessage> _declineMessagePredicate = p_declineMessagePredicate;
        public static MessageIndication Create(IMessage message, IMessageCategory category, LadderEditor editor)
        {
            bool precompile = false;
            // A project handle of -1 is accepted for any editor; any other handle must equal the
            // editor's.
            if (message.ProjectHandle != editor.ProjectHandle && message.ProjectHandle != -1)
                return null;
            if (message.ObjectGuid != editor.ObjectGuid)
                return null;
            Guid categoryGuid = TypeGuidAttribute.FromObject(category).Guid;
            
            //throw away unnecessary messages
            if (categoryGuid == MessageIndicationController.GUID_COMPILEMESSAGECATEGORY
                || categoryGuid == MessageIndicationController.GUID_STATICANALYSISMESSAGECATEGORY)
            {
                precompile = false;
                // The predicate returns true for any severity other than exception, error or
                // warning, and such a message is dropped.
                if (_declineMessagePredicate(message))
                    return null;
            }
            else if (categoryGuid == MessageIndicationController.GUID_PRECOMPILEMESSAGECATEGORY)
            {
                precompile = true;
                if (_declineMessagePredicate(message))
                    return null;
            }
            else
            {
                return null;
            }

            ILadderImplementationObject logic = editor.GetImplementationObject(false);
            if (logic == null)
                return null;

            long posId;
            short offset;
            // Only the item part of the position is kept here; painting later reads the message's
            // own PositionOffset instead.
            PositionHelper.SplitPosition(message.Position, out posId, out offset);

            MessageIndication mmi = new MessageIndication();
            mmi.ItemId = posId;
            // Line breaks and tabs become spaces, then one pass turns each pair of spaces into
            // one, so a run of four spaces ends up as two.
            mmi.Text = message.Text.Replace("\r\n", " ")
										.Replace("\r", " ")
										.Replace("\n", " ")
										.Replace("\t", " ")
										.Replace("  ", " ");
			// A text of 100 characters keeps its first 80 followed by " [...]".
			if (mmi.Text.Length > 80)
				mmi.Text = mmi.Text.Substring(0, 80) + " [...]";
            
            mmi.Severity = message.Severity;
			mmi.Precompile = precompile;
            mmi.ObjectGuid = message.ObjectGuid;
            mmi.CategoryGuid = categoryGuid;
            mmi.Message = message;

            return mmi;
        }
        
        /// <summary>
        /// Gibt an, ob die Nachricht vom LD ausgefiltert werden soll
        /// </summary>
        static private bool p_declineMessagePredicate(IMessage p)
        {
            return p.Severity != Severity.Exception
                    && p.Severity != Severity.Error
                    && p.Severity != Severity.Warning
                ;
        }
        

    }
}
