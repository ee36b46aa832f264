// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Only two exposures exist here; the real enum has more, such as secondary and obscure.
    /// </summary>
    public enum GH_Exposure { primary, hidden }

    public enum GH_ObjectEventType { NickName, Name, Sources }

    public class GH_ObjectChangedEventArgs : EventArgs
    {
        public GH_ObjectChangedEventArgs(IGH_DocumentObject sender, GH_ObjectEventType type)
        {
            Type = type;
        }

        public GH_ObjectEventType Type { get; }
    }

    public delegate void ObjectChangedEventHandler(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e);

    public interface IGH_DocumentObject
    {
        Guid InstanceGuid { get; }
        string Name { get; set; }
        string NickName { get; set; }
        IGH_Attributes Attributes { get; }
        void AddedToDocument(GH_Document document);
        void AppendAdditionalMenuItems(ToolStripDropDown menu);
        void ExpireSolution(bool recompute);
        GH_Document OnPingDocument();
    }

    /// <summary>Names, attributes, the change event and the document an object belongs to.</summary>
    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        protected IGH_Attributes m_attributes;
        private string name = string.Empty;
        private string nickName = string.Empty;

        protected GH_DocumentObject()
        {
        }

        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
        }

        public event ObjectChangedEventHandler ObjectChanged;

        public Guid InstanceGuid { get; } = Guid.NewGuid();

        public string Name
        {
            get => name;
            set { if (name == value) return; name = value; RaiseObjectChanged(GH_ObjectEventType.Name); }
        }

        public string NickName
        {
            get => nickName;
            set { if (nickName == value) return; nickName = value; RaiseObjectChanged(GH_ObjectEventType.NickName); }
        }

        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }

        public virtual GH_Exposure Exposure => GH_Exposure.primary;

        protected virtual Bitmap Icon => null;

        public abstract Guid ComponentGuid { get; }

        public IGH_Attributes Attributes
        {
            get
            {
                if (m_attributes == null) CreateAttributes();
                return m_attributes;
            }
        }

        internal GH_Document Document { get; set; }

        public abstract void CreateAttributes();

        public virtual GH_Document OnPingDocument() => Document;

        public virtual void AddedToDocument(GH_Document document)
        {
        }

        public virtual void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
        }

        /// <summary>With recompute the document is solved at once.</summary>
        public virtual void ExpireSolution(bool recompute)
        {
            // Nothing is flagged as expired: with recompute every component in the document is
            // solved again, and without it nothing happens, whereas the real SDK first expires
            // this object and its downstream recipients.
            if (recompute) OnPingDocument()?.NewSolution(false);
        }

        public void ExpirePreview(bool redraw)
        {
            if (redraw) Instances.ActiveCanvas?.Refresh();
        }

        protected void RaiseObjectChanged(GH_ObjectEventType type)
        {
            ObjectChanged?.Invoke(this, new GH_ObjectChangedEventArgs(this, type));
        }

        public static ToolStripMenuItem Menu_AppendItem(ToolStripDropDown menu, string text, EventHandler click)
        {
            var item = new ToolStripMenuItem(text, null, click);
            menu.Items.Add(item);
            return item;
        }
    }
}
