using UnityEngine;
using UnityEngine.UI;


public class DominoScriptAnimation : MonoBehaviour {

	DominoManager gameManager;

	// Use this for initialization
	void Start () {
		// Requires a scene object named "GameManager" carrying a DominoManager; otherwise this
		// throws on Start.
		gameManager = GameObject.Find ("GameManager").GetComponent<DominoManager> ();
	}

	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// Hides the manager's notification panel at the end of its animation.
    /// </summary>
    public void finNotificacion()
    {
        Debug.Log("fin notificacion");
        gameManager.panelNotificaciones.SetActive(false);
    }
    public void finNotificacionChat()
    {
    }
}
