/*
 * Reads an editor type string of the form "MultiSelectionDialog;<guid>[;more]" and builds the
 * matching editor and renderer factories. It does so only when the GUID creates an object factory
 * whose object type implements an interface derived from IObject. Each step runs only while bTest
 * is still true. Each failure is reported through the message service and makes the method return
 * false with both factories set to null. A string without the prefix returns false without any
 * message.
 */
using System;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    internal static class MultiSelectionDialogHelper
    {
        internal static bool HasMultiSelectionDialogEditor(String stEditorType, ITypeNode node, int iProjectHandle, Guid owningObjectGuid, GenericVisualElem genericVisualElem, bool bOptionalDataSource, string stRequiredFeatureInDatasource, out IPropertyViewEditorFactory editorFactory, out IPropertyViewRendererFactory rendererFactory)
        {
            editorFactory = null;
            rendererFactory = null;

            if (stEditorType.StartsWith("MultiSelectionDialog;"))
            {
                bool bTest = true;
                String stGuidString = null;
                string[] aParams = null;

                if (bTest)
                {
                    // The rest after the prefix is split on ';'; the first part is the GUID text,
                    // and the whole array goes to the editor as its additional parameters, so the
                    // part at index 1 can ask for single selection.
                    stGuidString = stEditorType.Substring("MultiSelectionDialog;".Length);
                    aParams = stGuidString.Split(new char[] { ';' });

                    stGuidString = aParams[0];

                    bTest = !String.IsNullOrEmpty(stGuidString);
                    if (bTest)
                    {
                        // Wraps the text in braces to form the braced GUID format; an empty first
                        // part is reported as a missing GUID.
                        stGuidString = String.Format("{{{0}}}", stGuidString);
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(Strings.MultiSelectionDialogNoGuid_Error, String.Empty);
                    }
                }

                Guid guidOfType = Guid.Empty;
                if (bTest)
                {
                    try
                    {
                        // Text that is not a valid GUID raises FormatException and is reported
                        // with the same missing-GUID message.
                        guidOfType = new Guid(stGuidString);
                    }
                    catch (FormatException)
                    {
                        APEnvironment.MessageService.Error(Strings.MultiSelectionDialogNoGuid_Error, String.Empty);
                        bTest = false;
                    }
                }

                object obj = null;
                if (bTest)
                {
                    try
                    {
                        // An unknown GUID raises TypeNotFoundException; it is reported with the
                        // braced GUID text.
                        obj = APEnvironment.Create(guidOfType);
                    }
                    catch (PELTELOR.ElreVia.Core.Components.TypeNotFoundException)
                    {
                        bTest = false;
                        APEnvironment.MessageService.Error(String.Format(Strings.MultiSelectionDialogTypeNotFound_Error, stGuidString, String.Empty, null), String.Empty);
                    }
                }

                PELTELOR.ElreVia.Core.Objects.IObjectFactory objectFactory = null;
                if (bTest)
                {
                    objectFactory = obj as PELTELOR.ElreVia.Core.Objects.IObjectFactory;
                    if (null == objectFactory)
                    {
                        bTest = false;
                        APEnvironment.MessageService.Error(String.Format(Strings.MultiSelectionDialogTypeNoIObjectFactory_Error, stGuidString), String.Empty);
                    }
                }

                System.Drawing.Icon objectFactoryIcon = null;
                Type objectType = null;
                if (bTest)
                {
                    objectFactoryIcon = objectFactory.SmallIcon;
                    // Takes the first interface, in GetInterfaces order, that derives from IObject
                    // without being IObject itself; that interface is the type the dialog lists.
                    Type[] aInterfaces = objectFactory.ObjectType.GetInterfaces();

                    bool bFound = false;
                    int i = 0;
                    Type itemInterface = typeof(IObject);
                    while (!bFound && i < aInterfaces.Length)
                    {
                        if (itemInterface.IsAssignableFrom(aInterfaces[i]) && !aInterfaces[i].Equals(itemInterface))
                        {
                            bFound = true;
                            objectType = aInterfaces[i];
                        }
                        else
                        {
                            ++i;
                        }
                    }

                    bTest = bFound;
                    if (!bTest)
                    {
                        APEnvironment.MessageService.Error(String.Format(Strings.MultiSelectionDialogTypeNoIObject_Error, stGuidString), String.Empty);
                    }
                }

                if (bTest)
                {
                    string objectTypeName = objectFactory.Name;
                    // The factory's name becomes the dialog title, and its small icon serves both
                    // as the dialog icon and as the renderer icon.
                    editorFactory = new MultiSelectionDialogEditorFactory(objectType, (System.Drawing.Icon)objectFactoryIcon,
                        objectTypeName, iProjectHandle, owningObjectGuid, genericVisualElem, aParams, bOptionalDataSource, stRequiredFeatureInDatasource);

                    rendererFactory = new ObjectRendererFactory((System.Drawing.Icon)objectFactoryIcon);
                }
                return bTest;
            }
            return false;
        }
    }
}
