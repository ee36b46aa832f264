/*
 * Holds one canvas object for the layout graph, parsing its size figures from strings when it is
 * built.
 */
namespace AutoGraphUI
{
    /// <summary>
    /// A canvas object in the layout graph, with its canvas size.
    /// </summary>
    public class PocVertex
    {
        public PocVertex(string id, string nickName, string height, string width, string halfHeight, string centerPivot, bool clearance)
        {
            ID = id;
            NickName = nickName;
            // double.Parse uses the current culture and throws on text that is not a number, so
            // one bad size stops the vertex from being built.
            Height = double.Parse(height);
            Width = double.Parse(width);
            HalfHeight = double.Parse(halfHeight);
            CenterPivot = double.Parse(centerPivot);
            Clearance = clearance;
        }

        public string ID { get; }
        public string NickName { get; }
        public double Height { get; }
        public double Width { get; }
        public double HalfHeight { get; }
        public double CenterPivot { get; }
        public bool Clearance { get; }

        /// <summary>
        /// The nickname is the label drawn inside the vertex's box in the layout window.
        /// </summary>
        public override string ToString()
        {
            return NickName;
        }
    }
}
