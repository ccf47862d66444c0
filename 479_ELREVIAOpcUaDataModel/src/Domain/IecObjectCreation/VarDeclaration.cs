/*
 * Represents one variable line of an IEC VAR section, with its source PLC member and UA instance
 * node. AppendTo writes each attribute on its own tab-indented line and then the declaration. For
 * example, Name "speed", Type "REAL" and Initial "0.0" give "\tspeed : REAL := 0.0;", and a null
 * Initial drops the " := " part.
 */
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using Opc.Ua;
using System.Collections.Generic;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
    class VarDeclaration
    {
        internal PlcModelTypeMemberNode SourceNode;
        internal AddressSpaceNode SourceInstanceAsn;
        internal List<string> Attributes;
        internal string Name;
        internal string Type;
        internal string Initial;

        internal void AppendTo(LStringBuilder sb)
        {
            if (Attributes != null)
                foreach (var a in Attributes)
                {
                    sb.Append("\t");
                    sb.AppendLine(a);
                }
            sb.Append("\t");
            sb.Append(Name);
            sb.Append(" : ");
            sb.Append(Type);
            if (Initial != null)
            {
                sb.Append(" := ");
                sb.Append(Initial);
            }
            sb.AppendLine(";");
        }

        /// <summary>
        /// Both type checks go through SourceNode, which must be set.
        /// </summary>
        internal bool IsStateType(InformationModel uaModel)
        {
            return uaModel.IsOfType(SourceNode, ObjectTypeIds.StateType);
        }

        internal bool IsTransitionType(InformationModel uaModel)
        {
            return uaModel.IsOfType(SourceNode, ObjectTypeIds.TransitionType);
        }
    }
}
