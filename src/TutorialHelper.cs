/*
 * Listens to the summary panel from Awake and clears saved tutorial state only when the panel
 * reports completion.
 */
using UnityEngine;

public class TutorialHelper : MonoBehaviour 
{
	public SummaryPanelController summaryPanelController;

	void Awake()
	{
		summaryPanelController.OnSummaryPanelFinished += OnSummaryPanelFinished;
	}

	void OnSummaryPanelFinished(bool isCompleted)
	{
		if (isCompleted)
			SaveGameController.instance.CleanAfterTutorial();
	}
}
