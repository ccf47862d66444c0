using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    /// <summary>How the user answered the profile extension dialog.</summary>
    public enum ProfileExtensionResult
    {
        UserCanceled,
        /// <summary>Save under the profile chosen before, unextended.</summary>
        UseOriginalProfile,
        /// <summary>Save under the profile extended by the chosen add-ons, written to a profile file (ProfileToUse).</summary>
        UseSemiCustomizedProfile,
        /// <summary>Save under the extended profile the user stored under a name (ProfileToUse).</summary>
        UseCustomizedProfile,
        /// <summary>The callers' names (270's save as, 229's export): a profile file, a named profile, cancel.</summary>
        InstallLegacyContent = UseSemiCustomizedProfile,
        InstallPackages = UseCustomizedProfile,
        ExtendProfile = UseSemiCustomizedProfile,
        DoNotExtend = UseCustomizedProfile,
        Cancel = UserCanceled
    }

    /// <summary>Finds the packages that hold the types a profile cannot save.</summary>
    [ReleasedInterface]
    public interface IProfileExtensionService2
    {
        IEnumerable<MissingTypeInformation2> GetMissingTypeInformation(IEnumerable<Guid> incompatibleTypes);
    }

    /// <summary>Offers to install what a profile lacks before a project is saved under it.</summary>
    [ReleasedInterface]
    public interface IProfileExtensionDialog2
    {
        void Initalize(Profile informationalProfile, string stInformationalProfile, IEnumerable<MissingTypeInformation2> missingTypes);

        void Execute();

        ProfileExtensionResult Result { get; }

        /// <summary>The profile file to save under once the dialog closed.</summary>
        string ProfileToUse { get; }
    }
}
