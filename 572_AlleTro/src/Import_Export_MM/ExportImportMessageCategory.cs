/*
 * Supplies the message category under which the import code files its progress, skip and error
 * messages. It has no icon, takes its display text from resources, and hands out one lazily
 * created shared instance.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;
using AlleTro.Properties;

namespace AlleTro.Import_Export_MM
{
    [TypeGuid("{621B1502-E63A-457E-A71F-5A5FD01B3746}")]
    public class ExportImportMessageCategory : IMessageCategory
    {
        #region Singleton

        private static IMessageCategory s_singleton;

        #endregion

        #region IMessageCategory Members
        public Icon Icon
        {
            get { return null; }
        }

        public string Text
        {
            get { return Resources.ExportImportMessageCategory; }
        }
        #endregion

        #region Singleton
        /// <summary>
        /// The singleton instance of <see cref="ExportImportMessageCategory"/>
        /// </summary>
        public static IMessageCategory Singleton
        {
            get
            {
                // The instance is made on the first read and returned on every later read, so all
                // import messages land in the same category object.
                if (s_singleton == null)
                {
                    s_singleton = new ExportImportMessageCategory();
                }
                return s_singleton;
            }
        }
        #endregion
    }
}
