/*
 * Builds the localized labels that name ladder elements and networks. ElementDescription first
 * looks up the object's exact runtime type in a table of per-type formatters. If that fails, it
 * tests for blocks, structured-text blocks, networks and operands, and it ends with an
 * unknown-position label. Most labels join a resource string with the element's expression, jump
 * target or pin name in single quotes.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ELREVIA.LadderObject;

namespace _3S.ELREVIA.LadderObjectAP.Util
{
    /// <summary>
    ///     Provides utility methods to get element description strings.
    /// </summary>
    public static class DescriptionUtil
    {
        #region Fields

        /// <summary>
        /// Keyed by exact type, because the lookup uses obj.GetType(). A subclass of one of these
        /// types is therefore not found here and falls through to the type tests in
        /// ElementDescription.
        /// </summary>
        private static readonly Dictionary<Type, Func<object, String>> _descriptions =
            new Dictionary<Type, Func<object, String>>
            {
                {typeof(Contact), ContactDescription},
                {typeof(Coil), CoilDescription},
                {typeof(InVariable), InVariableDescription},
                {typeof(OutVariable), OutVariableDescription},
                {typeof(Jump), JumpDescription},
                {typeof(Return), ReturnDescription},
                {typeof(Sequence), SequenceDescription},
                {typeof(ParallelClosed), ParallelClosedDescription},
                {typeof(ParallelOpen), ParallelOpenDescription},
                {typeof(Input), InputDescription},
                {typeof(Output), OutputDescription}
            };

        #endregion

        #region Methods

        public static string NetworkDescription(int index)
        {
            // The index is zero-based but shown one-based: index 0 gives the network label
            // followed by 1.
            return $"{Properties.Resources.EL_Network} {index + 1}";
        }

        /// <summary>
        /// parentObj matters only for operands and locus only for blocks; without a locus, a block
        /// gets the generic block label.
        /// </summary>
        internal static String ElementDescription(object obj, object parentObj, Locus locus = null)
        {
            Func<object, string> func;
            if (_descriptions.TryGetValue(obj.GetType(), out func))
            {
                return func(obj);
            }

            if (obj is Block block)
            {
                var result = Properties.Resources.EL_Block + " '" + block.BlockType + "'";
                if (locus == null)
                {
                    return result;
                }

                // The block's call kind is resolved in the context of the locus and picks the
                // label. A function block shows its instance and type as "Instance: Type", while
                // the other kinds quote the block type.
                switch (LadderServicesAP.SymbolInformation.GetBlockCallType(block.BlockType, locus))
                {
                    case Operator.FunctionBlock:
                        result = Properties.Resources.EL_FunctionBlock + " " + block.Instance + ": " + block.BlockType;
                        break;

                    case Operator.Function:
                        result = Properties.Resources.EL_Function + " '" + block.BlockType + "'";
                        break;

                    case Operator.Method:
                        result = Properties.Resources.EL_Method + " '" + block.BlockType + "'";
                        break;

                    case Operator.Action:
                        result = Properties.Resources.EL_Action + " '" + block.BlockType + "'";
                        break;

                    case Operator.Program:
                        result = Properties.Resources.EL_Program + " '" + block.BlockType + "'";
                        break;

                    // Any call kind not listed above is labelled as an operator.
                    default:
                        result = Properties.Resources.EL_Operator + " '" + block.BlockType + "'";
                        break;
                }

                return result;
            }

            if (obj is StructuredTextBlock)
            {
                return Properties.Resources.EL_STBlock;
            }

            if (obj is Network)
            {
                return Properties.Resources.EL_Description;
            }

            // An operand is named after its parent. A block parent gives a call label, and coil,
            // contact and variable parents reuse their element labels; any other parent keeps the
            // generic operand label.
            if (obj is Operand operand)
            {
                var result = Properties.Resources.EL_Operand + " '" + operand.Expression + "'";
                if (parentObj is Block)
                {
                    result = Properties.Resources.EL_Call + " '" + operand.Expression + "'";
                }
                else if (parentObj is Coil)
                {
                    result = Properties.Resources.EL_Coil + " '" + operand.Expression + "'";
                }
                else if (parentObj is Contact)
                {
                    result = Properties.Resources.EL_Contact + " '" + operand.Expression + "'";
                }
                else if (parentObj is InVariable)
                {
                    result = Properties.Resources.EL_InVariable + " '" + operand.Expression + "'";
                }
                else if (parentObj is OutVariable)
                {
                    result = Properties.Resources.EL_OutVariable + " '" + operand.Expression + "'";
                }
                
                return result;
            }
            // Reached for any object that matches none of the types above.
            return Properties.Resources.EL_UnknownPosition;
        }

        private static String ContactDescription(object o)
        {
            // The cast matches whenever this is reached through the table, since the table maps
            // this formatter only to Contact.
            return Properties.Resources.EL_Contact + " '" + (o as Contact).Operand.Expression + "'";
        }

        private static String CoilDescription(object o)
        {
            return Properties.Resources.EL_Coil + " '" + (o as Coil).Operand.Expression + "'";
        }

        private static String InVariableDescription(object o)
        {
            return Properties.Resources.EL_InVariable + " '" + (o as InVariable).Operand.Expression + "'";
        }

        private static String OutVariableDescription(object o)
        {
            return Properties.Resources.EL_OutVariable + " '" + (o as OutVariable).Operand.Expression + "'";
        }

        private static String JumpDescription(object o)
        {
            return Properties.Resources.EL_Jump + " '" + (o as Jump).Target + "'";
        }

        private static String ReturnDescription(object o)
        {
            // Elements without an operand return only their label, with an empty string in place
            // of a missing resource.
            return Properties.Resources.EL_Return ?? "";
        }

        private static String SequenceDescription(object o)
        {
            return Properties.Resources.EL_Sequence ?? "";
        }

        private static String ParallelOpenDescription(object o)
        {
            return Properties.Resources.EL_ParallelOpen ?? "";
        }

        private static String ParallelClosedDescription(object o)
        {
            return Properties.Resources.EL_ParallelClosed ?? "";
        }

        private static String InputDescription(object o)
        {
            // Pins are quoted by their name, not by an expression.
            return Properties.Resources.EL_Input + " '" + (o as Input).Pin.Name + "'";
        }

        private static String OutputDescription(object o)
        {
            return Properties.Resources.EL_Output + " '" + (o as Output).Pin.Name + "'";
        }

        #endregion
    }
}
