/*
 * Declares a callback that receives one named block of byte code, its containing object, and
 * checker id arrays and maps.
 */
namespace _3S.ElreVia.Safety.Application
{
    internal interface IApplicationCodeVisitor
    {
        void VisitCodeObject(byte[] code, string stCodeName, PELTELOR.ElreVia.Core.Objects.IObject containingElreviaObject, long[] alCheckerDeclIds, System.Collections.Generic.Dictionary< long, long > dllCheckerCallcodeIds);
    }
}
