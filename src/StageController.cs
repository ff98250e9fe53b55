using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the stage item prefabs, each named "&lt;type&gt;_&lt;level&gt;", e.g. "Light_2".
/// </summary>
public class StageController : MonoBehaviour
{
    public GameObject[] itemPrefabs;

    public GameObject GetItemPrefabByType(StickUpgradeType type, int level)
    {
        return itemPrefabs.FirstOrDefault(p => p.name == type + "_" + level);
    }
}
