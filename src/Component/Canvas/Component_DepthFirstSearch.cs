using System;
using System.Collections.Generic;
using System.Linq;
using AutoGraphUI;
using System.Drawing;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Attributes;
using Grasshopper.GUI;
using System.Windows.Forms;
using HF_TidyCanvas.Classes;

namespace HF_TidyCanvas.Component.Canvas
{
    /// <summary>
    /// Hidden component that places selected nodes in columns by graph depth, first forwards from
    /// the roots and then backwards from the ends.
    /// </summary>
    public class Component_DepthFirstSearch : HF_ButtonComponent
    {
        public Component_DepthFirstSearch()
          : base("OrderComponents", "Order", "Order components from left to right", "Canvas", "Tidy")
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                //Set this to GH_Exposure.hidden to prevent this component from showing up

                return GH_Exposure.hidden;
            }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Activate", "A", "Set to TRUE to activate", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Spacing", "S", "x", GH_ParamAccess.item, 20);
            pManager[0].Optional = true;
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_StringParam("Keys", "K", "Keys", GH_ParamAccess.list);
            pManager.Register_StringParam("Values", "V", "Values", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ButtonActivate())
            {
                bool activate = false;
                if (!DA.GetData("Activate", ref activate)) { return; }
                if (!activate) { return; }
            }

            int horSpacing = 0;
            // Spacing defaults to 20 and is passed to both sorts as their level limit.
            if (!DA.GetData(1, ref horSpacing)) { return; }

            HF_DepthFirstSearch hF_DepthFirstSearch = new HF_DepthFirstSearch(OnPingDocument());
            var selInputs = hF_DepthFirstSearch.SetSelectedInputs();

            Dictionary<IGH_DocumentObject, int> nodeIndices = new Dictionary<IGH_DocumentObject, int>();
            var rootcells = hF_DepthFirstSearch.FindAllSelectedRoot();
            hF_DepthFirstSearch.TopologicalSort(selInputs, rootcells, nodeIndices, 0, horSpacing);


            var selEnds = hF_DepthFirstSearch.FindAllSelectedEnd();
            Dictionary<IGH_DocumentObject, int> finNodeIndices = new Dictionary<IGH_DocumentObject, int>();
            // Keeps the forward-pass column of each end node so the backward pass can start from
            // it; an end node absent from nodeIndices would throw.
            foreach (var node in selEnds) finNodeIndices.Add(node, nodeIndices[node]);


            var selOutputs = hF_DepthFirstSearch.SetSelectedOutputs();
            // Takes the value of the last entry added, not necessarily the largest; an empty
            // nodeIndices would throw.
            int maxNodalLength = nodeIndices.Values.Last();

            hF_DepthFirstSearch.ReverseTopologicalSort(selOutputs, new List<IGH_DocumentObject>(), nodeIndices, maxNodalLength, finNodeIndices, horSpacing);

            // Column width on the canvas; for example column 3 places the pivot at X 900, and Y is
            // kept.
            float spacing = 300f;

            foreach (var node in nodeIndices.Keys)
            {
                int val = nodeIndices[node];

                node.Attributes.Pivot = new PointF(val * spacing, node.Attributes.Pivot.Y);
                node.Attributes.ExpireLayout();
            }

            Instances.ActiveCanvas.Refresh();

            // Outputs the keys and values of the selected-output mapping from the depth-first
            // helper.
            DA.SetDataList(0, selOutputs.Keys);
            DA.SetDataList(1, selOutputs.Values);
        }


        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{81003dd6-e2cc-464d-855e-5aadecef624e}"); }
        }
    }

}
