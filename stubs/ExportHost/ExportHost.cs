// The example start, standing in for the torneTec EIF tool: it builds the stand-in tool,
// hands it to ExporterBase and calls the plug-in's four public members.
using System;
using System.Collections.Generic;
using TorneTec.Hbc.Data;
using torneTec.EIF.Datamanager;
using torneTec.EIF.GUI.Exporter.Base;

namespace torneTec.EIF.GUI.StandIn
{
    /// <summary>Starts the ExporterBase plug-in as the EIF tool would.</summary>
    public static class ExportHost
    {
        /// <summary>the entity types of the tool's data</summary>
        private static readonly string[] entityTypes =
        {
            "torneTec_EIF_Application", "torneTec_EIF_Exporter", "torneTec_EIF_ExportRun",
            "torneTec_EIF_Exporter_Text", "torneTec_EIF_Exporter_Csv"
        };

        /// <summary>
        /// Builds the stand-in tool: the management data with the given applications ("NAME" or
        /// "NAME:disabled") and the exporter "base" with the available exporters, and the tool's plug-ins.
        /// </summary>
        /// <returns>the tool object, with its messages and data manager</returns>
        public static Object BuildTool(IEnumerable<string> applications)
        {
            Access access = new Access(entityTypes);
            Container handle = new Container("Tool", "");
            handle.Add(typeof(Access), access);
            IRelationAccessor relApplication = access.DataAspect.GetRelationAccessor("torneTec_EIF_Application", handle);
            IRelationAccessor relExporter = access.DataAspect.GetRelationAccessor("torneTec_EIF_Exporter", handle);

            IAccessTransaction trans = access.TransactionAspect.StartWriteTransaction(false);
            foreach (string application in applications)
            {
                string[] parts = application.Split(':');
                IObjectBase app = Create(access, "torneTec_EIF_Application", parts[0]);
                access.DataAspect.GetDataAccessor<bool>("IsDisabled").SetValue(app, parts.Length > 1 && parts[1] == "disabled");
                relApplication.Add(app, null, null);
            }

            IObjectBase baseExporter = Create(access, "torneTec_EIF_Exporter", "base");
            // the export run is a generator the tool knows, the statistics one is not
            access.DataAspect.GetDataAccessor<IList<string>>("Processors").SetValue(baseExporter,
                new List<string> { "torneTec_EIF_ExportRun", "torneTec_EIF_ExportStatistics" });
            relExporter.Add(baseExporter, null, null);
            foreach (string[] available in new[] { new[] { "Text Exporter", "torneTec_EIF_Exporter_Text" }, new[] { "CSV Exporter", "torneTec_EIF_Exporter_Csv" } })
            {
                IObjectBase exporter = Create(access, "torneTec_EIF_Exporter", available[0]);
                access.DataAspect.GetDataAccessor<string>("GeneratorExporterInfo").SetValue(exporter, available[1]);
                relExporter.Add(exporter, baseExporter, null);
            }
            access.TransactionAspect.EndWriteTransaction(trans);

            Object.Register("torneTec.EIF.GuiConfiguration", () => new Object(new GuiConfiguration(access)));
            Object.Register("torneTec.EIF.UndoRedoHelper", () => new Object(new UndoRedoHelper(access)));
            Object.Register("torneTec.EIF.MainWizardDialog", () => new Object(new MainWizardDialog()));
            Object.Register("torneTec.EIF.GUI.Exporter", () =>
            {
                Object exporters = new Object();
                exporters.AddChild("torneTec_EIF_Exporter_Text", new Object(new FileExporter(".txt", ": ")));
                exporters.AddChild("torneTec_EIF_Exporter_Csv", new Object(new FileExporter(".csv", ";")));
                return exporters;
            });
            return new Object(new ToolMessages(), new DataManager());
        }

        /// <summary>Each argument names an application; "NAME:disabled" marks it disabled.</summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Object tool = BuildTool(args);
            ExporterBase exporter = new ExporterBase(Object.CreateObject<Object>("torneTec.EIF.GUI.Exporter"));

            bool configureIsAllowed = exporter.ConfigureIsAllowed(tool);
            Console.WriteLine("Configure allowed: {0}, export allowed: {1}", configureIsAllowed, exporter.PerformIsAllowed(tool));
            if (configureIsAllowed)
            {
                exporter.Config(tool, null);
                Console.WriteLine("Configure allowed: {0}, export allowed: {1}", exporter.ConfigureIsAllowed(tool), exporter.PerformIsAllowed(tool));
            }
            exporter.Perform(tool, null);
        }

        private static IObjectBase Create(Access access, string entityType, string name)
        {
            IObjectBase obj = access.DataAspect.GetGenerator<IObjectBase>(entityType).Generate();
            access.DataAspect.GetDataAccessor<string>("Name").SetValue(obj, name);
            return obj;
        }
    }
}
