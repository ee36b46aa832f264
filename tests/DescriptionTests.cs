/*
 * Drives the plug-in's AutoGraph menu commands and the insert-description button component, then
 * checks how descriptions are spliced into existing wires. The checks cover where each description
 * is placed, which ports get one and how many undo records remain. Every command acts on the
 * selection that the test sets just before the click. Host.Click runs the scheduled solution
 * afterwards, so the work is finished before any assertion.
 */
using System.Linq;
using AutoGraph.Component.Parameter;
using HF_TidyCanvas.Component.Canvas;
using HF_TidyCanvas.Component.Descriptions;
using Xunit;

namespace HF_TidyCanvas.Tests
{
    public class DescriptionTests
    {
        [Fact]
        public void AddParamLeftPutsADescriptionBetweenASelectedParameterAndItsSource()
        {
            var doc = Host.NewDocument();
            var source = Host.Param(doc, "Width", 0, 0);
            var param = Host.Param(doc, "Length", 300, 40);
            param.AddSource(source);
            param.Attributes.Selected = true;

            Host.Click("Add param left", doc);

            // The selected parameter's only source is now the new description, and that
            // description's only source is the original parameter.
            var description = Assert.IsType<Parameter_AG_Generic>(Assert.Single(param.Sources));
            Assert.Same(source, Assert.Single(description.Sources));
            // The description takes the name of the parameter it feeds, not the name of the
            // parameter it reads from.
            Assert.Equal("Length", description.NickName);
            // It sits 60 units left of the parameter's left edge, level with the parameter's pivot
            // at y 40.
            Assert.Equal(new System.Drawing.PointF(param.Attributes.Bounds.Left - 60, 40), description.Attributes.Pivot);
            // The whole command leaves exactly one undo record.
            Assert.Equal("Insert descriptions left", Assert.Single(doc.UndoUtil.Records).Name);
        }

        [Fact]
        public void AddParamLeftOnAComponentLinesUpDescriptionsOnItsWiredInputsOnly()
        {
            var doc = Host.NewDocument();
            var comp = Host.Add(doc, new Component_CreateChimney(), 300, 100);
            var source = Host.Param(doc, "Go", 0, 0);
            comp.Params.Input[0].AddSource(source);
            comp.Attributes.Selected = true;

            Host.Click("Add param left", doc);

            var description = Assert.IsType<Parameter_AG_Generic>(Assert.Single(comp.Params.Input[0].Sources));
            // Only wired inputs are given a description; the unwired second input stays empty.
            Assert.Empty(comp.Params.Input[1].Sources);
            Assert.Equal(comp.Params.Input[0].Attributes.Pivot.Y, description.Attributes.Pivot.Y);
            // 40 units and the component's extent left of the component's left edge.
            var bounds = comp.Attributes.Bounds;
            // For example, with the pivot at x 300 and a left edge at 270, the expected right edge
            // is 270 - 40 - 30 = 200, compared to three decimal places.
            Assert.Equal(bounds.Left - 40 - (comp.Attributes.Pivot.X - bounds.Left), description.Attributes.Bounds.Right, 3);
        }

        [Fact]
        public void AddParamRightTakesOverTheRecipientsAtTheirWireIndex()
        {
            var doc = Host.NewDocument();
            var param = Host.Param(doc, "Width", 0, 0);
            var first = Host.Param(doc, "First", 0, 60);
            var recipient = Host.Param(doc, "Sum", 300, 0);
            recipient.AddSource(param);
            // first is inserted at index 0, which pushes param to wire index 1.
            recipient.AddSource(first, 0);
            param.Attributes.Selected = true;

            Host.Click("Add param right", doc);

            // The description takes param's slot at index 1, and first keeps index 0.
            var description = Assert.IsType<Parameter_AG_Generic>(recipient.Sources[1]);
            Assert.Same(first, recipient.Sources[0]);
            Assert.Same(param, Assert.Single(description.Sources));
            // param now feeds only the description; its old wire to recipient is gone.
            Assert.Equal(new[] { description }, param.Recipients);
            // The description's pivot lies 60 units right of param's right edge.
            Assert.Equal(param.Attributes.Bounds.Right + 60, description.Attributes.Pivot.X);
        }

        [Fact]
        public void AddParamRightGivesAnUnwiredOutputADescriptionToo()
        {
            var doc = Host.NewDocument();
            var comp = Host.Add(doc, new Component_CreateChimney(), 300, 100);
            comp.Attributes.Selected = true;

            Host.Click("Add param right", doc);

            // Unlike the left-side command, the right-side command describes an output that has no
            // recipients.
            Assert.IsType<Parameter_AG_Generic>(Assert.Single(comp.Params.Output[0].Recipients));
            // The right-side command leaves the inputs alone.
            Assert.Empty(comp.Params.Input[0].Sources);
        }

