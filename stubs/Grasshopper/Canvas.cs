// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace Grasshopper.GUI.Canvas
{
    public enum GH_CanvasChannel { Objects }

    public enum GH_ObjectResponse { Ignore, Capture, Handled, Release }

    public enum GH_Palette { Normal, Grey, White }

    public enum GH_NamedViewType { Position, center }

    public class GH_Viewport
    {
        public PointF MidPoint { get; set; }
        public float Zoom { get; set; } = 1;
    }

    public class GH_CanvasDocumentChangedEventArgs : EventArgs
    {
        public GH_CanvasDocumentChangedEventArgs(GH_Document newDocument)
        {
            NewDocument = newDocument;
        }

        public GH_Document NewDocument { get; }
    }

    /// <summary>
    /// Paints the document's objects and wires through a viewport, and hands mouse clicks to the
    /// attributes under the cursor; a click they ignore selects, a right click shows the object's menu.
    /// </summary>
    public class GH_Canvas : Control
    {
        private GH_Document document;
        private IGH_Attributes captured;

        public GH_Canvas()
        {
            DoubleBuffered = true;
            BackColor = Color.FromArgb(210, 210, 210);
        }

        public event EventHandler<GH_CanvasDocumentChangedEventArgs> DocumentChanged;

        public GH_Viewport Viewport { get; } = new GH_Viewport();

        /// <summary>Showing a document unloads the one before and loads the new one.</summary>
        public GH_Document Document
        {
            get => document;
            set
            {
                var old = document;
                if (old == value) return;
                document = value;
                old?.NotifyContextChanged(GH_DocumentContext.Unloaded);
                DocumentChanged?.Invoke(this, new GH_CanvasDocumentChangedEventArgs(value));
                value?.NotifyContextChanged(GH_DocumentContext.Loaded);
                Refresh();
            }
        }

        private PointF ToCanvas(Point client)
        {
            return new PointF((client.X - Width / 2f) / Viewport.Zoom + Viewport.MidPoint.X, (client.Y - Height / 2f) / Viewport.Zoom + Viewport.MidPoint.Y);
        }

        private IGH_Attributes AttributesAt(PointF point)
        {
            var hits = document?.Objects.Where(o => o.Attributes.Bounds.Contains(point)).ToList();
            return (hits?.LastOrDefault(o => !(o is GH_Group)) ?? hits?.LastOrDefault())?.Attributes;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (document == null) return;
            var g = e.Graphics;
            g.TranslateTransform(Width / 2f, Height / 2f);
            g.ScaleTransform(Viewport.Zoom, Viewport.Zoom);
            g.TranslateTransform(-Viewport.MidPoint.X, -Viewport.MidPoint.Y);
            var objects = document.Objects.OrderBy(o => !(o is GH_Group)).ToList();
            foreach (var obj in objects) obj.Attributes.PerformLayout();
            foreach (var group in objects.OfType<GH_Group>()) g.FillRectangle(Brushes.LightSteelBlue, group.Attributes.Bounds);
            var parms = objects.SelectMany(o => o is IGH_Component c ? c.Params.Input : o is IGH_Param p ? new[] { p }.ToList() : new System.Collections.Generic.List<IGH_Param>());
            foreach (var param in parms)
                foreach (var source in param.Sources)
                    g.DrawLine(Pens.Black, source.Attributes.Bounds.Right, source.Attributes.Pivot.Y, param.Attributes.Bounds.Left, param.Attributes.Pivot.Y);
            foreach (var obj in objects.Where(o => !(o is GH_Group))) obj.Attributes.RenderToCanvas(this, g, GH_CanvasChannel.Objects);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var point = ToCanvas(e.Location);
            var attributes = AttributesAt(point);
            if (attributes == null)
            {
                document?.DeselectAll();
            }
            else if (e.Button == MouseButtons.Right)
            {
                var menu = new ContextMenuStrip();
                // The menu holds only the object's own items; Grasshopper adds its standard items
                // around them.
                attributes.DocObject.AppendAdditionalMenuItems(menu);
                if (menu.Items.Count > 0) menu.Show(this, e.Location);
            }
            else
            {
                var response = attributes.RespondToMouseDown(this, new GH_CanvasMouseEvent(e.Button, point));
                if (response == GH_ObjectResponse.Capture) captured = attributes;
                if (response == GH_ObjectResponse.Ignore)
                {
                    if ((ModifierKeys & (Keys.Shift | Keys.Control)) == 0) document.DeselectAll();
                    attributes.Selected = true;
                }
            }
            Refresh();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var point = ToCanvas(e.Location);
            var attributes = captured ?? AttributesAt(point);
            // A capture holds until the captured object answers Release.
            if (attributes?.RespondToMouseUp(this, new GH_CanvasMouseEvent(e.Button, point)) == GH_ObjectResponse.Release) captured = null;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var point = ToCanvas(e.Location);
            AttributesAt(point)?.RespondToMouseDoubleClick(this, new GH_CanvasMouseEvent(e.Button, point));
        }
    }

    /// <summary>A filled, outlined box with centred text.</summary>
    public sealed class GH_Capsule : IDisposable
    {
        private readonly Rectangle box;
        private readonly Rectangle textBox;
        private readonly GH_Palette palette;
        private readonly string text;

        private GH_Capsule(Rectangle box, Rectangle textBox, GH_Palette palette, string text)
        {
            this.box = box;
            this.textBox = textBox;
            this.palette = palette;
            this.text = text;
        }

        /// <summary>
        /// Radius and highlight are ignored, so the box has square corners; Grasshopper rounds the
        /// corners of its capsules.
        /// </summary>
        public static GH_Capsule CreateTextCapsule(Rectangle box, Rectangle textbox, GH_Palette palette, string text, int radius, int highlight)
        {
            return new GH_Capsule(box, textbox, palette, text);
        }

        public void Render(Graphics graphics, bool selected, bool locked, bool hidden)
        {
            var fill = selected ? Color.FromArgb(150, 200, 120) : palette == GH_Palette.White ? Color.White : palette == GH_Palette.Grey ? Color.Gray : Color.Gainsboro;
            using (var brush = new SolidBrush(fill)) graphics.FillRectangle(brush, box);
            graphics.DrawRectangle(locked ? Pens.Gray : Pens.Black, box);
            var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            graphics.DrawString(text, SystemFonts.DefaultFont, Brushes.Black, textBox, format);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A stored view that moves a canvas's viewport.</summary>
    public class GH_NamedView
    {
        public GH_NamedViewType Type { get; set; }
        public PointF Point { get; set; }
        public float Zoom { get; set; }

        /// <summary>
        /// The duration is ignored and the view jumps at once; Grasshopper animates the move over
        /// the given duration.
        /// </summary>
        public void SetToViewport(GH_Canvas canvas, int duration)
        {
            canvas.Viewport.MidPoint = Point;
            canvas.Viewport.Zoom = Zoom;
            canvas.Refresh();
        }
    }
}
