using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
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

        public static ToolStripMenuItem Menu => (ToolStripMenuItem)Editor.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "AutoGraph");

        public static GH_Document NewDocument()
        {
            var doc = new GH_Document();
            Instances.ActiveCanvas.Document = doc;
            return doc;
        }

        /// <summary>Clicks the plug-in's menu item, then lets the document run the solution it scheduled.</summary>
        public static void Click(string text, GH_Document doc)
        {
            Menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
            doc.NewSolution(false);
        }
    }
}
