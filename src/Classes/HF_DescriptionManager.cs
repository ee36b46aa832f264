using Grasshopper;
using Grasshopper.Kernel;
using GraphSharp.Algorithms.Layout.Simple.Hierarchical;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Undo;
using Grasshopper.Kernel.Undo.Actions;

namespace HF_TidyCanvas.Classes
{
    #region HF_DescriptionManager

    /// <summary>
    /// This function Adds a description connected in point (inputgluer) and/or description connected to output point (output gluer) to the selected components or selected parameters
    /// </summary>
    public class HF_DescriptionManager : HF_ParameterUtils
    {
        #region CanvasCode

        public static void InsertDescriptionsComponent(GH_Document doc)
        {
            // Ports without wires get no description here, because OnlyConnected makes the insert
            // methods return null for them.
            OnlyConnected = true;
            UpdateSelection();
            List<IGH_Component> components = GetSelectedComponents();
            GH_UndoRecord undoRecord = new GH_UndoRecord("Insert descriptions components");
            foreach (GH_Component comp in components)
            {
                List<IGH_Param> alignedParms = InsertDescriptionLeft(comp.Params.Input, undoRecord);
                // The offset is 40, and null is passed for the undo record, so this spacing pass
                // is not undoable. Undo restores the inserted objects and wiring only.
                AlignParams(comp, alignedParms, true, 40, null);
                alignedParms = InsertDescriptionRight(comp.Params.Output, undoRecord);
                AlignParams(comp, alignedParms, false, 40, null);
            }
            if (undoRecord.ActionCount > 0) doc.UndoUtil.RecordEvent(undoRecord);
        }

        /// <summary>
        /// Wrapper function for Add Description to Input (left) of ALL selected components parameters
        /// </summary>
        public static void InsertDescriptionsLeft(GH_Document doc)
        {
            // A negative offset moves inserted descriptions left of a selected floating parameter.
            // The value 60 is shifted in the opposite direction by InsertDescriptionsRight.
            float descriptionOffset = -60;
            OnlyConnected = true;
            UpdateSelection();
            GH_UndoRecord undoRecord = new GH_UndoRecord("Insert descriptions left");
            // add description input to selected parameters
            List<IGH_Param> insertedParams = InsertDescriptionLeft(GetSelectedParameters(), undoRecord);
            OffsetParams(insertedParams, descriptionOffset);
            // add description input to all inputs of selected components
            foreach (GH_Component comp in GetSelectedComponents())
            {
                List<IGH_Param> alignedParms = InsertDescriptionLeft(comp.Params.Input, undoRecord);
                AlignParams(comp, alignedParms, true, 40, null);
            }
            if (undoRecord.ActionCount > 0) doc.UndoUtil.RecordEvent(undoRecord);
        }

        /// <summary>
        /// Wrapper function for Add Description to Output (right) of ALL selected components parameters
        /// </summary>
        public static void InsertDescriptionsRight(GH_Document doc)
        {
            float descriptionOffset = 60;
            // OnlyConnected is false here, unlike the left insert. A selected output with no
            // recipients still gets a description parameter wired from it.
            OnlyConnected = false;
            UpdateSelection();
            GH_UndoRecord undoRecord = new GH_UndoRecord("Insert descriptions right");
            // add description output to selected parameters
            List<IGH_Param> insertedParms = InsertDescriptionRight(GetSelectedParameters(), undoRecord);
            OffsetParams(insertedParms, descriptionOffset);
            // add description output to all outputs of selected components
            foreach (GH_Component comp in GetSelectedComponents())
            {
                List<IGH_Param> alignedParms = InsertDescriptionRight(comp.Params.Output, undoRecord);
                AlignParams(comp, alignedParms, false, 40, null);
            }
            if (undoRecord.ActionCount > 0) doc.UndoUtil.RecordEvent(undoRecord);
        }
        #endregion

        #region COMPONENT WIRE MANAGER Insert Routings and Remove Routings

