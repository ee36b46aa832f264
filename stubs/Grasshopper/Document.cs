// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Undo;

namespace Grasshopper.Kernel
{
    public enum GH_DocumentContext { Loaded, Unloaded }

    public class GH_DocContextEventArgs : EventArgs
    {
        public GH_DocContextEventArgs(GH_DocumentContext context)
        {
            Context = context;
        }

        public GH_DocumentContext Context { get; }
    }

    /// <summary>An ordered list of objects, their selection, scheduled solutions and undo records.</summary>
    public class GH_Document
    {
        public delegate void GH_ScheduleDelegate(GH_Document doc);

        private readonly List<IGH_DocumentObject> objects = new List<IGH_DocumentObject>();
        private readonly List<GH_ScheduleDelegate> scheduled = new List<GH_ScheduleDelegate>();
        private bool solving;

        public event EventHandler<GH_DocContextEventArgs> ContextChanged;

        public GH_UndoUtil UndoUtil { get; } = new GH_UndoUtil();

        public IList<IGH_DocumentObject> Objects => objects.AsReadOnly();

        public int ObjectCount => objects.Count;

        /// <summary>Inserts the object at index, clamped to the list, and makes it part of this document.</summary>
        public bool AddObject(IGH_DocumentObject obj, bool update, int index = int.MaxValue)
        {
            if (objects.Contains(obj)) return false;
            objects.Insert(Math.Max(0, Math.Min(index, objects.Count)), obj);
            ((GH_DocumentObject)obj).Document = this;
            obj.AddedToDocument(this);
            obj.Attributes.PerformLayout();
            if (update) NewSolution(false);
            return true;
        }

        /// <summary>Takes the object out of the document after cutting all its wires.</summary>
        public bool RemoveObject(IGH_DocumentObject obj, bool update)
        {
            if (!objects.Remove(obj)) return false;
            var parms = obj is IGH_Component comp ? comp.Params.Input.Concat(comp.Params.Output) : new[] { obj as IGH_Param };
            foreach (var param in parms.Where(p => p != null))
            {
                foreach (var recipient in param.Recipients.ToList()) recipient.RemoveSource(param);
                foreach (var source in param.Sources.ToList()) param.RemoveSource(source);
            }
            ((GH_DocumentObject)obj).Document = null;
            if (update) NewSolution(false);
            return true;
        }

        public List<IGH_DocumentObject> SelectedObjects()
        {
            return objects.Where(o => o.Attributes.Selected).ToList();
        }

        public void DeselectAll()
        {
            foreach (var obj in objects) obj.Attributes.Selected = false;
        }

        /// <summary>Selects the object in data, clearing the selection first when asked to.</summary>
        public void Select(GH_RelevantObjectData data, bool add, bool clearFirst)
        {
            if (clearFirst) DeselectAll();
            if (data.Object != null) data.Object.Attributes.Selected = true;
        }

        /// <summary>The callback runs at the start of the next solution; the editor starts one after delay ms.</summary>
        public void ScheduleSolution(int delay, GH_ScheduleDelegate callback)
        {
            scheduled.Add(callback);
            var timer = new Timer { Interval = Math.Max(1, delay) };
            timer.Tick += (s, e) => { timer.Dispose(); if (scheduled.Count > 0) NewSolution(false); };
            timer.Start();
        }

        /// <summary>Runs the scheduled callbacks, then solves every component in document order.</summary>
        public void NewSolution(bool expireAll)
        {
            if (solving) return;
            solving = true;
            try
            {
                var callbacks = scheduled.ToList();
                scheduled.Clear();
                foreach (var callback in callbacks) callback(this);
                foreach (var comp in objects.OfType<GH_Component>().ToList()) comp.Solve();
            }
            finally
            {
                solving = false;
            }
            Instances.ActiveCanvas?.Refresh();
        }

        internal void NotifyContextChanged(GH_DocumentContext context)
        {
            ContextChanged?.Invoke(this, new GH_DocContextEventArgs(context));
        }
    }
}
