// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper
{
    public delegate void CanvasCreatedEventHandler(GH_Canvas canvas);

    /// <summary>The host's global state: the editor window and its canvas.</summary>
    public static class Instances
    {
        public static event CanvasCreatedEventHandler CanvasCreated;

        public static GH_DocumentEditor DocumentEditor { get; internal set; }

        public static GH_Canvas ActiveCanvas { get; internal set; }

        internal static void RaiseCanvasCreated(GH_Canvas canvas)
        {
            CanvasCreated?.Invoke(canvas);
        }
    }
}
