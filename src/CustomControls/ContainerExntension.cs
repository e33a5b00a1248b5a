/*
 * Helpers that place WPF elements by offset and shape the round arrow heads of diagram edges. Both
 * SetPosition overloads go through GetTransormation, which installs a transform group on an
 * element's first move and later returns that group's translate part. Each call therefore sets an
 * absolute offset rather than adding to the previous one. CreateArrow makes the dot, and
 * SetClipGeometry uses the Position of a child relative to its parent to hide the half of the dot
 * that would overlap the child item.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ILClassDiagram
{
    public static class Exntensions
    {
        /// <summary>
        /// Overwrites the translation outright. The alignment set in GetTransormation makes the
        /// values offsets from the container's top-left corner.
        /// </summary>
        public static void SetPosition(this FrameworkElement control, double x, double y)
        {
            TranslateTransform transformation = control.GetTransormation();

            transformation.X = x;
            transformation.Y = y;
        }


        public static void SetPosition(this FrameworkElement control, Point point)
        {
           control.SetPosition(point.X, point.Y); 
        }


        /// <summary>
        /// A RenderTransform that is not a TransformGroup counts as not yet set up and is replaced
        /// by a new group.
        /// </summary>
        private static TranslateTransform GetTransormation(this FrameworkElement control)
        {
            //first time transofmation needs to be set up
            if (!(control.RenderTransform is TransformGroup))
            {
                // Top-left alignment makes the translation count from the container's top-left
                // corner instead of from a centred or stretched layout slot.
                control.HorizontalAlignment = HorizontalAlignment.Left;
                control.VerticalAlignment = VerticalAlignment.Top;

                var translateTransform = new TranslateTransform();
                var scaleTransform = new ScaleTransform();
                var rotateTransform = new RotateTransform();

                TransformGroup transformGroup = new TransformGroup();
                // The translate transform must stay at index 0, because later calls fetch it from
                // Children[0].
                transformGroup.Children = new TransformCollection { translateTransform, scaleTransform, rotateTransform };

                if (!(control.RenderTransform is TransformGroup))
                {
                    control.RenderTransform = transformGroup;
                }

                return translateTransform;
            }
            else
            {
                return (control.RenderTransform as TransformGroup).Children[0] as TranslateTransform;
            }

        }

        public static FrameworkElement CreateArrow(Position position, Brush colorBrush)
        {
            // A filled circle of ARROW_WIDTH by ARROW_HEIGHT, 10 by 10, in the edge's colour.
            var ellipse = new Ellipse() { Fill  = colorBrush, Width = Configuration.ARROW_WIDTH, Height = Configuration.ARROW_HEIGHT};

            return ellipse;
        }
        

       
        /// <summary>
        /// Keeps only the half of the dot that lies outside the child item. ArrangeItems centres
        /// the dot on the line's end at the child's edge, so the other half would sit over the
        /// child.
        /// </summary>
        public static void SetClipGeometry(this FrameworkElement targetElement, Position position)
        {
            RectangleGeometry rectangle = new RectangleGeometry();

            switch (position)
            {
                case Position.Top:
                case Position.TopLeft:
                case Position.TopRight:
                    // ARROW_HEIGHT / 2 is integer division and gives 5. The rect spans y 5 to 15,
                    // so only the lower half of the 10-high dot shows, below the child's bottom
                    // edge.
                    rectangle.Rect = new Rect(0, Configuration.ARROW_HEIGHT / 2, Configuration.ARROW_WIDTH, Configuration.ARROW_HEIGHT);
                    break;

                case Position.Left:
                    // The child lies to the left and the line ends at its right edge, so the right
                    // half, x 5 to 10, is kept.
                    rectangle.Rect = new Rect(Configuration.ARROW_WIDTH / 2, 0, Configuration.ARROW_WIDTH / 2, Configuration.ARROW_HEIGHT);
                    break;

                case Position.Right:
                    // The child lies to the right and the line ends at its left edge, so the left
                    // half, x 0 to 5, is kept.
                    rectangle.Rect = new Rect(0, 0, Configuration.ARROW_WIDTH / 2, Configuration.ARROW_HEIGHT);
                    break;

                case Position.DownLeft:
                case Position.DownRight:
                case Position.Down:
                    // The child lies below and the line ends at its top edge, so the top half, y 0
                    // to 5, is kept.
                    rectangle.Rect = new Rect(0, 0, Configuration.ARROW_WIDTH, Configuration.ARROW_HEIGHT / 2);
                    break;

                default:
                    break;
            }


            
            
            
            targetElement.Clip = rectangle;
        }


    }
}
