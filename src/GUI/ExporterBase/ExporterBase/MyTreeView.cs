using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using torneTec.EIF.Datamanager.Definitions;
using torneTec.EIF.Datamanager.Definitions.Datastructures;
using torneTec.EIF.GUI.Exporter.Base;

namespace torneTec.EIF.GUI.Exporter.Base
{   
    // This Class corrects the Behavoir of the TreeView (paint)
    // and the Eventhandling/Multiselection definition
    internal class MyTreeView : TreeView
    {
        public delegate void SelectionChangedEventHandler(object sender, EventArgs e);
        public event SelectionChangedEventHandler SelectionChangedEvent;
		/// <summary>
		/// Raised once per node added or removed, so clearing n nodes raises it n times.
		/// </summary>
		protected virtual void RaiseSelectionChangedEvent()
		{
			if (SelectionChangedEvent != null)
			{
				SelectionChangedEvent(this, new EventArgs());
			}
		}

		#region Constructors...

        public MyTreeView()
        {
            
		}

		#endregion


        #region Area MenuItemLogic ...
		private TreeNode _selNode;
        private bool bPaintFocusRect = false;

        /// <summary>
        /// Hides the base property. The getter returns SelNode, not the native selection. The
        /// setter raises bPaintFocusRect around the base assignment so OnBeforeSelect lets it
        /// through. Code holding a plain TreeView reference reaches the base property instead.
        /// </summary>
        public new TreeNode SelectedNode
        {
            get
            {
                return SelNode;
            }
            set
            {
                bPaintFocusRect = true;
                base.SelectedNode = value;
                bPaintFocusRect = false;
            }
        }

        /// <summary>
        /// The Mouse* properties read the keyboard state live at handling time, while the Keyboard*
        /// helpers test the modifiers carried by the key event.
        /// </summary>
        private bool MouseModKeyShift
        {
            get
            {
                return (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            }
        }

        private bool MouseModKeyControl
        {
            get
            {
                return (Control.ModifierKeys & Keys.Control) == Keys.Control;
            }
        }

        private bool MouseModKeyAlt
        {
            get
            {
                return (Control.ModifierKeys & Keys.Alt) == Keys.Alt;
            }
        }


        #endregion

		#region Handling Multiselection

		/// <summary>
		/// The tree nodes of the multiselection
		/// </summary>
        private List<TreeNode> _selNodes = new List<TreeNode>();
		/// <summary>
		/// Returns the live list. Callers such as the drag handler keep and enumerate this same
		/// instance.
		/// </summary>
		public List<TreeNode> SelNodes
		{
			get
			{
				return _selNodes;
			}
			set
			{
				_selNodes = value;
			}
		}


		/// <summary>
		/// Assigning SelNode changes neither the native selection nor any colors; it only sets the
		/// anchor for keyboard moves and shift-click ranges.
		/// </summary>
		public TreeNode SelNode
		{
			get
			{
				return _selNode;
			}
			set
			{
				_selNode = value;
			}
		}

        /// <summary>
        /// The deepest level that can be selected. SelNodesAdd and ChangeSelNode refuse deeper
        /// nodes, button-down messages on them are swallowed, and Up/Down navigation stops only on
        /// nodes exactly at this level.
        /// </summary>
        private int _ilevel = -1;
		public int Ilevel
		{
			get
			{
				return _ilevel;
			}
			set
			{
				_ilevel = value;
			}
		}

        private bool KeyboardModKeyAlt(Keys k)
        {
            return (k & Keys.Alt) == Keys.Alt;
        }

        private bool KeyboardModKeyControl(Keys k)
        {
            return (k & Keys.Control) == Keys.Control;
        }

        private bool KeyboardModKeyShift(Keys k)
        {
            return (k & Keys.Shift) == Keys.Shift;
        }
        #region Simulation of Highlighting
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int WM_MOUSEHOVER = 0x02A1;
        private const int WM_MOUSELEAVE = 0x02A3;
        /// <summary>
        /// Notification codes are negative, so they are stored as unsigned values for the switch on
        /// nm.code.
        /// </summary>
        private const uint TVN_BEGINDRAGA = unchecked((uint)-407); // to support mouse handling
        private const uint TVN_BEGINDRAGW = unchecked((uint)-456); // to support mouse handling
        private const uint TVN_BEGINRDRAGA = unchecked((uint)-408); // to support mouse handling
        private const uint TVN_BEGINRDRAGW = unchecked((uint)-457); // to support mouse handling
        /// <summary>
        /// The offset the framework adds to notifications it reflects back to the control that sent
        /// them.
        /// </summary>
        private const Int32 WM_REFLECT = 0x2000;
        private const Int32 WM_NOTIFY = 0x4e; // to support multiselection notify
        private bool down_pressed = false;

        /// <summary>
        /// Selected nodes are highlighted only while the tree has focus and shown in control colors
        /// otherwise, so the active pane stands out.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            SetTreeActive(true);
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            SetTreeActive(false);
            base.OnLostFocus(e);
        }

