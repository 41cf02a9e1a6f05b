// The host's part, as the game does it: reads a game setup file, hands it to the engine stand-in,
// creates the map script, calls Main() and prints what the map now holds.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- SETUP_FILE");
            return 2;
        }
        try
        {
            Run(args[0], Console.Out);
            return 0;
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IOException)
        {
            Console.Error.WriteLine("setup " + args[0] + ": " + e.Message);
            return 1;
        }
    }

    /// <summary>
    /// Setup lines: "map WIDTH LENGTH" (metres), "player ID CIV [human|spectator]",
    /// "variable NAME [VALUE]" and "extern AREA TEAM DATA TYPE NAME COUNT [center] [indicator]
    /// [ROTATION]", where DATA "-" is empty and ROTATION a grouping rotation that turns the units
    /// too. The scenario is read from the setup file's folder.
    /// </summary>
    public static void Run(string setupFile, TextWriter output)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        GameState game = RandomMap.Game = new GameState();
        game.ScenarioFolder = Path.GetDirectoryName(Path.GetFullPath(setupFile));
        foreach (string line in File.ReadAllLines(setupFile))
        {
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
                continue;
            if (w[0] == "map" && w.Length == 3)
            {
                game.MapWidth = float.Parse(w[1]);
                game.MapLength = float.Parse(w[2]);
            }
            else if (w[0] == "player" && w.Length >= 3)
                game.Players[int.Parse(w[1])] = new GamePlayer { Civ = w[2], Human = w.Contains("human"), Spectator = w.Contains("spectator") };
            else if (w[0] == "variable" && w.Length >= 2)
                game.Variables[w[1]] = string.Join(" ", w.Skip(2));
            else if (w[0] == "extern" && w.Length >= 7)
            {
                ExternalObject external = new ExternalObject { Area = w[1], Team = int.Parse(w[2]), Data = w[3] == "-" ? "" : w[3], Type = w[4], Name = w[5], Count = int.Parse(w[6]) };
                foreach (string flag in w.Skip(7))
                {
                    if (flag == "center")
                        external.ForceToCenter = true;
                    else if (flag == "indicator")
                        external.UseQuestTargetIndicator = true;
                    else
                    {
                        external.Rotation = Enum.Parse<GroupingRotationType>(flag);
                        external.RotateUnitOrientations = true;
                    }
                }
                game.ExternalObjects.Add(external);
            }
            else
                throw new FormatException("setup line not understood: " + line);
        }

        new RMScript().Main();

        output.WriteLine("status: " + game.StatusText);
        foreach (Area area in game.Areas)
            output.WriteLine(area);
        foreach (PlacedUnit unit in game.Units)
            output.WriteLine(unit);
        foreach (Army army in game.Armies)
            output.WriteLine(army);
        foreach (Trigger trigger in game.Triggers)
            output.WriteLine(trigger);
        foreach (var player in game.Players)
            output.WriteLine($"tech status player {player.Key} ({player.Value.Civ}): " + string.Join(" ", player.Value.TechStatus.Select(t => t.Key + "=" + t.Value)));
        foreach (var variable in game.QuestVariables)
            output.WriteLine($"quest variable {variable.Key} = {variable.Value}");
        foreach (string warning in game.Warnings)
            output.WriteLine("warning: " + warning);
    }
}
