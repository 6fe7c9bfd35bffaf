/*
 * Holds a glider build: a cockpit name and, for each slot group, a map from slot index to part
 * name. SetBuild keeps the caller's dictionary itself, not a copy.
 */
using System;
using System.Collections.Generic;

[Serializable()]
public class SerializableGliderBuild
{
    //cockpit name
    string cockpitName;
    Dictionary<GliderSlotGroup, Dictionary<int, string>> build;

    public SerializableGliderBuild()
    {

    }

    public void SetBuild(Dictionary<GliderSlotGroup, Dictionary<int, string>> newBuild)
    {
        build = newBuild;
    }

    public Dictionary<GliderSlotGroup, Dictionary<int, string>> GetBuild()
    {
        return build;
    }

    public void SetCockpit(string newCockpitName)
    {
        cockpitName = newCockpitName;
    }

    public string GetCockpit()
    {
        return cockpitName;
    }
}
