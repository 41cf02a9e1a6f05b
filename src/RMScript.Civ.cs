using System.Collections.Generic;

public partial class RMScript : RandomMap
{
    private enum UnitAttackInfo { Melee, Ranged }

    /// <summary>
    /// The ages a player is set to, and how many tower and wall upgrades it gets.
    /// </summary>
    private struct TechLevelSet
    {
        public int PlayerAge;
        public int TOW_TechLevel;
        public int WAL_TechLevel;
    }

    /// <summary>
    /// A civ's factory and the line of units it builds: INF01, ARC01, CAV01, SIE01 or FORT.
    /// </summary>
    private class FactoryTechInfo
    {
        public string Line;
        public string Proto;

        public FactoryTechInfo(string line, string proto)
        {
            Line = line;
            Proto = proto;
        }
    }

    /// <summary>
    /// A civ's military unit. Its tier is also the age that the player needs to have it.
    /// </summary>
    private class UnitTechInfo
    {
        public string Line;
        public string Proto;
        public int Tier;
        public UnitAttackInfo Attack;

        public UnitTechInfo(string line, string proto, int tier, UnitAttackInfo attack)
        {
            Line = line;
            Proto = proto;
            Tier = tier;
            Attack = attack;
        }
    }

    private class MiscTechInfo { }

    private class MilestoneTechInfo { }

    /// <summary>
    /// The civs, one per row of the m_TechData_* tables. Every civ has the same buildings and
    /// units under its own prefix, as Eg_Bldg_Barracks.
    /// </summary>
    static RMScript()
    {
        m_CivNameArray = new string[] { "Egyptian", "Greek", "Persian", "Babylonian", "Assyrian", "Celtic", "Norse", "Roman" };
        m_CivPrefixArray = new string[] { "Eg_", "Gr_", "Pe_", "Ba_", "As_", "Ce_", "No_", "Ro_" };
        m_WALL_UNITS = new string[] { "Bldg_Wall", "Bldg_WallGate", "Bldg_WallConnector" };

        FactoryTechInfo[] factories = new FactoryTechInfo[] {
            new FactoryTechInfo("INF01", "Bldg_Barracks"), new FactoryTechInfo("ARC01", "Bldg_ArcheryRange"),
            new FactoryTechInfo("CAV01", "Bldg_Stable"), new FactoryTechInfo("SIE01", "Bldg_SiegeWorkshop"),
            new FactoryTechInfo("FORT", "Bldg_Fortress") };
        UnitTechInfo[] units = new UnitTechInfo[] {
            new UnitTechInfo("INF01", "Inf_Spearman", 1, UnitAttackInfo.Melee), new UnitTechInfo("INF01", "Inf_Swordsman", 2, UnitAttackInfo.Melee),
            new UnitTechInfo("INF01", "Inf_Axeman", 3, UnitAttackInfo.Melee), new UnitTechInfo("INF01", "Inf_Champion", 4, UnitAttackInfo.Melee),
            new UnitTechInfo("ARC01", "Arc_Slinger", 1, UnitAttackInfo.Ranged), new UnitTechInfo("ARC01", "Arc_Archer", 2, UnitAttackInfo.Ranged),
            new UnitTechInfo("ARC01", "Arc_Javelineer", 3, UnitAttackInfo.Ranged), new UnitTechInfo("ARC01", "Arc_Marksman", 4, UnitAttackInfo.Ranged),
            new UnitTechInfo("CAV01", "Cav_Scout", 1, UnitAttackInfo.Melee), new UnitTechInfo("CAV01", "Cav_Rider", 2, UnitAttackInfo.Melee),
            new UnitTechInfo("CAV01", "Cav_Lancer", 3, UnitAttackInfo.Melee), new UnitTechInfo("CAV01", "Cav_Cataphract", 4, UnitAttackInfo.Melee),
            new UnitTechInfo("SIE01", "Sie_Ram", 1, UnitAttackInfo.Melee), new UnitTechInfo("SIE01", "Sie_Catapult", 3, UnitAttackInfo.Ranged),
            new UnitTechInfo("FORT", "Fort_Ballista", 3, UnitAttackInfo.Ranged) };

        m_MILITARY_FACTORIES = new List<FactoryTechInfo>[m_CivPrefixArray.Length];
        m_MILITARY_UNITS = new List<UnitTechInfo>[m_CivPrefixArray.Length];
        dTechList = new Dictionary<string, int>();
        for (int civ = 0; civ < m_CivPrefixArray.Length; civ++)
        {
            string prefix = m_CivPrefixArray[civ];
            m_MILITARY_FACTORIES[civ] = new List<FactoryTechInfo>();
            foreach (FactoryTechInfo factory in factories)
                m_MILITARY_FACTORIES[civ].Add(new FactoryTechInfo(factory.Line, prefix + factory.Proto));
            m_MILITARY_UNITS[civ] = new List<UnitTechInfo>();
            foreach (UnitTechInfo unit in units)
                m_MILITARY_UNITS[civ].Add(new UnitTechInfo(unit.Line, prefix + unit.Proto, unit.Tier, unit.Attack));
            // Four tower and four wall upgrades a civ.
            for (int level = 1; level <= 4; level++)
            {
                dTechList.Add(prefix + "TOW_TechLevel" + level, 3000 + civ * 10 + level);
                dTechList.Add(prefix + "WAL_TechLevel" + level, 3100 + civ * 10 + level);
            }
        }
    }

