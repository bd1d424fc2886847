using UnityEngine;

/// <summary>
/// Receives Animation events from the hand and notification clips and forwards them to the game
/// manager.
/// </summary>
public class PPTScriptAnimation : MonoBehaviour {

	private PPTGameManager gameManager;

	// Use this for initialization
	void Start () {
		// Depends on a scene object named exactly "GameManager".
		this.gameManager = GameObject.Find ("GameManager").GetComponent<PPTGameManager> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void rondaTerminada() {
		this.gameManager.rondaTerminada ();
	}
	
	public void finNotificacionFooter() {
		this.gameManager.panelNotificaciones.SetActive (false);
	}
}
