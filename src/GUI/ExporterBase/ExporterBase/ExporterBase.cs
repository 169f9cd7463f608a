/*
 * Runs an export over every application in the management data and answers menu queries about
 * whether configuring or exporting is possible. Config opens a modal form and rolls the undo
 * history back unless the user confirms with OK. Perform walks the top-level applications, runs
 * the processors listed on the top exporter named "base" as generators, then hands each exporter
 * attached to an enabled application to the IFExport implementation that matches its entity type.
 * All four public methods fetch the management Access from the GuiConfiguration plug-in and wrap
 * data reads in short read transactions.
 */
using System.Windows.Forms;
using torneTec.EIF.Container;
using TorneTec.Hbc.Data;
using torneTec.EIF.GUI.Definitions.Interfaces;
using torneTec.EIF.Datamanager;
using System.Collections.Generic;
using System.Linq;
using torneTec.EIF.Messages.Definitions;
using torneTec.EIF.Messages.Definitions.Interfaces;

namespace torneTec.EIF.GUI.Exporter.Base
{

    public class ExporterBase : IFExport, IFExportValidateMenu
    {
        /// <summary>base Object of the Exporter</summary>
        private object baseObject;

        /// <summary>base Construktor</summary>
        /// <param name="baseObject">baseObject of the exporter</param>
        public ExporterBase(object baseObject)
        {
            this.baseObject = baseObject;
        }

        /// <summary>config the exporter</summary>
        /// <param name="Tool">Access to the tool which uses this exporter</param>
        /// <param name="parent">parent window for the configuration</param>
        /// <returns>nothing</returns>
        public void Config(object Tool, Control parent)
        {
            // The management Access comes from the GuiConfiguration plug-in; the `as` cast yields
            // null if the returned object is not an Access.
            Object guiConfPlugin = Object.CreateObject<Object>("torneTec.EIF.GuiConfiguration");
            IFGUILibrary guiConf = Object.GetInterface<IFGUILibrary>(guiConfPlugin);
            Access guiAccess = guiConf.GetManagementAccess() as Access;

            Object undoHelper = Object.CreateObject<Object>("torneTec.EIF.UndoRedoHelper");
            IFUndoRedo undo = Object.GetInterface<IFUndoRedo>(undoHelper);
                
            // The undo position is saved before the dialog opens so that edits made inside the
            // form can be rolled back later.
            int aktPos = undo.GetCurrentPosition(false);

            ExportMainForm process = new ExportMainForm(guiAccess, (Object)Tool);
            // Any result other than OK, such as Cancel or closing the window, undoes back to the
            // saved position and clears the redo history.
            if (process.ShowDialog(parent) != System.Windows.Forms.DialogResult.OK)
                undo.PerformUndoClearRedo(aktPos);
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed
            // explicitly here.
            process.Dispose();
        }

