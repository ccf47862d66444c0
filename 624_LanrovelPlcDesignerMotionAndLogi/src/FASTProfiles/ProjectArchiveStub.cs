/*
 * Lets project archives carry the FAST Motion profile a project uses. When saving, at most one
 * item id is offered: the file name of the profile matching the stored version, whose XML is then
 * written to the archive stream. When extracting, ids containing ".lmprofile" are parsed, added to
 * the profile collection and written into the profile directory, but only if no loaded profile has
 * exactly that version. Extraction reports true for every item, including skipped ones and ones
 * whose parsing failed.
 */
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using System.Diagnostics;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
	[TypeGuid("{4518393d-60e5-4853-bfcd-b7936226ae5a}")]
	class ProjectArchiveStub : IProjectArchiveCategory
	{
		const string FASTPROFILE_KEY = "{8178fba8-f096-44c0-b65a-2559dd0648ed}";
        
        XmlSerializer serializer = new XmlSerializer(typeof(LanrovelMotionProfile));
        
        #region IProjectArchiveCategory Members

        public string Name
        {
            get { return "Lanrovel FAST Profile"; }
        }

        public string Description
        {
            get { return "This file describes the placeholder resolutions for Lanrovel FAST Motion"; }
        }

        public bool SelectByDefault
        {
            get { return true; }
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            // Ids without ".lmprofile" are ignored but still reported as handled.
            if (stArchiveItemId.Contains(".lmprofile"))
            {
                string profileDir = LanrovelMotionProfiles.Singleton.ProfileDir;
                string fileDest = Path.Combine(profileDir, stArchiveItemId);
                PromptOverwriteResult overwrite;

                // An id that is rooted or climbs out with ".." resolves outside the profile
                // directory; such items are skipped without writing anything.
                if (!IsInsideFolder(profileDir, fileDest))
                    return true;

                if (File.Exists(fileDest))
                {
                    // Cancel or No skips the item; any other answer goes on to overwrite.
                    overwrite = notifyHandler.PromptOverwrite(stArchiveItemId, "");

                    if (overwrite == PromptOverwriteResult.Cancel || overwrite == PromptOverwriteResult.No)
                        return true;
                }

                // add new profile
                try
                {
                    string error;
                    ILanrovelMotionProfile prof = LanrovelMotionProfile.Create(stream, out error);
                    prof.Filename = stArchiveItemId;

                    // The profile is registered and written only when no loaded profile has
                    // exactly this version. Otherwise nothing is written, even if overwriting was
                    // confirmed.
                    if (LanrovelMotionProfiles.Singleton.FindExactProfile(prof.Header.Version) == null)
                    {
                        LanrovelMotionProfiles.Singleton.Profiles.Add(prof);
                        // Available versions are refreshed right after adding, so lists built from
                        // them include the new profile.
                        LanrovelMotionProfiles.Singleton.UpdateAvailableVersions();

                        using (StreamWriter outputFile = new StreamWriter(fileDest, false))
                        {
                            // The file is written as UTF-8 without a byte order mark, with
                            // indentation.
                            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new System.Text.UTF8Encoding(false), Indent = true };

                            using (XmlWriter xmlWriter = XmlWriter.Create(outputFile, settings))
                            {
                                prof.FileContend.Save(xmlWriter);
                            }
                        }
                    }
                }
                catch (LanrovelMotionProfile.ProfileSerializationException ex)
                {
                    // A parse failure is reported through the handler, and the item still counts
                    // as handled.
                    notifyHandler.PromptError(stProjectFilePath, ex.Msg);
                }
            }

            return true;
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
        }

        /// <summary>
        /// A null or empty folder means the current directory. A separator is appended so that a
        /// folder "C:\Prof" does not match "C:\Profiles2\a.lmprofile"; the prefix check then
        /// ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            // Non-profile ids get an empty display name.
            if (!stArchiveItemId.Contains(".lmprofile"))
                return "";

            return stArchiveItemId;
        }

        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
        	// Gives an empty list when no version is stored or no loaded profile matches it.
        	if (LanrovelMotionVersion.GetVersion() != null)
        	{
		        ILanrovelMotionProfile prof = LanrovelMotionProfiles.Singleton.FindMatchingProfile(LanrovelMotionVersion.GetVersion()) ;
		                    
		        if (prof != null)
		            return new List<string>() { prof.Filename };
        	}
            
            return new List<string>();
        }

        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
        	if (stArchiveItemId.Contains(".lmprofile"))
			{
				// With no stored version, nothing is written to the stream.
				if (LanrovelMotionVersion.GetVersion() == null)
					return;
				
        		ILanrovelMotionProfile prof = LanrovelMotionProfiles.Singleton.FindMatchingProfile(LanrovelMotionVersion.GetVersion());
        		
        		if (prof != null)
        			prof.FileContend.Save(stream);
        		else
        			Trace.WriteLine("profile == null not allowed here");
        	}
        }

        #endregion
    }
}