        private void SetTreeActive(bool active)
        {
            foreach (TreeNode tn in SelNodes)
            {
                if (tn != null)
                {
                    if (active)
                    {
                        tn.BackColor = SystemColors.Highlight;
                        tn.ForeColor = SystemColors.HighlightText;
                    }
                    else
                    {
                        tn.BackColor = SystemColors.Control;
                        tn.ForeColor = ForeColor;
                    }
                }
            }
        }

        #endregion

        public bool IsTreeNodeSelected(TreeNode tn)
        {
            bool bTreeNodeSelected = false;
            if (tn != null && SelNodes != null)
            {
                if (SelNodes.Contains(tn))
                    bTreeNodeSelected = true;
            }
            return bTreeNodeSelected;
        }

        /// <summary>
        /// Clean/delete all "marked - by color" TreeNodes
        /// </summary>
	    public void ClearSelNodes()
		{
			if (SelNodes != null)
			{
				int selNodesCount = SelNodes.Count;
				// Runs one pass per originally selected node. Each pass removes one node and
				// breaks at once, because continuing the foreach over a list just modified would
				// throw.
				for (int i = 0; i < selNodesCount; i++)
				{
					foreach (TreeNode selNode in SelNodes)
					{
						if (SelNodesRemove(selNode))
							break; // exit most inner foreach
					}
				}
			}
			else
			{
				SelNodes = new List<TreeNode>();
			}
		} 
 

        /// <summary>
        /// Deselect Node - non Multiselection - back to default color
        /// </summary>
        /// <param name="tn">The tree node.</param>
		private void DeselectColorsNode(TreeNode tn)
		{
			// Deselected nodes return to window colors, unlike the control colors used for
			// selected nodes while the tree is unfocused.
			tn.BackColor = System.Drawing.SystemColors.Window;
			tn.ForeColor = System.Drawing.SystemColors.WindowText;
		}

        /// <summary>
        /// Select Non Multiselection - change color to "selected"
        /// </summary>
        /// <param name="tn">The tree node.</param>
		private void SelectColorsNode(TreeNode tn)
		{
			tn.BackColor = System.Drawing.SystemColors.Highlight;
			tn.ForeColor = System.Drawing.SystemColors.HighlightText;
		}

        /// <summary>
        /// Add a tree node to which belongs to the Multiselection list
        /// </summary>
        /// <param name="tn">The tree node.</param>
        /// <returns>Return true if node is in the multiselection List.</returns>
		private bool SelNodesAdd(TreeNode tn)
		{
			bool bTreeNodeInList = false;

			// Nulls, nodes already selected and nodes deeper than Ilevel are refused, and the
			// method returns false for them.
			if ((tn != null) && (!IsTreeNodeSelected(tn)) && (tn.Level <= Ilevel))
			{
				SelNodes.Add(tn);
				SelectColorsNode(tn);
                bTreeNodeInList = true;
				RaiseSelectionChangedEvent();
			}
			return bTreeNodeInList;
		}

        /// <summary>
        /// Removes a tree node from the multiselection TreeNoteList.
        /// </summary>
        /// <param name="tn">The tree node.</param>
        /// <returns>
        /// Return true if successfully removed otherwise any error occurs or
        /// does not exist in the list.
        /// </returns>
		private bool SelNodesRemove(TreeNode tn)
		{
			bool bTreeNodeRemoveFromList = false;
			if (IsTreeNodeSelected(tn))
			{
				DeselectColorsNode(tn);
				SelNodes.Remove(tn);
                bTreeNodeRemoveFromList = true;
				RaiseSelectionChangedEvent(); 
			}
			return bTreeNodeRemoveFromList;
		}

        /// <summary>
        /// Changes the active TreeNote
        /// </summary>
        /// <param name="tn">The tree node.</param>
		protected void ChangeSelNode(TreeNode tn)
		{
			// Sets the anchor and the native selection together, then scrolls the node into view.
			if (tn != null && tn.Level <= Ilevel)
			{
				SelNode = tn;
				SelectedNode = tn;
				tn.EnsureVisible();
			}
		}

        /// <summary>
        /// Selects a node to the multiselection TreeNoteList.
        /// </summary>
        /// <param name="tn">The tree node.</param>
        /// <param name="bChangeSelNode">if set to <c>true</c> The function can change the active TreeNote.</param>
        /// <param name="expand">if set to <c>true</c> The TreeNode expands.</param>
        /// <returns>
        /// Return true if successfully selected otherwise any error occurs or
        /// does not exist in the list.
        /// </returns>
		public bool SelectNode(TreeNode tn, bool bChangeSelNode, bool expand)
		{
			// Returns true only if tn ends up as SelNode. With bChangeSelNode false, that holds
			// only when tn already was the anchor. Expansion happens only together with
			// bChangeSelNode.
			bool bTreeNodeSelected = false;
			if (tn != null)
			{
				if (SelNodes != null)
				{
					SelNodesAdd(tn);
				}

				if (bChangeSelNode)
				{
					ChangeSelNode(tn);
				}
				
				if (SelNode == tn)
					bTreeNodeSelected = true;

				if (bChangeSelNode)
				{
					if (expand)
					{
						tn.Expand();
					}
				}
			}
			return bTreeNodeSelected;
		}

