using System;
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
    /// Hidden button component that opens the interactive graph-layout window for this document.
    /// </summary>
    public class Component_RunGraphTool : HF_ButtonComponent
    {
        public Component_RunGraphTool()
          : base("RunGraphTool", "RunGraph",
              "Run Graph Tool",
              "Canvas", "Tidy")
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
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_StringParam("Messages", "M", "Optional Messages", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A button press bypasses the Activate input; without the button, Activate must be
            // present and true.
            if (!ButtonActivate())
            {
                bool activate = false;
                if (!DA.GetData("Activate", ref activate)) { return; }
                if (!activate) { return; }
            }

            // The document that holds this component is the one handed to the graph tool.
            GH_Document doc = OnPingDocument();

            HF_CanvasGraph.RunGraphTool(doc);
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
            get { return new Guid("{659831d2-1327-4d1b-b788-0b8bd80e4e7f}"); }
        }
    }

}