    /// <summary>
    /// The row of the player's civ in the civ tables, or -1 for a civ that the script does not know.
    /// </summary>
    private int UtilsCH_GetCivIndex(int playerID)
    {
        return System.Array.IndexOf(m_CivNameArray, GetPlayerCiv(playerID));
    }

    /// <summary>
    /// The military units of the player's civ; none for a civ that the script does not know.
    /// </summary>
    private List<UnitTechInfo> UtilsCH_GetCivUnits(int playerID)
    {
        int civ = UtilsCH_GetCivIndex(playerID);
        return civ < 0 ? new List<UnitTechInfo>() : m_MILITARY_UNITS[civ];
    }

    /// <summary>
    /// The scenario creates the player's strUnit, of any other civ, as the player's own civ's.
    /// </summary>
    private void UtilsCH_ReplaceUnitToMatchPlayerCiv(string strUnit, int playerID)
    {
        int civ = UtilsCH_GetCivIndex(playerID);
        if (civ < 0)
            return;
        foreach (string prefix in m_CivPrefixArray)
        {
            if (strUnit.StartsWith(prefix) && prefix != m_CivPrefixArray[civ])
                ReplaceProto(playerID, strUnit, m_CivPrefixArray[civ] + strUnit.Substring(prefix.Length));
        }
    }

    private void UtilsCH_ForceWallsToMatchPlayerCiv(int playerID)
    {
        foreach (string prefix in m_CivPrefixArray)
        {
            foreach (string wall in m_WALL_UNITS)
                UtilsCH_ReplaceUnitToMatchPlayerCiv(prefix + wall, playerID);
        }
    }

    private string UtilsCH_GetCivFactory(int playerID, string line)
    {
        int civ = UtilsCH_GetCivIndex(playerID);
        return civ < 0 ? null : m_MILITARY_FACTORIES[civ].Find(f => f.Line == line).Proto;
    }

    private string UtilsCH_GetCivFactory_INF01(int playerID) { return UtilsCH_GetCivFactory(playerID, "INF01"); }
    private string UtilsCH_GetCivFactory_ARC01(int playerID) { return UtilsCH_GetCivFactory(playerID, "ARC01"); }
    private string UtilsCH_GetCivFactory_CAV01(int playerID) { return UtilsCH_GetCivFactory(playerID, "CAV01"); }
    private string UtilsCH_GetCivFactory_SIE01(int playerID) { return UtilsCH_GetCivFactory(playerID, "SIE01"); }
    private string UtilsCH_GetCivFactory_FORT(int playerID) { return UtilsCH_GetCivFactory(playerID, "FORT"); }

    /// <summary>
    /// A random unit of the player's civ that the line's factory builds, with its tier in
    /// minTier..maxTier; null when there is none.
    /// </summary>
    private string UtilsCH_GetCivUnitBuiltBy(int playerID, string line, int minTier, int maxTier)
    {
        List<UnitTechInfo> units = UtilsCH_GetCivUnits(playerID).FindAll(u => u.Line == line && u.Tier >= minTier && u.Tier <= maxTier);
        if (units.Count == 0)
            return null;
        return units[RandomMap.RandInt(0, units.Count - 1)].Proto;
    }

