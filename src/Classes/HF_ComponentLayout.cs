/*
 * Moves Grasshopper canvas objects to positions from a graph layout and places route descriptions
 * along laid-out edges. Layout entries are comma-separated strings: an object or edge id, then
 * layout X and layout Y. Each entry is matched to a document object by InstanceGuid and turned
 * into a canvas point by swapping the axes and negating layout X. SetObjectsLocation works out a
 * shared offset and returns it through its ref argument. InsertRouteDescriptions should receive
 * that same offset so the descriptions line up with the moved objects, and each pivot change can
 * be added to an undo record the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Undo;
using Grasshopper.Kernel.Undo.Actions;
using GraphSharp.Algorithms.Layout.Simple.Hierarchical;
using GraphSharp.Algorithms.Layout;
using GraphSharp.Controls;
using System.Windows.Media;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows;


namespace HF_TidyCanvas.Classes
{
    public class HF_ComponentLayout
    {
        
        
        /// <summary>
        /// Returns the document objects whose InstanceGuid matches the id before the first comma of
        /// each entry, in entry order. Ids with no matching object are dropped, and an id that is
        /// not a valid Guid makes the Guid constructor throw.
        /// </summary>
        public static List<IGH_DocumentObject> GetObjectsFromVertices(List<string> vertices, GH_Document doc)
        {
            //go through the variables
            List<IGH_DocumentObject> objects = new List<IGH_DocumentObject>();


            // Iterate over all selected objects

            foreach (string s in vertices)
            {
                // Split our string away from the positional numbers
                string[] splittedComa = s.Split(new string[] { "," }, StringSplitOptions.None);

                if (splittedComa.Length < 2)
                    continue;

                // s is the string we added as vertice
                string guidString = splittedComa[0];



                // Find object that represents the block by its id
                Guid id_guid = new Guid(guidString);

                // Try to find our node.

                List<IGH_DocumentObject> docObjects = new List<IGH_DocumentObject>(doc.Objects);
                // Find returns the first match or null, so duplicate entries add the same object
                // twice.
                var node = docObjects.Find(item => item.InstanceGuid == id_guid);

                if (node != null)
                {
                    objects.Add(node);
                }

               
            }

            return objects;

        }

        /// <summary>
        /// Moves each listed object so the centre of its bounds lands on its laid-out point shifted
        /// by a common offset, writes that offset to moveVector, and returns the moved objects.
        /// With no matching entries it returns an empty list and leaves moveVector unchanged.
        /// </summary>
        public static List<IGH_DocumentObject> SetObjectsLocation(List<string> vertices, GH_Document doc, ref PointF moveVector, NodeAlignment nodeAlignment = NodeAlignment.Top, GH_UndoRecord moveObjectsUndoRecord = null)
        {
            //go through the variables
            List<IGH_DocumentObject> objects = new List<IGH_DocumentObject>();
            List<PointF> originalPositions = new List<PointF>();
            float X, Y;
            PointF pt;

            // Iterate over all selected objects

            foreach (string s in vertices)
            {
                // Split our string away from the positional numbers
                string[] splittedComa = s.Split(new string[] { "," }, StringSplitOptions.None);

                if (splittedComa.Length < 2)
                    continue;

                // s is the string we added as vertice
                string guidString = splittedComa[0];
                // Layout X and Y become canvas (Y, -X), so the entry "g,10,40" gives the point
                // (40, -10). These reads need at least three parts in the entry.
                Y = (float)Convert.ToDouble(splittedComa[2]);
                X = (float)Convert.ToDouble(splittedComa[1]);


                // desires location. Needs to be scaled based on existing objects
                pt = new PointF(Y, -X);

                // Find object that represents the block by its id
                Guid id_guid = new Guid(guidString);

                // Try to find our node.

                List<IGH_DocumentObject> docObjects = new List<IGH_DocumentObject>(doc.Objects);
                var node = docObjects.Find(item => item.InstanceGuid == id_guid);

                // An object and its point are added together, and only when the object is found,
                // so both lists stay index-aligned for the move loop below.
                if (node != null)
                {
                    objects.Add(node);
                    originalPositions.Add(pt);
                }
            }


            // Returning here also keeps the Min calls in the corner helpers from running on empty
            // lists, which would throw.
            if (objects.Count == 0)
                return objects;


            PointF pivotCorner = GetPivotCorner(objects);
            PointF objectCorner = new PointF(0, 0);

            // Top lines up the smallest laid-out coordinates with the smallest current bounds
            // centres. Left and Center keep the layout origin at (0, 0), so the offset equals the
            // pivot corner itself.
            switch (nodeAlignment)
            {
                case NodeAlignment.Top:
                    objectCorner = GetPtsCorner(originalPositions);
                    break;
                case NodeAlignment.Left:
                    objectCorner = new PointF(0, 0);
                    break;
                case NodeAlignment.Center:
                    break;
                default:
                    break;
            }


            // Example: a bounds-centre corner of (100, 50) and a layout corner of (40, -30) give
            // an offset of (60, 80), which every object receives.
            moveVector = new PointF(pivotCorner.X - objectCorner.X, pivotCorner.Y - objectCorner.Y);



            for (int i = 0; i < objects.Count; i++)
            {
                IGH_DocumentObject obj = objects[i];
                PointF pos = originalPositions[i];

                SetObjectLocation(obj, pos, moveVector, moveObjectsUndoRecord);
            }

            return objects;

        }


        /// <summary>
        /// Sends the window's stored route points to HF_DescriptionManager.InsertDescriptionsPoints
        /// one key at a time, as one batch per key. Each call also gets the layout's horizontal
        /// alignment and the offset from SetObjectsLocation, and afterwards the window is marked as
        /// having inserted descriptions.
        /// </summary>
        public static void InsertRouteDescriptions(AutoGraphUI.MainWindow mainWindow, PointF moveVector, GH_UndoRecord insertRoutingsUndoRecord)
        {
            GH_Document doc = mainWindow.Doc;
            AutoGraphUI.PocGraphLayout graph = mainWindow.GraphLayedOut;
            NameValueCollection collection = mainWindow.CollRoutePoints;

            NodeAlignment nodeAlignment = graph.HorNodeAlignment;




            for (int i = 0; i < collection.AllKeys.Length; i++)
            {
                List<string> keys = new List<string>();
                List<PointF> pointf = new List<PointF>();
                List<string> sourceObjects = new List<string>();
                List<string> targetObjects = new List<string>();
                List<string> sourceParams = new List<string>();
                List<string> targetParams = new List<string>();

                string[] valuesFromKey = collection.GetValues(i);

                foreach (string s in valuesFromKey)
                {
                    // Split our string away from the positional numbers
                    string[] splittedComa = s.Split(new string[] { "," }, StringSplitOptions.None);

                    if (splittedComa.Length < 2)
                        continue;

                    // s is the string we added as vertice
                    string guid = splittedComa[0];
                    // Each value needs seven comma-separated parts: edge id, x, y, source and target
                    // object guids, source and target parameter guids. A value with two to six
                    // parts passes the check above and then throws.
                    float Y = (float)Convert.ToDouble(splittedComa[2]);
                    // Uses the same axis swap as for objects, so the offset computed for the
                    // objects applies to these points too.
                    float X = (float)Convert.ToDouble(splittedComa[1]);
                    string sourceObject = splittedComa[3];
                    string targetObject = splittedComa[4];
                    string sourceParam = splittedComa[5];
                    string targetParam = splittedComa[6];


                    // desires location. Needs to be scaled based on existing objects
                    var pt = new System.Drawing.PointF(Y, -X);

                    keys.Add(guid);
                    pointf.Add(pt);
                    sourceObjects.Add(sourceObject);
                    targetObjects.Add(targetObject);
                    sourceParams.Add(sourceParam);
                    targetParams.Add(targetParam);


                }


                HF_DescriptionManager.InsertDescriptionsPoints(doc, pointf, sourceObjects, targetObjects, sourceParams, targetParams, nodeAlignment, moveVector, insertRoutingsUndoRecord);
            }


            mainWindow.DescriptionsHaveBeenInserted = true;

        }


        /// <summary>
        /// For each stored key, finds the laid-out edge whose ID equals the key and gives its
        /// control an empty route point array. Keys without a matching edge are skipped.
        /// </summary>
        public static void RemoveRouteDescriptionsFromGraph(AutoGraphUI.MainWindow mainWindow)
        {
            NameValueCollection collection = mainWindow.CollRoutePoints;


            for (int i = 0; i < collection.AllKeys.Length; i++)
            {
                AutoGraphUI.PocEdge edge = mainWindow.GraphLayedOut.Graph.Edges.FirstOrDefault(x => x.ID == collection.AllKeys[i]);
                if (edge != null)
                {

                    EdgeControl edgeControl = mainWindow.GraphLayedOut.GetEdgeControl(edge);

                    edgeControl.RoutePoints = new System.Windows.Point[0];
                }
            }

            // Replacing the collection leaves a later InsertRouteDescriptions call with no keys to
            // iterate.
            mainWindow.CollRoutePoints = new NameValueCollection();

        }

       

        /// <summary>
        /// Sets the pivot so the bounds centre ends at pt plus moveVector, keeping the object's own
        /// pivot-to-centre offset. Returns the undo action even when no record is given.
        /// </summary>
        static GH_PivotAction SetObjectLocation(IGH_DocumentObject obj, PointF pt, PointF moveVector, GH_UndoRecord moveObjectsUndoRecord)
        {
            PointF pivot = obj.Attributes.Pivot;
            RectangleF bounds = obj.Attributes.Bounds;
            PointF boundsCen = new PointF(bounds.Location.X + (bounds.Width / 2), bounds.Location.Y + (bounds.Height/2));


            // Align pivot
            float distancePivotToCenterBoundsX = boundsCen.X - pivot.X;
            float distancePivotToCenterBoundsY = boundsCen.Y - pivot.Y;

            // Example: a pivot of (10, 10) with a bounds centre of (20, 10) gives an offset of
            // (10, 0). With pt (40, -10) and move (60, 80) the new pivot is (90, 70), which puts
            // the centre at (100, 70).
            PointF finalPivot = new PointF(pt.X - distancePivotToCenterBoundsX + moveVector.X, pt.Y - distancePivotToCenterBoundsY + moveVector.Y);

          

            // Undo action
            GH_PivotAction act = new GH_PivotAction(obj);
            // The action is built before the pivot changes, so it is created from the object while
            // it still holds its old pivot.
            if (moveObjectsUndoRecord != null)
                moveObjectsUndoRecord.AddAction(act);



            // Update position
            obj.Attributes.Pivot = finalPivot;
            // Expiring and then performing the layout recomputes the bounds around the new pivot.
            obj.Attributes.ExpireLayout();
            obj.Attributes.PerformLayout();




            return act;


        }

        /// <summary>
        /// Takes the smallest X and the smallest Y separately, so the corner need not be one of the
        /// points. The list must not be empty.
        /// </summary>
        static PointF GetPtsCorner(List<PointF> pts)
        {
            float minX = pts.Min(s => s.X);
            float minY = pts.Min(s => s.Y);

            PointF corner = new PointF(minX, minY);

            return corner;
        }

        /// <summary>
        /// Returns the smallest bounds-centre X and the smallest bounds-centre Y, taken
        /// independently. For example, centres (100, 80) and (150, 50) give (100, 50).
        /// </summary>
        static PointF GetPivotCorner(List<IGH_DocumentObject> objs)
        {
            // Find the most upper left corner on the rectangle
            // Bounds is used instead of pivot
            List<float> valuesX = new List<float>();
            List<float> valuesY = new List<float>();


            foreach (IGH_DocumentObject o in objs)
            {
                RectangleF bounds = o.Attributes.Bounds;
                valuesX.Add(bounds.Location.X + (bounds.Width / 2));
                valuesY.Add(bounds.Location.Y + (bounds.Height / 2));
            }

            var minX = valuesX.Min();
            var minY = valuesY.Min();
            PointF pivotLocation = new PointF(minX, minY);

            return pivotLocation;


        }
    }
}
