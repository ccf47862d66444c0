using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

using _3S.ElreVia.BuildCommands;

namespace PELTELOR.ElreVia.BuildCommands
{
    /// <summary>
    /// Command that writes a disassembly of the active application to a file named like the primary
    /// project, with the extension "asm" (for example "C:\Work\Plant.project" becomes
    /// "C:\Work\Plant.asm").
    /// </summary>
    [TypeGuid("{B27F0B92-83EC-43A4-B7EA-AD705BA57C21}")]
    public class GenerateDisassemblyForActiveApplicationCommand : IStandardCommand
    {
        #region IStandardCommand and ICommandextensions
        ///<summary>Called when command has been added to UI.</summary>
        public void AddedToUI()
        {
        }

        ///<summary>Called when command has been removed from UI.</summary>
        public void RemovedFromUI()
        {
        }

        ///<summary>Creates a command line batch mode argument that corresponds to this command.</summary>
        public string[] CreateBatchArguments()
        {
            // The command takes no batch arguments, so an empty array is returned.
            return new string[] {};
        }
        #endregion //IStandardCommand and ICommandextensions

        #region IStandardCommand

        ///<summary>Returns the tool tip text shown for the command in the toolbar..</summary>
        public string ToolTipText
        {
            get { return Name; }

        }

        ///<summary>Returns the large (32x32 pixel) icon for the command.</summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        ///<summary>Returns a description of the command.</summary>
        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateDisassemblyForActiveApplication_Description"); }
        }

        ///<summary>Return true, if command is visible in UI.</summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Shown in menus and toolbars only, never in a context menu.
            return !bContextMenu;
        }
        ///<summary>Returns the name of the command.</summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateDisassemblyForActiveApplication_Name"); }
        }

        ///<summary>Return true, if command is enabled.</summary>
        public bool Enabled
        {
            get
            {
                // Without an active application there is no context to disassemble.
                if (BuildCommandHelper.ActiveApplicationGuid == Guid.Empty)
                {
                    return false;
                }

                // Only the reference context is tested here, while ExecuteBatch falls back to the
                // compile context. So the command can be disabled even when a compile context
                // exists.
                ICompileContext12 context = BuildCommandHelper.GetReferenceContext(BuildCommandHelper.ActiveApplicationGuid) as ICompileContext12;
                // The code generator must also act as an IDisassembler, or no disassembly can be
                // produced.
                if (context == null || context.Codegenerator == null || (context.Codegenerator as IDisassembler) == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Executes the command in batch mode based on the provided arguments.
        /// </summary>
        /// <param name="arguments">Command parameters. These are the arguments after the first argument that was returned by BatchCommand and were specified with the /command option.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // Any argument at all is rejected, because the command expects exactly zero.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

            Debug.Assert(BuildCommandHelper.ApplicationName != BuildCommandHelper.NoActiveApplication);

            // The reference context is tried first. The compile context is used only when the
            // reference context is missing or is not an ICompileContext13.
            ICompileContext13 context = BuildCommandHelper.GetReferenceContext(BuildCommandHelper.ActiveApplicationGuid) as ICompileContext13;
            if (context == null)
            {
                context = BuildCommandHelper.GetCompileContext(BuildCommandHelper.ActiveApplicationGuid) as ICompileContext13;
            }

            // When neither context is available, nothing is written and no message is added.
            if (context != null)
            {
                // The extension of the primary project path is replaced, so the file sits next to
                // the project and overwrites any earlier disassembly of the same name.
                string stFileName = Path.ChangeExtension(APEnvironment.Engine.Projects.PrimaryProject.Path, "asm");
                if (BuildCommandHelper.GenerateDisassemblyFile(stFileName, context))
                {
                    string stMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DisassemblyFileGenerated"), stFileName);
                    // The success message takes the file name as its format argument.
                    BuildCommandHelper.AddMessage(BuildCommandHelper.GUID_BUILDMESSAGECATEGORY, new BuildMessage(stMessage, Severity.Log));
                }
                else
                {
                    string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DisassemblyFileNotGenerated");
                    // Failure is reported as an error in the same build category as success.
                    BuildCommandHelper.AddMessage(BuildCommandHelper.GUID_BUILDMESSAGECATEGORY, new BuildMessage(stMessage, Severity.Error));
                }
            }
        }

        ///<summary>Returns the small (16x16 pixel) icon for the command.</summary>
        public Icon SmallIcon
        {
            // There is no icon, so LargeIcon is null as well.
            get { return null; }
        }

        /// <summary>Category of the command. Identical to the message category it writes to.</summary>
        public Guid Category
        {
            get { return BuildCommandCategory.Guid; }
        }

        ///<summary>Returns the command in batch mode, such as "Project"</summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        private static readonly string[] BATCH_COMMAND = new string[] { "project", "generatedisassemblyactiveapp" };

        #endregion //IStandardCommand
    }
}