		/// <summary>
		/// Deselects a node from the multiselection TreeNoteList.
		/// </summary>
        /// <param name="tn">The tree node.</param>
        /// <param name="bChangeSelNode">if set to <c>true</c> The function can change the active TreeNote.</param>
        /// <returns>
		/// Return true if successfully deselected otherwise any error occurs or
		/// does not exist in the list.
		/// </returns>
		protected bool DeselectNode(TreeNode tn, bool bChangeSelNode)
		{
			// Returns true after a removal, and also whenever bChangeSelNode is set while SelNode
			// is not null, even if tn was not selected.
			bool bTreeNodeDeselected = false;
			bool bTreeNodeInTreeNodeList = false;
			// Falls keine Multiselection vorhanden, soll tn dennoch ausgewählt bleiben
			if (tn != null && SelNodes.Count > 0 && (IsTreeNodeSelected(tn)))
				bTreeNodeInTreeNodeList = true;

			if (bTreeNodeInTreeNodeList)
			{
				SelNodesRemove(tn);
				// Testabfrage ob aktuelle TreenNode des selben Namens bereits in der TreeNodeListe steht
				if (!IsTreeNodeSelected(tn))
					bTreeNodeDeselected = true;
			}

			if (bChangeSelNode)
			{
				if (tn != null)
					tn.Expand();
                if (SelNode != null)
                {
                    bTreeNodeDeselected = true;
                }
				
			}
			return bTreeNodeDeselected;
		}

        /// <summary>
        /// Processes the node branch to the multiselection TreeNoteList.
        /// </summary>
        /// <param name="tn">The tree node.</param>
        /// <param name="bTopSelNode">if set to <c>true</c> The function selects the top node only.</param>
        /// <param name="bchangeSelNode">if set to <c>true</c> The function can change the active TreeNote.</param>
        /// <returns>
        /// Return true if a tree node was given.
        /// </returns>
        public bool SelectBranch(TreeNode tn, bool bTopSelNode, bool bchangeSelNode)
		{
			// For a node at Ilevel that has a parent, every sibling is selected as well. With
			// bTopSelNode the given node is selected last, after its siblings, so it ends as the
			// anchor.
			bool bBranchSelected = false;
			if (tn != null)
			{
				if (!bTopSelNode)
				{
					SelectNode(tn, bchangeSelNode, true);
				}
				if (tn.Level == Ilevel)  // Check if the given node is at level X (here any level)
				{
					if (tn.Parent != null)
					{
						TreeNode topTreeNode = tn.Parent;  // find parent node
						foreach (TreeNode childNode in topTreeNode.Nodes)
						{
							SelectNode(childNode, false, true);  // set any sub node of the parentNode
						}
						if (bTopSelNode)
						{
							SelectNode(tn, bchangeSelNode, true);
						}
						
					}
				}
				bBranchSelected = true;
			}
			return bBranchSelected;
		}

        /// <summary>
        /// Processes the node branch from the multiselection TreeNoteList.
        /// </summary>
        /// <param name="tn">The tree node.</param>
        /// <param name="bChangeSelNode">if set to <c>true</c> The function can change the active TreeNote.</param>
        /// <returns>
        /// Return true if a tree node was given.
        /// </returns>
        public bool DeselectBranch(TreeNode tn, bool bChangeSelNode)
		{
			// Clears the anchor only when it is tn and bChangeSelNode is set. It then deselects tn
			// and, at Ilevel, all of its siblings.
			bool bBranchDeselected = false;
			if (tn != null)
			{
				// First Deselect the TreeNote if we hold the SelNode
				if (tn == SelNode)
				{
					if (bChangeSelNode)
						SelNode = null;
				}
				// Second Deselect the last clicked Node
				DeselectNode(tn, bChangeSelNode);
				if (tn.Level == Ilevel)  // Check if the given node is at level X (here any level)
				{
					if (tn.Parent != null)
					{
						TreeNode topTreeNode = tn.Parent;  // find parent node
						foreach (TreeNode childNode in topTreeNode.Nodes)
						{
							DeselectNode(childNode, bChangeSelNode);  // unselect any sub node of the parentNode
						}
					}
				}
				bBranchDeselected = true;
			}
			return bBranchDeselected;
		}

		/// <summary>
		/// Select any node of a given level.
		/// </summary>
        /// <param name="iLevel">The i level.</param>
        /// <param name="bChangeSelNode">if set to <c>true</c> The function can change the active TreeNote.</param>
		public void SelectAllNodes(int iLevel, bool bChangeSelNode)
		{
			// Descends until iLevel and selects the nodes found there; a node deeper than iLevel
			// stops the scan of that collection. For iLevel 1, the roots are passed over and their
			// children selected.
			foreach(TreeNode childNode in this.Nodes)
			{
				if (childNode.Level == iLevel)
				{
					SelectNode(childNode, bChangeSelNode, true);
				}
				else if (childNode.Level >= iLevel)
				{
					break;
				}
				else
				{
					SelectAllNodes(childNode, iLevel, bChangeSelNode);
				}
			}
		}


