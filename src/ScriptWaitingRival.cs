/*
 * Drives one waiting-rival entry. It switches to the challenge panel, stores the waiting user's id
 * and game type, and shows the matching game icon. When the start button is clicked, it passes
 * itself to the lobby manager, which reads the stored values through the getters. Start picks
 * which manager to look up from the loaded scene name, so it fills only one of the three manager
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class ScriptWaitingRival : MonoBehaviour {

	public GameObject panelSearching;
	public GameObject panelNoRival;
	public Image gameIcon;
	public Text timeLeft;

	public GameObject panelRetarJugador;
	public Text panelRetarJugador_Name;

	private string idUserWaiting;
	private string gameType;

	//lobbyManager
	public LobbyNewSceneManager lobbyManager;
	//GameLobbyManager
	public GameLobbyManager gameLobbyManager;
	public PartidasTerminadasNewManager terminadasManager;

	// Use this for initialization
	void Start () {
		if (Application.loadedLevelName == "LobbyNewScene") {
			lobbyManager = GameObject.Find ("lobbySceneManager").GetComponent<LobbyNewSceneManager> ();
		} else if (Application.loadedLevelName == "GameLobbyScene") {
			gameLobbyManager = GameObject.Find ("GameLobbyManager").GetComponent<GameLobbyManager> ();
		} else {
			terminadasManager = GameObject.Find("PartidasTerminadasManager").GetComponent<PartidasTerminadasNewManager>();
		}

	}
	
	// Update is called once per frame
	void Update () {

	}

	/*
	 * 
	 * Controla el clik del boton para empezar una partida contra el rival
	 * 
	 */
	public void clickEmpezarPartidaRival(){
		Debug.Log ("CLICK PARTIDA RIVAL!!!");

		//Ejecutamos la logica en el lobby
		lobbyManager.clickEmpezarPartidaRival (this);


	}

	public void initRetarJugador(string name,string gameType,string idUserWaiting){
		panelSearching.SetActive (false);
		panelNoRival.SetActive (false);
		panelRetarJugador.SetActive (true);

		panelRetarJugador_Name.text = name;

		this.idUserWaiting = idUserWaiting;
		this.gameType = gameType;

		// Any code outside "0" to "6" keeps "Main", so "7" loads Textures/Main/gameIcoLobby.
		string nombreJuego = "Main";
		switch (gameType) {
		case "0":
			nombreJuego = "Ahorcado";
			break;
		case "1":
			nombreJuego = "C4";
			break;
		case "2":
			nombreJuego = "PPT";
			break;
		case "3":
			nombreJuego = "Domino";
			break;
		case "4":
			nombreJuego = "Billar";
			break;
		case "5":
			nombreJuego = "Parchis";
			break;
		case "6":
			nombreJuego = "Ajedrez";
			break;
		}

		gameIcon.sprite = Resources.Load<Sprite> ("Textures/"+nombreJuego+"/gameIcoLobby");
	}

	/*
	 * 
	 * GETTER && SETTER
	 * 
	 */

	public string getIdUserWaiting(){
		return idUserWaiting;
	}
	public string getGameType(){
		return gameType;
	}
}
