using QuikGraph;

namespace AutoGraphUI
{
    /// <summary>
    /// A wire in the layout graph, between the parameters that it joins on the canvas.
    /// </summary>
    public class PocEdge : Edge<PocVertex>
    {
        public PocEdge(string id, PocVertex source, PocVertex target, string sourceParam, string targetParam) : base(source, target)
        {
            ID = id;
            SourceParam = sourceParam;
            TargetParam = targetParam;
        }

        public string ID { get; }
        public string SourceParam { get; }
        public string TargetParam { get; }
    }

    public class PocGraph : BidirectionalGraph<PocVertex, PocEdge>
    {
    }
}
