// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
using System;
using System.Drawing;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
    public interface IGH_Attributes
    {
        PointF Pivot { get; set; }
        RectangleF Bounds { get; set; }
        bool Selected { get; set; }
        bool IsTopLevel { get; }
        IGH_Attributes GetTopLevel { get; }
        IGH_DocumentObject DocObject { get; }
        void ExpireLayout();
        void PerformLayout();
        void RenderToCanvas(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel);
        GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e);
    }
}

namespace Grasshopper.Kernel.Attributes
{
    /// <summary>Position, bounds laid out from the pivot, selection, drawing and mouse responses.</summary>
    public abstract class GH_Attributes<T> : IGH_Attributes where T : IGH_DocumentObject
    {
        protected GH_Attributes(T owner)
        {
            Owner = owner;
        }

        public T Owner { get; }
        public IGH_DocumentObject DocObject => Owner;
        public PointF Pivot { get; set; }
        public RectangleF Bounds { get; set; }
        public bool Selected { get; set; }
        public virtual bool IsTopLevel => true;
        public virtual IGH_Attributes GetTopLevel => this;

        public void ExpireLayout()
        {
        }

        public void PerformLayout()
        {
            Layout();
        }

        protected abstract void Layout();

        public void RenderToCanvas(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            Render(canvas, graphics, channel);
        }

        /// <summary>Draws the bounds as a capsule with the nickname on the objects channel.</summary>
        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            // The channel argument is ignored, so one call draws the whole capsule; Grasshopper
            // renders in several channels, such as groups, wires and objects, and each draws its
            // own part.
            var box = GH_Convert.ToRectangle(Bounds);
            using (var capsule = GH_Capsule.CreateTextCapsule(box, box, GH_Palette.Normal, Owner.NickName, 3, 0))
                capsule.Render(graphics, Selected, false, false);
        }

        public virtual GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
    }

    /// <summary>A free parameter: a box around its pivot, wide enough for its nickname.</summary>
    public class GH_FloatingParamAttributes : GH_Attributes<IGH_Param>
    {
        public GH_FloatingParamAttributes(IGH_Param owner) : base(owner)
        {
        }

        protected override void Layout()
        {
            // The width is estimated at 7 units per character, with a minimum of 50; Grasshopper
            // measures the nickname with its font.
            float width = Math.Max(50, 7 * Owner.NickName.Length + 12);
            Bounds = new RectangleF(Pivot.X - width / 2, Pivot.Y - 10, width, 20);
        }
    }

    /// <summary>A component's parameter, placed by the component's layout.</summary>
    public class GH_LinkedParamAttributes : GH_Attributes<IGH_Param>
    {
        private readonly IGH_Attributes parent;

        public GH_LinkedParamAttributes(IGH_Param owner, IGH_Attributes parent) : base(owner)
        {
            this.parent = parent;
        }

        public override bool IsTopLevel => false;
        public override IGH_Attributes GetTopLevel => parent;

        protected override void Layout()
        {
        }
    }

    /// <summary>A body around the pivot with the inputs stacked on its left and the outputs on its right.</summary>
    public class GH_ComponentAttributes : GH_Attributes<IGH_Component>
    {
        public const float Row = 20, ParamWidth = 30, BodyWidth = 50;

        public GH_ComponentAttributes(IGH_Component owner) : base(owner)
        {
        }

        protected override void Layout()
        {
            int rows = Math.Max(1, Math.Max(Owner.Params.Input.Count, Owner.Params.Output.Count));
            float width = BodyWidth + 2 * ParamWidth;
            // The body is always 110 wide whatever the parameter names; Grasshopper sizes a
            // component from its names and icon.
            Bounds = new RectangleF(Pivot.X - width / 2, Pivot.Y - rows * Row / 2, width, rows * Row);
            LayoutParams(Owner.Params.Input, Bounds.Left);
            LayoutParams(Owner.Params.Output, Bounds.Right - ParamWidth);
        }

        private void LayoutParams(System.Collections.Generic.List<IGH_Param> parameters, float left)
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                var attributes = parameters[i].Attributes;
                attributes.Bounds = new RectangleF(left, Bounds.Top + i * Row, ParamWidth, Row);
                attributes.Pivot = new PointF(left + ParamWidth / 2, Bounds.Top + (i + 0.5f) * Row);
            }
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);
            // A component whose last solve threw is tinted red, with the message under it.
            var error = (Owner as GH_Component)?.RuntimeError;
            if (error != null)
            {
                using (var brush = new SolidBrush(Color.FromArgb(120, Color.Red))) graphics.FillRectangle(brush, Bounds);
                graphics.DrawString(error, SystemFonts.DefaultFont, Brushes.DarkRed, Bounds.Left, Bounds.Bottom + 2);
            }
            foreach (var param in Owner.Params.Input) graphics.DrawString(param.NickName, SystemFonts.DefaultFont, Brushes.Black, param.Attributes.Bounds.Location);
            foreach (var param in Owner.Params.Output) graphics.DrawString(param.NickName, SystemFonts.DefaultFont, Brushes.Black, param.Attributes.Bounds.Location);
        }
    }
}
