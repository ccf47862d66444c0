/*
 * Describes the legal documents the tool offers. Each one is an entry that pairs an En resource
 * and a De resource with a type that says whether both are files or links. LegalNotes builds a
 * fresh entry through CreateResource on each property read. File entries hold paths relative to a
 * Legal notes folder, and link entries hold web addresses.
 */
using System.Xml.Linq;
using Lanrovel.Engineering.Customization.Contracts.Model;

using static Lanrovel.Engineering.Customization.Contracts.Model.EntryType;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    internal class LegalNoteEntry : ILegalNoteEntry
    {
        /// <summary>
        /// Stores the arguments as given, with no checks, so a null resource passes straight
        /// through.
        /// </summary>
        public LegalNoteEntry(EntryType type, string enResource, string deResource) 
        {
            this.Type = type;
            this.EnResource = enResource;
            this.DeResource = deResource;
        }

        protected XElement ProgramElement { get; }

        public EntryType Type { get; }

        public string EnResource { get; }

        public string DeResource { get; }
    }

    internal class LegalNotes: ILegalNotes
    {
        /// <summary>
        /// The backslash paths are relative, so they resolve against whatever base folder the
        /// caller uses.
        /// </summary>
        public ILegalNoteEntry ContractTerms => 
            CreateResource(File,
            "Legal notes\\GCTC-SCTC-Software.pdf",
            "Legal notes\\AVB-BVB-Software.pdf");

        public ILegalNoteEntry PrivacyPolicy =>  
            CreateResource(File, 
            "Legal notes\\Privacy-Policy-Engineering-Tools.pdf", 
            "Legal notes\\Datenschutzerklaerung-Engineering-Tools.pdf");

        public ILegalNoteEntry Imprint => 
            CreateResource(File, 
            "Legal notes\\Lanrovel+Imprint.pdf", 
            "Legal notes\\Lanrovel+Impressum.pdf");

        public ILegalNoteEntry CyberSecurityInformation => 
            CreateResource(Link, 
            "https://docs.example/goto1002", 
            "https://docs.example/goto1001");
        /// <summary>
        /// Both languages share one address, so the language chosen does not change the result.
        /// </summary>
        public ILegalNoteEntry SecurityText => 
            CreateResource(Link, 
            "https://docs.example/goto1000", 
            "https://docs.example/goto1000"); 

        public ILegalNoteEntry CertAdvisories => 
            CreateResource(Link, 
            "https://docs.example/goto1004", 
            "https://docs.example/goto1003");

        private LegalNoteEntry CreateResource(EntryType type, string enResource, string deResource)
        {
            return new LegalNoteEntry(type, enResource, deResource);
        }
    }


}