        /// <summary>
        /// Wrapper to insert a routing point at each of the given points along the wire between the given objects
        /// </summary>
        public static List<IGH_Param> InsertDescriptionsPoints(
                GH_Document doc, List<PointF> pts, 
                List<string> objIn, List<string> objOut, List<string> parIn, List<string> parOut,
                NodeAlignment nodeAlignment, PointF moveVector, 
                GH_UndoRecord insertRoutingsUndoRecord)
        {
            // OnlyConnected is reset here because the flag is static and shared; a previous
            // command may have left it set to true.
            OnlyConnected = false;
            List<IGH_Param> insertedParms = new List<IGH_Param>();
            IGH_Param previouslyInsertedParam = null;

            // pts, objIn, objOut, parIn and parOut are read by the same index. Each must have at
            // least pts.Count entries, or indexing throws. Each string must parse as a Guid, or
            // the Guid constructor throws.
            for (int i = 0; i < pts.Count; i++)
            {
                // moves the assigned PT to the selected location
                PointF pt = new PointF(pts[i].X+ moveVector.X, pts[i].Y + moveVector.Y);
                // grab the guids from the list of string guids
                Guid objInGuid = new Guid(objIn[i]);
                Guid objOutGuid = new Guid(objOut[i]);
                Guid parInGuid = new Guid(parIn[i]);
                Guid parOutGuid = new Guid(parOut[i]);

                IGH_Param inputParam = null;
                // outputParm is looked up again for every point, and each insert rewires it. After
                // the loop, only the last inserted point feeds it.
                IGH_Param outputParm = GetParamFromGuids(doc, objOutGuid, parOutGuid, false);

                // Only the first point looks up its input from the Guids. Each later point takes
                // its input from the route point made on the step before, so the points form one
                // chain along the wire.
                if (i == 0)
                {
                    inputParam = GetParamFromGuids(doc, objInGuid, parInGuid, true);
                }
                else
                {
                    inputParam = previouslyInsertedParam;
                }

                // returns each inserted param from submission
                previouslyInsertedParam = InsertDescriptionRoutePoint(pt, inputParam, outputParm, nodeAlignment, insertRoutingsUndoRecord);
                insertedParms.Add(previouslyInsertedParam);
            }
            return insertedParms;
        }

        /// <summary>
        /// When input is true, the wire's upstream end is wanted, so a component's Output list is
        /// searched. When false, its Input list is searched. Returns null if the object or port is
        /// not found.
        /// </summary>
        private static IGH_Param GetParamFromGuids(GH_Document doc, Guid obj, Guid parm, bool input)
        {
            IGH_Param foundParm = null;
            List<IGH_DocumentObject> objs = doc.Objects.ToList();
            IGH_DocumentObject foundObj = objs.Find(docObj => docObj.InstanceGuid == obj);
            if (foundObj is IGH_Component)
            {
                IGH_Component foundComp = (IGH_Component) foundObj;

                if (input)
                    foundParm = foundComp.Params.Output.Find(prm => prm.InstanceGuid == parm);
                else
                    foundParm = foundComp.Params.Input.Find(prm => prm.InstanceGuid == parm);
            }
            else if (foundObj is IGH_Param)
            {
                foundParm = (IGH_Param) foundObj;
            }
            return foundParm;
        }

        /// <summary>
        /// Wrapper function for RemoveParameter to remove the selected parameters from a wire
        /// </summary>
        public static void RemoveSelectedParameters(GH_Document doc)
        {
            UpdateSelection();
            GH_UndoRecord undoRecord = new GH_UndoRecord("Remove Selected Parameters");
            foreach (IGH_Param param in GetSelectedParameters())
            {
                // Only floating parameters are removed. Component ports cannot be cut out of a
                // wire this way.
                if (param.Kind == GH_ParamKind.floating) RemoveParameter(param, undoRecord);
            }
            if (undoRecord.ActionCount > 0) doc.UndoUtil.RecordEvent(undoRecord);
        }
        #endregion

        #region AddDescriptions

        /// <summary>
        ///  Adds a new description parameter to the input (left) of the selected parameters
        /// </summary>
        private static List<IGH_Param> InsertDescriptionLeft(List<IGH_Param> parameters, GH_UndoRecord undoRecord)
        {
            // instesntiate a list to return and verify that we have any parameters to align if none return
            List<IGH_Param> insertedParams = new List<IGH_Param>();
            if (parameters.Count == 0) return insertedParams;

            // loops over the selected parameters
            foreach (IGH_Param param in parameters)
            {
                // insert a description parameter for the selected parameter
                IGH_Param param1 = InsertDescriptionInput(param, undoRecord);
                // if nothing was inserted continue
                if (param1 == null) continue;
                // Append the inserted parameter
                insertedParams.Add(param1);
            }
            // returns the inserted parameters
            return insertedParams;
        }

