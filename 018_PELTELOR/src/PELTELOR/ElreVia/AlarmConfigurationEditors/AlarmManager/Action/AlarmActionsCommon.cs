using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Action
{
    /// <summary>
    ///     Alarm manager action commons, common methods, common calculations, common strings and major constants.
    /// </summary>
    internal abstract class AlarmActionsCommon
    {
        /// <summary>
        ///     Create tree table model event args using the given model and node.
        /// </summary>
        /// <param name="model">The Model.</param>
        /// <param name="node">The set node.</param>
        /// <returns>The new TreeTableModelEventArgs.</returns>
        public TreeTableModelEventArgs CreateEventArgs(InstanceAlarmModel model, InstanceAlarmNodeBase node)
        {
            // Checked explicitly because the node's index in the sentinel is looked up next.
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            // Event args point at the node's position under the model's sentinel so the table
            // refreshes only that row.
            return new TreeTableModelEventArgs(
                        model.Sentinel,
                        model.Sentinel.GetIndex(node),
                        node
                        );
        }
    }
}