    private string UtilsCH_GetCivUnitBuiltBy_INF01(int playerID, int minTier, int maxTier) { return UtilsCH_GetCivUnitBuiltBy(playerID, "INF01", minTier, maxTier); }
    private string UtilsCH_GetCivUnitBuiltBy_ARC01(int playerID, int minTier, int maxTier) { return UtilsCH_GetCivUnitBuiltBy(playerID, "ARC01", minTier, maxTier); }
    private string UtilsCH_GetCivUnitBuiltBy_CAV01(int playerID, int minTier, int maxTier) { return UtilsCH_GetCivUnitBuiltBy(playerID, "CAV01", minTier, maxTier); }
    private string UtilsCH_GetCivUnitBuiltBy_SIE01(int playerID, int minTier, int maxTier) { return UtilsCH_GetCivUnitBuiltBy(playerID, "SIE01", minTier, maxTier); }
    private string UtilsCH_GetCivUnitBuiltBy_FORT_MAIN(int playerID, int minTier, int maxTier) { return UtilsCH_GetCivUnitBuiltBy(playerID, "FORT", minTier, maxTier); }

    private string UtilsCH_GetVillager(int playerID)
    {
        int civ = UtilsCH_GetCivIndex(playerID);
        return civ < 0 ? null : m_CivPrefixArray[civ] + "Villager";
    }

    /// <summary>
    /// Sets the player's start tech, its age techs up to techLevels.PlayerAge, and its first
    /// TOW_TechLevel tower and WAL_TechLevel wall upgrades active: at once for a delay of 0, else
    /// by a trigger after the delay.
    /// </summary>
    private void UtilsCH_UpgradeTech(int playerID, TechLevelSet techLevels, float delay)
    {
        int civ = UtilsCH_GetCivIndex(playerID);
        if (civ < 0)
            return;

        List<int> techs = new List<int>();
        techs.Add(m_TechData_Start[civ]);
        // The age columns are ages 2, 3 and 4.
        for (int age = 2; age <= techLevels.PlayerAge && age - 2 < m_TechData_Age.GetLength(1); age++)
        {
            techs.Add(m_TechData_Age[civ, age - 2]);
            if (m_TechData_DummyAge[civ, age - 2] != -1)
                techs.Add(m_TechData_DummyAge[civ, age - 2]);
        }
        for (int level = 1; level <= techLevels.TOW_TechLevel && level <= 4; level++)
            techs.Add(dTechList[m_CivPrefixArray[civ] + "TOW_TechLevel" + level]);
        for (int level = 1; level <= techLevels.WAL_TechLevel && level <= 4; level++)
            techs.Add(dTechList[m_CivPrefixArray[civ] + "WAL_TechLevel" + level]);

        if (delay > 0.0f)
        {
            CreateTrigger("UtilsCH_TECH_" + m_CurrentCHTriggerIndex, true, false);
            m_CurrentCHTriggerIndex++;
            TriggerCondition_Timer(delay);
        }
        foreach (int tech in techs)
        {
            if (delay > 0.0f)
                TriggerEffect_SetTechStatus(playerID, tech, m_TechStatusActive);
            else
                SetTechStatus(playerID, tech, m_TechStatusActive);
        }
    }

    /// <summary>
    /// The player's military units that match and that its current age allows.
    /// </summary>
    private List<string> UtilsCH_GetMilitary(int playerID, System.Predicate<UnitTechInfo> match)
    {
        List<string> military = new List<string>();
        int civ = UtilsCH_GetCivIndex(playerID);
        if (civ < 0)
            return military;

        int playerAge = 1;
        for (int i = 0; i < m_TechData_Age.GetLength(1); i++)
        {
            if (GetTechStatus(playerID, m_TechData_Age[civ, i]) == m_TechStatusActive)
                playerAge = i + 2;
        }
        foreach (UnitTechInfo unit in m_MILITARY_UNITS[civ])
        {
            if (unit.Tier <= playerAge && match(unit))
                military.Add(unit.Proto);
        }
        return military;
    }

    private List<string> UtilsCH_GetMilitaryByAttackType(int playerID, UnitAttackInfo attackType)
    {
        return UtilsCH_GetMilitary(playerID, u => u.Line != "SIE01" && u.Attack == attackType);
    }

    private List<string> UtilsCH_GetSiegeMilitaryUnits(int playerID)
    {
        return UtilsCH_GetMilitary(playerID, u => u.Line == "SIE01");
    }
}
