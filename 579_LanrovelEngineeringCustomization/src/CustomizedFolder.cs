/*
 * Builds per-product directories under the machine-wide and the per-user application data folders,
 * from a company name and a product title.
 */
using System;
using System.IO;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace Lanrovel.Engineering.Customization
{
    internal class CustomizedFolder : ICustomizedFolder
    {
        #region fields

        private readonly string title;
        private readonly string companyPath;
        #endregion

        #region construction

        public CustomizedFolder(string title, string companyPath)
        {
            this.title = title;
            this.companyPath = companyPath;
        }
        #endregion

        #region ICustomizedFolder members

        /// <summary>
        /// Resolves to CommonApplicationData\companyPath\title; company "Co" with title "Tool"
        /// gives ...\Co\Tool. A new DirectoryInfo is built on every read, and nothing is created on
        /// disk.
        /// </summary>
        public DirectoryInfo CommonApplicationDirectory =>
            new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), companyPath + "\\" + title));

        /// <summary>
        /// Same layout under the per-user roaming ApplicationData folder.
        /// </summary>
        public DirectoryInfo ApplicationDirectory =>
            new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), companyPath + "\\" + title));
        #endregion
    }
}
