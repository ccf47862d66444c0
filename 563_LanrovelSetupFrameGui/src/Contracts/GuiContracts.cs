using System;
using System.Threading.Tasks;
namespace Lanrovel.Setup.Frame.Gui.Contracts
{
    /// <summary>The pages the front end composes in the shell's regions.</summary>
    public enum ViewCompositionType
    {
        None,
        ForbiddenProcess,
        Install,
        Update,
        DenyOlderVersion,
        AlreadyRunning,
        RemoveRepair,
        Advanced,
        Progress,
        Done
    }

    public enum DialogResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    /// <summary>Composes a page in the shell's regions and keeps the pages shown before.</summary>
    public interface IViewComposition
    {
        ViewCompositionType CurrentView { get; }

        void ComposeView(ViewCompositionType type);

        void MoveBack();
    }

    public interface IDialogService
    {
        Task<DialogResult> ShowConfirmationAsync(string caption, string question, DialogIcon icon, DialogButtons buttons);

        Task ShowDialogAsync<T>() where T : class;

        Task ShowErrorAsync(Exception error);

        DialogResult ShowOpenFolderDialogModal(ref string path, string description = null);

        DialogResult ShowSaveFileDialog(ref string filePath, string filter);
    }

    /// <summary>A dialog content that closes its own dialog.</summary>
    public interface ICloseable
    {
        void SetCloseCallback(Action cb);
    }

    public interface ISerializer
    {
        T Read<T>(string filePath) where T : class, new();

        void Write<T>(string filePath, T config) where T : class, new();
    }

    public interface IThemeReader
    {
        void ApplyFromFile(string filePath);
    }
}

namespace Lanrovel.Setup.Frame.Gui
{
    using System;
    using Lanrovel.Setup.Frame.Contracts;

    public enum DialogIcon
    {
        Info,
        Question,
        Error
    }

    [Flags]
    public enum DialogButtons
    {
        Ok = 1,
        Cancel = 2,
        Close = 4,
        YesNo = 8,
        CopyMessage = 16,
        SaveMessage = 32
    }

    public interface IVersionHelper
    {
        LanrovelVersion GetDisplayVersion(ISetupConfig cfg);

        LanrovelVersion Parse(string version);
    }

    public interface ICompanyReader
    {
        string CurrentUser { get; }

        string ReadCompany();
    }

    /// <summary>A product version as major, minor, service pack and build; the default value is Empty.</summary>
    public struct LanrovelVersion : IEquatable<LanrovelVersion>
    {
        public static readonly LanrovelVersion Empty = default(LanrovelVersion);

        public LanrovelVersion(int major, int minor, int servicePack, int buildNumber)
        {
            Major = major;
            Minor = minor;
            ServicePack = servicePack;
            BuildNumber = buildNumber;
        }

        public int Major { get; }

        public int Minor { get; }

        public int ServicePack { get; }

        public int BuildNumber { get; }

        /// <summary>Major, minor and service pack, as the title shows it.</summary>
        public string Middle => $"{Major}.{Minor}.{ServicePack}";

        public string Short => $"{Major}.{Minor}";

        public string Long => this.ToString();

        public static bool operator ==(LanrovelVersion a, LanrovelVersion b) => a.Equals(b);

        public static bool operator !=(LanrovelVersion a, LanrovelVersion b) => !a.Equals(b);

        public bool Equals(LanrovelVersion other) => Major == other.Major && Minor == other.Minor && ServicePack == other.ServicePack && BuildNumber == other.BuildNumber;

        public override bool Equals(object obj) => obj is LanrovelVersion other && Equals(other);

        public override int GetHashCode() => (((Major * 397) ^ Minor) * 397 ^ ServicePack) * 397 ^ BuildNumber;

        public override string ToString() => $"{Major}.{Minor}.{ServicePack}.{BuildNumber}";
    }

    /// <summary>The groups of the advanced package list: installed packages and those not installed.</summary>
    public enum CurrentStateType
    {
        Undefined,
        Installed,
        NotInstalled
    }

    /// <summary>What the setup does with a package, as the update page shows it.</summary>
    public enum UpgradeActionMode
    {
        Undefined,
        NoAction,
        Install,
        Remove,
        Repair,
        Cache,
        Condition,
        SkipDowngrade,
        UpgradeMinor,
        UpgradeMajor
    }
}
