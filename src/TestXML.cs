/*
 * Declares a serializable data holder and a component that only keeps a UIPopup reference; its
 * Start and Update do nothing.
 */
using UnityEngine;

using System.Xml.Serialization;

[System.Serializable]
public class MyClass  {
        
	public int level;
	public float timeElapsed;
	public string playerName;

	public string[] strArray;
	public System.Collections.Generic.List<string> strList;
}

public class TestXML : MonoBehaviour {
	public UIPopup uiPopup;

	void Start () {	
		
	}

	void Update () {
	}
	

}   
