/*
 * Runs the lobby screen for one game type: it shows that type's cached list of games at once, then
 * asks the SmartFox server for a fresh list every timerMax seconds. _Start picks the cached
 * SFSObject from sfsGame and passes it to cargarPartidas. refreshPartidas and lanzaRequestPartidas
 * send "gamesUserListRequest", and gamesUserListResponse handles the reply: it runs
 * cargarPartidas, caches the object back in sfsGame, then calls resetPositions and generarListado,
 * which fill the sections through ScriptCommonLobbyFunctions. The flags refrescando and bloqueado
 * gate the timer refresh, pull-to-refresh and the new-game buttons while a rebuild is pending.
 * Clicking a game sends a room join, and the per-game join callbacks load sceneToLoad. Deletes go
 * through a confirm dialog that holds the pending id, type and action until leaveDeleteGameRequest
 * sends them.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

/// <summary>
/// Overrides the _Start, _Update and SmartFox listener hooks of its SceneManager base class; the
/// remaining methods are called from UI buttons, scroll events or server callbacks.
/// </summary>
public class GameLobbyManager : SceneManager {

	private Text ConnectingServer;
	private int numGames = 0;
	private int numMyTurnGames;
	public Transform BoxLobbySinPartidas;
	public Transform BoxLobbySearchingRival;
	public GameObject searchingRival;
	public GameObject searchingRivalTitle;
	public GameObject searchingRivalList;
	public Image searchingRivalGameIcon;
	public Text searchingRivalTimeLeft;
	public GameObject BgGameLobby;
	public Image imgBtnNewGameRealTime;
	public Image imgBtnNewGameDeferred;
	public GameObject background;
	public GameObject gamesList;
	public GameObject myTurn;
	public GameObject myTurnGamesTitle;
	public GameObject myTurnGamesList;
	public GameObject hisTurn;
	public GameObject hisTurnGamesTitle;
	public GameObject hisTurnGamesList;
	public GameObject conectedUsers;
	public GameObject conectedUsersGamesTitle;
	public GameObject conectedUsersGamesList;
	public GameObject endedGames;
	public GameObject endedGamesTitle;
	public GameObject endedGamesList;
	public GameObject publi;
	public GameObject publiTitle;
	public GameObject publiList;
	public  GameObject	panelCargandoPartidas;
	public  GameObject panelConectionLost;
	public GameObject panelDialogBorrarAbandonar;
	public GameObject btnVerTodas;

	/// <summary>
	/// Y position of background saved before a reload and restored after the rebuild, so the list
	/// keeps its scroll place; changeScroll also measures pull distance from it.
	/// </summary>
	private float scrollHeight;
	/// <summary>
	/// Seconds between automatic refresh requests in _Update.
	/// </summary>
	private float timerMax = 10f;
	public GameObject panelParchis;
	public GameObject panelAjedrez;
	public GameObject panelC4;
	public GameObject panelPPT;
	public GameObject panelAhorcado;
	public GameObject panelDomino;
	/// <summary>
	/// The six arrays from the last loaded list, read from keys myTCon, myTNotCon, hsTCon,
	/// hsTNotCon, cmCon and cmNotCon; each section gets one Con and one NotCon array, and
	/// revisarGameType trims them in place to the current game type.
	/// </summary>
	private ISFSArray arrayListadoPdCon;
	private ISFSArray arrayListadoPdNotCon;
	private ISFSArray arrayListadoMyTCon;
	private ISFSArray arrayListadoMyTNotCon;
	private ISFSArray arrayListadoHsTCon;
	private ISFSArray arrayListadoHsTNotCon;
	private ISFSArray arrayListadoCmtCon;
	private ISFSArray arrayListadoCmtNotCon;
	/// <summary>
	/// Per-type search entries, indexed by the numeric value of sfsGame.gameTypeListPartidas; only
	/// set when the list reports searchingRival.
	/// </summary>
	private ISFSArray searchingRivalLobby;
    /// <summary>
    /// Set by changeScroll when the user pulls the list down, and cleared whenever a request is
    /// sent.
    /// </summary>
    public bool refrescaPartidas = false;
	/// <summary>
	/// True from sending a list request until generarListado finishes; while true, neither the
	/// timer nor a pull starts another refresh.
	/// </summary>
	public bool refrescando = false;
    /// <summary>
    /// True while the lists are being rebuilt (set in resetPositions, cleared in generarListado) or
    /// after a pull; the new-game buttons ignore clicks while it is set.
    /// </summary>
    public bool bloqueado = false;
    private bool isSearchingRival = false;
    /// <summary>
    /// Never read.
    /// </summary>
    private int minHeight = 1365;
    /// <summary>
    /// Becomes true on the first server response and is never set back to false. After
    /// that, resetPositions clears the old entries and cargarPartidas leaves rebuilding to the
    /// response handler.
    /// </summary>
    private bool esResponse = false;
    /// <summary>
    /// Seconds since the last refresh or list load; cargarPartidas resets it, so the interval
    /// counts from the newest data.
    /// </summary>
    private float timer = 0;
    private float bgPosY;
    private float currentBgPos = 0;
    /// <summary>
    /// Pending target for the delete/leave confirm dialog; "-1" here means every ended game of
    /// gameTypeBorrarAbandonar.
    /// </summary>
    public string idGameBorrarAbandonar = "";
    public string gameTypeBorrarAbandonar = "";
    public string actionBorrarAbandonar = "";
    private string textConectionLost = string.Empty;
    private string ImgBg;
    /// <summary>
    /// How many ended games the lobby shows at most; above this, btnVerTodas links to the full
    /// list.
    /// </summary>
    private int maxTerminadas = 6;
    private int totalTerminadas;
	private SFSObject listadoPartidasJuego = null;
	/// <summary>
	/// False until the first server response has been shown, so the first build does not restore a
	/// scroll position that was never saved.
	/// </summary>
	private bool setScroll = false;
	private int setScrollV = 0;
    /// <summary>
    /// Set when the user opens a game, and never cleared here, so the timer stops refreshing for
    /// the rest of this scene.
    /// </summary>
    private bool stopRefresh = false;
    private ScrollLobbyNew scrollLobby;
	private ScriptCommonLobbyFunctions commonLobbyFunctions;


	public GameObject panelRivalInGame = null;
	public GameObject panelRivalInGameText = null;
	public GameObject panelRivalInGameIcon = null;
	public GameObject panelInfo = null;
	public GameObject panelInfoGameIcon = null;
	public GameObject panelInfoText = null;
	public GameObject panelInfoTitle = null;
	
	
	/// <summary>
	/// Sets up the screen: passes the section containers to the shared lobby helper, picks art and
	/// the cached list for the type, shows any cache, then requests fresh data.
	/// </summary>
	protected override void _Start () {
        stopRefresh = false;
        setScroll = false;

        Debug.Log("GAME LOBBY CONTROLLER");
        sfm._roomToJoin = "game";

        // ScriptCommonLobbyFunctions is a shared instance, so these assignments point its
        // createGamesList output at this scene's containers; they must be set before
        // generarListado runs.
        commonLobbyFunctions = ScriptCommonLobbyFunctions.instance;

        commonLobbyFunctions.background = background;
		commonLobbyFunctions.gamesList = gamesList;
		commonLobbyFunctions.myTurnGamesTitle = myTurnGamesTitle;
		commonLobbyFunctions.myTurnGamesList = myTurnGamesList;
		commonLobbyFunctions.hisTurnGamesTitle = hisTurnGamesTitle;
		commonLobbyFunctions.hisTurnGamesList = hisTurnGamesList;
		commonLobbyFunctions.conectedUsersGamesTitle = conectedUsersGamesTitle;
		commonLobbyFunctions.conectedUsersGamesList = conectedUsersGamesList;
		commonLobbyFunctions.endedGamesTitle = endedGamesTitle;
		commonLobbyFunctions.endedGamesList = endedGamesList;
		commonLobbyFunctions.idActualUser = sfsGame.idActualUser;
		
		scrollLobby = GameObject.Find("Canvas").GetComponent<ScrollLobbyNew>();
        string gameName = "Main";


        // Maps the numeric type string to background sprite, icon folder and cached list. Type "4"
        // only selects a cached list, so ImgBg stays unset and the icon comes from the "Main"
        // folder; an unknown type leaves listadoPartidasJuego null and nothing is loaded from
        // cache.
        switch (sfsGame.gameTypeListPartidas) {
			case "0": ImgBg = "bgGameLobbyAhorcado"; gameName = "Ahorcado"; listadoPartidasJuego = sfsGame.listadoPartidasAhorcado; break;
			case "1": ImgBg = "bgGameLobbyC4"; gameName = "C4"; listadoPartidasJuego = sfsGame.listadoPartidasC4; break;
			case "2": ImgBg = "bgGameLobbyPPT";  gameName = "PPT"; listadoPartidasJuego = sfsGame.listadoPartidasPPT; break;
			case "3": ImgBg = "bgGameLobbyDomino"; gameName = "Domino"; listadoPartidasJuego = sfsGame.listadoPartidasDomino; break;
			case "4": listadoPartidasJuego = sfsGame.listadoPartidasBillar; break;
			case "5": ImgBg = "bgGameLobbyParchis"; gameName = "Parchis"; listadoPartidasJuego = sfsGame.listadoPartidasParchis; break;
			case "6": ImgBg = "bgGameLobbyAjedrez"; gameName = "Ajedrez"; listadoPartidasJuego = sfsGame.listadoPartidasAjedrez; break;
		}

		BgGameLobby.GetComponent<Image>().sprite = Resources.Load("Textures/LobbyNew/" + ImgBg, typeof(Sprite)) as Sprite;
		searchingRivalGameIcon.sprite = Resources.Load("Textures/" + gameName + "/gameIcoLobby", typeof(Sprite)) as Sprite;
		
		panelConectionLost.SetActive(false);
		btnVerTodas.SetActive(false);
		// Both new-game buttons start at half alpha; generarListado raises them to full once a
		// list has been built.
		imgBtnNewGameRealTime.color = new Color (1, 1, 1, 0.5f);
		imgBtnNewGameDeferred.color = new Color (1, 1, 1, 0.5f);
		RectTransform rt =  background.GetComponent<RectTransform> ();

		if (isSearchingRival) {
			searchingRival.SetActive (true);
		} else {
			searchingRival.SetActive (false);
		}

		// A cached list is built right away: esResponse is still false, so cargarPartidas also
		// calls resetPositions and generarListado.
		if (listadoPartidasJuego != null) {
			cargarPartidas (listadoPartidasJuego);
		}

        refreshPartidas();
		if(sfm.smartFox.IsConnected){
			connectedToSmartfox();
		}
	}

	/// <summary>
	/// Counts time toward the periodic refresh and reacts to the Escape key.
	/// </summary>
	protected override void _Update () {
		
		
		timer += Time.deltaTime;
		if (timer >= timerMax) {
			timer = 0;

            // A refresh starts only when none is in flight, the client is connected and no game
            // has been clicked; otherwise this tick is skipped and the timer waits another full
            // interval.
            if (!refrescando && sfm.smartFox.IsConnected && !stopRefresh) {
				refreshPartidas ();
			}
		}

		// Escape only changes the text of the connection-lost panel; the panel stays hidden unless
		// a connection event has shown it.
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKey (KeyCode.Escape)) {
			if(panelConectionLost.GetComponentInChildren<Text>() != null){
				panelConectionLost.GetComponentInChildren<Text>().text = "PULSADO BOTON ATRAS";	
			}
		}
	}
    
	#region SmartfoxListeners
	protected override void hideErrorMessages() {
		Debug.Log("hideErrors");
	}

	/// <summary>
	/// On (re)connection hides the lost-connection panel and asks for a new list, marking a refresh
	/// as in flight.
	/// </summary>
	protected override void connectedToSmartfox(){
		Debug.Log ("CONECTADO A SFX");
	    refrescaPartidas = false;
		refrescando = true;
		panelConectionLost.SetActive(false);
		lanzaRequestPartidas ();
	}
	
	protected override void userConnexion(SFSObject datosConexion) {
		Debug.Log("Se ha conectado/desconectado un usuario a la suite");
	}

	
	/// <summary>
	/// The argument is not read; any call just requests the list again.
	/// </summary>
	protected void reloadGameList(SFSObject datosConexion) {
		Debug.Log("RELOAD GAME LIST <------------------------------------------");
		
		lanzaRequestPartidas();
	}
	
	
	/// <summary>
	/// Shows the panel with a reconnecting message; connectedToSmartfox hides it again.
	/// </summary>
	protected override void connectionLost() {
		Debug.Log("Se ha desconectado smartfox");
		
		panelConectionLost.SetActive(true);
		textConectionLost = "Se ha perdido la conexión con el servidor.\nReconectando... ";
		panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;
	}
	
	/// <summary>
	/// Shows the final "cannot reconnect" message in the same panel.
	/// </summary>
	protected override void maxReconnectTimes() {
		Debug.Log("***********************************maxReconnectTimes");
		panelConectionLost.SetActive(true);
		textConectionLost = "Lo sentimos, no podemos reconectar con el servidor.\nEntra mas tarde";
		panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;
	}
	
	protected void moveResponse() {
		
	}
	
	protected void roundEND() {
		
	}
	
	protected void gameEND() {
		
	}
	
	
	protected void inGame() {
		
	}
	
	protected void newUserGameResponse() {
		
	}

	/// <summary>
	/// Forwards the join to whatever scene object the manager holds as current, by Unity
	/// SendMessage.
	/// </summary>
	protected void gameRoomJoin() {
		sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
	}

	/// <summary>
	/// Called after clickPartida sent a JoinRoomRequest; sceneToLoad was set there for the clicked
	/// game's type.
	/// </summary>
	protected void ahorcadoGameRoomJoin() {
		Application.LoadLevel(sceneToLoad); 
	}
	
	protected void conecta4GameRoomJoin() {
		Application.LoadLevel(sceneToLoad); 
	}

	protected void pptGameRoomJoin() {
		Application.LoadLevel(sceneToLoad); 
	}

	protected void parchisGameRoomJoin() {
		Application.LoadLevel(sceneToLoad); 
	}

	protected void dominoGameRoomJoin() {
		Application.LoadLevel(sceneToLoad); 
	}
	
	protected void ajedrezGameRoomJoin() {
		Application.LoadLevel(sceneToLoad); 
	}
	
	
	
	protected void gameRoomExit(string userName) {
		Debug.Log("gameRoomExit");
	}

	protected void ahorcadoGameRoomExit(string userName) {
		Debug.Log("ahorcadoGameRoomExit");
	}

	protected void conecta4GameRoomExit() {
		Debug.Log("conecta4GameRoomExit");
	}

	protected void pptGameRoomExit(string userName) {
		Debug.Log("pptGameRoomExit");
	}

	protected void parchisGameRoomExit(string userName) {
		Debug.Log("parchisGameRoomExit");
	}

	protected void dominoGameRoomExit(string userName) {
		Debug.Log("dominoGameRoomExit");
	}
	
	protected void ajedrezGameRoomExit(string userName) {
		Debug.Log("ajedrezGameRoomExit");
	}
	#endregion 
	

	
	
	/// <summary>
	/// Prepares the sections for a rebuild: dims the buttons, sets bloqueado, clears old entries
	/// once a response has arrived, and hides sections whose Con and NotCon arrays are both empty.
	/// cargarPartidas must have filled the arrays first, or Size() is called on null.
	/// </summary>
	public void resetPositions() {


		imgBtnNewGameRealTime.color = new Color (1, 1, 1, 0.5f);
		imgBtnNewGameDeferred.color = new Color (1, 1, 1, 0.5f);


		bloqueado = true; 

 

		// Before the first response the lists hold only what this scene has not built yet, so
		// clearing is skipped.
		if (esResponse) {
			vaciarListados();
		} 

		// All three sections are switched on first and the empty ones switched off below, so each
		// section ends up visible only if it has entries.
		myTurn.SetActive (true);
		hisTurn.SetActive (true);
		endedGames.SetActive (true);

		if (isSearchingRival) {
			searchingRival.SetActive (true);

			searchingRivalTimeLeft.text = "Caduca en ";
			// Remaining search time is maxTimeSearching minus the entry's "time". Example: 9000
			// left gives hours = floor(9000 / 3600) = 2, then round((2.5 - 2) * 60) = 30, so
			// "Caduca en 2h 30m". Under one hour, e.g. 1800, hours is 0 and the text stays "Caduca
			// en ".
			long timeLeft = sfsGame.maxTimeSearching - searchingRivalLobby.GetSFSObject(int.Parse(sfsGame.gameTypeListPartidas)).GetLong("time");
			long hours = (long) System.Math.Floor(timeLeft / 3600d);
			
			if(hours > 0) {
				searchingRivalTimeLeft.text += hours.ToString() + "h ";
				
				timeLeft = (long) System.Math.Round(((timeLeft / 3600d) - hours) * 60);
				if(timeLeft > 0){
					searchingRivalTimeLeft.text += timeLeft.ToString () + "m";
				}
			}
			
		} else {
			searchingRival.SetActive (false);
		}

		if (arrayListadoMyTCon.Size () > 0 || arrayListadoMyTNotCon.Size () > 0) {
			
		} else {
			myTurn.SetActive (false);
		}
		
		if (arrayListadoHsTCon.Size () > 0 || arrayListadoHsTNotCon.Size () > 0) {
			
		} else {
			hisTurn.SetActive (false);
		}
		
		if (arrayListadoCmtCon.Size () > 0 || arrayListadoCmtNotCon.Size () > 0) {
			
		} else {
			endedGames.SetActive (false);
		}
	}
	
	
	
	

	
	#region  Requests

	/// <summary>
	/// Entry point for every list refresh; marks a request as in flight so the timer and
	/// pull-to-refresh do not start another one.
	/// </summary>
	public void refreshPartidas(){

		refrescaPartidas = false;
		refrescando = true;
		lanzaRequestPartidas ();
	}
    /// <summary>
    /// Sends "gamesUserListRequest" for the current user. When sfsGame.idGame holds a game (not
    /// "-1"), that game id and its rival are sent as idGameOut and idRivalGameOut; both are then
    /// reset to "-1", so a game is reported only on the first request after it.
    /// </summary>
    public void lanzaRequestPartidas () {

		SFSObject obj = new SFSObject ();
		
		if(sfsGame.idGame != "-1") {
			obj.PutUtfString ("idRivalGameOut", sfsGame.idRivalUser);
			obj.PutUtfString ("idGameOut", sfsGame.idGame);
		} else {
			obj.PutUtfString ("idRivalGameOut", "-1");
			obj.PutUtfString ("idGameOut", "-1");
		}

		obj.PutUtfString ("idUser", sfsGame.idActualUser);
		sfm.sendSFSMessage ("gamesUserListRequest", obj, null);

        Debug.Log("------------------------------------  idRivalGameOut " + sfsGame.idRivalUser);
        Debug.Log("------------------------------------  idGameOut " + sfsGame.idGame);
        Debug.Log("------------------------------------  this.sfsGame.idGame " + sfsGame.idGame);
        Debug.Log("--gamesUserListRequest    <------------------------------------  gameType " + sfsGame.gameTypeListPartidas);

        sfsGame.idGame = "-1";
        sfsGame.idRivalUser = "-1";
	}


	#endregion

	#region Gestion listado partidas (vaciar/generar/cargar)
	/// <summary>
	/// Removes the "sin-partidas" placeholder and each ScriptPartidaLobbyNew entry from the ended,
	/// my-turn and rival-turn lists. DestroyImmediate takes them out in the same frame, so
	/// generarListado, running right after, does not add new entries beside ones still waiting for
	/// end-of-frame destruction.
	/// </summary>
	public void vaciarListados(){

        Debug.Log("++++++++++++++++++++++++++++++++++++++++++ vaciarListados +++++++++++++++++++++++++++++++++++++++++");

       

		if(endedGamesList.transform.Find("sin-partidas") != null){
			DestroyImmediate(endedGamesList.transform.Find("sin-partidas").gameObject);
		}
		ScriptPartidaLobbyNew[] partidasTerminadas = endedGamesList.GetComponentsInChildren<ScriptPartidaLobbyNew>();
		foreach(ScriptPartidaLobbyNew t in partidasTerminadas) {
			Debug.Log("------------------------------------------DESTROY " + t.name);
			DestroyImmediate(t.gameObject);
		}
		
		if(myTurnGamesList.transform.Find("sin-partidas") != null){
			DestroyImmediate(myTurnGamesList.transform.Find("sin-partidas").gameObject);
		}
		ScriptPartidaLobbyNew[] partidasMiTurno = myTurnGamesList.GetComponentsInChildren<ScriptPartidaLobbyNew>();
		foreach(ScriptPartidaLobbyNew t in partidasMiTurno) {
			Debug.Log("------------------------------------------DESTROY " + t.name);
			DestroyImmediate(t.gameObject);
		}
		
		if(hisTurnGamesList.transform.Find("sin-partidas") != null){
			DestroyImmediate(hisTurnGamesList.transform.Find("sin-partidas").gameObject);
		}
		ScriptPartidaLobbyNew[] partidasTurnoRival = hisTurnGamesList.GetComponentsInChildren<ScriptPartidaLobbyNew>();
		foreach(ScriptPartidaLobbyNew t in partidasTurnoRival) {
			Debug.Log("------------------------------------------DESTROY " + t.name);
			DestroyImmediate(t.gameObject);
		}

	}
	
	
	/// <summary>
	/// Removes, in place, each entry whose "gameType" differs from the lobby's type. The loop
	/// re-reads Size() and steps i back after a removal, so the element that shifts into slot i is
	/// also checked. Example for type "1": [1, 2, 1] removes index 1, retests index 1 (the last
	/// "1") and ends with [1, 1].
	/// </summary>
	public void revisarGameType(ISFSArray listado){
        

		int size = listado.Size ();

		for (int i = 0; i < listado.Size (); i++) {
            Debug.Log("SIZE " + listado.Size() + "   i" + i);
			if(listado.GetSFSObject(i).GetUtfString("gameType") != sfsGame.gameTypeListPartidas){
                Debug.Log("Borra elemento en la posicion "+i);
				listado.RemoveElementAt(i);
				i--;
			}
		}
	}
	
	
	
	
	/// <summary>
	/// Reads a list object into the fields and filters it to the current type; it builds the UI
	/// itself only for the cached list in _Start, because gamesUserListResponse rebuilds after
	/// caching.
	/// </summary>
	public void cargarPartidas(SFSObject listadoPartidas) {

        Debug.Log("---------------------------------------------------------- cargarPartidas ");

		timer = 0;
		
		// After the first response the current scroll position is saved here, before anything
		// changes, and restored once the rebuild is done.
		if(setScroll) {
			scrollHeight = background.GetComponent<RectTransform> ().localPosition.y;
		} 
		

		// The general flag only says a search exists; it is narrowed to the entry at this game
		// type's index, so a search for another game does not count here.
		isSearchingRival = listadoPartidas.GetBool ("searchingRival");
		if (isSearchingRival) {
			searchingRivalLobby = listadoPartidas.GetSFSArray ("searchingRivalLobby");
            isSearchingRival = searchingRivalLobby.GetSFSObject (int.Parse(sfsGame.gameTypeListPartidas)).GetBool ("isSearching");
            Debug.Log("-------------------------------------------------------------- **searchingRival " + isSearchingRival);
		}

		arrayListadoMyTCon = listadoPartidas.GetSFSArray ("myTCon");
		arrayListadoMyTNotCon = listadoPartidas.GetSFSArray ("myTNotCon");
		arrayListadoHsTCon = listadoPartidas.GetSFSArray ("hsTCon");
		arrayListadoHsTNotCon = listadoPartidas.GetSFSArray ("hsTNotCon");
		arrayListadoCmtCon = listadoPartidas.GetSFSArray ("cmCon");
		arrayListadoCmtNotCon = listadoPartidas.GetSFSArray ("cmNotCon");




        														revisarGameType(arrayListadoMyTCon);
                                                                revisarGameType(arrayListadoMyTNotCon);
                                                                revisarGameType(arrayListadoHsTCon);
                                                                revisarGameType(arrayListadoHsTNotCon);
                                                                revisarGameType(arrayListadoCmtCon);
                                                                revisarGameType(arrayListadoCmtNotCon);





        if (!esResponse) {
			resetPositions ();
			generarListado ();
		}
	}

    /// <summary>
    /// Handles a fresh list from the server; esResponse is set first so cargarPartidas does not
    /// build and resetPositions clears the old entries.
    /// </summary>
    public void gamesUserListResponse(SFSObject obj)
    {
        Debug.Log("--------------------------------------------------------> gamesUserListResponse   ");
		esResponse = true;

		cargarPartidas (obj);
		
		// Stores the object as this type's cached list, which _Start shows at once the next time
		// this lobby opens.
		switch (sfsGame.gameTypeListPartidas) {
		case "0":
            Debug.Log("AH");
            sfsGame.listadoPartidasAhorcado = obj;
			break;
		case "1":
			sfsGame.listadoPartidasC4 = obj;
			break;
		case "2":
            Debug.Log("PPT");
            sfsGame.listadoPartidasPPT = obj;
			break;
		case "3":
			sfsGame.listadoPartidasDomino = obj;
			break;
		case "4":
			sfsGame.listadoPartidasBillar = obj;
			break;
		case "5":
			sfsGame.listadoPartidasParchis = obj;
			break;
		case "6":
			sfsGame.listadoPartidasAjedrez = obj;
			break;
		}
		
		resetPositions ();
		generarListado ();

		RectTransform rt =  background.GetComponent<RectTransform> ();

        Debug.Log("scroll" + setScroll);
		// Puts background back at the y saved in cargarPartidas so the reload does not jump the
		// view; skipped on the first response because nothing was saved yet.
		if (setScroll) {
            rt.localPosition = new Vector3(rt.localPosition.x, scrollHeight, rt.localPosition.z);
		}
        Debug.Log("SET SCROLLHEIGHT = " + scrollHeight);

        setScroll = true;
	}



	/// <summary>
	/// Fills each non-empty section from the filtered arrays, caps the ended games, sets the button
	/// states and ends the refresh by clearing refrescando and bloqueado.
	/// </summary>
	public void generarListado() {

        Debug.Log("++++++++++++++++++++++++++++++++++++++++++ generarListado +++++++++++++++++++++++++++++++++++++++++");
        Debug.Log("++++++++++++++++++ arrayListadoMyTCon.Size () " + arrayListadoMyTCon.Size());
        Debug.Log("++++++++++++++++++ arrayListadoMyTNotCon.Size () " + arrayListadoMyTNotCon.Size());
        Debug.Log("++++++++++++++++++ arrayListadoHsTCon.Size () " + arrayListadoHsTCon.Size());
        Debug.Log("++++++++++++++++++ arrayListadoHsTNotCon.Size () " + arrayListadoHsTNotCon.Size());
        Debug.Log("++++++++++++++++++ arrayListadoCmtCon.Size () " + arrayListadoCmtCon.Size());
        Debug.Log("++++++++++++++++++ arrayListadoCmtNotCon.Size () " + arrayListadoCmtNotCon.Size());
        Debug.Log("+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
		

		scrollLobby.enabled = true;
		
		commonLobbyFunctions.gameType = sfsGame.gameTypeListPartidas; 
		
		/*  MIS TURNOS  */
		if (arrayListadoMyTCon.Size () > 0 || arrayListadoMyTNotCon.Size () > 0) {
			commonLobbyFunctions.createGamesList (myTurnGamesList, arrayListadoMyTCon, arrayListadoMyTNotCon, "myTurn");
			myTurn.SetActive (true);
		}
		
		/*  TURNOS DEL RIVAL  */
		if (arrayListadoHsTCon.Size () > 0 || arrayListadoHsTNotCon.Size () > 0) {
			commonLobbyFunctions.createGamesList (hisTurnGamesList, arrayListadoHsTCon, arrayListadoHsTNotCon, "hisTurn");
			hisTurn.SetActive (true);
		}
		
		/*  TERMINADAS  */
		int tamCmCon = arrayListadoCmtCon.Size ();
		int tamCmNotCon = arrayListadoCmtNotCon.Size ();
		totalTerminadas = tamCmCon + tamCmNotCon;
		
		// Connected ended games fill the cap first, and not-connected ones get the rest. Example
		// with cap 6: 4 and 5 become 4 and 2; 7 and 3 become 6 and 0; 2 and 3 stay 2 and 3 because
		// 3 is under the 4 free slots.
		if (totalTerminadas > 0) {
			endedGames.SetActive (true);

			if(tamCmCon >= maxTerminadas) {
				tamCmCon = maxTerminadas;
				tamCmNotCon = 0; 
			} else if(tamCmNotCon > 0 && tamCmNotCon >= (maxTerminadas - tamCmCon)) {
				tamCmNotCon = maxTerminadas - tamCmCon; 
			}

			SFSArray arrCon = new SFSArray ();
			for (int m = 0; m < tamCmCon; m++) {
				arrCon.AddSFSObject (arrayListadoCmtCon.GetSFSObject (m));
            }

			SFSArray arrNotCon = new SFSArray ();
			for (int n = 0; n < tamCmNotCon; n++) {
				arrNotCon.AddSFSObject (arrayListadoCmtNotCon.GetSFSObject (n));
            }
			
			commonLobbyFunctions.createGamesList(endedGamesList, arrCon, arrNotCon, "terminadas");
		}

		// totalTerminadas counts every ended game before the cap, so "see all" appears only when
		// some were left out; e.g. 9 ended with a cap of 6 shows it.
		if (totalTerminadas <= maxTerminadas) {
			btnVerTodas.SetActive (false);
		} else {
			btnVerTodas.SetActive (true);
		}
		
		imgBtnNewGameRealTime.color = new Color (1, 1, 1, 1);
		// The deferred-game button stays dimmed while a rival search is running, matching the
		// check in newGameDeferred.
		if (isSearchingRival) {
			imgBtnNewGameDeferred.color = new Color (1, 1, 1, 0.5f);
		} else {
			imgBtnNewGameDeferred.color = new Color (1, 1, 1, 1);
		}
		
		refrescando = false;
		bloqueado = false;
	}
	
	#endregion



	/// <summary>
	/// Opens a game that has not ended: stops the auto refresh, copies the game and rival data into
	/// sfsGame and asks to join the room for its type. The scene load happens later in that type's
	/// join callback, using sceneToLoad set here; type "4" sends nothing.
	/// </summary>
	public void clickPartida(ScriptPartidaLobbyNew p){
        Debug.Log("***click " + p.name);
		if(p.status != "ended") {
			stopRefresh = true;
			sfsGame.isRivalConnected = p.rivalConnected; 
			sfsGame.idGame = p.idGame.ToString();
			sfsGame.idGame2 = p.idGame.ToString();
			sfsGame.gameType = p.gameType;
			sfsGame.gameMode = p.gameMode;
			sfsGame.nameRivalUser = p.nameRival;
			sfsGame.idRivalUser = p.idRival;

			SFSObject obj = new SFSObject ();
			obj.PutUtfString("idUser",sfsGame.idActualUser);
			obj.PutUtfString("idGame",sfsGame.idGame);
			      
			
			switch(p.gameType) {
				case "0": sfm._roomToJoin = "ahorcadoGame"; sfm.smartFox.Send (new JoinRoomRequest ("ahorcadoGame")); sceneToLoad = "AhorcadoScene"; break;
				case "1": sfm._roomToJoin = "conecta4Game"; sfm.smartFox.Send (new JoinRoomRequest ("conecta4Game")); sceneToLoad = "C4Scene"; break;
				case "2": sfm._roomToJoin = "pptGame"; sfm.smartFox.Send (new JoinRoomRequest ("pptGame")); sceneToLoad = "PPTScene"; break;
				case "3": sfm._roomToJoin = "dominoGame"; sfm.smartFox.Send (new JoinRoomRequest ("dominoGame")); sceneToLoad = "DominoScene"; break;
				case "4": break;
				case "5": sfm._roomToJoin = "parchisGame"; sfm.smartFox.Send (new JoinRoomRequest ("parchisGame")); sceneToLoad = "ParchisScene"; break;	
				case "6": sfm._roomToJoin = "ajedrezGame"; sfm.smartFox.Send (new JoinRoomRequest ("ajedrezGame")); sceneToLoad = "AjedrezScene"; break;
			}
		}
	}

	
	/// <summary>
	/// Scroll callback for pull-to-refresh. Example: scrollHeight 400 and background now at 200
	/// gives 200 &gt; 150, so refrescaPartidas and bloqueado are set; nothing happens while a
	/// rebuild or a refresh is already running.
	/// </summary>
	public void changeScroll(Vector2 v){
        currentBgPos = background.GetComponent<RectTransform> ().localPosition.y;
		if (scrollHeight - currentBgPos > 150 && !bloqueado && !refrescando) {
			bloqueado = true;
			refrescaPartidas = true;
		}
	}
	

	
	/// <summary>
	/// Opens the setup panel for this lobby's game in real-time mode; clicks are ignored while the
	/// lists are blocked.
	/// </summary>
	public void newGameRealTime(){
		Debug.Log ("-------------------------------------------------------newGameRealTime");
		if (!bloqueado) {
            sfsGame.gameMode = "realTime";
            sfsGame.gameType = sfsGame.gameTypeListPartidas;
            switch(sfsGame.gameTypeListPartidas){
                case "0": panelAhorcado.SetActive(true); break; 
                case "1": panelC4.SetActive(true); break; 
                case "2": panelPPT.SetActive(true); break;
                case "3": panelDomino.SetActive(true); break;
                case "4": break;
                case "5": panelParchis.SetActive(true); break;
                case "6": panelAjedrez.SetActive(true); break;
            }
		}
	}

	/// <summary>
	/// Same as newGameRealTime in deferred mode, but also refused while a rival search is running,
	/// and it logs an analytics event per game.
	/// </summary>
	public void newGameDeferred(){
		Debug.Log ("-------------------------------------------------------newGameDeferred");
		if (!isSearchingRival && !bloqueado) {
            sfsGame.gameMode = "deferred";
            sfsGame.gameType = sfsGame.gameTypeListPartidas;
            switch(sfsGame.gameTypeListPartidas){
                case "0": logAnalyticsEventUSERACTION("NEW_AHORCADO"); panelAhorcado.SetActive(true); break; 
                case "1": logAnalyticsEventUSERACTION("NEW_CONECTA4"); panelC4.SetActive(true); break; 
                case "2": logAnalyticsEventUSERACTION("NEW_PPT"); panelPPT.SetActive(true); break;
                case "3": logAnalyticsEventUSERACTION("NEW_DOMINO"); panelDomino.SetActive(true); break;
                case "4": break;
                case "5": logAnalyticsEventUSERACTION("NEW_PARCHIS"); panelParchis.SetActive(true); break;
                case "6": logAnalyticsEventUSERACTION("NEW_AJEDREZ"); panelAjedrez.SetActive(true); break;
            }
		}
	}

	public void clickVerTodas(){
		Application.LoadLevel ("PartidasTerminadasNewScene");
	}


	
	/// <summary>
	/// Opens the confirm dialog only if there are ended games; scrolling is disabled until the
	/// dialog closes.
	/// </summary>
	public void clickBorrarTodasTerminadas(){
        Debug.Log(":::::::::::::::::::::::: clickBorrarTodasTerminadas ::::::::::::::::::::::::::");
		if (totalTerminadas > 0) {
			idGameBorrarAbandonar = "-1";
			gameTypeBorrarAbandonar = sfsGame.gameTypeListPartidas;
			actionBorrarAbandonar = "deteleAllFinishedGamesByType";
			panelDialogBorrarAbandonar.SetActive(true);
			panelDialogBorrarAbandonar.GetComponentInChildren<Text>().text = "¿Quieres eliminar todas las partidas terminadas?";
			scrollLobby.enabled = false;
		}
	}

	/// <summary>
	/// Sends the pending action, which also clears the pending fields, then closes the dialog and
	/// re-enables scrolling.
	/// </summary>
	public void clickAceptarBorrarAbandonar(){
		leaveDeleteGameRequest(idGameBorrarAbandonar, gameTypeBorrarAbandonar, actionBorrarAbandonar);
		panelDialogBorrarAbandonar.SetActive(false);
		scrollLobby.enabled = true;
	}

	/// <summary>
	/// Leaves the pending fields as they are; the next dialog opening overwrites them.
	/// </summary>
	public void clickCancelarBorrarAbandonar(){
		panelDialogBorrarAbandonar.SetActive(false);
		scrollLobby.enabled = true;
	}

	#region Gestion de partidas
	/// <summary>
	/// Sends "leaveDeleteGameRequest" with the given values. An action containing "leave" in any
	/// letter case also logs an analytics event. The pending dialog fields are cleared after
	/// sending, whichever caller it came from.
	/// </summary>
	public void leaveDeleteGameRequest(string idGame, string gameType, string action) {

		if(action.ToLower().Contains("leave")) {
			logAnalyticsEventUSERACTION("ABANDONAR_" + getGameNameById());
		}

		Debug.Log ("************ LANZAMOS leaveDeleteGameRequest ***************");
		Debug.Log ("idUser " + sfsGame.idActualUser);
		Debug.Log("idGame " + idGame);
		Debug.Log("gameType " + gameType);
		Debug.Log("action " + action);
		
		SFSObject obj = new SFSObject ();
		obj.PutUtfString("idUser",sfsGame.idActualUser);
		obj.PutUtfString("idGame",idGame);
		obj.PutUtfString("gameType",gameType);
		obj.PutUtfString("action",action);
		
		sfm.sendSFSMessage("leaveDeleteGameRequest",obj,null);
		idGameBorrarAbandonar = string.Empty;
		gameTypeBorrarAbandonar = string.Empty;
		actionBorrarAbandonar = string.Empty;
	}
	#endregion
     

    


	/// <summary>
	/// Back button handler; returns to the main lobby scene.
	/// </summary>
	public void pushBack(){
		Application.LoadLevel("LobbyNewScene");
	}





	/// <summary>
	/// Shows the "rival has entered" panel, unless panelInfo is already open, in which case the
	/// whole response is ignored and sfsGame is left unchanged.
	/// </summary>
	protected void userInGameResponse(SFSObject resp) {
		if (!panelInfo.activeInHierarchy) {
			Debug.Log ("**********USER IN GAME");
			sfsGame.nameRivalUser = resp.GetUtfString ("nameRival");
			sfsGame.idRivalUser = resp.GetUtfString ("idRival");
			sfsGame.idGame = resp.GetInt ("idGame").ToString();
			sfsGame.idGame2 = resp.GetInt ("idGame").ToString();
			sfsGame.gameType = resp.GetInt ("gameType").ToString();

			// Only type "3" reads "idUserReparte"; every other type stores "-1".
			if (sfsGame.gameType == "3") {
				sfsGame.idUserReparte = resp.GetUtfString ("idUserReparte");
			} else {
				sfsGame.idUserReparte = "-1";
			}

			string gameDir = "Main";
			string msg = sfsGame.nameRivalUser + " ha entrado en el ";

			// Selects the icon folder and the game name appended to the message; type "4" keeps
			// the "Main" folder and adds no name.
			switch (sfsGame.gameType) {
			case "0":
			 	gameDir = "Ahorcado";
				msg += "ahorcado";
				break;
			case "1":
			 	gameDir = "C4";
				msg += "conecta4";
				break;
			case "2":
			 	gameDir = "PPT";
				msg += "piedra, papel, tijera";
				break;
			case "3":
			 	gameDir = "Domino";
				msg += "domino";
				break;
			case "4":
			 	
				break;
			case "5":
			 	gameDir = "Parchis";
				msg += "parchis";
				break;
			case "6":
				msg += "ajedrez";
			 	gameDir = "Ajedrez";
				break;
			}
					
			panelRivalInGameIcon.GetComponent<Image>().sprite = Resources.Load("Textures/" + gameDir + "/gameIcoLobby", typeof(Sprite)) as Sprite;
			panelRivalInGameText.GetComponent<Text>().text = msg;
		
			panelRivalInGame.SetActive(true);
		} 

	}

	//PANTALLA PARA USUARIO RIVAL
	protected void newUserGameInfoResponse(SFSObject resp) {
		// Shows the "rival found" panel with the same sfsGame updates and type mapping as
		// userInGameResponse, but without the panelInfo check, so it always overwrites sfsGame and
		// opens the panel.
		Debug.Log("**********NEW USER GAME INFO RESPONSE");
		sfsGame.nameRivalUser = resp.GetUtfString("nameRival");
		sfsGame.idRivalUser = resp.GetUtfString("idRival");
		sfsGame.idGame = resp.GetInt("idGame").ToString();
		sfsGame.idGame2 = resp.GetInt("idGame").ToString();
		sfsGame.gameType = resp.GetInt("gameType").ToString();

		if (sfsGame.gameType == "3") {
			sfsGame.idUserReparte = resp.GetUtfString("idUserReparte");
		} else {
			sfsGame.idUserReparte = "-1";
		}

		string gameDir = "Main";
		string msg = "Rival encontrado para ";
		
		switch (sfsGame.gameType) {
		case "0":
		 	gameDir = "Ahorcado";
			msg += "ahorcado";
			break;
		case "1":
		 	gameDir = "C4";
			msg += "conecta4";
			break;
		case "2":
		 	gameDir = "PPT";
			msg += "piedra, papel, tijera";
			break;
		case "3":
		 	gameDir = "Domino";
			msg += "domino";
			break;
		case "4":
		 	
			break;
		case "5":
		 	gameDir = "Parchis";
			msg += "parchis";
			break;
		case "6":
			msg += "ajedrez";
		 	gameDir = "Ajedrez";
			break;
		}
		
		panelInfoGameIcon.GetComponent<Image>().sprite = Resources.Load("Textures/" + gameDir + "/gameIcoLobby", typeof(Sprite)) as Sprite;
		panelInfoText.GetComponent<Text>().text = msg;
		panelInfoTitle.GetComponent<Text>().text = "!Nueva Partida!";
		panelInfo.SetActive(true);
	}
}
