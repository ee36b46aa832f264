/*
 * Runs the code behind the layout window without opening it. It builds the graph view model from
 * the selection by reflection, turns objects into vertices, moves objects to laid-out points and
 * turns wire route points into chains of descriptions. Positions and undo action counts are
 * checked against fixed numbers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using AutoGraph.Component.Parameter;
using AutoGraphUI;
using GraphSharp.Algorithms.Layout.Simple.Hierarchical;
using Grasshopper.Kernel.Undo;
using HF_TidyCanvas.Classes;
using HF_TidyCanvas.Component.Canvas;
using Xunit;

namespace HF_TidyCanvas.Tests
{
    /// <summary>The layout window is WPF and does not run here; these run the code it calls.</summary>
    public class LayoutWindowTests
    {
        private static MainWindowViewModel ViewModelOfSelection(Grasshopper.Kernel.GH_Document doc)
        {
            // GetWindowViewModel is private and static, so reflection reaches it, and the document
            // is its only argument.
            var build = typeof(HF_CanvasGraph).GetMethod("GetWindowViewModel", BindingFlags.NonPublic | BindingFlags.Static);
            return (MainWindowViewModel)build.Invoke(null, new object[] { doc });
        }

        [Fact]
        public void TheSelectionBecomesVerticesAndEdgesToTheOwnerOfAComponentInput()
        {
            var doc = Host.NewDocument();
            var param = Host.Param(doc, "Width", 0, 0);
            var comp = Host.Add(doc, new Component_CreateChimney(), 300, 0);
            var unselected = Host.Param(doc, "Other", 500, 0);
            comp.Params.Input[0].AddSource(param);
            unselected.AddSource(comp.Params.Output[0]);
            param.Attributes.Selected = comp.Attributes.Selected = true;

            var viewModel = ViewModelOfSelection(doc);

            // Vertex IDs are instance guid strings in selection order; the unselected parameter is
            // left out.
            Assert.Equal(new[] { param.InstanceGuid.ToString(), comp.InstanceGuid.ToString() }, viewModel.Graph.Vertices.Select(v => v.ID));
            var edge = Assert.Single(viewModel.Graph.Edges);
            Assert.Equal(new[] { param.InstanceGuid.ToString(), comp.InstanceGuid.ToString() }, new[] { edge.Source.ID, edge.Target.ID });
            // The edge's target vertex is the component, but its TargetParam names the component's
            // input.
            Assert.Equal(new[] { param.InstanceGuid.ToString(), comp.Params.Input[0].InstanceGuid.ToString() }, new[] { edge.SourceParam, edge.TargetParam });
            Assert.Equal("Sugiyama", viewModel.LayoutAlgorithmType);
        }

        [Fact]
        public void OnlyComponentsAndTallObjectsNeedClearance()
        {
            var doc = Host.NewDocument();
            var param = Host.Param(doc, "Width", 0, 0);
            var comp = Host.Add(doc, new Component_CreateChimney(), 300, 0);

            var vertex = HF_CanvasGraph.GetVertexFromObject(param);
            Assert.False(vertex.Clearance);
            // A plain parameter becomes a 20-high, 50-wide vertex.
            Assert.Equal(new[] { 20.0, 50.0 }, new[] { vertex.Height, vertex.Width });
            Assert.True(HF_CanvasGraph.GetVertexFromObject(comp).Clearance);
            // A height of 26 makes the parameter count as tall.
            param.Attributes.Bounds = new RectangleF(0, 0, 50, 26);
            Assert.True(HF_CanvasGraph.GetVertexFromObject(param).Clearance);
        }

        [Fact]
        public void UseLayoutTurnsEachPointAndShiftsItToTheSelectionsCorner()
        {
            var doc = Host.NewDocument();
            var a = Host.Param(doc, "A", 100, 50);
            var b = Host.Param(doc, "B", 300, 200);
            // Vertex entries read "guid,x,y"; the unknown guid and the malformed "short" entry
            // move nothing.
            var vertices = new List<string> { a.InstanceGuid + ",0,0", b.InstanceGuid + ",100,50", Guid.NewGuid() + ",5,5", "short" };
            var move = new PointF();
            var record = new GH_UndoRecord("Apply graph layout");

            var moved = HF_ComponentLayout.SetObjectsLocation(vertices, doc, ref move, NodeAlignment.Top, record);

            Assert.Equal(new[] { a, b }, moved);
            // move ends up as (100, 150).
            Assert.Equal(new PointF(100, 150), move);
            Assert.Equal(new PointF(100, 150), a.Attributes.Pivot);
            // The pivots fit turning each point (x, y) into (y, -x) and then adding move: b's
            // (100, 50) becomes (50, -100) plus (100, 150), giving (150, 50), while a's (0, 0)
            // lands on move itself.
            Assert.Equal(new PointF(150, 50), b.Attributes.Pivot);
            // Only the two objects that moved add an undo action.
            Assert.Equal(2, record.ActionCount);
        }

        [Fact]
        public void RoutePointsBecomeAChainOfDescriptionsAlongTheWire()
        {
            var doc = Host.NewDocument();
            var first = Host.Add(doc, new Component_CreateChimney(), 0, 0);
            var second = Host.Add(doc, new Component_CreateChimney(), 400, 0);
            var output = first.Params.Output[0];
            var input = second.Params.Input[0];
            input.AddSource(output);
            // Each id is listed once per route point, because there are two points.
            List<string> Twice(Guid id) => new List<string> { id.ToString(), id.ToString() };
            var record = new GH_UndoRecord("Apply graph layout");

            // The offset (10, 20) is added to every route point.
            var inserted = HF_DescriptionManager.InsertDescriptionsPoints(doc, new List<PointF> { new PointF(100, 0), new PointF(200, 30) },
                Twice(first.InstanceGuid), Twice(second.InstanceGuid), Twice(output.InstanceGuid), Twice(input.InstanceGuid),
                NodeAlignment.Left, new PointF(10, 20), record);

            Assert.Equal(2, inserted.Count);
            Assert.All(inserted, d => Assert.IsType<Parameter_AG_Generic>(d));
            Assert.Same(output, Assert.Single(inserted[0].Sources));
            Assert.Same(inserted[0], Assert.Single(inserted[1].Sources));
            // The chain runs from output through both descriptions to input, replacing the direct
            // wire.
            Assert.Same(inserted[1], Assert.Single(input.Sources));
            Assert.Equal(new[] { inserted[0] }, output.Recipients);
            Assert.All(inserted, d => Assert.Equal("Messages", d.NickName));
            // The point plus the offset gives the left edge and y: (100, 0) becomes a left edge of
            // 110 at y 20, and the pivot lies half a width to the right of that edge.
            Assert.Equal(new PointF(110 + inserted[0].Attributes.Bounds.Width / 2, 20), inserted[0].Attributes.Pivot);
            Assert.Equal(new PointF(210 + inserted[1].Attributes.Bounds.Width / 2, 50), inserted[1].Attributes.Pivot);
            // Four undo actions are recorded for the two descriptions and their wiring.
            Assert.Equal(4, record.ActionCount);
        }
    }
}