        /// <summary>
        ///  Adds a new description parameter to the output (right) of the selected parameters
        /// </summary>
        private static List<IGH_Param> InsertDescriptionRight(List<IGH_Param> parameters, GH_UndoRecord undoRecord)
        {
            // instesntiate a list to return and verify that we have any parameters to align if none return
            List<IGH_Param> insertedParams = new List<IGH_Param>();
            if (parameters.Count == 0) return insertedParams;

            // loops over the selected parameters
            foreach (IGH_Param param in parameters)
            {
                // insert a description parameter for the selected parameter
                IGH_Param param1 = InsertDescriptionOutput(param, undoRecord);
                // if nothing was inserted continue
                if (param1 == null) continue;
                // Append the inserted parameter
                insertedParams.Add(param1);
            }
            // returns the inserted parameters
            return insertedParams;
        }

        /// <summary>
        /// Adds a new description parameter to the input (left) of the selected parameter
        /// </summary>
        private static IGH_Param InsertDescriptionInput(IGH_Param parm, GH_UndoRecord undoRecord)
        {
            // get a copy of the selected parameters list of sources
            List<IGH_Param> prms = CopyList(parm.Sources.ToList());
            // Gluing a description onto an unwired input is skipped only when OnlyConnected is
            // set.
            if (prms.Count == 0 && OnlyConnected) return null;

            // Check to see if the selected param has a custom nickname and keep that nickname for the new parameter.
            string custNickname = FindParameterNickName(parm, true);

            // build new object and move it to the left of the selected parameter
            IGH_Param newObj = AddParam(parm, true, new PointF(), undoRecord);

            // connect the description to the selected parameter by passing it to the new parameter's wire and connect the wire from the source(s) to the new parameter and pass the port id
            foreach (IGH_Param pr in prms)
            {
                // get the source prms wire Id
                int wireId = parm.Sources.IndexOf(pr);
                // record the undo action of the source removal
                var undoSourceAction = new GH_WireAction(parm);
                // The wire action captures parm's sources before the removal below. It is added
                // once per source, and the first snapshot, taken before any change, holds the full
                // original wiring.
                undoRecord.AddAction(undoSourceAction);
                // remove source
                parm.RemoveSource(pr);
                // add the source to the new object
                newObj.AddSource(pr, wireId);
            }
            // apply the custnickname to the parameter if it  has one
            if (custNickname != string.Empty)
            {
                newObj.NickName = custNickname;
            }

            // align the object the selected parameter in Y and set its name and description if it was done manually
            AddedParamAdmin(newObj, true);

            // Ensure the selected parameter is not selected
            parm.Attributes.Selected = false;
            // connect the description to the original parameter input
            parm.AddSource(newObj);

            return newObj;
        }

