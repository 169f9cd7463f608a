// Stand-in for the torneTec EIF tool: its wizard dialog "torneTec.EIF.MainWizardDialog",
// one page per title with its control, OK and Cancel.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using torneTec.EIF.GUI.Definitions.Interfaces;

namespace torneTec.EIF.GUI.StandIn
{
    /// <summary>A dialog with a page per title; on OK the named inputs are written back into the parameter list.</summary>
    public class MainWizardDialog : Form, IFWizInit
    {
        private readonly TabControl pages = new TabControl { Dock = DockStyle.Top, Height = 200 };
        private Dictionary<string, object> parameterList;

        /// <summary>builds the pages; the named inputs start from the parameter list's values</summary>
        public Form Init(Dictionary<string, object> parameterList, List<string> titles, List<Control> controls)
        {
            this.parameterList = parameterList;
            for (int i = 0; i < titles.Count; i++)
            {
                TabPage page = new TabPage(titles[i]);
                page.Controls.Add(controls[i]);
                pages.TabPages.Add(page);
                foreach (KeyValuePair<string, object> value in (Dictionary<string, object>)parameterList[titles[i]])
                {
                    Input(page, value.Key).Text = (string)value.Value;
                }
            }

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(250, 210) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(330, 210) };
            ok.Click += (sender, e) => WriteBack();
            Controls.AddRange(new Control[] { pages, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(420, 245);
            StartPosition = FormStartPosition.CenterScreen;
            return this;
        }

        /// <summary>writes each named input's value into its page's dictionary</summary>
        private void WriteBack()
        {
            foreach (TabPage page in pages.TabPages)
            {
                Dictionary<string, object> values = (Dictionary<string, object>)parameterList[page.Text];
                foreach (string name in values.Keys.ToList())
                {
                    values[name] = Input(page, name).Text;
                }
            }
        }

        private static Control Input(TabPage page, string name)
        {
            return page.Controls.Find(name, true)[0];
        }
    }
}
