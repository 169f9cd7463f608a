// Stand-in for the torneTec EIF tool: an exporter plug-in below "torneTec.EIF.GUI.Exporter".
// It writes a small text file from a configured exporter's data; its file name and title
// are its parameters, edited on its page of the wizard.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorneTec.Hbc.Data;
using torneTec.EIF.Datamanager;
using torneTec.EIF.GUI.Definitions.Interfaces;
using torneTec.EIF.Messages.Definitions;
using torneTec.EIF.Messages.Definitions.Interfaces;

namespace torneTec.EIF.GUI.StandIn
{
    /// <summary>An exporter plug-in writing "key separator value" lines to a file.</summary>
    public class FileExporter : IFExport, IFExportChildren
    {
        /// <summary>the names of the parameters, each a named input on the wizard page</summary>
        private static readonly string[] parameterNames = { "FileName", "Title" };

        private readonly string extension;
        private readonly string separator;
        private readonly List<Control> madeControls = new List<Control>();
        private Access access;
        private IFMessages messages;

        /// <summary>an exporter writing files of the given extension</summary>
        public FileExporter(string extension, string separator)
        {
            this.extension = extension;
            this.separator = separator;
        }

        /// <summary>takes the tool's data access and messages</summary>
        public void Config(object Tool, Control parent)
        {
            Object guiConf = Object.CreateObject<Object>("torneTec.EIF.GuiConfiguration");
            access = (Access)Object.GetInterface<IFGUILibrary>(guiConf).GetManagementAccess();
            messages = Object.GetInterface<IFMessages>((Object)Tool);
        }

        /// <summary>writes the exporter's file, nothing when the exporter is not enabled</summary>
        public void Perform(object Tool, object parent)
        {
            Config(Tool, null);
            IObjectBase exporter = (IObjectBase)parent;
            IAccessTransaction trans = access.TransactionAspect.StartReadTransaction();
            string name = Value(exporter, "Name");
            bool enabled = access.DataAspect.GetDataAccessor<bool>("Enabled").GetValue(exporter);
            string[] lines =
            {
                Value(exporter, "Title"),
                "Name" + separator + name,
                "Type" + separator + Value(exporter, "EntityTypeName")
            };
            string fileName = Value(exporter, "FileName");
            access.TransactionAspect.EndReadTransaction(trans);

            if (!enabled)
            {
                messages.AddMessage(MessageType.eMTInfo, "Exporter.File", null, "Exporter '{0}' is disabled: no file written.", name);
                return;
            }
            File.WriteAllLines(fileName, lines);
            messages.AddMessage(MessageType.eMTMessage, "Exporter.File", null, "Exporter '{0}' wrote {1}", name, Path.GetFullPath(fileName));
        }

        /// <summary>the output file and title lines</summary>
        public IEnumerable<string> GetProperties(IObjectBase exporter)
        {
            return parameterNames.Select(p => p + ": " + Value(exporter, p)).ToList();
        }

        /// <summary>the title of the exporter's wizard page</summary>
        public string GetStepName(string exporterName)
        {
            return "Settings of " + exporterName;
        }

        /// <summary>a page with a labelled text box per parameter</summary>
        public object GetControls(IObjectBase exporter, out Control[] controls, out object[] args)
        {
            Panel page = new Panel { Dock = DockStyle.Fill };
            controls = new Control[parameterNames.Length];
            args = new object[parameterNames.Length];
            for (int i = 0; i < parameterNames.Length; i++)
            {
                page.Controls.Add(new Label { Text = parameterNames[i], Left = 10, Top = 14 + 30 * i, Width = 80 });
                controls[i] = new TextBox { Name = parameterNames[i], Left = 95, Top = 10 + 30 * i, Width = 300 };
                page.Controls.Add(controls[i]);
                args[i] = Value(exporter, parameterNames[i]);
            }
            madeControls.Add(page);
            return page;
        }

        /// <summary>stores the edited values on the exporter</summary>
        public void SetParameters(IObjectBase exporter, object parameters)
        {
            IAccessTransaction trans = access.TransactionAspect.StartWriteTransaction(true);
            foreach (KeyValuePair<string, object> parameter in (Dictionary<string, object>)parameters)
            {
                access.DataAspect.GetDataAccessor<string>(parameter.Key).SetValue(exporter, (string)parameter.Value);
            }
            access.TransactionAspect.EndWriteTransaction(trans);
        }

        /// <summary>disposes the pages made</summary>
        public void RemoveAll()
        {
            foreach (Control control in madeControls)
                control.Dispose();
            madeControls.Clear();
        }

        /// <summary>a parameter or data value; an unset file name or title follows the exporter's name</summary>
        private string Value(IObjectBase exporter, string name)
        {
            string value = access.DataAspect.GetDataAccessor<string>(name).GetValue(exporter);
            if (value != null)
                return value;
            string exporterName = access.DataAspect.GetDataAccessor<string>("Name").GetValue(exporter);
            if (name == "FileName")
                return exporterName + extension;
            return name == "Title" ? "Export of " + exporterName : null;
        }
    }
}
