/*
 * Checks that OrderedSet keeps first-insertion order, ignores duplicates and removes items.
 */
using System.Linq;
using App.Utilities;
using Xunit;

// Count and Contains are the set's own members under test.
#pragma warning disable xUnit2013, xUnit2017

namespace MBOXtractor.Tests
{
    public class OrderedSetTests
    {
        [Fact]
        public void KeepsInsertionOrderWithoutDuplicates()
        {
            OrderedSet<string> empty = new OrderedSet<string>();
            Assert.Equal(0, empty.Count);
            Assert.False(empty.Contains("a"));
            Assert.Empty(empty);

            // The initializer calls Add four times; the second "a" is dropped and the first keeps
            // its place.
            OrderedSet<string> set = new OrderedSet<string> { "b", "a", "c", "a" };
            Assert.Equal(new[] { "b", "a", "c" }, set.ToArray());
            Assert.True(set.Remove("a"));
            // Remove tells whether the item was there, so a second removal gives false.
            Assert.False(set.Remove("a"));
            Assert.False(set.Contains("a"));
            Assert.Equal(new[] { "b", "c" }, set.ToArray());
            Assert.Equal(2, set.Count);
        }
    }
}
