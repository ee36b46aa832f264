using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Undo.Actions;
using Grasshopper.Kernel.Undo;
using System.Windows.Forms;

namespace HF_TidyCanvas.Classes
{
    /// <summary>
    /// Lines up the selected root objects into a column whose right edges sit on BoundMinX, and the
    /// dependent targets into a column whose left edges sit on BoundMaxX, with both moves in one
    /// undo record.
    /// </summary>
    internal class HF_Chimney : HF_ParameterUtils
    {
        private GH_Document _doc;
        private HF_DepthFirstSearch DFS {get; set;}

        GH_UndoRecord UndoRecord { get; set; }

        #region UI attributes/properties
        private float BoundMinX { get; set; }
        private float BoundMaxX { get; set; }
        #endregion
        #region Properties

        private GH_Document Doc
        {
            get
            {
                return _doc;
            }

            set
            {
                _doc = value;
            }
        }

        /// <summary>
        /// all components selected by the user
        /// </summary>
        public List<IGH_DocumentObject> SelectedObjects { get; private set; }
        /// <summary>
        /// selected components that doesn't have parents
        /// </summary>
        public List<IGH_DocumentObject> RootObjects { get; private set; }
        /// <summary>
        /// selected components that have parents
        /// </summary>
        public List<IGH_DocumentObject> TargetObjects { get; private set; }
        public List<IGH_DocumentObject> RootSources { get; private set; }
        public List<IGH_DocumentObject> TargetRecipients { get; private set; }
        public float Spacing { get; private set; }
        #endregion


        public HF_Chimney()
        {
            Doc = Instances.ActiveCanvas.Document;

            SelectedObjects = new List<IGH_DocumentObject>();
            RootObjects = new List<IGH_DocumentObject>();
            RootSources = new List<IGH_DocumentObject>();
            TargetObjects = new List<IGH_DocumentObject>();
            TargetRecipients = new List<IGH_DocumentObject>();
            Spacing = 20;
            // The selection is taken once, from the active canvas's document, when the object is
            // constructed.
            SelectedObjects = GetSelectedObjects(Doc);

        }

        public static void Run()
        {
            HF_Chimney chimney = new HF_Chimney();
            chimney.Create();
        }

        
        /// <summary>
        /// The order matters: targets depend on the roots, recipients depend on the targets, and
        /// the bounds depend on all four lists.
        /// </summary>
        public void Create()
        {
            GetRootComponents();
            GetRootSources();
            GetTargetObjects();
            GetTargetRecipients();
            SetInnerBounds();
            MoveObjects();
        }

        private void GetRootComponents()
        {
            DFS = new HF_DepthFirstSearch(SelectedObjects, Doc);
            RootObjects = DFS.FindAllChimneyRoot();
        }

        private void GetRootSources()
        {
            foreach (var rootObject in RootObjects)
            { 
                RootSources.AddRange(DFS.GetParents(rootObject, false));
            }
        }

        private void GetTargetObjects()
        {
            var objs = new List<IGH_DocumentObject>();
            foreach (var obj in SelectedObjects)
            {
                //get parents
                var parents = DFS.GetParents(obj, false);
                // A selected object with no parents counts as a target as well as any root it may
                // be.
                if (!parents.Any()) objs.Add(obj);
                foreach (var parent in parents)
                {
                    // The object is added once, at its first parent that is a root.
                    if (RootObjects.Contains(parent))
                    {
                        objs.Add(obj);
                        break;
                    }
                }

            }
            TargetObjects = objs;
        }

        private void GetTargetRecipients()
        {
            foreach (var targetObject in TargetObjects)
            {
                TargetRecipients.AddRange(DFS.GetChildren(targetObject, false));
            }
        }

