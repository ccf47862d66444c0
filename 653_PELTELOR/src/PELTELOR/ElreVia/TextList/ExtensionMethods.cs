using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Extensions of the text-list import and export.
    /// </summary>
    internal static class ExtensionMethods
    {
        internal static void SwapElements<T>(this IList<T> list, int iElementA, int iElementB)
        {
            T tmp = list[iElementA];
            list[iElementA] = list[iElementB];
            list[iElementB] = tmp;
        }

        /// <summary>
        /// The text list of the object: the object itself, or the text list of that name (else the
        /// first one) that the object holds as a text-list container; null for other objects.
        /// </summary>
        internal static TextListObject RetrieveTextListObject(this IMetaObject mo, string stTextListName)
        {
            TextListObject textList = mo.Object as TextListObject;
            ITextListObjectContainer container = mo.Object as ITextListObjectContainer;
            if (textList != null || container == null)
                return textList;
            ITextListObjectImplementation implementation = container.TextListObjectImplementations.FirstOrDefault(impl => impl.TextListName == stTextListName)
                ?? container.TextListObjectImplementations.FirstOrDefault();
            return implementation?.TextListObject as TextListObject;
        }
    }
}
