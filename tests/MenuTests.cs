/*
 * Checks the menu framework through the Game helper, with each test building a fresh game and
 * reading the drawn rows in screen order. Games open the Forge by default or the Trainer through
 * Game.Trainer. The tests cover the setup file and the keys and colours it sets, opening, moving,
 * going back and closing, the scrolling row window, and wrapping and held scrollers. They also
 * cover the capped text entry and the status and info lines under the rows.
 */
using System.IO;
using System.Linq;
using ScriptHost;
using Xunit;

namespace ValvoDor.Tests
{
    /// <summary>The menu framework both programs share.</summary>
    public class MenuTests
    {
        [Fact]
        public void FirstStartWritesTheSetupFileAndStartsTheForge()
        {
            var game = new Game();

            // With no setup file, the written file matches the default setup text and the menu
            // starts closed.
            Assert.Equal(Game.DefaultSetup, File.ReadAllText(Path.Combine(Game.Folder, "scripts", "menu_setup.txt")));
            Assert.Empty(game.Rows);
            game.Press("F5");
            Assert.Equal("Forge Menu", game.Rows[0]);
        }

        [Fact]
        public void KeysAndColoursComeFromTheSetupFile()
        {
            // The setup puts a comment and a blank line before the key line, rebinds opening to
            // NumPad8, picks text colour 9 and drops ActiveMenu.
            string setup = Game.DefaultSetup
                .Replace("OpenCloseMenu = F5", "# the menu key\n\nOpenCloseMenu = NumPad8")
                .Replace("MenuItemTextColor = 1", "MenuItemTextColor = 9")
                .Replace("ActiveMenu = Forge\n", "");
            var game = new Game(setup);

            // Once opening is rebound, F5 no longer opens the menu.
            game.Press("F5");
            Assert.Empty(game.Rows);
            game.Press("NumPad8");
            // A setup without ActiveMenu starts the Forge.
            Assert.Equal("Forge Menu", game.Rows[0]);
            // Colour 9 from the setup is drawn as these RGBA values.
            Assert.Equal("93,182,229,255", game.ColourOf("Prop List"));
        }

        [Fact]
        public void OpenNavigateSelectGoBackAndClose()
        {
            var game = Game.Trainer();

            // The two pad buttons given in one command open the menu without any key.
            game.Run("pad FrontendRb FrontendX");
            Assert.Equal(new[] { "Main Menu", "Self Options", "World Options", "Misc Options" }, game.Rows);
            game.Select("Misc Options");
            Assert.Equal(new[] { "Misc Options", "Body Guards" }, game.Rows);
            // NumPad0 goes back to the parent page.
            game.Run("press NumPad0", "frames 1");
            Assert.Equal("Main Menu", game.Rows[0]);
            game.Press("F5");
            Assert.Empty(game.Rows);
        }

        [Fact]
        public void PressCountsOnReleaseOnly()
        {
            var game = new Game();

            // Four frames held and one released: one press, so the menu opens once and stays open.
            game.Run("hold F5 4");
            Assert.Equal("Forge Menu", game.Rows[0]);
        }

        [Fact]
        public void MovesWrapAtBothEndsSkipSpacersAndScrollTheWindow()
        {
            var game = new Game();
            game.Press("F5");

            // Moving up from the first row wraps to the last entry and scrolls the window to the
            // end of the list, with 12 rows drawn in all.
            game.Press("NumPad8");
            Assert.Equal("Z: < 0.000 >", game.Highlighted);
            Assert.Equal("Freeze Object < Freeze >", game.Rows[2]);
            Assert.Equal(12, game.Rows.Length);
            // Moving down from the last entry wraps to the first and scrolls the window back to
            // the top.
            game.Press("NumPad2");
            Assert.Equal("Prop List < Enter Custom Prop >", game.Highlighted);
            Assert.Equal("Prop List < Enter Custom Prop >", game.Rows[2]);

            game.GoTo("Freeze Object");
            // Moving down from Freeze Object skips the spacer under it and lands on Precision, and
            // moving up skips it again.
            game.Press("NumPad2");
            Assert.StartsWith("Precision", game.Highlighted);
            game.Press("NumPad8");
            Assert.StartsWith("Freeze Object", game.Highlighted);

            // One entry more than the rows: wrapping up scrolls the last entry into the bottom row.
            game = new Game(Game.DefaultSetup.Replace("MaxItemsVisible = 10", "MaxItemsVisible = 15"));
            game.Press("F5");
            game.Press("NumPad8");
            Assert.Equal("Z: < 0.000 >", game.Highlighted);
        }

