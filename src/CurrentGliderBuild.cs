/*
 * Holds the glider setup chosen by the player across scene loads. A lazily created singleton maps
 * each slot group and slot number to a part name, and also stores a cockpit name. The lookup
 * methods turn those names into prefabs loaded from Resources, returning null when a slot or the
 * cockpit is unset.
 */
using UnityEngine;
using System.Collections.Generic;

public class CurrentGliderBuild : MonoBehaviour
{
    private static CurrentGliderBuild _instance;

    public static CurrentGliderBuild instance
    {
        get
        {
            // On first access, creates a host object and runs Init; _instance is assigned before
            // Init because Init uses it.
            if (_instance == null)
            {
                _instance = new GameObject("CurrentGliderBuild").AddComponent<CurrentGliderBuild>();
                _instance.Init();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Maps slot group, then slot number, to a part prefab name under Resources/GliderParts.
    /// </summary>
    public Dictionary<GliderSlotGroup, Dictionary<int, string>> currentBuild;

    private string currentCockpit;

    public bool wasMenuLevelActive = false;

    private void Awake()
    {
        
    }

    private void Init()
    {
        // Keeps the object alive when scenes change.
        DontDestroyOnLoad(_instance.gameObject);
        currentBuild = new Dictionary<GliderSlotGroup, Dictionary<int, string>>();
    }

    public void OnClearCurrentBuild()
    {
        // Assigns new dictionaries rather than calling Clear, so a dictionary handed out earlier
        // keeps its contents.
        currentBuild = new Dictionary<GliderSlotGroup, Dictionary<int, string>>();
        currentCockpit = null;
    }

    public Dictionary<GliderSlotGroup, Dictionary<int, string>> OnGetCurrentBuild()
    {
        return currentBuild;
    }

    public string OnGetCurrentCockpit()
    {
        return currentCockpit;
    }

    public void OnSetCurrentCockpit(string cockpitName)
    {
        currentCockpit = cockpitName;
    }

    public void OnSetCurrentBuild(Dictionary<GliderSlotGroup, Dictionary<int, string>> newCurrentBuild, string cockpitName = null)
    {
        // Stores the caller's dictionary itself, so later changes made by the caller show up here.
        currentBuild = newCurrentBuild;

        // A null cockpit name leaves the current cockpit unchanged.
        if (cockpitName != null)
        {
            currentCockpit = cockpitName;
        }
    }

    public GameObject OnGetBoostRadiusFXReference()
    {
        return Resources.Load("GliderFX/BoostRadiusFX", typeof(GameObject)) as GameObject;
    }

    public GameObject OnGetGliderCockpitReference(bool menuVersion = false)
    {
        if (currentCockpit != null)
        {
            // menuVersion prefixes the name, so cockpit "A" loads "GliderParts/menuA";
            // Resources.Load returns null when no asset has that path.
            return Resources.Load("GliderParts/" + (menuVersion ? "menu" : "") + currentCockpit, typeof(GameObject)) as GameObject;
        }
        else
        {
            return null;
        }
    }

    public GameObject OnGetGliderPartReference(GliderSlotGroup slotGroup, int slotNumber)
    {
        if (currentBuild.ContainsKey(slotGroup))
        {
            if (currentBuild[slotGroup].ContainsKey(slotNumber))
            {
                return Resources.Load("GliderParts/" + currentBuild[slotGroup][slotNumber], typeof(GameObject)) as GameObject;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    public void OnSetGliderPart(GliderSlotGroup slotGroup, int slotNumber, string partName)
    {
        // Adds or replaces: an existing slot is overwritten, and a missing group is created first.
        if (currentBuild.ContainsKey(slotGroup))
        {
            if (currentBuild[slotGroup].ContainsKey(slotNumber))
            {
                currentBuild[slotGroup][slotNumber] = partName;
            }
            else
            {
                currentBuild[slotGroup].Add(slotNumber, partName);
            }
        }
        else
        {
            currentBuild.Add(slotGroup, new Dictionary<int, string>());
            currentBuild[slotGroup].Add(slotNumber, partName);
        }
    }

    public void OnRemoveGliderPart(GliderSlotGroup slotGroup, int slotNumber)
    {
        // Missing groups or slots are ignored, and a group left empty stays in the map.
        if (currentBuild.ContainsKey(slotGroup) && currentBuild[slotGroup].ContainsKey(slotNumber))
        {
            currentBuild[slotGroup].Remove(slotNumber);
        }
    }
}
