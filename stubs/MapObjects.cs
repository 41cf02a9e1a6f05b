// Stand-in for the game's random-map engine, not the engine: classes, areas, constraints, object
// definitions and groupings, placed plainly on a flat map with no terrain. An area is a circle;
// placement tries random spots in it until every constraint allows one, and reports a failure in
// RandomMap.Game.Warnings.
using System;
using System.Collections.Generic;

public class Class
{
    public string Name;
    public Class(string name) { Name = name; }
}

public enum GroupingRotationType { None, Random }

public class Area
{
    public string Name, Mix = "";
    /// <summary>Centre in fractions of the map; radius in metres.</summary>
    public float X = 0.5f, Z = 0.5f, Radius;
    public List<Constraint> Constraints = new List<Constraint>();
    public Area(string name) { Name = name; }

    public Area(string name, float x, float z, float radius)
    {
        Name = name;
        X = x;
        Z = z;
        Radius = radius;
    }

    private static GameState Game { get { return RandomMap.Game; } }

    /// <summary>Sizes are fractions of the map's surface; the stand-in takes the largest.</summary>
    public void SetSize(float minSize, float maxSize) { Radius = (float)Math.Sqrt(maxSize * Game.MapWidth * Game.MapLength / Math.PI); }
    public void SetLocation(float x, float z) { X = x; Z = z; }
    // A stand-in area is a plain circle: these shape, paint, own or class a blob, and none of that
    // is kept here.
    public void SetCoherence(float coherence) { }
    public void SetSmoothDistance(int distance) { }
    public void SetMinBlobs(int count) { }
    public void SetMaxBlobs(int count) { }
    public void SetWarnFailure(bool warn) { }
    public void SetQuest(bool quest) { }
    public void SetTerrainType(string terrainType) { }
    public void AddToClass(Class areaClass) { }
    public void SetAsPlayersArea(int player) { }
    public void AddConstraint(Constraint constraint) { Constraints.Add(constraint); }
    public void SetMix(string mix) { Mix = mix; }

    /// <summary>Players start evenly round a circle about the centre of the map.</summary>
    public void SetToPlayerLoc(int player)
    {
        double angle = 2 * Math.PI * (player - 1) / Math.Max(1, Game.Players.Count);
        X = 0.5f + 0.35f * (float)Math.Cos(angle);
        Z = 0.5f + 0.35f * (float)Math.Sin(angle);
    }

    public void Build() { Game.Areas.Add(this); }
    public void GetLocation(out float x, out float z) { x = X; z = Z; }

    /// <summary>A random spot in the area, in metres, that every constraint allows.</summary>
    public bool FindSpot(List<Constraint> constraints, out float x, out float z)
    {
        for (int tries = 0; tries < 500; tries++)
        {
            double angle = Game.Random.NextDouble() * 2 * Math.PI;
            double distance = Radius * Math.Sqrt(Game.Random.NextDouble());
            float spotX = X * Game.MapWidth + (float)(distance * Math.Cos(angle));
            float spotZ = Z * Game.MapLength + (float)(distance * Math.Sin(angle));
            if (constraints.TrueForAll(c => c.Allows(spotX, spotZ)))
            {
                x = spotX;
                z = spotZ;
                return true;
            }
        }
        x = z = 0f;
        return false;
    }

    public override string ToString()
    {
        return FormattableString.Invariant($"area {Name}: mix {(Mix == "" ? "none" : Mix)}, at {X * Game.MapWidth:0.#},{Z * Game.MapLength:0.#} m, radius {Radius:0.#} m") +
            (Constraints.Count > 0 ? "; " + string.Join("; ", Constraints) : "");
    }
}

public abstract class Constraint
{
    public string Name;
    public float Distance;

    protected Constraint(string name, float distance)
    {
        Name = name;
        Distance = distance;
    }

    /// <summary>Whether something may stand at x, z (metres).</summary>
    public abstract bool Allows(float x, float z);

    protected static float Between(float x1, float z1, float x2, float z2)
    {
        return (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (z1 - z2) * (z1 - z2));
    }

    protected bool NoUnitNear(float x, float z, Predicate<PlacedUnit> which)
    {
        return !RandomMap.Game.Units.Exists(u => which(u) && Between(u.X, u.Z, x, z) < Distance);
    }
}

public class ClassDistanceConstraint : Constraint
{
    public Class AvoidClass;
    public ClassDistanceConstraint(string name, Class avoidClass, float distance) : base(name, distance) { AvoidClass = avoidClass; }
    public override bool Allows(float x, float z) { return NoUnitNear(x, z, u => u.Classes.Contains(AvoidClass)); }
    public override string ToString() { return FormattableString.Invariant($"{Name}: {Distance} m from class {AvoidClass.Name}"); }
}

public class EdgeDistanceConstraint : Constraint
{
    public Area InArea;
    public EdgeDistanceConstraint(string name, Area inArea, float distance) : base(name, distance) { InArea = inArea; }

    public override bool Allows(float x, float z)
    {
        return Between(x, z, InArea.X * RandomMap.Game.MapWidth, InArea.Z * RandomMap.Game.MapLength) <= InArea.Radius - Distance;
    }

