/*
 * Builds the data-flow links between the subnetworks of an INetwork in three constructor passes.
 * Top-level Demux trees that have an input become branches keyed by their variable id, with the
 * subnetwork index as source. Each subnetwork tree is then walked by this visitor, and each
 * inputless Demux it meets adds that subnetwork as a destination of the matching branch. Finally
 * every subnetwork gets a root path of upstream sources. The visitor callbacks read the loop index
 * and flag held in fields, so they only work during construction.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	internal class BranchExplorer : IBoxTreeVisitor4
	{
		/// <summary>
		/// Index of the subnetwork being walked; the constructor loop advances it and VisitDemux
		/// reads it to register destinations.
		/// </summary>
		private int								_iSubNetwork;
		/// <summary>
		/// Set true before each subnetwork is walked and cleared as soon as any Demux is seen in
		/// it.
		/// </summary>
		private bool							_bFloatingSubnetwork;
		private LDictionary<int, BranchInformation>	_branchInformations = null;
		private LDictionary<int, LList<int>>	_rootPaths = null;
		/// <summary>
		/// Stays -1 until the third pass finds the first subnetwork without an input branch.
		/// </summary>
		private int								_iInitialSubnetwork = -1;
		private LList<int>						_listFloatingSubnetworks = null;
		
		public BranchExplorer(INetwork inw)
		{
			_branchInformations = new LDictionary<int, BranchInformation>();
			// First, collect all output information
			for (int ii = 0; ii < inw.NetworkItemCount; ii++)
			{
				IBoxTreeDemux ibtdm = inw.GetTree(ii) as IBoxTreeDemux;
				// Only Demuxes with an input become branch sources; an inputless Demux is a
				// consumer, handled in the second pass.
				if (ibtdm != null && ibtdm.Input != null)
				{
					BranchInformation bi = new BranchInformation(ii);
					_branchInformations[ibtdm.VarId] = bi;
				}
			}
			//
			// Second, process inputs into declared outputs
			//
			for (_iSubNetwork = 0; _iSubNetwork < inw.NetworkItemCount; _iSubNetwork++)
			{
				IBoxTree ibt = inw.GetTree(_iSubNetwork);
				if (ibt != null)
				{
					// According to ICC, unconnected paths (branches) are interpreted
					// as if they were connected to a non-existent, floating Demux.
					_bFloatingSubnetwork = true;

					// Since the branch information is not only relevant for the graphical
					// display, but also for overall code generation, we register even
					// unconnected branches here, similar to what we would do in the
					// presence of a Demux.

					IBoxTreeDemux ibtdm = ibt as IBoxTreeDemux;
					if (ibtdm != null)
					{
						_bFloatingSubnetwork = false;
						if (ibtdm.Input != null)
						{
							// Walks only the input side, so a nested Demux found there registers
							// this subnetwork as a destination.
							ibtdm.Input.Visit(this);
						}
						else
						{
							BranchInformation bi;
							// A VarId with no matching source branch is ignored rather than
							// reported.
							if (_branchInformations.TryGetValue(ibtdm.VarId, out bi))
							{
								bi.AddDestination(_iSubNetwork);
							}
						}
					}
					else
					{
						ibt.Visit(this);
					}
				}
				
				if (_bFloatingSubnetwork)
				{
					if (_listFloatingSubnetworks == null)
					{
						_listFloatingSubnetworks = new LList<int>();
					}
					_listFloatingSubnetworks.Add(_iSubNetwork);
				}
			}
			//
			// Third, create root paths
			//
			if (_branchInformations != null)
			{
				_rootPaths = new LDictionary<int, LList<int>>();
				for (int ii = 0; ii < inw.NetworkItemCount; ii++)
				{
					LList<int> list = new LList<int>();
					int iins = Common.GetInputBranch(_branchInformations, ii);
					// Only the first subnetwork with no input branch becomes initial, and its path
					// holds the marker -1; later ones go through CollectInputs.
					if (iins == -1 && _iInitialSubnetwork == -1)
					{
						_iInitialSubnetwork = ii;
						list.Add(-1);
					}
					else
					{
						CollectInputs(_branchInformations, ii, list);
					}

					_rootPaths.Add(ii, list);
				}
			}
		}

		/// <summary>
		/// Recurses upstream before appending, so sources come out farthest first: if subnetwork 3
		/// is fed from 1 and 1 from 0, with nothing feeding 0, the list becomes [0, 1].
		/// </summary>
		private void CollectInputs(LDictionary<int, BranchInformation> branches, int nSubnetwork, LList<int> list)
		{
			BranchInformation bi = Common.GetInputBranchBySource(branches, nSubnetwork);
			if (bi != null)
			{
				int nSource = bi.Source;
				CollectInputs(branches, nSource, list);
				list.Add(nSource);
			}
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{
		}
		
		/// <summary>
		/// Reached for Demuxes nested inside a tree, which must be readers, so one with its own
		/// input throws; a second reference to the same variable in one subnetwork makes
		/// AddDestination throw.
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			// non-toplevel demux? should not happen
			if (ibtdm.Input != null)
			{
				throw new Exception("Non-toplevel demux may not have source");
			}
			_bFloatingSubnetwork = false;// INFO's found! Demux is toplevelobject in network
			BranchInformation bi;
			if (_branchInformations.TryGetValue(ibtdm.VarId, out bi))
			{
				bi.AddDestination(_iSubNetwork);
			}
		}
		
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}
		
		public void VisitOperand(IBoxTreeOperand ibto)
		{
		}
		
		public void VisitBox(IBoxTreeBox ibtb)
		{
			foreach (IBoxTree ibt in ibtb.InputItemList)
			{
				ibt.Visit(this);
			}
		}
		
		public void VisitAssign(IBoxTreeAssign ibta) 
		{
			ibta.RValue.Visit(this);
		}
		
		public void Visit(IBoxTreeParallel ibtp)
		{
			if (ibtp.Input != null)
			{
				ibtp.Input.Visit(this);
			}
		}
		
		/// <summary>
		/// Null rather than an empty dictionary when no branch was found.
		/// </summary>
		public LDictionary<int, BranchInformation> Branches
		{
			get
			{
				return (_branchInformations.Count == 0) ? null : _branchInformations;
			}
		}
		
		public int InitialSubnetwork
		{
			get
			{
				return _iInitialSubnetwork;
			}
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public int[] FloatingSubnetworks
		{
			get
			{
				// Null when a Demux was found in every subnetwork.
				return (_listFloatingSubnetworks != null) ? _listFloatingSubnetworks.ToArray() : null;
			}
		}
		
		public LList<BranchInformation> SortedList
		{
			get
			{
				// Depth-first pre-order from the initial subnetwork's output branch: each branch
				// comes before those of its destination subnetworks; empty if no output branch is
				// found.
				LList<BranchInformation>	list = new LList<BranchInformation>();
				if (_branchInformations != null)
				{
					int					iout = Common.GetOutputBranch(_branchInformations, _iInitialSubnetwork);
					if (iout != -1)
					{
						BranchInformation	binfo = _branchInformations[iout];
						list.Add(binfo);
						AddDestinations(list, binfo);
					}
				}
				return list;
				
			}
		}
		
		private void AddDestinations(LList<BranchInformation> list, BranchInformation branch)
		{
			foreach (int iSubNetwork in branch.Destinations)
			{
				int	iout = Common.GetOutputBranch(_branchInformations, iSubNetwork);
				if (iout != -1)
				{
					BranchInformation	binfo = _branchInformations[iout];
					list.Add(binfo);
					AddDestinations(list, binfo);
				}
			}
		}
		
		public LDictionary<int, LList<int>> RootPaths
		{
			get 
			{
				return _rootPaths;
			}
		}
}
}
