using System.Collections.Generic;

public partial class RMScript : RandomMap
{
    /// <summary>
    /// The mixes of one terrain: the base ground and the floor laid under its forests.
    /// </summary>
    public class TerrainData
    {
        public string BaseMix;
        public string ForestMix;
    }

    public enum TerrainPickerRegionType { }

    public class AnimalCollective { }

    /// <summary>
    /// What PlaceExternalObjects registered, placed or not, by name.
    /// </summary>
    private struct ExternalObjectSet
    {
        public Dictionary<string, ObjectDef> ObjectList;
        public Dictionary<string, Grouping> GroupingList;
    }

    private string baseMix;
    private string forestMix;

    /// <summary>
    /// Selects the named terrain and takes its mixes. The terrain list is filled on the first call.
    /// </summary>
    private void GetTerrain(string terrainName)
    {
        if (!isTerrainPickerInitalized)
        {
            TerrainData greekCoast = new TerrainData();
            greekCoast.BaseMix = "greek_coast_grass";
            greekCoast.ForestMix = "greek_coast_forest_floor";
            terrainList.Add("Greek Coast", greekCoast);
            isTerrainPickerInitalized = true;
        }

        selectedData = terrainList[terrainName];
        baseMix = selectedData.BaseMix;
        forestMix = selectedData.ForestMix;
    }
}
