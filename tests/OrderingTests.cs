/*
 * Tests the selection-ordering tools. A depth-first search finds roots and ends and lays the
 * selection out in columns by depth. Grouped-component tools align components and list the links
 * between them, run by a true Activate input. GroupedPair builds the setup these grouped tools
 * share.
 */
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using HF_TidyCanvas.Classes;
using HF_TidyCanvas.Component.Canvas;
using Xunit;

namespace HF_TidyCanvas.Tests
{
    public class OrderingTests
    {
        [Fact]
        public void OrderComponentsPlacesTheSelectionInColumnsByDepthForwardsAndBack()
        {
            var doc = Host.NewDocument();
            var order = Host.Add(doc, new Component_DepthFirstSearch(), 0, 400);
            var a = Host.Param(doc, "A", 10, 0);
            var b = Host.Param(doc, "B", 20, 50);
            var c = Host.Param(doc, "C", 30, 100);
            var x = Host.Param(doc, "X", 40, 150);
            b.AddSource(a);
            c.AddSource(b);
            // c has two sources: b, at depth 1 along the chain, and x, which has no source of its
            // own.
            c.AddSource(x);
            foreach (var p in new[] { a, b, c, x }) p.Attributes.Selected = true;

            Host.PressButton(order);

            // Columns are 300 apart, with a at 0, b at 300 and c at 600; x feeds c, so it is
            // placed one column back from c, at 300, rather than with the root a at 0.
            Assert.Equal(new float[] { 0, 300, 600, 300 }, new[] { a, b, c, x }.Select(p => p.Attributes.Pivot.X));
            Assert.Equal(new object[] { a, b, c, x }, order.Params.Output[0].Data);
            // The second output holds one value per object in the first output, and all of them
            // are 0 here.
            Assert.Equal(new object[] { 0, 0, 0, 0 }, order.Params.Output[1].Data);
        }

        [Fact]
        public void RootsAndEndsOfTheSelection()
        {
            var doc = Host.NewDocument();
            var outside = Host.Param(doc, "Outside", 0, 0);
            var a = Host.Param(doc, "A", 0, 0);
            var b = Host.Param(doc, "B", 0, 0);
            var alone = Host.Param(doc, "Alone", 0, 0);
            a.AddSource(outside);
            b.AddSource(a);
            foreach (var p in new[] { a, b, alone }) p.Attributes.Selected = true;
            var search = new HF_DepthFirstSearch(doc);

            // a has a source outside the selection, yet it still counts as a root among the
            // selected objects, as alone does.
            Assert.Equal(new IGH_DocumentObject[] { a, alone }, search.FindAllSelectedRoot());
            Assert.Equal(new IGH_DocumentObject[] { b }, search.FindAllSelectedEnd());
            // The chimney search over the selection gives a only; alone is not included.
            Assert.Equal(new IGH_DocumentObject[] { a }, new HF_DepthFirstSearch(doc.SelectedObjects(), doc).FindAllChimneyRoot());
        }

        /// <summary>
        /// first and second are linked through Between, a parameter outside the group, and the
        /// tool's second input is fed true so that a solution runs it.
        /// </summary>
        private static (GH_Document, IGH_Component, IGH_Component, IGH_Component) GroupedPair(IGH_Component tool, float secondY)
        {
            var doc = Host.NewDocument();
            var first = Host.Add(doc, new Component_CreateChimney(), 300, 100);
            var second = Host.Add(doc, new Component_CreateChimney(), 600, secondY);
            Host.Add(doc, tool, 0, 300);
            var between = Host.Param(doc, "Between", 450, 0);
            between.AddSource(first.Params.Output[0]);
            second.Params.Input[0].AddSource(between);
            var group = Host.Add(doc, new GH_Group(), 0, 0);
            foreach (var member in new[] { first, second, tool }) group.AddObject(member);
            var activate = Host.Param(doc, "True", -200, 300);
            activate.Data.Add(true);
            tool.Params.Input[1].AddSource(activate);
            return (doc, tool, first, second);
        }

        [Fact]
        public void AlignExistingLayoutLevelsGroupedComponentsWithinFiftyUnits()
        {
            var (doc, _, _, second) = GroupedPair(new Component_AlignExistingLayout(), 130);
            doc.NewSolution(false);
            // second starts 30 units below first and is levelled to first's y of 100.
            Assert.Equal(100, second.Attributes.Pivot.Y);

            (doc, _, _, second) = GroupedPair(new Component_AlignExistingLayout(), 150);
            doc.NewSolution(false);
            // An offset of exactly 50 is not levelled, so the limit is strictly below 50.
            Assert.Equal(150, second.Attributes.Pivot.Y);
        }

        [Fact]
        public void GetConnectedObjectsListsTheLinksBetweenGroupedComponents()
        {
            var (doc, tool, first, second) = GroupedPair(new Component_GetConnectingComponents(), 100);
            // first and tool are also put in a second group.
            var again = Host.Add(doc, new GH_Group(), 0, 0);
            foreach (var member in new[] { first, tool }) again.AddObject(member);
            doc.NewSolution(false);

            Assert.Equal(new object[] { first.InstanceGuid.ToString() }, tool.Params.Output[0].Data);
            Assert.Equal(new object[] { second.InstanceGuid.ToString() }, tool.Params.Output[1].Data);
            // The third and fourth outputs hold both components, with their guids and names
            // wrapped in double quotes.
            Assert.Equal(new object[] { "\"" + first.InstanceGuid + "\"", "\"" + second.InstanceGuid + "\"" }, tool.Params.Output[2].Data);
            Assert.Equal(new object[] { "\"Chimney\"", "\"Chimney\"" }, tool.Params.Output[3].Data);
        }
    }
}
