/*
 * Holds one variable's name, type text, declaration kind flag, comment and initial value as an
 * IDocumentationItem. All five values are set only by the internal constructor and have private
 * setters, so an instance never changes after it is created. Null arguments are stored as given.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    internal sealed class DocumentationItem : IDocumentationItem
    {
        #region Properties

        public string Name
        {
            get;
            private set;
        }

        public string Type
        {
            get;
            private set;
        }

        public VarFlag KindOf
        {
            get;
            private set;
        }

        public string Comment
        {
            get;
            private set;
        }

        public string Initial
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        internal DocumentationItem(string stName, string stType, VarFlag eKindOf, string stComment, string stInitial)
        {
            Name = stName;
            Type = stType;
            KindOf = eKindOf;
            Comment = stComment;
            Initial = stInitial;
        }

        #endregion
    }
}
