/*
 * Static helpers for Grasshopper canvas tools. They capture and clear the current selection, split
 * it into parameters or components, create hidden generic parameters beside a source parameter,
 * and move parameters relative to a component. UpdateSelection has to run before
 * GetSelectedParameters or GetSelectedComponents, because both read the shared SelectedObjects
 * list that it fills. AddParam places a new parameter at one edge of a source parameter.
 * AlignParams or OffsetParams can then move such parameters, and AlignParams can record each pivot
 * change in an undo record.
 */
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using System.Drawing;
using Grasshopper.Kernel.Undo.Actions;
using Grasshopper.Kernel.Undo;
using System.Windows.Forms;
using AutoGraph;
using AutoGraph.Component.Parameter;
using Grasshopper.Kernel.Special;

namespace HF_TidyCanvas.Classes
{
    public class HF_ParameterUtils
    {
        /// <summary>
        /// Stays unassigned until UpdateSelection runs, so callers must run UpdateSelection before
        /// either selection getter.
        /// </summary>
        public static List<IGH_DocumentObject> SelectedObjects { get; private set; }

        protected static bool OnlyConnected = false;

        protected static void UpdateSelection()
        {
            {
                var doc = Instances.ActiveCanvas.Document;
                var objs = doc.SelectedObjects();
                SelectedObjects = objs;
                // The snapshot is stored before deselecting, so the list still holds the objects
                // while the canvas shows nothing selected. Deselecting is skipped when nothing was
                // selected.
                if (objs.Count != 0) doc.DeselectAll();
            }
        }

        protected static List<IGH_Param> GetSelectedParameters()
        {
            var objs = SelectedObjects.Where(p => p is IGH_Param);
            var parms = objs.Cast<IGH_Param>().ToList();
            return parms;
        }

        protected static List<IGH_Component> GetSelectedComponents()
        {
            var objs = SelectedObjects.Where(o => o is IGH_Component);
            var comps = objs.Cast<IGH_Component>().ToList();
            return comps;
        }

        protected static List<IGH_Component> GetComponentsFromObjects(List<IGH_DocumentObject> objects)
        {
            var objs = objects.Where(o => o is IGH_Component);
            var comps = objs.Cast<IGH_Component>().ToList();
            return comps;
        }

        protected static List<IGH_DocumentObject> GetSelectedObjects(GH_Document doc)
        {
            var filteredObjects = new List<IGH_DocumentObject>();
            
            // A check to assure this script isn't launched out of scope
            if (doc == null)
            {
                MessageBox.Show("This tool should be used in context of the document that opened it", "Warning");
                return filteredObjects;
            }
           
            // Collect selected objects, separating out to components
            filteredObjects = doc.SelectedObjects().FindAll(x => (x is IGH_Component || x is IGH_Param));
            return filteredObjects;
        }

      
        protected static void AlignParams(IGH_Component component, List<IGH_Param> addedParms, bool left, float offset = 100.0f, GH_UndoRecord undoRecord = null)
        {
            // Function for neatly lining up all new parameters to a specified edge of the parent component
            if (addedParms.Count == 0) return;

            // Figure out which param is the biggest and line them all up next to that
            var parmCount = addedParms.Count;
            var widths = new float[parmCount];
            var parmArray = addedParms.ToArray();
            int index = 0;
            foreach (var parm in addedParms)
            {
                widths[index] = parm.Attributes.Bounds.Width;
                index++;
            }
            // Array.Sort with a key array reorders parmArray by ascending width, so its last
            // element is the widest parameter. The order of equal widths is not defined.
            Array.Sort(widths, parmArray);
           

            // Take the biggest param
            var maxParam = parmArray[parmArray.Length - 1];
            var maxPivot = maxParam.Attributes.Pivot;
            var maxBounds = maxParam.Attributes.Bounds;

            // The component's edges are expressed as offsets from its pivot X rather than as
            // absolute canvas positions.
            var CompBoundsLeft = component.Attributes.Bounds.Left - component.Attributes.Pivot.X;
            var CompBoundsRight = component.Attributes.Bounds.Right - component.Attributes.Pivot.X;

            foreach (var parm in addedParms)
            {
                var ogPivot = parm.Attributes.Pivot;
                var ogBounds = parm.Attributes.Bounds;

                float dif = 0;
                // Recalculate all of the pivots for the parameters
                if (left)
                {
                  
                    // The compound assignment changes only the local PointF copy, and only its Y
                    // is used afterwards. Worked example: pivot X 50, left edge 10, widest left 0
                    // gives 40. Widest bounds 0..80 with pivot 40 subtract 40, giving 0. An offset
                    // of 100 gives -100, and a component left edge 20 before its pivot gives -120.
                    dif = ogPivot.X -= (ogBounds.Left - maxBounds.Left);
                    // Line them up so that the far lefmost or rightmost edge of each parameter matches that of the biggest parameter
                    dif -= maxBounds.Right - maxPivot.X;            
                    dif += -offset;
                    dif += CompBoundsLeft;
                }
                else
                {
                    // Mirror of the left case: right edges are matched against the widest
                    // parameter, and the offset and the component's right edge are added.
                    dif = ogPivot.X -= (ogBounds.Right - maxBounds.Right);
                    dif -= maxBounds.Left - maxPivot.X;
                    dif += offset;
                    dif += CompBoundsRight;
                }

                var posPaX = new PointF(dif, ogPivot.Y);

                // The pivot action is built before the pivot is reassigned, so that an undo can
                // restore the earlier position.
                if (undoRecord != null)
                {
                    var action = new GH_PivotAction(parm);
                    undoRecord.AddAction(action);
                }

                // Apply new positions
                parm.Attributes.Pivot = posPaX;
                // Expiring and then performing the layout recomputes the bounds for the new pivot
                // before anything reads them.
                parm.Attributes.ExpireLayout();
                parm.Attributes.PerformLayout();

            }
        }

