using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;

namespace HF_TidyCanvas.Classes
{
    /// <summary>
    /// Walks the connections among the selected objects to find roots and ends and to assign depth
    /// levels. It also reselects objects in level order.
    /// </summary>
    public class HF_DepthFirstSearch
    {
        private List<IGH_DocumentObject> SelectedObjects { get; set; }
        private List<IGH_DocumentObject> AllObjects { get; set; }
        public GH_Document GrasshopperDocument;


        public HF_DepthFirstSearch(GH_Document doc)
        {
            GrasshopperDocument = doc;
            SelectedObjects = GrasshopperDocument.SelectedObjects();
            AllObjects = GrasshopperDocument.Objects.ToList();
        }

        /// <summary>
        /// When no document is given, AllObjects stays empty, so GetParents and GetChildren with
        /// onlySelected false find nothing. SelectObjects and the sorts also need the document.
        /// </summary>
        public HF_DepthFirstSearch(List<IGH_DocumentObject> objs, GH_Document doc = null)
        {
            SelectedObjects = objs;

            AllObjects = new List<IGH_DocumentObject>();
            if (doc != null)
            {
                GrasshopperDocument = doc;
                AllObjects = GrasshopperDocument.Objects.ToList();
            }
                
        }

        /// <summary>
        /// Counts the selected parents of each selected object. TopologicalSort uses these counts
        /// as remaining in-degrees and changes them as it runs.
        /// </summary>
        public Dictionary<IGH_DocumentObject, int> SetSelectedInputs()
        {
            Dictionary<IGH_DocumentObject, int> inputCounts = new Dictionary<IGH_DocumentObject, int>();

            // Iterate over all selected objects
            foreach (var obj in SelectedObjects)
            {
                // Count their inputs
                var numInputs = GetParents(obj).Count();
                if (!inputCounts.ContainsKey(obj))
                    // and set them as value in our dictionary
                    inputCounts.Add(obj, numInputs);

            }

            return inputCounts;
        }

        /// <summary>
        /// Uses the document's current selection, not SelectedObjects, so it needs a document and
        /// reflects any selection changes made since construction.
        /// </summary>
        public Dictionary<IGH_DocumentObject, int> SetSelectedOutputs()
        {
            Dictionary<IGH_DocumentObject, int> outputCounts = new Dictionary<IGH_DocumentObject, int>();

            // Iterate over all selected objects
            foreach (var obj in GrasshopperDocument.SelectedObjects())
            {
                // Count their outputs
                var numOutputs = GetChildren(obj).Count();
                if (!outputCounts.ContainsKey(obj))
                    // and set them as value in our dictionary
                    outputCounts.Add(obj, numOutputs);
           
            }

            return outputCounts;
        }

        /// <summary>
        /// Decrements each parent's remaining output count and hands a parent to the next,
        /// shallower level once its count reaches zero. additionalEnds brings in extra objects at
        /// the level stored with them. TopoSort must already contain every end, because the indexer
        /// throws on a missing key.
        /// </summary>
        public void ReverseTopologicalSort(Dictionary<IGH_DocumentObject, int> outputs, List<IGH_DocumentObject> ends, Dictionary<IGH_DocumentObject, int> TopoSort, int currentLevel, Dictionary<IGH_DocumentObject, int> additionalEnds, int limit)
        {
            // This is were we will store the components that are ready for the next bfs step
            // This method is recursive, so it start getting its values from the bottom to the top
            // at first bottom level (currentLevel - 1) are all those non selected components (additionals list)
            // the second level up are the true ends.
            // The second we filled the ends, its elements starts to increment/decrement their outputs
            // in switch we will store those to pass them when the next level
            List<IGH_DocumentObject> switcher = new List<IGH_DocumentObject>();


            // This appends to the caller's list, so the ends list passed in is changed.
            ends.AddRange(additionalEnds.Where(a => a.Value == currentLevel).Select(a => a.Key));


            foreach (var obj in ends)
            {               
                // Set a new depth for our end
                // This is due to the possibility if end is a secondary
                // because it directly related to an original end
                if (TopoSort[obj] < currentLevel)
                    TopoSort[obj] = currentLevel;

                // Get its parents (our end previous layer)
                var inputs = GetParents(obj);

                // Iterate over parents
                foreach (var parent in inputs)
                {
                    // Parents outside the outputs dictionary are skipped, so they never drive
                    // level propagation.
                    if (!outputs.ContainsKey(parent))
                        continue;

                    // Decrement amount of outputs of the parents
                    outputs[parent]--;

                    // If after decrement they are equal to 0, they are ready for next layer
                    // Add them to switcher, as they will be our next ends
                    if (outputs[parent] == 0)
                        switcher.Add(parent);

                }
            }

            // keep iterating if this is not the last layer
            if (switcher.Count > 0 && currentLevel > 0)
                ReverseTopologicalSort(outputs, switcher, TopoSort, currentLevel - 1, additionalEnds, limit);

            // Limit is the number of the tree branches found, in other words the longest
            // distance from all roots to the end. 

            // Once we reached that point, we can finally select objects:
            // This order is chronological.
            // objects can only be selected once we arrived to the last layer, without being deselected before
            if (currentLevel == limit)
            {
                // The deepest recursive call runs first, so this selection happens at limit before
                // any shallower level finishes.
                GrasshopperDocument.DeselectAll();
                SelectObjects(ends.ToArray());
            }

        }

