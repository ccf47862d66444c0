/*
 * Declares the contract that a grid editor uses to reach its cell, its edit state and its
 * parameter list. CAN and EtherCAT tab pages each declare the contract separately. The EtherCAT
 * side also lists the module types by number and defines how a module description maps to one of
 * them.
 */
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.ObjectModel;


namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
    interface IGridValueProvider
    {
        DataGridViewCell Cell { get; }
        void UpdateCell();
        void SetError(string errorText);
        void BeginEdit();
        void EndEdit();
        void SetFocus();

        bool IsOnline { get; set; }
        ReadOnlyCollection<IParameterValue> Parameters { get; }
        void SetParameterValue(IParameterValue parameterValue);
    }
}
namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT
{
/// <summary>
/// Each member's value equals the number in its name. Numbers with no member, such as 307, can
/// still be cast to this type but have no name.
/// </summary>
public enum ModuleType
{
EPMS200 = 200,
EPMS201 = 201,
EPMS202 = 202,
EPMS203 = 203,
EPMS204 = 204,
EPMS205 = 205,
EPMS206 = 206,
EPMS207 = 207,
EPMS208 = 208,
EPMS209 = 209,
EPMS210 = 210,
EPMS300 = 300,
EPMS301 = 301,
EPMS302 = 302,
EPMS303 = 303,
EPMS304 = 304,
EPMS305 = 305,
EPMS306 = 306,
EPMS308 = 308,
EPMS309 = 309,
EPMS310 = 310,
EPMS311 = 311,
EPMS312 = 312,
EPMS400 = 400,
EPMS401 = 401,
EPMS402 = 402,
EPMS403 = 403,
EPMS404 = 404,
EPMS405 = 405,
EPMS406 = 406,
EPMS408 = 408,
EPMS409 = 409,
EPMS410 = 410,
EPMS411 = 411,
EPMS412 = 412,
EPMS413 = 413,
EPMS414 = 414,
EPMS415 = 415,
EPMS416 = 416,
EPMS500 = 500,
EPMS501 = 501,
EPMS502 = 502,
EPMS503 = 503,
EPMS504 = 504,
EPMS505 = 505,
EPMS600 = 600,
EPMS601 = 601,
EPMS602 = 602,
EPMS603 = 603,
EPMS604 = 604,
EPMS606 = 606,
EPMS620 = 620,
EPMS640 = 640,
EPMS650 = 650
}
interface IModuleIdentification
{
/// <summary>
/// The result is nullable, so callers must handle getting no module type.
/// </summary>
ModuleType? GetModuleType(IDeviceModuleDescription moduleDescription);
}
}
namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
/// <summary>
/// Has the same members as the CAN interface but is a separate type, so a class that implements one
/// does not satisfy the other.
/// </summary>
interface IGridValueProvider
{
DataGridViewCell Cell { get; }
void UpdateCell();
void SetError(string errorText);
void BeginEdit();
void EndEdit();
void SetFocus();
ReadOnlyCollection<IParameterValue> Parameters { get; }
void SetParameterValue(IParameterValue parameterValue);

bool IsOnline { get; set; }
}
}
