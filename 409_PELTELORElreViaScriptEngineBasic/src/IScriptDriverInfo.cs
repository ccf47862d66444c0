/*
 * Reads and sets the driver options of a device: the application that handles its IO, how outputs
 * behave in stop, the variable update mode, the bus cycle task and flags for diagnosis and
 * warnings.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Gets or sets device specific properties.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDriverInfo
    {
        bool can_set_io_application { get; }

        /// <summary>
        /// io_application can be set directly by Guid, or through set_io_application with an
        /// application object.
        /// </summary>
        System.Guid io_application { get; set; }

        void set_io_application([TypeHint(typeof(IScriptApplication))]IExtendedObject<IScriptObject> application);

        bool update_ios_while_in_stop { get; set; }

        StopResetBehaviour behaviour_for_outputs_on_stop { get; set; }

        string user_program_for_stop_reset_behaviour { get; set; }

        AlwaysUpdateVariablesMode always_update_variables { get; set; }

        /// <summary>
        /// The bus cycle task can be read by name or by Guid, but it is set only through the
        /// set_bus_cycle_task overloads, which take a name, a Guid or a task object.
        /// </summary>
        string bus_cycle_task_by_name { get; }

        System.Guid bus_cycle_task_by_guid { get; }

        void set_bus_cycle_task(string name);

        void set_bus_cycle_task(System.Guid object_guid);

        void set_bus_cycle_task(IExtendedObject<IScriptObject> task);

        bool generate_force_variables { get; set; }

        bool enable_diagnosis { get; set; }

        bool show_io_warnings_as_errors { get; set; }

    }
}
