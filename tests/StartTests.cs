/*
 * Checks what loading the plug-in leaves in the host: the AutoGraph menu with its nine items in
 * order and nine shortcut items on the editor. It also checks that each public, concrete document
 * object type with a parameterless constructor has its own ComponentGuid.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace HF_TidyCanvas.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingThePluginAddsItsMenuWithNineItems()
        {
            var items = Host.Menu.DropDownItems.Cast<ToolStripMenuItem>().Select(i => i.Text).ToArray();

            Assert.Equal(new[] { "Dummy Click", "Show Layout Algorithm Viewer", "Add param left", "Add param right", "Add component parameters",
                "Remove selected params", "Align component parameters", "Align all connected parameters", "Create Chimney" }, items);
            // The editor's shortcut items number nine as well.
            Assert.Equal(9, Host.Editor.ShortcutItems().Count);
        }

        [Fact]
        public void EachObjectTypeThePluginOffersHasItsOwnComponentGuid()
        {
            System.Type[] exported;
            // The WPF window's types do not load under Mono; the host loads the rest.
            try { exported = typeof(HF_TidyCanvas.Classes.HF_AssemblyPriority).Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { exported = e.Types; }
            var types = exported.Where(t => t != null && t.IsPublic && !t.Namespace.StartsWith("AutoGraphUI") && typeof(Grasshopper.Kernel.GH_DocumentObject).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(System.Type.EmptyTypes) != null);
            // Each remaining type is created through its parameterless constructor so its
            // ComponentGuid can be read.
            var ids = types.Select(t => ((Grasshopper.Kernel.GH_DocumentObject)System.Activator.CreateInstance(t)).ComponentGuid).ToList();

            // This makes sure the filter keeps the older description type in the set.
            Assert.Contains(typeof(AutoGraph.Component.Parameter.Parameter_EF_Generic), types);
            // A duplicate guid would make the distinct count smaller than the total.
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }
    }
}
