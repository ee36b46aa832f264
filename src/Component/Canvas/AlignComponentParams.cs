using System;
using System.Drawing;
using System.Windows.Forms;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Attributes;
using HF_TidyCanvas.Classes;

namespace HF_TidyCanvas.Component.Canvas
{
    /// <summary>
    /// Hidden button component that aligns parameters to the left and right sides of the selected
    /// components.
    /// </summary>
    public class AlignComponentParams : HF_ButtonComponent
    {
        public AlignComponentParams()
          : base("Align Component Connections", "AlComConn",
              "Align parameters to the left and right side of selected components",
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
            // A button press skips the Activate check; without the button, Activate must be
            // present and true.
            if (!ButtonActivate())
            { 
                bool activate = false;
                if (!DA.GetData("Activate", ref activate)) { return; }
                if (!activate) { return; }
            }

            // All the work happens in the helper; unlike the other components, no canvas refresh
            // follows here.
            HF_AlignComponentParam.AlignComponentsConnections(true);
        }
        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon => null;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{C1652287-8B0A-4AB7-B408-016D040B54C4}");

    }

}
