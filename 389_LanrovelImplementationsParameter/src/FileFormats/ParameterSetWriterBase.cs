namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    using Engineering.ParameterFileManager.Contracts.Model;
    using Engineering.ParameterFileManager.Contracts.Services;

    /// <summary>
    /// Base class for parameter writer.
    /// </summary>
    public abstract class ParameterSetWriterBase : IParameterSetWriter
    {
        /// <summary>
        /// Write a parameter set.
        /// </summary>
        /// <param name="paramInfo">Informations about a parameter set.</param>
        public abstract void WriteParameterFile(ParameterSetInfo paramInfo);

        /// <summary>
        /// Gets a string representation.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            // Lets format objects be shown directly in lists or dialogs by their description.
            return this.FormatDescription;
        }

        /// <summary>
        /// Gets a string representation.
        /// </summary>
        /// <returns>String representation.</returns>
        public abstract string FormatDescription { get; }

        /// <summary>
        /// Gets the file extension for save dialog.
        /// </summary>
        public abstract string FileExtension { get; }

        /// <summary>
        /// Gets the file format.
        /// </summary>
        public abstract ParameterSetFileFormat FileFormat { get; }
    }
}
