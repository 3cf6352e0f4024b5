/*
 * Runs a one- or two-player carrom game on a phone page that combines page UI with XNA drawing and
 * a Farseer physics world. On navigation it reads the player count and theme and loads textures,
 * sound and fonts. The first visit also builds a world with four edge walls, nineteen coins and a
 * striker, and each visit starts a timer. Each timer Update reads tap and flick gestures to place
 * and shoot the striker, takes pocketed coins out of play, updates turn, queen and score state,
 * checks for the end of a board or game, and then steps the physics. Each Draw renders the board,
 * scoreboard, coins, status and the UI layer from that same shared state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Notification;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.SamplesFramework;
using FarseerPhysics.Collision.Shapes;

using Microsoft.Phone.Tasks;

namespace Carroms2
{
    public partial class GamePage : PhoneApplicationPage
    {
        #region GraphicsVars

        ContentManager contentManager;
        /// <summary>
        /// Drives OnUpdate and OnDraw. It is started in OnNavigatedTo and stopped in
        /// OnNavigatedFrom, so nothing moves while the page is not shown.
        /// </summary>
        GameTimer timer;

        SpriteBatch spriteBatch;
        SpriteFont scoreFont;
        SpriteFont boardInfo;
        SpriteFont gameWin;

        /// <summary>
        /// Renders this page's UI elements into a 480x800 texture, which OnDraw draws as its final
        /// sprite so the UI sits over the game scene.
        /// </summary>
        UIElementRenderer elementRenderer;

        public FarseerPhysics.DebugViews.DebugViewXNA debugViewXNA;
        /// <summary>
        /// Created once, in FirstTimeBoardSetup, with zero gravity because the board is seen from
        /// above. Later boards reuse it through World.Clear.
        /// </summary>
        FarseerPhysics.Dynamics.World world;

        CarromSettings carromSettings = new CarromSettings();

        /// <summary>
        /// Static body that carries the four wall edges. World.Clear removes it, so every new board
        /// or game creates it again before InitBoardEdges.
        /// </summary>
        private Body carromBoardEdges;
        private Body coinStriker;

        /// <summary>
        /// Scratch list that is filled and emptied inside CheckForCoinsInPockets. Coins are removed
        /// from the colour lists only after the loops over those lists finish.
        /// </summary>
        private List<Body> coinsForRemoval = new List<Body>();

        /// <summary>
        /// Coins of each colour still in play. A pocketed coin leaves its list, so Count is the
        /// number left on the board, and scoring and drawing rely on that.
        /// </summary>
        private List<Body> whiteCoins = new List<Body>();
        private List<Body> blackCoins = new List<Body>();
        /// <summary>
        /// Holds at most one queen body. It is empty while the queen is captured, and
        /// RevertQueenCoinCapture refills it.
        /// </summary>
        private List<Body> queenCoin = new List<Body>();

        //All Textures
        Texture2D
               blackcoin;

        Texture2D black32;
        Texture2D
            whitecoin;

        Texture2D white32;
        Texture2D
            redcoin;

        Texture2D red32;
        Texture2D
               striker,
            scoreboard,
            turn,
            bwin_w,
            gwin_w,
            bwin_b,
            gwin_b,
            boardBG,
            lefttop,
            leftbot,
            righttop,
            rightbot;

        SoundEffect coinHit;

        /// <summary>
        /// Entries are "x,y,colour" strings in display pixels, built by InitCoinsArray. Entry 0 is
        /// the queen and has only "x,y".
        /// </summary>
        private string[] coinLayout = new string[19];
        /// <summary>
        /// Corner pocket areas in display pixels. FirstTimeBoardSetup fills the list once, and
        /// later boards keep it.
        /// </summary>
        private List<Rectangle> pockets = new List<Rectangle>();

        #endregion // GraphicsVars

        #region GamePageGlobalDefs

        /// <summary>
        /// Coins of each colour pocketed on the current board, where 9 means every coin of that
        /// colour is gone. redPockets is only ever 0 or 1.
        /// </summary>
        private int whitePockets = 0;
        private int blackPockets = 0;
        private int redPockets = 0;

        /// <summary>
        /// Set from the "players" query value. Only 1 and 2 are handled by turn changes and
        /// board-end checks.
        /// </summary>
        private int maxPlayers = 1;
        private string gameElapsedTimeDisplay;

        /// <summary>
        /// "0" or "1" for the player who shot last, or empty once a pocketing result has used it.
        /// CheckForCoinsInPockets reads it to decide whose turn follows.
        /// </summary>
        private string lastPlayerIndex = string.Empty;
        /// <summary>
        /// "W" or "B" for the side that last pocketed the queen. It is shown on the scoreboard and
        /// adds 3 to that side's board score when it wins.
        /// </summary>
        private string queenLastPocketBy = string.Empty;
        /// <summary>
        /// Pending queen capture. It is "W0" or "B1" right after the queen drops, "W00" or "B11"
        /// once that player's next shot starts the countdown, and empty when settled.
        /// </summary>
        private string queenTempHoldingBy = string.Empty;
        private string gameOverMessage = string.Empty;
        private int playerIndex = 0;
        /// <summary>
        /// Zero means idle. From 1 it rises by one per update until it passes
        /// defaultDurationToRevertQueen.
        /// </summary>
        private int queenRevertDuration = 0;
        /// <summary>
        /// About 2.5 seconds: 75 updates at roughly 30 updates per second.
        /// </summary>
        private int defaultDurationToRevertQueen = 75;

        private string theme = "1";

        /// <summary>
        /// Width in pixels of the tap strip on each baseline. It starts at x = 65, so taps from 65
        /// up to 415 place the striker.
        /// </summary>
        private int strikerLineLength = 350;

        private GameInfo gameInfo = new GameInfo();
        #endregion // GamePageGlobalDefs

        private string waitMessage = "WAIT..";
        /// <summary>
        /// Side length in pixels of each square pocket area.
        /// </summary>
        private int pocketSize = 45;
        /// <summary>
        /// Set when a tap arrives while coins are still moving. It is cleared once all coins sleep
        /// or on the next accepted tap.
        /// </summary>
        private bool showWait = false;
        /// <summary>
        /// Limits the hit sound to once per shot. It resets only when every coin has gone to sleep.
        /// </summary>
        private bool playHit = false;

        /// <summary>
        /// Wires layout and timer handlers only. Content loading and board building wait for
        /// OnNavigatedTo, when the query values are available.
        /// </summary>
        public GamePage()
        {
            InitializeComponent();
            this.contentManager = (System.Windows.Application.Current as App).Content;

            LayoutUpdated += new EventHandler(GamePage_LayoutUpdated);

            // OnNavigatedTo replaces this gesture set and adds DoubleTap.
            TouchPanel.EnabledGestures = GestureType.Tap | GestureType.Flick;

            playHit = false;

            timer = new GameTimer();
            // 333333 ticks of 100 ns is about 33.3 ms, or roughly 30 updates a second, which
            // matches the 1/30 s cap on each physics step.
            timer.UpdateInterval = TimeSpan.FromTicks(333333);
            timer.Update += new EventHandler<GameTimerEventArgs>(OnUpdate);
            timer.Draw += new EventHandler<GameTimerEventArgs>(OnDraw);
        }

        /// <summary>
        /// Runs on every layout pass. It keeps the back buffer at the page size and creates the UI
        /// renderer only on the first pass.
        /// </summary>
        private void GamePage_LayoutUpdated(object sender, EventArgs e)
        {
            // Resize the backbuffer to fill the screen
            if (this.ActualWidth > 0 && this.ActualHeight > 0)
            {
                SharedGraphicsDeviceManager.Current.PreferredBackBufferWidth = (int)ActualWidth;
                SharedGraphicsDeviceManager.Current.PreferredBackBufferHeight = (int)ActualHeight;
            }

            // Create the render target
            if (elementRenderer == null)
                elementRenderer = new UIElementRenderer(this, 480, 800);
        }

        /// <summary>
        /// Reads "players" and "theme" from the query string. A missing key makes the indexer
        /// throw, and a non-numeric player count makes int.Parse throw.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            string playerString = this.NavigationContext.QueryString["players"];
            maxPlayers = int.Parse(playerString);

            theme = this.NavigationContext.QueryString["theme"];
            //Set SharingMode of GraphcisDevice for sharing info between UIContro and XNA..
            GraphicsDeviceExtensions.SetSharingMode(SharedGraphicsDeviceManager.Current.GraphicsDevice, true);

            // Resources are loaded again on every visit. The theme value becomes a folder name in
            // each texture path, so every theme folder needs all of these assets.
            spriteBatch = new SpriteBatch(SharedGraphicsDeviceManager.Current.GraphicsDevice);

            TouchPanel.EnabledGestures = GestureType.Tap | GestureType.DoubleTap | GestureType.Flick;

            //Coins
            redcoin = this.contentManager.Load<Texture2D>("Textures/" + theme+"/red40");
            blackcoin = this.contentManager.Load<Texture2D>("Textures/" + theme + "/black40");
            whitecoin = this.contentManager.Load<Texture2D>("Textures/" + theme + "/white40");

            striker = this.contentManager.Load<Texture2D>("Textures/" + theme + "/striker");

            //Textues
            scoreboard = this.contentManager.Load<Texture2D>("Textures/" + theme + "/scoreboard");
            boardBG = this.contentManager.Load<Texture2D>("Textures/" + theme + "/bg");

            turn = this.contentManager.Load<Texture2D>("Textures/" + theme + "/turn");

            bwin_b = this.contentManager.Load<Texture2D>("Textures/" + theme + "/bwin-b");
            bwin_w = this.contentManager.Load<Texture2D>("Textures/" + theme + "/bwin-w");

            gwin_b = this.contentManager.Load<Texture2D>("Textures/" + theme + "/gwin-b");
            gwin_w = this.contentManager.Load<Texture2D>("Textures/" + theme + "/gwin-w");

            lefttop = this.contentManager.Load<Texture2D>("Textures/" + theme + "/lefttop");
            leftbot = this.contentManager.Load<Texture2D>("Textures/" + theme + "/leftbot");
            righttop = this.contentManager.Load<Texture2D>("Textures/" + theme + "/righttop");
            rightbot = this.contentManager.Load<Texture2D>("Textures/" + theme + "/rightbot");

            coinHit = this.contentManager.Load<SoundEffect>("Sounds/coinhit");

            //Fonts
            scoreFont = this.contentManager.Load<SpriteFont>("Fonts/scoreFont");
            boardInfo = this.contentManager.Load<SpriteFont>("Fonts/boardInfo");
            gameWin = this.contentManager.Load<SpriteFont>("Fonts/gameWin");

            //coming back to the page keeps the board in progress
            if (world == null)
                FirstTimeBoardSetup();
            // Runs on every visit and binds a new debug view to the current world, including a
            // world kept from an earlier visit.
            DebugViewInit();

            timer.Start();
            base.OnNavigatedTo(e);
        }

        private void DebugViewInit()
        {
            debugViewXNA = new FarseerPhysics.DebugViews.DebugViewXNA(world);
            debugViewXNA.AppendFlags(FarseerPhysics.DebugViewFlags.Shape);
            debugViewXNA.AppendFlags(FarseerPhysics.DebugViewFlags.DebugPanel);
            debugViewXNA.AppendFlags(FarseerPhysics.DebugViewFlags.PerformanceGraph);
            debugViewXNA.AppendFlags(FarseerPhysics.DebugViewFlags.Joint);
            debugViewXNA.AppendFlags(FarseerPhysics.DebugViewFlags.ContactPoints);
            debugViewXNA.AppendFlags(FarseerPhysics.DebugViewFlags.ContactNormals);
            debugViewXNA.AppendFlags(FarseerPhysics.DebugViewFlags.Controllers);
            debugViewXNA.AppendFlags(FarseerPhysics.DebugViewFlags.CenterOfMass);
            debugViewXNA.AppendFlags(FarseerPhysics.DebugViewFlags.AABB);
            debugViewXNA.TextColor = Microsoft.Xna.Framework.Color.Red;
            debugViewXNA.SleepingShapeColor = Microsoft.Xna.Framework.Color.Green;
            debugViewXNA.LoadContent(SharedGraphicsDeviceManager.Current.GraphicsDevice, this.contentManager);
        }

        #region GameCheck&Setup

        /// <summary>
        /// Ends a board when one colour has all 9 coins pocketed. The winner scores the loser's
        /// coins left on the board, plus 3 when the winner pocketed the queen last. Example: white
        /// pockets its ninth coin, the queen was pocketed by "W", and 4 black coins remain, so the
        /// white board score is 4 + 3 = 7, which is added to totalWhiteScore. The boardOver flag
        /// stops the score being added again on later updates.
        /// </summary>
        private void DoGameOverCheck()
        {
            if (!gameInfo.gameOver && !gameInfo.boardOver)
            {
                // In two-player mode a full colour with the queen pocketed goes to that colour.
                // The branches without the queen assign the win as their own code shows.
                if (maxPlayers == 2)
                {
                    if (whitePockets == 9 && redPockets == 1)
                    {
                        if (queenLastPocketBy == "W")
                        {
                            gameInfo.boardWhiteScore = blackCoins.Count + 3;
                            gameInfo.boardOver = true;
                            gameInfo.totalBoards += 1;
                            gameInfo.boardWinner = "W";
                            gameInfo.totalWhiteScore += gameInfo.boardWhiteScore;
                            gameInfo.boardBlackScore = 0;
                            GameOverCheck();
                        }
                        else
                        {
                            gameInfo.boardWhiteScore = blackCoins.Count;
                            gameInfo.boardOver = true;
                            gameInfo.totalBoards += 1;
                            gameInfo.boardWinner = "W";
                            gameInfo.totalWhiteScore += gameInfo.boardWhiteScore;
                            gameInfo.boardBlackScore = 0;
                            GameOverCheck();
                        }
                    }
                    if (blackPockets == 9 && redPockets == 1)
                    {
                        if (queenLastPocketBy == "B")
                        {
                            gameInfo.boardBlackScore = whiteCoins.Count + 3;
                            gameInfo.boardOver = true;
                            gameInfo.totalBoards += 1;
                            gameInfo.boardWinner = "B";
                            gameInfo.totalBlackScore += gameInfo.boardBlackScore;
                            gameInfo.boardWhiteScore = 0;
                            GameOverCheck();
                        }
                        else
                        {
                            gameInfo.boardBlackScore = whiteCoins.Count;
                            gameInfo.boardOver = true;
                            gameInfo.totalBoards += 1;
                            gameInfo.boardWinner = "B";
                            gameInfo.totalBlackScore += gameInfo.boardBlackScore;
                            gameInfo.boardWhiteScore = 0;
                            GameOverCheck();
                        }
                    }
                    //no queen
                    if (blackPockets == 9 && redPockets == 0)
                    {
                        gameInfo.boardWhiteScore = whiteCoins.Count;
                        gameInfo.boardOver = true;
                        gameInfo.totalBoards += 1;
                        gameInfo.boardWinner = "W";
                        gameInfo.totalWhiteScore += gameInfo.boardWhiteScore;
                        gameInfo.boardBlackScore = 0;
                        GameOverCheck();
                    }
                    if (whitePockets == 9 && redPockets == 0)
                    {
                        gameInfo.boardBlackScore = blackCoins.Count;
                        gameInfo.boardOver = true;
                        gameInfo.totalBoards += 1;
                        gameInfo.boardWinner = "B";
                        gameInfo.totalBlackScore += gameInfo.boardBlackScore;
                        gameInfo.boardWhiteScore = 0;
                        GameOverCheck();
                    }
                }
                // In one-player mode only the cases where the queen has been pocketed end a board.
                // A white win adds 3 for the queen, and a black win does not.
                if (maxPlayers == 1)
                {
                    if (whitePockets == 9 && redPockets == 1)
                    {
                        gameInfo.boardWhiteScore = blackCoins.Count + 3;
                        gameInfo.boardOver = true;
                        gameInfo.totalBoards += 1;
                        gameInfo.boardWinner = "W";
                        gameInfo.totalWhiteScore += gameInfo.boardWhiteScore;
                        gameInfo.boardBlackScore = 0;
                        GameOverCheck();
                    }
                    if (blackPockets == 9 && redPockets == 1)
                    {
                        gameInfo.boardBlackScore = whiteCoins.Count;
                        gameInfo.boardOver = true;
                        gameInfo.totalBoards += 1;
                        gameInfo.boardWinner = "B";
                        gameInfo.totalBlackScore += gameInfo.boardBlackScore;
                        gameInfo.boardWhiteScore = 0;
                        GameOverCheck();
                    }
                }
            }
        }

        /// <summary>
        /// The first side whose running total reaches 25 while the other is below 25 wins the game.
        /// If both totals are 25 or more, neither branch sets a winner.
        /// </summary>
        private void GameOverCheck()
        {
            if (gameInfo.totalWhiteScore >= 25 && gameInfo.totalBlackScore < 25)
            {
                gameInfo.gameOver = true;
                gameInfo.gameWinner = "W";
            }
            if (gameInfo.totalBlackScore >= 25 && gameInfo.totalWhiteScore < 25)
            {
                gameInfo.gameOver = true;
                gameInfo.gameWinner = "B";
            }
        }

        /// <summary>
        /// Runs only from the new-board tap, and only when a board has ended but the game has not.
        /// It resets the per-board state and rebuilds walls, coins and striker in the same world,
        /// while the running totals and the pocket areas stay.
        /// </summary>
        private void NewBoardSetup()
        {
            if (!gameInfo.gameOver && gameInfo.boardOver)
            {
                queenLastPocketBy = string.Empty;
                lastPlayerIndex = string.Empty;
                queenTempHoldingBy = string.Empty;
                gameOverMessage = string.Empty;
                queenRevertDuration = 0;
                playerIndex = 0;
                whitePockets = 0;
                blackPockets = 0;
                redPockets = 0;

                queenCoin.Clear();
                whiteCoins.Clear();
                blackCoins.Clear();
                coinsForRemoval.Clear();

                // World.Clear removes every body, including the walls and striker, so both are
                // created again before InitBoardEdges and InitCoins attach fixtures to them.
                world.Clear();

                carromBoardEdges = BodyFactory.CreateBody(world);
                coinStriker = BodyFactory.CreateBody(world);

                InitBoardEdges();
                InitCoins();
                gameInfo.boardOver = false;
                gameInfo.boardWhiteScore = 0;
                gameInfo.boardBlackScore = 0;
            }
        }
        /// <summary>
        /// Runs only from the new-game tap after a game has ended. It does everything a new board
        /// does and also zeroes the running totals, the winners and the board count.
        /// </summary>
        private void NewGameSetup()
        {
            if (gameInfo.gameOver)
            {
                queenLastPocketBy = string.Empty;
                lastPlayerIndex = string.Empty;
                queenTempHoldingBy = string.Empty;
                gameOverMessage = string.Empty;
                queenRevertDuration = 0;
                playerIndex = 0;
                whitePockets = 0;
                blackPockets = 0;
                redPockets = 0;

                queenCoin.Clear();
                whiteCoins.Clear();
                blackCoins.Clear();
                coinsForRemoval.Clear();

                world.Clear();

                carromBoardEdges = BodyFactory.CreateBody(world);
                coinStriker = BodyFactory.CreateBody(world);

                InitBoardEdges();
                InitCoins();
                gameInfo.boardOver = false;
                gameInfo.boardWhiteScore = 0;
                gameInfo.boardBlackScore = 0;
                gameInfo.totalBlackScore = 0;
                gameInfo.totalWhiteScore = 0;
                gameInfo.gameOver = false;
                gameInfo.boardWinner = string.Empty;
                gameInfo.gameWinner = string.Empty;
                gameInfo.totalBoards = 0;
            }
        }

        /// <summary>
        /// Runs only when no world exists yet. It creates the world and then builds walls, coins,
        /// striker and the four pocket areas, in that order.
        /// </summary>
        private void FirstTimeBoardSetup()
        {
            queenLastPocketBy = string.Empty;
            lastPlayerIndex = string.Empty;
            queenTempHoldingBy = string.Empty;
            gameOverMessage = string.Empty;
            queenRevertDuration = 0;
            playerIndex = 0;
            whitePockets = 0;
            blackPockets = 0;
            redPockets = 0;

            world = new World(Vector2.Zero);

            //many boards played. Clear all Lists
            queenCoin.Clear();
            whiteCoins.Clear();
            blackCoins.Clear();
            coinsForRemoval.Clear();

            carromBoardEdges = FarseerPhysics.Factories.BodyFactory.CreateBody(world);
            coinStriker = FarseerPhysics.Factories.BodyFactory.CreateBody(world);

            InitBoardEdges();
            InitCoins();

            pockets.Clear();
            SetupCarromBoardPockets();
        }

        private void TestCases()
        {
        }

        /// <summary>
        /// Turns the coinLayout strings into bodies. Entry 0 becomes the queen, and entries 1 to 18
        /// become white or black coins according to their third field. Every coin has a 20-pixel
        /// radius, density 1, no starting damping and fixed rotation. The striker is 25 pixels in
        /// radius and starts on the lower baseline.
        /// </summary>
        private void InitCoins()
        {
            InitCoinsArray();

            double coinRadius = 20;
            int x;
            string[] coin;

            // Loops over exactly the 19 entries that InitCoinsArray fills.
            for (x = 0; x <= 18; x++)
            {
                if (x == 0)
                {
                    coin = coinLayout[x].Split(',');
                    Body b = BodyFactory.CreateBody(world);
                    b.Position = ConvertUnits.ToSimUnits(new Vector2(float.Parse(coin[0]), float.Parse(coin[1])));

                    //BodyType.Static = 0, BodyType.Kinematic = 1, BodyType.Dynamic = 2
                    b.BodyType = BodyType.Dynamic;

                    // The radius is given in display pixels and converted to simulation units,
                    // like every position in this page.
                    Fixture ballfix = FixtureFactory.AttachCircle(ConvertUnits.ToSimUnits(coinRadius), 1, b);
                    ballfix.Restitution = 0.5f;
                    ballfix.Friction = 0.1f;
                    b.CollidesWith = Category.All;
                    b.OnCollision += new OnCollisionEventHandler(fixCoinCollision);
                    b.OnSeparation += new OnSeparationEventHandler(OnCoinSeparation);
                    b.LinearDamping = 0f;
                    b.IsStatic = false;
                    b.Rotation = 0;
                    b.FixedRotation = true;
                    // UserData tags each body's role: R for the queen, W or B for coins, S for the
                    // striker and EDGE for the walls.
                    b.UserData = "R";
                    queenCoin.Add(b);
                }
                else
                {
                    coin = coinLayout[x].Split(',');
                    if (coin[2] == "W")
                    {
                        Body b = BodyFactory.CreateBody(world);
                        b.Position = ConvertUnits.ToSimUnits(new Vector2(float.Parse(coin[0]), float.Parse(coin[1])));

                        //BodyType.Static = 0, BodyType.Kinematic = 1, BodyType.Dynamic = 2
                        b.BodyType = BodyType.Dynamic;

                        Fixture ballfix = FixtureFactory.AttachCircle(ConvertUnits.ToSimUnits(coinRadius), 1, b);
                        ballfix.Restitution = 0.5f;
                        ballfix.Friction = 0.1f;
                        b.CollidesWith = Category.All;
                        b.OnCollision += new OnCollisionEventHandler(fixCoinCollision);
                        b.OnSeparation += new OnSeparationEventHandler(OnCoinSeparation);
                        b.LinearDamping = 0f;
                        b.IsStatic = false;
                        b.Rotation = 0;
                        b.FixedRotation = true;
                        b.UserData = "W";
                        whiteCoins.Add(b);
                    }
                    if (coin[2] == "B")
                    {
                        Body b = BodyFactory.CreateBody(world);
                        b.Position = ConvertUnits.ToSimUnits(new Vector2(float.Parse(coin[0]), float.Parse(coin[1])));

                        //BodyType.Static = 0, BodyType.Kinematic = 1, BodyType.Dynamic = 2
                        b.BodyType = BodyType.Dynamic;

                        Fixture ballfix = FixtureFactory.AttachCircle(ConvertUnits.ToSimUnits(coinRadius), 1, b);
                        ballfix.Restitution = 0.5f;
                        ballfix.Friction = 0.1f;
                        b.CollidesWith = Category.All;
                        b.OnCollision += new OnCollisionEventHandler(fixCoinCollision);
                        b.OnSeparation += new OnSeparationEventHandler(OnCoinSeparation);
                        b.LinearDamping = 0f;
                        b.IsStatic = false;
                        b.Rotation = 0;
                        b.FixedRotation = true;
                        b.UserData = "B";
                        blackCoins.Add(b);
                    }
                }
            }

            // Starting centre of the striker is (240, 653) in pixels, on the lower player's
            // baseline inside the flick window of 630 to 684.
            coinStriker.Position = ConvertUnits.ToSimUnits(new Vector2(240, 649.5f + 3.5f));

            //BodyType.Static = 0, BodyType.Kinematic = 1, BodyType.Dynamic = 2
            coinStriker.BodyType = BodyType.Dynamic;

            Fixture strikerfix = FixtureFactory.AttachCircle(ConvertUnits.ToSimUnits(coinRadius + 5), 1, coinStriker);
            strikerfix.Restitution = 0.5f;
            // Striker friction is 0.25, higher than the coins' 0.1.
            strikerfix.Friction = 0.25f;
            coinStriker.LinearDamping = 0f;
            strikerfix.CollidesWith = Category.All;
            // Handlers are attached to the striker's fixture, while the coins attach theirs to the
            // body.
            strikerfix.OnCollision += new OnCollisionEventHandler(fixStrikerCollision);
            strikerfix.OnSeparation += new OnSeparationEventHandler(fixStrikerOnSeparation);


            coinStriker.IsStatic = false;
            coinStriker.Rotation = 0;
            coinStriker.FixedRotation = true;
            coinStriker.UserData = "S";
        }

        /// <summary>
        /// Places a static body at pixel (0, 80) and attaches four edges relative to it. They
        /// enclose the 480x640 area from y = 80 to y = 720, which matches the board image and the
        /// pocket areas.
        /// </summary>
        private void InitBoardEdges()
        {
            carromBoardEdges.Position = ConvertUnits.ToSimUnits(new Vector2(0, 80));
            
            FixtureFactory.AttachEdge(ConvertUnits.ToSimUnits(new Vector2(0, 0)),
                                      ConvertUnits.ToSimUnits(new Vector2(480, 0)),
                                      carromBoardEdges);
            
            FixtureFactory.AttachEdge(ConvertUnits.ToSimUnits(new Vector2(0, 640)),
                                      ConvertUnits.ToSimUnits(new Vector2(480, 640)),
                                      carromBoardEdges);
            
            FixtureFactory.AttachEdge(ConvertUnits.ToSimUnits(new Vector2(0, 0)),
                                      ConvertUnits.ToSimUnits(new Vector2(0, 640)),
                                      carromBoardEdges);
            
            FixtureFactory.AttachEdge(ConvertUnits.ToSimUnits(new Vector2(480, 0)),
                                     ConvertUnits.ToSimUnits(new Vector2(480, 640)),
                                     carromBoardEdges);
        

            foreach (Fixture f in carromBoardEdges.FixtureList)
            {
                // Walls have zero restitution and friction, so coins lose their normal speed
                // against a wall and slide along it without drag.
                f.Restitution = 0f;
                f.Friction = 0f;
            }

            carromBoardEdges.IsStatic = true;

            //BodyType.Static = 0, BodyType.Kinematic = 1, BodyType.Dynamic = 2
            carromBoardEdges.BodyType = BodyType.Static;
            carromBoardEdges.LinearDamping = 0f;

            carromBoardEdges.UserData = "EDGE";
        }

        /// <summary>
        /// Once the striker's first contact ends, damping 2 slows it down. A flick sets damping
        /// back to 0, so each shot glides freely until it first touches something.
        /// </summary>
        private void fixStrikerOnSeparation(Fixture f1, Fixture f2)
        {
            f1.Body.LinearDamping = 2f;
        }

        /// <summary>
        /// Coins start with zero damping and only begin to slow after their first contact ends. The
        /// damping is set on the body of the first fixture passed in.
        /// </summary>
        private void OnCoinSeparation(Fixture f1, Fixture f2)
        {
            f1.Body.LinearDamping = 2f;
        }

        /// <summary>
        /// Returning true keeps the contact, so the physics response still happens and the handler
        /// only adds the sound.
        /// </summary>
        public bool fixStrikerCollision(Fixture f1, Fixture f2, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            PlayCoinHit();
            return true;
        }

        /// <summary>
        /// Plays at most once until OnUpdate clears playHit, which happens when all coins are
        /// asleep, so a shot gives one hit sound however many contacts follow.
        /// </summary>
        private void PlayCoinHit()
        {
            if (!playHit)
            {
                coinHit.Play();
                playHit = true;
            }
        }

        public bool fixCoinCollision(Fixture f1, Fixture f2, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            PlayCoinHit();
            return true;
        }
        #endregion // GameCheck&Setup

        /// <summary>
        /// Stopping the timer halts updates and drawing. The world and its coins stay in memory, so
        /// returning to the page continues the same board.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            this.timer.Stop();

            //Clear Sharing Mode for GraphicsDevice
            GraphicsDeviceExtensions.SetSharingMode(SharedGraphicsDeviceManager.Current.GraphicsDevice, false);

            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// The four pocket areas are 45-pixel squares in the board corners. The top pair starts at
        /// y = 80, the top wall, and the bottom pair ends at y = 720, the bottom wall.
        /// </summary>
        private void SetupCarromBoardPockets()
        {
            pockets.Add(new Rectangle(0, 84-4, pocketSize, pocketSize));
            pockets.Add(new Rectangle(480 - pocketSize, 84-4, pocketSize, pocketSize));
            pockets.Add(new Rectangle(0, 720 - pocketSize, pocketSize, pocketSize));
            pockets.Add(new Rectangle(480 - pocketSize, 720 - pocketSize, pocketSize, pocketSize));
        }

        /// <summary>
        /// Runs about 30 times a second. It handles gestures first, then pocketing, then the
        /// end-of-board check, then the physics step, and last the queen countdown, so pocketing
        /// sees positions from the previous step.
        /// </summary>
        void OnUpdate(Object sender, GameTimerEventArgs e)
        {
            // Shows the timer's total running time as minutes and seconds. Minutes wrap at 60
            // because TimeSpan.Minutes holds only the minutes part.
            gameElapsedTimeDisplay = string.Format("{0:00}:{1:00}", e.TotalTime.Minutes, e.TotalTime.Seconds);
            
            // The striker is not part of this check, so only coin motion blocks the wait message
            // and the sound reset.
            if (!CoinAwakeCheck(queenCoin) && !CoinAwakeCheck(whiteCoins) && !CoinAwakeCheck(blackCoins))
            {
                showWait=false;
                playHit=false;
            }

            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();

                //only shoot when no coin is moving, from the baseline of the player whose turn it is
                if (gesture.GestureType == GestureType.Flick && !CoinAwakeCheck(queenCoin) && !CoinAwakeCheck(whiteCoins) && !CoinAwakeCheck(blackCoins))
                {
                    // The upper player may shoot only while the striker's centre lies between y =
                    // 96 and y = 150 pixels, a band around its baseline at 147.
                    if (playerIndex == 1 && coinStriker.Position.Y > ConvertUnits.ToSimUnits(96) && coinStriker.Position.Y < ConvertUnits.ToSimUnits(150))
                    {
                        coinStriker.LinearDamping = 0f;
                        // The flick velocity in pixels per second is divided by 0.25, which
                        // multiplies it by 4, then converted to simulation units and applied as a
                        // force. A flick of (0, -500) therefore becomes a force from (0, -2000)
                        // pixels.
                        coinStriker.ApplyForce(ConvertUnits.ToSimUnits(Vector2.Divide(gesture.Delta, 0.25f)));
                        DoPlayerChangeHands();
                        // The first shot after a queen pocket starts the countdown. If that shot
                        // does not pocket an own coin, the queen returns when the countdown runs
                        // out.
                        if (queenTempHoldingBy == "B1")
                        {
                            queenTempHoldingBy = "B11";
                            queenRevertDuration = 1;
                        }
                    }
                    // The lower player may shoot only while the striker's centre lies between y =
                    // 630 and y = 684 pixels, around its baseline near 652.
                    if (playerIndex == 0 && coinStriker.Position.Y > ConvertUnits.ToSimUnits(630) && coinStriker.Position.Y < ConvertUnits.ToSimUnits(684))
                    {
                        lastPlayerIndex = playerIndex.ToString();
                        coinStriker.LinearDamping = 0f;
                        coinStriker.ApplyForce(ConvertUnits.ToSimUnits(Vector2.Divide(gesture.Delta, 0.25f)));
                        DoPlayerChangeHands();
                        if (queenTempHoldingBy == "W0")
                        {
                            queenTempHoldingBy = "W00";
                            queenRevertDuration = 1;
                        }
                    }
                }

                if (gesture.GestureType == GestureType.Tap)
                {
                    //only set ball when no coin is moving
                    if (!CoinAwakeCheck(queenCoin) && !CoinAwakeCheck(whiteCoins) && !CoinAwakeCheck(blackCoins))
                    {
                        showWait = false;
                        SetupStrikerPosition(gesture);

                        // The new-board and new-game buttons are 60-pixel squares in the top right
                        // and top left of the scoreboard. Each setup method checks game state
                        // itself, so taps at other times have no effect.
                        Rectangle newBoardRect = new Rectangle(410, 0, 60, 60);
                        Rectangle newGameRect = new Rectangle(30, 0, 60, 60);

                        if (newBoardRect.Contains((int)gesture.Position.X, (int)gesture.Position.Y))
                        {
                            NewBoardSetup();
                        }

                        if (newGameRect.Contains((int)gesture.Position.X, (int)gesture.Position.Y))
                        {
                            NewGameSetup();
                        }
                    }
                    else
                    {
                        showWait = true;
                    }
                }
            }
            CheckForCoinsInPockets();
            DoGameOverCheck();
            // Elapsed milliseconds times 0.001 gives seconds, capped at 1/30 s. A 50 ms stall
            // steps 0.0333 s, and a normal 33.3 ms tick steps 0.0333 s.
            world.Step(Math.Min((float)e.ElapsedTime.TotalMilliseconds * .001f, (1f / 30f)));
            if (queenTempHoldingBy != string.Empty)
            {
                // The counter advances only after a shot has set it to 1. At about 76 the queen
                // capture is undone: redPockets and queenLastPocketBy are cleared and a new queen
                // body is placed at the centre.
                if (queenTempHoldingBy == "W00"
                    || queenTempHoldingBy == "B11")
                {
                    if (queenRevertDuration > 0)
                    {
                        queenRevertDuration += 1;
                    }
                    if (queenRevertDuration > defaultDurationToRevertQueen)
                    {
                        queenTempHoldingBy = string.Empty;
                        queenLastPocketBy = string.Empty;
                        queenRevertDuration = 0;
                        redPockets = 0;
                        RevertQueenCoinCapture();
                    }
                }
            }
        }

        /// <summary>
        /// Records the shooter in lastPlayerIndex and then passes the turn. With two players the
        /// index toggles between 0 and 1, with one player it stays 0, and any other count leaves it
        /// as it is. CheckForCoinsInPockets may later take the turn back.
        /// </summary>
        private void DoPlayerChangeHands()
        {
            //lets rememeber the last player index
            lastPlayerIndex = playerIndex.ToString();
            switch (maxPlayers)
            {
                default:
                    break;
                case 1:
                        playerIndex = 0;
                    break;
                case 2:
                        playerIndex = playerIndex == 0 ? 1 : 0;
                    break;
            }
        }

        /// <summary>
        /// Moves the striker along the current player's baseline to the tapped x position. The y
        /// value is fixed at 652 for the lower player and 147 for the upper one. A tap counts only
        /// inside the strip from x = 65, 350 pixels wide and as tall as the striker texture,
        /// centred on that baseline.
        /// </summary>
        private void SetupStrikerPosition(GestureSample gesture)
        {
            if (playerIndex == 0)
            {
                    Rectangle strikerRect = new Rectangle(65, 652 - (striker.Height / 2), strikerLineLength, striker.Height);
                    if (strikerRect.Contains((int)gesture.Position.X, (int)gesture.Position.Y))
                    {
                        // The lower-player branch makes the body static while it moves it and
                        // dynamic again afterwards. The upper-player branch sets the position
                        // directly.
                        coinStriker.IsStatic = true;

                        float yPos = 652;
                        coinStriker.Position = ConvertUnits.ToSimUnits(new Vector2(gesture.Position.X, yPos));
                        coinStriker.IsStatic = false;
                    }
            }
            if (playerIndex == 1)
            {
                Rectangle strikerRect = new Rectangle(65, 147-(striker.Height/2), strikerLineLength, striker.Height);
                if (strikerRect.Contains((int)gesture.Position.X, (int)gesture.Position.Y))
                {

                    float yPos = 147;
                    coinStriker.Position = ConvertUnits.ToSimUnits(new Vector2(gesture.Position.X, yPos));
                }
            }
        }

        /// <summary>
        /// Draws the wait text centred on pixel (240, 60) over the scoreboard area. It must run
        /// inside OnDraw's Begin and End pair.
        /// </summary>
        private void ShowWait()
        {
            Vector2 textDim = scoreFont.MeasureString(waitMessage);
            if (showWait)
            {
                spriteBatch.DrawString(scoreFont, waitMessage, new Vector2((240 - (textDim.X / 2)), (60 - textDim.Y / 2)), Color.Red);
            }
        }

        /// <summary>
        /// A coin counts as pocketed when its centre, converted to whole pixels, lies inside a
        /// pocket area. Marked coins have their first fixture disposed and are removed from every
        /// colour list after the loops end, because a list cannot change while it is being
        /// enumerated.
        /// </summary>
        private void CheckForCoinsInPockets()
        {
            //clear all coin removal lists
            coinsForRemoval.Clear();

            if (queenCoin.Count > 0)
            {
                //check queen
                foreach (Body qCoin in queenCoin)
                {
                    foreach (Rectangle pocket in pockets)
                    {
                        if (pocket.Contains((int)ConvertUnits.ToDisplayUnits(qCoin.Position.X),
                            (int)ConvertUnits.ToDisplayUnits(qCoin.Position.Y)))
                        {
                            coinsForRemoval.Add(qCoin);
                            // In two-player mode the queen is credited to the player who shot
                            // last. That player gets the turn back, and queenTempHoldingBy becomes
                            // "W0" or "B1" until the following shot. In one-player mode the queen
                            // always goes to white.
                            redPockets = 1;
                            if (maxPlayers == 2)
                            {
                                if (lastPlayerIndex == "1" || lastPlayerIndex == "0")
                                {
                                    playerIndex = int.Parse(lastPlayerIndex);
                                        switch(playerIndex)
                                            {
                                                case 0:
                                                     queenLastPocketBy = "W";
                                                     queenTempHoldingBy = "W" + lastPlayerIndex;
                                                    break;
                                                case 1:
                                                    queenLastPocketBy = "B";
                                                    queenTempHoldingBy = "B" + lastPlayerIndex;
                                                    break;
                                                }
                                        lastPlayerIndex = string.Empty;
                                    }
                                }
                            if (maxPlayers == 1)
                            {
                                playerIndex = 0;
                                queenLastPocketBy = "W";
                            }
                        }
                    }
                }
            }

            if (whiteCoins.Count > 0)
            {
                foreach (Body whiteCoin in whiteCoins)
                {
                    if (whiteCoin != null)
                    {
                        foreach (Rectangle pocket in pockets)
                        {
                            if (pocket.Contains((int)ConvertUnits.ToDisplayUnits(whiteCoin.Position.X),
                                (int)ConvertUnits.ToDisplayUnits(whiteCoin.Position.Y)))
                            {
                                coinsForRemoval.Add(whiteCoin);
                                whitePockets++;
                                // Count is read before the coin is removed, so this value includes
                                // the coin that has just been pocketed.
                                gameInfo.boardBlackScore = whiteCoins.Count;

                                if (maxPlayers == 2)
                                {
                                    // If the upper player pocketed a white coin, the turn goes to
                                    // the lower player. If the lower player pocketed its own white
                                    // coin, it keeps the turn and any pending queen hold is
                                    // cleared, so the queen stays captured.
                                    if (lastPlayerIndex == "1")
                                    {
                                        playerIndex = 0;
                                        lastPlayerIndex = string.Empty;
                                    }
                                    if (lastPlayerIndex == "0")
                                    {
                                        playerIndex = int.Parse(lastPlayerIndex);
                                        lastPlayerIndex = string.Empty;
                                        queenTempHoldingBy = string.Empty;
                                    }
                                }
                                if (maxPlayers == 1)
                                {
                                    playerIndex = 0;
                                }
                            }
                        }
                    }
                }
            }

            if (blackCoins.Count > 0)
            {
                foreach (Body blackCoin in blackCoins)
                {
                    if (blackCoin != null)
                    {
                        foreach (Rectangle pocket in pockets)
                        {
                            if (pocket.Contains((int)ConvertUnits.ToDisplayUnits(blackCoin.Position.X),
                                (int)ConvertUnits.ToDisplayUnits(blackCoin.Position.Y)))
                            {
                                coinsForRemoval.Add(blackCoin);
                                blackPockets++;
                                gameInfo.boardWhiteScore = blackCoins.Count;
                                if (maxPlayers == 2)
                                {
                                    // Black mirrors the white rules. The lower player pocketing
                                    // black hands the turn to the upper player, and the upper
                                    // player pocketing black keeps the turn and settles a pending
                                    // queen.
                                    if (lastPlayerIndex == "0")
                                    {
                                        playerIndex = 1;
                                        lastPlayerIndex = string.Empty;
                                    }
                                    if (lastPlayerIndex == "1")
                                    {
                                        playerIndex = int.Parse(lastPlayerIndex);
                                        lastPlayerIndex = string.Empty;
                                        queenTempHoldingBy = string.Empty;
                                    }
                                }
                                if (maxPlayers == 1)
                                {
                                    playerIndex = 0;
                                }
                            }
                        }
                    }
                }
            }

            if (coinsForRemoval.Count > 0)
            {
                foreach (Body removeCoin in coinsForRemoval)
                {
                    // Only the first fixture is disposed, so the body takes no further part in
                    // collisions. Dropping it from the lists stops it being drawn or checked
                    // again.
                    if (removeCoin.FixtureList[0] != null)
                    {
                        removeCoin.FixtureList[0].Dispose();
                    }
                    blackCoins.Remove(removeCoin);
                    whiteCoins.Remove(removeCoin);
                    queenCoin.Remove(removeCoin);
                }
            }
            coinsForRemoval.Clear();
        }

        /// <summary>
        /// Puts the queen back as a fresh body at the board centre (240, 400) with the same
        /// settings InitCoins uses.
        /// </summary>
        private void RevertQueenCoinCapture()
        {
            double coinRadius = 20;

            Body b = BodyFactory.CreateBody(this.world);
            b.Position = ConvertUnits.ToSimUnits(new Vector2(240, 400));

            //BodyType.Static = 0, BodyType.Kinematic = 1, BodyType.Dynamic = 2
            b.BodyType = BodyType.Dynamic;

            Fixture ballfix = FixtureFactory.AttachCircle(ConvertUnits.ToSimUnits(coinRadius), 1, b);
            ballfix.Restitution = 0.5f;
            ballfix.Friction = 0.1f;
            b.CollidesWith = Category.All;
            b.OnCollision += new OnCollisionEventHandler(fixCoinCollision);
            b.OnSeparation += new OnSeparationEventHandler(OnCoinSeparation);
            b.LinearDamping = 0f;
            b.IsStatic = false;
            b.Rotation = 0;
            b.FixedRotation = true;
            b.UserData = "R";
            queenCoin.Add(b);
        }

        /// <summary>
        /// Fills coinLayout around the centre (240, 400). Entries 1 to 6 lie on a 40-pixel ring at
        /// multiples of 60 degrees, with odd entries white and even entries black. Entries 7 to 12
        /// are white on an 80-pixel ring at the same angles. Entries 13 to 18 are black on a
        /// 68-pixel ring, (40 - 6) * 2, turned by half a step, which is 30 degrees. That gives 9
        /// white and 9 black coins.
        /// </summary>
        private void InitCoinsArray()
        {
            int cx = 240;
            int cy = 400;
            int ringSize = 40;

            string colour = "W";
            int ringInset =0;
            int radiuscnt=0;
            float iangleoffset=0;

            coinLayout[0] = "240,400";
            for (int i = 1; i <= 18; i++)
            {
               if(i>0 && i<7)
                {
                    ringInset =0;
                    radiuscnt = 1;
                    iangleoffset = 0f;
                    if (i % 2 == 0) { colour = "B"; } 
                    else { colour = "W"; }
                }

                if (i > 6 && i < 13)
                {
                    ringInset =0;
                    radiuscnt = 2;
                    iangleoffset = 0.0f;
                    colour = "W";
                }

                if (i > 12)
                {
                    ringInset = 6;
                    radiuscnt = 2;
                    iangleoffset = 0.5F;
                    colour = "B";
                }

                // Worked example: for i = 1 the angle is 60 degrees, so x = 240 + 40 * 0.5 = 260
                // and y = 400 + 40 * 0.866 = 434.6, rounded to 435. For i = 13 the angle is 810
                // degrees, the same as 90 degrees, giving (240, 468).
                float y = (int)Math.Round(cy + (ringSize-ringInset)*radiuscnt * Math.Sin((60* (Math.PI/180))* (i+iangleoffset)));
                float x = (int)Math.Round(cx + (ringSize-ringInset)*radiuscnt * Math.Cos((60* (Math.PI/180))* (i+iangleoffset)));
                coinLayout[i] =string.Format("{0},{1},{2}",x.ToString(),y.ToString(),colour);
            }
        }

        /// <summary>
        /// Returns true as soon as any body in the list is awake. An empty list gives false, so a
        /// board with no coins left never blocks shots.
        /// </summary>
        private bool CoinAwakeCheck(List<Body> coins)
        {
            bool awakeCheck = false;
            foreach (Body coin in coins)
            {
                if (coin.Awake)
                {
                    awakeCheck = true;
                    break;
                }
            }
            return awakeCheck;
        }

        /// <summary>
        /// Drawing order decides layering. The board comes first, then the scoreboard, coins and
        /// striker, the win banners, the wait text, and the UI texture last on top.
        /// </summary>
        void OnDraw(Object sender, GameTimerEventArgs e)
        {
            SharedGraphicsDeviceManager.Current.GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);
            elementRenderer.Render();

            spriteBatch.Begin();
            DrawBoardGraphics();
            DrawScoreBoard();
            DrawCarromBoardCoinsAndStriker();
            DrawGameStatus(); 
            ShowWait();
            spriteBatch.Draw(elementRenderer.Texture, Vector2.Zero, Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Projects the full 480x800 screen, converted to simulation units, with y pointing down so
        /// debug shapes line up with the sprites.
        /// </summary>
        private void DebugView()
        {
            Microsoft.Xna.Framework.Matrix projection = Matrix.CreateOrthographicOffCenter(0f,
                                                                                           ConvertUnits.ToSimUnits(
                                                                                               480),
                                                                                           ConvertUnits.ToSimUnits(
                                                                                               800), 0f, 0f, 1f);

            Microsoft.Xna.Framework.Matrix view = Matrix.Identity;
            debugViewXNA.RenderDebugData(ref projection, ref view);
        }

        /// <summary>
        /// The board image starts under the 80-pixel scoreboard strip. Each 40-pixel corner image
        /// covers a pocket, and the turn marker is centred on the current player's baseline.
        /// </summary>
        private void DrawBoardGraphics()
        {
            spriteBatch.Draw(boardBG,new Vector2(0,80),Color.White);
            spriteBatch.Draw(lefttop,new Vector2(0,80),Color.White);
            spriteBatch.Draw(righttop,new Vector2(480-40,80),Color.White);

            spriteBatch.Draw(leftbot, new Vector2(0, 720-40), Color.White);
            spriteBatch.Draw(rightbot, new Vector2(480-40,720-40), Color.White);

            if (playerIndex == 0)
            {
                spriteBatch.Draw(turn, new Vector2(240- (turn.Width/2), 653-(turn.Height/2)), Color.White);
            }
            if (playerIndex == 1)
            {
                spriteBatch.Draw(turn, new Vector2(240 - (turn.Width / 2), 147 - (turn.Height /2)), Color.White);
            }
        }

        /// <summary>
        /// Black's total is centred at x = 160 and white's at x = 320, with the queen owner's
        /// letter between them at 240, all on the row centred at y = 21. The clock, the "1P" or
        /// "2P" label and the red board count share that row.
        /// </summary>
        private void DrawScoreBoard()
        {
            string playing=string.Empty;
                
            if(maxPlayers==2) {playing="2P";}
            else{playing="1P";}

            spriteBatch.Draw(scoreboard, new Vector2(240-(scoreboard.Width/2), 1), Color.White);
            Vector2 textSize = scoreFont.MeasureString(gameInfo.totalWhiteScore.ToString());
            Vector2 textPosition = new Vector2((320 - (textSize.X / 2)), (21 - (textSize.Y / 2)));
            spriteBatch.DrawString(scoreFont, gameInfo.totalWhiteScore.ToString(), textPosition, Color.White);

            textSize = scoreFont.MeasureString(gameInfo.totalBlackScore.ToString());
            textPosition = new Vector2((160 - (textSize.X / 2)), (21 - (textSize.Y / 2)));
            spriteBatch.DrawString(scoreFont, gameInfo.totalBlackScore.ToString(), textPosition, Color.White);
            spriteBatch.DrawString(scoreFont, queenLastPocketBy, new Vector2(240- (scoreFont.MeasureString(queenLastPocketBy).X/2), 21-(scoreFont.MeasureString(queenLastPocketBy).Y/2)), Color.White);

            textSize = boardInfo.MeasureString(gameElapsedTimeDisplay);
            textPosition = new Vector2(75, (21 - (textSize.Y / 2)));
            spriteBatch.DrawString(boardInfo, gameElapsedTimeDisplay, textPosition , Color.Yellow);

            spriteBatch.DrawString(boardInfo, playing, new Vector2(400-15, 21-(boardInfo.MeasureString(playing).Y/2)), Color.Yellow);

            textSize = scoreFont.MeasureString(gameInfo.totalBoards.ToString());
            textPosition = new Vector2(400 - 35, 21-(textSize.Y / 2));
            spriteBatch.DrawString(scoreFont, gameInfo.totalBoards.ToString(), textPosition, Color.Red);
        }

        /// <summary>
        /// While a game or board is over, it freezes every remaining coin on each frame and draws
        /// the matching banner at the centre. A game win takes priority over a board win.
        /// </summary>
        private void DrawGameStatus()
        {
            if (gameInfo.gameOver)
            {
                GameOrBoardOverDisableAllCoins();
                if (gameInfo.gameWinner == "W")
                {
                    spriteBatch.Draw(gwin_w, new Vector2(240- (gwin_w.Width / 2), 400- (gwin_w.Height / 2)), Color.White);
                }
                if (gameInfo.gameWinner == "B")
                {
                    spriteBatch.Draw(gwin_b, new Vector2(240 - (gwin_b.Width / 2), 400 - (gwin_b.Height / 2)), Color.White);
                }
            }
            else
                if (gameInfo.boardOver)
                {
                    GameOrBoardOverDisableAllCoins();
                    if (gameInfo.boardWinner == "W")
                    {
                        spriteBatch.Draw(bwin_w, new Vector2(240- (bwin_w.Width / 2), 400- (bwin_w.Height / 2)), Color.White);
                    }
                    if (gameInfo.boardWinner == "B")
                    {
                        spriteBatch.Draw(bwin_b, new Vector2(240- (bwin_b.Width / 2), 400- (bwin_b.Height / 2)), Color.White);
                    }
                }
        }

        /// <summary>
        /// Coins stay static until a new board or game replaces every body.
        /// </summary>
        private void GameOrBoardOverDisableAllCoins()
        {
            //coins left on the board no longer move
            foreach (Body coin in queenCoin.Concat(whiteCoins).Concat(blackCoins))
            {
                coin.IsStatic = true;
            }
        }

        /// <summary>
        /// Physics positions are body centres, so half the texture size is subtracted to find the
        /// top-left drawing corner. Pocketed coins are no longer in the lists and therefore vanish.
        /// </summary>
        private void DrawCarromBoardCoinsAndStriker()
        {
            if (queenCoin.Count > 0)
            {
                foreach (Body b in queenCoin)
                {
                    spriteBatch.Draw(redcoin,
                                     ConvertUnits.ToDisplayUnits(new Vector2(b.Position.X - ConvertUnits.ToSimUnits((redcoin.Width / 2)),
                                                        b.Position.Y - ConvertUnits.ToSimUnits((redcoin.Height / 2)))), Color.White);
                }
            }
            if (whiteCoins.Count > 0)
            {
                foreach (Body b in whiteCoins)
                {
                    spriteBatch.Draw(whitecoin,
                                     ConvertUnits.ToDisplayUnits(new Vector2(b.Position.X - ConvertUnits.ToSimUnits((whitecoin.Width / 2)),
                                                        b.Position.Y - ConvertUnits.ToSimUnits((whitecoin.Height / 2)))), Color.White);
                }
            }
            if (blackCoins.Count > 0)
            {
                foreach (Body b in blackCoins)
                {
                    spriteBatch.Draw(blackcoin,
                                     ConvertUnits.ToDisplayUnits(new Vector2(b.Position.X - ConvertUnits.ToSimUnits((blackcoin.Width / 2)),
                                                        b.Position.Y - ConvertUnits.ToSimUnits((blackcoin.Height / 2)))), Color.White);
                }
            }

                spriteBatch.Draw(striker,
                                 ConvertUnits.ToDisplayUnits(new Vector2(coinStriker.Position.X - ConvertUnits.ToSimUnits((striker.Width / 2)),
                                                                     coinStriker.Position.Y - ConvertUnits.ToSimUnits((striker.Height / 2)))),
                                 Color.White);
        }

        /// <summary>
        /// Back navigation keeps the default behaviour. OnNavigatedFrom then stops the timer.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
        }

        /// <summary>
        /// Opens a fixed web page in the phone's browser when the linked UI element is tapped.
        /// </summary>
        private void fb_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            LaunchBrowser("http://www.facebook.com/pages/Example-Page/100000000000000");
        }

        /// <summary>
        /// The link must be an absolute address, otherwise the Uri constructor throws before the
        /// browser task is shown.
        /// </summary>
        private void LaunchBrowser(string link)
        {
            WebBrowserTask wbt = new WebBrowserTask();
            wbt.Uri = new Uri(link, UriKind.Absolute);
            wbt.Show();
        }
    }
}
