/*
 * Drives the trainer script through a scripted Game harness: each test opens the F5 menu, walks to
 * a submenu with the helpers below, sends key, pad and frame commands, then checks menu rows,
 * highlight text, colours, notifications and the world's entities. The helpers chain, so
 * OpenVehicleOptions starts from OpenSelfOptions, and CreatePreset expects the vehicle menu to be
 * open already. Tests that spawn an entity run extra frames before reading it back, and each test
 * builds its own game, so no state is shared between tests.
 */
using System.Linq;
using ScriptHost;
using Xunit;

namespace ValvoDor.Tests
{
    /// <summary>The Trainer: self, vehicle, garage, upgrade and body guard options.</summary>
    public class TrainerTests
    {
        /// <summary>
        /// Opens the main menu with F5 and enters Self Options; the vehicle helper and several
        /// tests start from the menu state it leaves.
        /// </summary>
        private static Game OpenSelfOptions()
        {
            var game = Game.Trainer();
            game.Press("F5");
            game.Select("Self Options");
            return game;
        }

        internal static Game OpenVehicleOptions()
        {
            var game = OpenSelfOptions();
            game.Select("Vehicle Options");
            return game;
        }

        /// <summary>Spawns the preset vehicle that many steps right of "Custom".</summary>
        internal static WorldEntity CreatePreset(Game game, int steps)
        {
            // Counted from Custom, one step gives ADDER and two give SAVAGE in the tests below.
            game.GoTo("Create Vehicle");
            game.Press("NumPad6", steps);
            // Four frames pass before the newest vehicle is read back, giving the spawn time to
            // finish.
            game.Run("press NumPad5", "frames 4");
            return game.Last(EntityType.Vehicle);
        }

        private static Game OpenBodyGuards()
        {
            var game = Game.Trainer();
            game.Press("F5");
            game.Select("Misc Options");
            game.Select("Body Guards");
            return game;
        }

        [Fact]
        public void MainMenuLeadsToSelfAndMiscOptions()
        {
            var game = Game.Trainer();
            game.Press("F5");
            // World Options is shown grey, unlike the entries that open.
            Assert.Equal(Game.Grey, game.ColourOf("World Options"));

            game.Select("World Options");
            // Selecting the grey entry leaves the main menu in place, so its title stays the first
            // row.
            Assert.Equal("Main Menu", game.Rows[0]);
            game.Select("Self Options");
            Assert.Equal(new[] { "Self Options", "Vehicle Options", "God Mode: [OFF]", "Invisiblity: [OFF]", "Keep Wanted Level < Disabled >" }, game.Rows);
            // NumPad0 leads back to the main menu, where Misc Options can then be selected.
            game.Run("press NumPad0", "frames 1");
            game.Select("Misc Options");
            Assert.Equal(new[] { "Misc Options", "Body Guards" }, game.Rows);
        }

        [Fact]
        public void GodModeTogglesPlayerInvincibility()
        {
            var game = OpenSelfOptions();

            game.Select("God Mode");
            Assert.True(game.World.PlayerInvincible);
            Assert.Equal("God Mode: [ON]", game.Highlighted);
            game.Press("NumPad5");
            Assert.False(game.World.PlayerInvincible);
        }

        [Fact]
        public void InvisibilityHidesThePlayer()
        {
            var game = OpenSelfOptions();

            game.Select("Invisiblity");

            Assert.False(game.Player.Visible);
            Assert.Equal("Invisiblity: [ON]", game.Highlighted);
        }

        [Fact]
        public void KeepWantedLevelHoldsTheLevelEachFrameUntilSelected()
        {
            var game = OpenSelfOptions();
            game.GoTo("Keep Wanted Level");
            // Three steps right of Disabled land on level 2, which is applied at once, not only on
            // select.
            game.Press("NumPad6", 3);
            Assert.Equal("Keep Wanted Level < 2 >", game.Highlighted);
            Assert.Equal(2, game.World.WantedLevel);

            // A level set from outside is pulled back to 2 on the next frame.
            game.World.WantedLevel = 5;
            game.Run("frames 1");
            Assert.Equal(2, game.World.WantedLevel);

            // Selecting the row turns the hold off, so a later change survives the frame.
            game.Press("NumPad5");
            game.World.WantedLevel = 4;
            game.Run("frames 1");
            Assert.Equal(4, game.World.WantedLevel);
            Assert.Equal("Keep Wanted Level < Disabled >", game.Highlighted);
        }

        [Fact]
        public void CreateVehiclePutsThePlayerInAPresetVehicle()
        {
            var game = OpenVehicleOptions();

            var adder = CreatePreset(game, 1);

            Assert.Equal("ADDER", game.ModelOf(adder));
            Assert.Equal("Create Vehicle < ADDER >", game.Highlighted);
            Assert.Equal(adder.Handle, game.Player.Vehicle);
            // The spawn position and heading are fixed values, not taken from the player.
            Assert.Equal(-200f, adder.Position.X);
            Assert.Equal(90f, adder.Rotation.Z);
            Assert.True(adder.EngineRunning);
            Assert.False(adder.BladesFullSpeed);
            Assert.Equal(new[] { "ADDER Spawned" }, game.Host.Notifications);
        }

