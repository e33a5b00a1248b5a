using System.Windows;
using System.Windows.Controls;

namespace ILClassDiagram
{
    /// <summary>
    /// Interaction logic for DiagramItem.xaml
    /// </summary>
    public partial class DiagramItem : Button
    {
        /// <summary>
        /// Being a Button, it takes mouse capture on press, which drives dragging.
        /// </summary>
        public DiagramItem()
        {
            InitializeComponent();
        }
    }
}
