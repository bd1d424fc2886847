using UnityEngine;
using UnityEngine.UI;

public class AjedrezScriptAnimation : MonoBehaviour {

	AjedrezGameManager gameManager;

	// Use this for initialization
	void Start () {
		gameManager = GameObject.Find("GameManager").GetComponent<AjedrezGameManager>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void finNotificacion(){
	}

	/// <summary>
	/// Animation event callback: hides the chat notification panel once its animation ends.
	/// </summary>
	public void finNotificacionChat(){
		gameManager.panelNotificacionesChat.SetActive(false);
	}

}