    public override string ToString() { return FormattableString.Invariant($"{Name}: {Distance} m from the edge of {InArea.Name}"); }
}

public class TypeDistanceConstraint : Constraint
{
    public string UnitType;
    public TypeDistanceConstraint(string name, string unitType, float distance) : base(name, distance) { UnitType = unitType; }
    public override bool Allows(float x, float z) { return NoUnitNear(x, z, u => u.Proto.Contains(UnitType)); }
    public override string ToString() { return FormattableString.Invariant($"{Name}: {Distance} m from {UnitType}"); }
}

/// <summary>What object definitions and groupings share: classes, constraints and placement.</summary>
public abstract class Placer
{
    public string Name;
    protected List<Class> Classes = new List<Class>();
    protected List<Constraint> Constraints = new List<Constraint>();

    protected Placer(string name) { Name = name; }

    protected static GameState Game { get { return RandomMap.Game; } }

    public void AddToClass(Class placerClass) { Classes.Add(placerClass); }
    public void AddConstraint(Constraint constraint) { Constraints.Add(constraint); }

    public void PlaceInArea(int player, Area area, int count)
    {
        for (int i = 0; i < count; i++)
        {
            float x, z;
            if (area.FindSpot(Constraints, out x, out z))
                Place(player, x, z, "in " + area.Name);
            else
                Game.Warnings.Add($"{Name}: no place for player {player} in {area.Name}");
        }
    }

    public void PlaceAtAreaLoc(int player, Area area, int count)
    {
        for (int i = 0; i < count; i++)
            Place(player, area.X * Game.MapWidth, area.Z * Game.MapLength, "at the centre of " + area.Name);
    }

    protected abstract void Place(int player, float x, float z, string where);
}

public class ObjectDef : Placer
{
    public int mID;
    private List<Tuple<string, int, float>> items = new List<Tuple<string, int, float>>();
    private string questTargetIndicator;
    private float minDistance, maxDistance;

    public ObjectDef(string name) : base(name) { mID = Game.NextObjectDefID++; }

    public bool AddItem(string proto, int count) { return AddItem(proto, count, 0f); }

    /// <summary>Takes a named proto only; its units stand within the cluster distance of the spot.</summary>
    public bool AddItem(string proto, int count, float clusterDistance)
    {
        if (string.IsNullOrEmpty(proto) || count < 1)
            return false;
        items.Add(Tuple.Create(proto, count, clusterDistance));
        return true;
    }

    public void SetQuestTargetIndicator(string effect) { questTargetIndicator = effect; }
    public void SetMinDistance(float meters) { minDistance = meters; }
    public void SetMaxDistance(float meters) { maxDistance = meters; }

    /// <summary>Places at a spot between the minimum and maximum distance (metres) from the location.</summary>
    public void PlaceAtLoc(int player, float x, float z, int radius)
    {
        double angle = Game.Random.NextDouble() * 2 * Math.PI;
        double distance = minDistance + Game.Random.NextDouble() * (maxDistance - minDistance);
        Place(player, x * Game.MapWidth + (float)(distance * Math.Cos(angle)), z * Game.MapLength + (float)(distance * Math.Sin(angle)), "at location");
    }

    public int GetUnitPlacedOfPlayer(int player)
    {
        PlacedUnit unit = Game.Units.FindLast(u => u.DefID == mID && u.Player == player);
        return unit == null ? -1 : unit.ID;
    }

    protected override void Place(int player, float x, float z, string where)
    {
        if (questTargetIndicator != null)
            where += ", quest target indicator " + questTargetIndicator;
        foreach (Tuple<string, int, float> item in items)
        {
            for (int i = 0; i < item.Item2; i++)
            {
                float offsetX = (float)(Game.Random.NextDouble() * 2 - 1) * item.Item3;
                float offsetZ = (float)(Game.Random.NextDouble() * 2 - 1) * item.Item3;
                Game.AddUnit(mID, Name, player, item.Item1, x + offsetX, z + offsetZ, where, Classes);
            }
        }
    }
}

public class Grouping : Placer
{
    private string file;
    private GroupingRotationType rotation;
    private bool rotateUnitOrientations;

    public Grouping(string name, string file) : base(name) { this.file = file; }

    // The stand-in never holds a grouping back at the map's edge.
    public void SetGroupingPlaceOffMapOK(bool ok) { }
    public void SetRotationType(GroupingRotationType rotationType) { rotation = rotationType; }
    public void SetRotateUnitOrientations(bool rotate) { rotateUnitOrientations = rotate; }

    public void PlaceAtLoc(int player, float x, float z) { Place(player, x * Game.MapWidth, z * Game.MapLength, "at location"); }

    /// <summary>The stand-in has no grouping files: a placed grouping is one record of its file.</summary>
    protected override void Place(int player, float x, float z, string where)
    {
        Game.AddUnit(-1, Name, player, "grouping " + file, x, z,
            where + ", rotation " + rotation + (rotateUnitOrientations ? ", units turned" : ""), Classes);
    }
}
