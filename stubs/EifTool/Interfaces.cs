// Stand-in for the torneTec EIF tool: the interfaces through which the tool and its
// plug-ins call each other.
using System.Collections.Generic;
using System.Windows.Forms;
using TorneTec.Hbc.Data;

namespace torneTec.EIF.GUI.Definitions.Interfaces
{
    /// <summary>An exporter plug-in: configured and performed by the tool.</summary>
    public interface IFExport
    {
        /// <summary>configures the exporter</summary>
        void Config(object Tool, Control parent);

        /// <summary>performs the exporter</summary>
        void Perform(object Tool, object parent);
    }

    /// <summary>Tells the tool's menu whether the exporter's entries are allowed.</summary>
    public interface IFExportValidateMenu
    {
        /// <summary>true when the exporter may be configured</summary>
        bool ConfigureIsAllowed(object Tool);

        /// <summary>true when the exporter may be performed</summary>
        bool PerformIsAllowed(object Tool);
    }

    /// <summary>An exporter plug-in below the base exporter: its properties and its configuration page.</summary>
    public interface IFExportChildren
    {
        /// <summary>the lines shown under a configured exporter</summary>
        IEnumerable<string> GetProperties(IObjectBase exporter);

        /// <summary>the title of the exporter's wizard page</summary>
        string GetStepName(string exporterName);

        /// <summary>the page control, its named inputs and their current values</summary>
        object GetControls(IObjectBase exporter, out Control[] controls, out object[] args);

        /// <summary>stores the values edited in the wizard on the exporter</summary>
        void SetParameters(IObjectBase exporter, object parameters);

        /// <summary>releases every control the plug-in made</summary>
        void RemoveAll();
    }

    /// <summary>The tool's GUI configuration.</summary>
    public interface IFGUILibrary
    {
        /// <summary>the data access of the tool's management data</summary>
        object GetManagementAccess();
    }

    /// <summary>The tool's undo helper.</summary>
    public interface IFUndoRedo
    {
        /// <summary>the position of the last change</summary>
        int GetCurrentPosition(bool includeRedo);

        /// <summary>undoes every change after the position and forgets them</summary>
        void PerformUndoClearRedo(int position);
    }

    /// <summary>The tool's wizard dialog.</summary>
    public interface IFWizInit
    {
        /// <summary>builds the dialog: one page per title with its control</summary>
        Form Init(Dictionary<string, object> parameterList, List<string> titles, List<Control> controls);
    }
}

namespace torneTec.EIF.Messages.Definitions
{
    /// <summary>The kind of a message.</summary>
    public enum MessageType
    {
        eMTInfo,
        eMTMessage
    }
}

namespace torneTec.EIF.Messages.Definitions.Interfaces
{
    using torneTec.EIF.Messages.Definitions;

    /// <summary>The tool's message window.</summary>
    public interface IFMessages
    {
        /// <summary>shows a message</summary>
        void AddMessage(MessageType type, string source, object sender, string format, params object[] args);
    }

    /// <summary>The tool's progress bars.</summary>
    public interface IFMessagesProgress
    {
        /// <summary>opens a progress bar of the given number of steps</summary>
        int GetProgressHandle(string source, int steps);

        /// <summary>shows a step of a progress bar</summary>
        void AddMessage(int handle, int step, string source, string format, params object[] args);

        /// <summary>closes a progress bar</summary>
        void ReleaseProgressHandle(int handle);
    }
}

namespace torneTec.EIF.Datamanager.Definitions.Datastructures
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>The Win32 notification header (NMHDR).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NMHeader
    {
        public IntPtr hwndFrom;
        public IntPtr idFrom;
        public uint code;
    }
}

namespace torneTec.EIF.Tools
{
    using System;

    /// <summary>The tool's online help.</summary>
    public static class OnlineHelp
    {
        /// <summary>opens the help page of a help id</summary>
        public static void OpenHelpID(Control owner, string helpId)
        {
            Console.WriteLine("Online help: {0} ({1})", helpId, owner.Text);
        }
    }
}
