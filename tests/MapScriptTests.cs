/*
 * Each test writes a setup text for the example host, runs `Program.Run` on it, and then checks
 * the areas, units, armies, triggers, tech states and quest variables left in the static
 * `RandomMap.Game`. `Run` also copies the example's wonder scenario into a fresh temporary folder,
 * optionally dropping lines, so a test can remove an area and see what the map script does without
 * it. Because every test reads the one shared static game, the assembly attribute below turns off
 * parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The engine stand-in keeps one game in a static field.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MapScriptTests
{
    /// <summary>
    /// The example folder lies beside the test binaries. `Run` copies its scenario, and one test
    /// runs its `setup.txt` directly.
    /// </summary>
    private static readonly string Example = Path.Combine(AppContext.BaseDirectory, "example");
    /// <summary>
    /// Gives a 300 m by 300 m map, so a map fraction of 0.5 is 150 m. Five players are named, and
    /// only player 1 is human.
    /// </summary>
    private const string Players = "map 300 300\nplayer 1 Greek human\nplayer 2 Persian\nplayer 3 Egyptian\nplayer 4 Babylonian\nplayer 5 Norse\n";

    /// <summary>Runs the example host on a setup, beside the example's scenario less the lines that drop.</summary>
    private static GameState Run(string setup, Func<string, bool> drop = null)
    {
        // Each call gets its own new temporary folder, so scenario copies with different dropped
        // lines never mix.
        string folder = Directory.CreateTempSubdirectory("map").FullName;
        Directory.CreateDirectory(Path.Combine(folder, "Shared"));
        // Keeps the example's relative path `Shared/Shared_BuildWonder.txt`. A null `drop` keeps
        // every line.
        File.WriteAllLines(Path.Combine(folder, "Shared", "Shared_BuildWonder.txt"),
            File.ReadAllLines(Path.Combine(Example, "Shared", "Shared_BuildWonder.txt")).Where(l => drop == null || !drop(l)));
        File.WriteAllText(Path.Combine(folder, "setup.txt"), setup);
        // The host's printed report is discarded. Results are read only from `RandomMap.Game`
        // after the run.
        Program.Run(Path.Combine(folder, "setup.txt"), TextWriter.Null);
        return RandomMap.Game;
    }

    /// <summary>
    /// Matches by substring and keeps the order in which the triggers were created.
    /// </summary>
    private static List<Trigger> Named(GameState game, string part) { return game.Triggers.Where(t => t.Name.Contains(part)).ToList(); }

    /// <summary>
    /// The sixth space-separated word of an effect such as "ArmyDeploy player 4 army 7
    /// Ba_Fort_Ballista at ..." is the proto, so this works only when the first effect is the
    /// deploy.
    /// </summary>
    private static string Deployed(Trigger spawn) { return spawn.Effects[0].Split(' ')[5]; }

    [Fact]
    public void EmptyScenarioFileStopsBeforeAnythingIsBuilt()
    {
        // A scenarioFile variable with no value must stop the script with a status text before any
        // area, unit or trigger exists.
        GameState game = Run(Players + "variable scenarioFile\n");
        Assert.Equal("Failed to load. Invalid scenarioFile.", game.StatusText);
        Assert.Empty(game.Areas);
        Assert.Empty(game.Units);
        Assert.Empty(game.Triggers);
    }

    [Fact]
    public void ExampleSetupBuildsTheMapVisuals()
    {
        Program.Run(Path.Combine(Example, "setup.txt"), TextWriter.Null);
        GameState game = RandomMap.Game;
        Assert.Equal("Done.", game.StatusText);
        Assert.Empty(game.Warnings);
        Area baseMap = Assert.Single(game.Areas, a => a.Name == "BaseMap");
        Assert.Equal("greek_coast_forest_floor", baseMap.Mix);
        List<Area> patches = game.Areas.Where(a => a.Name.StartsWith("OT_")).ToList();
        Assert.Equal(25 + 36, patches.Count);
        Assert.All(patches, a => Assert.Equal("greek_coast_grass", a.Mix));
        Assert.All(patches, a => Assert.Equal("AvoidForest: 6 m from Tree", Assert.Single(a.Constraints).ToString()));
        // Z is compared with a tolerance because 0.3 has no exact float form. The 0.5, 1.0 and 0
        // values are exact.
        Assert.Contains(patches, a => a.Name == "OT_P1_3_2_Main" && a.X == 0.5f && Math.Abs(a.Z - 0.3f) < 1e-6);
        Assert.Contains(patches, a => a.Name == "OT_P2_5_0_Main" && a.X == 1.0f && a.Z == 0f);
    }

    [Fact]
    public void ExternalObjectsArePlacedByTheirLinesOrSkipped()
    {
        GameState game = Run(Players +
            "extern Quest_Area_E 1 Eg_Bldg_Wonder proto Site 1 center indicator\n" +
            "extern Quest_Area_A 3 Ruins_Small group Ruins 2 Random\n" +
            "extern Quest_Area_B 0 Relic proto Relics 3\n" +
            "extern Quest_Area_B 0 Relic proto NoneToPlace 0\n" +
            "extern Nowhere 0 Relic proto NoArea 1\n" +
            "extern Quest_Area_B -1 Relic proto NoTeam 1\n" +
            "extern Quest_Area_B 0 - proto NoData 1\n" +
            "extern Quest_Area_B 0 Relic other OtherType 1\n");

        PlacedUnit site = Assert.Single(game.Units, u => u.Def == "Site");
        // 150 m on both axes is the centre of the 300 m map, which the "center" flag asks for.
        Assert.Equal((1, "Eg_Bldg_Wonder", 150f, 150f), (site.Player, site.Proto, site.X, site.Z));
        Assert.Contains("quest target indicator", site.Place);
        Assert.Contains(site.Classes, c => c.Name == "questTargets");

        List<PlacedUnit> ruins = game.Units.Where(u => u.Def == "Ruins").ToList();
        Assert.Equal(2, ruins.Count);
        Assert.All(ruins, u => Assert.Equal((3, "grouping Ruins_Small", "in Quest_Area_A, rotation Random, units turned"), (u.Player, u.Proto, u.Place)));

        Area areaB = Assert.Single(game.Areas, a => a.Name == "Quest_Area_B");
        List<PlacedUnit> relics = game.Units.Where(u => u.Def == "Relics").ToList();
        Assert.Equal(3, relics.Count);
        // (225, 225) m is taken as the centre of Quest_Area_B, so every relic must lie inside its
        // radius.
        Assert.All(relics, u => Assert.True(Math.Sqrt(Math.Pow(u.X - 225, 2) + Math.Pow(u.Z - 225, 2)) <= areaB.Radius));
        Assert.DoesNotContain(game.Units, u => new[] { "NoneToPlace", "NoArea", "NoTeam", "NoData", "OtherType" }.Contains(u.Def));
    }

    [Theory]
    [InlineData("Persian", "Pe_")]
    [InlineData("Egyptian", "Eg_")]
    public void Player2sScenarioBuildingsAndWallsAreOfItsCiv(string civ, string prefix)
    {
        // Only player 2's civ is swapped, and its ten scenario buildings, wall gate included, must
        // take that civ's prefix.
        GameState game = Run(Players.Replace("player 2 Persian", "player 2 " + civ));
        List<PlacedUnit> buildings = game.Units.Where(u => u.Def == "scenario").ToList();
        Assert.Equal(10, buildings.Count);
        Assert.All(buildings, u => Assert.StartsWith(prefix + "Bldg_", u.Proto));
        Assert.Contains(buildings, u => u.Proto == prefix + "Bldg_WallGate");
    }

    [Fact]
    public void CampsTakeFactoriesAndUnitsOfTheirCivsAndTiers()
    {
        // Factory and unit picks are random and the game's `Random` is not seeded here, so five
        // runs give more picks a chance to break the rules.
        for (int run = 0; run < 5; run++)
        {
            GameState game = Run(Players);
            Assert.All(game.Units.Where(u => u.Def.EndsWith("_FACTORY")), u => Assert.Matches("^Pe_Bldg_(Barracks|ArcheryRange|Stable|SiegeWorkshop|Fortress)$", u.Proto));
            List<Trigger> spawns = Named(game, "_TRIGGER_SPAWN");
            // Siege camps ask for tier 3 to 3, fort camps for player 4's tier 3 fort unit.
            Assert.Contains(Deployed(spawns[0]), new[] { "Ba_Fort_Ballista" });
            Assert.Contains(Deployed(spawns[6]), new[] { "Ba_Sie_Catapult" });
            Assert.Contains(Deployed(spawns[13]), new[] { "Pe_Sie_Catapult" });
            // Player 2's infantry slot asks for tier 1 to 2 of the infantry or archer line.
            Assert.All(spawns.Skip(15).Take(8), t => Assert.Contains(Deployed(t), new[] { "Pe_Inf_Spearman", "Pe_Inf_Swordsman", "Pe_Arc_Slinger", "Pe_Arc_Archer" }));
            // Player 1's villagers at x ≈ 27 m must stand 3 m apart along z, from 58 down to 46,
            // in the order they were placed.
            Assert.Equal(new[] { 58f, 55f, 52f, 49f, 46f }, game.Units.Where(u => u.Proto == "Gr_Villager" && u.Player == 1 && Math.Round(u.X) == 27).Select(u => (float)Math.Round(u.Z)));
        }
    }

    [Fact]
    public void EnemyTechsAreSetUpToTheirAgesTowersAndWalls()
    {
        GameState game = Run(Players.Replace("player 4 Babylonian", "player 4 Greek"));
        // `TechStatus` is a `SortedDictionary`, so its keys come in ascending order and can be
        // compared as a sequence.
        Assert.Equal(new[] { 773, 780, 3021, 3022, 3121 }, game.Players[2].TechStatus.Keys);
        Assert.Equal(new[] { 110, 111, 112, 113, 442, 443, 444, 3011, 3012, 3013, 3014, 3111, 3112, 3113, 3114 }, game.Players[4].TechStatus.Keys);
        Assert.All(game.Players[4].TechStatus.Values, s => Assert.Equal(2, s));
        Assert.Empty(game.Players[5].TechStatus);
    }

    [Fact]
    public void EachCampHasItsFactoryArmiesAndTriggers()
    {
        GameState game = Run(Players);
        List<Trigger> spawns = Named(game, "_TRIGGER_SPAWN");
        // Exactly 31 spawn triggers, numbered 1001 to 1031, are made, in camp order.
        Assert.Equal(Enumerable.Range(1001, 31).Select(i => "UtilsCA_CAMPA_" + i + "_TRIGGER_SPAWN"), spawns.Select(t => t.Name));

        PlacedUnit factory = Assert.Single(game.Units, u => u.Def == "UtilsCA_CAMPA_1001_FACTORY");
        Assert.Equal((4, "in Quest_Area_B"), (factory.Player, factory.Place));
        // The first factory must stand in Quest_Area_B no more than 35 m from (225, 225).
        Assert.True(Math.Sqrt(Math.Pow(factory.X - 225, 2) + Math.Pow(factory.Z - 225, 2)) <= 45 - 10);
        Army deploy = Assert.Single(game.Armies, a => a.Name == "UtilsCA_CAMPA_1001_ARMY_DEPLOY");
        Army spawnArmy = Assert.Single(game.Armies, a => a.Name == "UtilsCA_CAMPA_1001_ARMY_SPAWN");
        Assert.Equal(new[] { factory.ID }, spawnArmy.Units);

        Trigger move = Assert.Single(Named(game, "CAMPA_1001_TRIGGER_MOVE"));
        Assert.Equal($"ArmyMove player 4 army {deploy.ID} to (27,0,57) true", Assert.Single(move.Effects));
        Assert.False(move.Active);
        // Builds the factory position in the same "0.##" x,0,z form that
        // `GetTriggerLocationString` writes.
        string at = $"({factory.X:0.##},0,{factory.Z:0.##})";
        Trigger spawn = spawns[0];
        // The spawn trigger starts inactive and loops. The start trigger, active from the outset,
        // fires it after the 605 s timer.
        Assert.Equal((false, true), (spawn.Active, spawn.Loop));
        // The spawn waits for its timer, for the spawn army to be near the factory, for population
        // under 180 and for ATTACK_COMPLETE to be 0.
        Assert.Equal(new[] { "Timer 116", $"ArmyDistanceToPoint player 4 army {spawnArmy.ID} {at} < 10", "PlayerPopulation player 4 < 180", "QuestVarCheck ATTACK_COMPLETE == 0" }, spawn.Conditions);
        Assert.Equal(new[] { $"ArmyDeploy player 4 army {deploy.ID} Ba_Fort_Ballista at {at} radius 1 true", "FireEvent " + move.ID }, spawn.Effects);
        Trigger start = Assert.Single(Named(game, "CAMPA_1001_TRIGGER_START"));
        Assert.Equal((true, "Timer 605", "FireEvent " + spawn.ID), (start.Active, Assert.Single(start.Conditions), Assert.Single(start.Effects)));

        // A class distance of 40 keeps the second fort of area C 40 m from every camp before it.
        PlacedUnit fort = Assert.Single(game.Units, u => u.Def == "UtilsCA_CAMPA_1009_FACTORY");
        Assert.All(game.Units.Where(u => u.Def.EndsWith("_FACTORY") && u.ID < fort.ID), u => Assert.True(Math.Sqrt(Math.Pow(u.X - fort.X, 2) + Math.Pow(u.Z - fort.Z, 2)) >= 40));
    }

    [Fact]
    public void CampsWithoutAreaFactoryOrTarget()
    {
        // Without Quest_Area_C, 7 of the 31 camps vanish entirely instead of moving elsewhere,
        // leaving 24 factories and 24 spawn triggers.
        GameState noAreaC = Run(Players, l => l.StartsWith("area Quest_Area_C"));
        Assert.Equal(Enumerable.Range(1001, 24).Select(i => "UtilsCA_CAMPA_" + i + "_TRIGGER_SPAWN"), Named(noAreaC, "_TRIGGER_SPAWN").Select(t => t.Name));
        Assert.DoesNotContain(noAreaC.Units, u => u.Place == "in Quest_Area_C");
        Assert.Equal(24, noAreaC.Units.Count(u => u.Def.EndsWith("_FACTORY")));

        // With a civ that has no factory protos, no camp triggers are made, yet the script still
        // ends with "Done.".
        GameState noFactory = Run(Players.Replace("player 2 Persian", "player 2 Unknown"));
        Assert.DoesNotContain(noFactory.Triggers, t => t.Name.StartsWith("UtilsCA_"));
        Assert.Equal("Done.", noFactory.StatusText);

        // Without the Player1 area there is no move target. No move trigger is made, and each
        // spawn keeps only its deploy effect, without the FireEvent.
        GameState noTarget = Run(Players, l => l.StartsWith("area Player1"));
        Assert.Empty(Named(noTarget, "_TRIGGER_MOVE"));
        Assert.All(Named(noTarget, "_TRIGGER_SPAWN"), t => Assert.Single(t.Effects));
    }

    [Fact]
    public void EliteModeCutsEnemyDpsByTierAndAge()
    {
        GameState game = Run(Players + "variable bIsELITE true\n");
        List<Trigger> cuts = Named(game, "UtilsCT_DPS_");
        Assert.Equal(Enumerable.Range(1001, 7).Select(i => "UtilsCT_DPS_" + i), cuts.Select(t => t.Name));
        Assert.Equal(new[] { "ModifyProtoDPS player 2 Pe_Inf_Spearman Melee -0.75", "ModifyProtoDPS player 2 Pe_Inf_Swordsman Melee -0.8",
            "ModifyProtoDPS player 2 Pe_Cav_Scout Melee -0.75", "ModifyProtoDPS player 2 Pe_Cav_Rider Melee -0.8" }, cuts[0].Effects);
        // The third and fourth triggers cut 8 and 5 protos, against 4 in the first.
        Assert.Equal((8, 5), (cuts[2].Effects.Count, cuts[3].Effects.Count));
        Assert.Equal(new[] { "ModifyProtoDPS player 4 Ba_Sie_Ram Melee -1" }, cuts[4].Effects);
        Assert.Equal(new[] { "ModifyProtoDPS player 5 No_Arc_Slinger Ranged -0.8" }, cuts[6].Effects);

        Assert.Empty(Named(Run(Players + "variable bIsELITE false\n"), "UtilsCT_"));
        Assert.Empty(Named(Run(Players), "UtilsCT_"));
    }

    [Theory]
    [InlineData(null, 0)]
    [InlineData("5", 0)]
    [InlineData("24", 0)]
    [InlineData("25", 1)]
    [InlineData("32", 2)]
    [InlineData("100", 4)]
    public void PlayerTierFollowsTheLevelUpToTheCap(string level, int tier)
    {
        // A null level writes no variable line, so the script's default applies and gives tier 0.
        GameState game = Run(Players + (level == null ? "" : "variable playerLevel " + level + "\n"));
        // The indexer throws if the script never set GT_PlayerTier, which fails the test as well.
        Assert.Equal(tier, game.QuestVariables["GT_PlayerTier"]);
    }
}