        /// <summary>
        /// Shifts each pivot by a fixed horizontal amount and records no undo action, unlike
        /// AlignParams. ExpireSolution(false) flags each parameter as expired without asking for a
        /// new solution.
        /// </summary>
        protected static void OffsetParams(List<IGH_Param> addedParms, float offset = 100.0f)
        {
            foreach (var parm in addedParms)
            {
                var ogPivot = parm.Attributes.Pivot;
                var newPivot = new PointF(ogPivot.X + offset, ogPivot.Y);

                parm.Attributes.Pivot = newPivot;
                parm.Attributes.ExpireLayout();
                parm.Attributes.PerformLayout();
                parm.ExpireSolution(false);
            }
        }

        protected static void AddedParamAdmin(IGH_Param insertedParam, bool left)
        {
            insertedParam.Attributes.ExpireLayout();
            insertedParam.Attributes.PerformLayout();
            insertedParam.ExpireSolution(false);
            // Marks the parameter as selected after its layout and solution are refreshed.
            insertedParam.Attributes.Selected = true;
        }
        
        /// <summary>
        /// Returns the parameter's own nickname if its type name is "EF_Data". Otherwise it returns
        /// the nickname of the first linked object with that type name, searching sources for
        /// inputs and recipients for outputs. Failing both, it returns Name, or NickName when Name
        /// is empty.
        /// </summary>
        protected static string FindParameterNickName(IGH_Param parm, bool input)
        {
            string paramName = string.Empty;

            if (parm.TypeName.Equals("EF_Data"))
            {
                return parm.NickName;
            }
            else
            {
                if (input)
                {
                    foreach (var source in parm.Sources)
                    {
                        if (source.TypeName.Equals("EF_Data")) return source.NickName;
                    }
                }
                if (!input)
                {
                    foreach (var recipient in parm.Recipients)
                    {
                        if (recipient.TypeName.Equals("EF_Data")) return recipient.NickName;
                    }
                }
                
                if (parm.Name != "") paramName = parm.Name;
                else paramName = parm.NickName;

                return paramName;
            }
        }

        /// <summary>
        /// The default newPivot is (0,0), which counts as empty, so a caller passing exactly the
        /// origin also gets the source parameter's left or right bound with the source pivot's Y.
        /// </summary>
        protected static IGH_Param AddParam(IGH_Param sourceParam, bool left, PointF newPivot = new PointF(), GH_UndoRecord undoRecord = null)
        {
            

            var sourcePivot = sourceParam.Attributes.Pivot;
            float pivotOffset = 0.0f;
            
            if (left) pivotOffset = sourceParam.Attributes.Bounds.Left;
            else pivotOffset = sourceParam.Attributes.Bounds.Right;

            if (newPivot.IsEmpty) newPivot = new PointF(pivotOffset, sourcePivot.Y);

            var newParam = new Parameter_AG_Generic();
            // The new parameter is created hidden.
            newParam.Hidden = true;

            if (undoRecord != null)
            {
                // The add action is recorded before the object is inserted into the active canvas
                // document.
                IGH_UndoAction action = new GH_AddObjectAction(newParam);
                undoRecord.AddAction(action);
            }
            Instances.ActiveCanvas.Document.AddObject(newParam, false, Instances.ActiveCanvas.Document.ObjectCount + 1);
            // The pivot is set only after insertion into the document.
            newParam.Attributes.Pivot = newPivot;
            return newParam;
           
        }

        /// <summary>
        /// Shallow copy: the new list is independent, but reference-type elements are shared with
        /// the source list.
        /// </summary>
        protected static List<T> CopyList<T>(List<T> sourceList)
        {
            var copiedList = new List<T>();
            for (int i = 0; i < sourceList.Count; i++)
            {
                copiedList.Add(sourceList[i]);
            }
            return copiedList;
        }

        protected static PointF BoundingCentroid(RectangleF bounds)
        {
            // For example, bounds at (10, 20) with size 40×60 give a centroid of (30, 50).
            var centroid = new PointF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            return centroid;
        }


    }
}
