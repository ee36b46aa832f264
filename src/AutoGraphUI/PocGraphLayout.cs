using System.Windows;
using GraphSharp.Algorithms.Layout.Simple.Hierarchical;
using GraphSharp.Controls;

namespace AutoGraphUI
{
    /// <summary>
    /// Lays the graph out top to bottom; the canvas runs left to right, so each vertex takes its
    /// canvas width and height swapped.
    /// </summary>
    public class PocGraphLayout : GraphLayout<PocVertex, PocEdge, PocGraph>
    {
        public NodeAlignment HorNodeAlignment { get; set; } = NodeAlignment.Top;

        protected override Size GetVertexSize(PocVertex vertex)
        {
            return new Size(vertex.Height, vertex.Width);
        }
    }
}