        /// <summary>performs the exporter</summary>
        /// <param name="Tool">Access to the tool which uses this exporter</param>
        /// <param name="parent">parent node of the select object</param>
        /// <returns>nothing</returns>
        public void Perform(object Tool, object parent) {
            // This plug-in is used later to resolve a per-exporter IFExport implementation from
            // the entity type name.
            Object guiExportPlugin = Object.CreateObject<Object>("torneTec.EIF.GUI.Exporter");

            Object guiConfPlugin = Object.CreateObject<Object>("torneTec.EIF.GuiConfiguration");
            IFGUILibrary guiConf = Object.GetInterface<IFGUILibrary>(guiConfPlugin);           
            Access guiAccess = guiConf.GetManagementAccess() as Access;

            // The container carries the Access under its type key and is passed to every accessor
            // and generator request below.
            Container initParameter = new Container("torneTec_EIF_Datahandler_Palladion_Exporter_Base", "");
            initParameter.Add(typeof(Access), guiAccess);

            // This container is passed only to GetGenerator, as the second init parameter for each
            // processor's generator.
            Container relationInitPara = new Container("Flags", "");
            IRelationAccessor appAcc = guiAccess.DataAspect.GetRelationAccessor("torneTec_EIF_Application", initParameter);
            IRelationAccessor appExpAcc = guiAccess.DataAspect.GetRelationAccessor("torneTec_EIF_Exporter_Application", initParameter);

            //** get accessor objects **
            IDataAccessor<bool> datIsDisabled = guiAccess.DataAspect.GetDataAccessor<bool>("IsDisabled");
            IDataAccessor<string> entityTypeName = guiAccess.DataAspect.GetDataAccessor<string>("EntityTypeName");
            IDataAccessor<string> datName = guiAccess.DataAspect.GetDataAccessor<string>("Name");
            IDataAccessor<IList<string>> datProcessors = guiAccess.DataAspect.GetDataAccessor<IList<string>>("Processors");

            // Tool is cast to Object so the messaging interfaces can be taken from it.
            IFMessages toolMessages = Object.GetInterface<IFMessages>((Object)Tool);
            IFMessagesProgress progressMessages = Object.GetInterface<IFMessagesProgress>((Object)Tool);
            IAccessTransaction trans = guiAccess.TransactionAspect.StartReadTransaction();
            // TopNodes is copied into a list inside the read transaction, so the loop below can
            // iterate after that transaction ends and while write transactions run.
            List<IObjectBase> lstApps = new List<IObjectBase>(appAcc.TopNodes);
            guiAccess.TransactionAspect.EndReadTransaction(trans);

            int appCount = lstApps.Count;
            // With no applications, only an info message is written and no progress handle is
            // taken.
            if (appCount == 0) {
                toolMessages.AddMessage(MessageType.eMTInfo, "Exporter.Base", null, "No application found. Nothing to be done. Export finished!");
                return;
            }

            toolMessages.AddMessage(MessageType.eMTMessage, "Exporter.Base", null, "Export started ...");

            // The bar is sized to the application count, and counterAll advances for disabled
            // applications too. With 3 applications, the positions reported are 0, 1 and 2, then 3
            // at the end.
            int hProgressBar = progressMessages.GetProgressHandle("Exporter.Base", appCount);
            int counterAll = 0;
            foreach (IObjectBase app in lstApps) {
                trans = guiAccess.TransactionAspect.StartReadTransaction();
                string appName = datName.GetValue(app);
                bool appIsDisabled = datIsDisabled.GetValue(app);
                guiAccess.TransactionAspect.EndReadTransaction(trans);

                // The post-increment reports the first application at position 0.
                progressMessages.AddMessage(hProgressBar, counterAll++, "Exporter.Base", "Export application: {0}", appName);
                
                if (appIsDisabled == false) {
                    trans = guiAccess.TransactionAspect.StartReadTransaction();
                    // The child exporters are copied while the transaction is open, for the same
                    // reason as the application list.
                    List<IObjectBase> foundExporters = new List<IObjectBase>(appExpAcc.Children(app));
                    guiAccess.TransactionAspect.EndReadTransaction(trans);

                    // The exporter relation accessor is taken from the container if it holds one
                    // under that name; otherwise it is requested from the DataAspect.
                    IRelationAccessor exporterAcc = initParameter.Get<IRelationAccessor>("torneTec_EIF_Exporter") ?? guiAccess.DataAspect.GetRelationAccessor("torneTec_EIF_Exporter", initParameter);

                    trans = guiAccess.TransactionAspect.StartReadTransaction();
                    // Only the first top exporter whose Name equals "base" is used, compared as an
                    // exact string match; if none matches, no processors run.
                    IObjectBase topExporter = exporterAcc.TopNodes.Where((e) => datName.GetValue(e) == "base").FirstOrDefault();
                    guiAccess.TransactionAspect.EndReadTransaction(trans);

                    if (topExporter != null) {
                        trans = guiAccess.TransactionAspect.StartReadTransaction();
                        // The processor names are copied so that the read transaction can be
                        // closed before any generator writes.
                        List<string> procList = new List<string>(datProcessors.GetValue(topExporter));
                        guiAccess.TransactionAspect.EndReadTransaction(trans);

                        foreach (string processor in procList) {
                            // Each processor name identifies a generator; a name with no generator
                            // is skipped silently.
                            IGenerator<IObjectBase> generator = guiAccess.DataAspect.GetGenerator<IObjectBase>(processor, initParameter, relationInitPara);
                            if (generator == null)
                                continue;

                            // Each generator runs in its own write transaction, so the changes of
                            // one generator are committed before the next generator starts.
                            trans = guiAccess.TransactionAspect.StartWriteTransaction(true);
                            generator.Generate();
                            guiAccess.TransactionAspect.EndWriteTransaction(trans);
                        }
                    }

                    if (foundExporters != null) {
                        int countExporters = foundExporters.Count;
                        if (countExporters > 0) {
                            // Each enabled application gets its own nested progress bar sized to
                            // its exporter count, and countExporters is reset to serve as that
                            // bar's position counter.
                            int hExportProgressBar = progressMessages.GetProgressHandle("Exporter.Application", countExporters);
                            countExporters = 0;
                            foreach (IObjectBase exporter in foundExporters) {
                                trans = guiAccess.TransactionAspect.StartReadTransaction();
                                string type = entityTypeName.GetValue(exporter);
                                string name = datName.GetValue(exporter);
                                guiAccess.TransactionAspect.EndReadTransaction(trans);

                                progressMessages.AddMessage(hExportProgressBar, countExporters++, "Exporter.Application", "Perform Exporter: {0}", name);

                                // The exporter's EntityTypeName selects the implementation from
                                // the exporter plug-in, and the exporter object itself is passed
                                // as the parent argument of Perform.
                                IFExport exporterInstance = Object.GetInterface<IFExport>(guiExportPlugin, type);
                                exporterInstance.Perform(Tool, exporter);
                            }
                            // After the loop, countExporters equals the number of exporters, so
                            // the final message marks the bar as complete.
                            progressMessages.AddMessage(hExportProgressBar, countExporters, "Exporter.Application", "Perform Exporters done.");
                            progressMessages.ReleaseProgressHandle(hExportProgressBar);
                            // DoEvents pumps pending window messages so the UI updates between
                            // applications during this synchronous loop.
                            System.Windows.Forms.Application.DoEvents();
                        } else {
                            // no exporters found
                            toolMessages.AddMessage(MessageType.eMTMessage, "Exporter.Base", null, "No configured Exporters found for application '{0}'.", appName);
                        }
                    }
                } else {
                    // Disabled applications still advanced the outer progress bar above; only
                    // their exporters and processors are skipped.
                    toolMessages.AddMessage(MessageType.eMTMessage, "Exporter.Base", null, "Skipped application '{0}' because it is disabled.", appName);
                }
            }
            // The outer bar is closed at counterAll, which equals the application count once the
            // loop has finished.
            progressMessages.AddMessage(hProgressBar, counterAll, "Exporter.Base", "Export application(s) finished.");
            progressMessages.ReleaseProgressHandle(hProgressBar);

            toolMessages.AddMessage(MessageType.eMTMessage, "Exporter.Base", null, "Export finished!");
        }

