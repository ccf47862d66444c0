/*
 * Declares the environment access the wizard needs. It covers the current application's guid and
 * stored defaults for the POU kind, inheritance, interfaces and the POU and method languages. It
 * also supplies the list of language factories, and three input dialogs that each take an owner
 * window and return a chosen type name as text.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ImplementationObject;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.POUObject
{
    public interface IAPEnvironmentFacade
    {
        System.Guid ApplicationGuid { get; }

        ObjectType DefaultObjectType { get; set; }

        bool FBExtends { get; set; }

        string FBExtendsType { get; set; }

        bool Implements { get; set; }

        string ImplementsTypes { get; set; }

        string LanguagePOU { get; set; }

        string LanguageMethod { get; set; }

        IEnumerable<IImplementationObjectFactory> CreateImplementationObjectFactories();

        string LaunchInputAssistantToSelectReturnType(IWin32Window owner);

        string LaunchInputAssistantToSelectTypeToExtend(IWin32Window owner);

        string LaunchInputAssistantToSelectInterfaceToImplement(IWin32Window owner);
    }
}
