/*
 * Drives the export dialog through its panes, buttons, menus and keys, and checks both the tree
 * texts and the stored management data. Each test builds a fresh tool, adds configured exporters
 * with AddExporter where it needs them, then opens the form. Modal questions are answered by
 * arming Answer or WhenShown before the click that raises them. The expected lists pin the
 * contracts: exporter names numbered per plug-in as "(#001)", property lines as "Name: value",
 * disabled applications left out, and each checkbox mirroring the exporter's Enabled value.
 */
using System.Linq;
using System.Windows.Forms;
using TorneTec.Hbc.Data;
using Xunit;

namespace torneTec.EIF.GUI.Exporter.Base.Tests
{
    public class DialogTests : DialogFixture
    {
        /// <summary>opens the dialog on ECU_A with a Text and a CSV exporter, in that order</summary>
        private IObjectBase[] OpenWithTwoExporters()
        {
            // Text is added before CSV, so the stored order is Text then CSV, and the returned
            // array keeps that order.
            Build("ECU_A");
            IObjectBase[] exporters =
            {
                AddExporter("ECU_A", "torneTec_EIF_Exporter_Text", "Text Exporter (#001)"),
                AddExporter("ECU_A", "torneTec_EIF_Exporter_Csv", "CSV Exporter (#001)")
            };
            Open();
            return exporters;
        }
        [Fact]
        public void PanesListTheAvailableExportersAndTheEnabledApplications()
        {
            // ECU_B is disabled, so the expected configuration tree below has no node for it.
            Build("ECU_A", "ECU_B:disabled");
            AddExporter("ECU_A", "torneTec_EIF_Exporter_Text", "Text Exporter (#001)");
            // The CSV exporter is switched off, so its node is expected to be unchecked.
            Set(AddExporter("ECU_A", "torneTec_EIF_Exporter_Csv", "CSV Exporter (#001)"), "Enabled", false);
            Open();

            Assert.NotNull(form.Icon);
            // Only the available exporters appear, in the order BuildTool related them under the
            // base exporter; the base exporter itself is not listed.
            Assert.Equal(new[] { "Text Exporter", "CSV Exporter" }, Texts(Exporters.Nodes.Cast<TreeNode>()));
            // FileName is the exporter name plus its plug-in's extension, and Title is "Export of
            // " followed by the name.
            Assert.Equal(new[]
            {
                "ECU_A",
                "Text Exporter (#001)", "FileName: Text Exporter (#001).txt", "Title: Export of Text Exporter (#001)",
                "CSV Exporter (#001)", "FileName: CSV Exporter (#001).csv", "Title: Export of CSV Exporter (#001)"
            }, Texts(Flatten(Config.Nodes)));
            Assert.True(Node("Text Exporter (#001)").Checked);
            Assert.False(Node("CSV Exporter (#001)").Checked);
        }

        [Fact]
        public void AddedExportersAreNamedWithoutClashAndRelated()
        {
            Build("ECU_A", "ECU_B");
            Open();

            Exporters.Focus();
            // With the Text exporter highlighted, Add adds one Text exporter and Add All adds one
            // of each; the expectations below put all three on ECU_A.
            Exporters.SelectNode(Exporters.Nodes[0], true, true);
            ClickMenu("addToolStripMenuItem");
            ClickMenu("addAllToolStripMenuItem");
            // drop both available exporters onto ECU_B
            Exporters.SelectAllNodes(0, false);
            TreeNode ecuB = Node("ECU_B");
            // DragEventArgs takes screen coordinates, so the point 2 pixels inside ECU_B's row is
            // converted from tree coordinates.
            System.Drawing.Point drop = Config.PointToScreen(new System.Drawing.Point(ecuB.Bounds.X + 2, ecuB.Bounds.Y + 2));
            // Calls OnDragDrop directly, so the drop handler runs without a real drag; the dragged
            // data is the highlighted exporter nodes.
            typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Config,
                new object[] { new DragEventArgs(new DataObject(Exporters.SelNodes), 0, drop.X, drop.Y, DragDropEffects.Copy, DragDropEffects.Copy) });

