/*
 * Application entry point: Main creates this ProgramBase subclass and runs it. The overrides
 * supply the title, the settings identifiers, the additional plugins section name, the picture
 * image and the main form.
 */
using _3S.Html5ControlEditor.Properties;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;
using System;
using System.Drawing;

namespace PELTELOR.Html5ControlEditor
{
   class Program : ProgramBase
   {
      public override string Caption
      {
         get { return "HTML5 Control Editor"; }
      }

      protected override string ProfileName
      {
         get { return string.Empty; }
      }

      protected override string AdditionalInfoSection
      {
         get { return "Html5ControlAdditionalPlugins"; }
      }

      protected override MainFormBase MainFormBase
      {
         // A new MainForm is created on each access.
         get { return new MainForm(); }
      }

      protected override System.Guid StateGuid
      {
         get
         {
            return new Guid("{F660B516-D0F3-4466-A71E-FA99CB3559F8}");
         }
      }

      protected override Image ImagePictureBox
      {
         get
         {
            return Resources.Html5Controls;
         }
      }


      /// <summary>
      /// Windows Forms requires a single-threaded apartment on the UI thread.
      /// </summary>
      [STAThread]
      static void Main()
      {
         Program app = new Program();
         app.RunProgram();
      }
   }
}