        [Fact]
        public void AddComponentParametersDescribesBothSidesOfWiredPortsOnly()
        {
            var doc = Host.NewDocument();
            var comp = Host.Add(doc, new Component_CreateChimney(), 300, 100);
            comp.Params.Input[0].AddSource(Host.Param(doc, "Go", 0, 0));
            comp.Attributes.Selected = true;

            Host.Click("Add component parameters", doc);

            Assert.IsType<Parameter_AG_Generic>(Assert.Single(comp.Params.Input[0].Sources));
            // The combined command skips unwired inputs and, unlike Add param right on its own,
            // also skips the unwired output.
            Assert.Empty(comp.Params.Input[1].Sources);
            Assert.Empty(comp.Params.Output[0].Recipients);
            // Describing both sides still leaves a single undo record.
            Assert.Single(doc.UndoUtil.Records);
        }

        [Fact]
        public void InsertDescriptionComponentsRunsFromItsButtonAndFromATrueActivateInput()
        {
            var doc = Host.NewDocument();
            var button = Host.Add(doc, new Component_InsertDescriptionComponents(), 0, 300);
            var comp = Host.Add(doc, new Component_CreateChimney(), 300, 100);
            var recipient = Host.Param(doc, "Out", 500, 100);
            recipient.AddSource(comp.Params.Output[0]);
            comp.Attributes.Selected = true;

            // The button press alone does not finish the work; the solution that follows does.
            Host.PressButton(button);
            doc.NewSolution(false);

            // The description is spliced in between the output and its only recipient.
            var description = Assert.IsType<Parameter_AG_Generic>(Assert.Single(comp.Params.Output[0].Recipients));
            Assert.Same(description, Assert.Single(recipient.Sources));

            var activate = Host.Param(doc, "True", -200, 300);
            // The Activate input is fed a true value, so running the solution is enough to trigger
            // the command.
            activate.Data.Add(true);
            button.Params.Input[0].AddSource(activate);
            comp.Attributes.Selected = true;
            doc.NewSolution(false);
            // Two solutions are run; the count below shows that together they add exactly one more
            // description.
            doc.NewSolution(false);

            Assert.Equal(2, doc.Objects.OfType<Parameter_AG_Generic>().Count());
        }

        [Fact]
        public void RemoveSelectedParamsJoinsTheWiresAndKeepsParametersWithoutBothEnds()
        {
            var doc = Host.NewDocument();
            var source = Host.Param(doc, "A", 0, 0);
            var middle = Host.Param(doc, "B", 100, 0);
            var other = Host.Param(doc, "C", 100, 60);
            var recipient = Host.Param(doc, "D", 200, 0);
            var loose = Host.Param(doc, "E", 200, 60);
            middle.AddSource(source);
            recipient.AddSource(other);
            // recipient reads other at index 0 and middle at index 1.
            recipient.AddSource(middle);
            loose.AddSource(source);
            // middle has both a source and a recipient, while loose has only a source.
            middle.Attributes.Selected = loose.Attributes.Selected = true;

            Host.Click("Remove selected params", doc);

            Assert.DoesNotContain(middle, doc.Objects);
            // middle's slot in recipient is taken by middle's own source, at the same index.
            Assert.Equal(new[] { other, source }, recipient.Sources);
            // loose lacks a recipient, so it is kept.
            Assert.Contains(loose, doc.Objects);
            // The removal leaves one undo record.
            Assert.Single(doc.UndoUtil.Records);

            loose.Attributes.Selected = true;
            Host.Click("Remove selected params", doc);
            // With only loose selected nothing is removed, and no second record is added.
            Assert.Single(doc.UndoUtil.Records);
        }

        [Fact]
        public void ANewDescriptionTakesTheNameOfTheDescriptionFeedingTheParameter()
        {
            var doc = Host.NewDocument();
            var description = Host.Add(doc, new Parameter_AG_Generic(), 0, 0, "Speed");
            var param = Host.Param(doc, "Length", 300, 0);
            param.AddSource(description);
            param.Attributes.Selected = true;

            Host.Click("Add param left", doc);

            var inserted = Assert.IsType<Parameter_AG_Generic>(Assert.Single(param.Sources));
            Assert.NotSame(description, inserted);
            // When the parameter is already fed by a description, the new one takes that
            // description's name (Speed) rather than the parameter's name (Length).
            Assert.Equal("Speed", inserted.NickName);
        }
    }
}
