/*
 * Checks the multi-select rules of the two tree panes: which nodes keys and clicks may highlight,
 * and which dialog buttons a highlight enables. The local Build gives ECU_A a Text and a CSV
 * exporter and ECU_B one Text exporter, so a highlight can span the exporters of one application
 * or of two.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace torneTec.EIF.GUI.Exporter.Base.Tests
{
    public class TreeTests : DialogFixture
    {
        /// <summary>
        /// Takes no arguments, so a call with application names still reaches ToolFixture.Build, as
        /// the last test does.
        /// </summary>
        private void Build()
        {
            Build("ECU_A", "ECU_B");
            AddExporter("ECU_A", "torneTec_EIF_Exporter_Text", "Text Exporter (#001)");
            AddExporter("ECU_A", "torneTec_EIF_Exporter_Csv", "CSV Exporter (#001)");
            AddExporter("ECU_B", "torneTec_EIF_Exporter_Text", "Text Exporter (#002)");
            Open();
            Config.Focus();
        }

        private void MouseClick(TreeNode node)
        {
            // OnBeforeSelect with TreeViewAction.ByMouse acts as a plain mouse click on the node.
            typeof(TreeView).GetMethod("OnBeforeSelect", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Config, new object[] { new TreeViewCancelEventArgs(node, false, TreeViewAction.ByMouse) });
        }

        /// <summary>Move up, Move down, Delete, Configure highlighted: enabled?</summary>
        private bool[] Buttons()
        {
            // The results come in this fixed order: Move up, Move down, Delete, Configure
            // highlighted.
            return new[] { "buttonMoveUp", "buttonMoveDown", "buttonDelete", "buttonConfigSelected" }.Select(b => Field<Button>(b).Enabled).ToArray();
        }

        [Fact]
        public void KeysSelectExportersOfTheTreesLevel()
        {
            Build();
            Key(Exporters, Keys.Control | Keys.A);
            Assert.Equal(new[] { "Text Exporter", "CSV Exporter" }, Texts(Exporters.SelNodes));

            MouseClick(Node("Text Exporter (#001)"));
            // With one exporter highlighted, all four buttons are enabled.
            Assert.Equal(new[] { true, true, true, true }, Buttons());

            Key(Config, Keys.Shift | Keys.Down);
            Assert.Equal(new[] { "Text Exporter (#001)", "CSV Exporter (#001)" }, Texts(Config.SelNodes));
            // With two exporters highlighted, moving is disabled, while Delete and Configure stay
            // enabled.
            Assert.Equal(new[] { false, false, true, true }, Buttons());

            // Down leaves the property lines and the next application out
            Key(Config, Keys.Down);
            // Down skips the property lines and the ECU_B node and lands on Text Exporter (#002).
            Assert.Equal(new[] { "Text Exporter (#002)" }, Texts(Config.SelNodes));

            Key(Config, Keys.Control | Keys.A);
            // Ctrl+A highlights every exporter across applications; the texts are sorted because
            // the order is not fixed.
            Assert.Equal(new[] { "CSV Exporter (#001)", "Text Exporter (#001)", "Text Exporter (#002)" }, Texts(Config.SelNodes).OrderBy(t => t));
        }

        [Fact]
        public void ClicksSelectWithinTheLevelLimit()
        {
            Build();
            MouseClick(Node("Text Exporter (#001)"));
            Config.ToggleNode(Node("Text Exporter (#002)"), true); // Ctrl+click
            Assert.Equal(new[] { "Text Exporter (#001)", "Text Exporter (#002)" }, Texts(Config.SelNodes));

            // Toggling an exporter that is already highlighted removes it from the highlight.
            Config.ToggleNode(Node("Text Exporter (#001)"), true);
            Assert.Equal(new[] { "Text Exporter (#002)" }, Texts(Config.SelNodes));

            // a property line is below the tree's level: it is never highlighted
            Config.SelectNode(Node("FileName: Text Exporter (#002).txt"), true, true);
            Assert.Equal(new[] { "Text Exporter (#002)" }, Texts(Config.SelNodes));

            // Ctrl+Alt+click on Text #001 adds it and CSV #001, the other exporter of ECU_A, after
            // the Text #002 that was already highlighted.
            Config.SelectBranch(Node("Text Exporter (#001)"), true, true); // Ctrl+Alt+click
            Assert.Equal(new[] { "Text Exporter (#002)", "Text Exporter (#001)", "CSV Exporter (#001)" }, Texts(Config.SelNodes));

            MouseClick(Node("ECU_A"));
            // Clicking an application replaces the whole highlight with that application, and no
            // button stays enabled.
            Assert.Equal(new[] { "ECU_A" }, Texts(Config.SelNodes));
            Assert.Equal(new[] { false, false, false, false }, Buttons());
        }

        [Fact]
        public void ExpandAndCollapseAllKeepAnEmptyTreeWorking()
        {
            Build("ECU_A:disabled");
            Open();
            // The only application is disabled, so the tree is empty; Ctrl+E and Ctrl+Q are
            // expected to run on it without failing.
            Key(Config, Keys.Control | Keys.E);
            Key(Config, Keys.Control | Keys.Q);
            Assert.Empty(Config.Nodes);
        }
    }
}
