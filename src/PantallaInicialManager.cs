/*
 * Drives the start screen. Once the SmartFox client is connected, it loads the lobby scene. While
 * connecting or after a dropped connection, it shows a status panel with a message. Each
 * game-specific room-join handler forwards a connectedToSmartfox message to the current scene
 * object and then loads that game's scene. Escape quits the application.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Rooms;
using UnityEngine.UI;

public class PantallaInicialManager : SceneManager {

	public GameObject PantallaInfo;
	public Text textInfo;
	
	protected override void _Start() {
		Debug.Log ("-------------------- START PANTALLA INICIAL MANAGER ----------------------");

		// If the client is already connected when this screen starts, go straight to the lobby.
		if (sfm.smartFox.IsConnected) {
			connectedToSmartfox();
		}
	}
	
	protected override void _Update() {
		// GetKeyDown fires on the press frame and GetKey on later frames while Escape is held, so
		// either ends the app. Kill stops the process even where Quit has no effect, such as in
		// the editor.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}else if (Input.GetKey(KeyCode.Escape))
		{
			Application.Quit();
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}
	}

	protected override void hideErrorMessages() {
		Debug.Log ("hideErrors");
		textInfo.text = "Conectando con el servidor...";
		PantallaInfo.SetActive (true);
	}

	protected override void connectedToSmartfox() {
		textInfo.text  = "Conectado";
		Application.LoadLevel("LobbyNewScene");
	}

	protected override void connectionLost() {
		PantallaInfo.SetActive (true);
	}

	protected override void userConnexion(SFSObject datosConexion) {
	}

	protected override void maxReconnectTimes() {
		textInfo.text = "Lo sentimos no podemos reconectar con el servidor. Entra mas tarde";
	}


	protected void conecta4GameRoomJoin() {
		// SendMessage calls connectedToSmartfox on each component of the current scene object that
		// defines it, before the scene is replaced.
		sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
		UnityEngine.Debug.Log ("conecta4GameRoomJoin");
		
		Application.LoadLevel ("C4Scene");
	}
	protected void parchisGameRoomJoin() {
		sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
		UnityEngine.Debug.Log ("parchisGameRoomJoin");
		
		Application.LoadLevel ("ParchisScene");
	}
	protected void ajedrezGameRoomJoin() {
		sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
		UnityEngine.Debug.Log ("ajedrezGameRoomJoin");
		
		Application.LoadLevel ("AjedrezScene");
	}
	protected void pptGameRoomJoin() {
		sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
		UnityEngine.Debug.Log ("pptGameRoomJoin");
		
		Application.LoadLevel ("PPTScene");
	}
	protected void ahorcadoGameRoomJoin() {
		sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
		UnityEngine.Debug.Log ("ahorcadoGameRoomJoin");
		
		Application.LoadLevel ("AhorcadoScene");
	}
	protected void dominoGameRoomJoin() {
		sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
		UnityEngine.Debug.Log ("dominoGameRoomJoin");
		
		Application.LoadLevel ("DominoScene");
	}
	/// <summary>
	/// Unlike the game-specific handlers, this forwards the message but loads no scene.
	/// </summary>
	protected void gameRoomJoin() {
		sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
	}

	protected void gameRoomExit(string userName) {
		UnityEngine.Debug.Log ("gameRoomExit");
	}

	protected void ajedrezGameRoomExit(string userName) {
		UnityEngine.Debug.Log ("ajedrezGameRoomExit");
	}

	/// <summary>
	/// Public so a UI button can call it; it opens the rival search scene.
	/// </summary>
	public void onClickGameButton() {
		Application.LoadLevel("SearchingRivalScene");
	}


			

}
