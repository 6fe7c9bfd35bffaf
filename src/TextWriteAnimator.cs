/*
 * Reveals a localized string one character at a time, one character per 0.024 seconds of
 * accumulated frame time, and shows each "_" as a line break. OnLoadTextFromManager must run
 * before StartAnimation, because it fills charArray and empties the Text.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class TextWriteAnimator : MonoBehaviour {

	private char[] 			charArray;
	private string 			tempString;
	private string 			animatedString;
	private Text 			textField;
	private int 			currentCharacterIndex;
	private int 			totalCharcters;
	private bool 			isStartedAnimation;
	private float 			tempTime;
	public	string 			textKeySmartLocalization;
	private float			writeCharTime = 0.024f;

	void Start () {
	
	}
	public void OnLoadTextFromManager()
	{
		textField 			= GetComponent<Text>();
		textField.text 		= LanguageManager.Instance.GetTextValue(textKeySmartLocalization);
		totalCharcters		= textField.text.Length;
		charArray			= textField.text.ToCharArray();
		textField.text 		= string.Empty;
	}

	public void StartAnimation()
	{
		isStartedAnimation = charArray.Length > 0;
	}

	void Update () 
	{
		if (isStartedAnimation)
		{
			// Characters are paid for with time gathered before this frame. With 0.05 s frames,
			// frame one writes none, frame two writes 2 and carries 0.002 s, and frame three
			// writes 2 and carries 0.004 s.
			float temp = tempTime;

			int charsPerFrame = Mathf.FloorToInt(temp / writeCharTime);
			if (charsPerFrame > 0)
			{
				tempTime = temp - charsPerFrame * writeCharTime;
			}
			tempTime += Time.deltaTime;

			for (int i = 0; i < charsPerFrame; i++)
			{
				if (charArray[currentCharacterIndex].ToString().Equals("_"))
				{
					animatedString += "\n";
				}
				else
				{
					animatedString += charArray[currentCharacterIndex];
				}

				textField.text = animatedString;

				currentCharacterIndex++;
				// Stops at the last character even when this frame has paid for more.
				if (currentCharacterIndex >= charArray.Length) 
				{
					isStartedAnimation = false;
					break;
				}
			}
		}
	}
}
