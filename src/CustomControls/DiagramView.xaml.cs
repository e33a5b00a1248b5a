/*
 * Draws the rules in RulesSource as a layered diagram and lets the user drag items. Each rule
 * becomes a DiagramItem button placed by its depth and its order within that depth, counted in
 * itemPerLevels. Edges become lines ending in a half-clipped dot at the child. Pressing an item
 * dims its parents and children, and dragging it reroutes both sets of edges through the stored
 * DiagramToken objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ILClassDiagram
{
    /// <summary>
    /// Interaction logic for DiagramView.xaml
    /// </summary>
    public partial class DiagramView : UserControl
    {
        /// <summary>
        /// The PropertyMetadata callback runs when a new value is set, so replacing the list
        /// redraws the diagram; changes inside the same list do not.
        /// </summary>
        public static readonly DependencyProperty RulesSourceProperty
          = DependencyProperty.Register("RulesSource", typeof(IList), typeof(DiagramView), new PropertyMetadata(OnRulesChanged));

        /// <summary>
        /// Maps depth to the number of items already placed at that depth. The next item at that
        /// depth goes at that count times RIGHT_MARGIN.
        /// </summary>
        public Dictionary<int, int> itemPerLevels;

        public DiagramView()
        {
            itemPerLevels = new Dictionary<int, int> { { 0, 0 } };
            InitializeComponent();
        }

        public IList RulesSource
        {
            get { return (IList)GetValue(RulesSourceProperty); }
            set { SetValue(RulesSourceProperty, value); }
        }


        static void OnRulesChanged(
           DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var view = (DiagramView)sender;
            view.OnRulesChanged();
        }

        void OnRulesChanged()
        {
            rootVisual.Children.Clear();

            itemPerLevels = new Dictionary<int, int>();

            // OfType skips items that are not a Rule, and rules whose IsRendered is already true
            // get no new button.
            if (this.RulesSource != null)
            {
                RenderRules(this.RulesSource.OfType<Rule>());
            }
        }

        #region Positions

        /// <summary>
        /// Places a whole level before recursing, so every rule at this depth gets its slot before
        /// any deeper level is laid out.
        /// </summary>
        private void RenderRules(IEnumerable<Rule> rules, int depth = 0)
        {
            foreach (var rule in rules)
            {
                if (rule.IsRendered == false)
                {
                    // create button
                    var diagramItem = new DiagramItem() { Content = rule.Title, Width = Configuration.WIDTH, Height = Configuration.HEIGTH };

                    diagramItem.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
                    diagramItem.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;

                    // control stuff
                    rootVisual.Children.Add(diagramItem);
                    rule.IsRendered = true;
                    diagramItem.DataContext = rule;

                    int itemPerLevel = itemPerLevels.ContainsKey(depth) ? itemPerLevels[depth] : 0;

                    // Example: the third item at depth 1 has itemPerLevel 2, so it sits at x 240,
                    // y 80.
                    var horizontalPosition = itemPerLevel * Configuration.RIGHT_MARGIN; // position on horizontal axis
                    var verticalPosition = depth * Configuration.MARGIN; // position on vertical axis

                    // set position
                    diagramItem.SetPosition(horizontalPosition, verticalPosition);

                    // Stored on the rule because GetPosition and ArrangeItems read the rule's
                    // coordinates, not the button's.
                    rule.X = horizontalPosition;
                    rule.Y = verticalPosition;
                    rule.Depth = depth;

                    // keep track
                    itemPerLevels[depth] = ++itemPerLevel;
                }
            }

            // Second pass. Children are laid out before this rule's edges are written, so both
            // ends have coordinates. A child shared by several parents is placed once, at the
            // depth where it is first reached.
            foreach (var item in rules)
            {
                if (item.HasDirtyItems == true)
                {
                    RenderRules(item.Rules, depth + 1);
                }

                if (item.HasDirtyDependencies == true)
                {
                    item.HasDirtyDependencies = false;
              
                    WriteDependencies(item, item.Rules);
                }
            }
        }


        #endregion

        /// <summary>
        /// Press point relative to the pressed item, used as the grab offset while dragging.
        /// </summary>
        private Point mousePosition;
        void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.mousePosition = e.GetPosition(sender as IInputElement);

            var target = sender as DiagramItem;
            var rule = target.DataContext as Rule;
            // Dims the rule's parents and children but not the rule itself; releasing the button
            // sets them back to 1.
            rule.SetDependenciesOpacity(0.4);            

        }

        void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var target = sender as DiagramItem;
            var rule = target.DataContext as Rule;
            rule.SetDependenciesOpacity(1);
        }
    
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // A pressed Button holds mouse capture, so a captured DiagramItem means a drag is
            // under way.
            var currentTarget = Mouse.Captured as DiagramItem;

            if (currentTarget != null)
            {
                // Subtracting the grab offset keeps the pressed point under the cursor. Pressed at
                // (10,20) within the item with the cursor at (300,200), the item moves to
                // (290,180).
                var currentPosition = Mouse.GetPosition(this.rootVisual);
                var diffX = currentPosition.X - mousePosition.X;
                var diffY = currentPosition.Y - mousePosition.Y;

                currentTarget.SetPosition(new Point(diffX, diffY));
                var rule = currentTarget.DataContext as Rule;
                rule.X = diffX;
                rule.Y = diffY;

                // With useCache, both calls reuse the stored lines and arrows. The first call
                // reroutes edges to children, the second edges to parents.
                WriteDependencies(rule, rule.Rules, true);
                WriteDependencies(rule, rule.Parents.Keys, true);
            }
        }

        /// <summary>
        /// For each related rule, either creates a line and arrow for the edge from rule to it, or
        /// finds the existing DiagramToken and reroutes it. In both cases the arrow is then
        /// clipped.
        /// </summary>
        private void WriteDependencies(Rule rule, IEnumerable<Rule> relevantItems, bool useCache = false)
        {
            foreach (var childRule in relevantItems)
            {
                var position = Position.None;
                Line line = null;
                FrameworkElement arrow = null;
               
                // A new edge needs no stored token and a call from layout. The token is then
                // stored in the child's Parents, keyed by the parent.
                if (childRule.Parents.ContainsKey(rule) == false && useCache == false)
                {
                    var colorBrush = new SolidColorBrush(Colors.Black);

                    position = rule.GetPosition(childRule);

                    // An edge pointing to a shallower level is drawn red, as when the child was
                    // already placed higher through an earlier parent.
                    if (childRule.Depth < rule.Depth)
                    {
                        colorBrush = new SolidColorBrush(Colors.Red);
                    }

                    line = new Line() { Stroke = colorBrush, StrokeThickness = 1 };
                    arrow = Exntensions.CreateArrow(position, colorBrush);

                    this.rootVisual.Children.Add(line);
                    this.rootVisual.Children.Add(arrow);

                    childRule.Parents.Add(rule, new DiagramToken { Arrow = arrow, Line = line });

                    ArrangeItems(position, line, rule, childRule, arrow);

                }
                else
                {
                    // If rule.Parents contains childRule, childRule is the parent, as when called
                    // with rule.Parents.Keys. The roles are then swapped for direction and
                    // routing.
                    if (rule.Parents.ContainsKey(childRule))
                    {
                        var parent = rule.Parents[childRule];
                        line = parent.Line;
                        position = childRule.GetPosition(rule);
                        arrow = parent.Arrow;

                        this.ArrangeItems(position, line, childRule, rule, arrow);
                    }
                    else if (childRule.Parents.ContainsKey(rule))
                    {
                        var parent = childRule.Parents[rule];
                        line = parent.Line;
                        position = rule.GetPosition(childRule);
                        arrow = parent.Arrow;

                        this.ArrangeItems(position, line, rule, childRule, arrow);
                    }

                }
                // Recomputed on every move because the direction can change while dragging, for
                // example from Right to DownRight.
                arrow.SetClipGeometry(position);
            }
        }

        /// <summary>
        /// Routes the line from the parent's side facing the child to the child's facing side. It
        /// then centres the dot on the line's end so SetClipGeometry can hide the half inside the
        /// child.
        /// </summary>
        private void ArrangeItems(Position position, Line line, Rule rule, Rule childRule, FrameworkElement arrow)
        {
            switch (position)
            {
                case Position.Top:
                    #region top
                    // Example: parent at (0,160), child at (0,80). The line runs from (25,160) to
                    // (25,130) and the dot sits at (20,125).
                    line.X1 = rule.X + Configuration.WIDTH / 2;
                    line.Y1 = rule.Y;
                    line.X2 = childRule.X + Configuration.WIDTH / 2;
                    line.Y2 = childRule.Y + Configuration.HEIGTH;

                    arrow.SetPosition(line.X2 - Configuration.ARROW_WIDTH / 2, line.Y2 - Configuration.ARROW_HEIGHT / 2);

                    break;
                #endregion

                case Position.TopLeft:

                    #region  top left

                    line.X1 = rule.X;
                    line.Y1 = rule.Y;
                    line.X2 = childRule.X + Configuration.WIDTH - Configuration.ARROW_WIDTH / 2;
                    line.Y2 = childRule.Y + Configuration.HEIGTH;

                    arrow.SetPosition(line.X2 - Configuration.ARROW_WIDTH / 2, line.Y2 - Configuration.ARROW_HEIGHT / 2);

                    break;
                #endregion

                case Position.Left:

                    #region Left
                    line.X1 = rule.X;
                    line.Y1 = rule.Y + Configuration.HEIGTH / 2;
                    line.X2 = childRule.X + Configuration.WIDTH;
                    line.Y2 = childRule.Y + Configuration.HEIGTH / 2;

                    arrow.SetPosition(line.X2 - Configuration.ARROW_WIDTH / 2, line.Y2 - Configuration.ARROW_HEIGHT / 2);

                    break;
                #endregion

                case Position.DownLeft:

                    #region DownLeft
                    line.X1 = rule.X;
                    line.Y1 = rule.Y + Configuration.HEIGTH;
                    // Ends 10 in from the child's right edge. The dot is placed at X2 rather than
                    // centred, so it covers the last 10 of the child's width.
                    line.X2 = childRule.X + Configuration.WIDTH - Configuration.ARROW_WIDTH;
                    line.Y2 = childRule.Y;

                    arrow.SetPosition(line.X2, line.Y2 - Configuration.ARROW_HEIGHT / 2);

                    break;
                #endregion

                case Position.TopRight:

                    #region TopRight
                    line.X1 = rule.X + Configuration.WIDTH;
                    line.Y1 = rule.Y;
                    line.X2 = childRule.X + Configuration.ARROW_WIDTH / 2;
                    line.Y2 = childRule.Y + Configuration.HEIGTH;

                    arrow.SetPosition(line.X2 - Configuration.ARROW_WIDTH / 2, line.Y2 - Configuration.ARROW_HEIGHT / 2);

                    break;
                #endregion

                case Position.Right:

                    #region Right
                    line.X1 = rule.X + Configuration.WIDTH;
                    line.Y1 = rule.Y + Configuration.HEIGTH / 2;
                    line.X2 = childRule.X;
                    line.Y2 = childRule.Y + Configuration.HEIGTH / 2;

                    arrow.SetPosition(line.X2 - Configuration.ARROW_WIDTH / 2, line.Y2 - Configuration.ARROW_HEIGHT / 2);

                    break;
                #endregion

                case Position.DownRight:

                    #region DownRight
                    line.X1 = rule.X + Configuration.WIDTH;
                    line.Y1 = rule.Y + Configuration.HEIGTH;
                    line.X2 = childRule.X + Configuration.ARROW_WIDTH / 2;
                    line.Y2 = childRule.Y;

                    arrow.SetPosition(line.X2 - Configuration.ARROW_WIDTH / 2, line.Y2 - Configuration.ARROW_HEIGHT / 2);

                    break;
                #endregion

                case Position.Down:

                    #region DownRight
                    line.X1 = rule.X + Configuration.WIDTH / 2;
                    line.Y1 = rule.Y + Configuration.HEIGTH;
                    line.X2 = childRule.X + Configuration.WIDTH / 2;
                    line.Y2 = childRule.Y;

                    arrow.SetPosition(line.X2 - Configuration.ARROW_WIDTH / 2, line.Y2 - Configuration.ARROW_HEIGHT / 2);

                    break;

                #endregion

                default:
                    break;

            }
        }
    }
}