        private void SetInnerBounds()
        {
            SetBounds();
            // Without roots or targets the bounds stay at whatever SetBounds left, and MoveObjects
            // then does nothing.
            if (!RootObjects.Any() || !TargetObjects.Any())
            {

                return;
            }
            try
            {
                //new bounds
                float minBoundX = BoundMinX;
                float maxBoundX = BoundMaxX;
                float minX = 0f;
                float maxX = 0f;

                /// the minBoundX and maxBoundX are defined by the outmost
                /// borders for the selection of components.
                /// To ensure that the root-elements and the 
                /// elements falling through are within the boundaries, 
                /// they must be checked and if necessary the boundaries 
                /// must be adjusted. 
                
                // check component on the left
                float maxSXvalue = RootSources.Max(s => s.Attributes.Bounds.Right);
                // The left column must clear the rightmost root source plus the widest root and
                // the spacing. With a source right edge of 300, a root width of 100 and spacing of
                // 20, minX is 420.
                float maxXvalue = RootObjects.Max(s => s.Attributes.Bounds.Width);
                minX = maxSXvalue + maxXvalue + Spacing;


                // check component on the right
                // Targets without recipients leave the right column at its outmost border.
                float minTRXvalue = TargetRecipients.Select(s => s.Attributes.Bounds.Left).DefaultIfEmpty(float.MaxValue).Min();
                float maxTXvalue = TargetObjects.Max(s => s.Attributes.Bounds.Width);
                maxX = minTRXvalue - maxTXvalue - Spacing;

                // organize the needed adjustments:
                // outmost border - root/targets - extra space
                BoundMinX = Math.Max(minBoundX, minX);
                BoundMaxX = Math.Min(maxBoundX, maxX);
                
            }
            catch (Exception)
            {
                /// If an error occurs, the chimney will just be aligned to 
                /// the selection's left and right borders.
                SetBounds();
            }
        }

        private void SetBounds()
        {

            if (!RootObjects.Any()) return;
            if (!TargetObjects.Any()) return;

            var allObjects = new List<IGH_DocumentObject>();
            allObjects.AddRange(RootObjects);
            allObjects.AddRange(TargetObjects);

            /// the outmost bounds are defined by the outmost
            /// border among all root objects and target objects

            float minX = allObjects.Min(s => s.Attributes.Bounds.Left);
            float maxX = allObjects.Max(s => s.Attributes.Bounds.Right);

            /// the borders of the chimney are defined by the outmost
            /// bounds and a little extra space to check the 
            /// search results
            float maxWidthRoot = RootObjects.Max(s => s.Attributes.Bounds.Width);
            float maxWidthTarget = TargetObjects.Max(s => s.Attributes.Bounds.Width);
            // For example, with a left edge of 0, a widest root of 100, a right edge of 500 and a
            // widest target of 80, the columns lie at x = 100 and x = 420.
            BoundMinX = minX + maxWidthRoot; 
            BoundMaxX = maxX - maxWidthTarget;
        }

        private void MoveObjects()
        {
            if (!RootObjects.Any()) return;
            if (!TargetObjects.Any()) return;

            UndoRecord = new GH_UndoRecord("Create Chimney");

            // After deselecting everything, only the moved objects end up selected.
            Doc.DeselectAll();

            AlignObjects(RootObjects, BoundMinX, true);
            AlignObjects(TargetObjects, BoundMaxX, false);

            if (UndoRecord.ActionCount > 0)
                Doc.UndoUtil.RecordEvent(UndoRecord);
        }

        private void AlignObjects(List<IGH_DocumentObject> objs, float Xvalue, bool left)
        {
            foreach (var obj in objs)
            {

                // The pivot action is recorded before the move so that undo restores the old
                // position.
                GH_PivotAction PivotAction = new GH_PivotAction(obj);
                UndoRecord.AddAction(PivotAction);

                AlignObject(obj, Xvalue, left);
            }
        }

        /// <summary>
        /// Aligns all the components from the list along the x-axis to a line 
        /// described by the value of "Xvalue"
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="xvalue"></param>
        private void AlignObject(IGH_DocumentObject obj, float xvalue, bool left)
        {
            // The xvalue argument is ignored and the bound properties are read instead. The shift
            // is a delta added to the pivot, so it moves the bounds edge exactly onto the line
            // whatever the pivot's offset inside the bounds.
            float newPivotXValue = left ? BoundMinX - obj.Attributes.Bounds.Right : BoundMaxX - obj.Attributes.Bounds.Left;
            PointF oldPivot = obj.Attributes.Pivot;
            obj.Attributes.Pivot = new PointF(oldPivot.X + newPivotXValue, oldPivot.Y);
            obj.Attributes.Selected = true;
            // Bounds are recomputed right away, so later reads of Bounds in the same pass see the
            // new position.
            obj.Attributes.ExpireLayout();
            obj.Attributes.PerformLayout();
        }
    }
}
