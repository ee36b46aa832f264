using System;
using System.Linq;
using AutoGraphUI;
using System.Drawing;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.GUI;
using Grasshopper.Kernel.Special;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Attributes;
using System.Windows.Forms;
using HF_TidyCanvas.Classes;

namespace HF_TidyCanvas.Component.Canvas
{
    /// <summary>
    /// Hidden button component that builds a chimney from the selected objects.
    /// </summary>
    public class Component_CreateChimney : HF_ButtonComponent
    {
        /// <summary>
        /// Initializes a new instance of the Component_CreateChimney class.
        /// </summary>
        public Component_CreateChimney()
          : base("Create Chimney", "Chimney",
              "Create chimney from selected objects",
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
            // Spacing defaults to 20 when nothing is connected, so reading it below succeeds
            // without a wire.
            pManager.AddIntegerParameter("Spacing", "S", "x", GH_ParamAccess.item, 20);
            pManager[0].Optional = true;
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_StringParam("Messages", "M", "Optional Messages", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // The button press skips the Activate check; without the button, Activate must be
            // present and true.
            if (!ButtonActivate())
            {
                bool activate = false;
                if (!DA.GetData("Activate", ref activate)) { return; }
                if (!activate) { return; }
            }

            int spacing = 0;

            // The spacing value gates the run but is not passed to HF_Chimney.Run.
            if(!DA.GetData(1, ref spacing)) { return; }

            HF_Chimney.Run();
            
            // Repaints so the new layout is visible immediately.
            Instances.ActiveCanvas.Refresh();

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
            get { return new Guid("{4b068a40-3379-49b4-9dae-ccc399efa233}"); }
        }
    }

}
