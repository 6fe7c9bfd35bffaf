/*
 * An empty component with no members, so it adds no behaviour to its object.
 */
using UnityEngine;

public class ExampleGliderScreenshot : MonoBehaviour
{
}
