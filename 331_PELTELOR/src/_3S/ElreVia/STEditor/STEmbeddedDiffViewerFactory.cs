/*
 * Builds nested diff viewers for four kinds of object whose body is structured text: actions,
 * methods, property accessors and transitions. For each kind, a factory's AcceptsObjectType checks
 * the outer object type and the exact list of embedded object types. Its Create then asks
 * APEnvironment for an outer viewer of that kind plus a generic IEC viewer. It initializes both
 * with the same handles, GUIDs, ignore flags and labels. The IEC viewer also gets a static text
 * document provider, and the outer viewer gets the IEC viewer. Each provider casts an IObject to
 * one kind and returns the TextDocument of its structured text implementation, or throws
 * ArgumentException.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.IECTextEditor;
using _3S.ElreVia.MethodObject;
using PELTELOR.ElreVia.MethodObject;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.PropertyObject;
using _3S.ElreVia.STObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;

namespace _3S.ElreVia.STEditor
{
    [TypeGuid("{86300A0D-8A73-40b6-8EAF-97BEE1767347}")]
    public class STActionEmbeddedDiffViewerFactory : IEmbeddedDiffViewerFactory
    {
        /// <summary>
        /// Static, so one provider instance is shared by all instances of this factory and every
        /// viewer they create; the provider class declares no fields, so sharing carries no
        /// per-viewer state.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STActionTextDocumentProvider();

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Accepts only when exactly one embedded type is given and it is a structured text
            // implementation. For example, [VarDecl, STImpl] is refused because Length is 2, and a
            // null array is refused before Length or index 0 is read.
            return typeof(IActionObject).IsAssignableFrom(objectType)
                && embeddedObjectTypes != null
                && embeddedObjectTypes.Length == 1
                && typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]);
        }

        /// <summary>
        /// All nine arguments are passed unchanged to both viewers, so the outer viewer and the
        /// inner IEC viewer compare the same two objects with the same ignore options and labels.
        /// </summary>
        public IEmbeddedDiffViewer Create(
            int nLeftProjectHandle, Guid leftObjectGuid,
            int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
            string stLeftLabel, string stRightLabel)
        {
            var diffViewer = APEnvironment.CreateActionEmbeddedDiffViewer();
            // Debug.Assert checks only in debug builds; in a release build a null viewer from
            // APEnvironment would first surface as a NullReferenceException at the Initialize call
            // below.
            Debug.Assert(diffViewer != null);

            var iecDiffViewer = APEnvironment.CreateIECEmbeddedDiffViewer();
            Debug.Assert(iecDiffViewer != null);

            // The IEC viewer is initialized first, so it is already configured with the text
            // document provider when it is passed as the last argument of the outer viewer's
            // Initialize.
            iecDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, TEXT_DOCUMENT_PROVIDER);
            diffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, iecDiffViewer);
            return diffViewer;
        }
    }

    [TypeGuid("{FEC55DAA-6198-4e2c-8D38-118FA811F2E9}")]
    public class STMethodEmbeddedDiffViewerFactory : IEmbeddedDiffViewerFactory
    {
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STMethodTextDocumentProvider();

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Methods need two embedded types in this fixed order, the variable declaration first
            // and the structured text implementation second; the reversed order [STImpl, VarDecl]
            // fails both IsAssignableFrom checks.
            return typeof(IPOUMethodObject).IsAssignableFrom(objectType)
                && embeddedObjectTypes != null
                && embeddedObjectTypes.Length == 2
                && typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0])
                && typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
        }

        public IEmbeddedDiffViewer Create(
            int nLeftProjectHandle, Guid leftObjectGuid,
            int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
            string stLeftLabel, string stRightLabel)
        {
            var diffViewer = APEnvironment.CreateMethodEmbeddedDiffViewer();
            Debug.Assert(diffViewer != null);

            var iecDiffViewer = APEnvironment.CreateIECEmbeddedDiffViewer();
            Debug.Assert(iecDiffViewer != null);

            iecDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, TEXT_DOCUMENT_PROVIDER);
            diffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, iecDiffViewer);
            return diffViewer;
        }
    }

    [TypeGuid("{89A29311-9E12-4792-A550-F613681E462F}")]
    public class STPropertyAccessorEmbeddedDiffViewerFactory : IEmbeddedDiffViewerFactory
    {
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new AccessorTextDocumentProvider();

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Same two-slot rule as for methods, declaration then structured text implementation,
            // but the outer object must be a property accessor.
            return typeof(IPropertyAccessorObject).IsAssignableFrom(objectType)
                && embeddedObjectTypes != null
                && embeddedObjectTypes.Length == 2
                && typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0])
                && typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
        }

        public IEmbeddedDiffViewer Create(
            int nLeftProjectHandle, Guid leftObjectGuid,
            int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
            string stLeftLabel, string stRightLabel)
        {
            var diffViewer = APEnvironment.CreatePropertyAccessorEmbeddedDiffViewer();
            Debug.Assert(diffViewer != null);

            var iecDiffViewer = APEnvironment.CreateIECEmbeddedDiffViewer();
            Debug.Assert(iecDiffViewer != null);

            iecDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, TEXT_DOCUMENT_PROVIDER);
            diffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, iecDiffViewer);
            return diffViewer;
        }
    }

    [TypeGuid("{B4BCBD03-8278-497d-9E01-0398A0EE490D}")]
    public class STTransitionEmbeddedDiffViewerFactory : IEmbeddedDiffViewerFactory
    {
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STTransitionTextDocumentProvider();

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Like actions, transitions are accepted only with a single embedded structured text
            // implementation and no declaration slot.
            return typeof(ITransitionObject).IsAssignableFrom(objectType)
                && embeddedObjectTypes != null
                && embeddedObjectTypes.Length == 1
                && typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]);
        }

        public IEmbeddedDiffViewer Create(
            int nLeftProjectHandle, Guid leftObjectGuid,
            int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
            string stLeftLabel, string stRightLabel)
        {
            var diffViewer = APEnvironment.CreateTransitionEmbeddedDiffViewer();
            Debug.Assert(diffViewer != null);

            var iecDiffViewer = APEnvironment.CreateIECEmbeddedDiffViewer();
            Debug.Assert(iecDiffViewer != null);

            iecDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, TEXT_DOCUMENT_PROVIDER);
            diffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, iecDiffViewer);
            return diffViewer;
        }
    }

    #region TextDocumentProvider

	/// <summary>
	/// Returns the text document only when obj is a method whose Implementation is a structured
	/// text implementation. A method written in another language, any other object type, or a null
	/// obj (the as cast yields null) all reach the ArgumentException.
	/// </summary>
	internal class STMethodTextDocumentProvider : ITextDocumentProvider
    {
        public ITextDocument GetTextDocument(IObject obj)
        {
            IPOUMethodObject method = obj as IPOUMethodObject;
            if (method != null)
            {
                ISTImplementationObject implementation = method.Implementation as ISTImplementationObject;
                if (implementation != null)
                {
                    return implementation.TextDocument;
                }
            }
            // The same message and parameter name are used whether the object kind or its
            // implementation kind is wrong, so the exception does not tell the two cases apart.
            throw new ArgumentException("Wrong type.", "obj");
        }
    }

    /// <summary>
    /// Works like the method provider, but for actions: a non-action object or a non structured
    /// text implementation ends in ArgumentException.
    /// </summary>
    internal class STActionTextDocumentProvider : ITextDocumentProvider
    {
        public ITextDocument GetTextDocument(IObject obj)
        {
            IActionObject action = obj as IActionObject;
            if (action != null)
            {
                ISTImplementationObject implementation = action.Implementation as ISTImplementationObject;
                if (implementation != null)
                {
                    return implementation.TextDocument;
                }
            }
            throw new ArgumentException("Wrong type.", "obj");
        }
    }
    /// <summary>
    /// Works like the other providers for program organization units. The local is named action but
    /// holds the cast to IPOUObject.
    /// </summary>
    internal class STPOUTextDocumentProvider : ITextDocumentProvider
    {
        public ITextDocument GetTextDocument(IObject obj)
        {
            IPOUObject action = obj as IPOUObject;
            if (action != null)
            {
                ISTImplementationObject implementation = action.Implementation as ISTImplementationObject;
                if (implementation != null)
                {
                    return implementation.TextDocument;
                }
            }
            throw new ArgumentException("Wrong type.", "obj");
        }
    }
	
    /// <summary>
    /// Works like the other providers for property accessors; this is the provider the property
    /// accessor factory hands to its IEC viewer.
    /// </summary>
    internal class AccessorTextDocumentProvider : ITextDocumentProvider
    {
        public ITextDocument GetTextDocument(IObject obj)
        {
            IPropertyAccessorObject accessor = obj as IPropertyAccessorObject;
            if (accessor != null)
            {
                ISTImplementationObject implementation = accessor.Implementation as ISTImplementationObject;
                if (implementation != null)
                {
                    return implementation.TextDocument;
                }
            }
            throw new ArgumentException("Wrong type.", "obj");
        }
    }

    /// <summary>
    /// Works like the other providers for transitions, returning the structured text document of a
    /// transition's Implementation or throwing ArgumentException.
    /// </summary>
    internal class STTransitionTextDocumentProvider : ITextDocumentProvider
    {
        public ITextDocument GetTextDocument(IObject obj)
        {
            ITransitionObject transition = obj as ITransitionObject;
            if (transition != null)
            {
                ISTImplementationObject implementation = transition.Implementation as ISTImplementationObject;
                if (implementation != null)
                {
                    return implementation.TextDocument;
                }
            }
            throw new ArgumentException("Wrong type.", "obj");
        }
    }

    #endregion
}
