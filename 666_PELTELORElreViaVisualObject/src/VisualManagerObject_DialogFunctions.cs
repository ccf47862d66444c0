namespace PELTELOR.ElreVia.VisualObject
{
    using System;
    using System.Text;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration;

    /// <summary>
    /// This is a part of class <see cref="VisualManagerObject"/>: the functions that the user management
    /// input actions call to show the change password and the user configuration dialog
    /// (__VisuShowChangePasswordDialog and __VisuShowChangeConfigDialog, called with the client data,
    /// the calling element or 0, and the dialog rectangle or 0).
    /// </summary>
    public partial class VisualManagerObject
    {
        internal const string SHOW_CHANGE_PASSWORD_DIALOG_FUNCTION = "__VisuShowChangePasswordDialog";
        internal const string SHOW_CHANGE_CONFIG_DIALOG_FUNCTION = "__VisuShowChangeConfigDialog";

        private void CreateShowChangePasswordDialogFunction(LanguageModelMixture lmmixture, string stDialog, Guid guidFunction, VisualManagerViewSettings viewSettings)
        {
            // The same default dialog as the check of the needed user management dialogs.
            CreateShowDialogFunction(lmmixture, SHOW_CHANGE_PASSWORD_DIALOG_FUNCTION,
                string.IsNullOrEmpty(stDialog) ? "VisuUserManagement.VUM_ChangePassword" : stDialog, guidFunction);
        }

        private void CreateShowChangeConfigDialogFunction(LanguageModelMixture lmmixture, string stDialog, Guid guidFunction, VisualManagerViewSettings viewSettings)
        {
            CreateShowDialogFunction(lmmixture, SHOW_CHANGE_CONFIG_DIALOG_FUNCTION,
                string.IsNullOrEmpty(stDialog) ? "VisuUserManagement.VUM_UserManagementWide" : stDialog, guidFunction);
        }

        private void CreateShowDialogFunction(LanguageModelMixture lmmixture, string stFunctionName, string stDialog, Guid guidFunction)
        {
            if (guidFunction == Guid.Empty)
                return;
            WriteShowDialogFunction(lmmixture.XmlWriter, stFunctionName, stDialog, guidFunction,
                LibraryIdentifiersFactory.CreateLibraryIdentifiers(), MessageGuidPragma);
        }

        /// <summary>
        /// The language model of a function that fetches the dialog by its name from the visualization
        /// manager's dialog manager and opens it modal for the client, at the rectangle or centred (0).
        /// The calling element is taken, as the input actions hand it, but not passed on: the dialog
        /// manager's open call of this form takes none.
        /// </summary>
        internal static void WriteShowDialogFunction(System.Xml.XmlWriter writer, string stFunctionName, string stDialog, Guid guidFunction, ILibraryIdentifiers idents, string stMessageGuidPragma)
        {
            var decl = new StringBuilder();
            decl.AppendFormat("FUNCTION {0} : BOOL\r\nVAR_INPUT\r\n", stFunctionName);
            decl.AppendFormat("\tpClientData : POINTER TO {0};\r\n", idents.VisuStructClientData);
            decl.AppendFormat("\titfCallingElement : {0};\r\n", idents.Interfaces.IVisualElement);
            decl.AppendFormat("\tpRectangle : POINTER TO {0};\r\n", idents.VisuStructSimpleRectangle);
            decl.Append("END_VAR\r\nVAR\r\n");
            decl.AppendFormat("\tdialogManager : {0};\r\n", idents.Interfaces.IDialogManager);
            decl.AppendFormat("\tdialog : {0};\r\n", idents.Interfaces.IVisualizationDialog);
            decl.Append("END_VAR\r\n");

            var impl = new StringBuilder();
            impl.AppendFormat("dialogManager := {0}.GetDialogManager();\r\n", idents.VisuManagerInst);
            impl.Append("IF dialogManager <> 0 THEN\r\n");
            impl.AppendFormat("\tdialog := dialogManager.GetDialog('{0}');\r\n", stDialog);
            impl.Append("\tIF dialog <> 0 THEN\r\n");
            impl.AppendFormat("\t\tdialogManager.OpenDialog(dialog, pClientData, TRUE, pRectangle);\r\n\t\t{0} := TRUE;\r\n", stFunctionName);
            impl.Append("\tEND_IF\r\nEND_IF\r\n");

            TextualLanguageModelUtils.GeneratePouLanguagemodel(writer, stFunctionName, guidFunction, decl.ToString(), impl.ToString(), stMessageGuidPragma);
        }
    }
}
