/*
 * Fixed GUIDs for the namespace and two input assistant providers; the first provider value
 * matches the TypeGuid on ConversionFbInputAssistantItemProvider.
 */
namespace PELTELOR.ElreVia.UnitConversionObject
{
	using System;

	abstract class Guids
	{
		public static readonly Guid NamespaceGuid = new Guid("{A66C3527-4F4E-49FD-B735-0E1C105F914A}");
		public static readonly Guid ConversionInputAssistantItemProvider = new Guid("{4AFFD912-251D-4CCD-8481-638B190BC706}");
		public static readonly Guid ConversionMethodsInputAssistantItemProvider = new Guid("{5DF64087-2C88-4239-8623-97ABF438CF8E}");
	}
}
