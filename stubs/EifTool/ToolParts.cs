// Stand-in for the torneTec EIF tool: its GUI configuration, undo helper, data manager
// sessions and message window (printed on the console).
using System;
using System.Collections.Generic;
using torneTec.EIF.Datamanager;
using torneTec.EIF.GUI.Definitions.Interfaces;
using torneTec.EIF.Messages.Definitions;
using torneTec.EIF.Messages.Definitions.Interfaces;

namespace torneTec.EIF.GUI.StandIn
{
    /// <summary>"torneTec.EIF.GuiConfiguration": hands out the management data access.</summary>
    public class GuiConfiguration : IFGUILibrary
    {
        private readonly Access access;

        /// <summary>the configuration of the given management data</summary>
        public GuiConfiguration(Access access)
        {
            this.access = access;
        }

        /// <summary>the management data access</summary>
        public object GetManagementAccess()
        {
            return access;
        }
    }

    /// <summary>"torneTec.EIF.UndoRedoHelper": undoes the changes of the management data.</summary>
    public class UndoRedoHelper : IFUndoRedo
    {
        private readonly Access access;

        /// <summary>the undo helper of the given data</summary>
        public UndoRedoHelper(Access access)
        {
            this.access = access;
        }

        /// <summary>the number of undoable changes made so far</summary>
        public int GetCurrentPosition(bool includeRedo)
        {
            return access.UndoPosition;
        }

        /// <summary>undoes every change made after the position</summary>
        public void PerformUndoClearRedo(int position)
        {
            access.UndoTo(position);
        }
    }

    /// <summary>The tool's data manager: session handles.</summary>
    public class DataManager : IFDataManager
    {
        /// <summary>a new handle holding the entries of the handle and of the flags</summary>
        public Container GetHandle(Container handle, Container flags)
        {
            Container session = handle.Clone();
            session.AddAll(flags);
            return session;
        }
    }

    /// <summary>The tool's message window and progress bars, printed on the console.</summary>
    public class ToolMessages : IFMessages, IFMessagesProgress
    {
        private readonly Dictionary<int, int> progressSteps = new Dictionary<int, int>();
        private int lastHandle;

        /// <summary>prints a message</summary>
        public void AddMessage(MessageType type, string source, object sender, string format, params object[] args)
        {
            Console.WriteLine("{0} [{1}] {2}", type, source, string.Format(format, args));
        }

        /// <summary>opens a progress bar</summary>
        public int GetProgressHandle(string source, int steps)
        {
            progressSteps[++lastHandle] = steps;
            return lastHandle;
        }

        /// <summary>prints a step of a progress bar</summary>
        public void AddMessage(int handle, int step, string source, string format, params object[] args)
        {
            Console.WriteLine("Progress [{0}] {1}/{2} {3}", source, step, progressSteps[handle], string.Format(format, args));
        }

        /// <summary>closes a progress bar</summary>
        public void ReleaseProgressHandle(int handle)
        {
            progressSteps.Remove(handle);
        }
    }
}
