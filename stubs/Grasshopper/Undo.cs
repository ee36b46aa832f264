// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
// Undo actions keep the state they are made from; nothing here undoes them.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Grasshopper.Kernel.Undo
{
    public interface IGH_UndoAction
    {
        IGH_DocumentObject Object { get; }
    }

    public class GH_UndoRecord
    {
        private readonly List<IGH_UndoAction> actions = new List<IGH_UndoAction>();

        public GH_UndoRecord(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public int ActionCount => actions.Count;

        public void AddAction(IGH_UndoAction action)
        {
            actions.Add(action);
        }
    }

    public class GH_UndoUtil
    {
        public List<GH_UndoRecord> Records { get; } = new List<GH_UndoRecord>();

        public void RecordEvent(GH_UndoRecord record)
        {
            Records.Add(record);
        }
    }
}

namespace Grasshopper.Kernel.Undo.Actions
{
    public abstract class GH_ObjectUndoAction : IGH_UndoAction
    {
        protected GH_ObjectUndoAction(IGH_DocumentObject obj)
        {
            Object = obj;
        }

        public IGH_DocumentObject Object { get; }
    }

    public class GH_PivotAction : GH_ObjectUndoAction
    {
        public GH_PivotAction(IGH_DocumentObject obj) : base(obj)
        {
            Pivot = obj.Attributes.Pivot;
        }

        public PointF Pivot { get; }
    }

    public class GH_WireAction : GH_ObjectUndoAction
    {
        public GH_WireAction(IGH_Param param) : base(param)
        {
            Sources = param.Sources.ToList();
        }

        public List<IGH_Param> Sources { get; }
    }

    public class GH_AddObjectAction : GH_ObjectUndoAction
    {
        public GH_AddObjectAction(IGH_DocumentObject obj) : base(obj)
        {
        }
    }

    public class GH_RemoveObjectAction : GH_ObjectUndoAction
    {
        public GH_RemoveObjectAction(IGH_DocumentObject obj) : base(obj)
        {
        }
    }
}
