/*
 * Opens the export dialog on a tool built by ToolFixture, reads its private controls by
 * reflection, and drives it with clicks and key presses, pumping the message loop after each so
 * the handlers have run before the test asserts. A modal dialog blocks the test's call until it
 * closes, so WhenShown arms a timer beforehand that finds the dialog, records its caption and
 * button texts in answered, and hands it to an answer action. Build must run before Open, because
 * the form is constructed from the access and tool that Build fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace torneTec.EIF.GUI.Exporter.Base.Tests
{
    /// <summary>The dialog on the example's tool, shown, with its controls and the modal dialogs it opens.</summary>
    public abstract class DialogFixture : ToolFixture
    {
        /// <summary>
        /// Null until Open runs; tests may replace it with the dialog that Config shows, and
        /// Dispose disposes whatever it holds.
        /// </summary>
        protected ExportMainForm form;
        /// <summary>each modal dialog answered: its caption and its buttons</summary>
        protected readonly List<string> answered = new List<string>();

        protected void Open()
        {
            // Needs Build to have run first, or access and tool are still null here.
            form = new ExportMainForm(access, tool);
            form.Show();
            // Processes the queued window messages, so the form is fully shown before the test
            // reads it.
            Application.DoEvents();
        }

        public override void Dispose()
        {
            if (form != null)
                form.Dispose();
            // The form is disposed first; the base class then restores the working directory.
            base.Dispose();
        }

        protected T Field<T>(string name)
        {
            // Reads a non-public instance field by name; a misspelt name makes GetField return
            // null, and the call then throws NullReferenceException.
            return (T)typeof(ExportMainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        internal MyTreeView Exporters { get { return Field<MyTreeView>("treeViewExporters"); } }

        internal MyTreeView Config { get { return Field<MyTreeView>("treeViewConfig"); } }

        protected void Click(string buttonName)
        {
            // DoEvents lets any work the click queued run before the test goes on.
            Field<Button>(buttonName).PerformClick();
            Application.DoEvents();
        }

        protected void ClickMenu(string itemName)
        {
            Field<ToolStripMenuItem>(itemName).PerformClick();
            Application.DoEvents();
        }

        internal static void Key(MyTreeView tree, Keys keys)
        {
            // Invokes the protected OnKeyDown through reflection, so the tree's key handling runs
            // without focus or real input; the virtual call reaches an override on the tree's own
            // type.
            typeof(TreeView).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tree, new object[] { new KeyEventArgs(keys) });
        }

        /// <summary>the node of the configuration pane shown with that text</summary>
        protected TreeNode Node(string text)
        {
            // First throws InvalidOperationException when no node shows that text; with duplicate
            // texts, the earliest one in depth-first order wins.
            return Flatten(Config.Nodes).First(n => n.Text == text);
        }

        protected static IEnumerable<TreeNode> Flatten(TreeNodeCollection nodes)
        {
            // Yields each node before its descendants: for example ECU_A, then its first exporter
            // and that exporter's property lines, then its next exporter.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Flatten(n.Nodes)));
        }

        protected static string[] Texts(IEnumerable<TreeNode> nodes)
        {
            return nodes.Select(n => n.Text).ToArray();
        }

        protected string[] Names(IEnumerable<TorneTec.Hbc.Data.IObjectBase> objects)
        {
            return objects.Select(o => Get<string>(o, "Name")).ToArray();
        }

        /// <summary>answers the next modal dialog: the action gets it once it is shown</summary>
        protected void WhenShown(Action<Form> answer)
        {
            // This is the Windows Forms timer: its Tick runs on the UI thread and keeps firing
            // inside a modal dialog's message loop, which lets it answer a dialog while the test's
            // click is still blocked.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // The main form is opened with Show and is not modal, so only a dialog counts;
                // while none is visible yet, the next tick retries.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                    return;
                // Stopping the timer before answering makes each call answer exactly one dialog.
                timer.Dispose();
                // Recorded as caption and button texts, for example "Export Manager: Yes No".
                answered.Add(dialog.Text + ": " + string.Join(" ", Buttons(dialog).Select(b => b.Text)));
                answer(dialog);
            };
            timer.Start();
        }

        /// <summary>answers the next modal dialog with one of its buttons</summary>
        protected void Answer(string button)
        {
            // First throws inside the Tick handler when no button has that text.
            WhenShown(dialog => Buttons(dialog).First(b => b.Text == button).PerformClick());
        }

        private static IEnumerable<Button> Buttons(Form dialog)
        {
            return Flatten(dialog.Controls).OfType<Button>();
        }

        private static IEnumerable<Control> Flatten(Control.ControlCollection controls)
        {
            // Recurses into child controls, so buttons placed inside panels are found too.
            return controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Flatten(c.Controls)));
        }
    }
}
