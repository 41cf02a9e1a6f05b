// Stand-in for the game's random-map engine, not the engine. It does the engine's part plainly:
// it holds the game that the host sets up, builds areas and places objects where the map script
// asks, keeps armies, triggers, tech status and quest variables, and keeps all of it in
// RandomMap.Game for the host to print. Nothing here renders or runs a game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class GamePlayer
{
    public string Civ = "";
    public bool Human;
    public bool Spectator;
    public Dictionary<string, string> ProtoReplacements = new Dictionary<string, string>();
    public SortedDictionary<int, int> TechStatus = new SortedDictionary<int, int>();
}

public class ExternalObject
{
    public string Area, Data, Type, Name;
    public int Team, Count;
    public bool ForceToCenter, UseQuestTargetIndicator, RotateUnitOrientations;
    public GroupingRotationType Rotation;
}

public class PlacedUnit
{
    public int ID, DefID, Player;
    public string Def, Proto, Place;
    public float X, Z;
    public List<Class> Classes;

    public override string ToString()
    {
        return FormattableString.Invariant($"unit {ID} {Proto}: player {Player}, def {Def}, at {X:0.#},{Z:0.#} m, {Place}");
    }
}

public class Army
{
    public int ID, Player;
    public string Name;
    public List<int> Units = new List<int>();

    public override string ToString()
    {
        return $"army {ID} {Name}: player {Player}, units [{string.Join(" ", Units)}]";
    }
}

public class Trigger
{
    public int ID, Priority;
    public string Name;
    public bool Active, Loop;
    public List<string> Conditions = new List<string>();
    public List<string> Effects = new List<string>();

    public override string ToString()
    {
        return $"trigger {ID} {Name}: {(Active ? "active" : "inactive")}, {(Loop ? "loop" : "once")}" +
            (Priority > 0 ? ", priority " + Priority : "") +
            $"; if [{string.Join("; ", Conditions)}]; do [{string.Join("; ", Effects)}]";
    }
}

/// <summary>Everything the stand-in engine holds for one game.</summary>
public class GameState
{
    public float MapWidth = 200f, MapLength = 200f;
    public string ScenarioFolder = ".";
    public SortedDictionary<int, GamePlayer> Players = new SortedDictionary<int, GamePlayer>();
    public Dictionary<string, string> Variables = new Dictionary<string, string>();
    public List<ExternalObject> ExternalObjects = new List<ExternalObject>();
    public List<Area> Areas = new List<Area>();
    public List<PlacedUnit> Units = new List<PlacedUnit>();
    public List<Army> Armies = new List<Army>();
    public List<Trigger> Triggers = new List<Trigger>();
    public SortedDictionary<string, int> QuestVariables = new SortedDictionary<string, int>();
    public string StatusText = "";
    public List<string> Warnings = new List<string>();
    public Random Random = new Random();
    public int NextObjectDefID;

    /// <summary>A player that the setup does not name is an empty one whose changes are lost.</summary>
    public GamePlayer Player(int id)
    {
        GamePlayer player;
        return Players.TryGetValue(id, out player) ? player : new GamePlayer();
    }

    /// <summary>Creates a unit, with the proto replacement registered for its player.</summary>
    public PlacedUnit AddUnit(int defID, string def, int player, string proto, float x, float z, string place, List<Class> classes)
    {
        string replacement;
        if (Player(player).ProtoReplacements.TryGetValue(proto, out replacement))
            proto = replacement;
        PlacedUnit unit = new PlacedUnit { ID = Units.Count, DefID = defID, Def = def, Player = player, Proto = proto, X = x, Z = z, Place = place, Classes = classes };
        Units.Add(unit);
        return unit;
    }
}

public class RandomMap
{
    public static GameState Game = new GameState();

    public virtual void Main() { }

