using System;
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
    private void UtilsCT_ModifyUnitMeleeDPS(int playerID, List<string> units, float tier1, float tier2, float tier3, float tier4)
    {
        UtilsCT_ModifyUnitDPS(playerID, units, UnitAttackInfo.Melee, new float[] { tier1, tier2, tier3, tier4 });
    }

    private void UtilsCT_ModifyUnitRangedDPS(int playerID, List<string> units, float tier1, float tier2, float tier3, float tier4)
    {
        UtilsCT_ModifyUnitDPS(playerID, units, UnitAttackInfo.Ranged, new float[] { tier1, tier2, tier3, tier4 });
    }

    /// <summary>
    /// One trigger changes each listed unit's DPS by the amount of its tier; an amount of 0 leaves
    /// the unit as it is, and so does a unit that is not of the player's civ.
    /// </summary>
    private void UtilsCT_ModifyUnitDPS(int playerID, List<string> units, UnitAttackInfo attackType, float[] tierAmounts)
    {
        CreateTrigger("UtilsCT_DPS_" + m_CurrentCTTriggerIndex, true, false);
        m_CurrentCTTriggerIndex++;

        List<UnitTechInfo> civUnits = UtilsCH_GetCivUnits(playerID);
        foreach (string unit in units)
        {
            UnitTechInfo info = civUnits.Find(u => u.Proto == unit);
            if (info != null && tierAmounts[info.Tier - 1] != 0.0f)
                TriggerEffect_ModifyProtoDPS(playerID, unit, attackType.ToString(), tierAmounts[info.Tier - 1]);
        }
    }

    /// <summary>
    /// Before the scenario: the player's tier starts at 0.
    /// </summary>
    private void UtilsGT_PreInit()
    {
        if (_gtPreInitComplete)
            return;
        _gtPreInitComplete = true;
        QuestVarSet(_gtPlayerTier, 0);
    }

    /// <summary>
    /// After the scenario: the human player's tier from its level (the variable playerLevel, capped
    /// at _gtMaxPlayerLevel), one tier a _gtLevelsPerTier levels above _gtStartingPlayerLevel.
    /// </summary>
    private void UtilsGT_Init()
    {
        if (_gtInitComplete)
            return;
        _gtInitComplete = true;
        int level = Math.Min(VariableGet("playerLevel", _gtStartingPlayerLevel), _gtMaxPlayerLevel);
        QuestVarSet(_gtPlayerTier, Math.Max(0, (level - _gtStartingPlayerLevel) / _gtLevelsPerTier));
    }
}
