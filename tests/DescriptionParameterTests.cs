/*
 * Checks how description parameters pass nicknames along wires, rename whole chains, and add
 * linked copies through a context-menu item and a double-click editor. Each test builds a fresh
 * document through Host, places objects at fixed pivots and wires them with AddSource. It then
 * asserts on nicknames, pivots, recipients and the canvas viewport. Both the newer
 * Parameter_AG_Generic and the older Parameter_EF_Generic are covered.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AutoGraph.Component.Parameter;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using HF_TidyCanvas.Component.Canvas;
using Xunit;

namespace Grasshopper.Kernel.Special
{
    /// <summary>A special object (its type lies in Grasshopper.Kernel.Special) that can feed a description.</summary>
    public class TestPanel : Parameters.Param_GenericObject
    {
    }
}

namespace HF_TidyCanvas.Tests
{
    public class DescriptionParameterTests
    {
        /// <summary>
        /// Acts like a right-click menu: the object fills a fresh strip and the item with this
        /// exact text is clicked. Single throws if the object adds no such item or more than one,
        /// so a missing or duplicated entry fails the test.
        /// </summary>
        private static void ClickMenuItem(IGH_DocumentObject obj, string text)
        {
            var menu = new ContextMenuStrip();
            obj.AppendAdditionalMenuItems(menu);
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
        }

        [Fact]
        public void WiringADescriptionPassesTheNameOfItsSourceDownItsChain()
        {
            var doc = Host.NewDocument();
            var named = Host.Add(doc, new Parameter_AG_Generic(), 0, 0, "Speed");
            var middle = Host.Add(doc, new Parameter_AG_Generic(), 100, 0);
            var last = Host.Add(doc, new Parameter_AG_Generic(), 200, 0);
            // last is wired to middle before middle has any source, so the next wiring must carry
            // the name past middle and on to last.
            last.AddSource(middle);

            middle.AddSource(named);

            Assert.Equal(new[] { "Speed", "Speed" }, new[] { middle.NickName, last.NickName });

            // A plain Param_GenericObject is not a description, so its name is not passed on and
            // the new description keeps its default name.
            var plain = Host.Param(doc, "Plain", 0, 100);
            var fromPlain = Host.Add(doc, new Parameter_AG_Generic(), 100, 100);
            fromPlain.AddSource(plain);
            Assert.Equal("Description", fromPlain.NickName);

            // TestPanel sits in Grasshopper.Kernel.Special, so it is a special object rather than
            // a description, yet its nickname is still taken.
            var panel = Host.Add(doc, new Grasshopper.Kernel.Special.TestPanel(), 0, 200, "Note");
            var fromPanel = Host.Add(doc, new Parameter_AG_Generic(), 100, 200);
            fromPanel.AddSource(panel);
            Assert.Equal("Note", fromPanel.NickName);
        }

        [Fact]
        public void RenamingADescriptionRenamesItsWholeChainFromTheRoots()
        {
            var doc = Host.NewDocument();
            var root = Host.Add(doc, new Parameter_AG_Generic(), 0, 0, "Speed");
            var middle = Host.Add(doc, new Parameter_AG_Generic(), 100, 0);
            var last = Host.Add(doc, new Parameter_AG_Generic(), 200, 0);
            // branch shares root with middle, so a rename of middle has to climb up to root and
            // then come down every branch from it.
            var branch = Host.Add(doc, new Parameter_AG_Generic(), 200, 50);
            var comp = Host.Add(doc, new Component_CreateChimney(), 400, 0);
            middle.AddSource(root);
            last.AddSource(middle);
            branch.AddSource(root);
            // The chain ends in a component input, which is not a description and must keep its
            // own name.
            comp.Params.Input[0].AddSource(last);

            middle.NickName = "Velocity";

            // The upstream root is renamed too, not only the descriptions below the one that was
            // edited.
            Assert.Equal(new[] { "Velocity", "Velocity", "Velocity", "Velocity" }, new[] { root, middle, last, branch }.Select(d => d.NickName));
            Assert.Equal("A", comp.Params.Input[0].NickName);
        }

        [Fact]
        public void LinkPropagateAddsALinkedCopyToTheRightThenUnderTheLowestCopy()
        {
            var doc = Host.NewDocument();
            var description = Host.Add(doc, new Parameter_AG_Generic(), 100, 100, "Speed");
            var canvas = Instances.ActiveCanvas;
            // The viewport is moved to the origin first, so the later check shows that the command
            // moved the view.
            canvas.Viewport.MidPoint = new PointF(0, 0);
            float width = description.Attributes.Bounds.Width;

            ClickMenuItem(description, "Link/Propagate");

            var copy = Assert.IsType<Parameter_AG_Generic>(Assert.Single(description.Recipients));
            // The copy lies to the right of the description, with half its width as an extra term;
            // with a width of 50 the copy's pivot would be at (250, 100).
            Assert.Equal(new PointF(200 + width / 2, 100), copy.Attributes.Pivot);
            Assert.Equal("Speed", copy.NickName);
            // The view is recentred on the first copy's x with a y of 0, and the second click
            // below leaves it there.
            Assert.Equal(new PointF(100 + width / 2, 0), canvas.Viewport.MidPoint);

            ClickMenuItem(description, "Link/Propagate");

            // The second copy keeps the first copy's x and sits 125 units lower, at y 225.
            Assert.Equal(new PointF(200 + width / 2, 225), description.Recipients[1].Attributes.Pivot);
            Assert.Equal(new PointF(100 + width / 2, 0), canvas.Viewport.MidPoint);
        }

        [Fact]
        public void DoubleClickOpensTheEditorWhoseUpdateRenamesTheChainAndCloses()
        {
            var doc = Host.NewDocument();
            var description = Host.Add(doc, new Parameter_AG_Generic(), 0, 0, "Speed");
            var copy = Host.Add(doc, new Parameter_AG_Generic(), 100, 0);
            copy.AddSource(description);

            // A left double-click at the description's own pivot is what opens the editor.
            description.Attributes.RespondToMouseDoubleClick(Instances.ActiveCanvas, new GH_CanvasMouseEvent(MouseButtons.Left, description.Attributes.Pivot));

            // Exactly one editor form may be open, or Single throws.
            var editor = Application.OpenForms.OfType<Parameter_AG_GenericEditor>().Single();
            Assert.Equal("Speed", editor.Text);
            editor.Text = "Velocity";
            // The editor's only button applies the new text.
            editor.Controls.OfType<Button>().Single().PerformClick();

            Assert.Equal(new[] { "Velocity", "Velocity" }, new[] { description.NickName, copy.NickName });
            Assert.True(editor.IsDisposed);
        }

        [Fact]
        public void WiringAnOldDescriptionTakesItsSourcesNameAndARenameReachesOnlyTheDescriptionsDownstream()
        {
            var doc = Host.NewDocument();
            var source = Host.Add(doc, new Parameter_EF_Generic(), 0, 0, "Speed");
            var description = Host.Add(doc, new Parameter_EF_Generic(), 100, 0);
            var next = Host.Add(doc, new Parameter_EF_Generic(), 200, 0);
            var comp = Host.Add(doc, new Component_CreateChimney(), 300, 0);

            description.AddSource(source);
            next.AddSource(description);
            // The component input is wired to the description as well, so the rename below can
            // show that it reaches descriptions only.
            comp.Params.Input[0].AddSource(description);

            Assert.Equal(new[] { "Speed", "Speed" }, new[] { description.NickName, next.NickName });

            source.NickName = "Velocity";

            Assert.Equal(new[] { "Velocity", "Velocity" }, new[] { description.NickName, next.NickName });
            Assert.Equal("A", comp.Params.Input[0].NickName);

            // Renaming a wired old description by hand does not stick: it keeps the name of its
            // source.
            description.NickName = "Other";
            Assert.Equal("Velocity", description.NickName);
        }

        [Fact]
        public void LinkPropagateOnAnOldDescriptionAddsALinkedCopy()
        {
            var doc = Host.NewDocument();
            var description = Host.Add(doc, new Parameter_EF_Generic(), 100, 100, "Speed");

            ClickMenuItem(description, "Link/Propagate");

            var copy = Assert.IsType<Parameter_EF_Generic>(Assert.Single(description.Recipients));
            // The older copy lands 150 units right of the description's pivot; unlike the newer
            // copy, the expected value has no width term.
            Assert.Equal(new PointF(250, 100), copy.Attributes.Pivot);
            Assert.Equal("Speed", copy.NickName);
        }
    }
}
