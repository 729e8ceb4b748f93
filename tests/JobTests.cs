/*
 * Each test runs DBBGame on the XNA stubs and follows one job of the game. Keys go in through
 * Keyboard.SetState, and the stub GamePad reads the same state for pad one, so Enter acts as
 * Start. Frames run through RunOneFrame, or UpdateAt calls the current state's Update directly at
 * a chosen time. The keyboard state and SoundManager.Get() are static and shared, so tests run one
 * at a time and each builds a fresh game. Field reads private fields through reflection where no
 * public member exposes them.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

// the keyboard and the sound manager are shared by every game
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DoubleBeerBlaster.Tests
{
    // One test a job of the game, through DBBGame as Program runs it.
    public class JobTests
    {
        // A game built in the output folder, where Content/ is, after its first frame.
        internal static DBBGame NewGame()
        {
            // The stub ContentManager combines RootDirectory with the asset name, so a relative
            // root is resolved against the current directory.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Keyboard state is static, so a key left held by an earlier test would otherwise
            // reach this game's first frame.
            Keyboard.SetState(new KeyboardState());
            DBBGame game = new DBBGame();
            game.RunOneFrame();
            return game;
        }

        // One frame with these keys held, then one with them released.
        internal static void Press(DBBGame game, params Keys[] keys)
        {
            Hold(game, 1, keys);
            Hold(game, 1);
        }

        internal static void Hold(DBBGame game, int frames, params Keys[] keys)
        {
            // The stub GamePad.GetState for player one reads this same state, so Enter, arrows,
            // Q/E and I/J/K/L reach the game as pad input, while A, B, X, Y and Escape stay
            // keyboard keys.
            Keyboard.SetState(new KeyboardState(keys));
            for (int i = 0; i < frames; i++)
                game.RunOneFrame();
            // Clearing the keys afterwards means later UpdateAt calls, and the next Press, start
            // with nothing held.
            Keyboard.SetState(new KeyboardState());
        }

        internal static GameTime At(double seconds)
        {
            // The elapsed part is always a sixtieth of a second, so repeated calls at the same
            // total time still advance anything that moves by elapsed time.
            return new GameTime(TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(1 / 60.0));
        }

        internal static void UpdateAt(DBBGame game, double seconds)
        {
            // Update is called on the current state directly with a new Utilities.PadState, so the
            // test picks the time and no frame is drawn.
            game.CurrentGameState.Update(game, At(seconds), new Utilities.PadState());
        }

        // The round as GoScreenState starts it, at game time 0.
        internal static DBBGame StartRound()
        {
            DBBGame game = NewGame();
            game.CurrentGameState = game.PlayingState;
            // The round starts at time 0, so later UpdateAt times are seconds into the round.
            game.PlayingState.RestartGame(game, At(0));
            return game;
        }

        internal static T Field<T>(object owner, string name)
        {
            // GetField with NonPublic and Instance does not return private fields declared on a
            // base class, so each type up the chain is searched in turn.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            // Reached only when no type in the chain declares a field of that name.
            throw new MissingFieldException(name);
        }

        [Fact]
        public void StartsOnTheTitleScreenAtTheResolutionsSize()
        {
            DBBGame game = NewGame();

            Assert.Same(game.TitleScreen, game.CurrentGameState);
            // The stub device reports its back buffer's size, so these values come from the size
            // the game asked for.
            Assert.Equal(1280, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(720, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.NotNull(game.GameMenus.GetMenu("TitleMenu"));
        }

        [Fact]
        public void StartOnTheTitleScreenLeadsToTheTitleMenu()
        {
            DBBGame game = NewGame();

            Press(game, Keys.Enter);

            Assert.IsType<TitleMenuState>(game.CurrentGameState);
        }

        [Fact]
        public void TitleMenuPicksTheItemUnderTheCursor()
        {
            DBBGame game = NewGame();
            // The first A leaves the title screen for the title menu, so the cursor starts on the
            // first item; one Down moves it to the second, Instructions.
            Press(game, Keys.A);

            Press(game, Keys.Down);
            Press(game, Keys.A);

            Assert.Same(game.InstructionsScreen, game.CurrentGameState);
        }

        [Fact]
        public void InstructionsGoBackToTheTitleMenu()
        {
            DBBGame game = NewGame();
            game.CurrentGameState = game.InstructionsScreen;

            Press(game, Keys.A);

            Assert.IsType<TitleMenuState>(game.CurrentGameState);
        }

        [Fact]
        public void CreditsShowAndGoBackToTheTitleMenu()
        {
            DBBGame game = NewGame();
            Press(game, Keys.Enter);
            Press(game, Keys.Down);
            Press(game, Keys.Down);
            // Two Downs from the first item reach the third, Credits.
            Press(game, Keys.A);
            Assert.IsType<CreditsState>(game.CurrentGameState);

            Press(game, Keys.A);

            Assert.IsType<TitleMenuState>(game.CurrentGameState);
        }

        [Fact]
        public void PlayLeadsToTheDifficultyWhosePickGoesOnToReady()
        {
            DBBGame game = NewGame();
            Press(game, Keys.Enter);
            // A with no Down picks the first title item, Play.
            Press(game, Keys.A);
            Assert.IsType<DifficultySelectionState>(game.CurrentGameState);

            Press(game, Keys.Down);
            Press(game, Keys.Down);
            // Two Downs from the first difficulty reach the third, Hard.
            Press(game, Keys.A);

            Assert.Equal(EDifficulty.Hard, game.Difficulty);
            Assert.IsType<ReadyScreenState>(game.CurrentGameState);
        }

        [Fact]
        public void ReadyCountsDownThenGoStartsTheRoundWithItsMusic()
        {
            DBBGame game = NewGame();
            GUIFrame frame = game.GameMenus.GetFrame("GetReady");
            // The countdown is timed from the start time passed in, 10 s here, so 10.02 s shows 3,
            // 12.5 s shows 1, and by 13.2 s it shows Go!.
            game.CurrentGameState = new ReadyScreenState(game, game.GameMenus, At(10));

            UpdateAt(game, 10.02);
            Assert.Equal("Get Ready! 3", frame.DisplayText);
            UpdateAt(game, 12.5);
            Assert.Equal("Get Ready! 1", frame.DisplayText);
            UpdateAt(game, 13.1);
            UpdateAt(game, 13.2);
            Assert.Equal("Go!", frame.DisplayText);
            // Over four seconds after the start, the Go screen has handed over to the round.
            UpdateAt(game, 14.2);

            Assert.Same(game.PlayingState, game.CurrentGameState);
            Assert.Contains(game.LightReceiver, game.Components.Cast<GameComponent>());
            Assert.Equal(6, game.EnemyList.Count);
            // The current music cue is read from SoundManager's private field; the stub Cue only
            // records Play and Stop, so IsPlaying shows that Play was called.
            Cue music = Field<Cue>(SoundManager.Get(), "CurrentMusicCue");
            Assert.Equal("BeerBottlesIntro", music.Name);
            Assert.True(music.IsPlaying);
        }

        [Fact]
        public void PlayerMovesInsideThePlayAreaSwitchesBeerAndPours()
        {
            DBBGame game = StartRound();

            // Left moves the left stick to -X, Q is the left trigger and J turns the right stick
            // to -X. Sixty frames are enough to reach the left edge, where the player stays at
            // MinX plus its radius.
            Hold(game, 60, Keys.Left, Keys.Q, Keys.J);

            PlayerObject player = game.Player;
            // Compared to four decimal places, since the clamped position is a float sum.
            Assert.Equal(game.MinX + player.Radius, player.Position.X, 4);
            Assert.Equal(EBeerType.Light, player.BeerType);
            Assert.Equal(new Vector2(-1, 0), player.Direction);
            // L turns the right stick to +X and E is the right trigger, which switches to dark
            // beer and sprays particles.
            Hold(game, 1, Keys.L, Keys.E);
            Assert.Equal(EBeerType.Dark, player.BeerType);
            Assert.NotEmpty(Field<System.Collections.IList>(player.Spray, "m_beerParticles"));
        }

        [Fact]
        public void FullMugsAreDrunkAndEmptiedAfterTheDrinkTime()
        {
            DBBGame game = StartRound();
            // Four fills each, after which both mugs report a FillAmount of 1, their full level.
            for (int i = 0; i < 4; i++)
            {
                game.LightReceiver.Fill();
                game.DarkReceiver.Fill();
            }

            UpdateAt(game, 1);
            Assert.Equal("Drink Left! 3...", game.GameMenus.GetFrame("DrinkLeft").DisplayText);
            Assert.Equal("Drink Right! 3...", game.GameMenus.GetFrame("DrinkRight").DisplayText);
            Assert.Equal(1f, game.PlayingState.LeftDrinkTotal);
            Assert.Equal(1f, game.PlayingState.RightDrinkTotal);
            Assert.Equal(1f, game.LightReceiver.FillAmount);
            // at a view smaller than the texture, the full mug's beer still fills the mug around its centre
            game.ViewHeight = 360;
            game.GraphicsDevice.Clear(Color.Black);
            game.LightReceiver.Draw(At(1));
            System.Drawing.Bitmap screen = Field<System.Drawing.Bitmap>(game.GraphicsDevice, "BackBuffer");
            // Receiver positions are in units of view height, so at 360 pixels high the centre is
            // the position times 360.
            Vector2 centre = game.LightReceiver.Position * 360;
            for (int i = 0; i < 8; i++)
            {
                // Eight points, one every 45 degrees, 12 pixels from the centre, must all be sandy
                // brown; System.Drawing's SandyBrown is 244, 164, 96, the same as the stub
                // Color's.
                Vector2 inside = centre + 12 * Utilities.RadiansToVec2(i * (float)Math.PI / 4);
                Assert.Equal(System.Drawing.Color.SandyBrown.ToArgb(), screen.GetPixel((int)inside.X, (int)inside.Y).ToArgb());
            }

            // At 3.1 s, 2.1 s after the drink countdown was seen starting at 3, the mugs have been
            // drunk and emptied.
            UpdateAt(game, 3.1);
            Assert.Equal(0f, game.LightReceiver.FillAmount);
            Assert.Equal(0f, game.DarkReceiver.FillAmount);
        }

        [Fact]
        public void EnemiesComeAtTheirTimeChaseBurstAndVanish()
        {
            DBBGame game = StartRound();
            GOEnemy enemy = game.EnemyList[0];
            Assert.Equal(EBeerType.Light, enemy.BeerType);
            // The round clock is set directly, one second before this enemy's start, and it must
            // not yet be a component.
            game.CurrentRoundTime = enemy.StartTime - 1;
            UpdateAt(game, 1);
            Assert.DoesNotContain(enemy, game.Components.Cast<GameComponent>());

            // Past its start plus the spawn time, the enemy has joined the components.
            game.CurrentRoundTime = enemy.StartTime + GOEnemy.SpawnTime + 0.1f;
            UpdateAt(game, 2);
            Assert.Contains(enemy, game.Components.Cast<GameComponent>());
            float distance = Vector2.Distance(enemy.Position, game.Player.Position);
            // Thirty updates at the same total time still move the enemy, because each carries
            // At's fixed 1/60 s elapsed time.
            for (int i = 0; i < 30; i++)
                UpdateAt(game, 2);
            Assert.True(Vector2.Distance(enemy.Position, game.Player.Position) < distance);

            // A dark particle hitting a light enemy costs exactly one penalty.
            BeerParticle wrong = new BeerParticle(game, null, enemy.Position, Vector2.UnitX, 0, 1, EBeerType.Dark);
            enemy.ReactToFluid(wrong, game.Player.Spray);
            Assert.Equal(game.GameConfiguration.PenaltyAmount, game.PlayingState.PenaltyScore);
            BeerParticle right = new BeerParticle(game, null, enemy.Position, Vector2.UnitX, 0, 1, EBeerType.Light);
            // Three hundred light particles burst the enemy, and its beer goes to the dark
            // receiver, not the light one.
            for (int i = 0; i < 300; i++)
                enemy.ReactToFluid(right, game.Player.Spray);
            Assert.Equal(game.GameConfiguration.FillAmount, game.DarkReceiver.FillAmount);
            Assert.Equal(0f, game.LightReceiver.FillAmount);

            // Past the death time the enemy is gone from both the components and EnemyList.
            game.CurrentRoundTime += GOEnemy.DeathTime + 0.1f;
            UpdateAt(game, 3);
            Assert.DoesNotContain(enemy, game.Components.Cast<GameComponent>());
            Assert.DoesNotContain(enemy, game.EnemyList);
        }

        [Fact]
        public void BlockerBubblesRiseThroughTheRound()
        {
            DBBGame game = StartRound();

            BlockerBubble[] bubbles = game.Components.OfType<BlockerBubble>().ToArray();
            Assert.Equal(game.GameConfiguration.MaxBubbles, bubbles.Length);
            // At least one bubble has dark beer.
            Assert.Contains(bubbles, b => b.BeerType == EBeerType.Dark);
            float[] heights = bubbles.Select(b => b.Position.Y).ToArray();
            for (int i = 0; i < 10; i++)
                UpdateAt(game, 1);

            // Rising means a smaller Y, since screen Y grows downwards.
            for (int i = 0; i < bubbles.Length; i++)
                Assert.True(bubbles[i].Position.Y < heights[i]);
        }

        [Fact]
        public void HudCountsTheRoundTimeDown()
        {
            DBBGame game = StartRound();
            GUIFrame roundTime = game.GameMenus.GetFrame("RoundTime");

            UpdateAt(game, 0.5);
            // Half a second in shows 60 and a second and a half in shows 59, so the shown number
            // only drops once a whole second has passed.
            Assert.Equal("60", roundTime.DisplayText);
            UpdateAt(game, 1.5);
            Assert.Equal("59", roundTime.DisplayText);
        }

        [Fact]
        public void StartPausesAndResumesAndRestartGoesToTheTitleScreen()
        {
            DBBGame game = StartRound();

            // Enter is the pad's Start, which opens the pause menu and, pressed again, resumes.
            Press(game, Keys.Enter);
            Assert.IsType<PauseMenuState>(game.CurrentGameState);
            Press(game, Keys.Enter);
            Assert.Same(game.PlayingState, game.CurrentGameState);

            Press(game, Keys.Enter);
            Press(game, Keys.Down);
            // The pause menu's second item returns to the title screen.
            Press(game, Keys.A);
            Assert.Same(game.TitleScreen, game.CurrentGameState);
        }

        [Fact]
        public void RoundEndsAtRoundTimeWithTheScoreAndItsMenu()
        {
            DBBGame game = StartRound();
            game.LightReceiver.Fill();
            // One filled light mug reported as full counts as 1 oz of light beer in the score.
            game.PlayingState.OnMugFull(game.LightReceiver, At(1));

            // Updating just past RoundTime ends the round.
            UpdateAt(game, game.GameConfiguration.RoundTime + 0.1);

            Assert.IsType<PlayingGameState.RoundEndState>(game.CurrentGameState);
            Assert.StartsWith("Light Beer Drank: 1 oz.\nDark Beer Drank: 0 oz.", game.GameMenus.GetFrame("Score").DisplayText);
            Hold(game, 1);
            Press(game, Keys.A);
            Assert.IsType<TitleMenuState>(game.CurrentGameState);
        }

        [Fact]
        public void SongPlaysItsSectionsAndLoopsFromLoopStart()
        {
            NewGame();
            SoundManager sound = SoundManager.Get();
            // Each loop records the current section, checks that an update keeps a cue that is
            // still playing, then stops it with the stub Cue so the next update moves on.
            sound.PlayMusic("BeerBottles");
            string[] heard = new string[5];
            for (int i = 0; i < heard.Length; i++)
            {
                Cue cue = Field<Cue>(sound, "CurrentMusicCue");
                heard[i] = cue.Name;
                sound.Update(At(1));
                Assert.Same(cue, Field<Cue>(sound, "CurrentMusicCue"));
                cue.Stop(AudioStopOptions.AsAuthored);
                sound.Update(At(1));
            }

            // After Intro, Verse and Chorus the song goes back to Verse, so the loop starts at the
            // verse, not the intro.
            Assert.Equal(new[] { "BeerBottlesIntro", "BeerBottlesVerse", "BeerBottlesChorus", "BeerBottlesVerse", "BeerBottlesChorus" }, heard);
            sound.StopMusic();
            sound.Update(At(1));
            // After StopMusic and an update, the current cue reports stopped.
            Assert.True(Field<Cue>(sound, "CurrentMusicCue").IsStopped);
        }
    }
}
