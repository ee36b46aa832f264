/*
 * Lists the wiring among components that share a group with this one as pairs of source and
 * recipient InstanceGuid strings. RunRoutine gathers those components, their X positions, quoted
 * guid and name labels, and a map from input parameters to owners. ProcessComponents then visits
 * them left to right and follows each output wire to the gathered component it feeds, storing
 * pairs in componentColl. SolveInstance flattens that collection into two parallel outputs and
 * passes the label lists through.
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
    public class Component_GetConnectingComponents : GH_Component
    {

        /// <summary>
        /// Source guid to recipient guids; NameValueCollection keeps every value added under one
        /// key, so a source feeding three components holds three values, and two wires to one
        /// recipient give two values.
        /// </summary>
        private System.Collections.Specialized.NameValueCollection componentColl ;
        /// <summary>
        /// Quoted guid and quoted name of each gathered component; the two lists stay index-aligned
        /// in gathering order, not X order.
        /// </summary>
        private List<string> sourceGuidLabels;
        private List<string> sourceNames;
        /// <summary>
        /// Input parameter guid to owning gathered component; finding a recipient here ends the
        /// wire search.
        /// </summary>
        private Dictionary<Guid, IGH_Component> inputOf = new Dictionary<Guid, IGH_Component>();

        public Component_GetConnectingComponents()
          : base("HF_GetConnectedObjects", "Connected",
              "Gets all components and params connected to this component",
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
            pManager.AddTextParameter("Source", "S", "ID of source component", GH_ParamAccess.list);
            pManager.AddTextParameter("Recipient", "R", "ID of recipient component", GH_ParamAccess.list);
            pManager.AddTextParameter("Source Guid", "G", "Source Guid to use with Label", GH_ParamAccess.list);
            pManager.AddTextParameter("Labels", "L", "Names of all components from output G", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool activate = false;
            if (!DA.GetData(1, ref activate)) { return; }

            if (activate)
            {
                // Recreated on every activation so results from earlier solves do not accumulate.
                componentColl = new System.Collections.Specialized.NameValueCollection();
                sourceGuidLabels = new List<string>();
                sourceNames = new List<string>();

                Dictionary<IGH_Component, float> components = RunRoutine();

                ProcessComponents(components);

                List<string> source = new List<string>();
                List<string> recipient = new List<string>();

                // Flattens key-to-many into parallel lists: key A with values B and C yields
                // Source A, A and Recipient B, C, with keys in the order first added.
                for (int i = 0; i < componentColl.Count; i++)
                {
                    var key = componentColl.GetKey(i);
                    List<string> value = new List<string>(componentColl.GetValues(i));
                    

                    foreach (string v in value)
                    {
                        source.Add(key);
                        recipient.Add(v);
                    }
                }

                DA.SetDataList("Source", source);
                DA.SetDataList("Recipient", recipient);
                DA.SetDataList("Source Guid", sourceGuidLabels);
                DA.SetDataList("Labels", sourceNames);

            }
        }


        private Dictionary<IGH_Component, float> RunRoutine()
        {

            var output = new Dictionary<IGH_Component, float>();

            inputOf = new Dictionary<Guid, IGH_Component>();
            GH_Document doc = OnPingDocument();

            var inputCompList = new List<IGH_Component>();

            foreach (IGH_DocumentObject o in doc.Objects)
            {
                if (o is GH_Group)
                {
                    GH_Group g = o as GH_Group;

                    if (g.Objects().Exists(x => x.InstanceGuid == this.InstanceGuid))
                    {
                        foreach (IGH_DocumentObject o1 in g.Objects())
                        {
                            if (o1.InstanceGuid != this.InstanceGuid)
                            {
                                if (o1 is IGH_Component)
                                {
                                    IGH_Component comp = o1 as IGH_Component;
                                    
                                    // A component found in two qualifying groups is gathered once.
                                    if (output.ContainsKey(comp)) continue;
                                    // X is stored so ProcessComponents can emit pairs for the
                                    // leftmost components first.
                                    output.Add(comp, comp.Attributes.Pivot.X);

                                    string source = string.Empty;

                                    // The label uses the nickname, falling back to the full name
                                    // when the nickname is empty.
                                    if(comp.NickName != "") { source = comp.NickName; } 
                                    else { source = comp.Name; }

                                    // Both labels keep the quote characters, so a nickname Add is
                                    // output as "Add".
                                    string s1 = Quote(comp.InstanceGuid.ToString());
                                    string s2 = Quote(source);

                                    sourceGuidLabels.Add(s1);
                                    sourceNames.Add(s2);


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
            return output;
        }

        private string Quote(string text)
        {
            return "\"" + text + "\"";
        }

        private void ProcessComponents(Dictionary<IGH_Component, float> components)
        {
            // Ascending X; components with equal X keep their gathering order because LINQ
            // ordering is stable.
            var order = from entry in components orderby entry.Value ascending select entry;

            foreach (var comp in order)
            {
                IGH_Component component = comp.Key;
                var paramList = component.Params.Output;

                foreach (var param in paramList)
                {
                    GetRecipientParams(component, param);
                }
            }
        }
        
        /// <summary>
        /// Records comp and owner for each recipient input owned by a gathered component. Any other
        /// recipient, such as a standalone parameter in between, is searched recursively with the
        /// same comp, so the pair still names the original source. A branch ends at a parameter
        /// with no recipients.
        /// </summary>
        private void GetRecipientParams(IGH_Component comp, IGH_Param parm)
        {
            foreach (var p in parm.Recipients)
            {

                IGH_Component receiverComp = null;
                inputOf.TryGetValue(p.InstanceGuid, out receiverComp);

                if(receiverComp != null)
                {
                    componentColl.Add(comp.InstanceGuid.ToString(), receiverComp.InstanceGuid.ToString());
                }
                else
                {
                    GetRecipientParams(comp, p);
                }
            }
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
            get { return new Guid("{867e6d6b-8530-4cdc-820f-1e93d49e8246}"); }
        }
    }

}
