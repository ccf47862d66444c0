namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using System;
    using System.Globalization;

    /// <summary>
    /// One progress report of a package job, handed through IProgress&lt;ProgressBase&gt;.
    /// </summary>
    public abstract class ProgressBase
    {
    }

    /// <summary>
    /// A progress value in percent with the text of the step; a null value or text leaves the
    /// shown one as it is.
    /// </summary>
    public class ProgressValue : ProgressBase
    {
        public ProgressValue(int? value)
        {
            this.Value = value;
        }

        public ProgressValue(int? value, string text, params object[] args)
        {
            this.Value = value;
            this.Text = text != null && args != null && args.Length > 0 ? string.Format(CultureInfo.CurrentCulture, text, args) : text;
        }

        public ProgressValue(string text, params object[] args)
            : this(null, text, args)
        {
        }

        public int? Value { get; }

        public string Text { get; }
    }

    /// <summary>
    /// A message line of a package job, formatted with its arguments.
    /// </summary>
    public class ProgressMessage : ProgressBase
    {
        public ProgressMessage(string message, params object[] args)
        {
            this.Message = args != null && args.Length > 0 ? string.Format(CultureInfo.CurrentCulture, message, args) : message;
        }

        public string Message { get; }
    }

    /// <summary>
    /// A failure of a package job, with the id of the package when one is known.
    /// </summary>
    [Serializable]
    public class PackageManagementException : Exception
    {
        public PackageManagementException(string message)
            : base(message)
        {
        }

        public PackageManagementException(Guid packageId, string message)
            : base(message)
        {
            this.PackageId = packageId;
        }

        public Guid PackageId { get; }
    }
}
