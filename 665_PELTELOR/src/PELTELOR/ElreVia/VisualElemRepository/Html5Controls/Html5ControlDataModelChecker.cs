/*
 * Checks the fields of an HTML5 control data model before it is used. Each check method returns a
 * formatted error message, or null when the field is acceptable. Name, company and display name
 * share one rule set: non-empty, no path-invalid characters, not the reserved value. File fields
 * must be bare file names with no directory part. Validate runs the checks in a fixed order and
 * throws on the first failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    [TypeGuid("{DAB3BAB3-3464-49C4-BD95-578E375A42F9}")]
    public class Html5ControlDataModelChecker : IHtml5ControlDataModelChecker2
    {
        public Html5ControlDataModelChecker()
        {
        }

        public string NameError(IHtml5ControlDataModel dataModel)
        {
            return CheckNameOrCompanyValid(Strings.Name, dataModel.Name);
        }

        public string CompanyError(IHtml5ControlDataModel dataModel)
        {
            return CheckNameOrCompanyValid(Strings.Company, dataModel.Company);
        }

        public string VersionError(IHtml5ControlDataModel dataModel)
        {
            if (!(Version.TryParse(dataModel.VersionString, out _)))
            {
                return Strings.InvalidVersion;
            }

            return null;
        }

        /// <summary>
        /// An empty image is allowed; only a given image must be a bare file name.
        /// </summary>
        public string ImageError(IHtml5ControlDataModel dataModel)
        {
            if (string.IsNullOrEmpty(dataModel.Image))
            {
                return null;
            }

            return CheckForRelativePath(dataModel.Image);
        }

        /// <summary>
        /// Uses IsNullOrWhiteSpace, so a category of only spaces counts as empty, unlike the name
        /// and company checks.
        /// </summary>
        public string CategoryError(IHtml5ControlDataModel dataModel)
        {
            if (string.IsNullOrWhiteSpace(dataModel.Category.SelectedItem))
            {
                return string.Format(Strings.EmptyValueNotAllowed, Strings.Toolbox_Category);
            }

            return null;
        }

        public string ControlTextlistError(IHtml5ControlDataModel dataModel)
        {
            if (string.IsNullOrEmpty(dataModel.ControlTextlist))
            {
                return null;
            }

            return CheckForRelativePath(dataModel.ControlTextlistFile);
        }

        /// <summary>
        /// Reports only the first additional file that carries a path; later files are not checked.
        /// </summary>
        public string AdditionalFilesError(IHtml5ControlDataModel dataModel)
        {
            foreach (string stAdditionalFile in dataModel.AdditionalFiles)
            {
                string stError = CheckForRelativePath(stAdditionalFile);
                if (stError != null)
                {
                    return stError;
                }
            }

            return null;
        }

        /// <summary>
        /// Check order decides which single message the caller sees: a model with both a bad name
        /// and a bad version reports only the name error. DisplayNameError is not part of this
        /// sequence.
        /// </summary>
        public void Validate(IHtml5ControlDataModel dataModel)
        {
            string stError = NameError(dataModel);
            if (!(string.IsNullOrEmpty(stError)))
            {
                throw new Html5ControlDataModelCheckerException(stError);
            }

            stError = CompanyError(dataModel);
            if (!(string.IsNullOrEmpty(stError)))
            {
                throw new Html5ControlDataModelCheckerException(stError);
            }

            stError = VersionError(dataModel);
            if (!(string.IsNullOrEmpty(stError)))
            {
                throw new Html5ControlDataModelCheckerException(stError);
            }

            stError = ImageError(dataModel);
            if (!(string.IsNullOrEmpty(stError)))
            {
                throw new Html5ControlDataModelCheckerException(stError);
            }

            stError = ControlTextlistError(dataModel);
            if (!(string.IsNullOrEmpty(stError)))
            {
                throw new Html5ControlDataModelCheckerException(stError);
            }

            stError = AdditionalFilesError(dataModel);
            if (!(string.IsNullOrEmpty(stError)))
            {
                throw new Html5ControlDataModelCheckerException(stError);
            }

            stError = CategoryError(dataModel);
            if (!(string.IsNullOrEmpty(stError)))
            {
                throw new Html5ControlDataModelCheckerException(stError);
            }
        }

        /// <summary>
        /// A value passes only if stripping its directory leaves it unchanged: "icon.png" passes,
        /// while "img/icon.png" yields "icon.png" and is reported.
        /// </summary>
        private string CheckForRelativePath(string stFile)
        {
            if (!stFile.Equals(System.IO.Path.GetFileName(stFile), StringComparison.OrdinalIgnoreCase))
            {
                return string.Format(Strings.Html5RelativePathInConfiguration, stFile);
            }

            return null;
        }

        /// <summary>
        /// The outer loop runs over the invalid set, so the reported character is the first invalid
        /// one in that set's order, not the first in the string. When none is found the out value
        /// is a space and must be ignored.
        /// </summary>
        private static bool ContainsInvalidPathChar(string str, out char cInvalid)
        {
            IEnumerable<char> invalidChars = System.IO.Path.GetInvalidPathChars().Concat(System.IO.Path.GetInvalidFileNameChars());
            foreach (char cCurInvalid in invalidChars)
            {
                foreach (char cCurChar in str)
                {
                    if (cCurInvalid == cCurChar)
                    {
                        cInvalid = cCurInvalid;
                        return true;
                    }
                }
            }

            cInvalid = ' ';
            return false;
        }

        /// <summary>
        /// Rule order sets the message: an empty value reports emptiness before the character test
        /// runs. A value of only spaces passes the empty test.
        /// </summary>
        private string CheckNameOrCompanyValid(string stMember, string stValue)
        {
            if (string.IsNullOrEmpty(stValue))
            {
                return string.Format(Strings.EmptyValueNotAllowed, stMember);
            }

            if (ContainsInvalidPathChar(stValue, out char cInvalid))
            {
                return string.Format(Strings.CharNotAllowedInNameOrCompany, cInvalid);
            }

            // The reserved value is rejected in any letter case, e.g. "__LEGACY__".
            if (stValue.Equals("__legacy__", StringComparison.OrdinalIgnoreCase))
            {
                return string.Format(Strings.ValueNotAllowed, stMember);
            }

            return null;
        }

        public string DisplayNameError(IHtml5ControlDataModel2 dataModel)
        {
            return CheckNameOrCompanyValid(Strings.DisplayName, dataModel.DisplayName);
        }
    }
}