        [Fact]
        public void ANewVehicleReplacesTheCurrentOneKeepingItsSpeed()
        {
            var game = OpenVehicleOptions();
            var adder = CreatePreset(game, 1);
            // Speed set on the old vehicle must carry over to its replacement.
            adder.Speed = 20f;

            var savage = CreatePreset(game, 2);

            Assert.Null(game.World.Get(adder.Handle));
            Assert.Equal("SAVAGE", game.ModelOf(savage));
            Assert.Equal(20f, savage.Speed);
            Assert.True(savage.BladesFullSpeed);
            Assert.Equal(savage.Handle, game.Player.Vehicle);

            // One more step right of SAVAGE wraps back to Custom, as the entry label shows.
            game.Press("NumPad6");
            game.Enter("Create Vehicle < Custom >", "lazer");
            // The typed model name is matched regardless of case, and the spawned model reads
            // LAZER.
            var lazer = game.Last(EntityType.Vehicle);
            Assert.Equal("LAZER", game.ModelOf(lazer));
            Assert.True(lazer.BladesFullSpeed);
            // Each spawn removed the vehicle before it, so only LAZER remains.
            Assert.Single(game.World.Entities.Values, e => e.Type == EntityType.Vehicle);
        }

        [Fact]
        public void CreateVehicleErrors()
        {
            var game = OpenVehicleOptions();

            // Empty, unknown and non-vehicle names each give their own error row.
            game.Enter("Create Vehicle < Custom >", "");
            Assert.Contains("~r~Error:~w~ Invalid input.", game.Rows);
            game.Enter("Create Vehicle < Custom >", "nocar");
            Assert.Contains("~r~Error: ~w~Model not found.", game.Rows);
            game.Enter("Create Vehicle < Custom >", "ig_lamar");
            Assert.Contains("~r~Error:~w~ Model is not a vehicle.", game.Rows);
            // None of the failed inputs leaves a vehicle behind.
            Assert.Null(game.Last(EntityType.Vehicle));
        }

        [Fact]
        public void OnlyOneModelRequestRunsAtATime()
        {
            var game = OpenVehicleOptions();
            game.Press("NumPad6");

            // Both accepts arrive before any frame runs, so the second meets the request still in
            // progress.
            game.Run("pad FrontendAccept", "pad FrontendAccept", "frames 4");

            Assert.Contains("~r~Error:~w~ Already requesting.", game.Rows);
            Assert.Single(game.World.Entities.Values, e => e.Type == EntityType.Vehicle);
        }

        [Fact]
        public void AppearanceFixesAndWashesTheVehicle()
        {
            var game = OpenVehicleOptions();
            game.Select("Appearance");
            Assert.Contains("~r~Error:~w~ Not in vehicle.", game.Rows);

            var car = CreatePreset(game, 1);
            car.Damage = 50f;
            car.Dirt = 10f;
            // Fix clears damage but leaves dirt; the option one step right is what washes.
            game.Select("Appearance < Fix >");
            Assert.Equal(0f, car.Damage);
            Assert.Equal(10f, car.Dirt);
            game.Press("NumPad6");
            game.Press("NumPad5");
            Assert.Equal(0f, car.Dirt);
        }

        [Fact]
        public void VehicleGodModeVisibilityAndStickToGroundApplyEachFrame()
        {
            var game = OpenVehicleOptions();
            var car = CreatePreset(game, 1);

            game.Select("Invincible: NO");
            game.Select("Visible: YES");
            game.Select("Stick To Ground: NO");
            // Raising the car and marking it damageable after the toggles checks that they are
            // re-applied on a frame, not only on selection.
            car.Position.Z = 40f;
            car.VisiblyDamageable = true;
            game.Run("frames 1");

            Assert.False(car.VisiblyDamageable || car.TyresCanBurst || car.CanBeDamaged || car.CanBreak);
            Assert.False(car.Visible);
            // Stick To Ground leaves the car 0.6 above ground, compared to three decimals.
            Assert.Equal(World.GroundZ + 0.6f, car.Position.Z, 3);
            Assert.Equal(new[] { "Invincible: YES", "Visible: NO", "Stick To Ground: YES" }, game.Rows.Skip(4));
        }