        [Fact]
        public void ScrollersWrapAtTheirBoundsAndRepeatWhileHeld()
        {
            var game = new Game();
            game.Press("F5");

            game.GoTo("Object Mode");
            // Left from the first mode wraps to Point, and right from Point wraps back to None.
            game.Press("NumPad4");
            Assert.Equal("Object Mode < Point >", game.Highlighted);
            game.Press("NumPad6");
            Assert.Equal("Object Mode < None >", game.Highlighted);

            game.Press("NumPad2");
            // Pickup Distance wraps from its lower bound 6.0 to its upper bound 32.0 and back.
            game.Press("NumPad4");
            Assert.Equal("Pickup Distance < 32.0 >", game.Highlighted);
            game.Press("NumPad6");
            Assert.Equal("Pickup Distance < 6.0 >", game.Highlighted);
            // A single press gives 6.1, so passing 6.25 shows that holding for 60 frames repeats
            // the step, and 32 caps the result.
            game.Run("hold NumPad6 60");
            // The value is the fourth word of a row like "Pickup Distance < 6.0 >".
            float distance = float.Parse(game.Highlighted.Split(' ')[3]);
            Assert.InRange(distance, 6.25f, 32f);
        }

        [Fact]
        public void TextEntryTypesUpperCaseDigitsSpaceAndUnderscoreUpToItsCap()
        {
            var game = TrainerTests.OpenVehicleOptions();
            var car = TrainerTests.CreatePreset(game, 1);
            game.Select("Vehicle Garage");

            game.Select("Plate Text");
            // Eight presses of Back empty the field, so typing starts from nothing.
            game.Press("Back", 8);
            // Letters are upper-cased and the text stops at eight characters, so the final 3 is
            // dropped; the bar marks the cursor.
            game.Run("type ab cd_123");
            Assert.Contains("AB CD_12|", game.Rows);
            // Back removes the last character, which frees room for the 9.
            game.Press("Back");
            game.Run("type 9");
            Assert.Contains("AB CD_19|", game.Rows);
            // Return confirms and writes the text to the car's plate.
            game.Run("press Return", "frames 1");

            Assert.Equal("AB CD_19", car.Plate);
        }

        [Fact]
        public void StatusLineAndInfoTextShowUnderTheMenu()
        {
            var game = new Game();
            game.Press("F5");
            // The highlighted Prop List row has an info text, and it is drawn as the last row.
            Assert.Equal("Enter a custom prop to spawn.", game.Rows.Last());

            game.Enter("Prop List", "");
            // The error status line sits above the info text and starts at the same x.
            Assert.Equal(new[] { "~r~Error:~w~ Invalid input.", "Enter a custom prop to spawn." }, game.Rows.Skip(game.Rows.Length - 2));
            Assert.Equal(game.Host.Screen.Single(t => t.Text.StartsWith("Enter")).X, game.Host.Screen.Single(t => t.Text.StartsWith("~r~")).X);
            // Moving to a row without info text removes the info text, while the status line
            // stays.
            game.Press("NumPad2");
            Assert.DoesNotContain("Enter a custom prop to spawn.", game.Rows);
            Assert.Equal("~r~Error:~w~ Invalid input.", game.Rows.Last());
        }

        [Fact]
        public void InfoTextShowsOnlyWhereARowHasIt()
        {
            var game = Game.Trainer();
            game.Press("F5");
            game.Select("Self Options");

            game.GoTo("Keep Wanted Level");
            // While the value is Disabled no info text shows, so the row itself is drawn last.
            Assert.Equal("Keep Wanted Level < Disabled >", game.Rows.Last());
            game.Press("NumPad6");
            // Enabling the row shows its info text below the menu.
            Assert.Equal("Click to disable.", game.Rows.Last());
            game.Press("NumPad8");
            // Moving up takes the highlight off the row, and its info text goes with it.
            Assert.StartsWith("Keep Wanted Level", game.Rows.Last());
        }
    }
}
