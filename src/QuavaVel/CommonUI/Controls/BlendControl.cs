using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaVel.CommonUI.Controls
{
    /// <summary>
    /// A control that a BlendBackgroundForm composes into its layered window: its base image, or
    /// its hover image while the mouse is over it. It also paints that image itself, so that it
    /// shows where no layered update draws the form (the designer, Mono).
    /// </summary>
    public class BlendControl : Control
    {
        private Image baseImage;

        private Image hoverImage;

        private bool movableTitleBar;

        private bool hovering;

        private Point dragOrigin;

        public BlendControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Raised when the mouse enters or leaves the control.
        /// </summary>
        public event Action<BlendControl> HoverChanged;

        /// <summary>
        /// Raised when what the form composes for the control changes otherwise.
        /// </summary>
        public event Action<BlendControl> StateChanged;

        public Image BaseImage
        {
            get { return baseImage; }
            set { baseImage = value; Invalidate(); }
        }

        public Image HoverImage
        {
            get { return hoverImage; }
            set { hoverImage = value; Invalidate(); }
        }

        /// <summary>
        /// Whether dragging the control with the left button moves its form.
        /// </summary>
        public bool MovableTitleBar
        {
            get { return movableTitleBar; }
            set { movableTitleBar = value; }
        }

        /// <summary>
        /// The image that the form composes for the control in its current state.
        /// </summary>
        public virtual Image GetResizableRectImage()
        {
            return hovering && hoverImage != null ? hoverImage : baseImage;
        }

        protected void RaiseStateChanged()
        {
            Invalidate();
            if (StateChanged != null)
            {
                StateChanged(this);
            }
        }

        private void SetHovering(bool value)
        {
            hovering = value;
            Invalidate();
            if (HoverChanged != null)
            {
                HoverChanged(this);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            SetHovering(true);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHovering(false);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            RaiseStateChanged();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragOrigin = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Form form = FindForm();
            if (movableTitleBar && e.Button == MouseButtons.Left && form != null)
            {
                form.Location = new Point(form.Left + e.X - dragOrigin.X, form.Top + e.Y - dragOrigin.Y);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image image = GetResizableRectImage();
            if (image != null)
            {
                e.Graphics.DrawImage(image, ClientRectangle, 0, 0, Width, Height, GraphicsUnit.Pixel);
            }
        }
    }
}