    public static int RandInt(int min, int max) { return Game.Random.Next(min, max + 1); }
    public static float XMetersToFraction(float meters) { return meters / Game.MapWidth; }
    public static float ZMetersToFraction(float meters) { return meters / Game.MapLength; }
    /// <summary>A tile is one square metre here.</summary>
    public static float AreaTilesToFraction(int tiles) { return tiles / (Game.MapWidth * Game.MapLength); }
    public static bool IsPlayerHuman(int player) { return Game.Player(player).Human; }
    public static bool IsPlayerSpectator(int player) { return Game.Player(player).Spectator; }
    public static void SetTriggerPriority(int priority) { LastTrigger.Priority = priority; }

    /// <summary>Players and Mother Nature, who is player 0.</summary>
    public int cNumberPlayers { get { return Game.Players.Count == 0 ? 1 : Game.Players.Keys.Max() + 1; } }
    public int cNumberExternalObjects { get { return Game.ExternalObjects.Count; } }
    public string ExternObjGetArea(int i) { return Game.ExternalObjects[i].Area; }
    public int ExternObjGetTeam(int i) { return Game.ExternalObjects[i].Team; }
    public string ExternObjGetData(int i) { return Game.ExternalObjects[i].Data; }
    public bool ExternObjGetForceToCenter(int i) { return Game.ExternalObjects[i].ForceToCenter; }
    public string ExternObjGetType(int i) { return Game.ExternalObjects[i].Type; }
    public string ExternObjGetName(int i) { return Game.ExternalObjects[i].Name; }
    public int ExternObjGetCount(int i) { return Game.ExternalObjects[i].Count; }
    public bool ExternObjGetUseQuestTargetIndicator(int i) { return Game.ExternalObjects[i].UseQuestTargetIndicator; }
    public GroupingRotationType ExternObjGetGroupingRotationType(int i) { return Game.ExternalObjects[i].Rotation; }
    public bool ExternObjGetGroupingRotateUnitOrientations(int i) { return Game.ExternalObjects[i].RotateUnitOrientations; }

    public Dictionary<string, List<Constraint>> mQuestTargetConstraints = new Dictionary<string, List<Constraint>>();
    public Dictionary<string, bool> mQuestTargetPlaceAtCenter = new Dictionary<string, bool>();
    public void SetQuestTargetPlaceAtCenter(string areaName, bool center) { mQuestTargetPlaceAtCenter[areaName] = center; }

    public Area FindArea(string name) { return Game.Areas.FindLast(a => a.Name == name); }

    public T VariableGet<T>(string name, T defaultValue)
    {
        string value;
        if (!Game.Variables.TryGetValue(name, out value))
            return defaultValue;
        return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
    }

    public void SetStatusText(string text, float progress) { Game.StatusText = text; }
    public void SetSkipBeautify(bool skip) { }

