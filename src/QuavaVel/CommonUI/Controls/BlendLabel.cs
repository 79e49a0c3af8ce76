/*
 * Renders a text label into a bitmap for blend compositing. Each request builds a fresh image of
 * the control's size, copies the base class's image onto it at the origin, and draws the message
 * over it with the chosen font, colour and alignment. Every property setter calls
 * RaiseStateChanged, so changing any of them signals that the image has to be built again.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace QuavaVel.CommonUI.Controls
{
    /// <summary>
    /// A blend control whose image carries LabelMessage, drawn with LabelFont and LabelColor at
    /// HorzAlignment and VertAlignment.
    /// </summary>
    public class BlendLabel : BlendControl
    {
        private string labelMessage;

        private Font labelFont;

        private Color labelColor;

        private StringAlignment horzAlignment;

        private StringAlignment vertAlignment;

        /// <summary>
        /// Last image handed out, kept only so the next call can dispose it.
        /// </summary>
        private Bitmap labelImage;

        public string LabelMessage
        {
            get { return labelMessage; }
            set { labelMessage = value; RaiseStateChanged(); }
        }

        public Font LabelFont
        {
            // With no font of its own, the label follows the control's Font.
            get { return labelFont ?? Font; }
            set { labelFont = value; RaiseStateChanged(); }
        }

        public Color LabelColor
        {
            get { return labelColor; }
            set { labelColor = value; RaiseStateChanged(); }
        }

        public StringAlignment HorzAlignment
        {
            get { return horzAlignment; }
            set { horzAlignment = value; RaiseStateChanged(); }
        }

        public StringAlignment VertAlignment
        {
            get { return vertAlignment; }
            set { vertAlignment = value; RaiseStateChanged(); }
        }

        /// <summary>
        /// The base image with the message drawn on it, made anew on each call; the previous one
        /// is disposed.
        /// </summary>
        public override Image GetResizableRectImage()
        {
            if (labelImage != null)
            {
                labelImage.Dispose();
            }
            // Math.Max keeps both sides at least 1, since a Bitmap cannot be created with a zero
            // width or height, as a control of size 0 would need.
            labelImage = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1));
            using (Graphics g = Graphics.FromImage(labelImage))
            using (Brush brush = new SolidBrush(LabelColor))
            using (StringFormat format = new StringFormat())
            {
                Image image = base.GetResizableRectImage();
                if (image != null)
                {
                    // Drawn unscaled at its own size, so a base image larger than the control is
                    // cropped and a smaller one leaves the rest transparent.
                    g.DrawImage(image, 0, 0);
                }
                format.Alignment = HorzAlignment;
                format.LineAlignment = VertAlignment;
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                // The layout rectangle is the whole control, so Near, Center and Far place the
                // text at the edges or the middle of the control on each axis.
                g.DrawString(LabelMessage, LabelFont, brush, new RectangleF(0, 0, Width, Height), format);
            }
            // The caller does not own this bitmap: the next call disposes it, so it must not be
            // kept or used after another GetResizableRectImage.
            return labelImage;
        }
    }
}
