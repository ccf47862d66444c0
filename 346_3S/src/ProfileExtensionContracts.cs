using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    /// <summary>How the user answered the profile extension dialog.</summary>
    public enum ProfileExtensionResult
    {
        Cancel,
        InstallLegacyContent,
        InstallPackages,
        /// <summary>The object commands' (229) names: export under the extended profile file, or under the informational profile.</summary>
        ExtendProfile = InstallLegacyContent,
        DoNotExtend = InstallPackages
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
