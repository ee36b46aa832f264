/*
 * Checks the plug-in's alignment and chimney commands on small documents built in code. Each test
 * makes a document with Host, places components and floating parameters at given canvas points,
 * wires them with AddSource and selects some. It then runs a command either by its menu text
 * through Host.Click or by pressing a button component through Host.PressButton. The assertions
 * read pivots, bound edges, selection flags and undo records, and they check which objects stay
 * put as closely as which ones move.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using HF_TidyCanvas.Component.Canvas;
using Xunit;

namespace HF_TidyCanvas.Tests
{
    public class AlignmentTests
    {
        [Fact]
        public void AlignComponentParametersMovesWiredParametersToTheirPortsHeight()
        {
            var doc = Host.NewDocument();
            var comp = Host.Add(doc, new Component_CreateChimney(), 300, 100);
            var source = Host.Param(doc, "In", 0, 0);
            var recipient = Host.Param(doc, "Out", 500, 300);
            comp.Params.Input[1].AddSource(source);
            recipient.AddSource(comp.Params.Output[0]);
            comp.Attributes.Selected = true;

            Host.Click("Align component parameters", doc);

            // Only Y changes: x 0 and x 500 are where the two parameters were placed.
            Assert.Equal(new PointF(0, comp.Params.Input[1].Attributes.Pivot.Y), source.Attributes.Pivot);
            Assert.Equal(new PointF(500, comp.Params.Output[0].Attributes.Pivot.Y), recipient.Attributes.Pivot);
            // The parameters that were moved become selected as well.
            Assert.True(source.Attributes.Selected && recipient.Attributes.Selected);
            // Both moves go into one undo record with this name.
            Assert.Equal("Align Component Parameters", Assert.Single(doc.UndoUtil.Records).Name);
        }

        [Fact]
        public void AlignComponentConnectionsButtonAlignsTheSelectedComponents()
        {
            var doc = Host.NewDocument();
            var button = Host.Add(doc, new AlignComponentParams(), 0, 400);
            var comp = Host.Add(doc, new Component_CreateChimney(), 300, 100);
            var source = Host.Param(doc, "In", 0, 0);
            comp.Params.Input[0].AddSource(source);
            comp.Attributes.Selected = true;
            var bounds = button.Attributes.Bounds;
            var canvas = Grasshopper.Instances.ActiveCanvas;

            // A press 11 units above the button's bottom edge at mid width, released 50 units past
            // its right edge, must report Release and, even after a fresh solution, leave the
            // source at Y 0, so dragging off the button cancels the press.
            button.Attributes.RespondToMouseDown(canvas, new GH_CanvasMouseEvent(MouseButtons.Left, new PointF(bounds.X + bounds.Width / 2, bounds.Bottom - 11)));
            Assert.Equal(GH_ObjectResponse.Release, button.Attributes.RespondToMouseUp(canvas, new GH_CanvasMouseEvent(MouseButtons.Left, new PointF(bounds.Right + 50, bounds.Bottom))));
            button.ExpireSolution(true);
            Assert.Equal(0, source.Attributes.Pivot.Y);

            // A full press and release on the button then levels the wired input.
            Host.PressButton(button);

            Assert.Equal(comp.Params.Input[0].Attributes.Pivot.Y, source.Attributes.Pivot.Y);
        }

        [Fact]
        public void AlignAllConnectedParametersLevelsEachChainAndStopsAtComponentInputs()
        {
            var doc = Host.NewDocument();
            var root = Host.Param(doc, "Root", 0, 0);
            var first = Host.Param(doc, "First", 100, 30);
            var second = Host.Param(doc, "Second", 200, 55);
            var comp = Host.Add(doc, new Component_CreateChimney(), 400, 200);
            var after = Host.Param(doc, "After", 600, 400);
            first.AddSource(root);
            second.AddSource(first);
            comp.Params.Input[0].AddSource(second);
            after.AddSource(comp.Params.Output[0]);
            root.Attributes.Selected = first.Attributes.Selected = second.Attributes.Selected = true;

            // All three parameters of the chain are selected; the component and after are not.
            Host.Click("Align all connected parameters", doc);

            // first follows root to Y 0, but second feeds a component input, so it takes that
            // port's height rather than the chain's Y.
            Assert.Equal(0, first.Attributes.Pivot.Y);
            Assert.Equal(comp.Params.Input[0].Attributes.Pivot.Y, second.Attributes.Pivot.Y);
            // The component keeps its pivot, and after, behind its output, keeps Y 400: the chain
            // stops at the component input.
            Assert.Equal(new PointF(400, 200), comp.Attributes.Pivot);
            Assert.Equal(400, after.Attributes.Pivot.Y);
        }

        [Fact]
        public void AlignParamsButtonMovesOnlyTheNearestRecipient()
        {
            var doc = Host.NewDocument();
            var button = Host.Add(doc, new Component_AlignSelectedParams(), 0, 400);
            var root = Host.Param(doc, "Root", 0, 0);
            var far = Host.Param(doc, "Far", 100, -30);
            var near = Host.Param(doc, "Near", 100, 10);
            far.AddSource(root);
            near.AddSource(root);
            root.Attributes.Selected = true;

            Host.PressButton(button);

            // near is 10 units off root's height and far is 30, so only near, the closer
            // recipient, is levelled to Y 0.
            Assert.Equal(0, near.Attributes.Pivot.Y);
            Assert.Equal(-30, far.Attributes.Pivot.Y);
        }

        [Fact]
        public void CreateChimneyLinesUpRootsAndTargetsBetweenTheirOutsideNeighbours()
        {
            var doc = Host.NewDocument();
            var sources = new[] { Host.Param(doc, "S1", 0, 0), Host.Param(doc, "S2", 0, 100) };
            var roots = new[] { Host.Param(doc, "R1", 200, 0), Host.Param(doc, "R2", 250, 100) };
            var targets = new[] { Host.Param(doc, "T1", 500, 0), Host.Param(doc, "T2", 450, 100) };
            var ends = new[] { Host.Param(doc, "U1", 800, 0), Host.Param(doc, "U2", 800, 100) };
            // Two rows, each a chain from source to root to target to end; only roots and targets
            // are selected, so sources and ends are the outside neighbours.
            for (int i = 0; i < 2; i++)
            {
                roots[i].AddSource(sources[i]);
                targets[i].AddSource(roots[i]);
                ends[i].AddSource(targets[i]);
                roots[i].Attributes.Selected = targets[i].Attributes.Selected = true;
            }

            Host.Click("Create Chimney", doc);

            // Roots start at x 200 and 250 and targets at x 500 and 450, yet each group ends up on
            // one edge: right edge 225 for roots, left edge 475 for targets.
            foreach (var root in roots) Assert.Equal(225, root.Attributes.Bounds.Right);
            foreach (var target in targets) Assert.Equal(475, target.Attributes.Bounds.Left);
            // Outside neighbours stay where they were placed.
            Assert.Equal(0, sources[0].Attributes.Pivot.X);
            Assert.Equal("Create Chimney", Assert.Single(doc.UndoUtil.Records).Name);
        }

        [Fact]
        public void CreateChimneyWithoutOutsideNeighboursUsesTheSelectionsBordersFromItsButton()
        {
            var doc = Host.NewDocument();
            var button = Host.Add(doc, new Component_CreateChimney(), 0, 400);
            var source = Host.Param(doc, "S", 0, 0);
            var root = Host.Param(doc, "R", 200, 0);
            var first = Host.Param(doc, "T1", 600, 50);
            var second = Host.Param(doc, "T2", 550, 100);
            root.AddSource(source);
            first.AddSource(root);
            // The second target also takes a wire from an unselected parameter, and neither target
            // feeds anything further.
            second.AddSource(Host.Param(doc, "Other", 0, 100));
            second.AddSource(root);
            root.Attributes.Selected = first.Attributes.Selected = second.Attributes.Selected = true;

            Host.PressButton(button);

            // Pressing the button gives root a right edge of 225 and both targets, which started
            // at x 600 and 550, a left edge of 575.
            Assert.Equal(225, root.Attributes.Bounds.Right);
            Assert.Equal(new[] { 575f, 575f }, new[] { first, second }.Select(t => t.Attributes.Bounds.Left));
        }
    }
}
