/*
 * Gives the description parameter a free-floating box whose double-click opens the owner's
 * nickname editor on the clicked canvas.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Attributes;

namespace AutoGraph.Component.Parameter
{
    /// <summary>
    /// The description's attributes: a double-click opens its text editor.
    /// </summary>
    public class Parameter_AG_GenericAttributes : GH_FloatingParamAttributes
    {
        public Parameter_AG_GenericAttributes(Parameter_AG_Generic owner) : base(owner)
        {
        }

        /// <summary>
        /// The cast holds for attributes built through this constructor, which accepts only a
        /// Parameter_AG_Generic owner.
        /// </summary>
        public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            ((Parameter_AG_Generic)Owner).NewTextEditor(sender);
            return GH_ObjectResponse.Handled;
        }
    }
}
