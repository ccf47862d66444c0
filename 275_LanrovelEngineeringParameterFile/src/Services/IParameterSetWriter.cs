/*
 * One writer per output format, identified by FileFormat, FileExtension and FormatDescription,
 * that writes from a single ParameterSetInfo.
 */
namespace Lanrovel.Engineering.ParameterFileManager.Contracts.Services
{
  public interface IParameterSetWriter
  {
    void WriteParameterFile(Lanrovel.Engineering.ParameterFileManager.Contracts.Model.ParameterSetInfo paramInfo);

    string FormatDescription { get; }

    string FileExtension { get; }

    Lanrovel.Engineering.ParameterFileManager.Contracts.Model.ParameterSetFileFormat FileFormat { get; }
  }
}
