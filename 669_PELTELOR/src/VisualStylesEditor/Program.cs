using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.VisualStylesEditor.Properties;

namespace PELTELOR.VisualStylesEditor
{
    /// <summary>
    /// The start of the visual styles editor (in no part): the editor start-up of ProgramBase with the main form
    /// of this editor; a style file given on the command line is opened by the form.
    /// </summary>
    class Program : ProgramBase
    {
        public override string Caption
        {
            get { return MainForm.AppNameStatic; }
        }

        protected override string ProfileName
        {
            get { return string.Empty; }
        }

        protected override string AdditionalInfoSection
        {
            get { return "VisualStylesEditorAdditionalPlugins"; }
        }

        protected override MainFormBase MainFormBase
        {
            get { return new MainForm(); }
        }

        protected override Guid StateGuid
        {
            get { return new Guid("{3C1B4F5E-8A0D-4B6E-9F27-6D5E2A7C9B41}"); }
        }

        protected override Image ImagePictureBox
        {
            get { return Resources.VisualizationStyles; }
        }

        [STAThread]
        static void Main()
        {
            new Program().RunProgram();
        }
    }
}
