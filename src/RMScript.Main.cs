/*
 * Builds a scenario map from a scenario file and then fills it with timed enemy spawn camps. Main
 * runs the setup in a fixed order: it reads the scenario name, retunes player 2's buildings, loads
 * terrain and the scenario, pastes in external objects, paints the ground, and then calls
 * PostInitSetup. PostInitSetup raises the enemies' tech levels, picks a random troop mix and
 * creates the camps through UtilsCA_MakeCampInArea. The two Core_MakeCamp methods each place a
 * factory unit and wire a spawn trigger to it, plus optional move, loop and delayed-start
 * triggers. They share m_CurrentCampIndex, which keeps every generated trigger and army name
 * unique. When the bIsELITE variable is set, the enemies' damage is cut at the end of Main.
 */
using System.Collections.Generic;

        public partial class RMScript : RandomMap {
            public Dictionary<string, TerrainData> terrainList = new Dictionary<string, TerrainData>();
            public Dictionary<TerrainPickerRegionType, AnimalCollective> animalList = new
                Dictionary<TerrainPickerRegionType, AnimalCollective>();
            
            /// <summary>
            /// A class named for player grouping, held for the lifetime of the script object.
            /// </summary>
            private Class playerGroupingClass = new Class("player Grouping");
            private string m_PopupTextResourceBonus = "{61954}";

            /// <summary>
            /// Starts at 1001, like the other index counters in this class.
            /// </summary>
            private int m_CurrentCTTriggerIndex = 1001;
            private int m_CurrentCHTriggerIndex = 1001;
            private int m_TechStatusActive = 2;
            private int m_TechStatusObtainable = 1;
            /// <summary>
            /// Holds eight entries, matching the eight rows of each of the three age tables below.
            /// </summary>
            private int[] m_TechData_Start = new int[] { 74, 113, 780, 833, 1916, 1420, 1576, 2364 };
            /// <summary>
            /// Read as [row, column], with eight rows of three columns; the champion and dummy
            /// tables below have the same shape.
            /// </summary>
            private int[,] m_TechData_Age = new int[,] {
                { 0, 1, 2 }, { 110, 111, 112 }, { 773, 774, 775 }, { 830, 831, 832 },
                { 1917, 1918, 1919 }, { 1483, 1418, 1419 }, { 1573, 1574, 1575 }, { 2365, 2366, 2367 } };
            private int[,] m_TechData_ChampionAge = new int[,] {
                { 0, 1498, 1179 }, { 110, 111, 112 }, { 1777, 1499, 1181 }, { 1757, 1500, 1180 },
                { 1917, 1992, 1993 }, { 1483, 1501, 1505 }, { 1744, 1646, 1648 }, { 2365, 2467, 2468 } };
            /// <summary>
            /// Every slot is -1 except in rows 1 and 5, and row 5 holds a value only in its first
            /// column.
            /// </summary>
            private int[,] m_TechData_DummyAge = new int[,] {
                { -1, -1, -1 }, { 442, 443, 444 }, { -1, -1, -1 }, { -1, -1, -1 },
                { -1, -1, -1 }, { 1484, -1, -1 }, { -1, -1, -1 }, { -1, -1, -1 } };
            /// <summary>
            /// Starts at 1001, the same start value as the camp and group counters below.
            /// </summary>
            private int _gtCurrentTrackingIndex = 1001;
            private readonly int _gtLevelsPerTier = 5;
            /// <summary>
            /// Starting at level 20 and going up to 40 in steps of _gtLevelsPerTier (5) spans four
            /// steps of 5 levels.
            /// </summary>
            private readonly int _gtMaxPlayerLevel = 40;
            /// <summary>
            /// This array and the two DPS arrays below each hold five values, and none of them
            /// decreases from first to last; for example, hp goes from 150 to 700.
            /// </summary>
            private readonly float[] _gtNuggetHp = new float[] { 150f, 180f, 225f, 450f, 700f };
            private readonly float[] _gtNuggetMeleeDps = new float[] { 0.18f, 0.18f, 0.27f, 0.55f, 0.7f };
            private readonly float[] _gtNuggetRangedDps = new float[] { 0.15f, 0.15f, 0.27f, 0.55f, 0.7f };
            private readonly string _gtPlayerTier = "GT_PlayerTier";
            private readonly int _gtStartingPlayerLevel = 20;
            /// <summary>
            /// Shared by both Core_MakeCamp methods: it is built into every trigger and army name a
            /// camp creates and goes up by one per camp that is built. A rejected call leaves it
            /// unchanged, so names stay unique and gap-free.
            /// </summary>
            private int m_CurrentCampIndex = 1001;
            private int m_CurrentGroupIndex = 1001;
            private int m_CurrentForceCompleteIndex = 1;
            private int m_CurrentObjectIndex = 1;
            private int m_CurrentAreaIndex = 1;
            /// <summary>
            /// Every spawn trigger built below requires the spawning player's population to stay
            /// under this value, so camps stop deploying at 180.
            /// </summary>
            private int m_MaxPopAllowed = 180;
            /// <summary>
            /// Player slots used throughout: 1 is the human, 2, 4 and 5 are enemies, and 3 is an
            /// ally.
            /// </summary>
            private int m_HumanPlayerID = 1;
            private int m_EnemyPlayerID_02 = 2;
            private int m_EnemyPlayerID_04 = 4;
            private int m_EnemyPlayerID_05 = 5;
            private int m_AllyPlayerID = 3;
            /// <summary>
            /// Passed to GetTerrain before the scenario is loaded.
            /// </summary>
            private string m_DefaultTerrain = "Greek Coast";
            /// <summary>
            /// Fallback used when the "scenarioFile" variable is not supplied to VariableGet.
            /// </summary>
            private string m_ScenarioFile = "Shared/Shared_BuildWonder";

            /// <summary>
            /// Places one factory unit inside spawnArea and builds a repeating spawn trigger that
            /// deploys strDeployUnit into the guard army at the factory's spot. It returns that
            /// trigger's id, or -1 when the area is null or no factory unit is named. Conditions
            /// and effects are added to whichever trigger was created most recently, so the order
            /// of CreateTrigger and the TriggerCondition/TriggerEffect calls below matters.
            /// </summary>
            private int Core_MakeCampInArea(int playerID, 
                                            string strFactoryUnit, 
                                            string strDeployUnit, 
                                            float nStartDelay, 
                                            float nSpawnInterval,
                                            string strTargetLoc, 
                                            bool bForceArmy, 
                                            Class cSpawnerClass, 
                                            Area spawnArea,
                                            float nEdgeDist, 
                                            float nClassDist, 
                                            string strCampGrouping,
                                            float offsetX,
                                            float offsetZ,
                                            bool bRotate,
                                            string strReqQuestVar,
                                            int MaintainCount,
                                            int nPredefinedArmyID) 
            {
                // Nothing is created and m_CurrentCampIndex is not advanced on this path.
                if ((spawnArea == null) || string.IsNullOrEmpty(strFactoryUnit))
                    return -1;

                float nSpawnX = 0f, nSpawnZ = 0f;

                //GT Compatibility
                string strTrigPrefix = "UtilsCA_CAMPA_";

                // Passed as the last string argument of every army move and deploy effect below.
                string triggerTrue = "true";

                string strSpawnLoc = null;
                int nMoveTrigger = -1;
                int nLoopTrigger = -1;
                int nTrigger = -1;

                // A caller-supplied army id lets several camps feed the same army; -1 asks for a
                // new army named from the camp index.
                int nGuardArmy = nPredefinedArmyID;
                if (nGuardArmy == -1)
                    nGuardArmy = CreateArmy(playerID, strTrigPrefix + m_CurrentCampIndex + "_ARMY_DEPLOY"); // Army to deploy.

                //Spawner
                ObjectDef spawnParent = new ObjectDef(strTrigPrefix + m_CurrentCampIndex + "_FACTORY");
                // Exactly one factory unit is placed per camp.
                spawnParent.AddItem(strFactoryUnit, 1);
                // Joining cSpawnerClass is what lets the class distance constraint of later camps
                // in the same class keep them apart from this factory.
                spawnParent.AddToClass(cSpawnerClass);

                // A value of zero or less disables the edge constraint, so the factory may sit
                // anywhere in the area.
                if (nEdgeDist > 0.0f)
                {
                    Constraint edgeConst = new EdgeDistanceConstraint(strTrigPrefix +
                        m_CurrentCampIndex + "_EDGE", spawnArea, nEdgeDist);
                    spawnParent.AddConstraint(edgeConst);
                }

                // Like the edge distance, this only applies when positive; callers that pass 0
                // allow factories of the same class to stand next to each other.
                if (nClassDist > 0.0f)
                {
                    Constraint campConst = new ClassDistanceConstraint(strTrigPrefix +
                        m_CurrentCampIndex + "_CLASS", cSpawnerClass, nClassDist);
                    spawnParent.AddConstraint(campConst);
                }

                spawnParent.PlaceInArea(playerID, spawnArea, 1);

                // The actual placed position, not the area's centre, becomes the spawn location,
                // so deployed units appear at the factory.
                GetUnitPosition(spawnParent.GetUnitPlacedOfPlayer(playerID), out nSpawnX, out nSpawnZ);
                strSpawnLoc = GetTriggerLocationString(nSpawnX, nSpawnZ);

                // The factory itself is put into this army, so a trigger condition can later test
                // where the factory is.
                int nSpawnArmy = CreateArmy(playerID, strTrigPrefix + m_CurrentCampIndex +
                    "_ARMY_SPAWN");  //Temp army to spawn into.
                AddUnitsToArmy(playerID, nSpawnArmy, spawnParent.mID);

                //Campout trigger grouping setup
                if (!string.IsNullOrEmpty(strCampGrouping))
                {
                    // The grouping is anchored at the factory's position shifted by
                    // offsetX/offsetZ; for example, a factory at (200, 150) with offsets (5, -5)
                    // puts the grouping at (205, 145).
                    UtilsAH_AddGrouping(playerID, strCampGrouping, nSpawnX + offsetX,
                    nSpawnZ + offsetZ, strTrigPrefix, m_CurrentCampIndex, bRotate);
                }

                if (!string.IsNullOrEmpty(strTargetLoc))
                {
                    // The loop trigger is only created when a target exists; it is made inactive
                    // and re-sends the guard army to the target every 19 seconds once the move
                    // trigger hands it on.
                    if (bForceArmy) 
                    {
                        nLoopTrigger = CreateTrigger(strTrigPrefix + m_CurrentCampIndex + 
                            "_TRIGGER_LOOP", false, false, true);
                        // The loop interval is fixed at 19 here, while Core_MakeCampAtLoc takes it
                        // from nLoopDelay.
                        TriggerCondition_Timer(19);
                        TriggerEffect_ArmyMove(playerID, nGuardArmy, strTargetLoc, triggerTrue);    
                    }

                    // The move trigger is built without any condition and runs only when the spawn
                    // trigger fires it. nLoopTrigger, which is still -1 when bForceArmy is false,
                    // is passed to the move effect so the loop can take over after the first move.
                    nMoveTrigger = CreateTrigger(strTrigPrefix + m_CurrentCampIndex + 
                        "_TRIGGER_MOVE", false, false);
                    TriggerEffect_ArmyMove(playerID, nGuardArmy, strTargetLoc, triggerTrue, nLoopTrigger);
                }

                // The spawn trigger; every condition and effect up to the start-delay block
                // attaches to it.
                nTrigger = CreateTrigger(strTrigPrefix + m_CurrentCampIndex + 
                    "_TRIGGER_SPAWN", true, false, true);
                // The spawn trigger repeats on this interval, and each pass must also satisfy
                // every condition added after it.
                TriggerCondition_Timer(nSpawnInterval);

                if (nSpawnArmy > -1)
                {
                    // Spawning is only allowed while the factory army stays within 10 of the spawn
                    // location, which ties deployment to the factory at that spot.
                    TriggerCondition_ArmyDistanceToPoint(playerID, nSpawnArmy, strSpawnLoc, "<", 10.0f);
                }

                // Zero disables the cap; with MaintainCount 5, a deploy happens only while the
                // player has fewer than 5 of strDeployUnit.
                if (MaintainCount > 0)
                {
                    TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
                }

                if (!string.IsNullOrEmpty(strReqQuestVar))
                {
                    // The camp keeps running only while this quest variable is 0, so setting it to
                    // any other value stops the camp.
                    TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
                }

                // This is a hard population cap, m_MaxPopAllowed, for the spawning player.
                TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);
                // A global stop switch: once ATTACK_COMPLETE is no longer 0, no camp built by this
                // method deploys.
                TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);
                             
                TriggerEffect_ArmyDeploy(playerID, nGuardArmy, strDeployUnit, strSpawnLoc, 1, triggerTrue);  //Target location, radius.

                if (nMoveTrigger > -1)
                {
                    // Each deploy immediately sends the guard army toward the target by firing the
                    // move trigger.
                    TriggerEffect_FireEvent(nMoveTrigger);
                }
                
                if (nStartDelay > 0.0f)
                {
                    // This still refers to the spawn trigger, because the start trigger is created
                    // only afterwards; swapping the two calls would deactivate the wrong trigger.
                    SetTriggerActive(false);

                    // The start trigger waits nStartDelay and then fires the dormant spawn
                    // trigger's event; with a delay of 0 or less, the spawn trigger stays active
                    // from the start.
                    CreateTrigger(strTrigPrefix + m_CurrentCampIndex + "_TRIGGER_START", true, false);
                    TriggerCondition_Timer(nStartDelay);
                    TriggerEffect_FireEvent(nTrigger);
                }

                // Advanced only after every name for this camp has been built, so all of its
                // triggers and armies share one index.
                m_CurrentCampIndex++;
                return nTrigger;
            }

            /// <summary>
            /// Works like Core_MakeCampInArea but anchors the camp at a point, and the factory is
            /// optional. With a factory, it is placed at locX/locZ under the given min/max distance
            /// and extra constraints. Without one, the spawn point is the location itself and no
            /// spawn army exists, so the factory-distance condition is skipped. It also takes the
            /// loop interval as a parameter and raises the trigger priority for fast spawners.
            /// </summary>
            private int Core_MakeCampAtLoc(int playerID, 
                                           string strFactoryUnit,
                                           string strDeployUnit, 
                                           float nStartDelay, 
                                           float nSpawnInterval,
                                           string strTargetLoc, 
                                           bool bForceArmy, 
                                           Class cSpawnerClass,
                                           float locX, 
                                           float locZ, 
                                           string strCampGrouping, 
                                           float offsetX,
                                           float offsetZ,
                                           bool bRotate,
                                           string strReqQuestVar,
                                           int MaintainCount,
                                           List<Constraint> factoryConstraints,
                                           float minFactoryDistance,
                                           float maxFactoryDistance,
                                           float nLoopDelay,
                                           int nPredefinedArmyID) 
            {
                float nSpawnX = 0f, nSpawnZ = 0f;

                //GT Compatibility
                string strTrigPrefix = "UtilsCA_CAMPL_";

                string triggerTrue = "true";

                string strSpawnLoc = null;
                int nMoveTrigger = -1;
                int nLoopTrigger = -1;
                int nTrigger = -1;
                // Kept at -1 when no factory is named, which later skips the factory-distance
                // condition.
                int nSpawnArmy = -1;

                int nGuardArmy = nPredefinedArmyID;
                if (nGuardArmy == -1)
                    nGuardArmy = CreateArmy(playerID, strTrigPrefix + m_CurrentCampIndex + 
                        "_ARMY_DEPLOY"); // Army to deploy.
                
                //Spawner
                if (!string.IsNullOrEmpty(strFactoryUnit))
                {
                    ObjectDef spawnParent = new ObjectDef(strTrigPrefix +
                    m_CurrentCampIndex + "_FACTORY");
                    spawnParent.AddItem(strFactoryUnit, 1);
                    // These bound how far from locX/locZ the factory may be placed.
                    spawnParent.SetMinDistance(minFactoryDistance);
                    spawnParent.SetMaxDistance(maxFactoryDistance);

                    spawnParent.AddToClass(cSpawnerClass);

                    // A null list is accepted and simply adds no extra constraints.
                    if (factoryConstraints != null)
                    {
                        foreach (var eachConstraint in factoryConstraints)
                        {
                            spawnParent.AddConstraint(eachConstraint);
                        }
                    }
                    // locX/locZ are map fractions here; the no-factory branch below treats them
                    // the same way when it converts them to meters.
                    spawnParent.PlaceAtLoc(playerID, locX, locZ, 1);

                    GetUnitPosition(spawnParent.GetUnitPlacedOfPlayer(playerID), out nSpawnX, out nSpawnZ);
                    strSpawnLoc = GetTriggerLocationString(nSpawnX, nSpawnZ);

                    nSpawnArmy = CreateArmy(playerID, strTrigPrefix + m_CurrentCampIndex + 
                        "_ARMY_SPAWN");  //Temp army to spawn into.
                    AddUnitsToArmy(playerID, nSpawnArmy, spawnParent.mID);
                }
                else
                { // determine spawn location in meters
                    // Without a factory, the location fractions are turned straight into meters so
                    // the spawn string uses the same units as GetUnitPosition output.
                    nSpawnX = XFractionToMeters(locX);
                    nSpawnZ = ZFractionToMeters(locZ);
                    strSpawnLoc = GetTriggerLocationString(nSpawnX, nSpawnZ);
                }

                //Campout trigger grouping setup
                if (!string.IsNullOrEmpty(strCampGrouping))
                {
                    UtilsAH_AddGrouping(playerID, strCampGrouping, nSpawnX + offsetX,
                    nSpawnZ + offsetZ, strTrigPrefix, m_CurrentCampIndex, bRotate);
                }

                if (!string.IsNullOrEmpty(strTargetLoc))
                {
                    if (bForceArmy) 
                    {

                        
                        nLoopTrigger = CreateTrigger(strTrigPrefix + m_CurrentCampIndex +
                        "_TRIGGER_LOOP", false, false, true);
                        // The caller's nLoopDelay sets how often the guard army is re-sent to the
                        // target.
                        TriggerCondition_Timer(nLoopDelay);
                        TriggerEffect_ArmyMove(playerID, nGuardArmy, strTargetLoc, triggerTrue);    
                    }

                    nMoveTrigger = CreateTrigger(strTrigPrefix + m_CurrentCampIndex +
                        "_TRIGGER_MOVE", false, false);
                    TriggerEffect_ArmyMove(playerID, nGuardArmy, strTargetLoc, triggerTrue, nLoopTrigger);
                }

                nTrigger = CreateTrigger(strTrigPrefix + m_CurrentCampIndex + 
                    "_TRIGGER_SPAWN", true, false, true);

                // Spawners with an interval of 5 or less get priority 4; for example, an interval
                // of 5 is raised while 6 keeps the default.
                if(nSpawnInterval <= 5 )
                    RandomMap.SetTriggerPriority(4);

                TriggerCondition_Timer(nSpawnInterval);

                if (nSpawnArmy > -1)
                {
                    TriggerCondition_ArmyDistanceToPoint(playerID, nSpawnArmy, strSpawnLoc, "<", 10.0f);
                }

                if (MaintainCount > 0)
                {
                    TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);   
                }

                if (!string.IsNullOrEmpty(strReqQuestVar))
                {
                    TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
                }
                                
                // The same population cap and ATTACK_COMPLETE gate as the area variant apply to
                // every camp built here.
                TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);
                TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);

                // Deploys into the guard army at strSpawnLoc, which is the factory's actual
                // position or the converted location.
                TriggerEffect_ArmyDeploy(playerID, nGuardArmy, strDeployUnit, strSpawnLoc, 1, triggerTrue);  //Target location, radius.

                if (nMoveTrigger > -1)
                {
                    TriggerEffect_FireEvent(nMoveTrigger);
                }

                if (nStartDelay > 0.0f) 
                {
                    // As in the area variant, this deactivates the spawn trigger, because it is
                    // still the current trigger at this point.
                    SetTriggerActive(false);

                    CreateTrigger(strTrigPrefix + m_CurrentCampIndex + "_TRIGGER_START", true, false);
                    TriggerCondition_Timer(nStartDelay);

                    TriggerEffect_FireEvent(nTrigger);

                }
                
                // Advanced once per camp, which keeps names unique across both camp methods, since
                // they share this counter.
                m_CurrentCampIndex++;
                return nTrigger;
            }

            /// <summary>
            /// Runs the whole build. Player tweaks that affect the scenario happen before it is
            /// loaded, terrain painting happens after the external objects are placed, and camp
            /// creation comes last, because it looks up quest areas that only exist once the
            /// scenario is loaded.
            /// </summary>
            public override void Main() {

                // Called first, before the scenario variable is read or anything is placed.
                UtilsGT_PreInit();

                SetStatusText("", 0.01f);

                // ************************************
                // Build the scenario Base
                // ************************************
                string scenarioFile = VariableGet("scenarioFile", m_ScenarioFile);

                // No scenario file specified! No scenario build.
                if (string.IsNullOrEmpty(scenarioFile))
                {
                    // An empty scenario name stops the build here, before terrain or units are
                    // created.
                    SetStatusText("Failed to load. Invalid scenarioFile.", 1.0f);
                    return;
                }

                // preinit setup before building scenario base
                PreInitSetup();

                // select terrain type
                GetTerrain(m_DefaultTerrain);

                // Initialize from the scenario file.
                InitializeFromScenario(scenarioFile);

                // Allow smoothing of cliffs but skip most other 
                // smoothing until the end of the script.
                SetSkipBeautify(false);

                // ************************************
                // External Objects
                // ************************************
                // External objects are pasted in from other .rms files.
                Class questTargets = new Class("questTargets");
                Constraint questObjectConstraint = new ClassDistanceConstraint(
                    "quest target constraint", questTargets, 30);
                // Objects pasted in from other files join the questTargets class, so class-based
                // constraints can refer to them.
                PlaceExternalObjects(questTargets);

                // ************************************
                // Post scenarioBase Build
                // ************************************
                UtilsGT_Init();

                // ************************************
                // Images and paths
                // ************************************

                FinishMapVisuals();

                // ************************************
                // Post Init Misc
                // ************************************
                PostInitSetup();

                // The status is set to done before the elite adjustments, which only change unit
                // stats and place nothing.
                SetStatusText("Done.", 1.0f);

                // The variable defaults to false, so the damage cuts below apply only when
                // bIsELITE is explicitly set.
                if (VariableGet("bIsELITE", false)== true)
                {
                    // Military unit lists are gathered per enemy and attack type; only player 4
                    // also gets a separate siege list.
                    List<string> playerEnemy_02Melee = UtilsCH_GetMilitaryByAttackType(m_EnemyPlayerID_02, UnitAttackInfo.Melee);
                    List<string> playerEnemy_02Ranged = UtilsCH_GetMilitaryByAttackType(m_EnemyPlayerID_02, UnitAttackInfo.Ranged);
                    List<string> playerEnemy_04Melee = UtilsCH_GetMilitaryByAttackType(m_EnemyPlayerID_04, UnitAttackInfo.Melee);
                    List<string> playerEnemy_04Ranged = UtilsCH_GetMilitaryByAttackType(m_EnemyPlayerID_04, UnitAttackInfo.Ranged);
                    List<string> playerEnemy_04Siege = UtilsCH_GetSiegeMilitaryUnits(m_EnemyPlayerID_04);
                    List<string> playerEnemy_05Melee = UtilsCH_GetMilitaryByAttackType(m_EnemyPlayerID_05, UnitAttackInfo.Melee);
                    List<string> playerEnemy_05Ranged = UtilsCH_GetMilitaryByAttackType(m_EnemyPlayerID_05, UnitAttackInfo.Ranged);
                    // In melee calls the first of the four slots gets the lighter -0.75 and the
                    // rest get -0.80, while ranged calls use -0.80 in all four slots.
                    float nDpsCut = -0.80f;
                    float nLightDpsCut = -0.75f;
                    
                    UtilsCT_ModifyUnitMeleeDPS(m_EnemyPlayerID_02, playerEnemy_02Melee, nLightDpsCut, nDpsCut, nDpsCut, nDpsCut);

                    UtilsCT_ModifyUnitRangedDPS(m_EnemyPlayerID_02, playerEnemy_02Ranged, nDpsCut, nDpsCut, nDpsCut, nDpsCut);

                    UtilsCT_ModifyUnitMeleeDPS(m_EnemyPlayerID_04, playerEnemy_04Melee, nLightDpsCut, nDpsCut, nDpsCut, nDpsCut);

                    UtilsCT_ModifyUnitRangedDPS(m_EnemyPlayerID_04, playerEnemy_04Ranged, nDpsCut, nDpsCut, nDpsCut, nDpsCut);

                    // Player 4's siege units get -1.0 in the first slot and 0 in the other three.
                    UtilsCT_ModifyUnitMeleeDPS(m_EnemyPlayerID_04, playerEnemy_04Siege, -1.0f, 0f, 0f, 0f);

                    UtilsCT_ModifyUnitMeleeDPS(m_EnemyPlayerID_05, playerEnemy_05Melee, nLightDpsCut, nDpsCut, nDpsCut, nDpsCut);

                    UtilsCT_ModifyUnitRangedDPS(m_EnemyPlayerID_05, playerEnemy_05Ranged, nDpsCut, nDpsCut, nDpsCut, nDpsCut); 
                }
            }
            // ************************************
            // Pre/Post Init Functions and Settings
            // ************************************
            /*
             * PreInitSetup()
             *      - Function to tweak player variables, data, etc before the scenario is built.
             */
            private void PreInitSetup() {
                // Swaps seven building types, and then the walls, to match player 2's civ. It runs
                // from Main before InitializeFromScenario, so the scenario is built with the
                // swapped units.
                UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_LookoutTower", m_EnemyPlayerID_02);
                UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_GuardTower", m_EnemyPlayerID_02);
                UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_TownCenter", m_EnemyPlayerID_02);
                UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_Fortress", m_EnemyPlayerID_02);
                UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_Barracks", m_EnemyPlayerID_02);
                UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_House", m_EnemyPlayerID_02);
                UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_StoreHouse", m_EnemyPlayerID_02);
                UtilsCH_ForceWallsToMatchPlayerCiv(m_EnemyPlayerID_02);
            }

            /*
             * Final scenario polish
             * - Lays the forest mix over the whole map, then grid patches of base mix kept away from trees.
             */
            private void FinishMapVisuals() {
                // banish all trees
                Constraint forbiddenByTrees = new
                    TypeDistanceConstraint("AvoidForest", "Tree", 6.0f);

                // start base mix
                Area mapgen = new Area("BaseMap");
                // A size of 1 at the centre (0.5, 0.5) covers the whole map, so forestMix becomes
                // the base layer under the patches that follow.
                mapgen.SetSize(1, 1);
                mapgen.SetLocation(0.5f, 0.5f);
                mapgen.SetMix(forestMix);
                mapgen.Build();

                //Center grid
                for (int i = 1; i <= 5; i++)
                {
                    // The inner grid is 5 by 5, giving 25 patches.
                    for (int j = 1; j <= 5; j++)
                    {
                        // Places patches at the centres of 0.2-wide cells: i from 1 to 5 gives a =
                        // 0.1, 0.3, 0.5, 0.7, 0.9.
                        float a = 0.1f + (i - 1) * 0.2f;
                        float b = 0.1f + (j - 1) * 0.2f;

                        // The indices make every area name unique within the grid.
                        Area centerPatch = new Area("OT_P1_" + i + "_" + j + "_Main");
                        centerPatch.SetSize(0, 0.08f);
                        centerPatch.SetLocation(a, b);
                        centerPatch.SetCoherence(0.3f);
                        centerPatch.SetSmoothDistance(1);
                        // Each patch keeps 6 away from any tree, so forest tiles stay under and
                        // around the trees.
                        centerPatch.AddConstraint(forbiddenByTrees);
                        centerPatch.SetMix(baseMix);
                        centerPatch.Build();
                    }               
                }

                //Edge grid
                for (int i = 0; i <= 5; i++)
                {
                    // The outer grid runs 0 to 5 on both axes, giving 6 by 6, or 36 patches, that
                    // also cover the map edges and corners.
                    for (int j = 0; j <= 5; j++)
                    {
                        // Places patches at 0.0, 0.2, ... up to about 1.0, offset by 0.1 from the
                        // inner grid so the two sets interleave.
                        float a = i * 0.2f;
                        float b = j * 0.2f;

                        // The P2 prefix keeps these names distinct from the inner grid's P1 areas.
                        Area edgePatch = new Area("OT_P2_" + i + "_" + j + "_Main");
                        edgePatch.SetSize(0.00f, 0.08f);
                        edgePatch.SetLocation(a, b);
                        edgePatch.SetCoherence(0.3f);
                        edgePatch.SetSmoothDistance(1);
                        edgePatch.AddConstraint(forbiddenByTrees);
                        edgePatch.SetMix(baseMix);
                        edgePatch.Build();
                    }
                }
            }

            /// <summary>
            /// Raises the enemies' tech levels and then builds every enemy camp. It depends on the
            /// quest areas created by InitializeFromScenario, so it must run after the scenario is
            /// loaded.
            /// </summary>
            private void PostInitSetup() {

                // Upgrad Tech Levels
                TechLevelSet playerEnemy_02TechLevels = default(TechLevelSet);
                // Player 2 gets age 2, tower level 2 and wall level 1.
                playerEnemy_02TechLevels.PlayerAge = 2;
                playerEnemy_02TechLevels.TOW_TechLevel = 2;
                playerEnemy_02TechLevels.WAL_TechLevel = 1;

                UtilsCH_UpgradeTech(m_EnemyPlayerID_02, playerEnemy_02TechLevels, 0.0f);

                TechLevelSet playerEnemy_04TechLevels = default(TechLevelSet);
                // Player 4 gets level 4 across age, towers and walls.
                playerEnemy_04TechLevels.PlayerAge = 4;
                playerEnemy_04TechLevels.TOW_TechLevel = 4;
                playerEnemy_04TechLevels.WAL_TechLevel = 4;

                UtilsCH_UpgradeTech(m_EnemyPlayerID_04, playerEnemy_04TechLevels, 0.0f);

                // *****************
                // Escorts and Units
                // *****************
                m_CampClass = new Class("CampClass");

                // Looked up by name from the loaded scenario.
                m_AreaA = FindArea("Quest_Area_A");
                m_AreaB = FindArea("Quest_Area_B");
                m_AreaC = FindArea("Quest_Area_C");
                m_AreaD = FindArea("Quest_Area_D");
                m_AreaE = FindArea("Quest_Area_E");

                //Faction
                string strQuestAreaName = UtilsAH_ConvertAreaToTriggerString("Player1");

                // Inf
                string factoryInf = UtilsCH_GetCivFactory_INF01(m_EnemyPlayerID_02);
                // Player 2 units are drawn with the range (1, 2) and player 4 units with (3, 4).
                string randomInfE2 = UtilsCH_GetCivUnitBuiltBy_INF01(m_EnemyPlayerID_02, 1, 2);
                string randomInfE4 = UtilsCH_GetCivUnitBuiltBy_INF01(m_EnemyPlayerID_04, 3, 4);
                               
                //Cav
                string factoryCav = UtilsCH_GetCivFactory_CAV01(m_EnemyPlayerID_02);
                string randomCavE2 = UtilsCH_GetCivUnitBuiltBy_CAV01(m_EnemyPlayerID_02, 1, 2);
                string randomCavE4 = UtilsCH_GetCivUnitBuiltBy_CAV01(m_EnemyPlayerID_04, 3, 4);

                // Values 1 to 3 pick a troop mix below; any other value keeps the infantry and
                // cavalry defaults set above.
                int nTroopMix = RandomMap.RandInt(1, 4);

                // Mix 1 puts archers in the infantry slot and leaves cavalry as it was.
                if (nTroopMix == 1)
                {
                    factoryInf = UtilsCH_GetCivFactory_ARC01(m_EnemyPlayerID_02);
                    randomInfE2 = UtilsCH_GetCivUnitBuiltBy_ARC01(m_EnemyPlayerID_02, 1, 2);
                    randomInfE4 = UtilsCH_GetCivUnitBuiltBy_ARC01(m_EnemyPlayerID_04, 3, 4);

                    factoryCav = UtilsCH_GetCivFactory_CAV01(m_EnemyPlayerID_02);
                    randomCavE2 = UtilsCH_GetCivUnitBuiltBy_CAV01(m_EnemyPlayerID_02, 1, 2);
                    randomCavE4 = UtilsCH_GetCivUnitBuiltBy_CAV01(m_EnemyPlayerID_04, 3, 4);
                    
                }
                else if (nTroopMix == 2)
                {
                    // Mix 2 keeps infantry and puts archers in the cavalry slot; here player 2's
                    // unit uses the range (3, 4) rather than (1, 2).
                    factoryInf = UtilsCH_GetCivFactory_INF01(m_EnemyPlayerID_02);
                    randomInfE2 = UtilsCH_GetCivUnitBuiltBy_INF01(m_EnemyPlayerID_02, 1, 2);
                    randomInfE4 = UtilsCH_GetCivUnitBuiltBy_INF01(m_EnemyPlayerID_04, 3, 4);
                    
                    factoryCav = UtilsCH_GetCivFactory_ARC01(m_EnemyPlayerID_02);
                    randomCavE2 = UtilsCH_GetCivUnitBuiltBy_ARC01(m_EnemyPlayerID_02, 3, 4);
                    randomCavE4 = UtilsCH_GetCivUnitBuiltBy_ARC01(m_EnemyPlayerID_04, 3, 4);
                }
                else if (nTroopMix == 3)
                {
                    // Mix 3 swaps the roles: archers fill the infantry slot and infantry fills the
                    // cavalry slot.
                    factoryInf = UtilsCH_GetCivFactory_ARC01(m_EnemyPlayerID_02);
                    randomInfE2 = UtilsCH_GetCivUnitBuiltBy_ARC01(m_EnemyPlayerID_02, 1, 2);
                    randomInfE4 = UtilsCH_GetCivUnitBuiltBy_ARC01(m_EnemyPlayerID_04, 3, 4);

                    factoryCav = UtilsCH_GetCivFactory_INF01(m_EnemyPlayerID_02);
                    randomCavE2 = UtilsCH_GetCivUnitBuiltBy_INF01(m_EnemyPlayerID_02, 3, 4);
                    randomCavE4 = UtilsCH_GetCivUnitBuiltBy_INF01(m_EnemyPlayerID_04, 3, 4);
                }

                //Art
                string factoryFort = UtilsCH_GetCivFactory_FORT(m_EnemyPlayerID_02);
                // Fort units are drawn with the range (3, 3), as are both siege units below.
                string randomArtE4 = UtilsCH_GetCivUnitBuiltBy_FORT_MAIN(m_EnemyPlayerID_04, 3, 3);

                //Sie
                string factorySie = UtilsCH_GetCivFactory_SIE01(m_EnemyPlayerID_02);
                string randomSieE2 = UtilsCH_GetCivUnitBuiltBy_SIE01(m_EnemyPlayerID_02, 3, 3);
                string randomSieE4 = UtilsCH_GetCivUnitBuiltBy_SIE01(m_EnemyPlayerID_04, 3, 3);
                             
                int nAmount = RandomMap.RandInt(1, 100);

                //Player 4
                // AREA B
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryFort, randomArtE4, 
                        605, 116, strQuestAreaName, m_CampClass,
                        m_AreaB, 10f, 0f);      
                // Every factory name comes from player 2's civ, while the units deployed by player
                // 4's camps mostly come from player 4's own lists.
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryInf, randomInfE4, 
                        605, 109, strQuestAreaName, m_CampClass,
                        m_AreaB, 10f, 10f);       
                //Area B
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryCav, randomCavE4, 
                        595, 119, strQuestAreaName, m_CampClass,
                        m_AreaB, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryInf, randomInfE4, 
                        570, 79, strQuestAreaName, m_CampClass,
                        m_AreaB, 10f, 10f);
                // Repeated calls with identical arguments each create a separate camp with its own
                // index.
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryInf, randomInfE4, 
                        570, 79, strQuestAreaName, m_CampClass, 
                        m_AreaB, 10f, 10f);
                // This player 4 camp deploys player 2's infantry choice.
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryInf, randomInfE2, 
                        570, 79, strQuestAreaName, m_CampClass,
                        m_AreaB, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factorySie, randomSieE4, 
                        520, 141, strQuestAreaName, m_CampClass, 
                        m_AreaB, 10f, 10f);

                // AREA C
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryFort, randomArtE4,
                        420, 116, strQuestAreaName, m_CampClass, 
                        m_AreaC, 10f, 0f);
                // A second fort camp in area C, identical to the first except that its last
                // argument is 40 instead of 0.
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryFort, randomArtE4,
                        420, 116, strQuestAreaName, m_CampClass,
                        m_AreaC, 10f, 40f);
                // This player 4 camp deploys player 2's cavalry choice.
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryCav, randomCavE2, 
                        385, 119, strQuestAreaName, m_CampClass,
                        m_AreaC, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryInf, randomInfE4, 
                        360, 79, strQuestAreaName, m_CampClass,
                        m_AreaC, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryInf, randomInfE2, 
                        360, 79, strQuestAreaName, m_CampClass,
                        m_AreaC, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factoryInf, randomInfE4, 
                        360, 79, strQuestAreaName, m_CampClass,
                        m_AreaC, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_04, factorySie, randomSieE2, 
                        310, 124, strQuestAreaName, m_CampClass,
                        m_AreaC, 10f, 10f);

                //Player 2
                //Area A
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryCav, randomCavE2, 
                        260, 89, strQuestAreaName, m_CampClass,
                        m_AreaA, 10f, 10f);
                // Player 2's camps are split between areas A and D and all use player 2's unit
                // choices.
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        240, 69, strQuestAreaName, m_CampClass,
                        m_AreaA, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        240, 69, strQuestAreaName, m_CampClass,
                        m_AreaA, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        180, 69, strQuestAreaName, m_CampClass, 
                        m_AreaA, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        150, 69, strQuestAreaName, m_CampClass,
                        m_AreaA, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        120, 69, strQuestAreaName, m_CampClass, 
                        m_AreaA, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        60, 49, strQuestAreaName, m_CampClass,
                        m_AreaA, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        30, 49, strQuestAreaName, m_CampClass,
                        m_AreaA, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        400, 83, strQuestAreaName, m_CampClass,
                        m_AreaA, 10f, 10f);
                //Area D
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryCav, randomCavE2, 
                        275, 89, strQuestAreaName, m_CampClass,
                        m_AreaD, 10f, 10f);
                // Area D repeats the layout of area A with slightly different numeric arguments.
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        255, 69, strQuestAreaName, m_CampClass,
                        m_AreaD, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        255, 69, strQuestAreaName, m_CampClass,
                        m_AreaD, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        165, 69, strQuestAreaName, m_CampClass,
                        m_AreaD, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryCav, randomCavE2, 
                        135, 79, strQuestAreaName, m_CampClass,
                        m_AreaD, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        135, 69, strQuestAreaName, m_CampClass,
                        m_AreaD, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        75, 47, strQuestAreaName, m_CampClass,
                        m_AreaD, 10f, 10f);
                UtilsCA_MakeCampInArea(m_EnemyPlayerID_02, factoryInf, randomInfE2, 
                        45, 47, strQuestAreaName, m_CampClass,
                        m_AreaD, 10f, 10f);

                 // villager spawner
                string unitVillagerP01 = UtilsCH_GetVillager(m_HumanPlayerID);
                
                // One villager per placement, taken from the human player's civ.
                ObjectDef villagerSpawner = new ObjectDef("Villager01");
                villagerSpawner.AddItem(unitVillagerP01, 1);

                // Five villagers in a column at x = 27, with z going from 58 down to 46 in steps
                // of 3; XLoc/ZLoc convert these meter values to the fractions PlaceAtLoc takes.
                villagerSpawner.PlaceAtLoc(m_HumanPlayerID, XLoc(27), ZLoc(58), 1); //X, Z, radius
                villagerSpawner.PlaceAtLoc(m_HumanPlayerID, XLoc(27), ZLoc(55), 1); //X, Z, radius
                villagerSpawner.PlaceAtLoc(m_HumanPlayerID, XLoc(27), ZLoc(52), 1); //X, Z, radius
                villagerSpawner.PlaceAtLoc(m_HumanPlayerID, XLoc(27), ZLoc(49), 1); //X, Z, radius
                villagerSpawner.PlaceAtLoc(m_HumanPlayerID, XLoc(27), ZLoc(46), 1); //X, Z, radius
        }

            #region MapHelper
        /// <summary>
        /// Converts an X position in meters to a map fraction for placement calls.
        /// </summary>
        private float XLoc(int locationX)
        {
            return RandomMap.XMetersToFraction(locationX);
        }

        /// <summary>
        /// Converts a Z position in meters to a map fraction, the counterpart of XLoc.
        /// </summary>
        private float ZLoc(int locationZ)
        {
            return RandomMap.ZMetersToFraction(locationZ);
        }
        #endregion

    }