        /// <summary>
        /// Select any node of a given level branch.
        /// </summary>
        /// <param name="tn">The tree node.</param>
        /// <param name="iLevel">The i level.</param>
        /// <param name="bChangeSelNode">if set to <c>true</c> The function can change the active TreeNote.</param>
		public void SelectAllNodes(TreeNode tn, int iLevel, bool bChangeSelNode)
		{
			foreach (TreeNode childNode in tn.Nodes)
			{
				if (childNode.Level == iLevel)
				{
					SelectNode(childNode, bChangeSelNode, true);
				}
				else if (childNode.Level >= iLevel)
				{
					break;
				}
				else
				{
					SelectAllNodes(childNode, iLevel, bChangeSelNode);
				}
			}
		}

        /// <summary>
        /// Returns false when it selected the node. It returns true when it deselected the node, or
        /// when the node lies below Ilevel and was left alone.
        /// </summary>
        public bool ToggleNode(TreeNode tn, bool bChangeSelNode)
		{
			bool bTreeNodeIsSelected = true;
			if (tn.Level <= Ilevel)
			{
				if (SelNodes != null && IsTreeNodeSelected(tn))
				{
					DeselectNode(tn, bChangeSelNode);
				}
				else
				{
					SelectNode(tn, bChangeSelNode, true);
					bTreeNodeIsSelected = false;
				}
			}
			return bTreeNodeIsSelected;
		}

