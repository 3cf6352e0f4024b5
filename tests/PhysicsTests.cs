/*
 * Drives the game page with touch gestures and timer frames, then checks the drawn frame, the
 * console output and the physics bodies read through Get. Gestures queued by Tap or Flick are used
 * by the next Run, and items that contain "40 " are the coins.
 */
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Dynamics;
using FarseerPhysics.SamplesFramework;
using Microsoft.Xna.Framework;
using Xunit;

namespace Carroms2.Tests
{
    public class PhysicsTests : GameTest
    {
        [Fact]
        public void TapOnTheBaselinePlacesTheStriker()
        {
            Start(2);
            // The striker is expected at 75,627, so a tap at x 100 is drawn 25 to the left.
            Tap(100, 652);
            Assert.Contains("Textures/1/striker 75,627", Run(1));

            // A tap at y 500 is off the baseline and must leave the striker where the first tap
            // put it.
            Tap(100, 500);
            Assert.Contains("Textures/1/striker 75,627", Run(1));
        }

        [Theory]
        [InlineData(1, "Textures/1/turn 210,623")]
        [InlineData(2, "Textures/1/turn 210,117")]
        public void FlickShootsTheStrikerIntoTheCoins(int players, string turn)
        {
            Start(players);
            List<string> before = Run(1).Where(item => item.Contains("40 ")).ToList();
            IList<string> frame = null;
            string output = Capture(() =>
            {
                Flick(0, -3000);
                frame = Run(150);
            });

            // All 19 coins (nine white, nine black and the queen) are still drawn after 150
            // frames.
            Assert.Equal(19, frame.Count(item => item.Contains("40 ")));
            Assert.True(frame.Count(item => item.Contains("40 ") && !before.Contains(item)) > 10);
            Assert.DoesNotContain("Textures/1/striker 215,628", frame);
            Assert.Contains(turn, frame);
            // The coin hit sound is written only once during the whole shot.
            Assert.Equal(1, output.Split('\n').Count(line => line == "sound Sounds/coinhit"));
            // After 150 frames every coin and the striker have come to rest.
            Assert.DoesNotContain(Get<List<Body>>("whiteCoins").Concat(Get<List<Body>>("blackCoins")).Concat(Get<List<Body>>("queenCoin")), coin => coin.Awake);
            Assert.False(Get<Body>("coinStriker").Awake);
        }

        [Fact]
        public void FlickOutOfTurnOrWhileCoinsMoveDoesNotShoot()
        {
            Start(2);
            // A coin is set moving first, so the flick comes while coins move and the striker must
            // stay at 215,628.
            Get<List<Body>>("whiteCoins")[0].ApplyForce(new Vector2(10, 0));
            Flick(0, -3000);
            IList<string> frame = Run(1);
            Assert.Contains("Textures/1/striker 215,628", frame);
            Assert.Contains("Textures/1/turn 210,623", frame);

            //the bottom player's striker stays on the baseline, the top player's turn
            Run(150);
            Flick(300, 0);
            Run(150);
            Flick(0, -3000);
            frame = Run(5);
            Assert.Contains("Textures/1/striker 380.7,628", frame);
            Assert.Contains("Textures/1/turn 210,117", frame);
        }

        [Fact]
        public void CoinPushedIntoAPocketLeavesTheBoard()
        {
            Start(1);
            Body coin = Get<List<Body>>("whiteCoins")[0];
            // The pixel point 70,150 is converted to physics units, and the push up and to the
            // left carries the coin into a pocket within 30 frames.
            coin.Position = ConvertUnits.ToSimUnits(new Vector2(70, 150));
            coin.ApplyForce(new Vector2(-30, -30));
            IList<string> frame = Run(30);

            Assert.Equal(8, frame.Count(item => item.StartsWith("Textures/1/white40 ")));
            Assert.Equal(1, Get<int>("whitePockets"));
        }
    }
}
