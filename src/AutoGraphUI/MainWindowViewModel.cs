using System.Collections.Generic;
using GraphShape.Algorithms.Layout;

namespace AutoGraphUI
{
    /// <summary>
    /// The graph of the selected objects and the layout settings that the window shows.
    /// </summary>
    public class MainWindowViewModel
    {
        /// <summary>
        /// Each edge string is "source object,target object,source parameter,target parameter";
        /// an edge is added only when both of its objects are vertices.
        /// </summary>
        public MainWindowViewModel(List<PocVertex> vertices, List<string> edges)
        {
            Graph = new PocGraph();
            Graph.AddVertexRange(vertices);
            foreach (string edge in edges)
            {
                string[] parts = edge.Split(',');
                PocVertex source = vertices.Find(v => v.ID == parts[0]);
                PocVertex target = vertices.Find(v => v.ID == parts[1]);
                if (source != null && target != null)
                    Graph.AddEdge(new PocEdge(Graph.EdgeCount.ToString(), source, target, parts[2], parts[3]));
            }
        }

        public PocGraph Graph { get; }

        public string LayoutAlgorithmType { get; set; } = "Sugiyama";

        public ILayoutParameters LayoutParameters { get; set; } = new SugiyamaLayoutParameters { Direction = LayoutDirection.TopToBottom, EdgeRouting = SugiyamaEdgeRouting.Orthogonal };

        public int PositionMode { get; set; } = -1;

        public double RowSpacing { get; set; } = 100;
    }
}