		/// <summary>
		/// Handling keyboard keys
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// The navigation keys manage the multiselection here; native keyboard selection is
			// cancelled in OnBeforeSelect. With Control held, the key is marked handled, which
			// also skips base.OnKeyDown and the KeyDown event.
			bool bAnyTreeNodeInList = false;
			switch (e.KeyCode)
			{
				case Keys.Down:
					if (SelNode != null)
					{
						TreeNode oldTreeNode = SelNode;
						
						if (!KeyboardModKeyShift(e.Modifiers))
							ClearSelNodes();

						// GetNextVisibleNode skips every visible node not at Ilevel, so null means
						// no further selectable row is visible.
						TreeNode foundedTreeNode = GetNextVisibleNode(oldTreeNode);

						// not found in level branch -> find next top (MAIN)node and select the sub node
						if (foundedTreeNode == null)
						{
							// From the last child of an application, the next application is
							// expanded and its first child taken. From a root, the root itself is
							// expanded. If that node has no children, the old node stays selected.
							if (oldTreeNode.Parent != null && oldTreeNode.Parent.Level == (Ilevel - 1))
							{
								int mainIndex = oldTreeNode.Parent.Index + 1;
								if (mainIndex < Nodes.Count)
								{
									TreeNode main = Nodes[mainIndex];

									if (main != null)
									{
										main.Expand();
										foundedTreeNode = main.FirstNode;
									}
								}
							}
							else if (oldTreeNode.Parent == null)
							{
								oldTreeNode.Expand();
								foundedTreeNode = oldTreeNode.FirstNode;
							}
						}

						// A target that is already selected means a shift range is being walked
						// back, so the old node is dropped instead of the target being added.
						if (foundedTreeNode != null)
						{
							// only select node for Mulitselection
							if (!IsTreeNodeSelected(foundedTreeNode))
							{
								SelectNode(foundedTreeNode, true, true);
							}
								// only deselect old and select new
							else
							{
								DeselectNode(oldTreeNode, true);
								SelNode = foundedTreeNode;
								SelectedNode = foundedTreeNode;
							}
						}
						else
						{
							SelectNode(oldTreeNode, true, true);
						}
						if (KeyboardModKeyControl(e.Modifiers))
							e.Handled = true;
					}
					break;
				case Keys.Up:
					if (SelNode != null)
					{
						TreeNode oldTreeNode = SelNode;

						if (!KeyboardModKeyShift(e.Modifiers))
							ClearSelNodes();

						TreeNode foundedTreeNode = GetPreviousVisibleNode(oldTreeNode);

						// not found in level branch -> find next top (MAIN)node and select the sub node
						if (foundedTreeNode == null)
						{
							if (oldTreeNode.Parent != null && oldTreeNode.Parent.Level == (Ilevel - 1))
							{
								{
									int mainIndex = oldTreeNode.Parent.Index - 1;
									if (mainIndex >= 0)
									{
										TreeNode main = Nodes[mainIndex];

										if (main != null)
										{
											main.Expand();
											foundedTreeNode = main.LastNode;
										}
									}
								}
							}
							else
							{
                                if (oldTreeNode.Parent == null)
                                {
                                    int mainIndex = oldTreeNode.Index - 1;
                                    if (mainIndex >= 0)
                                    {
                                        TreeNode main = Nodes[mainIndex];

                                        if (main != null)
                                        {
                                            main.Expand();
                                            foundedTreeNode = main.LastNode;
                                        }
                                    }
                                }
							}
						}


						if (foundedTreeNode != null)
						{
							// only select node for Mulitselection
							if (!IsTreeNodeSelected(foundedTreeNode))
							{
								SelectNode(foundedTreeNode, true, true);
							}
							// only deselect old and select new
							else
							{
								DeselectNode(oldTreeNode, true);
								SelNode = foundedTreeNode;
								SelectedNode = foundedTreeNode;
							}
						}
						else
						{
							SelectNode(oldTreeNode, true, true);
						}
						if (KeyboardModKeyControl(e.Modifiers))
							e.Handled = true;
					}
					break;
				case Keys.Right:
                    if (SelNode != null)
                    {
                        if (!SelNode.IsExpanded)
                        {
                            SelNode.Expand();

                            if (!KeyboardModKeyShift(e.Modifiers))
                                ClearSelNodes();

                            SelectNode(SelNode, true, true);
                        }
                        else
                        {
                            if (!KeyboardModKeyShift(e.Modifiers))
                                ClearSelNodes();

                            // FirstNode is null on a leaf, and a child below Ilevel is refused, so
                            // after the clear the selection can end up empty.
                            SelectNode(SelNode.FirstNode, true, true);

                        }

                        if (KeyboardModKeyControl(e.Modifiers))
                            e.Handled = true;
                    }
					break;
				case Keys.Left:
                    if (SelNode != null)
                    {
                        if (SelNode.IsExpanded)
                        {
                            SelNode.Collapse();

                            if (!KeyboardModKeyShift(e.Modifiers))
                                ClearSelNodes();

                            SelectNode(SelNode, true, false);
                        }
                        else if (SelNode.Parent != null)
                        {
                            if (!KeyboardModKeyShift(e.Modifiers))
                                ClearSelNodes();

                            SelectNode(SelNode.Parent, true, false);
                        }
                        if (KeyboardModKeyControl(e.Modifiers))
                            e.Handled = true;
                    }
					break;
				case Keys.Home:
					if (SelNode != null)
					{
						if (!KeyboardModKeyShift(e.Modifiers) && !KeyboardModKeyAlt(e.Modifiers))
						{
							ClearSelNodes();
							// Nodes[0] exists, because SelNode is only ever set to nodes of this
							// tree.
							SelectNode(Nodes[0], true, true);
						}

						else
						{
							if (!KeyboardModKeyAlt(e.Modifiers))
							{
								TreeNode actualtvn = SelNode;
								while (actualtvn != null && actualtvn.PrevVisibleNode != null)
								{
									actualtvn = actualtvn.PrevVisibleNode;
									SelectNode(actualtvn, true, true);
								}
							}
							else
							{
								TreeNode actualtvn = SelNode;
								if (KeyboardModKeyShift(e.Modifiers))
                                    SelectBranch(actualtvn, true, true);

								while (actualtvn != null && actualtvn.PrevVisibleNode != null)
								{
									actualtvn = actualtvn.PrevVisibleNode;
                                    SelectBranch(actualtvn, true, true);

								}
							}
						}
						if (KeyboardModKeyControl(e.Modifiers))
							e.Handled = true;
					}
					break;
				case Keys.End:
					if (SelNode != null)
					{
						if (!KeyboardModKeyShift(e.Modifiers) && !KeyboardModKeyAlt(e.Modifiers))
						{
							ClearSelNodes();
							TreeNode actualtvn = SelNode;
							while (actualtvn != null && actualtvn.NextVisibleNode != null)
							{
								actualtvn = actualtvn.NextVisibleNode;
							}
							SelectNode(actualtvn, true, true);
						}
						else
						{
							if (!KeyboardModKeyAlt(e.Modifiers))
							{
								TreeNode actualtvn = SelNode;
								while (actualtvn != null && actualtvn.NextVisibleNode != null)
								{
									actualtvn = actualtvn.NextVisibleNode;
									SelectNode(actualtvn, true, true);
								}
							}
							else
							{
								TreeNode actualtvn = SelNode;
								if (KeyboardModKeyShift(e.Modifiers))
                                    SelectBranch(actualtvn, false, true);

								while (actualtvn != null && actualtvn.NextVisibleNode != null)
								{
									actualtvn = actualtvn.NextVisibleNode;
                                    SelectBranch(actualtvn, false, true);
								}
							}
						}
						if (KeyboardModKeyControl(e.Modifiers))
							e.Handled = true;
					}
					break;
				case Keys.PageUp:
					if (SelNode != null)
					{
						TreeNode startNode = GetNodeAt(0, 0);
						TreeNode oldNode = SelNode;
						if (!KeyboardModKeyShift(e.Modifiers))
						{
							// Without Shift, the selection is cleared and bAnyTreeNodeInList
							// forces the page-step branch below.
							ClearSelNodes();
							DeselectNode(SelNode, true);
							SelNode = null;
							bAnyTreeNodeInList = true;
						}

						if (startNode != SelNode && !bAnyTreeNodeInList)
						{
							if (startNode != null)
							{
								TreeNode currentNode = oldNode;
								SelectNode(currentNode, true, true);

								while ((currentNode != null) && (GetPreviousVisibleNode(currentNode) != null) && (currentNode != startNode))
								{
									currentNode = GetPreviousVisibleNode(currentNode);
									if (KeyboardModKeyShift(e.Modifiers))
									{
										if (!IsTreeNodeSelected(currentNode))
										{
											SelectNode(currentNode, true, true);
										}
										else
										{
											DeselectNode(GetNextVisibleNode(currentNode), true);
											SelNode = currentNode;
											SelectedNode = currentNode;
										}
									}
								}
								SelectNode(startNode, true, true);  // Wert an einen event/Funktion übergeben
							}
						}
						else
						{
							TreeNode currentNode = oldNode;
							// A page is the number of whole rows in the client area: 304 pixels at
							// 16 pixels per item gives 19 steps. Only Ilevel rows count as steps,
							// because the helper skips the others.
							int nVisibleNodes = ClientRectangle.Height / this.ItemHeight;
							for (int i = 0; i < nVisibleNodes; i++)
							{
								TreeNode temp = currentNode;
								currentNode = GetPreviousVisibleNode(currentNode);
								if (currentNode != null)
								{
									if (KeyboardModKeyShift(e.Modifiers))
									{
										if (!IsTreeNodeSelected(currentNode))
										{
											SelectNode(currentNode, true, true);
										}
										else
										{
											DeselectNode(GetNextVisibleNode(currentNode), true);
											SelNode = currentNode;
											SelectedNode = currentNode;
										}
									}
								}
								else
								{
									currentNode = temp;
									break;
								}
							}
							SelectNode(currentNode, true, true); // Wert an einen event/Funktion übergeben
						}

						if (KeyboardModKeyControl(e.Modifiers))
							e.Handled = true;
					}
					break;
				case Keys.PageDown:
					if (SelNode != null)
					{
						TreeNode endNode = GetNodeAt(0, this.ClientRectangle.Height - this.ItemHeight);
						TreeNode oldNode = SelNode;

						if (!KeyboardModKeyShift(e.Modifiers))
						{
							ClearSelNodes();
							DeselectNode(SelNode, true);
							SelNode = null;
							bAnyTreeNodeInList = true;
						}

						// An empty last row means the tree is shorter than the view.
						// SelectNode(null) then does nothing, and the end node becomes the last
						// visible node of the tree. Nodes is not empty here, because SelNode is
						// set.
						if (endNode == null)
						{
							SelectNode(endNode, true, true); // Wert an einen event/Funktion übergeben

							endNode = Nodes[Nodes.Count - 1];
							while (endNode != null && endNode.NextVisibleNode != null)
							{
								endNode = endNode.NextVisibleNode;
							}
						}
						if (endNode != SelNode && !bAnyTreeNodeInList)
						{
							if (endNode != null)
							{
								TreeNode currentNode = oldNode;
								SelectNode(currentNode, true, true);
								while ((currentNode != null) && (GetNextVisibleNode(currentNode) != null) && (currentNode != endNode))
								{
									currentNode = GetNextVisibleNode(currentNode);
									if (KeyboardModKeyShift(e.Modifiers))
									{
										if (!IsTreeNodeSelected(currentNode))
										{
											SelectNode(currentNode, true, true);
										}
										else
										{
											DeselectNode(GetPreviousVisibleNode(currentNode), true);
											SelNode = currentNode;
											SelectedNode = currentNode;
										}
									}
								}
								SelectNode(endNode, true, true); // Wert an einen event/Funktion übergeben
							}
						}
						else
						{
							TreeNode currentNode = oldNode;
							int nVisibleNodes = ClientRectangle.Height / ItemHeight;
							for (int i = 0; i < nVisibleNodes; i++)
							{
								TreeNode temp = currentNode;
								currentNode = GetNextVisibleNode(currentNode);
								if (currentNode != null)
								{
									if (KeyboardModKeyShift(e.Modifiers))
									{
										if (!IsTreeNodeSelected(currentNode))
										{
											SelectNode(currentNode, true, true);
										}
										else
										{
											DeselectNode(GetPreviousVisibleNode(currentNode), true);
											SelNode = currentNode;
											SelectedNode = currentNode;
										}
									}
								}
								else
								{
									currentNode = temp;
									break;
								}
							}
							SelectNode(currentNode, true, true); // Wert an einen event/Funktion übergeben
						}

						if (KeyboardModKeyControl(e.Modifiers))
							e.Handled = true;
					}
					break;
				case Keys.A:
					if (KeyboardModKeyControl(e.Modifiers))
					{
						if (SelNode != null)
						{
							if (SelNode.Parent != null)
							{
								if (KeyboardModKeyShift(e.Modifiers))
								{
									foreach (TreeNode childNode in SelNode.Parent.Nodes)
									{
										SelectNode(childNode, false, true);
									}
								}
								else
								{
									SelectAllNodes(Ilevel, false);
								}
							}
							else
							{
								// On a root, Shift selects its children and makes each one the
								// anchor in turn. Without Shift, every Ilevel node is selected.
								if (KeyboardModKeyShift(e.Modifiers))
								{
									foreach (TreeNode childNode in SelNode.Nodes)
									{
										SelectNode(childNode, true, true);
									}
								}
								else
								{
									SelectAllNodes(Ilevel, true);
								}
							}
						}
						else
						{
							SelectAllNodes(Ilevel, true);
						}
					}
					break;
				case Keys.E:
					if (KeyboardModKeyControl(e.Modifiers))
					{
						if ((KeyboardModKeyAlt(e.Modifiers) || KeyboardModKeyShift(e.Modifiers)) && SelNode != null)
						{
							if (SelNode.Parent != null)
							{
								SelNode.Parent.Expand();
							}
							else 
							{
								SelNode.Expand();
							}
							SelectedNode = SelNode;
						}
						else
						{
							this.ExpandAll();
							// The assignment reaches only the native selection; SelNode follows
							// through OnAfterSelect.
							if (this.Nodes.Count > 0)
								this.SelectedNode = this.Nodes[0];
						}
					}
					break;
				case Keys.Q:
					if (KeyboardModKeyControl(e.Modifiers))
					{
						if ((KeyboardModKeyAlt(e.Modifiers) || KeyboardModKeyShift(e.Modifiers)) && SelNode != null)
						{
							if (SelNode.Parent != null)
							{
								SelNode.Parent.Collapse();
								SelectedNode = SelNode.Parent;
							}
							else
							{
								SelNode.Collapse();
								SelectedNode = SelNode;
							}
						}
						else
						{
							this.CollapseAll();
							if (this.Nodes.Count > 0)
								this.SelectedNode = this.Nodes[0];
						}
					}
					break;
				case Keys.Space:
					if (SelNodes.Count > 0)
					{
						// The Space toggle uses SelNode, not the node under the cursor, and
						// this.Parent must be the ExportMainForm.
						ExportMainForm.PerformSelect(this.Parent, SelNode);
						e.Handled = true; // the check boxes are set: Mono's TreeView must not toggle them again
					}
					break;
				// Lone modifier keys are swallowed so they never reach the native control.
				case Keys.Shift:
				case Keys.Control:
					e.Handled = true;
					break;
				default:
					// Mono does not hand the shortcut keys of a context menu to its items
					if (ContextMenuStrip != null)
					{
						foreach (ToolStripMenuItem item in ContextMenuStrip.Items)
						{
							// The whole key, modifiers included, must equal the item's shortcut.
							// The loop casts every item to ToolStripMenuItem, so the strip may
							// hold only menu items.
							if (item.ShortcutKeys == e.KeyData)
								item.PerformClick();
						}
					}
					break;
			}
			if (e.Handled)
				return;

