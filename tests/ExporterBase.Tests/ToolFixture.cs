/*
 * Gives each test a freshly built tool in a temporary working folder of its own, plus helpers to
 * read, write and relate objects in the management data. Build must come first: it switches the
 * current directory to the folder, builds the tool, and fetches the data access and the plug-in
 * through the factories that BuildTool registers. Dispose restores the old directory. Parallel
 * tests are turned off for the assembly, because the current directory and Console.Out belong to
 * the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorneTec.Hbc.Data;
using torneTec.EIF.Datamanager;
using torneTec.EIF.GUI.Definitions.Interfaces;
using torneTec.EIF.GUI.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torneTec.EIF.GUI.Exporter.Base.Tests
{
    /// <summary>The example's tool, built afresh for each test, run in a folder of its own.</summary>
    public abstract class ToolFixture : IDisposable
    {
        /// <summary>
        /// A new GUID per fixture instance, and xUnit makes an instance per test, so tests never
        /// share output files.
        /// </summary>
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "ExporterBaseTests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured at construction, before Build changes the current directory.
        /// </summary>
        private readonly string oldFolder = Environment.CurrentDirectory;
        protected Object tool;
        protected Access access;
        protected ExporterBase exporterBase;

        protected void Build(params string[] applications)
        {
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            tool = ExportHost.BuildTool(applications);
            // Reaches the Access that BuildTool created, through the registered GuiConfiguration
            // factory.
            access = (Access)Object.GetInterface<IFGUILibrary>(Object.CreateObject<Object>("torneTec.EIF.GuiConfiguration")).GetManagementAccess();
            exporterBase = new ExporterBase(Object.CreateObject<Object>("torneTec.EIF.GUI.Exporter"));
        }

        public virtual void Dispose()
        {
            Environment.CurrentDirectory = oldFolder;
        }

        protected IObjectBase App(string name)
        {
            // First throws when no application has that name.
            return Relation("torneTec_EIF_Application").TopNodes.First(a => Get<string>(a, "Name") == name);
        }

        protected IRelationAccessor Relation(string name)
        {
            return access.DataAspect.GetRelationAccessor(name, null);
        }

        protected T Get<T>(IObjectBase obj, string name)
        {
            return access.DataAspect.GetDataAccessor<T>(name).GetValue(obj);
        }

        protected void Set<T>(IObjectBase obj, string name, T value)
        {
            // Each Set commits in a transaction of its own.
            IAccessTransaction trans = access.TransactionAspect.StartWriteTransaction(true);
            access.DataAspect.GetDataAccessor<T>(name).SetValue(obj, value);
            access.TransactionAspect.EndWriteTransaction(trans);
        }

        /// <summary>configures an exporter of the given plug-in on the application, as the dialog does</summary>
        protected IObjectBase AddExporter(string app, string entityType, string name)
        {
            // The base exporter is the only top node, because BuildTool adds the available
            // exporters beneath it.
            IObjectBase baseExporter = Relation("torneTec_EIF_Exporter").TopNodes.First();
            IAccessTransaction trans = access.TransactionAspect.StartWriteTransaction(true);
            IObjectBase exporter = access.DataAspect.GetGenerator<IObjectBase>(entityType).Generate();
            access.DataAspect.GetDataAccessor<string>("Name").SetValue(exporter, name);
            access.DataAspect.GetDataAccessor<bool>("Enabled").SetValue(exporter, true);
            // Within one transaction, the exporter becomes a child of the base exporter and of the
            // application.
            Relation("torneTec_EIF_Exporter_Config").Add(exporter, baseExporter, null);
            Relation("torneTec_EIF_Exporter_Application").Add(exporter, App(app), null);
            access.TransactionAspect.EndWriteTransaction(trans);
            return exporter;
        }

        /// <summary>the console lines the action prints</summary>
        protected static List<string> Printed(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally, so an exception thrown by the action does not leave Console
                // redirected.
                Console.SetOut(old);
            }
            // Empty lines and lines starting with "SendMessage" are dropped, leaving only the
            // message lines the tests compare.
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Where(l => !l.StartsWith("SendMessage")).ToList();
        }
    }
}
