/*
 * xUnit tests check three utilities: a capacity-limited collection that keeps its newest values, a
 * rectangle whose containment includes its edges, and a random range that excludes its upper
 * bound.
 */
using com.cyvonex.Shared.Utilities;
using com.cyvonex.Shared.Utilities.Collections;
using com.cyvonex.Shared.Utilities.Math;
using Xunit;

namespace com.cyvonex.Tests.Shared
{
    public class UtilitiesTests
    {
        [Fact]
        public void FixedSizeCollectionKeepsOnlyTheNewestValues()
        {
            var attacks = new FixedSizeCollection<int>(3);
            Assert.Equal(0, attacks.Count);
            Assert.False(attacks.IsLastValue(0));

            // Four pushes into capacity three leave the count at three, with 4 on top.
            foreach (var index in new[] { 1, 2, 3, 4 })
                attacks.Push(index);

            Assert.Equal(3, attacks.Count);
            Assert.Equal(4, attacks.Peek());
            Assert.True(attacks.IsLastValue(4));
            Assert.False(attacks.IsLastValue(3));
        }

        [Fact]
        public void RectangleContainsItsBorderAndNotTheOutside()
        {
            var area = new Rectangle(10, 20, 100, 50);

            Assert.True(area.Contains(10, 20));
            // Point (110, 70) is x plus width and y plus height, so the far corner counts as
            // inside.
            Assert.True(area.Contains(110, 70));
            Assert.False(area.Contains(111, 40));
            Assert.False(area.Contains(50, 19));
            // Center is 10 + 100/2 = 60 and 20 + 50/2 = 45.
            Assert.Equal(60f, area.Center.X);
            Assert.Equal(45f, area.Center.Y);
        }

        [Fact]
        public void RandomGeneratorRangeNeverReachesTheUpperBound()
        {
            for (int i = 0; i < 200; i++)
            {
                int value = RandomGenerator.Range(0, 3);
                Assert.InRange(value, 0, 2);
            }
            // Equal bounds return that bound.
            Assert.Equal(5, RandomGenerator.Range(5, 5));
        }
    }
}
