/*
 * Checks the game's helper rules against a game built by the shared NewGame and StartRound
 * helpers: area remapping, clamping, colour packing, input edge detection, menu cursor limits, mug
 * filling and penalties, menu layout and particle evaporation. Input is driven by setting the
 * keyboard state before each update. PadState keeps the previous frame, so the order of state
 * changes and update calls decides which presses count as new.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static DoubleBeerBlaster.Tests.JobTests;

namespace DoubleBeerBlaster.Tests
{
    // The rules, branches and error paths that the jobs rest on.
    public class RuleTests
    {
        [Fact]
        public void UtilitiesMapOntoThePlayAreaClampAndPack()
        {
            DBBGame game = NewGame();

            // The corners (-1, -1) and (1, 1) land on the play area's minimum and maximum, so the
            // remap takes the -1..1 range onto the area.
            Assert.Equal(new Vector2(game.MinX, game.MinY), Utilities.RemapToGameArea(game, new Vector2(-1, -1)));
            Assert.Equal(new Vector2(game.MaxX, game.MaxY), Utilities.RemapToGameArea(game, new Vector2(1, 1)));
            Curve x = game.Content.Load<Curve>("Curves\\LightMoveX");
            Curve y = game.Content.Load<Curve>("Curves\\LightMoveY");
            // At time zero the light-mug curves are expected to give (-0.7, -0.6) in -1..1 space
            // before remapping.
            Vector2 mug = Utilities.RemapMotion(game, x, y, At(0));
            Assert.Equal(Utilities.RemapToGameArea(game, new Vector2(-0.7f, -0.6f)).X, mug.X, 4);
            Assert.Equal(Utilities.RemapToGameArea(game, new Vector2(-0.7f, -0.6f)).Y, mug.Y, 4);
            // The order is value, then minimum, then maximum: -3 is below 1, so the result is 1.
            Assert.Equal(1f, Utilities.Clamp(-3f, 1f, 2f));
            Assert.Equal(2f, Utilities.Clamp(3f, 1f, 2f));
            Assert.Equal(1.5f, Utilities.Clamp(1.5f, 1f, 2f));
            // The vector is the angle's cosine and sine, so -π/2 gives (0, -1).
            Vector2 down = Utilities.RadiansToVec2(-(float)Math.PI / 2);
            Assert.Equal(0f, down.X, 4);
            Assert.Equal(-1f, down.Y, 4);
            Color color = new Color();
            Utilities.BuildColor(1f, 0.5f, 0f, 1f, ref color);
            // PackedValue holds alpha, blue, green and red from the high byte down. The expected
            // value has full alpha and blue, green 0x7F from 0.5, and zero red.
            Assert.Equal(0xFFFF7F00u, color.PackedValue);
        }

        [Fact]
        public void CheckButtonsReportsPressedOnlyOnTheFirstFrame()
        {
            Utilities.PadState state = new Utilities.PadState();
            Keyboard.SetState(new KeyboardState(Keys.A, Keys.Enter));

            // A and Enter are down and were up in the fresh state, so both Pressed flags are set.
            Utilities.CheckButtons(0, ref state);
            Assert.True(state.PressedA && state.PressedStart);
            // The keys are still held, so A stays true but the one-frame Pressed flags clear.
            Utilities.CheckButtons(0, ref state);
            Assert.True(state.A && !state.PressedA && !state.PressedStart);
            Keyboard.SetState(new KeyboardState());
            Utilities.CheckButtons(0, ref state);
            Assert.False(state.A || state.Start);
        }

        [Fact]
        public void CheckDirectionsStepsOnAPressThenAsTheHeldKeyAddsUp()
        {
            Utilities.PadState state = new Utilities.PadState();
            state.Reset();
            Keyboard.SetState(new KeyboardState(Keys.Down));
            bool[] steps = new bool[6];
            bool left, right, up;

            // One step fires on the press frame. The held value then builds up and fires again
            // only on the sixth call.
            for (int i = 0; i < steps.Length; i++)
                Utilities.CheckDirections(0, out left, out right, out up, out steps[i], ref state);
            Keyboard.SetState(new KeyboardState());

            // the arrow is pad one's left stick, which adds the cursor speed each frame while held
            Assert.Equal(new[] { true, false, false, false, false, true }, steps);
        }

        [Fact]
        public void MenuCursorStopsAtTheEndsAndAnAHeldSinceItAppearedDoesNotPick()
        {
            DBBGame game = NewGame();
            Menu menu = game.GameMenus.GetMenu("DifficultyMenu");

            // A has been held since the menu appeared, so it is not a new press and nothing is
            // returned.
            Keyboard.SetState(new KeyboardState(Keys.A));
            Assert.Null(menu.Update(At(0)));
            // Up from the first item stays on Easy.
            Keyboard.SetState(new KeyboardState(Keys.Up));
            menu.Update(At(0));
            Assert.Equal("Easy", Pick(menu).Action);
            // Four separate down presses go past the last item, and the cursor stops on Hard.
            for (int i = 0; i < 4; i++)
            {
                Keyboard.SetState(new KeyboardState(Keys.Down));
                menu.Update(At(0));
                Keyboard.SetState(new KeyboardState());
                menu.Update(At(0));
            }
            Assert.Equal("Hard", Pick(menu).Action);
        }

        /// <summary>
        /// The keys are released first so that A is a fresh press, and the item comes from the
        /// press frame. A final release leaves no key held for the next caller.
        /// </summary>
        static MenuItem Pick(Menu menu)
        {
            Keyboard.SetState(new KeyboardState());
            menu.Update(At(0));
            Keyboard.SetState(new KeyboardState(Keys.A));
            MenuItem item = menu.Update(At(0));
            Keyboard.SetState(new KeyboardState());
            menu.Update(At(0));
            return item;
        }

        [Fact]
        public void MugTakesItsOwnBeerUntilFullOnceAndPenalisesTheOther()
        {
            DBBGame game = StartRound();
            GOReceiver mug = game.LightReceiver;
            BeerParticle light = new BeerParticle(game, null, mug.Position, Vector2.UnitX, 0, 1, EBeerType.Light);
            BeerParticle dark = new BeerParticle(game, null, mug.Position, Vector2.UnitX, 0, 1, EBeerType.Dark);

            // The first light particle is accepted and adds one FillAmount.
            Assert.True(mug.ReactToFluid(light, game.Player.Spray));
            Assert.Equal(game.GameConfiguration.FillAmount, mug.FillAmount);
            // The extra fills stop at 1, and the left drink total rises to 1.
            for (int i = 0; i < 6; i++)
                mug.ReactToFluid(light, game.Player.Spray);
            Assert.Equal(1f, mug.FillAmount);
            Assert.Equal(1f, game.PlayingState.LeftDrinkTotal);
            // After emptying, filling starts again from zero.
            mug.Empty();
            mug.ReactToFluid(light, game.Player.Spray);
            Assert.Equal(game.GameConfiguration.FillAmount, mug.FillAmount);

            // Dark beer in the light mug leaves the fill unchanged and adds PenaltyAmount to the
            // penalty score.
            mug.ReactToFluid(dark, game.Player.Spray);
            Assert.Equal(game.GameConfiguration.FillAmount, mug.FillAmount);
            Assert.Equal(game.GameConfiguration.PenaltyAmount, game.PlayingState.PenaltyScore);
        }

        [Fact]
        public void MenusAndFramesAreCentredAndAnUnknownNameGivesNull()
        {
            DBBGame game = NewGame();

            Rectangle title = Field<Rectangle>(game.GameMenus.GetMenu("TitleMenu"), "MenuRect");
            Rectangle roundTime = Field<Rectangle>(game.GameMenus.GetFrame("RoundTime"), "MenuRect");
            // On the 1280 by 720 screen, menus are centred on both axes, while frames are centred
            // only horizontally and sit at y 10.
            Assert.Equal((1280 - title.Width) / 2, title.X);
            Assert.Equal((720 - title.Height) / 2, title.Y);
            Assert.Equal((1280 - roundTime.Width) / 2, roundTime.X);
            Assert.Equal(10, roundTime.Y);
            Assert.Null(game.GameMenus.GetMenu("NoSuchMenu"));
            Assert.Null(game.GameMenus.GetFrame("NoSuchFrame"));
        }

        [Fact]
        public void BeerThatLeavesThePlayAreaEvaporates()
        {
            DBBGame game = NewGame();
            // The particle starts 0.02 inside the right edge, moving right.
            BeerParticle beer = new BeerParticle(game, null, new Vector2(game.MaxX - 0.02f, 0.5f), Vector2.UnitX, 1f, 1, EBeerType.Dark);

            // Each 0.01 update moves it toward the edge. It is still inside after the first update
            // and marked evaporated after the second.
            beer.Update(At(0.01));
            Assert.False(beer.Evaporated);
            beer.Update(At(0.01));
            Assert.True(beer.Evaporated);
        }
    }
}
