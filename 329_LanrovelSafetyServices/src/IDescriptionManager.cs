/*
 * Loads and queries safety option descriptions. LoadSafetyOptionDescription reads a description
 * from a safety package file for a given culture and reports the outcome as an OperationResult,
 * with ErrorMessage as a separate property. SafetyOptionDescription exposes a current description,
 * while GetSafetyOptionDescription looks one up per engineering device. The other members compute
 * checksums over descriptions, documents and resources, look up parameters by id, and supply
 * images and select texts for display.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IDescriptionManager
{
	OperationResult LoadSafetyOptionDescription( object engineeringDevice, FileInfo safetyPackageFile, CultureInfo culture );
	ISafetyOptionDescription SafetyOptionDescription { get; }
	ISafetyOptionDescription GetSafetyOptionDescription( object engineeringDevice );
	string ErrorMessage { get; }
	Checksum CalculateChecksum( ISafetyOptionDescription description, ChecksumSource checksumSource );
	Checksum CalculateChecksum( object document, ChecksumSource checksumSource );
	Checksum CalculateResourceChecksum( object resource, object document );
	OperationResult<Image> GetImage( ISafetyOptionDescription description, IParameterGroup parameterGroup );
	string GetSelectText( ISafetyParameter parameter, object value );
	bool HasParameter( ISafetyOptionDescription description, string parameterId );
	ISafetyParameter GetParameter( ISafetyOptionDescription description, string parameterId );
	bool HasVisibleParameters( IParameterGroup parameterGroup );
}