        /// <summary>check if the exporter could be configured</summary>
        /// <param name="Tool">Access to the tool which uses this exporter</param>
        /// <returns>true if configuration is allowed (at least one not disabled application)</returns>
        public bool ConfigureIsAllowed(object Tool) {
            // The result stays false unless at least one application is enabled.
            bool isAllowed = false;

            Object guiConfPlugin = Object.CreateObject<Object>("torneTec.EIF.GuiConfiguration");
            IFGUILibrary guiConf = Object.GetInterface<IFGUILibrary>(guiConfPlugin);            
            Access guiAccess = guiConf.GetManagementAccess() as Access;
            Container initParameter = new Container("torneTec_EIF_Datahandler_Palladion_Exporter_Base", "");
            initParameter.Add(typeof(Access), guiAccess);

            IRelationAccessor appAcc = guiAccess.DataAspect.GetRelationAccessor("torneTec_EIF_Application", initParameter);
            IDataAccessor<bool> datIsDisabled = guiAccess.DataAspect.GetDataAccessor<bool>("IsDisabled");

            IEnumerable<IObjectBase> foundApplications;

            IAccessTransaction trans = guiAccess.TransactionAspect.StartReadTransaction();
            // Where is lazy, so the IsDisabled reads happen inside Any on the next line; both must
            // stay before EndReadTransaction.
            foundApplications = appAcc.TopNodes.Where((o) => { return !datIsDisabled.GetValue(o); });
            if (foundApplications.Any()) {
                isAllowed = true;
            }
            guiAccess.TransactionAspect.EndReadTransaction(trans);

            return isAllowed;
        }

        /// <summary>check if the exporter could be performed</summary>
        /// <param name="Tool">Access to the tool which uses this exporter</param>
        /// <returns>true is performing is allowed (only for applications which are not disabled and has an attached exporter)</returns>
        public bool PerformIsAllowed(object Tool) {
            // The result stays false unless an enabled application has at least one attached
            // exporter.
            bool isAllowed = false;

            Object guiConfPlugin = Object.CreateObject<Object>("torneTec.EIF.GuiConfiguration");
            IFGUILibrary guiConf = Object.GetInterface<IFGUILibrary>(guiConfPlugin);
            Access guiAccess = guiConf.GetManagementAccess() as Access;
            Container initParameter = new Container("torneTec_EIF_Datahandler_Palladion_Exporter_Base", "");
            initParameter.Add(typeof(Access), guiAccess);

            IRelationAccessor appAcc = guiAccess.DataAspect.GetRelationAccessor("torneTec_EIF_Application", initParameter);
            IRelationAccessor appExpAcc = guiAccess.DataAspect.GetRelationAccessor("torneTec_EIF_Exporter_Application", initParameter);

            IDataAccessor<bool> datIsDisabled = guiAccess.DataAspect.GetDataAccessor<bool>("IsDisabled");

            IAccessTransaction trans = guiAccess.TransactionAspect.StartReadTransaction();

            // This filtered sequence is also lazy and is evaluated by the foreach inside the open
            // read transaction.
            IEnumerable<IObjectBase> foundApplications = appAcc.TopNodes.Where((o) => { return !datIsDisabled.GetValue(o); });
            IEnumerable<IObjectBase> foundExporters;
            // The loop does not stop at the first match; it visits every enabled application, and
            // any one with exporters makes the result true.
            foreach (IObjectBase app in foundApplications)
            {
                // Children is read per application while the transaction is still open, and Any
                // needs only one element to decide.
                foundExporters = appExpAcc.Children(app);
                if (foundExporters.Any()) {
                    isAllowed = true;
                }
            }
            guiAccess.TransactionAspect.EndReadTransaction(trans);

            return isAllowed;
        }
    }
}
