/*
 * Plain data holders behind the package-management info interfaces: UpdateInfo records one found
 * update (its kind, download URL, version, release notes and owning package id), while PluginInfo
 * carries a plugin's Guid and version and LibraryInfo a library's display name.
 */
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class UpdateInfo : IUpdateInfo
    {
        public UpdateType UpdateType { get; set; }

        public string UpdateURL { get; set;  }
       
        public string Version { get; set; }
        
        public string Info { get; set; }

        public string Identifier { get; set; }

        public UpdateInfo()
        { 
        }

        public UpdateInfo(UpdateType updateType)
        {
            UpdateType = updateType;
        }

        /// <summary>
        /// Sets the package id up front; the parameterless form is instead filled field by field,
        /// with Identifier assigned last.
        /// </summary>
        public UpdateInfo(string packageId, UpdateType updateType, string updateUrl)
        {
            Identifier = packageId;
            UpdateType = updateType;
            UpdateURL = updateUrl;
        }   
    }

    public class PluginInfo : IPluginInfo
    {
        public Guid PluginGuid { get; set; }

        public System.Version PluginVersion { get; set; }


        public PluginInfo()
        {
           
        }
    }

    public class LibraryInfo : ILibraryInfo
    {
        public string DisplayName { get; set;  }

        public LibraryInfo()
        {
           
        }
    }

   

}
