/*
 * Starts a two-player game and checks its first frame: the coin counts, the striker's start spot,
 * the 2P label and both zero scores.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Carroms2.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void TwoPlayersGameShowsTheBoard()
        {
            Start(2);
            IList<string> frame = Run(1);

            Assert.Single(frame, item => item.StartsWith("Textures/1/red40 "));
            Assert.Equal(9, frame.Count(item => item.StartsWith("Textures/1/white40 ")));
            Assert.Equal(9, frame.Count(item => item.StartsWith("Textures/1/black40 ")));
            Assert.Contains("Textures/1/striker 215,628", frame);
            // The zeros at 314,9 and 154,9 are the totals that the rules tests later see as 12,
            // after a won board.
            Assert.Contains("\"2P\" 385,14", frame);
            Assert.Contains("\"0\" 314,9", frame);
            Assert.Contains("\"0\" 154,9", frame);
        }
    }
}