        [Fact]
        public void GarageSetsPlateTextAndWindowTint()
        {
            var game = OpenVehicleOptions();
            var car = CreatePreset(game, 1);
            game.Select("Vehicle Garage");

            game.Select("Plate Text");
            // Eight backspaces clear the field; typed text is stored upper-cased and padded to
            // eight characters.
            game.Press("Back", 8);
            game.Run("type abc", "press Return", "frames 1");
            Assert.Equal("ABC     ", car.Plate);
            Assert.Equal("Plate Text: ABC     ", game.Highlighted);

            game.Select("Plate Text");
            // The shortened input is rejected and the plate keeps its last value.
            game.Press("Back", 3);
            game.Run("press Return", "frames 1");
            Assert.Contains("~r~Error:~w~ Invalid plate text.", game.Rows);
            Assert.Equal("ABC     ", car.Plate);

            game.GoTo("Window Tint");
            // Two steps right give tint 1 of 5; on foot the same row reads 0/0.
            game.Press("NumPad6", 2);
            Assert.Equal(1, car.WindowTint);
            Assert.Equal("Window Tint < 1/5 >", game.Highlighted);
        }

        [Fact]
        public void GarageRowsAreDisabledOnFoot()
        {
            var game = OpenVehicleOptions();
            game.Select("Vehicle Garage");

            // On foot the upgrades submenu stays white while the plate and tint rows turn grey.
            Assert.Equal(Game.White, game.ColourOf("Upgrades/Performance"));
            Assert.Equal(Game.Grey, game.ColourOf("Plate Text: N/A"));
            Assert.Equal(Game.Grey, game.ColourOf("Window Tint < 0/0 >"));
        }

        [Fact]
        public void UpgradesOfferWhatTheVehicleHas()
        {
            var game = OpenVehicleOptions();
            var car = CreatePreset(game, 1);
            game.Select("Vehicle Garage");
            game.Select("Upgrades/Performance");

            // ADDER offers a spoiler but no rear bumper, and both rows start at -1.
            Assert.Equal(Game.White, game.ColourOf("Spoiler: < -1 >"));
            Assert.Equal(Game.Grey, game.ColourOf("Rear Bumper: < -1 >"));
            // Two steps right from -1 reach 1, stored in mod slot 0 after a frame.
            game.Press("NumPad6", 2);
            game.Run("frames 1");
            Assert.Equal(1, car.Mods[0]);
            Assert.Equal("Spoiler: < 1 >", game.Highlighted);

            game.GoTo("Wheel Type");
            game.Press("NumPad6");
            game.Run("frames 1");
            // Changing wheel type puts the front wheels, slot 23, back to 0.
            Assert.Equal(1, car.WheelType);
            Assert.Equal(0, car.Mods[23]);
            Assert.Contains("Front Wheels: < 0 >", game.Rows);

            game.Select("Turbo: < Off >");
            // Turbo is kept as 18 in ToggleMods rather than as a value in Mods.
            Assert.Contains(18, car.ToggleMods);
            Assert.Equal("Turbo: < On >", game.Highlighted);
        }

        [Fact]
        public void BodyGuardsCreatePresetPedAndGiveItAWeapon()
        {
            var game = OpenBodyGuards();
            game.Press("NumPad6");
            // One step right moves the guard slot from 1 to 2 of 50.
            Assert.Equal("Guard Index < 2/50 >", game.Highlighted);

            game.GoTo("Create Ped");
            game.Press("NumPad6");
            Assert.Equal("Create Ped < Lamar >", game.Highlighted);
            game.Run("press NumPad5", "frames 4");
            // The guard takes the first free slot; Give Weapon follows the slot chosen in Guard Index.
            Assert.Equal(Game.Grey, game.ColourOf("Give Weapon"));
            game.Press("NumPad8");
            game.Press("NumPad4");

            var lamar = game.Last(EntityType.Ped);
            Assert.Equal("IG_LAMAR", game.ModelOf(lamar));
            // The guard spawns at the player's position, joins the player's group and cannot be
            // hurt.
            Assert.Equal(game.Player.Position.X, lamar.Position.X);
            Assert.Equal(game.Player.Group, lamar.Group);
            Assert.True(lamar.Invincible);
            Assert.Equal(Game.White, game.ColourOf("Give Weapon"));

            game.GoTo("Give Weapon");
            game.Press("NumPad6", 2);
            Assert.Equal("Give Weapon < Assault SMG >", game.Highlighted);
            game.Press("NumPad5");
            // Only the chosen weapon's hash is given to the guard.
            Assert.Equal(new[] { game.World.HashKey("WEAPON_ASSAULTSMG") }, lamar.Weapons);
        }

        [Fact]
        public void NoMoreThanFiftyGuards()
        {
            var game = OpenBodyGuards();
            game.GoTo("Create Ped");
            game.Press("NumPad6");

            // Each request gets three frames to finish before the next one.
            for (int i = 0; i < 50; i++)
                game.Run("pad FrontendAccept", "frames 3");
            // The 51st request, sent without frames, is refused.
            game.Run("pad FrontendAccept");

            Assert.Contains("~r~Error:~w~ Max peds reached.", game.Rows);
            // The expected count of 51 covers one ped besides the 50 guards.
            Assert.Equal(51, game.World.Entities.Values.Count(e => e.Type == EntityType.Ped));
        }
    }
}
