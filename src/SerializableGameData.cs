using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;   //SceneManager


[Serializable()]
public class CountrySave
{
    public bool isCountryCompleted;

    public Dictionary<int, ChapterSave> chapters;

    public CountrySave()
    {
        chapters = new Dictionary<int, ChapterSave>();
    }
}

[Serializable()]
public class ChapterSave
{
    //challenge name , challenge medal
    public Dictionary<string, int> challenges;
    public float chapterProgress;
    public bool complete;

    public ChapterSave()
    {
        challenges = new Dictionary<string, int>();
    }
}

[Serializable()]
public class EquipmentPart
{
    //ussed in inventory
    int partFusionLevel;
    int partEvolutionLevel;
    int count;  //every more than one part is count : 0, 1, 2
    
    public EquipmentPart(int countValue, int newFusionLevel = 0, int newEvolutionLevel = 0)
    {
        count = countValue;
        partFusionLevel = newFusionLevel;
        partEvolutionLevel = newEvolutionLevel;


    }

    public int Count
    {
        set { count = value; }
        get { return count; }
    }

    public int PartFusionLevel
    {
        set { partFusionLevel = value; }
        get { return partFusionLevel; }
    }

    public int PartEvolutionLevel
    {
        set { partEvolutionLevel = value; }
        get { return partEvolutionLevel; }
    }
}


[Serializable()]
public class SerializableGameData
{
    public long goldValue;
    public long energyValue;
    public long maxEnergy;
    public long scrapValue;

    public long totalDistanceFlown; // distance from level start to level finish
    public long scoreValue;

    public bool isMainTutorialFinished; //main one in Starkheim
    public bool isBlueprintCollected;  //first chapter overrides
    public bool isGachaRewardEnabled;   //enables Gatcha at last level of chapter
    public bool isGameRated;            //  rate app tracker
    public bool rateAskCountryA;        //rate country flag
    public bool rateAskCountryB;        // each flag if rate ask country A/B reached

    public string gachaRewardCountryEnabled;    //which chapter trigered the gatcha; used to avoid reward farming by replaying the chapter (its not saved directly)

    public int lastActiveGliderIndex;                //this index is used to cditable the save slot number 

    public GameCharacter selectedGameCharacter;

    public Dictionary<string, CountrySave> countries;                   // counties and status
    public Dictionary<string, EquipmentPart> equipment;                 // equipment not assigned to the glider

    public List<string> unlockedCockpits;                               //created cockpits
    public Dictionary<string, bool> tutorialFinished;                   //for each chapter - not used
    public Dictionary<string, bool> secretPickupsCollected;
    public Dictionary<string, bool> blueprintCollected;                 // according to the chapter list
    public Dictionary<string, bool> coinPickupsCollected;
    public Dictionary<string, bool> scrapPickupsCollected;

    public DateTime lastPlayedDateTime;
    public DateTime gachaStartedDateTime;                               // very important: this is the com protection - to be cheked if cease to be manipulated by the player
    public DataProfile dataProfile;

    public SerializableGameData()
    {
        goldValue = 0;
        energyValue = 16;
        maxEnergy = 16;
        scrapValue = 0;
        scoreValue = 0;
        totalDistanceFlown = 0;

        lastActiveGliderIndex = 0;

        isMainTutorialFinished = false;
        isBlueprintCollected = false;
        isGameRated = false;
        selectedGameCharacter = GameCharacter.Emily; //default character

        countries = new Dictionary<string, CountrySave>();
        tutorialFinished = new Dictionary<string, bool>();
        equipment = new Dictionary<string, EquipmentPart>();
        secretPickupsCollected = new Dictionary<string, bool>();
        blueprintCollected = new Dictionary<string, bool>();
        coinPickupsCollected = new Dictionary<string, bool>();
        scrapPickupsCollected = new Dictionary<string, bool>();
        unlockedCockpits = new List<string>();

        lastPlayedDateTime = System.DateTime.Now;
        gachaStartedDateTime = System.DateTime.Now;

        isGachaRewardEnabled = false;
        gachaRewardCountryEnabled = string.Empty;

        dataProfile = new DataProfile();

        //new glider related inventory creation
        AddPartsToEquipment("BW.Slipper", 0);
        AddPartsToEquipment("BW.SlipperBad", 0); //dummy part
    }

    public void AddPartsToEquipment(string partCodeName, int addCount, int fusionLevel = 0, int evolutionLevel = 0)
    {
        if (equipment.ContainsKey(partCodeName))
        {
            equipment[partCodeName].Count += addCount;
           
        }
        else
        {
            equipment.Add(partCodeName, new EquipmentPart(addCount, fusionLevel, evolutionLevel));
            
        }
               
    }



    public bool RemovePartsFromEquipment(string partCodeName, int removeCount = 1)
    {
        if (equipment.ContainsKey(partCodeName))
        {
            equipment[partCodeName].Count -= removeCount;

            if(equipment[partCodeName].Count < 0)
            {
                equipment[partCodeName].Count = 0;
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsPartInEquipment(string partCodeName)
    {        
        if (equipment.ContainsKey(partCodeName) && equipment[partCodeName].Count > 0) //we need count bigger than zero to be able to add it in the glider ...
            return true;
        else
            return false;
    }

    public bool IsPartUnlockedInEquipment(string partCodeName)
    {
        //we only need info if it is unlocked (reason)
        if (equipment.ContainsKey(partCodeName)) //we need it even in count is zero to know if it is unlocked (because count 0 means, you have 1 but it is assigned to the glider)
            return true;
        else
            return false;
    }



}
