/*
 * Defines an error entry in the PACKML form. Init reads one parenthesised "key := value"
 * declaration line into the fields, and GetImplementation writes the fields back in a layout Init
 * can read again. GetValue and SetValue exchange the same fields with the tree-table editor by
 * column index. The seven column constants match the order in which ErrorListModel adds the PACK
 * columns: ID, value, message, category, reaction, priority and ack-needed.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
namespace AlleTro.Errortext_Handling
{
    [TypeGuid("{60D56D77-9FA7-46FA-8271-4EBF5969C8B8}")]
    [StorageVersion("2.3.0.1")]
    public class ErrorEntry_PACKML : AbstractErrorEntry
    {
        const Int32 _nColumnId = 0;
        const Int32 _nColumnValue = 1;
        const Int32 _nColumnMessage = 2;
        const Int32 _nColumnCategory = 3;
        const Int32 _nColumnReaction = 4;
        const Int32 _nColumnPriority = 5;
        const Int32 _nColumnAckNeed = 6;

        [DefaultSerialization("Reaction_PACKML")]
        [StorageVersion("2.3.0.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private Reaction_PACKML _reaction;

        /// <summary>
        /// Parses stLine at once, so an invalid line throws from the constructor.
        /// </summary>
        public ErrorEntry_PACKML(string stLine)
        {
            Init(stLine);
        }

        public ErrorEntry_PACKML()
        {
        }

        /// <summary>
        /// Splits on "(", then ",", then ":=" and matches each trimmed key. Unknown keys are
        /// ignored, and a number that fails to parse leaves its field unchanged. The message is
        /// taken out of the line first, so "(", "," or ":=" inside it do not cut it apart.
        /// </summary>
        public override void Init(string stLine)
        {
            // A line without the ID key is rejected before any field changes.
            if (!stLine.Contains(RefactoringConstants.ALARM_ID))
                throw new InvalidOperationException("No error line.");

            string stMessage = CutMessage(ref stLine, RefactoringConstants.ALARM_MESSAGE, RefactoringConstants.ALARM_CATEGORY);
            // Example with placeholder keys: "(A := 5, B := 2)" splits on "(" into "" and "A := 5,
            // B := 2)". Those pieces split on "," into "A := 5" and " B := 2)", and then on ":="
            // into key and value. The ")" stays on the last value.
            var cols = stLine.Split(new string[] { "(" }, StringSplitOptions.None);
            foreach (var col in cols)
            {
                var colItems = col.Split(new string[] { "," }, StringSplitOptions.None);
                for (var i = 0; i < colItems.Length; i++)
                {
                    var points = colItems[i].Split(new string[] { ":=" }, StringSplitOptions.None);
                    // Pieces without exactly one ":=" are skipped, such as the empty text before
                    // the first "(".
                    if (points.Length == 2)
                    {
                        if (points[0].Trim().Equals(RefactoringConstants.ALARM_ID))
                        {
                            uint id;
                            // uint.TryParse accepts surrounding spaces such as " 5", but not a
                            // trailing ")". Only category and ack-needed strip that bracket.
                            if (uint.TryParse(points[1], out id))
                                Id = id;
                        }
                        else if (points[0].Trim().Equals(RefactoringConstants.ALARM_VALUE))
                        {
                            uint val;
                            if (uint.TryParse(points[1], out val))
                                Value = val;
                        }
                        else if (points[0].Trim().Equals(RefactoringConstants.ALARM_MESSAGE))
                        {
                            var msg = points[1] as string;
                            // Only used when the message could not be cut out above; its quotes are dropped.
                            msg = msg.Replace("'", "").Trim();
                            Message = msg;
                        }
                        else if (points[0].Trim().Equals(RefactoringConstants.ALARM_CATEGORY))
                        {
                            uint categ;
                            if (uint.TryParse(points[1].Replace(")", string.Empty), out categ))
                                Category = categ;
                        }
                        else if (points[0].Trim().Equals(RefactoringConstants.ALARM_REACTION))
                        {
                            // "L_EATP.L_EATP_AlarmReactionType.Stop" gives three parts and takes
                            // "Stop"; "Type.Stop" gives two and also takes "Stop". Any other count
                            // uses the whole first part.
                            var reactionItems = points[1].Split(new char[] { '.' });
                            string reactionType;

                            if (reactionItems.Length == 2)
                                reactionType = reactionItems[1];
                            else if (reactionItems.Length == 3)
                                reactionType = reactionItems[2];
                            else reactionType = reactionItems[0];

                            // Unlike the numeric keys, an unknown reaction name throws here. Init
                            // then stops with the fields read so far already changed.
                            Reaction = (Reaction_PACKML)Enum.Parse(typeof(Reaction_PACKML), reactionType);
                        }
                        else if (points[0].Trim().Equals(RefactoringConstants.ALARM_PRIORITY))
                        {
                            uint priority;
                            if (uint.TryParse(points[1], out priority))
                                Priority = priority;
                        }
                        else if (points[0].Trim().Equals(RefactoringConstants.ALARM_ACKNEEDED))
                        {
                            bool ackNeeded;
                            // Boolean.TryParse ignores case and surrounding spaces, so " TRUE)"
                            // becomes " TRUE" and then true.
                            if (Boolean.TryParse(points[1].Replace(")", string.Empty), out ackNeeded))
                                AckNeeded = ackNeeded;
                        }
                    }
                }
            }
            // Applied last so the cut-out message wins over anything the loop set. A null result
            // keeps the loop's value.
            if (stMessage != null)
                Message = stMessage;
        }
            internal Reaction_PACKML Reaction
        {
            get
            {
                return _reaction;
            }
            set
            {
                _reaction = value;
            }
        }

        /// <summary>
        /// Writes the same layout Init reads: a tab, the parenthesised list, the message in single
        /// quotes through EscapeMessage, and AckNeeded as "True" or "False", which Boolean.TryParse
        /// reads back.
        /// </summary>
        public override void GetImplementation(StringBuilder sb, Boolean bLastLine)
        {
            if (sb == null)
                throw new ArgumentNullException("sb == null");
            // The reaction gets a two-dot prefix, so Init's three-part case recovers the bare enum
            // name.
            String stLine = "\t(" + RefactoringConstants.ALARM_ID + " := " + Id.ToString()
                + "," + RefactoringConstants.ALARM_VALUE + " := " + Value.ToString() + ", " + RefactoringConstants.ALARM_MESSAGE + " := '" + EscapeMessage(Message) + "', "
                + RefactoringConstants.ALARM_CATEGORY + " := " + Category.ToString() + ", "
                + RefactoringConstants.ALARM_REACTION + " := " + "L_EATP.L_EATP_AlarmReactionType." + Reaction.ToString() + ", "
                + RefactoringConstants.ALARM_PRIORITY + " := " + Priority.ToString() + ", " + RefactoringConstants.ALARM_ACKNEEDED
                + " := " + AckNeeded.ToString() + ")";
            // Every line except the last ends with a comma, so consecutive calls build a
            // comma-separated list.
            if (!bLastLine) stLine += ",";

            sb.AppendLine(stLine);
        }


        /// <summary>
        /// The ID column returns icon cell data for the icon renderer. The reaction column returns
        /// all Reaction_PACKML names as choices with IsDefaultValue false, so it is always drawn
        /// bold. Unknown indices give null.
        /// </summary>
        public override object GetValue(Int32 nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case _nColumnId:
                    return new IconLabelTreeTableViewCellData(Properties.Resources.Error.ToBitmap(), Id);
                case _nColumnReaction:
                    return new EditableComboBoxValue(new List<string>(GetEnumNames()), Reaction.ToString(), false);
                case _nColumnPriority:
                    return Priority;
                case _nColumnAckNeed:
                    return AckNeeded;
                case _nColumnMessage:
                    return Message;
                case _nColumnValue:
                    return Value;
                case _nColumnCategory:
                    return Category;
                default:
                    return null;
            }
        }

        /// <summary>
        /// value must have the type the matching editor produces: icon cell data with a uint Label
        /// for ID, a member name string for reaction, uint, bool or string for the others. A
        /// mismatched type throws. Unknown indices are ignored.
        /// </summary>
        public override void SetValue(Int32 nColumnIndex, Object value)
        {
            switch (nColumnIndex)
            {
                case _nColumnId:
                    {
                        IconLabelTreeTableViewCellData data = value as IconLabelTreeTableViewCellData;
                        Id = (uint)data.Label;
                        break;
                    }
                case _nColumnReaction:
                    {
                        string stReaction = value as String;
                        Reaction = (Reaction_PACKML)Enum.Parse(typeof(Reaction_PACKML), stReaction);
                        break;
                    }
                case _nColumnPriority:
                    {
                        Priority = (uint)value;
                        break;
                    }
                case _nColumnAckNeed:
                    {
                        AckNeeded = (bool)value;
                        break;
                    }
                case _nColumnMessage:
                    {
                        Message = (string)value;
                        break;
                    }
                case _nColumnValue:
                    {
                        Value = (uint)value;
                        break;
                    }
                case _nColumnCategory:
                    {
                        Category = (uint)value;
                        
                        break;
                    }
                default:
                    break;
            }
        }

        public override object GetReactionEnum()
        {

            return _reaction;
        }

        public override void SetReactionEnum(string stReaction)
        {
            _reaction = (Reaction_PACKML)Enum.Parse(typeof(Reaction_PACKML), stReaction);
        }
        /// <summary>
        /// Supplies the item list that GetValue puts into the reaction combo box.
        /// </summary>
        internal override string[] GetEnumNames()
        {
            return Enum.GetNames(typeof(Reaction_PACKML));
        }
    }
}
