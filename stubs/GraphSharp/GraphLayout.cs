// Stand-in for the GraphSharp WPF graph layout control: only what the plug-in calls.
// Vertex positions and edge routes come from the GraphShape package.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GraphShape.Algorithms.EdgeRouting;
using GraphShape.Algorithms.Layout;
using QuikGraph;

namespace GraphSharp.Controls
{
    /// <summary>Draws one edge as a line from its source through its route points to its target.</summary>
    public class EdgeControl : ContentControl
    {
        private Point[] routePoints = new Point[0];

        /// <summary>
        /// This stub fixes each edge's end points as plain points when it is built; in GraphSharp,
        /// an edge's Source and Target are the vertex controls it joins.
        /// </summary>
        public EdgeControl(Point source, Point target)
        {
            Source = source;
            Target = target;
            Content = new Polyline { Stroke = Brushes.Black };
            RoutePoints = routePoints;
        }

        public Point Source { get; }
        public Point Target { get; }

        public Point[] RoutePoints
        {
            get => routePoints;
            set
            {
                routePoints = value ?? new Point[0];
                ((Polyline)Content).Points = new PointCollection(new[] { Source }.Concat(routePoints).Concat(new[] { Target }));
            }
        }
    }

    /// <summary>
    /// Lays out its graph with the named GraphShape algorithm and draws each vertex as a labelled box
    /// at its laid-out centre and each edge as an EdgeControl.
    /// </summary>
    public class GraphLayout<TVertex, TEdge, TGraph> : Canvas
        where TVertex : class
        where TEdge : IEdge<TVertex>
        where TGraph : class, IBidirectionalGraph<TVertex, TEdge>
    {
        private readonly Dictionary<TEdge, EdgeControl> edgeControls = new Dictionary<TEdge, EdgeControl>();
        private TGraph graph;

        public TGraph Graph
        {
            get => graph;
            set { graph = value; Relayout(); }
        }

        public string LayoutAlgorithmType { get; set; } = "Sugiyama";

        public ILayoutParameters LayoutParameters { get; set; }

        /// <summary>The laid-out centre of each vertex.</summary>
        public Dictionary<TVertex, Point> VertexPositions { get; } = new Dictionary<TVertex, Point>();

        public EdgeControl GetEdgeControl(TEdge edge)
        {
            return edgeControls.TryGetValue(edge, out var control) ? control : null;
        }

        protected virtual Size GetVertexSize(TVertex vertex) => new Size(60, 30);

        public void Relayout()
        {
            Children.Clear();
            VertexPositions.Clear();
            edgeControls.Clear();
            if (graph == null) return;
            var sizes = graph.Vertices.ToDictionary(v => v, v => new GraphShape.Size(GetVertexSize(v).Width, GetVertexSize(v).Height));
            var positions = graph.Vertices.ToDictionary(v => v, v => new GraphShape.Point());
            var context = new LayoutContext<TVertex, TEdge, TGraph>(graph, positions, sizes, LayoutMode.Simple);
            var algorithm = new StandardLayoutAlgorithmFactory<TVertex, TEdge, TGraph>().CreateAlgorithm(LayoutAlgorithmType, context, LayoutParameters);
            algorithm.Compute();
            foreach (var pair in algorithm.VerticesPositions) VertexPositions[pair.Key] = new Point(pair.Value.X, pair.Value.Y);
            var routes = (algorithm as IEdgeRoutingAlgorithm<TVertex, TEdge, TGraph>)?.EdgeRoutes;
            foreach (var edge in graph.Edges)
            {
                var control = new EdgeControl(VertexPositions[edge.Source], VertexPositions[edge.Target]);
                if (routes != null && routes.TryGetValue(edge, out var route) && route != null)
                    control.RoutePoints = route.Select(p => new Point(p.X, p.Y)).ToArray();
                edgeControls[edge] = control;
                Children.Add(control);
            }
            foreach (var vertex in graph.Vertices)
            {
                var size = GetVertexSize(vertex);
                var box = new Border { Width = size.Width, Height = size.Height, BorderBrush = Brushes.Black, BorderThickness = new Thickness(1), Background = Brushes.White, Child = new TextBlock { Text = vertex.ToString() } };
                SetLeft(box, VertexPositions[vertex].X - size.Width / 2);
                SetTop(box, VertexPositions[vertex].Y - size.Height / 2);
                Children.Add(box);
            }
        }
    }
}
