/*
 * Collects the selected Grasshopper objects as a graph, shows it in a WPF layout window, and
 * applies the window's layout back onto the canvas. RunGraphTool builds the view model through
 * GetWindowViewModel, opens the window and wires its events. Each handler reads the window's Doc
 * and Vertices to map graph vertices back to document objects. Vertices carry an object's guid,
 * name and size, and edges are comma-separated guid strings, one for each wire from a source
 * parameter to a recipient. Changes made by Use This are grouped into one undo record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;


using Grasshopper.Kernel;
using Grasshopper.GUI.Canvas;


using Grasshopper.Kernel.Undo;
using Grasshopper.Kernel.Undo.Actions;
using Grasshopper.Kernel.Special;
using Grasshopper.GUI;
using AutoGraphUI;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;

using System.Windows.Ink;
using AutoGraphUI.Classes;
using static HF_TidyCanvas.Classes.HF_ComponentLayout;

namespace HF_TidyCanvas.Classes
{
    public class HF_CanvasGraph : HF_ParameterUtils
    {    
        public static GH_UndoRecord AddRoutePointsUndoRecord;
        public static MainWindow RunGraphTool(GH_Document doc)
        {
            // With no document, a warning is shown and null is returned, so the caller must handle
            // a null window.
            if(doc is null)
            {
                System.Windows.Forms.MessageBox.Show("This tool should be used in a document that contains at least one object", "Warning");
                return null;
            }

            // The view model is built before the window because the window takes it in its
            // constructor together with the document it will act on.
            MainWindowViewModel viewModel = GetWindowViewModel(doc);
            MainWindow mainWin = new MainWindow(viewModel, doc);
            mainWin.Show();

            //subscribe for button clicks
            mainWin.OnUseThisClicked -= new EventHandler<ButtonClickedEventArgs>(MainWindow_OnUseThis);
            // Removing each handler just before adding it leaves exactly one subscription per
            // event, so one click never runs a handler twice.
            mainWin.OnUseThisClicked += new EventHandler<ButtonClickedEventArgs>(MainWindow_OnUseThis);

            mainWin.OnUpdateClicked -= new EventHandler(MainWindow_OnUpdate);
            mainWin.OnUpdateClicked += new EventHandler(MainWindow_OnUpdate);

            mainWin.OnAlignParamsClicked -= new EventHandler(MainWindow_OnAlignParams);
            mainWin.OnAlignParamsClicked += new EventHandler(MainWindow_OnAlignParams);

            // Terminate function if the user opens a new file
            mainWin.OnDocContextChanged -= new EventHandler<GH_DocContextEventArgs>(MainWindow_Terminate);
            // The window is closed only when a document is loaded, since its Doc would then no
            // longer be the one shown on the canvas.
            mainWin.OnDocContextChanged += new EventHandler<GH_DocContextEventArgs>(MainWindow_Terminate);

            return mainWin;
        }

        /// <summary>
        /// Other context changes are ignored, so the window stays open for them.
        /// </summary>
        private static void MainWindow_Terminate(Object sender, GH_DocContextEventArgs e)
        {
            if (e.Context == GH_DocumentContext.Loaded)
            {
                MainWindow mainWindow = (MainWindow)sender;
                if (mainWindow != null)
                {
                    mainWindow.Close();
                }
            }
        }

        /// <summary>
        /// Turns the window's vertex names back into document objects, keeps only components, and
        /// hands them to the connection aligner.
        /// </summary>
        private static void MainWindow_OnAlignParams(object sender, EventArgs e)
        {
            MainWindow mainWindow = sender as MainWindow;
            var doc = mainWindow.Doc;
            var verticesNames = mainWindow.Vertices;
            var objs = GetObjectsFromVertices(verticesNames, doc);
            var comps = HF_ParameterUtils.GetComponentsFromObjects(objs);
            HF_AlignComponentParam.AlignComponentsConnections(comps,true);

        }


        /// <summary>
        /// Nodes and edges come from the same selection list, which is fetched once, so every
        /// vertex and edge refers to the same set of objects.
        /// </summary>
        private static MainWindowViewModel GetWindowViewModel(GH_Document doc)
        {
            var selectedObjects = HF_ParameterUtils.GetSelectedObjects(doc);
            var nodes = GraphNodes(selectedObjects);
            var edges = GraphEdges(selectedObjects);

            MainWindowViewModel viewModel = new MainWindowViewModel(nodes, edges);

            return viewModel;
        }

        /// <summary>
        /// Every pivot move and description change from one click goes into a single undo record,
        /// so one undo reverses the whole layout.
        /// </summary>
        private static void MainWindow_OnUseThis(object sender, ButtonClickedEventArgs e)
        {
            MainWindow mainWindow = sender as MainWindow;
            var doc = mainWindow.Doc;
            var layout = mainWindow.GraphLayedOut;
            var verticesNames = mainWindow.Vertices;
            
            PointF relativelayoutdimensions = new PointF();
            
                GH_UndoRecord UndoRecord = new GH_UndoRecord("Apply graph layout");
                // SetObjectsLocation fills relativelayoutdimensions through ref, and
                // InsertRouteDescriptions then uses it to place the descriptions.
                HF_ComponentLayout.SetObjectsLocation(verticesNames, doc, ref relativelayoutdimensions, layout.HorNodeAlignment, UndoRecord);
                // Descriptions are inserted only while the option is on and the window reports
                // none inserted yet, so repeated clicks do not add duplicates.
                if (!mainWindow.DescriptionsHaveBeenInserted && mainWindow.insertDescriptions)
                {
                    HF_ComponentLayout.InsertRouteDescriptions(mainWindow, relativelayoutdimensions, UndoRecord);
                }

                // When the option is off, descriptions already on the canvas are removed.
                if(!mainWindow.insertDescriptions)
                {
                    HF_ComponentLayout.RemoveRouteDescriptionsFromGraph(mainWindow);
                }
                // An undo record with no actions is not recorded, so a click that changes nothing
                // leaves no empty undo entry.
                if (UndoRecord.ActionCount > 0)
                    doc.UndoUtil.RecordEvent(UndoRecord);
            
            // The canvas is redrawn so that the moved objects appear at once.
            Grasshopper.Instances.ActiveCanvas.Refresh();

            // Only the button named UseLayoutClose closes the window, and the other button leaves
            // it open for further layouts.
            if(e.UIButton.Name == "UseLayoutClose")
            {
                mainWindow.Close();
            }

        }

        private static void MainWindow_OnUpdate(object sender, EventArgs e)
        {
            MainWindow mainWindow = sender as MainWindow;
            UpdateMainWindow(mainWindow);
        }

        /// <summary>
        /// Rebuilds the graph from the current selection but copies the algorithm type, its
        /// parameters, the position mode and the row spacing from the old view model, so the user's
        /// settings survive an update.
        /// </summary>
        private static void UpdateMainWindow(MainWindow mainWindow)
        {
            GH_Document doc = mainWindow.Doc;
            MainWindowViewModel oldViewModel = mainWindow.ViewModel; 
            MainWindowViewModel newViewModel = GetWindowViewModel(doc);

            newViewModel.LayoutAlgorithmType = oldViewModel.LayoutAlgorithmType;
            newViewModel.LayoutParameters = oldViewModel.LayoutParameters;
            newViewModel.PositionMode = oldViewModel.PositionMode;
            newViewModel.RowSpacing = oldViewModel.RowSpacing;

            mainWindow.ViewModel = newViewModel;
        }

        /// <summary>
        /// Builds one comma-separated node string for each selected object, in the format of
        /// GetNodeString.
        /// </summary>
        private static List<string> GraphNodes(GH_Document doc)
        {
            var nodes = new List<string>();
            var objects = GetSelectedObjects(doc);
            foreach (var obj in objects)
            {
                string objString = GetNodeString(obj);
                nodes.Add(objString);
            }
            return nodes;
        }

        /// <summary>
        /// Builds one vertex for each object in list order, and a null object adds a null vertex.
        /// </summary>
        private static List<AutoGraphUI.PocVertex> GraphNodes(List<IGH_DocumentObject> objects)
        {
            var nodes = new List<AutoGraphUI.PocVertex>();
            foreach (var obj in objects)
            {
                {
                    var vertex = GetVertexFromObject(obj);
                    nodes.Add(vertex);
                }
            }
            return nodes;
        }

        /// <summary>
        /// Transforms a Grasshopper Object to a vertex
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static PocVertex GetVertexFromObject(IGH_DocumentObject obj)
        {
            if (obj is null) return null;
            var guid = obj.InstanceGuid.ToString();
            string nickName = GetObjectNickName(obj);
            var layoutWidth = obj.Attributes.Bounds.Width.ToString();
            var layoutHeight = obj.Attributes.Bounds.Height.ToString();
            var pivot = obj.Attributes.Pivot;
            var rect = obj.Attributes.Bounds;
            // Bounds with Y 100 and height 40 give a center Y of 120, and a pivot Y of 110 then
            // gives a layoutCenterPivot of -10, the vertical offset from the center to the pivot.
            var center = new PointF(rect.Location.X + rect.Width / 2, rect.Location.Y + rect.Height / 2);
            var layoutHalfHeight = obj.Attributes.Bounds.Height.ToString();
            var layoutCenterPivot = (pivot.Y - center.Y).ToString(); // the distance between the pivot and the center of the rectangle
            var layoutClearance = DoesObjectNeedClearance(obj);

            var vertex = new AutoGraphUI.PocVertex(guid, nickName, layoutHeight, layoutWidth, layoutHalfHeight, layoutCenterPivot, layoutClearance);
            return vertex;
        }

        private static string GetNodeString(IGH_DocumentObject obj)
        {
            if (obj is null) return null;
            var guid = obj.InstanceGuid.ToString();
            string nickName = GetObjectNickName(obj);
            var layoutWidth = obj.Attributes.Bounds.Width.ToString();
            var layoutHeight = obj.Attributes.Bounds.Height.ToString();
            var pivot = obj.Attributes.Pivot;
            var rect = obj.Attributes.Bounds;
            var center = new PointF(rect.Location.X + rect.Width / 2, rect.Location.Y + rect.Height / 2);
            var layoutHalfHeight = obj.Attributes.Bounds.Height.ToString();
            var layoutCenterPivot = pivot.Y - center.Y; // the distance between the pivot and the center of the rectangle
            var layoutClearance = DoesObjectNeedClearance(obj);

            // The fields are, in order, guid, name, height, width, the value built as half height,
            // the pivot-to-center offset and the clearance flag; the last four are preceded by a
            // comma and a space.
            var nodeString = string.Format("{0},{1},{2},{3}, {4}, {5}, {6}", guid, nickName, layoutHeight, layoutWidth, layoutHalfHeight, layoutCenterPivot, layoutClearance.ToString());

            return nodeString;

        }

        /// <summary>
        /// Any IGH_Component needs clearance. Any other object needs it only when it is taller than
        /// 25, so a height of 25 gives false and a height of 30 gives true.
        /// </summary>
        private static bool DoesObjectNeedClearance(IGH_DocumentObject obj)
        {
            if(obj is IGH_Component)
            {
                return true;
            }
            else
            {
                if(obj.Attributes.Bounds.Height > 25)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private PointF GetObjectCenter(IGH_DocumentObject obj)
        {
            var rect = obj.Attributes.Bounds;
            var location = rect.Location;

            var center = new PointF(location.X + rect.Width / 2, location.Y + rect.Height / 2);
            return center;
        }
        /// <summary>
        /// The object's Name is used when its NickName is null or empty.
        /// </summary>
        private static string GetObjectNickName(IGH_DocumentObject obj)
        {
            var nickName = obj.NickName;
            if (string.IsNullOrEmpty(nickName)) nickName = obj.Name;
            return nickName;
        }

        /// <summary>
        /// Builds the edge strings of every selected object taken from the document; objects
        /// without outgoing wires add nothing.
        /// </summary>
        private static List<string> GraphEdges(GH_Document doc)
        {
            var edges = new List<string>();
            var objects = HF_ParameterUtils.GetSelectedObjects(doc);
            foreach (var obj in objects)
            {
                var objEdges = GetEdgeStrings(obj);
                if (objEdges.Count == 0) continue;
                else edges.AddRange(objEdges);
            }

            return edges;
        }

        /// <summary>
        /// Concatenates the edge strings of each object in list order; objects without outgoing
        /// wires add nothing.
        /// </summary>
        private static List<string> GraphEdges(List<IGH_DocumentObject> objects)
        {
            var edges = new List<string>();
            
            foreach (var obj in objects)
            {
                var objEdges = GetEdgeStrings(obj);
                if (objEdges.Count == 0) continue;
                else edges.AddRange(objEdges);
            }

            return edges;
        }

        /// <summary>
        /// Only outgoing wires are listed, so a wire between two selected objects appears once,
        /// from its source. Recipients are not checked against the selection, so an edge may lead
        /// to an unselected object. Objects that are neither a GH_Component nor an IGH_Param give
        /// no edges.
        /// </summary>
        private static List<string> GetEdgeStrings(IGH_DocumentObject obj)
        {
            var edges = new List<string>();

            if (obj is GH_Component)
            {
                var comp = obj as GH_Component;

                // A component gives one edge for each recipient of each output, with that output
                // parameter as the edge's source parameter.
                foreach (var output in comp.Params.Output)
                {
                    foreach (var recipient in output.Recipients)
                    {
                        IGH_DocumentObject target = GetTopLevel(recipient);
                        var edge = EdgeString(obj, target, output, recipient);
                        edges.Add(edge);
                    }
                }
            }
            else if (obj is IGH_Param)
            {
                var param = obj as IGH_Param;
                foreach (var recipient in param.Recipients)
                {
                    var target = GetTopLevel(recipient);
                    var edge = EdgeString(obj, target, param, recipient);
                    edges.Add(edge);
                }
            }

            return edges;
        }

        /// <summary>
        /// A parameter that belongs to a component is not top-level, so its owning component is
        /// returned. The edge target is therefore that component, while the parameter guid is still
        /// kept in the edge string.
        /// </summary>
        private static IGH_DocumentObject GetTopLevel(IGH_Param param)
        {
            if (param.Attributes.IsTopLevel) return param;
            else return param.Attributes.GetTopLevel.DocObject;
        }

        /// <summary>
        /// The fields are ordered source object, target object, source parameter, target parameter.
        /// For a standalone parameter source, the source object and source parameter carry the same
        /// guid.
        /// </summary>
        private static string EdgeString(IGH_DocumentObject fromObj, IGH_DocumentObject toObj, IGH_Param fromParm, IGH_Param toParm)
        {
            string sourceParam = fromParm.InstanceGuid.ToString();
            string targetParam = toParm.InstanceGuid.ToString();
            string sourceObj = fromObj.InstanceGuid.ToString();
            string targetObj = toObj.InstanceGuid.ToString();
            string edge = string.Format("{0},{1},{2},{3}", sourceObj, targetObj, sourceParam, targetParam);
            return edge;
        }
    }
}
