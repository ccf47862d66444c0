/*
 * Stand-in for the native licence-number library "BlowFishDll.dll" that the licence manager (564)
 * calls through DllImport. It decodes nothing: every licence number reads as zero fields, so the
 * control byte never matches and every licence number is refused.
 */
#include <stdint.h>

#define EXPORT __attribute__((visibility("default")))

EXPORT uint8_t GetTool(const uint16_t *licenseNumber) { (void)licenseNumber; return 0; }
EXPORT uint8_t GetLicenseType(const uint16_t *licenseNumber) { (void)licenseNumber; return 0; }
EXPORT int64_t GetConsecutiveNumber(const uint16_t *licenseNumber) { (void)licenseNumber; return 0; }
EXPORT uint8_t GetLicenseVersion(const uint16_t *licenseNumber) { (void)licenseNumber; return 0; }
EXPORT uint8_t GetControlByte(const uint16_t *licenseNumber) { (void)licenseNumber; return 0; }
EXPORT uint8_t GetReservedByte(const uint16_t *licenseNumber) { (void)licenseNumber; return 0; }
