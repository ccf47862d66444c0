/*
 * Turns a method object into a language model for the compiler. It returns null when the builder
 * lacks the ILanguageModelBuilder3 features or the compiler is older than 3.5.1.0. Otherwise it
 * walks the parent chain for the nearest application and device, creates one POU and fills fields
 * with statement sequences from the interface and implementation objects. Each part is taken first
 * as a structured snippet and, if there is none, parsed from text. The fields are then joined into
 * one declaration sequence and one body sequence. The Fill methods must run before the Build
 * methods, which only read the fields they set.
 */
namespace _3S.ElreVia.MethodObject
{
    using System;
    using System.Globalization;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VarDeclObject;
    using PELTELOR.ElreVia.ImplementationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Wraps an abstract method object with its meta object, interface and optional implementation.
    /// </summary>
    internal class AbstractMethodObjectStructuredLanguageModelProvider
    {
        private readonly IMetaObject _metaObject;
        private readonly IVarDeclObject _interface;
        private readonly IImplementationObject _implementation;
        private readonly AbstractMethodObject _abstractMethodObject;
        /// <summary>
        /// Statement sequences held between the Fill and Build steps of GetStructuredLanguageModel;
        /// any of them can stay null when its source gave nothing.
        /// </summary>
        private ISequenceStatement _declStatement1;
        private ISequenceStatement _declStatement2;
        private ISequenceStatement _implStatement1;
        private ISequenceStatement _implStatement2;
        private ISequenceStatement _signatureAttributeStatement;
        private ISequenceStatement _completeDeclStatement;
        private ISequenceStatement _completeImplStatement;

        /// <summary>
        /// Only stores the references; metaObject is checked when the model is built, and the
        /// implementation steps return early when implementation is null.
        /// </summary>
        internal AbstractMethodObjectStructuredLanguageModelProvider(IMetaObject metaObject, IVarDeclObject @interface, IImplementationObject implementation, AbstractMethodObject abstractMethodObject)
        {
            _metaObject = metaObject;
            _interface = @interface;
            _implementation = implementation;
            _abstractMethodObject = abstractMethodObject;
        }

        #region ILanguageModelSource-Implementation

        internal ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            if (lmbuilder == null)
            {
                throw new ArgumentNullException("lmbuilder");
            }

            if (_metaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            // Builders without the ILanguageModelBuilder3 features give null, not an exception.
            ILanguageModelBuilder3 builder3 = lmbuilder as ILanguageModelBuilder3;
            if (builder3 == null)
            {
                return null;
            }

            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
            {
                return null;
            }

            // Both Guids stay Guid.Empty when no application or device is found among the
            // ancestors.
            Guid deviceGuid, applicationGuid;
            GetParentGuids(out deviceGuid, out applicationGuid);

            // Only library projects pass their project Id; other projects pass an empty string.
            string library = string.Empty;
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            System.Diagnostics.Debug.Assert(project != null);
            if (project.Library)
            {
                library = project.Id;
            }

            ILanguageModel lm = lmbuilder.CreateLanguageModel(applicationGuid, deviceGuid, _metaObject.ObjectGuid, library);
            ILMPOU pou = lmbuilder.CreatePou(_metaObject.Name, _metaObject.ObjectGuid);
            pou.POUGuid = _metaObject.ObjectGuid;
            pou.ParentObjectGuid = _metaObject.ParentObjectGuid;

            FillDeclarationStatement1(builder3);
            FillDeclarationStatement2(builder3);
            FillImplementationStatement1(builder3);
            FillImplementationStatement2(builder3);

            FillSignatureAttributeStatement(builder3);
            BuildCompleteDeclarationStatement(builder3);
            BuildCompleteImplementationStatement(builder3);

            // The POU gets the merged sequences, not the separate parts.
            pou.Interface = _completeDeclStatement;
            pou.Body = _completeImplStatement;
            lm.AddPou(pou);
            return lm;
        }