        /// <summary>
        /// Assigns levels from the roots down, Kahn style. An object is queued once all of its
        /// selected parents have been visited. TopoSort.Add throws if an object is reached twice,
        /// and an object that lies in a cycle never reaches zero, so it never gets a level.
        /// </summary>
        public void TopologicalSort(Dictionary<IGH_DocumentObject, int> inputs, List<IGH_DocumentObject> roots, Dictionary<IGH_DocumentObject, int> TopoSort, int currentLevel, int limit)
        {
            List<IGH_DocumentObject> switcher = new List<IGH_DocumentObject>();

            foreach (var obj in roots)
            {
                // Set now the depth of our root as our level
                TopoSort.Add(obj, currentLevel);

                // Get its childrens
                var outputs = GetChildren(obj);

                // Iterate over childrens
                foreach (var children in outputs)
                {
                    // Decrease inputs
                    inputs[children]--;

                    // if after decreasing the result is zero, store it for next layer
                    if (inputs[children] == 0)
                        switcher.Add(children);
                }
            }


            // continue this until there is more layers
            if (switcher.Count > 0 && currentLevel < limit)
                TopologicalSort(inputs, switcher, TopoSort, currentLevel + 1, limit);

            // Once we reached the end, we can finally select nodes.
            // First this must happen in the root layer. Because
            // we are building layers each time now is a deeper node.
            // This order is chronological.
            // objects can only be selected once we arrived to the last layer, without being deselected before
            if (currentLevel == limit)
            {
                GrasshopperDocument.DeselectAll();
                SelectObjects(roots.ToArray());
            }
        }

        /// <summary>
        /// An end has at least one selected parent and no selected children. Objects with no
        /// selected connections at all are not counted as ends.
        /// </summary>
        public List<IGH_DocumentObject> FindAllSelectedEnd()
        {
            // This list will have the ends of our graph
            List<IGH_DocumentObject> ends = new List<IGH_DocumentObject>();

            // Get Selected objects, for each one of them
            foreach (var obj in GrasshopperDocument.SelectedObjects())
            {
                // False for default
                bool end = false;

                // True for no parents or no childrens
                bool noSelectedParent = true, noSelectedChildren = true;

                // Check if there are parent in selection
                if (this.GetParents(obj).Any())
                    noSelectedParent = false;

                // Check if there are children in selection
                if (this.GetChildren(obj).Any())
                    noSelectedChildren = false;


                // Check if its in the end
                if (!noSelectedParent & noSelectedChildren)
                    end = true;

                if (end)
                    // Add to ends list
                    ends.Add(obj);


            }

            // Return the ends
            return ends;

        }



        /// <summary>
        /// Every selected object without selected parents is a root, including isolated ones.
        /// </summary>
        public List<IGH_DocumentObject> FindAllSelectedRoot()
        {
            // This list will have the roots of our graph
            List<IGH_DocumentObject> roots = new List<IGH_DocumentObject>();

            // Get Selected objects, for each one of them
            foreach (var obj in SelectedObjects)
            {
                // False for default
                bool root = false;

                // True for no parents
                bool noSelectedParent = true;

                // Check if there are parent in selection
                if (this.GetParents(obj).Any())
                    noSelectedParent = false;

                // Check if its a root
                if (noSelectedParent)
                    root = true;

                if (root)
                    // Add to roots list
                    roots.Add(obj);


            }

            // Return the roots
            return roots;

        }

        /// <summary>
        /// Roots here are selected objects that have no selected parents but do have parents
        /// somewhere in the document.
        /// </summary>
        public List<IGH_DocumentObject> FindAllChimneyRoot()
        {
            // This list will have the roots of our graph
            List<IGH_DocumentObject> roots = new List<IGH_DocumentObject>();

            // Get Selected objects, for each one of them
            foreach (var obj in SelectedObjects)
            {
                // False for default
                bool root = false;

                bool noSelectedParents = !GetParents(obj).Any();
                bool noParents = !GetParents(obj, false).Any();

                // Check if its a root
                if (noSelectedParents && !noParents)
                    root = true;

                if (root)
                    // Add to roots list
                    roots.Add(obj);

            }

            // Return the roots
            return roots;

        }