    /// <summary>
    /// Reads the plain text scenario NAME.txt in the scenario folder: lines "area NAME X Z RADIUS"
    /// and "unit PLAYER PROTO X Z", all in fractions of the map (the radius of the map's width).
    /// </summary>
    public void InitializeFromScenario(string name)
    {
        string path = Path.Combine(Game.ScenarioFolder, name + ".txt");
        if (!File.Exists(path))
        {
            Game.Warnings.Add("scenario " + name + " could not be read: " + path);
            return;
        }
        foreach (string line in File.ReadAllLines(path))
        {
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 5 && w[0] == "area")
                Game.Areas.Add(new Area(w[1], Number(w[2]), Number(w[3]), Number(w[4]) * Game.MapWidth));
            else if (w.Length == 5 && w[0] == "unit")
                Game.AddUnit(-1, "scenario", int.Parse(w[1]), w[2], XFractionToMeters(Number(w[3])), ZFractionToMeters(Number(w[4])), "scenario", new List<Class>());
            else if (w.Length > 0 && !w[0].StartsWith("#"))
                Game.Warnings.Add("scenario " + name + ": line not understood: " + line);
        }
    }

    private static float Number(string text) { return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); }

    public float XFractionToMeters(float fraction) { return fraction * Game.MapWidth; }
    public float ZFractionToMeters(float fraction) { return fraction * Game.MapLength; }

    public void GetUnitPosition(int unitID, out float x, out float z)
    {
        PlacedUnit unit = unitID >= 0 && unitID < Game.Units.Count ? Game.Units[unitID] : null;
        x = unit == null ? 0f : unit.X;
        z = unit == null ? 0f : unit.Z;
    }

    public string GetTriggerLocationString(float x, float z) { return FormattableString.Invariant($"{x:0.##},0,{z:0.##}"); }

    public string GetPlayerCiv(int player) { return Game.Player(player).Civ; }
    public void ReplaceProto(int player, string proto, string replacement) { Game.Player(player).ProtoReplacements[proto] = replacement; }
    public void SetTechStatus(int player, int tech, int status) { Game.Player(player).TechStatus[tech] = status; }
    public int GetTechStatus(int player, int tech)
    {
        int status;
        return Game.Player(player).TechStatus.TryGetValue(tech, out status) ? status : 0;
    }
    public void QuestVarSet(string name, int value) { Game.QuestVariables[name] = value; }

    public int CreateArmy(int player, string name)
    {
        Game.Armies.Add(new Army { ID = Game.Armies.Count, Player = player, Name = name });
        return Game.Armies.Count - 1;
    }

    /// <summary>Adds the player's units that the object definition placed.</summary>
    public void AddUnitsToArmy(int player, int army, int objectDefID)
    {
        foreach (PlacedUnit unit in Game.Units)
        {
            if (unit.DefID == objectDefID && unit.Player == player)
                Game.Armies[army].Units.Add(unit.ID);
        }
    }

    /// <summary>Conditions and effects that follow go to the trigger made last.</summary>
    public int CreateTrigger(string name, bool active, bool runImmediately, bool loop = false)
    {
        Game.Triggers.Add(new Trigger { ID = Game.Triggers.Count, Name = name, Active = active, Loop = loop });
        return Game.Triggers.Count - 1;
    }

    private static Trigger LastTrigger { get { return Game.Triggers[Game.Triggers.Count - 1]; } }
    private static void Condition(FormattableString text) { LastTrigger.Conditions.Add(FormattableString.Invariant(text)); }
    private static void Effect(FormattableString text) { LastTrigger.Effects.Add(FormattableString.Invariant(text)); }

    public void SetTriggerActive(bool active) { LastTrigger.Active = active; }
    public void TriggerCondition_Timer(float seconds) { Condition($"Timer {seconds}"); }
    public void TriggerCondition_ArmyDistanceToPoint(int player, int army, string location, string op, float distance) { Condition($"ArmyDistanceToPoint player {player} army {army} ({location}) {op} {distance}"); }
    public void TriggerCondition_PlayerUnitCount(int player, string proto, string op, int count) { Condition($"PlayerUnitCount player {player} {proto} {op} {count}"); }
    public void TriggerCondition_QuestVarCheck(string name, string op, int value) { Condition($"QuestVarCheck {name} {op} {value}"); }
    public void TriggerCondition_PlayerPopulation(int player, string op, int count) { Condition($"PlayerPopulation player {player} {op} {count}"); }
    public void TriggerEffect_ArmyMove(int player, int army, string location, string run, int loopTrigger = -1) { Effect($"ArmyMove player {player} army {army} to ({location}) {run}{(loopTrigger > -1 ? " loop trigger " + loopTrigger : "")}"); }
    public void TriggerEffect_ArmyDeploy(int player, int army, string proto, string location, int radius, string run) { Effect($"ArmyDeploy player {player} army {army} {proto} at ({location}) radius {radius} {run}"); }
    public void TriggerEffect_FireEvent(int trigger) { Effect($"FireEvent {trigger}"); }
    public void TriggerEffect_SetTechStatus(int player, int tech, int status) { Effect($"SetTechStatus player {player} tech {tech} status {status}"); }
    public void TriggerEffect_ModifyProtoDPS(int player, string proto, string attack, float amount) { Effect($"ModifyProtoDPS player {player} {proto} {attack} {amount}"); }
}
