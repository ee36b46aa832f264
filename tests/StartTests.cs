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
            Assert.Equal(9, Host.Editor.ShortcutItems().Count);
        }
    }
}
