namespace PELTELOR.ElreVia.TextList.SyncDownload
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.LanguageModelUtilities;

    /// <summary>
    /// Names the download file of a text list and prepares the text lists of a text-list container
    /// for the download.
    /// </summary>
    internal static class TextListDownloadUtilities
    {
        /// <summary>
        /// The file name of a text list on the device: the namespace of its library (if any), its
        /// name and ".txt", in lower case; for example namespace "Lib" and list "Errors" give
        /// "lib.errors.txt". A text list of a container is named by the container (stTextListName),
        /// a plain one by its object.
        /// </summary>
        internal static string GetTextListPath(ITextListObject textList, string stTextListName, string stNameSpace)
        {
            string stName = stTextListName ?? textList.MetaObject.Name;
            if (!string.IsNullOrEmpty(stNameSpace))
            {
                stName = stNameSpace + "." + stName;
            }
            return (stName + ".txt").ToLowerInvariant();
        }

        /// <summary>
        /// The rows of a container's text list hold the text in the ID column and the value in the
        /// default column; the device expects them the other way round, so each row's ID and
        /// default are exchanged.
        /// </summary>
        internal static void SwitchIdAndDefaultValues(ITextListObject textList)
        {
            for (int i = 0; i < textList.Count; i++)
            {
                ITextListRow row = textList.GetTextListRowAt(i);
                string stId = row.ID;
                row.ID = row.Default;
                row.Default = stId;
            }
        }

        /// <summary>
        /// The compile utilities, the global scope of the application and the signature of the type
        /// named like the text list, with which the IDs of its rows are evaluated; false if the
        /// application is not compiled or holds no such type.
        /// </summary>
        internal static bool GetCompileUtilities(string stTextListName, Guid guidApplication, out ICompileUtilities compileUtilities, out IScope scope, out ISignature signature)
        {
            compileUtilities = APEnvironment.LanguageModelUtilities.CompileUtils;
            scope = null;
            signature = null;
            IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);
            ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(guidApplication);
            if (compileUtilities == null || precompileContext == null || compileContext == null || string.IsNullOrEmpty(stTextListName))
            {
                return false;
            }
            signature = precompileContext.AllSignatures.FirstOrDefault(s => string.Equals(s.OrgName, stTextListName, StringComparison.OrdinalIgnoreCase));
            if (signature == null)
            {
                return false;
            }
            scope = compileContext.CreateGlobalIScope();
            return true;
        }
    }
}
