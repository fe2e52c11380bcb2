/*
 * Drives the Forge end to end through the Game helper. Each test starts a fresh game in the
 * scratch folder and opens the menu with F5. It moves and changes rows with the number pad keys,
 * then checks the world's entities and the drawn rows. Most tests begin from SpawnBench, which
 * types a model name into the Prop List row and takes the newest object as the bench. Their
 * positions are therefore traced from the player at (-200, 300, 30) facing -X, and AssertAt
 * compares them to three decimals.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GTA.Math;
using ScriptHost;
using Xunit;

namespace ValvoDor.Tests
{
    /// <summary>The Forge: spawning and editing props.</summary>
    public class ForgeTests
    {
        /// <summary>Opens the Forge and spawns a bench 2 units in front of the player.</summary>
        private static (Game game, WorldEntity bench) SpawnBench()
        {
            var game = new Game();
            // F5 is the default open key, and the Forge opens because the default setup makes it
            // the active menu.
            game.Press("F5");
            // Enter selects the row, types the name and confirms, then runs four frames so the
            // spawn is done before the newest object is read.
            game.Enter("Prop List", "prop_bench_01a");
            return (game, game.Last(EntityType.Object));
        }

        private static void AssertAt(float x, float y, float z, Vector3 position)
        {
            // The third argument rounds both values to three decimals before comparing, which
            // absorbs float error from headings and distances.
            Assert.Equal(x, position.X, 3);
            Assert.Equal(y, position.Y, 3);
            Assert.Equal(z, position.Z, 3);
        }

        [Fact]
        public void TypedPropNameSpawnsTwoUnitsInFrontAndBecomesTheHandle()
        {
            var (game, bench) = SpawnBench();

            Assert.Equal("prop_bench_01a", game.ModelOf(bench));
            // The player stands at (-200, 300, 30) facing heading 90, that is along -X.
            AssertAt(-202f, 300f, 30f, bench.Position);
            // Exactly one notification is raised for the spawn.
            Assert.Equal(new[] { "Object Spawned" }, game.Host.Notifications);
            // The newly spawned object becomes the current handle, whose number the Clear Handle
            // row shows.
            Assert.Contains($"Clear Handle ({bench.Handle})", game.Rows);
        }

        [Fact]
        public void CustomPropErrors()
        {
            var game = new Game();
            game.Press("F5");

            // An empty text skips typing, so only Return is pressed; this gives the invalid input
            // error, while an unknown name gives the model error.
            game.Enter("Prop List", "");
            Assert.Contains("~r~Error:~w~ Invalid input.", game.Rows);
            game.Enter("Prop List", "prop_no_such_thing");
            Assert.Contains("~r~Error:~w~ Model not found.", game.Rows);
            // Neither failed entry leaves an object in the world.
            Assert.Null(game.Last(EntityType.Object));
        }

        [Fact]
        public void PropListsComeFromPflFilesAndReloadOnSelect()
        {
            var game = new Game();
            game.Press("F5");
            var before = new List<string>();
            // Three presses visit each of the three prop lists, and sorting keeps the check
            // independent of which value the cycle starts on.
            for (int i = 0; i < 3; i++)
            {
                game.Press("NumPad6");
                before.Add(game.Highlighted);
            }
            Assert.Equal(new[] { "Prop List < Barriers >", "Prop List < Enter Custom Prop >", "Prop List < Furniture >" }, before.OrderBy(r => r));

            // The .pfl file mixes a comment, a blank line, a line with no colon, and a .name line
            // placed after an item; the .txt file has a name as well but must not be read as a
            // list.
            File.WriteAllText(Path.Combine(Game.Folder, "scripts", "menu_props", "lights.pfl"), "# lights\n\nNo colon\nTable:prop_table_03\n.name Lights\nCone Light:prop_roadcone02a\n");
            File.WriteAllText(Path.Combine(Game.Folder, "scripts", "menu_props", "notes.txt"), ".name Notes\nNote:prop_table_03\n");
            // Stepping to another value and selecting the row reloads the lists, after which the
            // highlight is back on Enter Custom Prop.
            game.Press("NumPad6");
            game.Press("NumPad5");
            Assert.Equal("Prop List < Enter Custom Prop >", game.Highlighted);
            var after = new List<string>();
            // Four presses end on Enter Custom Prop again, matching Lights joining the earlier
            // three values.
            for (int i = 0; i < 4; i++)
            {
                game.Press("NumPad6");
                after.Add(game.Highlighted);
            }
            Assert.Contains("Prop List < Lights >", after);
            Assert.DoesNotContain("Prop List < Notes >", after);
            Assert.Equal("Prop List < Enter Custom Prop >", after.Last());
        }

        [Fact]
        public void CreatePropSpawnsTheChosenItemOfTheChosenCategory()
        {
            var game = new Game();
            game.Press("F5");
            // The starting value is not fixed, so this steps through at most three values until
            // Barriers is shown.
            for (int i = 0; i < 3 && game.Highlighted != "Prop List < Barriers >"; i++)
                game.Press("NumPad6");
            game.GoTo("Create Prop");
            // Create Prop offers the items of the chosen category, starting with its first entry.
            Assert.Equal("Create Prop < Work Barrier >", game.Highlighted);
            game.Press("NumPad6");
            Assert.Equal("Create Prop < Road Cone >", game.Highlighted);

            // Selecting Create Prop spawns the shown item, and four frames let the spawn finish.
            game.Run("press NumPad5", "frames 4");

            var cone = game.Last(EntityType.Object);
            Assert.Equal("prop_roadcone02a", game.ModelOf(cone));
            // The cone lands where a typed name would, 2 units ahead of the player along -X.
            AssertAt(-202f, 300f, 30f, cone.Position);
        }

        [Fact]
        public void PickupCarriesTheObjectAndPointTakesTheAimedEntity()
        {
            var (game, bench) = SpawnBench();
            game.GoTo("Object Mode");
            game.Press("NumPad6");
            Assert.Equal("Object Mode < Pickup >", game.Highlighted);
            // In Pickup mode, a frame without aiming leaves the bench where it spawned.
            game.Run("frames 1");
            AssertAt(-202f, 300f, 30f, bench.Position);

            // Aiming: the camera stands 4 units behind the player and 1 up (4.123 away); the bench goes
            // that far plus 6 and its x length (min -1, max 1.5) ahead of it.
            game.World.Models[bench.Model].Max.X = 1.5f;
            game.Run("aim", "frames 1");
            AssertAt(-206.623f, 300f, 31f, bench.Position);
            // Carrying also turns the object, here to heading 180.
            Assert.Equal(180f, World.Heading(bench.Rotation.Z), 3);

            game.Run("aim off");
            game.Press("NumPad6");
            var car = game.World.Create(EntityType.Vehicle, game.World.HashKey("ADDER"), new Vector3(-190f, 300f, 30f), 0f);
            // After one more step of Object Mode, aiming at the car makes it the current handle,
            // and unlike Pickup the car stays where it was created.
            game.Run("aim " + car.Handle, "frames 1");
            Assert.Contains($"Clear Handle ({car.Handle})", game.Rows);
            AssertAt(-190f, 300f, 30f, car.Position);
        }

        [Fact]
        public void PickupDistanceSetsHowFarAheadTheObjectIsCarried()
        {
            var (game, bench) = SpawnBench();
            game.GoTo("Object Mode");
            game.Press("NumPad6");
            // Move down to Pickup Distance and raise it by one step of 0.1 from 6.0.
            game.Press("NumPad2");
            game.Press("NumPad6");
            Assert.Equal("Pickup Distance < 6.1 >", game.Highlighted);

            game.Run("aim", "frames 1");

            // The model's Max.X is left unchanged here, so this spot is 0.4 nearer than -206.623
            // even though the distance grew by 0.1.
            AssertAt(-206.223f, 300f, 31f, bench.Position);
        }

        [Fact]
        public void ClearHandleLetsGoOfTheObject()
        {
            var (game, bench) = SpawnBench();

            game.Select("Clear Handle");

            Assert.Contains("Clear Handle (0)", game.Rows);
            // With no handle, the position rows are drawn in grey.
            Assert.Equal(Game.Grey, game.ColourOf("X: < 0.000 >"));
            // Clearing only drops the handle, and the bench stays in the world.
            Assert.NotNull(game.World.Get(bench.Handle));
        }

        [Fact]
        public void DeleteRemovesTheCurrentObject()
        {
            var (game, bench) = SpawnBench();

            game.Select("Delete Object");

            Assert.Null(game.World.Get(bench.Handle));
            // Deleting removes the bench and resets the handle to 0.
            Assert.Contains("Clear Handle (0)", game.Rows);
        }

        [Fact]
        public void DeleteNamesAndClaimsAPointedVehicleOrPed()
        {
            var game = new Game();
            game.Press("F5");
            game.GoTo("Object Mode");
            // One step left from the start sets Object Mode to Point, so aiming takes an entity as
            // the handle.
            game.Press("NumPad4");
            var car = game.World.Create(EntityType.Vehicle, game.World.HashKey("ADDER"), new Vector3(-190f, 300f, 30f), 0f);
            var ped = game.World.Create(EntityType.Ped, game.World.HashKey("IG_LAMAR"), new Vector3(-195f, 300f, 30f), 0f);
            // Marking both as not created by the script makes them entities the mod did not spawn.
            car.CreatedByScript = ped.CreatedByScript = false;

            game.Run("aim " + car.Handle, "frames 1");
            // The delete row is named after the type of the aimed entity.
            Assert.Contains("Delete Vehicle", game.Rows);
            // Aim is turned off after the frame that takes the ped, so the ped is still the handle
            // when Delete Ped is selected.
            game.Run("aim " + ped.Handle, "frames 1", "aim off");
            game.Select("Delete Ped");

            // The ped ends up marked as a mission entity and removed, while the car, no longer the
            // handle, is kept.
            Assert.True(ped.MissionEntity);
            Assert.Null(game.World.Get(ped.Handle));
            Assert.NotNull(game.World.Get(car.Handle));
        }

        [Fact]
        public void FreezeAndUnfreeze()
        {
            var (game, bench) = SpawnBench();

            game.Select("Freeze Object < Freeze >");
            Assert.True(bench.Frozen);
            // One step right changes the row's value, and selecting the row again unfreezes the
            // bench.
            game.Press("NumPad6");
            game.Press("NumPad5");
            Assert.False(bench.Frozen);
        }

        [Fact]
        public void PrecisionSetsTheStepOfPositionAndRotationRows()
        {
            var (game, bench) = SpawnBench();
            game.GoTo("Precision");
            // Two steps right from the default precision reach Tenth (0.1).
            game.Press("NumPad6", 2);
            Assert.Equal("Precision < Tenth (0.1) >", game.Highlighted);

            game.Press("NumPad2");
            // On the next row down, one step right moves the bench +0.1 along X, from -202 to
            // -201.9.
            game.Press("NumPad6");
            // Five rows further down is the Z rotation row, where one step left turns the bench
            // from 0 to -0.1.
            game.Press("NumPad2", 5);
            game.Press("NumPad4");

            AssertAt(-201.9f, 300f, 30f, bench.Position);
            Assert.Equal(-0.1f, bench.Rotation.Z, 3);
        }

        [Fact]
        public void MoveChangesOneAxisByTheStep()
        {
            var (game, bench) = SpawnBench();
            game.GoTo("X:");
            // With the default step of 5, X goes from -202 to -197; two rows lower, Z goes from 30
            // to 25.
            game.Press("NumPad6");
            game.Press("NumPad2", 2);
            game.Press("NumPad4");

            AssertAt(-197f, 300f, 25f, bench.Position);
            Assert.Equal("Z: < 25.000 >", game.Highlighted);
        }

        [Fact]
        public void RotateTurnsOneAxisAndWrapsAt180()
        {
            var (game, bench) = SpawnBench();
            // One row up wraps to the last row, which turns Z, and one step right turns it by 5.
            game.Press("NumPad8");
            game.Press("NumPad6");
            Assert.Equal(5f, bench.Rotation.Z, 3);

            // From 180, a step of 5 lands on -180 rather than -175, and only Z changes.
            bench.Rotation.Z = 180f;
            game.Press("NumPad6");
            Assert.Equal(-180f, bench.Rotation.Z, 3);
            Assert.Equal(0f, bench.Rotation.X, 3);
        }
    }
}
