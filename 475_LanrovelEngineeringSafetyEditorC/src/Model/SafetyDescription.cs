/*
 * Immutable result of ISafetyDescriptionProvider that pairs a description file with an encoded
 * type string and a parameter set version, each set once by the constructor and never checked for
 * null.
 */
using System;
using System.IO;

namespace Lanrovel.Engineering.SafetyEditor.Contracts.Model
{
  public class SafetyDescription
  {
    public SafetyDescription(FileInfo descriptionFile, String encodedType, Version parametersetVersion)
    {
      this.DescriptionFile = descriptionFile;
      this.ParametersetVersion = parametersetVersion;
      this.EncodedType = encodedType;
    }

    public FileInfo DescriptionFile { get; }
    public Version ParametersetVersion { get; }
    public String EncodedType { get; }
  }
}
