/*
 * Gives all tests one shared host: the static constructor loads the plug-in and builds a document
 * editor once. The helpers then create a fresh document per test, place objects at given pivots,
 * and drive menu items and button components the way a user would. Parallel test runs are turned
 * off for the assembly because all tests share the single editor and the active canvas.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using HF_TidyCanvas.Classes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HF_TidyCanvas.Tests
{
    /// <summary>Does the host's part once: loads the plug-in and opens the editor; each test gets a new document.</summary>
    public static class Host
    {
        public static readonly GH_DocumentEditor Editor;

        static Host()
        {
            new HF_AssemblyPriority().PriorityLoad();
            Editor = new GH_DocumentEditor();
        }

        /// <summary>
        /// Single throws unless exactly one top-level item is named AutoGraph.
        /// </summary>
        public static ToolStripMenuItem Menu => (ToolStripMenuItem)Editor.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "AutoGraph");

        public static GH_Document NewDocument()
        {
            var doc = new GH_Document();
            // Menu commands, double-clicks and button presses in the tests go through
            // Instances.ActiveCanvas, so each new document becomes the canvas's document.
            Instances.ActiveCanvas.Document = doc;
            return doc;
        }

        public static T Add<T>(GH_Document doc, T obj, float x, float y, string nickName = null) where T : IGH_DocumentObject
        {
            // Both Name and NickName are set, so tests see the given name whichever one the code
            // under test reads.
            if (nickName != null) obj.NickName = obj.Name = nickName;
            obj.Attributes.Pivot = new PointF(x, y);
            doc.AddObject(obj, false);
            // Layout fills in Bounds from the new pivot; tests that read Bounds rely on it.
            obj.Attributes.PerformLayout();
            return obj;
        }

        public static Param_GenericObject Param(GH_Document doc, string nickName, float x, float y) => Add(doc, new Param_GenericObject(), x, y, nickName);

        /// <summary>Presses and releases the Activate button of a button component through its attributes.</summary>
        public static void PressButton(IGH_Component comp)
        {
            var bounds = comp.Attributes.Bounds;
            // The click point is centred horizontally and lies 11 units above the bottom edge.
            var button = new GH_CanvasMouseEvent(MouseButtons.Left, new PointF(bounds.X + bounds.Width / 2, bounds.Bottom - 11));
            // The press must capture the mouse and the release must let it go, or the helper
            // fails.
            Assert.Equal(GH_ObjectResponse.Capture, comp.Attributes.RespondToMouseDown(Instances.ActiveCanvas, button));
            Assert.Equal(GH_ObjectResponse.Release, comp.Attributes.RespondToMouseUp(Instances.ActiveCanvas, button));
        }

        /// <summary>Clicks the plug-in's menu item, then lets the document run the solution it scheduled.</summary>
        public static void Click(string text, GH_Document doc)
        {
            Menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
            doc.NewSolution(false);
        }
    }
}