            IRelationAccessor relApplication = Relation("torneTec_EIF_Exporter_Application");
            Assert.Equal(new[] { "Text Exporter (#001)", "Text Exporter (#002)", "CSV Exporter (#001)" }, Names(relApplication.Children(App("ECU_A"))));
            // Numbers continue across applications: the third Text exporter becomes #003 and the
            // second CSV becomes #002, so no two names clash.
            Assert.Equal(new[] { "Text Exporter (#003)", "CSV Exporter (#002)" }, Names(relApplication.Children(App("ECU_B"))));
            IObjectBase baseExporter = Relation("torneTec_EIF_Exporter").TopNodes.First();
            // 5 = 3 on ECU_A + 2 on ECU_B: every added exporter is also a child of the base
            // exporter.
            Assert.Equal(5, Relation("torneTec_EIF_Exporter_Config").Children(baseExporter).Count());
            IObjectBase added = relApplication.Children(App("ECU_B")).Last();
            // The last child of ECU_B is the CSV exporter: it starts enabled, carries its
            // plug-in's entity type and gets its own property lines.
            Assert.True(Get<bool>(added, "Enabled"));
            Assert.Equal("torneTec_EIF_Exporter_Csv", Get<string>(added, "EntityTypeName"));
            Assert.Equal(new[] { "FileName: CSV Exporter (#002).csv", "Title: Export of CSV Exporter (#002)" }, Texts(Node("CSV Exporter (#002)").Nodes.Cast<TreeNode>()));
        }

        [Fact]
        public void SpaceSetsEnabledOfTheHighlightedExporters()
        {
            IObjectBase[] exporters = OpenWithTwoExporters();
            IObjectBase text = exporters[0], csv = exporters[1];

            Config.Focus();
            Key(Config, Keys.Control | Keys.A);
            // Both exporters start enabled, so Space switches both off.
            Key(Config, Keys.Space);
            Assert.False(Get<bool>(text, "Enabled"));
            Assert.False(Get<bool>(csv, "Enabled"));
            Assert.False(Node("CSV Exporter (#001)").Checked);

            Key(Config, Keys.Down); // only CSV Exporter (#001) stays highlighted
            // Only the highlighted exporter changes: CSV turns on again, while Text stays off.
            Key(Config, Keys.Space);
            Assert.False(Get<bool>(text, "Enabled"));
            Assert.True(Get<bool>(csv, "Enabled"));
            Assert.True(Node("CSV Exporter (#001)").Checked);

            // Ctrl+click twice: Text Exporter (#001) is focused but not highlighted; Space toggles it alone
            Config.ToggleNode(Node("Text Exporter (#001)"), true);
            Config.ToggleNode(Node("Text Exporter (#001)"), true);
            Key(Config, Keys.Space);
            Assert.True(Get<bool>(text, "Enabled"));
            Assert.True(Node("Text Exporter (#001)").Checked);
        }

        [Fact]
        public void MoveUpAndDownChangeTheStoredOrder()
        {
            OpenWithTwoExporters();

            Config.SelectNode(Node("CSV Exporter (#001)"), true, true);
            // Move up swaps CSV and Text in the stored relation and in the tree alike; Move down
            // below swaps them back.
            Click("buttonMoveUp");
            Assert.Equal(new[] { "CSV Exporter (#001)", "Text Exporter (#001)" }, Names(Relation("torneTec_EIF_Exporter_Application").Children(App("ECU_A"))));
            Assert.Equal(new[] { "CSV Exporter (#001)", "Text Exporter (#001)" }, Texts(Node("ECU_A").Nodes.Cast<TreeNode>()));

            Click("buttonMoveDown");
            Assert.Equal(new[] { "Text Exporter (#001)", "CSV Exporter (#001)" }, Names(Relation("torneTec_EIF_Exporter_Application").Children(App("ECU_A"))));
            Assert.Equal(new[] { "Text Exporter (#001)", "CSV Exporter (#001)" }, Texts(Node("ECU_A").Nodes.Cast<TreeNode>()));
        }

        [Fact]
        public void DeleteMarksTheHighlightedExportersAfterYes()
        {
            IObjectBase[] exporters = OpenWithTwoExporters();
            IObjectBase text = exporters[0], csv = exporters[1];
            Config.SelectNode(Node("Text Exporter (#001)"), true, true);

            // Armed before the click, because the confirmation is modal and Click does not return
            // until it closes.
            Answer("No");
            Click("buttonDelete");
            // Answering No leaves the data unchanged.
            Assert.False(Get<bool>(text, "IsDeleted"));

            Answer("Yes");
            Click("buttonDelete");
            Assert.Equal(new[] { "Export Manager: Yes No", "Export Manager: Yes No" }, answered);
            // The exporter object stays readable with IsDeleted set, but it drops out of the tree
            // and out of ECU_A's children.
            Assert.True(Get<bool>(text, "IsDeleted"));
            Assert.False(Get<bool>(csv, "IsDeleted"));
            Assert.Equal(new[] { "CSV Exporter (#001)" }, Texts(Node("ECU_A").Nodes.Cast<TreeNode>()));
            Assert.Equal(new[] { "CSV Exporter (#001)" }, Names(Relation("torneTec_EIF_Exporter_Application").Children(App("ECU_A"))));
        }

