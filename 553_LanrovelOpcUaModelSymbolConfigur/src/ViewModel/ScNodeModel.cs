/*
 * A node in the symbol tree: it holds its attributes, its child nodes and a link back to its
 * parent, plus the IEC variable kind, access and inheritance data that the parser fills in.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel
{
    public class ScNodeModel : ScItemModel
    {
        public ScNodeModel()
        {
            this.ChildNodes = new ObservableCollection<ScNodeModel>();
        }

        public ObservableCollection<ScNodeModel> ChildNodes { get;  }

        public string Name { get; set; }

        /// <summary>
        /// Dotted path of the ancestors; empty for top-level nodes.
        /// </summary>
        public string NamePath { get; set; } = string.Empty;

        /// <summary>
        /// E.g. NamePath "Main.Fb." and Name "x" give "Main.Fb.x"; a null part counts as empty.
        /// </summary>
        public string SymbolPath => (this.NamePath ?? string.Empty) + (this.Name ?? string.Empty);

        /// <summary>
        /// Value of the first attribute named "Type", or null when no type was resolved.
        /// </summary>
        public string Type => this.Attributes.Where(q => q.Name == "Type").Select(q => q.Value).FirstOrDefault();

        public IecDeclVarType VarType { get; set; }

        public enum IecDeclVarType
        {
            None,
            VarInput,
            VarOutput,
            Var,
            Other
        }

        /// <summary>
        /// Stays None unless the source access text was recognized.
        /// </summary>
        public VarAccess Access { get; set; }

        public enum VarAccess
        {
            None,
            ReadWrite,
            Read,
            Write
        }

        public string InheritedFrom { get; set; }

        public string BaseType { get; set; }

        public ScNodeModel ParentNode { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(this.Name) ? "???" : $"{this.Name}";
        }
    }
}