        /// <summary>
        /// Reset to null first, so the text fallback below is taken whenever no structured snippet
        /// comes back.
        /// </summary>
        private void FillDeclarationStatement1(ILanguageModelBuilder3 builder3)
        {
            _declStatement1 = null;
            IStructuredLanguageModelSnippetProvider ilmsp = _interface as IStructuredLanguageModelSnippetProvider;
            if (ilmsp != null)
            {
                _declStatement1 = ilmsp.GetStructuredDeclarationSnippet(builder3, out Operator _, out string _);
            }
            if (_declStatement1 == null)
            {
                string str = _abstractMethodObject.GetInterfaceDeclarationSnippet();
                if (str != null)
                {
                    _declStatement1 = builder3.ParseInterfaceSnippet(str, false);
                }
            }

            FillDeclarationStatement1_GE_3_5_5_0(builder3);
        }

        private void FillDeclarationStatement1_GE_3_5_5_0(ILanguageModelBuilder3 builder3)
        {
            if (_declStatement1 == null)
                return;
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                return;

            FillDeclarationStatement1_GE_3_5_10_0(builder3);

            foreach (var stat in _declStatement1.Statements)
            {
                bool mismatch;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                    mismatch = stat is IPOUDeclarationStatement && string.Compare((stat as IPOUDeclarationStatement).Name, _metaObject.Name, true, CultureInfo.InvariantCulture) != 0;
                else
                    mismatch = stat is IPOUDeclarationStatement && (stat as IPOUDeclarationStatement).Name != _metaObject.Name.ToUpper();
                if (mismatch)
                    _declStatement1.InsertStatement(0, builder3.CreatePragmaAttributeStatement(null, CompileAttributes.ATTRIBUTE_OBJECT_NAME, _metaObject.Name));
            }
        }

        private void FillDeclarationStatement1_GE_3_5_10_0(ILanguageModelBuilder3 builder3)
        {
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
                return;

            ICustomAttributeProvider acp = _implementation as ICustomAttributeProvider;
            if (acp == null)
                return;

            var s = acp.GetAttributes(AttributeScope.LocalDeclaration);
            if (s == null)
                return;

            foreach (var e in s)
            {
                IStatement pragma = builder3.CreatePragmaStatement2(null, e);
                _declStatement1.InsertStatement(0, pragma);
            }
        }

        /// <summary>
        /// Unlike the interface part, this field is not reset here, so a null implementation leaves
        /// it unchanged.
        /// </summary>
        private void FillDeclarationStatement2(ILanguageModelBuilder3 builder3)
        {
            if (_implementation == null)
            {
                return;
            }

            IStructuredLanguageModelSnippetProvider ilmsp = _implementation as IStructuredLanguageModelSnippetProvider;
            if (ilmsp != null)
            {
                _declStatement2 = ilmsp.GetStructuredDeclarationSnippet(builder3, out Operator _, out string _);
            }
            // The text fallback parses with true here, while the interface declaration uses false.
            if (_declStatement2 == null)
            {
                string str = _implementation.GetDeclarationSnippet();
                if (str != null)
                {
                    _declStatement2 = builder3.ParseInterfaceSnippet(str, true);
                }
            }
        }

        /// <summary>
        /// Takes the body statements contributed by the interface object; the implementation's body
        /// is appended after them later.
        /// </summary>
        private void FillImplementationStatement1(ILanguageModelBuilder3 builder3)
        {
            IStructuredLanguageModelSnippetProvider ilmsp = _interface as IStructuredLanguageModelSnippetProvider;
            if (ilmsp != null)
            {
                _implStatement1 = ilmsp.GetStructuredImplementationSnippet(builder3);
            }
            if (_implStatement1 == null)
            {
                string str = _interface.GetImplementationSnippet();
                if (str != null)
                {
                    _implStatement1 = builder3.ParseSTSnippet(str, true);
                }
            }
        }

