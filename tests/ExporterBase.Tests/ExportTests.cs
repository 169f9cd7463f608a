/*
 * Runs the plug-in's Perform on freshly built tools and checks three results: the console lines it
 * prints, the files the configured exporters write into the test's folder, and the export-run
 * objects it creates. Perform is wrapped in Printed, so the expectations compare captured message
 * lines with the "SendMessage" lines dropped.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorneTec.Hbc.Data;
using Xunit;

namespace torneTec.EIF.GUI.Exporter.Base.Tests
{
    public class ExportTests : ToolFixture
    {
        private List<string> Perform()
        {
            return Printed(() => exporterBase.Perform(tool, null));
        }

        [Fact]
        public void PerformReportsEveryApplicationAndRunsItsExporters()
        {
            // There are three applications and ECU_C is disabled; the progress still counts all
            // three: 0/3, 1/3, 2/3, then 3/3 at the end.
            Build("ECU_A", "ECU_B", "ECU_C:disabled");
            AddExporter("ECU_A", "torneTec_EIF_Exporter_Text", "Text Exporter (#001)");

            List<string> lines = Perform();

            // Each application's progress line comes before its own exporters' lines; ECU_B has
            // none configured and ECU_C is skipped because it is disabled.
            Assert.Equal(new[]
            {
                "eMTMessage [Exporter.Base] Export started ...",
                "Progress [Exporter.Base] 0/3 Export application: ECU_A",
                "Progress [Exporter.Application] 0/1 Perform Exporter: Text Exporter (#001)",
                "eMTMessage [Exporter.File] Exporter 'Text Exporter (#001)' wrote " + Path.Combine(folder, "Text Exporter (#001).txt"),
                "Progress [Exporter.Application] 1/1 Perform Exporters done.",
                "Progress [Exporter.Base] 1/3 Export application: ECU_B",
                "eMTMessage [Exporter.Base] No configured Exporters found for application 'ECU_B'.",
                "Progress [Exporter.Base] 2/3 Export application: ECU_C",
                "eMTMessage [Exporter.Base] Skipped application 'ECU_C' because it is disabled.",
                "Progress [Exporter.Base] 3/3 Export application(s) finished.",
                "eMTMessage [Exporter.Base] Export finished!"
            }, lines);
            // The file is written in the current directory, which Build set to folder, and holds
            // the title, the name and the entity type.
            Assert.Equal(new[] { "Export of Text Exporter (#001)", "Name: Text Exporter (#001)", "Type: torneTec_EIF_Exporter_Text" },
                File.ReadAllLines(Path.Combine(folder, "Text Exporter (#001).txt")));
            // the base exporter's known processor ran once per enabled application, the unknown one was skipped
            Assert.Equal(2, access.Objects.Count(o => Get<string>(o, "EntityTypeName") == "torneTec_EIF_ExportRun"));
        }

        [Fact]
        public void PerformWithoutApplicationsFindsNothingToDo()
        {
            Build();
            // Without any application, Perform prints a single info line.
            Assert.Equal(new[] { "eMTInfo [Exporter.Base] No application found. Nothing to be done. Export finished!" }, Perform());
        }

        [Fact]
        public void DisabledAndDeletedExportersWriteNoFile()
        {
            Build("ECU_A");
            IObjectBase disabled = AddExporter("ECU_A", "torneTec_EIF_Exporter_Text", "Text Exporter (#001)");
            IObjectBase deleted = AddExporter("ECU_A", "torneTec_EIF_Exporter_Csv", "CSV Exporter (#001)");
            // The disabled exporter reports that it wrote nothing; the deleted one is not
            // mentioned at all, and no file appears.
            Set(disabled, "Enabled", false);
            Set(deleted, "IsDeleted", true);

            List<string> lines = Perform();

            Assert.Contains("eMTInfo [Exporter.File] Exporter 'Text Exporter (#001)' is disabled: no file written.", lines);
            Assert.DoesNotContain(lines, l => l.Contains("CSV Exporter"));
            Assert.Empty(Directory.GetFiles(folder));
        }

        [Fact]
        public void ExportersArePerformedInTheirStoredOrder()
        {
            Build("ECU_A");
            IObjectBase text = AddExporter("ECU_A", "torneTec_EIF_Exporter_Text", "Text Exporter (#001)");
            IObjectBase csv = AddExporter("ECU_A", "torneTec_EIF_Exporter_Csv", "CSV Exporter (#001)");
            var trans = access.TransactionAspect.StartWriteTransaction(true);
            // Replaces ECU_A's children inside a write transaction, reversing the Text-then-CSV
            // order that AddExporter produced.
            Relation("torneTec_EIF_Exporter_Application").Set(App("ECU_A"), new[] { csv, text });
            access.TransactionAspect.EndWriteTransaction(trans);

            Assert.Equal(new[] { "CSV Exporter (#001)", "Text Exporter (#001)" },
                Perform().Where(l => l.Contains("Perform Exporter:")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
            Assert.Equal(new[] { "CSV Exporter (#001).csv", "Text Exporter (#001).txt" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
        }
    }
}
