/*
 * Lets the user build an export configuration from two trees. The left tree lists the available
 * exporters, which are the children of a base exporter object read from the data manager. The
 * right checkbox tree lists each enabled application, the exporter configurations attached to it,
 * and the property lines under each configuration. Adding an exporter, by drag-and-drop or context
 * menu, generates a new named object and links it to both the base exporter and the application;
 * moving, deleting, enabling and configuring then write back through relation and data accessors
 * inside write transactions. The constructor must run first, because it creates the shared handle
 * container and the accessors that every other method uses. treeViewConfig_AfterSelect alone
 * decides which operation buttons are enabled, so handlers that change nodes or selection call it
 * last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;

using torneTec.EIF.Tools;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.EIF.Datamanager;
using torneTec.EIF.GUI.Definitions.Interfaces;
using TorneTec.Hbc.Data;
using torneTec.EIF.GUI.Exporter.Base.Properties;

namespace torneTec.EIF.GUI.Exporter.Base
{
    public partial class ExportMainForm : Form
    {
        /// <summary>
        /// Managed mirror of the native tree-view item record, laid out field by field in native
        /// order so it can be passed by reference to SendMessage.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TVITEM
        {
            /// <summary>
            /// Selects which fields the native control reads; only TVIF_STATE is set here, so the
            /// text, image and child fields are ignored.
            /// </summary>
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            public IntPtr pszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        } // TVITEM 

        /// <summary>
        /// Mask flag telling the control to apply state and stateMask.
        /// </summary>
        private const int TVIF_STATE = 0x8;
        /// <summary>
        /// Bits 12 to 15 of the item state hold the state image index, which is what draws the
        /// checkbox when CheckBoxes is on.
        /// </summary>
        private const int TVIS_STATEIMAGEMASK = 0xF000;
        private const int TV_FIRST = 0x1100;
        /// <summary>
        /// 0x1100 + 63 = 0x113F, the set-item message sent to the native tree control.
        /// </summary>
        private const int TVM_SETITEM = TV_FIRST + 63;

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg,
            IntPtr wp, ref TVITEM lp); // Pointer to a structure

        /// <summary>
        /// Left pane: the source list of exporters, with no checkboxes; its Tags hold the exporter
        /// objects from the base exporter relation.
        /// </summary>
        private MyTreeView treeViewExporters;
        /// <summary>
        /// Right pane: level 0 holds application nodes, level 1 exporter configuration nodes with
        /// checkboxes, and level 2 property lines.
        /// </summary>
        private MyTreeView treeViewConfig;
        /// <summary>
        /// First top node of the nameable relation found on Load; it is the parent for both the
        /// available exporters and every generated configuration. It stays null if Load finds none.
        /// </summary>
        private IObjectBase baseExporter;
        /// <summary>
        /// Created by name in the constructor; its named children supply the IFExport and
        /// IFExportChildren interfaces per exporter.
        /// </summary>
        private Object objExporterBase;
        /// <summary>
        /// Holds Tool and Access and is handed to every relation accessor and to the data manager
        /// on Load.
        /// </summary>
        private Container handle;
        /// <summary>
        /// Empty flag set that is cloned whenever extra session flags are needed, so the original
        /// stays unchanged.
        /// </summary>
        private Container flags;
        private Object Tool;
        private Access access;
        private IRelationAccessor relExporter;
        private IRelationAccessor relExporterConfig;
        private IRelationAccessor relApplicationToExporters;
        private IRelationAccessor relApplication;
        private IDataAccessor<bool> datIsDisabled;
        private IDataAccessor<bool> datIsDeleted;
        private IDataAccessor<bool> datEnabled;
        private IDataAccessor<string> datName;
        private IDataAccessor<string> datEntityTypeName;
        private IDataAccessor<string> datGeneratorExporterInfo;

        /// <summary>
        /// Constructor of ExportMainForm.
        /// </summary>
        public ExportMainForm(Access access, Object Tool)
        {
            // Both values must be stored before the handle container is built below, because it
            // captures them.
            this.access = access;
            this.Tool = Tool;
            //create the components      
            treeViewConfig = new MyTreeView();
            treeViewExporters = new MyTreeView();

            //
            // treeViewExporters
            //
            treeViewExporters.HideSelection = false;
            // Ilevel starts at -1 during setup and is set to its working value only after
            // InitializeComponent.
            treeViewExporters.Ilevel = -1;
            treeViewExporters.Location = new System.Drawing.Point(12, 52);
            treeViewExporters.Name = "treeViewExporters";
            treeViewExporters.SelNode = null;
            treeViewExporters.Size = new System.Drawing.Size(227, 310);
            treeViewExporters.TabIndex = 0;
            // Starting a drag in the exporters pane hands the selected nodes to the configuration
            // pane.
            treeViewExporters.ItemDrag += new ItemDragEventHandler(treeViewExporters_ItemDrag);
            //
            // treeViewConfig
            //
            treeViewConfig.AllowDrop = true;
            treeViewConfig.CheckBoxes = true;
            treeViewConfig.HideSelection = false;
            treeViewConfig.Ilevel = -1;
            treeViewConfig.Location = new System.Drawing.Point(240, 52);
            treeViewConfig.Name = "treeViewConfig";
            treeViewConfig.SelNode = null;
            treeViewConfig.Size = new System.Drawing.Size(284, 310);
            treeViewConfig.TabIndex = 1;
            // AfterCheck writes the Enabled value; DragOver and DragDrop accept drops only on
            // application nodes.
            treeViewConfig.AfterCheck += new TreeViewEventHandler(treeViewConfig_AfterCheck);
            treeViewConfig.DragDrop += new DragEventHandler(treeViewConfig_DragDrop);
            treeViewConfig.AfterSelect += new TreeViewEventHandler(treeViewConfig_AfterSelect);
            treeViewConfig.DragOver += new DragEventHandler(treeViewConfig_DragOver);
            // Selection changes raised by the custom tree also refresh the buttons.
            treeViewConfig.SelectionChangedEvent += new MyTreeView.SelectionChangedEventHandler(treeViewConfig_SelectionChanged);
            //
            // ExporterTool
            //
            this.Controls.Add(treeViewConfig);
            // The two trees are added before InitializeComponent, so the designer controls are
            // added after them in the control collection.
            this.Controls.Add(treeViewExporters);
            InitializeComponent();

            // Must follow InitializeComponent, which is where the base form properties are set.
            this.Icon = Resources.ApplIco;

            // The context menu strips exist only after InitializeComponent, so they can be
            // attached only here.
            treeViewExporters.ContextMenuStrip = contextMenuStripExporters;
            treeViewConfig.ContextMenuStrip = contextMenuStripConfiguration;

            // Node.Level is compared with Ilevel throughout: 0 means every node in the exporters
            // tree, and 1 means exporter nodes in the configuration tree.
            treeViewExporters.Ilevel = 0;
            treeViewConfig.Ilevel = 1;

            // Empty flag container that later calls clone and extend.
            flags = new Container("Flags", "");

            // Shared context for the data accessors below; it carries the tool under a name and
            // the access object under its type.
            handle = new Container("Tool", "");
            handle.Add("Tool", Tool);
            handle.Add(typeof(Access), this.access);

            /// Relation of exporter base parent to child
            relExporter = access.DataAspect.GetRelationAccessor("torneTec_EIF_Exporter", handle);
            //// Relation of tool to exporter config.
            relExporterConfig = access.DataAspect.GetRelationAccessor("torneTec_EIF_Exporter_Config", handle);
            //// Relation of exporters to tool config application.
            relApplicationToExporters = access.DataAspect.GetRelationAccessor("torneTec_EIF_Exporter_Application", handle);
            //// Relation of tool to tool config application.
            relApplication = access.DataAspect.GetRelationAccessor("torneTec_EIF_Application", handle);

            //// Data accessors            
            datIsDisabled = access.DataAspect.GetDataAccessor<bool>("IsDisabled");            // Boolean data: is object disabled
            // Deletion only sets this flag; the relations are left in place.
            datIsDeleted = access.DataAspect.GetDataAccessor<bool>("IsDeleted");             // Boolean data: is object deleted
            // Mirrored by the checkbox of each exporter node in the configuration pane.
            datEnabled = access.DataAspect.GetDataAccessor<bool>("Enabled");                // Boolean data: is exporter enabled
            // Used both as the node label and as the prefix for generated names.
            datName = access.DataAspect.GetDataAccessor<string>("Name");               // String data: name 
            // Compared with "torneTec_EIF_Application" to recognise application nodes, and used as
            // the key when looking up an exporter's IFExportChildren.
            datEntityTypeName = access.DataAspect.GetDataAccessor<string>("EntityTypeName");     // String data: entity type name     
            // Stored on each available exporter; it names the generator that creates configuration
            // objects, and the IFExportChildren child for that exporter.
            datGeneratorExporterInfo = access.DataAspect.GetDataAccessor<string>("GeneratorExporterInfo");  // Generator info

            // Sets the initial button state; with nothing selected, all four selection-dependent
            // buttons end up disabled.
            treeViewConfig_AfterSelect(null, null); // init button 

            // Every exporter child gets Config(Tool, null) once, before the form is shown.
            objExporterBase = Object.CreateObject<Object>("torneTec.EIF.GUI.Exporter");
            IEnumerable<string> childNames = objExporterBase.GetChildNames();

            foreach (string childName in childNames)
            {
                // The interface is used straight away without a null check, so each child name is
                // expected to provide IFExport.
                IFExport exporter = objExporterBase.GetInterface<IFExport>(childName);
                exporter.Config(this.Tool, null);
            }
        }

        /// <summary>
        /// Hides or changes the state image of one node through the native control. Index 0 means
        /// no state image, which removes the checkbox from application and property nodes. For
        /// example, index 0 gives state 0 under mask 0xF000, and index 2 would give 0x2000.
        /// </summary>
        public void SetStateImageIndex(TreeNode node, int index)
        {
            // Only hItem, mask, stateMask and state are filled; the other fields are left at zero.
            TVITEM item = new TVITEM();
            item.hItem = node.Handle;
            item.mask = TVIF_STATE;
            item.stateMask = TVIS_STATEIMAGEMASK;
            item.state = index << 12;
            // node.Handle and node.TreeView.Handle need the node to be in a tree whose handle
            // exists, so callers invoke this only after adding the node.
            SendMessage(node.TreeView.Handle, TVM_SETITEM, IntPtr.Zero, ref item);
        }

        /// <summary>
        /// Fills both trees from the data manager. If no base exporter is found, both trees stay
        /// empty.
        /// </summary>
        private void ExportMainForm_Load(object sender, EventArgs e)
        {
            // A refresh session is requested on a clone of the flags, so the shared flag container
            // stays empty.
            IFDataManager dataMgr = Tool.GetInterface<IFDataManager>();
            Container flagExporter = flags.Clone();
            flagExporter.Add(SessionFlags.Refresh);
            // The handle container is disposed when the block ends, after the trees have been
            // filled.
            using (Container exporterContainer = dataMgr.GetHandle(handle, flagExporter))
            {
                // Registers the exporter relation under the nameable name, so the accessor created
                // next resolves through it from "base".
                exporterContainer.Add("torneTec_EIF_Nameable", relExporter);
                Container relFlags = flagExporter.Clone();
                var relNameable = access.DataAspect.GetRelationAccessor("torneTec_EIF_Nameable", exporterContainer, "base", relFlags);
                // Only the first top node is used; any further top nodes are ignored.
                baseExporter = relNameable.TopNodes.FirstOrDefault();

                if (baseExporter != null)
                {
                    foreach (IObjectBase exporterBase in relExporter.Children(baseExporter))
                    {
                        // Each available exporter becomes a node labelled with its Name, and its
                        // object is kept in Tag for dragging.
                        TreeNode child = treeViewExporters.Nodes.Add(datName.GetValue(exporterBase));
                        child.Tag = exporterBase;
                    }

                    foreach (IObjectBase avl in relApplication.TopNodes)
                    {
                        // Disabled applications get no node at all, so exporters cannot be added
                        // to them here.
                        if (!datIsDisabled.GetValue(avl))
                        {
                            TreeNode parentNode = treeViewConfig.Nodes.Add(datName.GetValue(avl));
                            parentNode.Tag = avl;
                            // Application nodes lose their checkbox; only exporter nodes keep one.
                            SetStateImageIndex(parentNode, 0);

                            foreach (IObjectBase exporterConfig in relApplicationToExporters.Children(avl))
                            {
                                TreeNode child = parentNode.Nodes.Add(datName.GetValue(exporterConfig));
                                child.Tag = exporterConfig;
                                // Setting Checked here raises AfterCheck with action Unknown,
                                // which the handler ignores, so loading writes nothing back.
                                child.Checked = datEnabled.GetValue(exporterConfig);

                                // Adds the property lines below the exporter and hides their
                                // checkboxes.
                                RecreateChildrenNodes(child);
                                child.Expand();
                            }

                            parentNode.Expand();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// If the dragged node is already part of the selection, the whole selection is dragged;
        /// otherwise the selection is replaced by that one node first.
        /// </summary>
        private void treeViewExporters_ItemDrag(object sender, ItemDragEventArgs e)
        {
            //
            // Set the drag node and select it
            //            
            MyTreeView tv = (MyTreeView)sender;

            if (!(tv.SelNodes.Contains((TreeNode)e.Item)))
            {
                tv.ClearSelNodes();
                tv.SelectNode((TreeNode)e.Item, true, false);
            }

            // The payload is the selection list itself, which DragDrop reads back as
            // List<TreeNode>.
            this.DoDragDrop(tv.SelNodes, DragDropEffects.Copy);
        }

        /// <summary>
        /// Sets Copy first and drops back to None unless the cursor is over a node whose object is
        /// an application.
        /// </summary>
        private void treeViewConfig_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            //The drag-and-drop effect that occurs when a drop is completed successfully.
            e.Effect = DragDropEffects.Copy;

            //Only application nodes accept dropped exporters
            Point ptScreen = treeViewConfig.PointToClient(new Point(e.X, e.Y));

            // e.X and e.Y are screen coordinates, so they are converted to client coordinates
            // before the hit test.
            TreeNode nodeOver = treeViewConfig.GetNodeAt(ptScreen);

            if (nodeOver != null)
            {
                IObjectBase avl = (IObjectBase)nodeOver.Tag;
                // A null Tag also rejects the drop; property nodes, for example, have no Tag.
                if (avl == null || datEntityTypeName.GetValue(avl) != "torneTec_EIF_Application")
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Adds the dropped exporters to the application under the cursor, then expands that
        /// application and refreshes the buttons.
        /// </summary>
        private void treeViewConfig_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            System.Drawing.Point ptScreen = treeViewConfig.PointToClient(new System.Drawing.Point(e.X, e.Y));

            TreeNode nodeAppl = treeViewConfig.GetNodeAt(ptScreen);

            // The Tag is read without a check, so this relies on the drop landing on a node that
            // DragOver accepted.
            IObjectBase avl = (IObjectBase)nodeAppl.Tag;

            if (datEntityTypeName.GetValue(avl) == "torneTec_EIF_Application")
            {
                // Reads back the selection list passed to DoDragDrop in
                // treeViewExporters_ItemDrag.
                List<TreeNode> items = (List<TreeNode>)e.Data.GetData(typeof(List<TreeNode>));
                AddExporters(items, avl, nodeAppl);

                nodeAppl.Expand();
                treeViewConfig_AfterSelect(null, null);
            }         
        }

        /// <summary>
        /// Relays the custom tree's selection event to the shared button update.
        /// </summary>
        private void treeViewConfig_SelectionChanged(object sender, EventArgs e)
        {
            treeViewConfig_AfterSelect(null, null);
        }

        /// <summary>
        /// Generates one new exporter configuration per source node and attaches it to the
        /// application object and node. All data writes share one write transaction. An empty or
        /// null list returns before any transaction is opened.
        /// </summary>
        private void AddExporters(List<TreeNode> items, IObjectBase ApplObj, TreeNode applNode)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            IAccessTransaction trans = access.TransactionAspect.StartWriteTransaction(true);
            foreach (TreeNode expTreeNode in items)
            {
                IObjectBase expObj = (IObjectBase)expTreeNode.Tag;
                // The generator info both picks the generator and, further down, the child that
                // lists the new object's properties.
                string generatorInfo = datGeneratorExporterInfo.GetValue(expObj);

                // get generator by exporter info provided by basic exporter
                IGenerator<IObjectBase> gen = access.DataAspect.GetGenerator<IObjectBase>(generatorInfo);

                // generate new Exporter object
                IObjectBase exporter = gen.Generate();

                // genearte next valid name
                string name = GetNextFreeName(datName.GetValue(expObj));

                //set the name
                datName.SetValue(exporter, name);

                // set isEnabled for exporter
                datEnabled.SetValue(exporter, true);

                // add to relation
                relExporterConfig.Add(exporter, baseExporter, null);
                relApplicationToExporters.Add(exporter, ApplObj, null);

                // add to GUI
                TreeNode newNode = applNode.Nodes.Add(name);
                // Checked is set by code, so AfterCheck receives action Unknown and does not write
                // Enabled a second time.
                newNode.Checked = true;
                newNode.Tag = exporter;

                IFExportChildren expChildrenObj = objExporterBase.GetInterface<IFExportChildren>(generatorInfo);
                if (expChildrenObj != null)
                {
                    // The transaction is switched to reading while GetProperties runs and back to
                    // writing afterwards, so later iterations can keep writing.
                    access.TransactionAspect.SwitchToReadingState(trans);
                    foreach (string property in expChildrenObj.GetProperties(exporter))
                    {
                        TreeNode child = newNode.Nodes.Add(property);
                        SetStateImageIndex(child, 0);
                    }
                    access.TransactionAspect.SwitchToWritingState(trans);
                }

                newNode.Expand();
            }
            // Closes the single transaction opened before the loop.
            access.TransactionAspect.EndWriteTransaction(trans);
        }

        /// <summary>
        /// Appends " (#NNN)" with the lowest free three-digit number. For prefix "CSV", if "CSV
        /// (#001)" is taken, it tries "CSV (#002)" and returns that if free. Names are checked
        /// against every configuration under the base exporter, so numbering is unique across all
        /// applications and not per application.
        /// </summary>
        private string GetNextFreeName(string prefix)
        {
            //get the collection
            string name = "";
            int num = 0;

            do
            {
                num++;
                // The "D3" format pads to three digits; numbers above 999 simply grow longer, for
                // example "(#1000)".
                name = prefix + " (#" + num.ToString("D3") + ")";
            }
            while (relExporterConfig.Children(baseExporter).Any(obj => datName.GetValue(obj) == name));

            return name;
        }

        /// <summary>
        /// Writes a check change to Enabled. Changes set from code arrive with action Unknown and
        /// are skipped. This also stops the handler from re-entering when it sets node.Checked
        /// itself.
        /// </summary>
        private void treeViewConfig_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (e.Action != TreeViewAction.Unknown)
            {
                bool value = e.Node.Checked;
                // For the keyboard action, including PerformSelect, the value written is the
                // opposite of the node's current Checked state. For example, a checked node
                // becomes disabled.
                if (e.Action == TreeViewAction.ByKeyboard)
                    value = e.Node.Checked ? false : true;

                IAccessTransaction trans = access.TransactionAspect.StartWriteTransaction(true);
                // If the toggled node is part of a multi-selection, the same value is applied to
                // every selected node.
                if (treeViewConfig.SelNodes.Contains(e.Node))
                {
                    foreach (TreeNode node in treeViewConfig.SelNodes)
                    {
                        IObjectBase obj = (IObjectBase)node.Tag;
                        datEnabled.SetValue(obj, value);
                        // This assignment raises AfterCheck again with action Unknown, which the
                        // guard above ignores.
                        node.Checked = value;
                    }
                }
                else
                {
                    IObjectBase obj = (IObjectBase)e.Node.Tag;
                    datEnabled.SetValue(obj, value);
                    e.Node.Checked = value;
                }
                access.TransactionAspect.EndWriteTransaction(trans);
            }
        }

        /// <summary>
        /// Static entry point that toggles a node's checkbox through the same path as a keyboard
        /// action. parent must be this form type, or the cast throws.
        /// </summary>
        public static void PerformSelect(object parent, TreeNode tn)
        {
            TreeViewEventArgs tvEvent = new TreeViewEventArgs(tn, TreeViewAction.ByKeyboard);
            ((ExportMainForm)parent).treeViewConfig_AfterCheck(parent, tvEvent);
        }

        /// <summary>
        /// Swaps the first selected exporter with its previous sibling, then writes the new order
        /// of all exporters under that application back to the relation. Application and property
        /// nodes are ignored.
        /// </summary>
        private void buttonMoveUp_Click(object sender, EventArgs e)
        {
            // Only the first selected node moves; AfterSelect enables this button only when
            // exactly one node is selected.
            TreeNode selNode = treeViewConfig.SelNodes[0];


            if (selNode.Level == treeViewConfig.Ilevel)
            {
                if (selNode.PrevNode != null)
                {
                    TreeNode parentNode = selNode.Parent;
                    // The node is removed first and then inserted at its former neighbour's index.
                    // For example, with A, B, C, moving C takes index 1 from B; removing C leaves
                    // A, B, and inserting at 1 gives A, C, B.
                    int newPos = selNode.PrevNode.Index;
                    selNode.Remove();
                    InsertNode(parentNode, newPos, selNode);
                    treeViewConfig.SelNode = parentNode.Nodes[newPos];

                    // change the order in DM
                    IAccessTransaction trans = access.TransactionAspect.StartWriteTransaction(true);
                    List<IObjectBase> objects = new List<IObjectBase>();
                    foreach (TreeNode node in parentNode.Nodes)
                    {
                        objects.Add((IObjectBase)node.Tag);
                    }
                    // Replaces the application's whole child list, so the stored order always
                    // matches the tree.
                    relApplicationToExporters.Set((IObjectBase)parentNode.Tag, objects);
                    access.TransactionAspect.EndWriteTransaction(trans);
                }
                else
                    treeViewConfig.SelNode = selNode;

                // Focus is returned to the tree so the highlighted selection stays visible.
                treeViewConfig.Focus();
            }

            treeViewConfig_AfterSelect(null, null);
        }

        /// <summary>
        /// Mirror of buttonMoveUp_Click, swapping with the next sibling.
        /// </summary>
        private void buttonMoveDown_Click(object sender, EventArgs e)
        {
            TreeNode selNode = treeViewConfig.SelNodes[0];

            if (selNode.Level == treeViewConfig.Ilevel)
            {
                if (selNode.NextNode != null)
                {
                    TreeNode parentNode = selNode.Parent;
                    // Taking the next node's index works because removal shifts it down by one.
                    // For example, with A, B, C, moving A takes index 1; removing A leaves B, C,
                    // and inserting at 1 gives B, A, C.
                    int newPos = selNode.NextNode.Index;
                    selNode.Remove();
                    InsertNode(parentNode, newPos, selNode);
                    treeViewConfig.SelNode = parentNode.Nodes[newPos];

                    // change the order in DM
                    IAccessTransaction trans = access.TransactionAspect.StartWriteTransaction(true);
                    List<IObjectBase> objects = new List<IObjectBase>();
                    foreach (TreeNode node in parentNode.Nodes)
                    {
                        objects.Add((IObjectBase)node.Tag);
                    }
                    relApplicationToExporters.Set((IObjectBase)parentNode.Tag, objects);
                    access.TransactionAspect.EndWriteTransaction(trans);
                }
                else
                    treeViewConfig.SelNode = selNode;

                treeViewConfig.Focus();
            }

            treeViewConfig_AfterSelect(null, null);
        }

        /// <summary>
        /// Re-inserts a moved exporter node and hides the checkboxes of its property lines again.
        /// Re-inserting the node creates new native items, which would show the checkboxes again.
        /// </summary>
        private void InsertNode(TreeNode parentNode, int newPos, TreeNode node)
        {
            parentNode.Nodes.Insert(newPos, node);

            foreach (TreeNode subNode in node.Nodes)
            {
                SetStateImageIndex(subNode, 0);
            }
        }

        /// <summary>
        /// After a confirmation, marks each selected exporter as deleted in the data and removes
        /// its node. Selected application and property nodes are skipped.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Do you want to delete the highlighted exporter(s) in the Configuration pane?",
                "Export Manager", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // mark nodes as deleted in DM
            IAccessTransaction trans = access.TransactionAspect.StartWriteTransaction(true);
            foreach (TreeNode node in treeViewConfig.SelNodes)
            {
                if (node.Level == treeViewConfig.Ilevel) // only exporters should be deleted
                {
                    IObjectBase obj = (IObjectBase)node.Tag;
                    // Only the IsDeleted flag is set; the object stays in its relations.
                    datIsDeleted.SetValue(obj, true);
                    node.Remove();
                    treeViewConfig.Focus();
                }
            }
            access.TransactionAspect.EndWriteTransaction(trans);

            // Temporarily moves the selection to the first top node so the tree has a valid focus,
            // then clears the selection before the buttons are updated.
            treeViewConfig.SelectNode(treeViewConfig.Nodes[0], true, true);
            treeViewConfig.Focus();
            treeViewConfig.ClearSelNodes();
            treeViewConfig_AfterSelect(null, null);
        }

        /// <summary>
        /// Marks every exporter in every application as deleted, after a warning if there are none
        /// and a confirmation otherwise.
        /// </summary>
        private void buttonDeleteAll_Click(object sender, EventArgs e)
        {
            List<TreeNode> listConfigNodes = new List<TreeNode>();

            foreach (TreeNode appNode in treeViewConfig.Nodes)
            {
                // This list only counts the exporter nodes; the deletion loop below walks the tree
                // again.
                listConfigNodes.AddRange(appNode.Nodes.Cast<TreeNode>().ToList());
            }

            if (listConfigNodes.Count == 0)
            {
                MessageBox.Show("No Exporters found in the Configuration pane.", "Export Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (MessageBox.Show("Do you want to delete all the exporter(s) in the Configuration pane?",
                "Export Manager", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // mark nodes as deleted in DM
            IAccessTransaction trans = access.TransactionAspect.StartWriteTransaction(true);
            foreach (TreeNode appNode in treeViewConfig.Nodes)
            {
                // Always removes the first child until none are left, because removing nodes
                // inside a foreach over the same collection would break the enumeration.
                while (appNode.Nodes.Count > 0)
                {
                    TreeNode exporterNode = appNode.Nodes[0];
                    IObjectBase obj = (IObjectBase)exporterNode.Tag;
                    datIsDeleted.SetValue(obj, true);
                    exporterNode.Remove();
                }
            }
            access.TransactionAspect.EndWriteTransaction(trans);
            treeViewConfig.Focus();
            treeViewConfig.ClearSelNodes();
            treeViewConfig_AfterSelect(null, null);
        }

        /// <summary>
        /// Walks the tree rather than SelNodes, so only exporter-level nodes are configured, in
        /// display order. If none are selected, the list passed on is empty.
        /// </summary>
        private void buttonConfigSelected_Click(object sender, EventArgs e)
        {
            List<TreeNode> listConfigNodes = new List<TreeNode>();

            foreach (TreeNode appNode in treeViewConfig.Nodes)
            {
                foreach (TreeNode exporterNode in appNode.Nodes)
                {
                    if (treeViewConfig.SelNodes.Contains(exporterNode))
                    {
                        listConfigNodes.Add(exporterNode);
                    }
                }
            }

            ConfigureExporters(listConfigNodes);
        }

        /// <summary>
        /// Configures every exporter node of every application, or warns when there are none.
        /// </summary>
        private void buttonConfigureAll_Click(object sender, EventArgs e)
        {
            List<TreeNode> listConfigNodes = new List<TreeNode>();

            foreach (TreeNode appNode in treeViewConfig.Nodes)
            {
                listConfigNodes.AddRange(appNode.Nodes.Cast<TreeNode>().ToList());
            }

            if (listConfigNodes.Count > 0)
            {
                ConfigureExporters(listConfigNodes);
            }
            else
            {
                MessageBox.Show("Add first some Exporters to the application(s) in the Configuration pane.", "Export Manager",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
        }

        /// <summary>
        /// OK and Cancel both have a DialogResult, so the form closes after either; both first tell
        /// every exporter to drop its configuration dialogs.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            RemoveAllExporterConfigDialogs();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            RemoveAllExporterConfigDialogs();
        }
        /// <summary>
        /// Builds one wizard step per exporter node from the controls that exporter supplies, and
        /// shows the wizard while this form is hidden. On OK, it passes each step's parameters back
        /// to the exporter and rebuilds the node's property lines.
        /// </summary>
        private void ConfigureExporters(List<TreeNode> confNodes)
        {
            Dictionary<string, object> parameterList = new Dictionary<string, object>();
            List<string> Titels = new List<string>();
            // This local list hides the form's own Controls property for the rest of the method.
            List<Control> Controls = new List<Control>();

            Object wizard = Object.CreateObject<Object>("torneTec.EIF.MainWizardDialog");
            var wizInit = wizard.GetInterface<IFWizInit>();

            foreach (TreeNode node in confNodes)
            {
                IObjectBase exporterObj = (IObjectBase)node.Tag;
                string exporter = datEntityTypeName.GetValue(exporterObj);
                IFExportChildren Children = objExporterBase.GetInterface<IFExportChildren>(exporter);
                // The caption is the key in parameterList, so two nodes that give the same caption
                // would make Add throw ArgumentException.
                string uiCaption = Children.GetStepName(node.Text);
                Titels.Add(uiCaption);

                Dictionary<string, object> dic = new Dictionary<string, object>();

                Control[] controls;
                object[] Args;
                // controls and Args are parallel arrays: each control's Name becomes the key for
                // the value at the same index.
                Control control = (Control)Children.GetControls(exporterObj, out controls, out Args);
                if (controls != null)
                {
                    for (int i = 0; i < controls.Length; i++)
                    {
                        dic.Add(controls[i].Name, Args[i]);
                    }
                }

                // The same dictionary instance is stored here, passed to the wizard, and read
                // again after OK.
                parameterList.Add(uiCaption, dic);
                Controls.Add(control);
            }

            // The form is hidden while the wizard is open and shown again whatever the result.
            Visible = false;

            var dialog = wizInit.Init(parameterList, Titels, Controls);

            dialog.Text = "Configure Exporters";

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                foreach (TreeNode node in confNodes)
                {
                    IObjectBase exporterObj = (IObjectBase)node.Tag;
                    string exporter = datEntityTypeName.GetValue(exporterObj);
                    // The caption is computed again with the same call, so the parameters are
                    // looked up under the key they were stored under.
                    IFExportChildren Children = objExporterBase.GetInterface<IFExportChildren>(exporter);
                    string uiCaption = Children.GetStepName(node.Text);

                    object obj;
                    if (parameterList.TryGetValue(uiCaption, out obj))
                    {
                        Children.SetParameters(exporterObj, obj);
                    }

                    ////Update Node
                    IAccessTransaction trans = access.TransactionAspect.StartReadTransaction();
                    RecreateChildrenNodes(node);
                    access.TransactionAspect.EndReadTransaction(trans);
                }
            }

            Visible = true;
        }

        /// <summary>
        /// Replaces the property lines under an exporter node with the list its IFExportChildren
        /// returns. If no child exists for the entity type, the node is left without children.
        /// </summary>
        private void RecreateChildrenNodes(TreeNode tn)
        {
            if (tn.Nodes.Count != 0)
                tn.Nodes.Clear();

            IObjectBase obj = (IObjectBase)tn.Tag;
            string exporter = datEntityTypeName.GetValue(obj);
            IFExportChildren Children = objExporterBase.GetInterface<IFExportChildren>(exporter);
            if (Children != null)
            {
                foreach (string property in Children.GetProperties(obj))
                {
                    TreeNode child = tn.Nodes.Add(property);
                    // Property lines carry no checkbox.
                    SetStateImageIndex(child, 0);
                }
            }
        }

        /// <summary>
        /// Central button update. It reads only the tree's selection, which is why callers pass
        /// null arguments. Nothing selected, or a single application or property node, disables all
        /// four buttons. Two or more selected nodes enable Delete and Configure. A single exporter
        /// enables all four.
        /// </summary>
        private void treeViewConfig_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            buttonMoveUp.Enabled = false;
            buttonMoveDown.Enabled = false;
            buttonDelete.Enabled = false;
            buttonConfigSelected.Enabled = false;

            if (treeViewConfig.SelNodes.Count == 0)
                return;

            if (treeViewConfig.SelNodes.Count == 1 && treeViewConfig.SelNodes[0].Level != treeViewConfig.Ilevel)
                return;

            buttonDelete.Enabled = true;
            buttonConfigSelected.Enabled = true;

            // Moving applies to one node only, so a multi-selection leaves both move buttons
            // disabled.
            if (treeViewConfig.SelNodes.Count > 1) // multi selection for these buttons is not facilitated 
                return;

            buttonMoveUp.Enabled = true;
            buttonMoveDown.Enabled = true;
        }

        /// <summary>
        /// Calls RemoveAll on the IFExportChildren of every exporter child; each child is expected
        /// to provide that interface.
        /// </summary>
        private void RemoveAllExporterConfigDialogs()
        {
            IEnumerable<string> childNames = objExporterBase.GetChildNames();

            foreach (string childName in childNames)
            {
                IFExportChildren children = objExporterBase.GetInterface<IFExportChildren>(childName);
                children.RemoveAll();
            }
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // The GUID of this form's type serves as the help topic id.
            OnlineHelp.OpenHelpID(this, this.GetType().GUID.ToString());
        }
        #region Kontextmenu for treeViewExporters

        /// <summary>
        /// The menu is suppressed for an empty tree. Add shows only when the cursor is over a node;
        /// Add all is always offered.
        /// </summary>
        private void contextMenuStripExporters_Opening(object sender, CancelEventArgs e)
        {
            if (treeViewExporters.Nodes.Count == 0)
            {
                e.Cancel = true;
                return;
            }

            System.Drawing.Point mousePos = treeViewExporters.PointToClient(System.Windows.Forms.Cursor.Position);
            TreeNode nodeOver = treeViewExporters.GetNodeAt(mousePos);

            if (nodeOver != null)
                addToolStripMenuItem.Visible = true;
            else
                addToolStripMenuItem.Visible = false;
        }

        /// <summary>
        /// Adds the selected exporters to the first application node, not to the node under the
        /// cursor.
        /// </summary>
        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The Insert shortcut acts only while the exporters tree has focus.
            if (!treeViewExporters.Focused)
                return;

            if (treeViewConfig.Nodes.Count == 0)
                return;

            //get the avl node of configuration
            TreeNode avlNode = treeViewConfig.Nodes[0];

            // The target must be an application; otherwise nothing happens.
            IObjectBase avl = (IObjectBase)avlNode.Tag;

            if (datEntityTypeName.GetValue(avl) == "torneTec_EIF_Application")
            {
                AddExporters(treeViewExporters.SelNodes, avl, avlNode);

                avlNode.Expand();
                treeViewConfig_AfterSelect(null, null);
            }
        }

        /// <summary>
        /// Adds every available exporter, one new configuration each, to the first application
        /// node.
        /// </summary>
        private void addAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeViewConfig.Nodes.Count == 0)
                return;

            //get the avl node of configuration
            TreeNode avlNode = treeViewConfig.Nodes[0];

            IObjectBase avl = (IObjectBase)avlNode.Tag;

            if (datEntityTypeName.GetValue(avl) == "torneTec_EIF_Application")
            {
                AddExporters(treeViewExporters.Nodes.Cast<TreeNode>().ToList(), avl, avlNode);

                avlNode.Expand();
                treeViewConfig_AfterSelect(null, null);
            }
        }
        #endregion

        #region Kontextmenu for treeViewConfig

        /// <summary>
        /// The menu is suppressed when there are no applications or no exporters under them. Delete
        /// shows only when the cursor is over an exporter-level node.
        /// </summary>
        private void contextMenuStripConfiguration_Opening(object sender, CancelEventArgs e)
        {
            if (treeViewConfig.Nodes.Count == 0)
            {
                e.Cancel = true;
                return;
            }

            List<TreeNode> listConfigNodes = new List<TreeNode>();

            foreach (TreeNode appNode in treeViewConfig.Nodes)
            {
                listConfigNodes.AddRange(appNode.Nodes.Cast<TreeNode>().ToList());
            }

            if (listConfigNodes.Count == 0)
            {
                e.Cancel = true;
                return;
            }

            System.Drawing.Point mousePos = treeViewConfig.PointToClient(System.Windows.Forms.Cursor.Position);
            TreeNode nodeOver = treeViewConfig.GetNodeAt(mousePos);

            if (nodeOver != null && nodeOver.Level == treeViewConfig.Ilevel)
                deleteToolStripMenuItem.Visible = true;
            else
                deleteToolStripMenuItem.Visible = false;
        }

        /// <summary>
        /// The Delete shortcut acts only while the configuration tree has focus. It hands over to
        /// the Delete button, with its confirmation, only if at least one exporter-level node is
        /// selected.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!treeViewConfig.Focused)
                return;

            int exporterSelCount = 0;
            foreach (TreeNode node in treeViewConfig.SelNodes)
            {
                if (node.Level == treeViewConfig.Ilevel)
                {
                    exporterSelCount++;
                }
            }
            if (exporterSelCount > 0)
            {
                buttonDelete_Click(null, null);
            }
        }

        /// <summary>
        /// Reuses the Delete all button, including its empty-pane warning and confirmation.
        /// </summary>
        private void deleteAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            buttonDeleteAll_Click(null, null);
        }
        #endregion
    }
}
