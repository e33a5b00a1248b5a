/*
 * Checks three behaviours of Rule through its public members. First, how GetPosition places
 * another rule relative to its own X and Y. Second, that SetDependenciesOpacity reaches parents
 * and children and raises PropertyChanged only when the value actually changes. Third, that
 * HasDirtyItems tracks the IsRendered state of child rules. Each test builds its own rules, so the
 * tests share no state.
 */
using System.Collections.Generic;
using Xunit;

namespace ILClassDiagram.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// The reference rule sits at (120, 80). A y of 50 or 110 still counts as its row, while 0
        /// and 160 fall above and below it. An x of 0 or 240 picks the left or right column, so (0,
        /// 160) gives DownLeft and (120, 160) gives Down.
        /// </summary>
        [Theory]
        [InlineData(0, 110, Position.Left)]
        [InlineData(240, 50, Position.Right)]
        [InlineData(200, 0, Position.Top)]
        [InlineData(0, 0, Position.TopLeft)]
        [InlineData(240, 0, Position.TopRight)]
        [InlineData(120, 160, Position.Down)]
        [InlineData(0, 160, Position.DownLeft)]
        [InlineData(240, 160, Position.DownRight)]
        public void GetPositionPlacesOtherRuleByRowAndColumn(double x, double y, Position expected)
        {
            var rule = new Rule { X = 120, Y = 80 };

            Assert.Equal(expected, rule.GetPosition(new Rule { X = x, Y = y }));
        }

        [Fact]
        public void SetDependenciesOpacityChangesParentsAndChildrenOnce()
        {
            var parent = new Rule { Title = "parent" };
            var child = new Rule { Title = "child" };
            var rule = new Rule();
            rule.Rules.Add(child);
            rule.Parents.Add(parent, null);

            var changed = new List<string>();
            // The sender is joined as a string, so the expected entries rely on a rule's text
            // being its Title.
            parent.PropertyChanged += (s, e) => changed.Add(s + "." + e.PropertyName);
            child.PropertyChanged += (s, e) => changed.Add(s + "." + e.PropertyName);

            rule.SetDependenciesOpacity(0.4);

            Assert.Equal(0.4, parent.Opacity);
            Assert.Equal(0.4, child.Opacity);
            // Parents are notified before children.
            Assert.Equal(new[] { "parent.Opacity", "child.Opacity" }, changed);

            // Setting the same opacity again must raise no further events, which leaves the count
            // at two.
            rule.SetDependenciesOpacity(0.4);

            Assert.Equal(2, changed.Count);
        }

        [Fact]
        public void HasDirtyItemsUntilEveryChildIsRendered()
        {
            var rendered = new Rule { IsRendered = true };
            var pending = new Rule();
            var rule = new Rule();
            rule.Rules.Add(rendered);
            rule.Rules.Add(pending);

            // One child that is not rendered is enough to make the rule dirty.
            Assert.True(rule.HasDirtyItems);

            pending.IsRendered = true;

            Assert.False(rule.HasDirtyItems);
        }
    }
}
