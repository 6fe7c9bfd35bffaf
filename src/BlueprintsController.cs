/*
 * Shows the player's blueprint collection on screen. Each piece image is tinted white if its piece
 * is recorded as collected in the save data, or tinted with disabledColor if not. A "complete"
 * label appears when the collected count matches the configured total, and a counter shows
 * progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlueprintsController : MonoBehaviour
{
    public GameObject[] pieces;
    public Color disabledColor;
    public Text tfComplete;
    public Text tfCounter;

    void Start()
    {
        CheckCollectedPieces();

        if (SaveGameController.instance.GetCountCollectedBlueprints() == XMLGameConfigReader.TOTAL_BLUEPRINT_PIECES)
        {
            tfComplete.gameObject.SetActive(true);
        }

        // With 4 of 10 pieces collected, the counter reads "4/10".
        tfCounter.text = SaveGameController.instance.GetCountCollectedBlueprints().ToString() + "/" + XMLGameConfigReader.TOTAL_BLUEPRINT_PIECES.ToString();
    }

    /// <summary>
    /// The save lookup matches each piece by its GameObject name, so piece names must equal the
    /// blueprint ids used when saving; each piece also needs an Image component.
    /// </summary>
    void CheckCollectedPieces()
    {
		foreach (GameObject piece in pieces)
		{
			Image image = piece.GetComponent<Image>();
			if(SaveGameController.instance.IsBlueprintCollected(piece.name))
			{
				image.color = Color.white;
			}
			else
			{
				image.color = disabledColor;
			}
		}
    }
}
