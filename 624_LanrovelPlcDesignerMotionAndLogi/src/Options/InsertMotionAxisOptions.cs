/*
 * Stores three project-level preferences for inserting motion axes: the insert option, whether to
 * show the dialog, and whether to use HAL. Each is kept as text under one option subkey of the
 * project option root. The public static wrappers forward to private getters and setters. Getters
 * open the subkey and parse the stored text, falling back to a default when the key, the value or
 * the parse is missing. Setters write the text through CreateSubKey, and Save then serialises the
 * whole project option root into the workspace object's OptionData, so callers set values first
 * and call Save last.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode;

using System;


namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Options
{
    internal class InsertMotionAxisOptions
    {

        /// <summary>
        /// Name of the subkey that holds all three values; readers and writers must use the same
        /// name.
        /// </summary>
        private static readonly string SUB_KEY = "{3B22D139-4A84-4839-A99C-17A3129DADEA}";
        private static readonly string SHOWDIALOG_KEY = "ShowDialog";
        private static readonly string USEHAL_KEY = "UseHal";
        private static readonly string INSERTOPTION_KEY = "InsertOption";
        /// <summary>
        /// Guid of the workspace object into which SaveProjectOptions writes the serialised project
        /// options.
        /// </summary>
        private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");


        private const InsertAxisOption DefaultOptionForInsertinAxis = InsertAxisOption.AxisUnderFunction;
        private const bool DefaultOptionForShowDialog = true;
        private const bool DefaultOptionForUseHal = true;

        
        /// <summary>
        /// Values are stored by member name through ToString and read back with Enum.TryParse, so
        /// renaming a member makes previously stored text fail to parse and fall back to
        /// AxisUnderFunction.
        /// </summary>
        public enum InsertAxisOption
        {
            reserved,
            AxisUnderFunction,
            EmptyConnection,
                
        }
            

        public static InsertAxisOption GetDefaultInsertOption()
        {
            return GetInsertOption();
        }
        
        public static bool GetOptionShowDialog()
        {
            return GetShowDialog();
        }

        public static void SetOptionShowDialog(bool ShowDialog)
        {
            SetShowDialog(ShowDialog);
        }

        public static bool GetOptionUseHal()
        {
            return GetUseHal();
        }

        public static void SetOptionUseHal(bool UseHal)
        {
            SetUseHal(UseHal);
        }

        public static void SetDefaultInsertOption(InsertAxisOption option)
        {
            SetInsertOption(option);
        }

        public static void Save()
        {
            SaveProjectOptions();
        }

        /// <summary>
        /// A missing subkey, a missing value or text that doesn't parse all give AxisUnderFunction;
        /// for example, a stored "EmptyConnection" returns EmptyConnection.
        /// </summary>
        private static InsertAxisOption GetInsertOption()
        {
            IOptionKey optionKey = GetProjectOptionKey();

            if (optionKey != null && optionKey.HasValue(INSERTOPTION_KEY, typeof(string)))
            {
                string optionString = (string)optionKey[INSERTOPTION_KEY];
                InsertAxisOption option = InsertAxisOption.reserved;
                if (Enum.TryParse(optionString, out option))
                    return option;
                else
                    return InsertAxisOption.AxisUnderFunction;
            }
            else
                return InsertAxisOption.AxisUnderFunction;
        }


        /// <summary>
        /// Missing or unparsable text gives DefaultOptionForShowDialog (true), while a stored
        /// "False" written by SetShowDialog parses back to false.
        /// </summary>
        private static bool GetShowDialog()
        {
            IOptionKey key = GetProjectOptionKey();
            if (key != null && key.HasValue(SHOWDIALOG_KEY, typeof(string)))
            {
                string smb = (string)key[SHOWDIALOG_KEY];
                bool result = false;
                if (bool.TryParse(smb, out result))
                    return result;

                else
                    return DefaultOptionForShowDialog;
            }
            return DefaultOptionForShowDialog;
        }

        private static bool GetUseHal()
        {
            IOptionKey key = GetProjectOptionKey();
            if (key != null && key.HasValue(USEHAL_KEY, typeof(string)))
            {
                string smb = (string)key[USEHAL_KEY];
                bool result = false;
                if (bool.TryParse(smb, out result))
                    return result;             
            }

            // This branch is reached only when no parsable stored value exists, so a stored value
            // always wins over the project scan. A scan result of 0 gives false, 1 gives true, and
            // any other result gives DefaultOptionForUseHal (true).
            switch (MotionNodeUtilities.CheckForUsedHALComponents())
            {
                case 0:
                    return false;

                case 1:
                    return true;

                default:
                    return DefaultOptionForUseHal;
            }
        }

        /// <summary>
        /// A null argument deletes the stored value so the next read falls back to its default. A
        /// value is written as its name, for example "AxisUnderFunction", and the subkey is created
        /// if needed.
        /// </summary>
        private static void SetInsertOption(InsertAxisOption? v)
        {
            if (!v.HasValue)
            {
                IOptionKey key = GetProjectOptionKey();
                if (key != null && key.HasValue(INSERTOPTION_KEY, typeof(string)))
                    key.DeleteValue(INSERTOPTION_KEY);
            }
            else
                CreateProjectOptionKey()[INSERTOPTION_KEY] = v.ToString();
        }

        /// <summary>
        /// Same pattern for ShowDialog: null removes the value, otherwise bool.ToString writes
        /// "True" or "False", which GetShowDialog parses back.
        /// </summary>
        private static void SetShowDialog(bool? b)
        {
            if (!b.HasValue)
            {
                IOptionKey key = GetProjectOptionKey();
                if (key != null && key.HasValue(SHOWDIALOG_KEY, typeof(string)))
                    key.DeleteValue(SHOWDIALOG_KEY);
            }
            else
                CreateProjectOptionKey()[SHOWDIALOG_KEY] = b.ToString();
        }

        private static void SetUseHal(bool? b)
        {
            if (!b.HasValue)
            {
                IOptionKey key = GetProjectOptionKey();
                if (key != null && key.HasValue(USEHAL_KEY, typeof(string)))
                    key.DeleteValue(USEHAL_KEY);
            }
            else
                CreateProjectOptionKey()[USEHAL_KEY] = b.ToString();
        }

        /// <summary>
        /// Reading uses OpenSubKey so the getters, which test for null, treat a missing subkey as
        /// "use the default" without creating it.
        /// </summary>
        private static IOptionKey GetProjectOptionKey()
        {
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).OpenSubKey(SUB_KEY);
        }

        private static IOptionKey CreateProjectOptionKey()
        {
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
        }

        private static void SaveProjectOptions()
        {
            IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
            if (primary != null)
            {
                var projectHandle = primary.Handle;
                var om = APEnvironment.ObjectMgr;
                // The workspace object is taken for modification and handed back in the finally
                // block through SetObject, so it is returned even if serialising the options
                // throws.
                IMetaObject metaObject = om.GetObjectToModify(projectHandle, GUID_WORKSPACEOBJECT);
                try
                {
                    var workspace = metaObject.Object as PELTELOR.ElreVia.WorkspaceObject.IWorkspaceObject;
                    using (var stream = new System.IO.MemoryStream())
                    {
                        APEnvironment.OptionStorage.Save(OptionRoot.Project, stream);
                        // MemoryStream.ToArray still returns the written bytes after Close, so the
                        // array can be read once the stream is closed.
                        stream.Close();
                        workspace.OptionData = stream.ToArray();
                    }
                }
                finally
                {
                    om.SetObject(metaObject, true, null);
                }
            }
        }

    }


}
