/*
 * Holds the diagram's data. Each Rule is a node with child rules, a laid-out coordinate and depth,
 * and a map from each parent to the line and arrow drawn for that edge. GetPosition compares a
 * parent's and a child's coordinates to pick one of eight directions, which the view uses to route
 * lines and clip arrows. Opacity raises PropertyChanged so bound items can fade, and
 * SetDependenciesOpacity spreads one value across a rule's parents and children.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;

namespace ILClassDiagram
{
    /// <summary>
    /// Direction of a child relative to its parent, as seen from the parent. None is the value
    /// GetPosition starts from.
    /// </summary>
    public enum Position
    {
        Top,
        TopLeft,
        Left,
        DownLeft,
        TopRight,
        Right,
        DownRight,
        Down,
        None
    }

    public class Rule : INotifyPropertyChanged
    {
        public Rule()
        {
            Rules = new List<Rule>();
            Parents = new Dictionary<Rule, DiagramToken>();
            HasDirtyDependencies = true;
        }

        public string Title { get; set; }

        /// <summary>
        /// Child rules; edges are drawn from this rule to each of them.
        /// </summary>
        public List<Rule> Rules { get; private set; }
        /// <summary>
        /// Keyed by parent rule. An entry exists once that edge's line and arrow have been created,
        /// and its presence decides whether they are created or reused.
        /// </summary>
        public Dictionary<Rule, DiagramToken> Parents { get; private set; }

        public bool IsRendered { get; set; }
        /// <summary>
        /// True when any child is not yet rendered; false when there are no children.
        /// </summary>
        public bool HasDirtyItems 
        {
            get
            {
                return Rules.Any(r => r.IsRendered == false);
            }
        }

        public double X { get; set; }
        public double Y { get; set; }
        public int Depth { get; set; }

        /// <summary>
        /// Starts true. The view clears it once it has drawn this rule's edges to its children, so
        /// they are drawn only once.
        /// </summary>
        public bool HasDirtyDependencies { get; set; }

        internal Position GetPosition(Rule childRule)
        {
            Position position = Position.None;

            // Rows are checked first: Y values within HEIGTH (50) of each other count as one row.
            // Example: parent (120,160) and child (0,80) differ by 80 in Y, the parent is lower, X
            // differs by 120 (over 100), and the parent is to the right, giving TopLeft.
            if (IsHorizontalSibling(childRule) == true)
            {
                position = IsLeft(childRule) == true ? Position.Left : Position.Right;
            }
            else if (IsTop(childRule) == true)
            {

                if (IsVerticalSibling(childRule) == true)
                {
                    position = Position.Top;
                }
                else
                {
                    position = IsLeft(childRule) == true ? Position.TopLeft : Position.TopRight;
                }

            }
            else if (IsDown(childRule) == true)
            {
                if (IsVerticalSibling(childRule) == true)
                {
                    position = Position.Down;
                }
                else
                {
                    position = IsLeft(childRule) == true ? Position.DownLeft : Position.DownRight;
                }
            }

            return position;
        }

        private bool IsDown(Rule childRule)
        {
            return Y < childRule.Y;
        }

        internal bool IsHorizontalSibling(Rule childRule)
        {
            // Inclusive on both ends, so a Y difference of exactly 50 still counts as the same
            // row.
            return Y == childRule.Y || Y - childRule.Y >= -Configuration.HEIGTH && Y - childRule.Y <= Configuration.HEIGTH;
        }

        internal  bool IsVerticalSibling(Rule childRule)
        {
            // Uses a fixed window of 100 on X, separate from the configured item width.
            return X == childRule.X || X - childRule.X >= -100 && X - childRule.X <= 100;
        }

        internal bool IsLeft(Rule childRule)
        {
            // Equal X counts as not left, so a child in the same row with equal X is Right.
            return X > childRule.X;
        }

        private bool IsTop(Rule childRule)
        {
            return Y > childRule.Y;
        }

        #region INofityProperty

        public override string ToString()
        {
            return this.Title;
        }

        /// <summary>
        /// The empty delegate keeps the event from being null, so the Opacity setter can raise it
        /// without a check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Starts at 1; only an actual change raises PropertyChanged.
        /// </summary>
        public double Opacity
        {
            get { return opacity; }
            set
            {
                if (opacity != value)
                {
                    this.opacity = value;
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Opacity")); //see string instead of reflection in this demo context only; 
                }
            }
        }

        /// <summary>
        /// Sets the value on every parent and every child, but not on this rule itself.
        /// </summary>
        internal void SetDependenciesOpacity(double opacity)
        {
            foreach (var dependency in this.Parents.Keys)
            {
                dependency.Opacity = opacity;
            }

            foreach (var item in this.Rules)
            {
                item.Opacity = opacity;
            }
        }
        #endregion
        
        private double opacity = 1;
    }
}
