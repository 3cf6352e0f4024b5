/*
 * Checks the game rules on the page: the wait message, the queen's return, the end of a board and
 * of a game, the corner taps, the browser link and the back key. EndBoard sets the counters
 * through Set and then moves one coin into a pocket for a single frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FarseerPhysics.Dynamics;
using FarseerPhysics.SamplesFramework;
using Microsoft.Xna.Framework;
using Xunit;

namespace Carroms2.Tests
{
    public class RulesTests : GameTest
    {
        /// <summary>
        /// The display point 20,700 is converted to physics units, and a coin body placed there is
        /// pocketed on the next frame.
        /// </summary>
        private static readonly Vector2 pocket = ConvertUnits.ToSimUnits(new Vector2(20, 700));

        // The last of a colour's nine coins into a pocket, the queen already down
        private IList<string> EndBoard(string colour)
        {
            // Eight coins are already pocketed, so the coin moved below makes nine.
            Set(colour + "Pockets", 8);
            Set("redPockets", 1);
            Set("queenLastPocketBy", colour == "white" ? "W" : "B");
            Get<List<Body>>(colour + "Coins")[0].Position = pocket;
            return Run(1);
        }

        [Fact]
        public void TapWhileCoinsMoveSaysWait()
        {
            Start(2);
            Flick(0, -3000);
            Run(10);
            // Ten frames after the shot the coins still move, so the tap shows WAIT.. and leaves
            // the striker where it is.
            Tap(100, 147);
            IList<string> frame = Run(1);
            Assert.Contains("\"WAIT..\" 204,48", frame);
            Assert.DoesNotContain("Textures/1/striker 75,122", frame);

            Assert.DoesNotContain("\"WAIT..\" 204,48", Run(150));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QueenComesBackUnlessCovered(bool cover)
        {
            Start(2);
            Get<List<Body>>("queenCoin")[0].Position = pocket;
            Flick(0, -3000);
            Assert.Contains("\"W\" 234,9", Run(1));
            Run(150);

            //a shot along the baseline pockets nothing by itself
            Tap(240, 652);
            Flick(3000, 0);
            if (cover)
            {
                // With cover, a white coin drops into the pocket during the follow-up shot.
                Get<List<Body>>("whiteCoins")[0].Position = pocket;
            }
            Assert.Contains("\"W\" 234,9", Run(74));
            // The 75th frame decides the queen. If covered, W stays and redPockets is 1. If not,
            // the queen is drawn back at 220,380 and redPockets is 0.
            IList<string> frame = Run(1);

            Assert.Equal(cover, frame.Contains("\"W\" 234,9"));
            Assert.Equal(!cover, frame.Contains("Textures/1/red40 220,380"));
            Assert.Equal(cover ? 1 : 0, Get<int>("redPockets"));
        }

        [Theory]
        [InlineData(1, "white", "Textures/1/bwin-w 90,325", "\"12\" 308,9")]
        [InlineData(2, "black", "Textures/1/bwin-b 90,325", "\"12\" 148,9")]
        public void NineCoinsAndTheQueenEndTheBoard(int players, string colour, string banner, string total)
        {
            Start(players);
            // With one player the board goes to white and with two to black. The total 12 is drawn
            // 6 to the left of where 0 was drawn at the start, and 1 is drawn at 365,9.
            IList<string> frame = EndBoard(colour);

            Assert.Contains(banner, frame);
            Assert.Contains(total, frame);
            Assert.Contains("\"1\" 365,9", frame);
            Assert.All(Get<List<Body>>("whiteCoins").Concat(Get<List<Body>>("blackCoins")), coin => Assert.True(coin.IsStatic));
        }

        [Fact]
        public void CornerTapSetsUpANewBoardOnceTheBoardIsOver()
        {
            Start(1);
            List<string> coins = Run(1).Where(item => item.Contains("40 ")).ToList();
            Set("whitePockets", 3);
            Tap(440, 30);
            Run(1);
            Assert.Equal(3, Get<int>("whitePockets"));

            EndBoard("white");
            Tap(440, 30);
            IList<string> frame = Run(1);

            // Once the board is over, the same corner tap puts the coins back where the first
            // frame drew them and clears the board counts, while the total 12 stays.
            Assert.Equal(coins, frame.Where(item => item.Contains("40 ")));
            Assert.DoesNotContain("Textures/1/bwin-w 90,325", frame);
            Assert.Contains("\"12\" 308,9", frame);
            Assert.Equal(0, Get<int>("whitePockets"));
            Assert.Equal(0, Get<GameInfo>("gameInfo").boardWhiteScore);
        }

        [Fact]
        public void GameOverAt25AndNewGame()
        {
            Start(1);
            // 20 plus the board's points, which were 12 in the test above, gives 32, which passes
            // 25, so the game win banner is drawn.
            Get<GameInfo>("gameInfo").totalWhiteScore = 20;
            Assert.Contains("Textures/1/gwin-w 90,325", EndBoard("white"));

            Tap(60, 30);
            IList<string> frame = Run(1);

            Assert.DoesNotContain("Textures/1/gwin-w 90,325", frame);
            Assert.Contains("\"0\" 314,9", frame);
            Assert.Contains("\"0\" 365,9", frame);
            Assert.Equal(19, frame.Count(item => item.Contains("40 ")));
        }

        [Fact]
        public void FacebookImageOpensTheBrowser()
        {
            Start(1);
            Tap(100, 652);
            Run(1);
            // Tapping fb writes one browser line, and the frame leaves the page and shows it again
            // with the placed striker still at 75,627.
            string output = Capture(() => ((UIElement)Page.FindName("fb")).RaiseTap());

            Assert.Equal("browser http://www.facebook.com/pages/Example-Page/100000000000000", output.Trim());
            Assert.Contains("Textures/1/striker 75,627", Run(1));
        }

        [Fact]
        public void BackKeyLeavesThePage()
        {
            Start(1);
            IList<string> frame = Run(1);
            // The page does not cancel, so the frame leaves it. Sharing is off and Run returns the
            // same list, so no new frame is drawn.
            app.RootFrame.BackKey();

            Assert.Null(app.RootFrame.Content);
            Assert.False(SharedGraphicsDeviceManager.Current.GraphicsDevice.SharingMode);
            Assert.Same(frame, Run(5));
        }
    }
}
