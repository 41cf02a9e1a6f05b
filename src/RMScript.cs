/*
 * Places externally defined objects into named map areas and builds one area around each eligible
 * player. PlaceExternalObjects walks every external object entry. It skips entries without a known
 * area, a non-negative team or a data string. Each remaining entry becomes an ObjectDef for
 * "proto" or a Grouping for "group". The shared per-area constraint and place-at-center tables
 * shape how each entry is placed. CreatePlayerAreas registers each player area it builds for
 * center placement, so external objects later aimed at those areas land at the area location.
 */
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
    private bool isMapSkirmish = false;
    private bool isTerrainPickerInitalized = false;
    private RMScript.TerrainData selectedData;
    private string region;
    private string questMapSize;

    private int m_NextNuggetIndex = 0;
    private bool areNuggetsLegendary = false;

    private bool m_TODStarted = false;
    private static Dictionary<string, int> dTechList;
    private int m_TechStatusInactive;
    private static string[] m_CivPrefixArray;
    private static string[] m_CivNameArray;
    private static Dictionary<string, int> m_COMMON_UNITS;
    private static Dictionary<string, int>[] m_CUSTOM_UNITS;
    private static List<FactoryTechInfo>[] m_MILITARY_FACTORIES;
    private static List<UnitTechInfo>[] m_MILITARY_UNITS;
    private static string[,] m_SKIRMISH_GUARD_UNITS;
    private static string[] m_SKIRMISH_HIGH_RESOURCES_UNIT;
    private static string[] m_CONVERTING_PRIEST_UNITS;
    private static string[] m_CUSTOM_SURVIVAL_UNIT;
    private static string[] m_CUSTOM_SIEGE_BUILDING;
    private static string[] m_CUSTOM_SIEGE_UNIT;
    private static List<Dictionary<string, int>> m_NODE_CAPTURE_UNITS;
    private static string[] m_WALL_UNITS;
    private static List<MiscTechInfo>[] m_MISC_TECH;
    private static Dictionary<string, List<int>> dAdvisorList;
    private static List<MilestoneTechInfo>[] m_MILESTONE_TECH;
    private bool _gtInitComplete = false;
    private bool _gtPreInitComplete = false;
    private bool m_MaxTroopCountSet;
    private bool m_AttackManagementSet;
    private Class m_CampClass;
    private Area m_AreaA;
    private Area m_AreaB;
    private Area m_AreaC;
    private Area m_AreaD;
    private Area m_AreaE;
    /// <summary>
    /// Returns every ObjectDef and Grouping it created, keyed by the external object's name; both
    /// dictionaries may be empty when no entry qualifies.
    /// </summary>
    private ExternalObjectSet PlaceExternalObjects(Class questTargetClass, float clusterDistance)
    {
        ExternalObjectSet set = default(ExternalObjectSet);
        set.ObjectList = new Dictionary<string, ObjectDef>();
        set.GroupingList = new Dictionary<string, Grouping>();

        // External objects are visited by index from 0 up to cNumberExternalObjects, so placement
        // follows the external list's order.
        for (int i = 0; i < cNumberExternalObjects; i++)
        {
            string areaName = ExternObjGetArea(i);
            Area myArea = FindArea(areaName);

            // This external object is bound to an area.
            if (myArea != null )
            {
                int ownersInt = ExternObjGetTeam(i);
                // Negative team values are skipped entirely, so such entries are neither placed
                // nor returned in the set.
                if (ownersInt >= 0)
                {
                    int myTeam = ownersInt;
                    if (myTeam >= 0)
                    {
                        string pType = ExternObjGetData(i);
                        if (pType != "")
                        {
                            List<Constraint> questTargetConstraints = null;
                            // Picks up any constraints registered for this area name; they are
                            // later added to the object or grouping before placement.
                            mQuestTargetConstraints.TryGetValue(areaName, out questTargetConstraints);

                            bool forceCenter = ExternObjGetForceToCenter(i);
                            // The area-wide flag is consulted only when the entry itself does not
                            // force centering, so either source being true places at the area
                            // location.
                            if (!forceCenter)
                                mQuestTargetPlaceAtCenter.TryGetValue(areaName, out forceCenter);

                            string type = ExternObjGetType(i);
                            string name = ExternObjGetName(i);
                            if (type == "proto")
                            {
                                ObjectDef myDef = new ObjectDef(name);
                                // Registered in the set before the count check, so an entry with a
                                // count of zero still appears in ObjectList without being placed.
                                // Dictionary.Add throws on a second entry with the same name.
                                set.ObjectList.Add(name, myDef);

                                int externObjectCount = ExternObjGetCount(i);
                                if (externObjectCount > 0)
                                {
                                    if (ExternObjGetUseQuestTargetIndicator(i))
                                        myDef.SetQuestTargetIndicator("Effects\\GamePlay\\Highlight\\Highlight.xml");

                                    // Class membership, constraints and placement all depend on
                                    // AddItem succeeding; if it fails, the def stays in the set
                                    // but nothing is placed.
                                    if (myDef.AddItem(pType, 1, clusterDistance))
                                    {
                                        if (questTargetClass != null)
                                            myDef.AddToClass(questTargetClass);
                                        if (questTargetConstraints != null)
                                        {
                                            foreach (Constraint c in questTargetConstraints)
                                                myDef.AddConstraint(c);
                                        }
                                        // PlaceAtAreaLoc puts the objects at the area's location,
                                        // while PlaceInArea lets them go anywhere inside the area.
                                        if (forceCenter)
                                            myDef.PlaceAtAreaLoc(myTeam, myArea, externObjectCount);
                                        else
                                            myDef.PlaceInArea(myTeam, myArea, externObjectCount);
                                    }
                                }
                            }
                            else if (type == "group")
                            {
                                // For groups, the data string is passed as the grouping's second
                                // argument instead of being added as an item.
                                Grouping myGroup = new Grouping(name, pType);
                                myGroup.SetGroupingPlaceOffMapOK(true);
                                // Like ObjectList, Add throws if two external objects share a name
                                // across the group entries.
                                set.GroupingList.Add(name, myGroup);

                                int externObjectCount = ExternObjGetCount(i);
                                if (externObjectCount > 0)
                                {
                                    if (questTargetClass != null)
                                        myGroup.AddToClass(questTargetClass);

                                    GroupingRotationType groupRotationType = ExternObjGetGroupingRotationType(i);
                                    myGroup.SetRotationType(groupRotationType);

                                    bool rotateUnitOrientations = ExternObjGetGroupingRotateUnitOrientations(i);
                                    myGroup.SetRotateUnitOrientations(rotateUnitOrientations);

                                    if (questTargetConstraints != null)
                                    {
                                        foreach (Constraint c in questTargetConstraints)
                                            myGroup.AddConstraint(c);
                                    }

                                    if (forceCenter)
                                        myGroup.PlaceAtAreaLoc(myTeam, myArea, externObjectCount);
                                    else
                                        myGroup.PlaceInArea(myTeam, myArea, externObjectCount);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Returned by value; callers reach the created objects through the two dictionaries it
        // holds.
        return set;
    }
    /// <summary>
    /// Defaults to the cluster distance of ObjectDef.AddItem(name, count): none.
    /// </summary>
    private ExternalObjectSet PlaceExternalObjects(Class questTargetClass)
    {
        return PlaceExternalObjects(questTargetClass, 0.0f);
    }
    /// <summary>
    /// Builds a single-blob, fully coherent area of the given tile count at each player's location,
    /// skipping spectators and, when ignoreAI is set, non-human players.
    /// </summary>
    private void CreatePlayerAreas(Class playerAreaClass, int tiles, bool debug, bool ignoreAI)
    {
        int playerAreaNum = 1;
        // Converts the tile count once, so every player area gets the same size.
        float playerAreaSize = RandomMap.AreaTilesToFraction(tiles);
        // Starts at player 1, so player 0 never receives an area.
        for (int player = 1; player < this.cNumberPlayers; ++player)
        {
            if (ignoreAI && !RandomMap.IsPlayerHuman(player))
                continue;
            if (RandomMap.IsPlayerSpectator(player))
                continue;

            // The name counter advances only for areas actually built, so names stay consecutive.
            // For example, with ignoreAI, humans at players 1 and 3 and an AI at 2, the areas
            // become Player1 for player 1 and Player2 for player 3.
            Area playerArea = new Area("Player" + playerAreaNum);
            ++playerAreaNum;
            playerArea.SetAsPlayersArea(player);
            playerArea.SetSize(playerAreaSize, playerAreaSize);
            playerArea.AddToClass(playerAreaClass);
            playerArea.SetCoherence(1.0f);
            if (debug)
                playerArea.SetTerrainType("greek\\citytile01_df");	// for debug
            playerArea.SetMinBlobs(1);
            playerArea.SetMaxBlobs(1);
            playerArea.SetToPlayerLoc(player);
            // Warnings are turned off, so a player area that cannot be fully built raises no
            // failure warning.
            playerArea.SetWarnFailure(false);
            playerArea.SetQuest(true);
            playerArea.Build();
            // Subtracts one because the counter was already advanced at the name step; this
            // registers the area just built so external objects bound to it are placed at its
            // center.
            this.SetQuestTargetPlaceAtCenter("Player" + (playerAreaNum - 1), true);
        }
    }
    private void CreatePlayerAreas(Class playerAreaClass, int tiles, bool debug)
    {
        // By default only human players get areas.
        CreatePlayerAreas(playerAreaClass, tiles, debug, true);
    }
    private void CreatePlayerAreas(Class playerAreaClass, int tiles)
    {
        // Uses the undecorated terrain and keeps the human-only default.
        CreatePlayerAreas(playerAreaClass, tiles, false);
    }
}
