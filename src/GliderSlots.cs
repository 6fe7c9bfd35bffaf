/*
 * Pairs a slot group with the transforms of its slots; the pairing is serializable.
 */
using UnityEngine;

[System.Serializable]
public class GliderSlots
{
    public GliderSlotGroup slotGroup;
    public Transform[] slots;
}
