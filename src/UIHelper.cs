/*
 * Static helpers for popups and lists: they show an equipment part's evolution plate and fusion
 * stars from saved data, replace a named child icon in place, mark collected stars, empty a scroll
 * list and open a dialog loaded from Resources. They find children by fixed path names, so the
 * prefabs they work on must keep that hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHelper : MonoBehaviour {
	
	public static void SetEvolutionUILook(GameObject obj, string partNameCode)
	{
		// A part with no saved record is left untouched, stars included.
		if (SaveGameController.instance.GetEquipmentPart(partNameCode) == null) 
		{
			return;
		}
		// Only evolution levels 0 and 1 have plates; any other level leaves both variants as they
		// were.
		if (SaveGameController.instance.GetEquipmentPart(partNameCode).PartEvolutionLevel == 0) 
		{			
			obj.transform.Find("Backplate/Evolution0").gameObject.SetActive(true);
			obj.transform.Find("Backplate/Evolution1").gameObject.SetActive(false);

			obj.transform.Find("FrontPlate/Evolution0").gameObject.SetActive(true);
			obj.transform.Find("FrontPlate/Evolution1").gameObject.SetActive(false);
		} 
		else if (SaveGameController.instance.GetEquipmentPart(partNameCode).PartEvolutionLevel == 1)
		{
			obj.transform.Find("Backplate/Evolution0").gameObject.SetActive(false);
			obj.transform.Find("Backplate/Evolution1").gameObject.SetActive(true);

			obj.transform.Find("FrontPlate/Evolution0").gameObject.SetActive(false);
			obj.transform.Find("FrontPlate/Evolution1").gameObject.SetActive(true);
		}

		// All three star slots are shown, then fusion level 0, 1 or 2 marks one, two or three of
		// them collected; any other level leaves the Collected markers unchanged.
		obj.transform.Find("Stars/Star0").gameObject.SetActive(true);
		obj.transform.Find("Stars/Star1").gameObject.SetActive(true);
		obj.transform.Find("Stars/Star2").gameObject.SetActive(true);

		if (SaveGameController.instance.GetEquipmentPart(partNameCode).PartFusionLevel == 0) 
		{			
			obj.transform.Find("Stars/Star0/Collected").gameObject.SetActive(true);
			obj.transform.Find("Stars/Star1/Collected").gameObject.SetActive(false);
			obj.transform.Find("Stars/Star2/Collected").gameObject.SetActive(false);
		}
		else if (SaveGameController.instance.GetEquipmentPart(partNameCode).PartFusionLevel == 1)
		{
			obj.transform.Find("Stars/Star0/Collected").gameObject.SetActive(true);
			obj.transform.Find("Stars/Star1/Collected").gameObject.SetActive(true);
			obj.transform.Find("Stars/Star2/Collected").gameObject.SetActive(false);
		}
		else if (SaveGameController.instance.GetEquipmentPart(partNameCode).PartFusionLevel == 2)
		{
			obj.transform.Find("Stars/Star0/Collected").gameObject.SetActive(true);
			obj.transform.Find("Stars/Star1/Collected").gameObject.SetActive(true);
			obj.transform.Find("Stars/Star2/Collected").gameObject.SetActive(true);
		}
	}
	public static void HideStars(GameObject obj)
	{
		obj.transform.Find("Stars/Star0").gameObject.SetActive(false);
		obj.transform.Find("Stars/Star1").gameObject.SetActive(false);
		obj.transform.Find("Stars/Star2").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Loads the prefab at a Resources path and parents it under the same transform without keeping
	/// world position. It then gives it the old child's name and sibling index and destroys the old
	/// child. Destroy takes effect at the end of the frame, so until then both children carry the
	/// same name.
	/// </summary>
	public static GameObject SwapSymbol(Transform transformToChange, string oldSymbol, string newSymbolPath)
	{
		Transform oldSym = transformToChange.transform.Find(oldSymbol);
		GameObject newSym = Instantiate(Resources.Load(newSymbolPath) as GameObject, transformToChange.transform, false);
		newSym.name = oldSymbol;
		newSym.transform.SetSiblingIndex(oldSym.GetSiblingIndex());
		Destroy(oldSym.gameObject);
		
		return newSym;
	}
	/// <summary>
	/// Does the same replacement as the path overload, but clones a prefab or object the caller
	/// already holds.
	/// </summary>
	public static GameObject SwapSymbol(Transform transformToChange, string oldSymbol, GameObject newSymbol)
	{
		Transform oldSym = transformToChange.transform.Find(oldSymbol);
		GameObject newSym = Instantiate(newSymbol, transformToChange.transform, false);
		newSym.name = oldSymbol;
		newSym.transform.SetSiblingIndex(oldSym.GetSiblingIndex());
		Destroy(oldSym.gameObject);
		
		return newSym;
	}

	public static void OnSetStarsUI(Transform starsParent, int starsCollected)
	{
		// A child's first child is active when starsCollected >= i. With three stars and
		// starsCollected 1, stars 0 and 1 are lit and star 2 is not; a value of 0 still lights
		// star 0.
		for (int i = 0; i < starsParent.childCount; i++) 
		{
			starsParent.GetChild(i).GetChild(0).gameObject.SetActive(starsCollected >= i);
		}
	}
	
	public static void RemoveAllItemsInScrollContent(ScrollRect scrollView) 
	{
		// Destroy is deferred to the end of the frame, so removing children while enumerating them
		// does not disturb the loop.
		foreach (Transform child in scrollView.content.transform)
			Destroy(child.gameObject);
	}

	public static DialogWindowController CreateDialogWindow(string text)
	{
		// The dialog prefab is spawned at the scene root from the Resources path "DialogWindow"
		// and must carry a DialogWindowController.
		DialogWindowController dialogWindow = Instantiate(Resources.Load("DialogWindow") as GameObject).GetComponent<DialogWindowController>();
		dialogWindow.SetText(text);
		
		return dialogWindow;
	}
}
