// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Attributes;

namespace Grasshopper.Kernel.Special
{
    /// <summary>A named set of objects drawn as a box behind them.</summary>
    public class GH_Group : GH_DocumentObject
    {
        private readonly List<IGH_DocumentObject> members = new List<IGH_DocumentObject>();

        public GH_Group()
        {
            Name = "Group";
            NickName = "Group";
        }

        public override Guid ComponentGuid => new Guid("c552a431-af5b-46a9-a8a4-cf8ebb5e3ab3");

        public void AddObject(IGH_DocumentObject obj)
        {
            members.Add(obj);
        }

        public List<IGH_DocumentObject> Objects() => members.ToList();

        public override void CreateAttributes()
        {
            m_attributes = new GroupAttributes(this);
        }

        private class GroupAttributes : GH_Attributes<GH_Group>
        {
            public GroupAttributes(GH_Group owner) : base(owner)
            {
            }

            protected override void Layout()
            {
                if (Owner.members.Count == 0) return;
                var box = Owner.members.Select(m => m.Attributes.Bounds).Aggregate(RectangleF.Union);
                box.Inflate(10, 10);
                Bounds = box;
            }
        }
    }
}

namespace Grasshopper.Kernel
{
    /// <summary>Names the object that a selection call acts on.</summary>
    public class GH_RelevantObjectData
    {
        public GH_RelevantObjectData(PointF point)
        {
        }

        public IGH_DocumentObject Object { get; private set; }

        public void CreateObjectData(IGH_DocumentObject obj)
        {
            Object = obj;
        }
    }
}