			base.OnKeyDown(e);
		}
		#endregion
      
        /// <summary>
        /// Every native selection change is cancelled unless it comes through the SelectedNode
        /// setter, which raises bPaintFocusRect. Mouse selections are first turned into
        /// multiselection changes by BeforeSelectMethod. Keyboard selections are dropped because
        /// OnKeyDown already handled the key, and Unknown ones are cancelled without further
        /// action.
        /// </summary>
        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            if (bPaintFocusRect == false)
            {
                if (e.Action != TreeViewAction.Unknown && e.Action != TreeViewAction.ByKeyboard)
                {
					BeforeSelectMethod(e.Node);
                }
                e.Cancel = true;
            }
            base.OnBeforeSelect(e);
		}

        /// <summary>
        /// Control toggles the clicked node, and Control+Alt toggles its whole branch. Shift
        /// selects the range from the anchor to the clicked node, keeping the earlier selection if
        /// Control is also held. A plain click replaces the selection.
        /// </summary>
        private void BeforeSelectMethod(TreeNode tnMain)
        {
            
            if (MouseModKeyControl && !MouseModKeyShift)
            {
                if (MouseModKeyAlt)
                {
					if (IsTreeNodeSelected(tnMain))
					{
						DeselectBranch(tnMain, true);
					}
					else
					{
						SelectBranch(tnMain, true, true);
					}
                }
                else
                // KeyControl =  ctrl
                {
                    ToggleNode(tnMain, true);
                }
            }
            // Variante - bereichsselektion
            else if (MouseModKeyShift)
            {
                if (!MouseModKeyControl)
                {
                    ClearSelNodes();
                }
				
                TreeNode prevTn = SelNode;
                // The anchor is added back because ClearSelNodes has just removed it.
                SelectNode(SelNode, false, true);

                bool preVisNodeFound = false;
                // Scans upward from the anchor to find out whether the clicked node lies above it,
                // which decides the direction of the walk.
                for (TreeNode item = SelNode; (item != null) && (item.PrevVisibleNode != null) && item != tnMain; item = item.PrevVisibleNode)
                {
                    if (item.PrevVisibleNode == tnMain)
                    {
                        preVisNodeFound = true;
                        break;
                    }
                }

                if (preVisNodeFound)
                {
                    while (prevTn != null && prevTn.PrevVisibleNode != null && prevTn != tnMain)
                    {
						if (MouseModKeyAlt)
							SelectBranch(prevTn.PrevVisibleNode, true, true);
						else
                        	SelectNode(prevTn.PrevVisibleNode, false, true);

                        prevTn = prevTn.PrevVisibleNode;

                    }
                }
                else
                {
                    while (prevTn != null && prevTn.NextVisibleNode != null && prevTn != tnMain)
                    {
						if (MouseModKeyAlt)
							SelectBranch(prevTn.NextVisibleNode, false, true);
						else
                        	SelectNode(prevTn.NextVisibleNode, false, true);

                        prevTn = prevTn.NextVisibleNode;
                    }
                }

                SelectNode(tnMain, true, true);  // Wert an einen event/Funktion übergeben

            }
            else
            {
                ClearSelNodes();
                SelectNode(tnMain, true, true); // Wert an einen event/Funktion übergeben 
            }
        }

        /// <summary>
        /// SelNode follows every native selection, which is how outside assignments to SelectedNode
        /// reach the anchor. A null selection leaves it unchanged.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			
			TreeNode tn =  e.Node;
			if (tn != null)
			{
				SelNode = tn;
			}
		}

		/// <summary>
		/// The recursion depth equals the number of skipped rows.
		/// </summary>
		private TreeNode GetNextVisibleNode(TreeNode tn)
		{
			TreeNode tnRetNode = tn.NextVisibleNode;
			if (tnRetNode != null)
			{
				if (tnRetNode.Level != Ilevel)
				{
					return GetNextVisibleNode(tnRetNode);
				}
				else
				{
					return tnRetNode;
				}
			}
			return null;
		}

		private TreeNode GetPreviousVisibleNode(TreeNode tn)
		{
			TreeNode tnRetNode = tn.PrevVisibleNode;
			if (tnRetNode != null)
			{
				if (tnRetNode.Level != Ilevel)
				{
					return GetPreviousVisibleNode(tnRetNode);
				}
				else
				{
					return tnRetNode;
				}
			}
			return null;
		}

		
		protected override void WndProc(ref Message msg)
		{
			switch (msg.Msg)
			{
				// MouseMessages
				case WM_LBUTTONDOWN:

                    {
                        // LParam packs client coordinates, with x in the low 16 bits and y in the
                        // high 16 bits; the short cast sign-extends x. An LParam of 0x00320014
                        // gives x 20 and y 50.
                        int x = (short)(int)msg.LParam;
                        int y = (int)msg.LParam >> 16;
                        Point pt = new Point(x, y);
                        
                        TreeNode tnMain = GetNodeAt(pt);
                        // Clicks on rows below Ilevel never reach the native control, so they
                        // neither select, expand nor toggle a checkbox; the tree only takes focus.
                        if (tnMain != null && tnMain.Level > Ilevel)
                        {
                            Focus();
                            return;
                        }
						
						// The native control reports no selection change for a click on the node
						// it already selects. Clearing that selection first sends the click
						// through OnBeforeSelect, so modifier clicks still work.
						if (SelectedNode == tnMain)
							SelectedNode = null;
                    }
					
					// Painting is held off while the native control processes the press, and the
					// next mouse message turns it back on. down_pressed pairs each BeginUpdate
					// with exactly one EndUpdate.
					if (!down_pressed)
					{
						down_pressed = true;
						BeginUpdate();
					}
					break;
				case WM_RBUTTONDOWN:
                    {

                        int x = (short)(int)msg.LParam;
                        int y = (int)msg.LParam >> 16;
						Point pt = new Point(x, y);

                        TreeNode tnMain = GetNodeAt(pt);

						if (tnMain != null && tnMain.Level > Ilevel)
						{
							Focus();
							return;
						}
						// A right-click outside the selection replaces it with the clicked node,
						// or clears it on empty space, so the context menu acts on what was
						// clicked.
						if (tnMain == null || !SelNodes.Contains(tnMain))
						{
							// last "right" selected node is to be marked
							ClearSelNodes();
							SelNodesAdd(tnMain);
							SelNode = tnMain;
							SelectedNode = tnMain;
						}
						if (IsTreeNodeSelected(tnMain))  // prevent paint-focus exception
							SelectedNode = null;
                        break;
                    }
				case WM_MOUSEHOVER:
				case WM_MOUSELEAVE:
				case WM_MOUSEMOVE:
				case WM_MOUSEACTIVATE:
				case WM_RBUTTONUP:
				case WM_LBUTTONUP:
					if (down_pressed)
					{
						down_pressed = false;
						EndUpdate();
					}
					break;
				// Mousemessages end here
				// multiselection and notifications
				case WM_NOTIFY + WM_REFLECT:
                {
					// A drag that starts inside the button press can keep the button-up message
					// from reaching this control, so painting is re-enabled here.
					NMHeader nm = (NMHeader)msg.GetLParam(typeof(NMHeader));

					switch (nm.code)
					{
						case TVN_BEGINDRAGA:
						case TVN_BEGINDRAGW: //Begin a drag operation with the left mouse button.
						case TVN_BEGINRDRAGA:
						case TVN_BEGINRDRAGW:  //Begin a drag operation with the right mouse button.
							if (down_pressed)
							{
								down_pressed = false;
								EndUpdate();
							} //we need to clean this up for mouse move without mousedown, or it will crash
							break;
					} //end switch
				}
					break;
			}//end switch
			
			base.WndProc(ref msg);
		}

	}// end MyTreeView
}// End Namespace
