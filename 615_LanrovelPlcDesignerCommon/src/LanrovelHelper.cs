/*
 * Static checks of process command-line options. Each check builds a new CommandLine parser and
 * reads one option or switch. Any exception during the check gives false.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Common
{
    /// <summary>
    /// Abstract with only static members, so it is never instantiated.
    /// </summary>
    public abstract class LanrovelHelper
    {
        public static bool Is_TaLanrovelOn_ArgSet()
        {
            try
            {
                var cmd = new PELTELOR.ElreVia.Utilities.CommandLine();
                var val = cmd.GetOptionValue("ta_lanrovel_edit");
                // val is null when the option is absent. ToLower makes "ON" match, while a value
                // such as "yes" does not.
                return ((val != null) && (val.ToLower() == "on"));

            }
            catch (Exception)
            {

            }
            return false;
        }
        public static bool Is_ElreviaProjectInspectionOn_ArgSet()
        {
            try
            {
                var cmd = new PELTELOR.ElreVia.Utilities.CommandLine();
                var val = cmd.GetOptionValue("elreviaProjectInspection");
                return ((val != null) && (val.ToLower() == "on"));

            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Not the inverse of the "on" check: both return false when the option is absent or has
        /// another value. Has_ElreviaProjectInspection_ArgSet tells presence apart.
        /// </summary>
        public static bool Is_ElreviaProjectInspectionOff_ArgSet()
        {
            try
            {
                var cmd = new PELTELOR.ElreVia.Utilities.CommandLine();
                var val = cmd.GetOptionValue("elreviaProjectInspection");
                return ((val != null) && (val.ToLower() == "off"));

            }
            catch (Exception)
            {

            }
            return false;
        }

        public static bool Has_ElreviaProjectInspection_ArgSet()
        {
            try
            {
                var cmd = new PELTELOR.ElreVia.Utilities.CommandLine();
                var val = cmd.GetOptionValue("elreviaProjectInspection");
                // The option only has to be present; its value is ignored.
                return (val != null);

            }
            catch (Exception)
            {

            }
            return false;
        }

        public static bool Is_DisablePrjInspector()
        {
            try
            {
                var cmd = new PELTELOR.ElreVia.Utilities.CommandLine();
                var val = cmd.GetOptionValue("disable_PrjInspector");
                return ((val != null) && (val.ToLower() == "on"));

            }
            catch (Exception)
            {

            }
            return false;

        }
        

        public static bool Is_noUI_Passed()
        {
            try
            {
                var cmd = new PELTELOR.ElreVia.Utilities.CommandLine();
                var val = cmd.GetOptionValue("noUI");
                // noUI counts when present, whatever its value.
                return (val != null);
            }
            catch (Exception)
            {
               
            }
            return false;
            
        }

        public static bool Is_DisplayBorders_On()
        {
            try
            {
                var cmd = new PELTELOR.ElreVia.Utilities.CommandLine();
                // Reads the switch list rather than an option value and matches "displayborders"
                // in any letter case.
                return cmd.Switches.FirstOrDefault(val => val.ToLower() == "displayborders") != null;
            }
            catch (Exception)
            {

            }
            return false;
        }
    }
}
