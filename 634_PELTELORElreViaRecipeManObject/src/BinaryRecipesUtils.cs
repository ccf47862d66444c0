/*
 * Works out the byte order that both binary recipe streams use from the application's reference
 * compile context, and fails with RecipesFileException when that context or its code generator is
 * missing.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    internal static class BinaryRecipesUtils
    {
        public static ByteOrder GetByteOrderCheckForReferenceInfo(Guid gdApplication)
        {
            // The binary format cannot be read or written without this context, which is why the
            // error asks for download information.
            ICompileContext ctx = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(gdApplication);

            if (ctx == null)
            {
                throw new RecipesFileException(Strings.BinaryFileFormat_DownloadInformationRequired_Error);
            }
            if (ctx.Codegenerator == null)
            {
                throw new RecipesFileException("No codegenerator available"); // never localize
            }
            // Pritatro byte order means big-endian; every other generator is treated as
            // little-endian.
            if (!ctx.Codegenerator.PritatroByteOrder)
            {
                return ByteOrder.LittleEndian;
            }
            else
            {
                return ByteOrder.BigEndian;
            }
        }
    }
}
