/*
 * Drives one game row in a lobby list. initInfoPartida reads the game's fields from the server
 * object, sets the game and connection icons, and writes the row text from the game state, whose
 * turn it is and the time since the last move. Start picks the manager for the loaded scene by its
 * name; any scene other than LobbyNewScene and GameLobbyScene gets the finished-games manager. The
 * click handlers forward to that manager: clickPartida passes the row itself, while clickAbandonar
 * and clickBorrar fill the manager's pending fields, open its confirmation dialog and disable the
 * canvas scroll.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System;
using UnityEngine.UI;



public class ScriptPartidaLobbyNew : MonoBehaviour {

		public int idGame;
		public string gameType;
		public string gameMode;
		public string idActualUser;
		public string idUser;
		public string idRival;
		public string nameRival;
		public bool rivalConnected;
		public string solicita;
		public string status;
		public string estado;
		public string lastMoveDate;
		public Button but;
		public GameObject bell;
		public GameObject statusIcon;
		public GameObject gameIcon;
		public GameObject rivalName;
		public GameObject textoTiempo;
		public GameObject panelInfo;
		public GameObject jugar;

		/// <summary>
		/// Compared with the current user's id to choose between win and loss, or between "you
		/// left" and "your rival left".
		/// </summary>
		public string idWinner = string.Empty;
		public string idLeave = string.Empty;

		/// <summary>
		/// Start sets only the manager for the current scene; the other two stay null.
		/// </summary>
		public LobbyNewSceneManager lobbyManager;
		public GameLobbyManager gameLobbyManager;
		public PartidasTerminadasNewManager terminadasManager;

	// Use this for initialization
	void Start () {
			
			if(Application.loadedLevelName == "LobbyNewScene"){
				lobbyManager = GameObject.Find("lobbySceneManager").GetComponent<LobbyNewSceneManager>();
			}else if(Application.loadedLevelName == "GameLobbyScene"){
				gameLobbyManager = GameObject.Find("GameLobbyManager").GetComponent<GameLobbyManager>();
			}else{
				terminadasManager = GameObject.Find("PartidasTerminadasManager").GetComponent<PartidasTerminadasNewManager>();
			}
	}
	
	// Update is called once per frame
	void Update () {
			
	}

	/// <summary>
	/// Compares against the idActualUser parameter, not the field of the same name, which this
	/// method does not set.
	/// </summary>
	public void initInfoPartida(SFSObject datosPartida, string idActualUser, string typePartida){
		idGame = datosPartida.GetInt("idGame");
		gameType = datosPartida.GetUtfString("gameType");
		gameMode = datosPartida.GetUtfString("gameMode");
		idUser = datosPartida.GetUtfString("idUser");
		idRival = datosPartida.GetUtfString("idRival");
		nameRival = datosPartida.GetUtfString("nameRival");
		rivalConnected = datosPartida.GetBool("rivalConnected");
		solicita = datosPartida.GetUtfString("solicita");
		status = datosPartida.GetUtfString("status");
		estado = datosPartida.GetUtfString("estado");
		lastMoveDate = datosPartida.GetUtfString("lastMoveDate");
		idWinner = datosPartida.GetUtfString("idWinner");
		idLeave = datosPartida.GetUtfString("idLeave");
		bool firstMove = datosPartida.GetBool("firstMove");
		bool inGame = datosPartida.GetBool ("inGame");

		DateTime timeNow = DateTime.Now;
		// DateTime.Parse uses the current culture, and the result is compared with local time.
		// Rounding to whole minutes turns 89.6 into 90.
		DateTime lastMoveTime = DateTime.Parse(datosPartida.GetUtfString("lastMoveDate"));
		TimeSpan timeDiff = timeNow - lastMoveTime;
		double diffMinutes = System.Math.Round(timeDiff.TotalMinutes);

		
		rivalName.GetComponent<Text>().text = nameRival;
		
		// Type "4" and unknown types keep "Main", which gives the path Textures/Main/gameIcoLobby.
		string gameName = "Main";
		switch (gameType) {
			case "0" : 
					gameName = "Ahorcado";
					break;		
			case "1" : 
					gameName = "C4";
					break;		
			case "2" : 
					gameName = "PPT";
					break;		
			case "3" : 
					gameName = "Domino";
					break;		
			case "4" :
					break;		
			case "5" : 
					gameName = "Parchis";
					break;		
			case "6" : 
				gameName = "Ajedrez";
					break;		
		}
		

		gameIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/"+gameName+"/gameIcoLobby");


		if (rivalConnected){
			statusIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/LobbyNew/onlineStatus");
		}else{
			statusIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/LobbyNew/offlineStatus");
		}


		//colocar texto e imagenes
		bool needToContinue = true;
		
		// "empate" shows a draw. A chess game (type "6") whose status contains TABLAS is then
		// relabelled Tablas, overriding the win or loss text.
		if(estado == "acabada"){
			if(idWinner == "empate"){
				textoTiempo.GetComponent<Text>().text = "Empatada";
			}else if(idWinner == idActualUser){
				textoTiempo.GetComponent<Text>().text = "¡Has ganado!";
			}else{
				textoTiempo.GetComponent<Text>().text = "¡Has perdido!";
			}

			if (gameType.Equals ("6") && status.Contains ("TABLAS")) {
				textoTiempo.GetComponent<Text>().text = "Tablas";
				needToContinue = false;
			}

		}else if(estado == "abandonada"){
			// The first child button is disabled, and clickPartida also ignores abandoned rows.
			GetComponentInChildren<Button>().interactable = false;

			if(idLeave == idActualUser){
				textoTiempo.GetComponent<Text>().text = "Has abandonado la partida";
			}else{
				textoTiempo.GetComponent<Text>().text = "Tu rival ha abandonado la partida";
			}
			
		}else{
			// For ongoing games, the text depends on whether typePartida is myTurn or hisTurn. Any
			// other tag, such as "terminada", keeps the prefab's text but still gets the time
			// suffix.
			bell.SetActive(false);
			if(typePartida == "myTurn"){
				jugar.SetActive(false);
				if (firstMove){
					textoTiempo.GetComponent<Text>().text = "¡Partida Nueva! ";
				}else{
					textoTiempo.GetComponent<Text>().text = nameRival +" ha jugado ";
				}

				if (gameType.Equals ("6") && status.Equals ("TABLAS_REQUEST")) {
					textoTiempo.GetComponent<Text>().text = "Solicitud de tablas ";
					needToContinue = false;
				}

				// When the rival is already in the game, the button is tinted and a fixed message
				// replaces the time.
				if (inGame){
					ColorBlock colors = but.colors;
					colors.normalColor = new Color(1f, 1f, 0.55f, 1f);
					colors.pressedColor = new Color(1f, 1f, 0.55f, 1f);
					colors.highlightedColor = new Color(1f, 1f, 0.55f, 1f);
					but.colors = colors;
				
					textoTiempo.GetComponent<Text>().text = "¡rival en partida!";
					needToContinue = false;
					bell.SetActive(false);
				}else if(!rivalConnected){
					bell.SetActive(false);
				}
			}else if(typePartida == "hisTurn"){
				jugar.SetActive(false);
				if (firstMove){
					textoTiempo.GetComponent<Text>().text = "¡Partida Nueva! ";
				}else{
					textoTiempo.GetComponent<Text>().text = "Has jugado ";
				}

				if (gameType.Equals ("6") && status.Equals ("TABLAS_REQUEST")) {
					textoTiempo.GetComponent<Text>().text = "Solicitud de tablas";
					needToContinue = false;
				}
				
				if (inGame){
					ColorBlock colors = but.colors;
					colors.normalColor = new Color(1f, 1f, 0.65f, 1f);
					colors.pressedColor = new Color(1f, 1f, 0.65f, 1f);
					colors.highlightedColor = new Color(1f, 1f, 0.65f, 1f);
					but.colors = colors;
					
					textoTiempo.GetComponent<Text>().text = "¡rival en partida!";
					needToContinue = false;
					bell.SetActive(false);
				}else if(!rivalConnected){
					// In hisTurn, the bell shows only when the rival is offline and not in the
					// game.
					bell.SetActive(true);
				}
			}

			if(needToContinue){

				// Minutes over 59 become rounded hours, and hours over 24 become rounded days.
				// Math.Round rounds halves to even, so 150 minutes gives 2 hours; 1500 minutes
				// gives 25 hours and then 1 day. Games on their first move get no suffix.
				if(!firstMove && diffMinutes > 59){

					diffMinutes = System.Math.Round(diffMinutes / 60);
					if(diffMinutes > 24){
						diffMinutes = System.Math.Round(diffMinutes / 24);
						textoTiempo.GetComponent<Text>().text += "hace "+diffMinutes+" dia";
					}else{
						textoTiempo.GetComponent<Text>().text += "hace "+diffMinutes+" hora";
					}

				}else if(!firstMove){
					if (diffMinutes == 0){
						textoTiempo.GetComponent<Text>().text += "ahora";
					}else{
						textoTiempo.GetComponent<Text>().text += "hace "+diffMinutes +" minuto";
					}
				}
				
				// The plural check uses the converted value: 1500 minutes ends as "hace 1 dia"
				// without "s", while 45 minutes gives "hace 45 minutos".
				if(!firstMove && diffMinutes > 1){
					textoTiempo.GetComponent<Text>().text += "s";
				}
			}

		}
	}

	
	
	/// <summary>
	/// Rows whose estado is "abandonada" are not forwarded; the manager decides what a click on any
	/// other row does.
	/// </summary>
	public void clickPartida(){
		Debug.Log("************************************* clickPartida");
		Debug.Log("********************* idGame "+idGame);
		Debug.Log("********************* idUser "+idUser);
		
		Debug.Log("********************* estado "+estado);
		Debug.Log("********************* status "+status);
		if(estado != "abandonada"){
			if(Application.loadedLevelName == "LobbyNewScene"){
				lobbyManager.clickPartida(this);
			}else if(Application.loadedLevelName == "GameLobbyScene"){
				gameLobbyManager.clickPartida(this);
			}else{
				terminadasManager.clickPartida(this);
			}
		}
	}
	
	/// <summary>
	/// On the finished-games scene, the row's type is sent only if the manager's list request
	/// carried a type, and "-1" otherwise. The other two scenes always send the row's type, each
	/// with its own action name.
	/// </summary>
	public void clickAbandonar(){
		
		Debug.Log(":::::::::::::::::::::::: clickAbandonar ::::::::::::::::::::::::::");

		if(Application.loadedLevelName == "LobbyNewScene"){
			lobbyManager.idGameBorrarAbandonar = idGame.ToString();
			lobbyManager.gameTypeBorrarAbandonar = gameType;
			lobbyManager.actionBorrarAbandonar = "leaveGameLobby";
			
			lobbyManager.panelDialogBorrarAbandonar.SetActive(true);
			lobbyManager.panelDialogBorrarAbandonar.GetComponentInChildren<Text>().text = "¿Quieres terminar la partida?";
		} else if (Application.loadedLevelName == "GameLobbyScene")
		{
			gameLobbyManager.idGameBorrarAbandonar = idGame.ToString();
			gameLobbyManager.gameTypeBorrarAbandonar = gameType;
			gameLobbyManager.actionBorrarAbandonar = "leaveGameLobbyGame";

			gameLobbyManager.panelDialogBorrarAbandonar.SetActive(true);
			gameLobbyManager.panelDialogBorrarAbandonar.GetComponentInChildren<Text>().text = "¿Quieres terminar la partida?";


		}
		else{			
			terminadasManager.idGameBorrarAbandonar = idGame.ToString();
			if(terminadasManager.isGameTypeDefined){
				terminadasManager.gameTypeBorrarAbandonar = gameType;
			}else{
				terminadasManager.gameTypeBorrarAbandonar = "-1";
			}
			terminadasManager.actionBorrarAbandonar = "leaveGame";
			
			terminadasManager.panelDialogBorrarAbandonar.SetActive(true);
			terminadasManager.panelDialogBorrarAbandonar.GetComponentInChildren<Text>().text = "¿Quieres terminar la partida?";
		}


		// On the finished-games scene, the manager turns the scroll back on when the dialog is
		// accepted or cancelled.
		GameObject.Find("Canvas").GetComponent<ScrollLobbyNew>().enabled = false;
	}
	
	
	/// <summary>
	/// Every scene gets action deleteGame with "-1" as the type; only the id comes from the row.
	/// </summary>
	public void clickBorrar(){
		
		Debug.Log(":::::::::::::::::::::::: clickBorrar ::::::::::::::::::::::::::");
		if(Application.loadedLevelName == "LobbyNewScene"){
			lobbyManager.idGameBorrarAbandonar = idGame.ToString();
			lobbyManager.gameTypeBorrarAbandonar = "-1";
			lobbyManager.actionBorrarAbandonar = "deleteGame";
			
			lobbyManager.panelDialogBorrarAbandonar.SetActive(true);
			lobbyManager.panelDialogBorrarAbandonar.GetComponentInChildren<Text>().text = "¿Quieres borrar la partida?";
		}else if(Application.loadedLevelName == "GameLobbyScene"){
			gameLobbyManager.idGameBorrarAbandonar = idGame.ToString();
			gameLobbyManager.gameTypeBorrarAbandonar = "-1";
			gameLobbyManager.actionBorrarAbandonar = "deleteGame";
			
			gameLobbyManager.panelDialogBorrarAbandonar.SetActive(true);
			gameLobbyManager.panelDialogBorrarAbandonar.GetComponentInChildren<Text>().text = "¿Quieres borrar la partida?";
		}else{
			terminadasManager.idGameBorrarAbandonar = idGame.ToString();
			terminadasManager.gameTypeBorrarAbandonar = "-1";
			terminadasManager.actionBorrarAbandonar = "deleteGame";
		
			terminadasManager.panelDialogBorrarAbandonar.SetActive(true);
			terminadasManager.panelDialogBorrarAbandonar.GetComponentInChildren<Text>().text = "¿Quieres borrar la partida?";
		}


		GameObject.Find("Canvas").GetComponent<ScrollLobbyNew>().enabled = false;
	}

	
	
	public void closeInfo(){
		panelInfo.SetActive(false);
	}
	
}