        /// <summary>
        /// Returns one entry per connecting wire, so duplicates are possible. Parameters nested
        /// inside a component are reported as that component. Objects that are neither components
        /// nor parameters have no parents.
        /// </summary>
        public List<IGH_DocumentObject> GetParents(IGH_DocumentObject obj, bool onlySelected = true)
        {
            List<IGH_DocumentObject> ReturnList = new List<IGH_DocumentObject>();

            IGH_DocumentObject top = null;

            // Component have a collection of params
            if (obj is GH_Component)
            {
                GH_Component component = obj as GH_Component;

                // Iterate for each parameter of component
                foreach (IGH_Param p in component.Params.Input)
                {
                    // Iterate for each parameter source
                    foreach (IGH_Param source in p.Sources)
                    {
                        // We want to get top parameters
                        // Component > Topparam > Topparam.sources > sourceParam > sourceparam parent = source parent

                        // Get the top most object of the param. Params that are nested will return the object that holds them
                        top = GetTopLevel(source);

                        // If the option to get only selected parents is active check if it's in selected objects
                        bool valid = onlySelected ? SelectedObjects.Contains(top) : AllObjects.Contains(top);

                        // If valid, add it in our return list
                        if (valid)
                            ReturnList.Add(top);

                    }
                }
            }
            else if (obj is IGH_Param)
            {
                // Param case, top most means the object prior its sources

                IGH_Param param = obj as IGH_Param;

                // Iterate for each parameter source
                foreach (IGH_Param source in param.Sources)
                {
                    // Get the top most object of the param. Params that are nested will return the object that holds them. 
                    //Therefore the returned is returning the parent of source, which represents the parent of our initial object.
                    top = GetTopLevel(source);

                    // If the option to get only selected parents is active check if it's in selected objects
                    bool valid = onlySelected ? SelectedObjects.Contains(top) : AllObjects.Contains(top);

                    // If valid, add it in our return list
                    if (valid)
                        ReturnList.Add(top);
                }
            }

            return ReturnList;
        }
     
        /// <summary>
        /// Mirrors GetParents on the recipient side, with the same duplicate and nesting rules.
        /// </summary>
        public List<IGH_DocumentObject> GetChildren(IGH_DocumentObject obj, bool onlySelected = true)
        {
            List<IGH_DocumentObject> ReturnList = new List<IGH_DocumentObject>();

            //IGH_Param.Recipients è da lavorare solo sui parametri, non sui componenti.
            if (obj is GH_Component)
            {
                // Component case
                GH_Component component = obj as GH_Component;

                foreach (IGH_Param p in component.Params.Output)
                {
                    // Iterate for each parameter recipient
                    foreach (IGH_Param recipient in p.Recipients)
                    {
                        // We want to get top parameters
                        // Component inputs > Topparam > Topparam.recipient > recipientParam > recipientparam parent = recipient parent

                        // Get the top most object of the param. Params that are nested will return the object that holds them
                        var top = GetTopLevel(recipient);

                        // If the option to get only selected parents is active check if it's in selected objects
                        bool valid = onlySelected ? SelectedObjects.Contains(top) : AllObjects.Contains(top);

                        // If valid, add it in our return list
                        if (valid)
                            ReturnList.Add(top);
                    }



                }
            }
            else if (obj is IGH_Param)
            {
                // Param case, top most means the object such as the param outputs

                IGH_Param param = obj as IGH_Param;

                // Iterate for each parameter recipient
                foreach (IGH_Param recipient in param.Recipients)
                {
                    // Get the top most object of the param. Params that are nested will return the object that holds them
                    var top = GetTopLevel(recipient);

                    // If the option to get only selected parents is active check if it's in selected objects
                    bool valid = onlySelected ? SelectedObjects.Contains(top) : AllObjects.Contains(top);

                    // If valid, add it in our return list
                    if (valid)
                        ReturnList.Add(top);
                }
            }

            return ReturnList;
        }

        /// <summary>
        /// Parameters attached to a component resolve to the component that owns them.
        /// </summary>
        public IGH_DocumentObject GetTopLevel(IGH_Param param)
        {
            // If is Top Level, does not need to get more information
            // e.g.  numberParam can't have more levels than Top
            if (param.Attributes.IsTopLevel)
            {
                return param;
            }
            else
            {
                return param.Attributes.GetTopLevel.DocObject;
            }
        }

        public void SelectObject(IGH_DocumentObject obj, bool addSelection = true)
        {
            GH_RelevantObjectData c = new GH_RelevantObjectData(obj.Attributes.Pivot);
            c.CreateObjectData(obj);
            // Adding to the selection keeps current items, while replacing clears the selection
            // first.
            GrasshopperDocument.Select(c, addSelection, !addSelection);
        }

        /// <summary>
        /// With addSelection false, every item replaces the last one, so only the final item stays
        /// selected.
        /// </summary>
        public void SelectObjects(IGH_DocumentObject[] obj, bool addSelection = true)
        {
            foreach (var item in obj)
            {
                GH_RelevantObjectData c = new GH_RelevantObjectData(item.Attributes.Pivot);
                c.CreateObjectData(item);
                GrasshopperDocument.Select(c, addSelection, !addSelection);
            }

           

        }

        public class Node<T>
        {
            public T content { get; set; }

            public int Level { get; set; }

            public int Group { get; set; }

            /// The node childrens.
            public Node<T>[] Children { get; set; }

            public Node<T>[] Parents { get; set; }
        }

        public class DAG<T>
        {
            public Node<T>[] roots { get; set; }

            public int Group { get; set; }

           
        }




    }
}
