/*
 * Pairs the line and arrow dot drawn for one parent-child edge.
 */
using System.Windows;
using System.Windows.Shapes;

namespace ILClassDiagram
{
    public class DiagramToken
    {
        public Line Line { get; set; }
        public FrameworkElement Arrow { get; set; }
    }
}