        private void FillImplementationStatement2(ILanguageModelBuilder3 builder3)
        {
            if (_implementation == null)
            {
                return;
            }

            IStructuredLanguageModelSnippetProvider ilmsp = _implementation as IStructuredLanguageModelSnippetProvider;
            if (ilmsp != null)
            {
                _implStatement2 = ilmsp.GetStructuredImplementationSnippet(builder3);
            }
            if (_implStatement2 == null)
            {
                string str = _implementation.GetImplementationSnippet();
                if (str != null)
                {
                    _implStatement2 = builder3.ParseSTSnippet(str, true);
                }
            }
        }

        /// <summary>
        /// Signature attributes come only from an implementation that supports them, and are parsed
        /// as ST text.
        /// </summary>
        private void FillSignatureAttributeStatement(ILanguageModelBuilder3 builder3)
        {
            ISignatureAttribute signatureAttribute = _implementation as ISignatureAttribute;
            if (signatureAttribute == null)
            {
                return;
            }

            string str = signatureAttribute.SignatureAttributes;
            if (str != null)
            {
                _signatureAttributeStatement = builder3.ParseSTSnippet(str, true);
            }
        }

        /// <summary>
        /// Builds a fresh sequence in a fixed order: signature attributes, then interface
        /// declarations, then implementation declarations. If all three are null the result is
        /// empty.
        /// </summary>
        private void BuildCompleteDeclarationStatement(ILanguageModelBuilder3 builder3)
        {
            _completeDeclStatement = builder3.CreateSequenceStatement(null);
            if (_signatureAttributeStatement != null)
            {
                foreach (IStatement stmt in _signatureAttributeStatement.Statements)
                {
                    _completeDeclStatement.AddStatement(stmt);
                }
            }
            if (_declStatement1 != null)
            {
                foreach (IStatement stmt in _declStatement1.Statements)
                {
                    _completeDeclStatement.AddStatement(stmt);
                }
            }
            if (_declStatement2 != null)
            {
                foreach (IStatement stmt in _declStatement2.Statements)
                {
                    _completeDeclStatement.AddStatement(stmt);
                }
            }
        }

        /// <summary>
        /// The body is the interface statements followed by the implementation statements; it is
        /// empty when neither exists.
        /// </summary>
        private void BuildCompleteImplementationStatement(ILanguageModelBuilder3 builder3)
        {
            _completeImplStatement = builder3.CreateSequenceStatement(null);
            if (_implStatement1 != null)
            {
                foreach (IStatement stmt in _implStatement1.Statements)
                {
                    _completeImplStatement.AddStatement(stmt);
                }
            }
            if (_implStatement2 != null)
            {
                foreach (IStatement stmt in _implStatement2.Statements)
                {
                    _completeImplStatement.AddStatement(stmt);
                }
            }
        }

        /// <summary>
        /// Climbs from the object to the root of its project tree.
        /// </summary>
        private void GetParentGuids(out Guid deviceGuid, out Guid applicationGuid)
        {
            deviceGuid = Guid.Empty;
            applicationGuid = Guid.Empty;

            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            // Stops when a node has no parent; the starting object itself is never checked, only
            // its ancestors.
            while (metaObjectStub.ParentObjectGuid != Guid.Empty)
            {
                metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, metaObjectStub.ParentObjectGuid);
                System.Diagnostics.Debug.Assert(metaObjectStub != null);
                // Only the first match of each kind is kept, so the nearest ancestor wins: a
                // method under a POU under App under Dev gives App and Dev.
                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType) && applicationGuid == Guid.Empty)
                {
                    applicationGuid = metaObjectStub.ObjectGuid;
                }
                else if (typeof(DeviceObject.IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType) && deviceGuid == Guid.Empty)
                {
                    deviceGuid = metaObjectStub.ObjectGuid;
                }
            }
        }

        #endregion
    }
}