        internal static IGH_Param InsertDescriptionRoutePoint(PointF pt, IGH_Param inputParm, IGH_Param outputParm, NodeAlignment nodeAlignment = NodeAlignment.Left, GH_UndoRecord insertRoutingsUndoRecord = null)
        {
            // Check to see if the selected param has a custom nickname and keep that nickname for the new parameter.
            string custNickname = FindParameterNickName(inputParm, false);

            // build new object and move it to the right of the selected parameter
            IGH_Param newObj = AddParam(inputParm, false, pt, insertRoutingsUndoRecord);
            newObj.AddSource(inputParm);
            // apply the custnickname to the parameter if it  has one
            if (custNickname != string.Empty)
            {
                newObj.NickName = custNickname;
            }
            // connect the original parameter's wire to the new parameter and pass the port id to the output parameter
            int wireId = outputParm.Sources.IndexOf(inputParm);

            // The wire action captures outputParm's sources before the rewiring, so undo restores
            // the original wire.
            if (insertRoutingsUndoRecord != null) insertRoutingsUndoRecord.AddAction(new GH_WireAction(outputParm));
            outputParm.RemoveSource(inputParm);
            outputParm.AddSource(newObj, wireId);

            // update the bounds
                      
            newObj.Attributes.PerformLayout();
            // This runs after PerformLayout, so Bounds.Width is the real width. Left alignment
            // then puts the left edge at pt: a width of 50 shifts the pivot 25 to the right.
            PointF pivot = newObj.Attributes.Pivot;
            float paramWidth = newObj.Attributes.Bounds.Width;
            switch (nodeAlignment)
            {
                case NodeAlignment.Left:
                    newObj.Attributes.Pivot = new PointF(pivot.X + paramWidth/2, pivot.Y);
                    break;
                case NodeAlignment.Center:
                    break;
                case NodeAlignment.Right:
                    newObj.Attributes.Pivot = new PointF(pivot.X - paramWidth / 2, pivot.Y);
                    break;
            }
            

            // align the object the selected parameter in Y and set its name and description if it was done manually
            AddedParamAdmin(newObj, false);

            return newObj;

        }
        /// <summary>
        /// Adds a new description parameter to the output (right) of the selected parameter
        /// </summary>
        internal static IGH_Param InsertDescriptionOutput(IGH_Param parm, GH_UndoRecord undoRecord)
        {
            // get a copy of the selected parameters list of recipients
            List<IGH_Param> prms = CopyList(parm.Recipients.ToList());
            // With OnlyConnected false, an output without recipients still gets a description
            // wired from it.
            if (prms.Count == 0 && OnlyConnected) return null;

            // Check to see if the selected param has a custom nickname and keep that nickname for the new parameter.
            string custNickname = FindParameterNickName(parm, false);

            // build new object and move it to the right of the selected parameter
            IGH_Param newObj = AddParam(parm, false, new PointF(), undoRecord);

            // connect the original parameter's wire to the new parameter and pass the port id to the object to reconnect.
            newObj.AddSource(parm);
            // apply the custnickname to the parameter if it  has one
            if (custNickname != string.Empty)
            {
                newObj.NickName = custNickname;
            }
            // connect the new parameter(s) to the original parameter recipient(s) and pass port id
            foreach (IGH_Param pr in prms)
            {
                // get the recpients prms wire Id
                int wireId = pr.Sources.IndexOf(parm);
                // record the undo action of the recpient removal
                var undoRecipientAction = new GH_WireAction(pr);
                undoRecord.AddAction(undoRecipientAction);
                // remove recipient
                pr.RemoveSource(parm);
                // connect the new object to the recipient
                pr.AddSource(newObj, wireId);

            }

            // align the object the selected parameter in Y and set its name and description if it was done manually
            AddedParamAdmin(newObj, false);

            // Ensure the selected parameter is not selected
            parm.Attributes.Selected = false;
            
            return newObj;
        }

        /// <summary>
        /// removes a parameter from a wire and puts it back together
        /// </summary>
        private static void RemoveParameter(IGH_Param parm, GH_UndoRecord undoRecord)
        {
            // get a copy the source and recipient lists
            List<IGH_Param> prms = CopyList(parm.Sources.ToList());
            // A parameter is removed only when it has both a source and a recipient. Otherwise the
            // wire could not be rejoined, and the parameter is left in place.
            var prms2 = CopyList(parm.Recipients.ToList());

            // if there is not a source and recipient then return
            if (prms.Count == 0 || prms2.Count == 0) return;

            // for each recipient connect the source at the source id
            foreach (IGH_Param pr in prms2)
            {
                // record the undo wire event
                var undoRecipientAction = new GH_WireAction(pr);
                undoRecord.AddAction(undoRecipientAction);
                // get the id of the parm we are removing
                int id = pr.Sources.IndexOf(parm);
                // For each source, AddSource inserts it at id, and then RemoveSource drops parm.
                // Each later source goes in after the one before, so the sources keep their order.
                foreach (IGH_Param pr1 in prms)
                {
                    // add the souce to the recipient at the correct id
                    pr.AddSource(pr1, id++);
                    // remove the old wire
                    pr.RemoveSource(parm);
                }
            }
            // delete the object and add undo action
            GH_Document doc = Instances.ActiveCanvas.Document;
            // The remove-object action is recorded before RemoveObject so undo can bring back the
            // parameter with its state.
            var undoObjectAction = new GH_RemoveObjectAction(parm);
            undoRecord.AddAction(undoObjectAction);
            doc.RemoveObject(parm, false);
        }
        #endregion
    }
    #endregion
}
