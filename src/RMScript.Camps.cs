public partial class RMScript : RandomMap
{
    /// <summary>
    /// A camp in an area with no camp grouping, no offsets, no rotation, no required quest
    /// variable, no maintain count, no forced army loop and an army of its own. Returns the spawn
    /// trigger, or -1 when the area or the factory is missing.
    /// </summary>
    private int UtilsCA_MakeCampInArea(int playerID,
                                       string strFactoryUnit,
                                       string strDeployUnit,
                                       float nStartDelay,
                                       float nSpawnInterval,
                                       string strTargetLoc,
                                       Class cSpawnerClass,
                                       Area spawnArea,
                                       float nEdgeDist,
                                       float nClassDist)
    {
        return Core_MakeCampInArea(playerID, strFactoryUnit, strDeployUnit, nStartDelay, nSpawnInterval,
            strTargetLoc, false, cSpawnerClass, spawnArea, nEdgeDist, nClassDist, null, 0f, 0f, false, null, 0, -1);
    }

    /// <summary>
    /// The trigger location string of the named area's place; null when there is no such area.
    /// </summary>
    private string UtilsAH_ConvertAreaToTriggerString(string areaName)
    {
        Area area = FindArea(areaName);
        if (area == null)
            return null;

        float x, z;
        area.GetLocation(out x, out z);
        return GetTriggerLocationString(XFractionToMeters(x), ZFractionToMeters(z));
    }

    /// <summary>
    /// Places the grouping for the player at x, z (metres), named from the prefix and the index.
    /// </summary>
    private void UtilsAH_AddGrouping(int playerID, string strGrouping, float x, float z, string strPrefix, int index, bool bRotate)
    {
        Grouping grouping = new Grouping(strPrefix + index + "_GROUPING", strGrouping);
        grouping.SetRotationType(bRotate ? GroupingRotationType.Random : GroupingRotationType.None);
        grouping.PlaceAtLoc(playerID, RandomMap.XMetersToFraction(x), RandomMap.ZMetersToFraction(z));
    }
}
