// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.GUI
{
    public class GH_MenuStrip : MenuStrip
    {
    }

    public class GH_MenuShortcutEventArgs : EventArgs
    {
        public List<ToolStripMenuItem> Items { get; } = new List<ToolStripMenuItem>();

        public void AppendItem(ToolStripMenuItem item)
        {
            Items.Add(item);
        }
    }

    public class GH_CanvasMouseEvent
    {
        public GH_CanvasMouseEvent(MouseButtons button, PointF canvasLocation)
        {
            Button = button;
            CanvasLocation = canvasLocation;
        }

        public MouseButtons Button { get; }
        public PointF CanvasLocation { get; }
    }

    /// <summary>The editor window: a menu strip over a canvas. Making it announces the canvas.</summary>
    public class GH_DocumentEditor : Form
    {
        public static event EventHandler<GH_MenuShortcutEventArgs> AggregateShortcutMenuItems;

        public GH_DocumentEditor()
        {
            Text = "Grasshopper";
            ClientSize = new Size(1000, 650);
            var canvas = new GH_Canvas { Dock = DockStyle.Fill };
            MainMenuStrip = new GH_MenuStrip();
            Controls.Add(canvas);
            Controls.Add(MainMenuStrip);
            Instances.DocumentEditor = this;
            Instances.ActiveCanvas = canvas;
            Instances.RaiseCanvasCreated(canvas);
        }

        /// <summary>The menu items offered to the shortcut list.</summary>
        public List<ToolStripMenuItem> ShortcutItems()
        {
            var args = new GH_MenuShortcutEventArgs();
            AggregateShortcutMenuItems?.Invoke(this, args);
            return args.Items;
        }
    }
}
