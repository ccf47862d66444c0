/*
 * Holds the adapter, project handle and object guid that a text cell uses for input assistance. By
 * default it offers no categories and no input assistant, and subclasses override both. Initialize
 * must run before Adapter is used.
 */
using System;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public abstract class AbstractTextCellContext
    {
        private int _nProjectHandle;
        private Guid _guidObject;
        private IAdapter _adapter;

        public void Initialize(IAdapter adapter, int nProjectHandle, Guid guidObject)
        {
            _adapter = adapter;
            _nProjectHandle = nProjectHandle;
            _guidObject = guidObject;
            // Copies the adapter's setting, overwriting any value set earlier through
            // HelpButtonDisabled.
            _bNoHelpButton = adapter.HideInputAssistantButton;
        }

        public virtual IInputAssistantCategory[] CollectInputAssistantCategories()
        {
            // An empty array rather than null, so callers can iterate the result without a check.
            IInputAssistantCategory[] categories = new IInputAssistantCategory[0];
            return categories;
        }

        private bool _bNoHelpButton = false;
        public bool HelpButtonDisabled
        {
            set
            {
                _bNoHelpButton = value;
            }
            get
            {
                return _bNoHelpButton;
            }
        }

        public virtual bool HasInputAssistant
        {
            get
            {
                bool bResult = false;
                return bResult;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return _nProjectHandle;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _guidObject;
            }
        }

        public IAdapter Adapter
        {
            get { return _adapter; }
        }
    }
}
