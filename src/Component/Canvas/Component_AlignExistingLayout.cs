/*
 * Moves components vertically so that wires between components sharing a group with this one run
 * horizontally. Each pass gathers those components, records their Y positions and maps their input
 * parameters back to them. It then walks each component's output wires and shifts the closest
 * recipient component into line. The passes share totalMoved, inputOf and deltaY as fields, and
 * SolveInstance repeats them until the layout barely moves. Components outside those groups are
 * never moved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AutoGraphUI;
using System.Drawing;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Attributes;

namespace HF_TidyCanvas.Component.Canvas
{
    public class Component_AlignExistingLayout : GH_Component
    {
        /// <summary>
        /// Sum of the absolute Y shifts made during the current pass; ProcessComponents resets it
        /// and the loop in SolveInstance reads it.
        /// </summary>
        private float totalMoved;
        /// <summary>
        /// Maps each input parameter's InstanceGuid to the gathered component that owns it; being a
        /// key here is what makes a parameter an alignment target.
        /// </summary>
        private Dictionary<Guid, IGH_Component> inputOf = new Dictionary<Guid, IGH_Component>();
        /// <summary>
        /// Candidate moves for one source component: the key pairs a recipient input with its
        /// signed gap and the value is the gap's magnitude, used for ranking.
        /// </summary>
        private Dictionary<KeyValuePair<IGH_Param, float>, float> deltaY = new Dictionary<KeyValuePair<IGH_Param, float>, float>();

        public Component_AlignExistingLayout()
          : base("HF_AlignExistingLayout", "AlignExist", "Takes current component layout and aligns horizontally",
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
            pManager.AddGenericParameter("Objects", "O", "All the objects you want to retrieve", GH_ParamAccess.tree);
            pManager.AddBooleanParameter("Activate", "A", "Set to TRUE to activate", GH_ParamAccess.item);
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "The data objects for these components and params", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool activate = false;
            // Input 1 is the Activate toggle; with no value on it the solve does nothing.
            if (!DA.GetData(1, ref activate)) { return; }

            if (activate)
            {
                int ct = 0;
                // Seeding above the threshold makes the first check pass; passes repeat while the
                // previous one moved more than 10 units in total, capped at 10 passes so an
                // oscillating layout still stops.
                totalMoved = 11;

                while (totalMoved > 10 && ct < 10)
                {
                    RunRoutine();
                    ct++;
                }
            }
        }

        private void RunRoutine()
        {
            inputOf = new Dictionary<Guid, IGH_Component>();
            GH_Document doc = OnPingDocument();
            var components = new Dictionary<IGH_Component, float>();

            var inputCompList = new List<IGH_Component>();

            foreach (IGH_DocumentObject o in doc.Objects)
            {
                if (o is GH_Group)
                {
                    GH_Group g = o as GH_Group;

                    // Only groups holding this component are processed; a component in two such
                    // groups is gathered once.
                    if (g.Objects().Exists(x => x.InstanceGuid == this.InstanceGuid))
                    {
                        foreach (IGH_DocumentObject o1 in g.Objects())
                        {
                            if (o1.InstanceGuid != this.InstanceGuid)
                            {
                                if (o1 is IGH_Component)
                                {
                                    IGH_Component comp = o1 as IGH_Component;

                                    if (components.ContainsKey(comp)) continue;
                                    // Y at gathering time, later compared with the live pivot to
                                    // see how far this component has already been shifted within
                                    // the pass.
                                    components.Add(comp, comp.Attributes.Pivot.Y);

                                    bool noInputs = true;
                                    foreach (var par in comp.Params.Input)
                                    {
                                        if (par.SourceCount > 0) { noInputs = false; break; }
                                    }
                                    if (noInputs) { inputCompList.Add(comp); }

                                    foreach (var par in comp.Params.Input)
                                    {
                                        inputOf.Add(par.InstanceGuid, comp);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            ProcessComponents(components);
        }

        private void ProcessComponents(Dictionary<IGH_Component, float> components)
        {
            totalMoved = 0;

            foreach (var comp in components)
            {
                deltaY = new Dictionary<KeyValuePair<IGH_Param, float>, float>();

                IGH_Component comp1 = comp.Key;
                var paramList = comp1.Params.Output;
                float initCompY = comp.Value;
                float cY = comp1.Attributes.Pivot.Y;
                // Earlier sources in this pass may have moved this component as their recipient;
                // recorded Y 200 and live Y 230 give a correction of 30, which is subtracted from
                // each gap.
                float correction = cY - initCompY;

                AlignParams(paramList, correction);
            }
        }
        
        /// <summary>
        /// Same procedure as ProcessComponents but for parameters, each wrapped in a one-item list
        /// so AlignParams can treat it as a source.
        /// </summary>
        private void ProcessParams(Dictionary<IGH_Param, float> prams)
        {
            totalMoved = 0;

            foreach (var param in prams)
            {
                deltaY = new Dictionary<KeyValuePair<IGH_Param, float>, float>();

                IGH_Param param1 = param.Key;
                var tempList = new List<IGH_Param>();
                tempList.Add(param1);
                float initCompY = param.Value;
                float cY = param1.Attributes.Pivot.Y;
                float correction = cY - initCompY;

                AlignParams(tempList, correction);
            }
        }

        /// <summary>
        /// Collects every reachable recipient input into deltaY, then moves only the one with the
        /// smallest gap, so each source shifts at most one neighbour per pass.
        /// </summary>
        private void AlignParams(List<IGH_Param> paramList, float correction)
        {
            foreach (var param in paramList)
            {
                GetRecipientParams(param, param.Attributes.Pivot.Y, correction);
            }

            // No output of this source reaches a gathered component.
            if (deltaY.Count == 0) { return; }

            var entries = from entry in deltaY orderby entry.Value ascending select entry;
            // Ascending magnitude puts the closest candidate first; for gaps of -30 and 45, the
            // -30 entry wins.
            var minVal = entries.ToList()[0];

            IGH_Param pr = minVal.Key.Key;
            float deltaI = minVal.Key.Value;

            // Gaps of 50 or more are left alone and zero means already aligned. For an output at Y
            // 100 and an input at Y 130, the gap is -30, so the recipient's component shifts by
            // -30 and 30 is added to totalMoved.
            if (Math.Abs(deltaI) < 50)
            {
                if (deltaI == 0) { return; }

                totalMoved += Math.Abs(deltaI);

                IGH_Component comp = null;

                inputOf.TryGetValue(pr.InstanceGuid, out comp);

                if (comp != null)
                {
                    // The owning component is moved so that all its parameters follow it; the
                    // layout calls rebuild the attributes so later parameter pivot reads see the
                    // new position.
                    PointF pivotIn = new PointF(comp.Attributes.Pivot.X, comp.Attributes.Pivot.Y + deltaI);
                    comp.Attributes.Pivot = pivotIn;
                    comp.Attributes.ExpireLayout();
                    comp.Attributes.PerformLayout();
                }

                else
                {
                    PointF pivotIn = new PointF(pr.Attributes.Pivot.X, pr.Attributes.Pivot.Y + deltaI);
                    pr.Attributes.Pivot = pivotIn;
                    pr.Attributes.ExpireLayout();
                    pr.Attributes.PerformLayout();
                }
            }
        }

        

        /// <summary>
        /// The gap is output Y minus recipient input Y minus correction. A recipient that is not an
        /// input of a gathered component is passed through recursively with the original output Y,
        /// so a wire routed via a loose parameter still reaches the component at its end.
        /// </summary>
        private Dictionary<KeyValuePair<IGH_Param, float>, float> GetRecipientParams(IGH_Param parm, float initParamY, float correction)
        {
            foreach (var p in parm.Recipients)
            {
                if (inputOf.ContainsKey(p.InstanceGuid))
                {
                    float dif = initParamY - p.Attributes.Pivot.Y - correction;
                    float val = Math.Abs(dif);

                    deltaY.Add(new KeyValuePair<IGH_Param, float>(p, dif), val);
                    
                }
                else
                {
                    GetRecipientParams(p, initParamY, correction);
                }
            }

            return deltaY;
        }

        private static List<IGH_Component> GetRecipientComponents(IGH_Component component)
        {
            List<IGH_Component> components = new List<IGH_Component>();

            return components;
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
            get { return new Guid("{307c0e97-51a7-424e-8503-5f3ca1a99869}"); }
        }
    }

}