        [Fact]
        public void DeleteAllWarnsWhenThereIsNoneAndOtherwiseMarksEveryExporter()
        {
            Build("ECU_A", "ECU_B");
            Open();
            // Without any exporter, Delete All gives a single OK warning instead of a Yes/No
            // question.
            Answer("OK");
            ClickMenu("deleteAllToolStripMenuItem");
            Assert.Equal(new[] { "Export Manager: OK" }, answered);

            IObjectBase text = AddExporter("ECU_A", "torneTec_EIF_Exporter_Text", "Text Exporter (#001)");
            IObjectBase csv = AddExporter("ECU_B", "torneTec_EIF_Exporter_Csv", "CSV Exporter (#001)");
            form.Dispose();
            // The dialog is disposed and opened again, so the exporters added since are shown in
            // it.
            Open();
            Answer("Yes");
            Click("buttonDeleteAll");

            Assert.True(Get<bool>(text, "IsDeleted"));
            Assert.True(Get<bool>(csv, "IsDeleted"));
            Assert.Equal(new[] { "ECU_A", "ECU_B" }, Texts(Flatten(Config.Nodes)));
            // With every exporter deleted, the plug-in is expected to refuse an export.
            Assert.False(exporterBase.PerformIsAllowed(tool));
        }

        [Fact]
        public void ConfigureHighlightedStoresTheWizardsValues()
        {
            IObjectBase text = OpenWithTwoExporters()[0];
            Config.SelectNode(Node("Text Exporter (#001)"), true, true);

            string shown = null;
            // WhenShown instead of Answer, because the wizard's FileName must be read and changed
            // before it is accepted; Single throws unless exactly one control has that name.
            WhenShown(wizard =>
            {
                Control fileName = wizard.Controls.Find("FileName", true).Single();
                shown = fileName.Text;
                fileName.Text = "report.txt";
                wizard.AcceptButton.PerformClick();
            });
            Click("buttonConfigSelected");

            Assert.Equal(new[] { "Configure Exporters: OK Cancel" }, answered);
            // The wizard is expected to come prefilled with the stored file name.
            Assert.Equal("Text Exporter (#001).txt", shown);
            Assert.Equal("report.txt", Get<string>(text, "FileName"));
            Assert.Equal("FileName: report.txt", Node("Text Exporter (#001)").Nodes[0].Text);
            // The main dialog stays open after the wizard closes.
            Assert.True(form.Visible);
        }

        [Fact]
        public void ConfigureAllWarnsWithoutExporters()
        {
            Build("ECU_A");
            Open();
            Answer("OK");
            Click("buttonConfigureAll");
            Assert.Equal(new[] { "Export Manager: OK" }, answered);
        }

        [Fact]
        public void CancelUndoesTheChangesAndOkKeepsThem()
        {
            Build("ECU_A");
            IObjectBase kept = AddExporter("ECU_A", "torneTec_EIF_Exporter_Text", "Text Exporter (#001)");
            // Config runs twice with the same steps: first it is cancelled, then it is confirmed
            // with OK.
            foreach (string button in new[] { "Cancel", "OK" })
            {
                WhenShown(dialog =>
                {
                    // Config shows the dialog modally, so the fixture's form is pointed at the
                    // dialog from inside the callback, and Field, ClickMenu and Key then act on
                    // it.
                    form = (ExportMainForm)dialog;
                    ClickMenu("addAllToolStripMenuItem");
                    Config.SelectNode(Node("Text Exporter (#001)"), true, true);
                    Key(Config, Keys.Space);
                    Click(button == "OK" ? "buttonOK" : "buttonCancel");
                });
                // Blocks until the callback clicks OK or Cancel.
                exporterBase.Config(tool, null);
                // Reset, so Dispose skips the form that has already closed.
                form = null;
            }

            // Only the OK round's Add All remains; its numbers #002 and #001 show that the
            // cancelled additions were undone.
            Assert.Equal(new[] { "Text Exporter (#001)", "Text Exporter (#002)", "CSV Exporter (#001)" },
                Names(Relation("torneTec_EIF_Exporter_Application").Children(App("ECU_A"))));
            // the first Space was undone with Cancel, the second kept with OK
            Assert.False(Get<bool>(kept, "Enabled"));
        }

        [Fact]
        public void HelpAsksForTheDialogsHelpId()
        {
            Build("ECU_A");
            Open();
            // Help is expected to print the form type's GUID together with the dialog's title.
            Assert.Equal(new[] { "Online help: " + typeof(ExportMainForm).GUID + " (Configure Application Export)" }, Printed(() => Click("buttonHelp")));
        }
    }
}
