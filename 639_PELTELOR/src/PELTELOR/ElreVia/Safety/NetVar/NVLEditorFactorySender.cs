/*
 * Two editor factories for safe network variable lists: one builds the sender editor around a
 * variable declaration editor, and the other builds the receiver editor around a tree table view.
 * Each factory accepts an object type only when it implements the matching sender or receiver
 * interface and carries exactly one embedded object of the matching declaration interface. Names
 * and descriptions come from the safety string resources, and icons come from the safety icon set,
 * with the same icon used for both small and large.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.StandardCommands;
using PELTELOR.ElreVia.Core.Messaging;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Framework;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	#region NetVarEditorSenderFactory

	/// <summary>
	/// Factory for sender editors; both icon properties return the same sender icon.
	/// </summary>
	[TypeGuid("{0BEAD3A9-8F18-4D03-B580-A98475DF5EE9}")]
	[StorageVersion("3.5.5.0")]
	public class NVLEditorSenderFactory : IModelessEditorViewFactory
	{
		#region IObjectFactory Members
		public NVLEditorSenderFactory()
		{
		}

		public string Name
		{
            get { return StringsSafety.NVLEditorFactorySenderName; }
		}

		public string Description
		{
            get { return StringsSafety.NVLEditorFactorySenderDescription; }
		}

        public Icon SmallIcon
        {
            get { return APEnvironment.SafetyColors.Icons.SafetyIconNetVarSender; }
        }

        public Icon LargeIcon
        {
            get { return APEnvironment.SafetyColors.Icons.SafetyIconNetVarSender; }
        }
        #endregion

        #region IObjectFactory Members

        /// <summary>
        /// Checks if an IObject can be created by this ObjectFactory.
        /// </summary>
        /// <param name="objectType">The Type of IObject.</param>
        /// <param name="embeddedObjectTypes">The Types of embedded IObjects.</param>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // A null embedded-type array, or one whose length is other than one, is rejected. The
            // single embedded type must be assignable to ISafetyVarDeclObject, so a sender
            // carrying two embedded declarations is not accepted.
            return typeof(ISafetyNVLSenderObject).IsAssignableFrom(objectType)
                && embeddedObjectTypes != null 
                && embeddedObjectTypes.Length == 1
                && typeof(ISafetyVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
        }
        #endregion

        #region IModelessEditorViewFactory Members

        /// <summary>
        /// Creates a new <see cref="IEditorView"/> Instance.
        /// </summary>
        /// <returns>The <see cref="IEditorView"/> instance.</returns>
        public IEditorView Create()
        {
            // The declaration editor is initialized first, with this sender editor and a new
            // InterfaceObjectProvider. Only then is it passed into the sender editor's Initialize,
            // so each call receives an object that already exists.
            SafetyNVLSenderEditor nvlSenderEditor = new SafetyNVLSenderEditor();

            //erzeuge Deklaration
            SafetyVarDeclEditor editorUil = new SafetyVarDeclEditor();
            ISafetyVarDeclObjectProvider objectProvider = new PELTELOR.ElreVia.Safety.VarDecl.InterfaceObjectProvider();
            editorUil.Initialize(nvlSenderEditor, objectProvider);

            nvlSenderEditor.Initialize(editorUil);

            return nvlSenderEditor;
        }
        #endregion
	}

	#endregion

	#region NetVarEditorReceiverFactory

	/// <summary>
	/// Factory for receiver editors; both icon properties return the same receiver icon.
	/// </summary>
	[TypeGuid("{ABECF211-8CC5-43C8-A0A9-1CF56AE1B523}")]
	[StorageVersion("3.5.5.0")]
	public class NVLEditorReceiverFactory : IModelessEditorViewFactory
	{
		#region IObjectFactory Members
		public NVLEditorReceiverFactory()
		{
		}

		public string Name
		{
            get { return StringsSafety.NVLEditorFactoryReceiverName; }
		}

		public string Description
		{
            get { return StringsSafety.NVLEditorFactoryReceiverDescription; }
		}

        public Icon SmallIcon
        {
            get { return APEnvironment.SafetyColors.Icons.SafetyIconNetVarReceiver; }
        }

        public Icon LargeIcon
        {
            get { return APEnvironment.SafetyColors.Icons.SafetyIconNetVarReceiver; }
        }
        #endregion

        #region IObjectFactory Members

        /// <summary>
        /// Checks if an IObject can be created by this ObjectFactory.
        /// </summary>
        /// <param name="objectType">The Type of IObject.</param>
        /// <param name="embeddedObjectTypes">The Types of embedded IObjects.</param>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Requires exactly one embedded type assignable to ISafetyNVLReceiverDeclObject, which
            // is a different declaration interface from the one the sender factory checks.
            return typeof(ISafetyNVLReceiverObject).IsAssignableFrom(objectType)
                && embeddedObjectTypes != null 
                && embeddedObjectTypes.Length == 1
                && typeof(ISafetyNVLReceiverDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
        }
        #endregion

        #region IModelessEditorViewFactory Members

        /// <summary>
        /// Creates a new <see cref="IEditorView"/> Instance.
        /// </summary>
        /// <returns>The <see cref="IEditorView"/> instance.</returns>
        public IEditorView Create()
        {
            // The receiver editor is initialized with a new TreeTableView and no object provider,
            // unlike the sender editor's declaration editor.
            SafetyNVLReceiverEditor nvlEditor = new SafetyNVLReceiverEditor();

            TreeTableView enumerationEditor = new TreeTableView();
            nvlEditor.Initialize(enumerationEditor);

            return nvlEditor;
        }
        #endregion
	}
	#endregion
}
