/*
 * Builds a test session by hand: after PriorityLoad it creates the editor and a document, places
 * seven objects at fixed canvas spots through Add, wires them, and shows the document on the
 * active canvas before running the editor's message loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AutoGraph.Component.Parameter;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using HF_TidyCanvas.Classes;
using HF_TidyCanvas.Component.Canvas;
using HF_TidyCanvas.Component.Descriptions;

namespace Example
{
    /// <summary>
    /// Does the host's part: loads the plug-in, opens the editor (which adds the plug-in's menu) and
    /// shows a small wired document to try each menu item and button on.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            new HF_AssemblyPriority().PriorityLoad();
            var editor = new GH_DocumentEditor();
            var doc = new GH_Document();

            var number = Add(doc, new Param_GenericObject { Name = "Width", NickName = "Width" }, 60, 80);
            var text = Add(doc, new Param_GenericObject { Name = "Label", NickName = "Label" }, 60, 160);
            var insert = Add(doc, new Component_InsertDescriptionComponents(), 260, 110);
            var chimney = Add(doc, new Component_CreateChimney(), 260, 260);
            var description = Add(doc, new Parameter_AG_Generic(), 470, 100);
            var result = Add(doc, new Param_GenericObject { Name = "Result", NickName = "Result" }, 640, 200);
            var order = Add(doc, new Component_DepthFirstSearch(), 470, 330);

            // Input[0] and Output[0] assume each of these components has at least one input and
            // one output; otherwise the indexer throws.
            insert.Params.Input[0].AddSource(number);
            chimney.Params.Input[0].AddSource(text);
            description.AddSource(insert.Params.Output[0]);
            result.AddSource(description);
            result.AddSource(chimney.Params.Output[0]);

            Instances.ActiveCanvas.Document = doc;
            // The pivots span x 60 to 640 and y 80 to 330, so (350, 200) puts the view near the
            // middle of both ranges.
            Instances.ActiveCanvas.Viewport.MidPoint = new PointF(350, 200);
            Application.Run(editor);
        }

        /// <summary>
        /// Sets the pivot before the object joins the document, and returns it typed as T so
        /// callers can reach members such as Params.
        /// </summary>
        private static T Add<T>(GH_Document doc, T obj, float x, float y) where T : IGH_DocumentObject
        {
            obj.Attributes.Pivot = new PointF(x, y);
            doc.AddObject(obj, false);
            return obj;
        }
    }
}
