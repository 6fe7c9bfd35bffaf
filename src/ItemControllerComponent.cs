/*
 * Attaches an ItemController record to a scene object so it can be set in the Inspector.
 */
using UnityEngine;

public class ItemControllerComponent : MonoBehaviour
{
   public ItemController item;
}
