using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Safety.LibraryObject;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// An instance of IItemProcessor that can be passed to <see cref="M:GetItems(IList&lt;ILibObject&gt;,ISafetyLib,IItemProcessor)" />
    /// and which finds the first processed INWLItem instance with the given id.
    /// </summary>
    internal class NWLItemFinder : AbstractItemProcessor
    {
        #region Private variables

        /// <summary>
        /// Items are matched against this id, and the first match is kept in the field below.
        /// </summary>
        private long _id;
        private INWLItem _nwlitem;
        private bool _bFinished;
        #endregion

        /// <summary>
        /// Constructs an NWLItemFinder instance. As all IItemProcessor of ElreVia, this code
        /// relies on a transactional sync with the editor. Do not reuse an instance of this class
        /// after the transaction is finished.
        /// </summary>
        /// <param name="id">a reference ID for the item to resolve (or -1)</param>
        public NWLItemFinder(long id)
        {
            _nwlitem = null;
            _id = id;
            _bFinished = false;
        }

        #region Implement IItemProcessor
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Parameters called be accepted also as null pointers" )]
        public override void Process(INWLItem inwlItem)
        {
            // The _nwlitem == null check makes the first match win. Later items with the same id
            // are ignored.
            if (inwlItem != null && inwlItem.Id == _id && _nwlitem == null)
            {
                _nwlitem = inwlItem;
				_bFinished = true;
            }
        }
        #endregion
        #region Implement IItemProcessor2
        
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Parameters called be accepted also as null pointers" )]
        public override void ProcessSnippet(ISTSnippet snippet)
        {
            if (snippet != null)
            {
                // The snippet is matched through its INWLItem Id, in the same way as Process.
                if (((INWLItem)snippet).Id == _id && _nwlitem == null)
                {
                    _nwlitem = snippet;
					_bFinished = true;
                }
            }
        }

		/// <summary>
		/// Turns true after the first match, so the traversal may stop early.
		/// </summary>
		public override bool Finished
		{
			get { return _bFinished; }
		}
		#endregion
		/// <summary>
        /// Gets the item that techounically has been found. If lib objects had been passed which contains the same ID
        /// the first one encontered while traversing the given list of lib objekts is returned.
        /// 
        /// Implementors of the interface INWLItem must take care of not assigning ids from the userland to them. 
        /// For the time, ids are not restored from persistent representation (CW-9779), it is important that 
        /// implementors respectively create and place items which have been ID -1 after loading or creation while
        /// it is legal for user code to assign -1 to an item, all other numbers up to <see cref="CreateIds" />
        /// are reserved by the implementing code.
        /// </summary>
		public INWLItem Item
        {
            get
            {
                return _nwlitem;
            }
        }
    }
}
