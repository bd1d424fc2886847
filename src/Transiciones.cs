using UnityEngine;

public class Transiciones : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Meant to be called at the end of the countdown animation; it replaces the current scene.
	/// </summary>
	public void finAnimacion(){
		Application.LoadLevel ("SearchingRivalScene");
	}
}
