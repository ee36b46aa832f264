/*
 * An abstract Grasshopper component and its attributes, which together add a clickable "Activate"
 * strip below the component body. Layout enlarges the bounds to make room for the strip. Render
 * draws it grey while idle and white while pressed. A left press inside the strip sets Activate.
 * Releasing inside it expires the owner's solution and then clears the flag. Subclasses call
 * ButtonActivate while solving to learn whether the button started the solve.
 */
using System;
using Grasshopper.Kernel;

namespace HF_TidyCanvas.Classes
{
    #region HF_ButtonComponent

    /// <summary>
    /// Abstract class for generating a button component
    /// </summary>
    public abstract class HF_ButtonComponent : GH_Component
    {
        public HF_ButtonComponent(string name, string nickname, string description, string category, string subCategory) : base(name, nickname, description, category, subCategory)
        {
        }

        protected abstract override void 
            RegisterInputParams(GH_InputParamManager pManager);

        protected abstract override void 
            RegisterOutputParams(GH_OutputParamManager pManager);

        public abstract override Guid ComponentGuid { get; }

         /// <summary>
         /// Returns false whenever the attributes are not an AttributesButton, so a subclass that
         /// installs other attributes never sees the button as pressed.
         /// </summary>
         protected bool ButtonActivate()
         {
             var buttonSettings = m_attributes as AttributesButton;
             if (buttonSettings != null)
                 return buttonSettings.Activate;
             return false;

             
         }
        #region CreateAttributes

        /// <summary>
        /// Installs the button attributes, so the flag and the strip that ButtonActivate depends on
        /// exist.
        /// </summary>
        public override void CreateAttributes()
        {
            m_attributes = new AttributesButton(this);
        }
        #endregion
    }
    #endregion



    #region AttributesButton

    /// <summary>
    /// Class for defining what the ButtonComponent is attributts
    /// </summary>
    public class AttributesButton : Grasshopper.Kernel.Attributes.GH_ComponentAttributes
    {
        #region Properties

        /// <summary>
        /// Bool to know if the button has been activated
        /// </summary>
        public bool Activate { get; set; }
        #endregion

        #region Constructor

        public AttributesButton(GH_Component owner) : base(owner)
        {
            // Starts idle, so the first render draws the grey capsule.
            Activate = false;
        }
        #endregion

        /// <summary>
        /// Layout settings for the properties
        /// </summary>
        protected override void Layout()
        {
            base.Layout();

            // Runs after base.Layout so it extends the bounds the base has already computed. For
            // example, a height of 60 at Y=100 becomes 82, with its bottom at 182.
            System.Drawing.Rectangle rec0 = Grasshopper.Kernel.GH_Convert.ToRectangle(Bounds);
            rec0.Height += 22;

            // Rectangle is a struct, so rec1 is a separate copy. Continuing the example, it spans
            // Y 160 to 182, and after Inflate(-2, -2) it spans Y 162 to 180 and is 4 narrower.
            System.Drawing.Rectangle rec1 = rec0;
            rec1.Y = rec1.Bottom - 22;
            rec1.Height = 22;
            rec1.Inflate(-2, -2);

            // Both results must be stored back, because rec0 and rec1 are local copies.
            Bounds = rec0;
            ButtonBounds = rec1;
        }

        /// <summary>
        /// Private properties for the attributes
        /// </summary>
        private System.Drawing.Rectangle ButtonBounds { get; set; }

        /// <summary>
        /// Rendering the user experience
        /// </summary>
        /// <param name="canvas"> the GH_Canvas</param>
        /// <param name="graphics"> the graphics</param>
        /// <param name="channel"> the chanel</param>
        protected override void Render(Grasshopper.GUI.Canvas.GH_Canvas canvas, System.Drawing.Graphics graphics, Grasshopper.GUI.Canvas.GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);

            // Draws only on the Objects channel, so the capsule is painted once per redraw and not
            // on every channel pass.
            if (channel == Grasshopper.GUI.Canvas.GH_CanvasChannel.Objects)
            {
                Grasshopper.GUI.Canvas.GH_Capsule button;
                if (!Activate)
                    button = Grasshopper.GUI.Canvas.GH_Capsule.CreateTextCapsule(ButtonBounds, ButtonBounds, Grasshopper.GUI.Canvas.GH_Palette.Grey, "Activate", 2, 0);
                else
                    button = Grasshopper.GUI.Canvas.GH_Capsule.CreateTextCapsule(ButtonBounds, ButtonBounds, Grasshopper.GUI.Canvas.GH_Palette.White, "Activate", 2, 0);
                button.Render(graphics, Selected, Owner.Locked, false);
                // A new capsule is built on every render, so each one is disposed straight after
                // drawing.
                button.Dispose();
            }
        }

        /// <summary>
        /// Mouse up on the button action
        /// </summary>
        public override Grasshopper.GUI.Canvas.GH_ObjectResponse RespondToMouseUp(Grasshopper.GUI.Canvas.GH_Canvas sender, Grasshopper.GUI.GH_CanvasMouseEvent e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // The integer rectangle is converted to RectangleF so it can be tested against the
                // float canvas location.
                if (((System.Drawing.RectangleF)ButtonBounds).Contains(e.CanvasLocation))
                {
                    Owner.ExpireSolution(true);
                    // Activate is cleared only after ExpireSolution(true) returns, so a solve run
                    // inside that call still reads ButtonActivate as true.
                    Activate = false;
                    sender.Refresh();
                    return Grasshopper.GUI.Canvas.GH_ObjectResponse.Release;
                }
                // A press released outside the button is dropped without a solve.
                if (Activate)
                {
                    Activate = false;
                    sender.Refresh();
                    return Grasshopper.GUI.Canvas.GH_ObjectResponse.Release;
                }
            }
            // Other mouse buttons fall through to the base handling, as do left releases that did
            // not begin on the button.
            return base.RespondToMouseUp(sender, e);
        }

        /// <summary>
        /// Mouse down on the button action
        /// </summary>
        public override Grasshopper.GUI.Canvas.GH_ObjectResponse RespondToMouseDown(Grasshopper.GUI.Canvas.GH_Canvas sender, Grasshopper.GUI.GH_CanvasMouseEvent e)
        {

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (((System.Drawing.RectangleF)ButtonBounds).Contains(e.CanvasLocation))
                {
                    // Returning Capture routes the later mouse up back to these attributes, even
                    // when it happens outside the strip, so the flag is always reset.
                    Activate = true;
                    sender.Refresh();
                    return Grasshopper.GUI.Canvas.GH_ObjectResponse.Capture;
                }
            }

            return base.RespondToMouseDown(sender, e);
        }
    }
    #endregion
}
