/*
 * Collects the visual elements of one managed library as soon as it is constructed. Reading first
 * fetches the names of dependent libraries from the loaded library. It then wraps each signature
 * found for the library's display name and keeps only those whose wrapper is Valid. Each kept
 * element is tagged with the display name and the dependent-library list.
 */
#region Using directives
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    using ArrayList = System.Collections.ArrayList;

    internal class LibraryElementsData
	{
		ArrayList _alElements = new ArrayList();
		/// <summary>
		/// Starts as an empty array and is replaced during construction.
		/// </summary>
		string[] _stsAddLibs = new string[0];
		
        private IManagedLibrary _lib;

        #region ctor

        public LibraryElementsData(IManagedLibrary lib)
        {
            _lib = lib;

            ReadLibrary();
        }

        #endregion

        #region properties

        public IManagedLibrary Library
        {
            get
            {
                return _lib;
            }
        }

        public IVisualElementIdentification[] FoundElements
        {
            get
            {
                // Builds a new array on each call, in the order the signatures were found.
                IVisualElementIdentification[] elems = new IVisualElementIdentification[_alElements.Count];
                _alElements.CopyTo(elems);

                return elems;
            }
        }

			/// <summary>
			/// Returns the stored array itself, not a copy as FoundElements does.
			/// </summary>
			public string[] AdditionalLibraries
			{
				get
				{
					return _stsAddLibs;
				}
			}


        #endregion

        private void ReadLibrary()
        {
            // Must run before the loop, because each element identification receives _stsAddLibs.
            _stsAddLibs = LibrariesInformationUtil.GetDependantLibrariesFromLoadedLib(_lib.DisplayName);
                        
            foreach (ISignature sign in Utilities.FindVisualElements(_lib.DisplayName))
            {
                AddElementInformation(sign);
            }
        }

        #region helper methods

        private void AddElementInformation(ISignature signElement)
        {
            VisualElementSignatureWrapper wrapper = new VisualElementSignatureWrapper(signElement);
            // Invalid signatures are dropped silently, so FoundElements can be shorter than the
            // signature list.
            if (!wrapper.Valid)
            {
                return;
            }

            // Name
            VisualElementIdentification visElemId = new VisualElementIdentification(signElement, _lib.DisplayName, _stsAddLibs);

            // store the infos in the array list
            _alElements.Add(visElemId);
        }

        private bool HasVisuElementAttribute
        {
            get
            {
                return _lib.ProjectInfo.ContainsValue("VisuElements");
            }
        }
        #endregion

    }
}
