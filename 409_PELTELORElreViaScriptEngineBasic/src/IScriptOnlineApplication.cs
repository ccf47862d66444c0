using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for objects which can be used to access various online functionality of an application, e.g. log in, reading variable values, ...
    /// </summary>
    [ReleasedInterface]
    public interface IScriptOnlineApplication : IDisposable
    {
        /// <summary>
        /// logs the user into the application. A user may be logged in into one online application only (=only one login at a time per online session)
        /// </summary>
        /// <param name="change_option">if it is not possible to seamlessly modify the target application (e.g. because there is no data model for it), these options may apply</param>
        /// <param name="delete_foreign_apps">allow apps not belonging to the project to be automatically deleted</param>
        void login(OnlineChangeOption change_option, bool delete_foreign_apps);
        /// <summary>
        /// logs the user out of the application
        /// </summary>
        void logout();
        /// <summary>
        /// whether the application has been logged in
        /// </summary>
        bool is_logged_in { get; }
        /// <summary>
        /// test: start the application
        /// </summary>
        void start();
        /// <summary>
        /// test: stop the application
        /// </summary>
        void stop();
        /// <summary>
        /// the current status of the application
        /// </summary>
        ApplicationState application_state { get; }
        /// <summary>
        /// more details about the status of the application
        /// </summary>
        OperatingState operation_state { get; }
        /// <summary>
        /// test: create the boot application
        /// </summary>
        void create_boot_application();
        /// <summary>
        /// test: download the source code to the application
        /// </summary>
        void source_download();
        /// <summary>
        /// test: write the "prepared" values that were previously stored using <see cref="set_prepared_value"/> to the application
        /// </summary>
        void write_prepared_values();
        /// <summary>
        /// test: force the "prepared" values that were previously stored using <see cref="set_prepared_value"/> to the application
        /// </summary>
        void force_prepared_values();
        /// <summary>
        /// unforce all previously forced variables
        /// </summary>
        void unforce_all_values();


        /// <summary>
        /// get a value that was prepared previously using <see cref="set_prepared_value"/>
        /// </summary>
        /// <param name="expression">the expression for which the value should be retrieved</param>
        /// <returns>the value as string</returns>
        string get_prepared_value(string expression);


        /// <summary>
        /// test: read a variable in the application
        /// </summary>
        /// <param name="expression">the expression to read</param>
        /// <returns>the value as string</returns>
        string read_value(string expression);
        /// <summary>
        /// test: read a set of variables in the application
        /// </summary>
        /// <param name="expressions">the expressions to read</param>
        /// <returns>the values read, in the order in which they were passed</returns>
        IList<string> read_values(IEnumerable<string> expressions);
        /// <summary>
        /// test: read a set of variables in the application
        /// </summary>
        /// <param name="expressions">the expressions to read</param>
        /// <returns>the values read, in the order in which they were passed</returns>
        IList<string> read_values(params string[] expressions);

        /// <summary>
        /// get all expressions that were previously prepared using <see cref="set_prepared_value"/> (regardless of whether any value was set)
        /// </summary>
        IList<string> get_prepared_expressions();

        /// <summary>
        /// get all expressions which are currently forced, i.e. they were forced using <see cref="force_prepared_values"/> (only if they were previously prepared using <see cref="set_prepared_value"/>), or modified using <see cref="set_unforce_value(string, bool)"/>
        /// </summary>
        IList<string> get_forced_expressions();

        /// <summary>
        /// prepared a value in the application that will be applied when calling <see cref="write_prepared_values"/> or <see cref="force_prepared_values"/>
        /// </summary>
        /// <param name="expression">the expression on which to work</param>
        /// <param name="value">the value to write at next write or force</param>
        void set_prepared_value(string expression, string value);

        /// <summary>
        /// modify the (un)force status of an expression in the application. This will not modify any register values for this expression! Use <see cref="set_prepared_value"/> to change this status together with modifying the register values
        /// </summary>
        /// <param name="expression">the expression to modify the status of</param>
        /// <param name="restore">whether the object should be unforced (<c>false</c>) or whether the forcing status should be restored to what the target's runtime system has determined it to be (<c>true</c>)</param>
        void set_unforce_value(string expression, [Optional]bool restore);

        /// <summary>
        /// timeout that will be applied on various operations
        /// </summary>
        int timeout { get; set; }

    }
}
