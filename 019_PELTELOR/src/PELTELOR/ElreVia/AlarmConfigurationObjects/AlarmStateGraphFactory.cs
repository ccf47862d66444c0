/*
 * Maps an acknowledge method to a newly created alarm state graph, with one graph class for each
 * supported method, so each call yields a separate object.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StandardAction;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{C36504B4-199A-4042-B83A-0B400253C98A}")]
    internal sealed class AlarmStateGraphFactory : IAlarmStateGraphFactory
    {
        /// <summary>
        /// Any enumeration value without a matching case falls through to default and returns null,
        /// so callers passing such a value receive no graph.
        /// </summary>
        public IAlarmStateGraph CreateInstance(AcknowledgeMethod acknowledgeMethod)
        {
            IAlarmStateGraph sg = null;

            switch (acknowledgeMethod)
            {
                case AcknowledgeMethod.ACK:
                    sg = new StateGraphAck();
                    break;
                case AcknowledgeMethod.REP:
                    sg = new StateGraphRep();
                    break;
                case AcknowledgeMethod.REP_ACK:
                    sg = new StateGraphRepAck();
                    break;
                case AcknowledgeMethod.ACK_REP:
                    sg = new StateGraphAckRep();
                    break;
                case AcknowledgeMethod.ACK_REP_ACK:
                    sg = new StateGraphAckRepAck();
                    break;
                default:
                    break;
            }
            return sg;
        }
    }
}
