/*
 * Declares an internal class that holds only an empty parameterless constructor.
 */
using Grasshopper.Kernel;
using GH_Canvas = Grasshopper.GUI.Canvas.GH_Canvas;
using Grasshopper.Kernel.Special;


namespace HF_TidyCanvas.Utilities
{
    class HF_ComponentRetrieval
    {
        #region Constructors
        public HF_ComponentRetrieval()
        {
        }
        #endregion


    }
}
