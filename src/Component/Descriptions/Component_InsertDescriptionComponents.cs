/*
 * A hidden button component that, when fired by its button or by a true Activate input, asks the
 * document to schedule a solution one millisecond later and passes
 * HF_DescriptionManager.InsertDescriptionsComponent as the callback, instead of inserting
 * description parameters during the current solve. Nothing is written to the Messages output here.
 */
using System.Drawing;

using HF_TidyCanvas.Classes;

using Grasshopper.Kernel;
using System;

namespace HF_TidyCanvas.Component.Descriptions
{
    // button
    public class Component_InsertDescriptionComponents : HF_ButtonComponent
    {
        public Component_InsertDescriptionComponents()
            : base("Insert Description Components", "InsDesComp",
                   "Insert description parameters to the left and right side of selected components",
                    "Canvas", "Tidy")
        {
            
        }
        // set exposure hide
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden;
            }
        }
        
        #region registerInput/outputs
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Activate", "A", "Set to TRUE to activate", GH_ParamAccess.item);
            // Being optional lets the button alone trigger the component with nothing wired in.
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Messages", "M", "Optional Messages", GH_ParamAccess.list);
        }
        #endregion

        #region Main Method
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When ButtonActivate returns false, the input must be present and true; a missing or
            // false value returns with nothing scheduled.
            if (!ButtonActivate())
            {
                bool activate = false;
                if (!DA.GetData("Activate", ref activate)) { return; }
                if (!activate) { return; }
            }

            OnPingDocument().ScheduleSolution(1, HF_DescriptionManager.InsertDescriptionsComponent);
        }
        #endregion

        #region Custom Properties
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }

        public override Guid ComponentGuid
        {
            // Fixed GUID by which Grasshopper identifies this component type.
            get { return new Guid("{bb5e18a0-5d0c-48e7-8b38-b81704bb066a}"); }
        }
        #endregion
    }
}
