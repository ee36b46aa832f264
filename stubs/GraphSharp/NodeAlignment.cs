// Stand-in for the GraphSharp WPF graph layout control: only what the plug-in calls.
namespace GraphSharp.Algorithms.Layout.Simple.Hierarchical
{
    /// <summary>Where a node sits on its place in a layer.</summary>
    public enum NodeAlignment { Top, Left, Center, Right }
}
