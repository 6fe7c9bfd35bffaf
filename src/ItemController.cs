/*
 * Serializable item record: a public type plus a value and a name kept in private fields, which
 * Unity does not serialize.
 */
using UnityEngine;

[System.Serializable]
public class ItemController 
{
    public ItemType type;

    private long value;
    private string itemName;

    public long Value
    {
        get
        {
            return value;
        }

        set
        {
            this.value = value;
        }
    }

    public string ItemName
    {
        get
        {
            return itemName;
        }

        set
        {
            itemName = value;
        }
    }
}
