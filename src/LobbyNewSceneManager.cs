/*
 * Drives the lobby scene that lists the user's matches, fed by a SmartFox extension message.
 * lanzaRequestPartidas sends the request and the reply arrives in gamesUserListResponse.
 * cargarPartidas copies the reply's arrays into fields, resetPositions clears old entries and
 * draws the searching-rival boxes, and generarListado fills the my-turn, his-turn, connected-user
 * and ended sections through the shared ScriptCommonLobbyFunctions instance. _Update repeats the
 * request every timerMax seconds while no rebuild is under way, and a list cached in sfsGame lets
 * the scene draw at once on connect, before a fresh reply comes. Clicking a match stores its
 * details in sfsGame, joins the matching room and records the scene that the per-game join handler
 * loads; the other handlers show notices, open new-game lobbies or send leave and delete requests.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Util;

public class LobbyNewSceneManager : SceneManager
{
    private Text ConnectingServer;
    
    /// <summary>
    /// Checked in _Update; cargarPartidas resets timer to zero, so the interval counts from the
    /// last load rather than the last request.
    /// </summary>
    private float timerMax=15f; // tiempo para hacer el refresh
  
    private int numGames=0;
    private int numMyTurnGames=0;
    
    ScriptPartidaLobbyNew scriptPartidaLobby;
    public Transform BoxLobbySearchingRival;

    public GameObject searchingRival;
    public GameObject searchingRivalTitle;
    public GameObject searchingRivalList;

    public GameObject background;

    public GameObject gamesList;

    public GameObject myTurnGames;
    public GameObject myTurnGamesTitle;
    public GameObject myTurnGamesList;

    public GameObject hisTurnGames;
    public GameObject hisTurnGamesTitle;
    public GameObject hisTurnGamesList;

    public GameObject conectedUsersGames;
    public GameObject conectedUsersGamesTitle;
    public GameObject conectedUsersGamesList;

    public GameObject endedGames;
    public GameObject endedGamesTitle;
    public GameObject endedGamesList;

    public GameObject publi;
    public GameObject publiTitle;
    public GameObject publiList;

    public GameObject panelCargandoPartidas;
    public GameObject panelConectionLost;
    public GameObject panelDialogBorrarAbandonar;
    GameObject t;
    public GameObject btnVerTodas;

    public GameObject panelInfo;
    public GameObject panelInfoGameIcon;
    public GameObject panelInfoText;
    public GameObject panelInfoTitle;

    public GameObject panelRivalInGame;
    public GameObject panelRivalInGameText;
    
    public GameObject panelRivalInGameIcon;

    /// <summary>
    /// Each Con/NotCon pair holds the last loaded entries for one section, split by whether the
    /// rival is connected. They stay null until the first cargarPartidas, and resetPositions and
    /// generarListado call Size on them directly.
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
    /// Users from the reply's usersConnectedSerchingRival array; the connected-users section is
    /// shown only when it has entries.
    /// </summary>
    private ISFSArray arrayConnectedSearchingRival;
    /// <summary>
    /// Assigned only when the reply's searchingRival flag is true; otherwise it keeps the previous
    /// value, which resetPositions then does not read.
    /// </summary>
    private ISFSArray searchingRivalLobby;

    /// <summary>
    /// Raised by changeScroll when the list is pulled down; every request or response that starts a
    /// rebuild clears it.
    /// </summary>
    public bool refrescaPartidas = false;
    /// <summary>
    /// True from refreshPartidas, connectedToSmartfox or a reply until generarListado finishes;
    /// while set, neither the timer nor the pull gesture starts another refresh.
    /// </summary>
    public bool refrescando = false;
    /// <summary>
    /// Latched by changeScroll so one pull raises refrescaPartidas only once; generarListado
    /// releases it.
    /// </summary>
    public bool bloqueado = false;
    private bool isSearchingRival = false;

    /// <summary>
    /// False while the cached list is drawn on connect, so cargarPartidas builds the sections
    /// itself. True once a server reply arrives, so cargarPartidas skips building and
    /// resetPositions empties the old entries first.
    /// </summary>
    private bool esResponse=false;
    
    private bool mismoArray=false;

    /// <summary>
    /// Stays false until the first server reply has been drawn. After that, each reload saves the
    /// background's y position before rebuilding and restores it afterwards, so a refresh keeps the
    /// user's scroll place.
    /// </summary>
    private bool setScroll = false;

    
    /// <summary>
    /// Set by clickPartida; once set, the timed refresh does not run again in this scene.
    /// </summary>
    private bool stopRefresh = false;

    private float timer = 0f;

    private float currentBgPos = 0f;  
    /// <summary>
    /// Background y saved before a rebuild; changeScroll measures the pull distance from it.
    /// </summary>
    private float scrollHeight=0f;

	public string idGameBorrarAbandonar = "";
    public string gameTypeBorrarAbandonar = "";
    public string actionBorrarAbandonar = "";

    private int totalTerminadas = 0;
    /// <summary>
    /// At most this many ended matches go into the lobby list; a larger total turns on btnVerTodas.
    /// </summary>
    private int maxTerminadas = 6;

    /// <summary>
    /// Texture folder per game type code, filled in _Start. Index i is the same code used by the
    /// gameType switches below, from 0 to 6.
    /// </summary>
    String [] carpetaImg = new String[7]{"", "", "", "", "", "", ""};
    
    ScrollLobbyNew scrollLobby;
	
    ScriptCommonLobbyFunctions commonLobbyFunctions;

    private string textConectionLost = "";

    private static int BACKGROUND_INI_HEIGHT = 2580;


    /// <summary>
    /// Shares this scene's list containers with the ScriptCommonLobbyFunctions singleton, whose
    /// createGamesList fills them, then sends the first list request. When SmartFox is already
    /// connected it also runs connectedToSmartfox, which draws any list cached in sfsGame straight
    /// away.
    /// </summary>
    protected override void _Start ()
    {   
        stopRefresh = false;
        
        sfm._roomToJoin = "game";
        
     	Debug.Log ("LOBBY CONTROLLER-------------------------------------------------------------------------");


        commonLobbyFunctions = ScriptCommonLobbyFunctions.instance; 
        commonLobbyFunctions.background = this.background;
        commonLobbyFunctions.gamesList = this.gamesList;
        commonLobbyFunctions.myTurnGamesTitle = this.myTurnGamesTitle; 
        commonLobbyFunctions.myTurnGamesList = this.myTurnGamesList;
        commonLobbyFunctions.hisTurnGamesTitle = this.hisTurnGamesTitle;
        commonLobbyFunctions.hisTurnGamesList = this.hisTurnGamesList;
        commonLobbyFunctions.conectedUsersGamesTitle = this.conectedUsersGamesTitle;
        commonLobbyFunctions.conectedUsersGamesList = this.conectedUsersGamesList;
        commonLobbyFunctions.endedGamesTitle = this.endedGamesTitle;
        commonLobbyFunctions.endedGamesList = this.endedGamesList;
        commonLobbyFunctions.idActualUser = sfsGame.idActualUser;

        // Resets the game type to -1 on entering the lobby; clickVerTodas sets the same value.
        sfsGame.gameType = "-1";

        carpetaImg[0] = "Ahorcado";
        carpetaImg[1] = "C4";
        carpetaImg[2] = "PPT";
        carpetaImg[3] = "Domino";
        carpetaImg[4] = "Billar";
        carpetaImg[5] = "Parchis";
        carpetaImg[6] = "Ajedrez";

        // Needs a GameObject named Canvas that carries ScrollLobbyNew. generarListado and the
        // delete dialog switch its enabled flag.
        scrollLobby = GameObject.Find ("Canvas").GetComponent<ScrollLobbyNew>();
        
        panelConectionLost.SetActive(false);
        btnVerTodas.SetActive(false);

        Debug.Log("********this.sfsGame.listadoPartidas " + this.sfsGame.listadoPartidas);

        this.setScroll = false;
        // Goes through refreshPartidas so refrescando is set and _Update does not fire another
        // request before the reply.
        refreshPartidas();

        if ( sfm.smartFox.IsConnected ){
            connectedToSmartfox();
        }
    }

    /// <summary>
    /// Adds the frame time to timer. Every timerMax seconds (15 by default) it restarts the count
    /// and requests the list again, unless a rebuild is in progress, the connection is down or a
    /// match has been opened.
    /// </summary>
    protected override void _Update(){

        this.timer += Time.deltaTime;

        if ( this.timer >= this.timerMax ) {
            this.timer = 0f;
            Debug.Log("timer * * * ** * * * ** * * ");

            if ( !this.refrescando && sfm.smartFox.IsConnected && !this.stopRefresh ) {
                this.refreshPartidas();
            }           

        }

        // GetKey stays true while the key is held, so the label is rewritten on every frame the
        // key is down; pushBack writes the same text.
        if ( Input.GetKeyDown( KeyCode.Escape ) || Input.GetKey( KeyCode.Escape ) ) {

            if ( panelConectionLost.GetComponentInChildren<Text>() != null ){
                panelConectionLost.GetComponentInChildren<Text>().text = "PULSADO BOTON ATRAS";
            }
        
        }
    }

    protected override void hideErrorMessages(){
        Debug.Log("hideErrors");
    }

    /// <summary>
    /// If an earlier visit cached a list, draws it at once (esResponse false makes cargarPartidas
    /// build the sections) and asks setTimer to call lanzaRequestPartidas after one second for
    /// fresh data. On the first visit it only sends the request.
    /// </summary>
    protected override void connectedToSmartfox ()
    {   
        Debug.Log("CONECTADO A SFX");

        this.refrescaPartidas = false;
        // Blocks the timed and pull refresh until generarListado finishes.
        this.refrescando = true;

        panelConectionLost.SetActive(false);

        if ( this.sfsGame.listadoPartidas != null ) {
            esResponse = false;
            cargarPartidas( this.sfsGame.listadoPartidas );
            setTimer(1f, "lanzaRequestPartidas");
        } else {
            Debug.Log("----------------------------- ENTRA POR PRIMERA VEZ");
            lanzaRequestPartidas(); 
        }
    }

    protected override void userConnexion(SFSObject datosConexion){ 
    	Debug.Log("Se ha conectado/desconectado un usuario a la suite");
    }

   
    /// <summary>
    /// Sends a new list request directly, without setting refrescando as refreshPartidas does.
    /// </summary>
    protected void reloadGameList(SFSObject datosConexion){ 
        Debug.Log("RELOAD GAME LIST <------------------------------------------");
        lanzaRequestPartidas();  
    }

    /// <summary>
    /// Shows the connection-lost panel with a reconnecting message; connectedToSmartfox hides the
    /// panel again.
    /// </summary>
    protected override void connectionLost(){
    	Debug.Log("Se ha desconectado smartfox");


        // resetPositions reads the last loaded arrays, so it runs only once cargarPartidas has
        // loaded them.
        if (arrayListadoMyTCon != null)
            resetPositions();
        
        panelConectionLost.SetActive(true);

        textConectionLost = "Se ha perdido la conexión con el servidor.\nReconectando... ";
        panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;
    }

    /// <summary>
    /// Leaves the panel up with a final message; nothing in this class hides it afterwards.
    /// </summary>
    protected override void maxReconnectTimes(){
    	Debug.Log("***********************************maxReconnectTimes");

        panelConectionLost.SetActive(true);

        textConectionLost = "Lo sentimos, no podemos reconectar con el servidor.\nEntra mas tarde";
        panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;
    }

    /// <summary>
    /// Only rewrites the connection panel's label; it does not navigate anywhere.
    /// </summary>
    public void pushBack(){
        if ( panelConectionLost.GetComponentInChildren<Text>() != null ){
            panelConectionLost.GetComponentInChildren<Text>().text = "PULSADO BOTON ATRAS";
        }
    }

    protected void moveResponse(){

    }

    protected void roundEND(){

    }

    protected void gameEND(){

    }

    protected void inGame()
	{
       	
    }

		#region ENTRAR EN LA SALA DE JUEGO
	/// <summary>
	/// Forwards the connected event to whatever object sfm holds as the current scene, using
	/// Unity's SendMessage.
	/// </summary>
	protected void gameRoomJoin()
	{
    	sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
    }
	
    /// <summary>
    /// Each per-game join handler loads sceneToLoad, which clickPartida set when it sent the
    /// matching JoinRoomRequest.
    /// </summary>
    protected void ahorcadoGameRoomJoin()
    {   
        Application.LoadLevel(sceneToLoad);
    }

    protected void conecta4GameRoomJoin()
	{   
        Debug.Log("???¿¿¿"+sceneToLoad);
        Application.LoadLevel(sceneToLoad);
    }
	
    protected void pptGameRoomJoin()
	{
        Application.LoadLevel(sceneToLoad);
    }

    protected void parchisGameRoomJoin()
    {
        Application.LoadLevel(sceneToLoad);
    }

    protected void dominoGameRoomJoin()
	{   
        Application.LoadLevel(sceneToLoad);
    }

    protected void ajedrezGameRoomJoin()
    {   
        Application.LoadLevel(sceneToLoad);
    }
    #endregion
	
	#region SALIR DE LA SALA DE JUEGO
	/// <summary>
	/// The exit handlers only log; the lobby takes no action when a user leaves a game room.
	/// </summary>
	protected void gameRoomExit(string userName){
    	Debug.Log("gameRoomExit");
    }
    protected void ahorcadoGameRoomExit(string userName){
    	Debug.Log("ahorcadoGameRoomExit");
    }
    protected void conecta4GameRoomExit(){
    	Debug.Log("conecta4GameRoomExit");
    }
    protected void pptGameRoomExit(string userName){
    	Debug.Log("pptGameRoomExit");
    }
    protected void parchisGameRoomExit(string userName){
        Debug.Log("parchisGameRoomExit");
    }
    protected void dominoGameRoomExit(string userName){
    	Debug.Log("dominoGameRoomExit");
    }
    protected void ajedrezGameRoomExit(string userName){
        Debug.Log("ajedrezGameRoomExit");
    }
    #endregion
	
	/// <summary>
	/// Prepares the view for generarListado. It shows or hides the searching-rival box, empties old
	/// entries when the data came from a server reply, creates one box per game in which the user
	/// is searching for a rival, and hides the three match sections so that generarListado can turn
	/// on only those with entries. It needs the arrays loaded by cargarPartidas, and needs
	/// searchingRivalLobby whenever isSearchingRival is set.
	/// </summary>
	public void resetPositions(){
		
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++ resetPositions +++++++++++++++++++++++++++++++++++++++++");
        
        int totalHeight = 0;    

        RectTransform bgRT = background.GetComponent<RectTransform>();

        if ( this.isSearchingRival ) {

            totalHeight -= 73; // sumamos la posicion inicial del titulo y del recuadro
            searchingRival.SetActive(true);

            int rcSize = this.searchingRivalLobby.Size();
            for ( int i = 0; i < rcSize; i++ ) {
            }

        } else {
            searchingRival.SetActive(false);
        }

        // Only loads driven by a reply clear the lists; the cached load on connect builds into the
        // new scene's empty lists.
        if ( this.esResponse ) {
            vaciarListados();
        } 

        if ( this.isSearchingRival ) {

            int rcSize = this.searchingRivalLobby.Size();

            int totalSearching = 0;

            // The entry's position selects the carpetaImg folder, so entry i is treated as game
            // type i, and the array must have at most seven entries.
            for ( int i = 0; i < rcSize; i++ ) {
                
                if ( this.searchingRivalLobby.GetSFSObject(i).GetBool("isSearching") ) {

                    GameObject w = Instantiate(BoxLobbySearchingRival.gameObject);
                    w.GetComponent<ScriptWaitingRival>().gameIcon.sprite = Resources.Load<Sprite>("Textures/" + carpetaImg[i] + "/gameIcoLobby");
                    
                    Text timeLeft = w.GetComponent<ScriptWaitingRival>().timeLeft;

                    timeLeft.text = "Caduca en ";

                    // Remaining time is maxTimeSearching minus the entry's time, at 3600 per hour.
                    // Example: 5400 gives hours = 1, then round((1.5 - 1) * 60) = 30, so the label
                    // reads Caduca en 1h 30m. A value under 3600 gives hours = 0, and the label
                    // stays Caduca en with no figures.
                    long mst = sfsGame.maxTimeSearching - searchingRivalLobby.GetSFSObject(i).GetLong("time");
                    long hours = (long)Math.Floor(mst/3600.0);
                    
                    if ( hours > 0 ) {
                        timeLeft.text = timeLeft.text  + hours.ToString() + "h ";
                        mst = (long)Math.Round((mst/3600.0 - hours) * 60);
                            if ( mst > 0 ) {
                                timeLeft.text = timeLeft.text + mst.ToString() + "m";
                            }
                    }

                    RectTransform rt = w.GetComponent<RectTransform>();	
                    // Passing false to SetParent keeps the prefab's local layout instead of its
                    // world position; the scale is then forced back to 1.
                    w.transform.SetParent(searchingRivalList.transform, false);
                    w.transform.localScale = new Vector3(1, 1, 1);
                    // Names the box after its folder, for example searchingC4.
                    w.name = "searching" + carpetaImg[i];
                
                    totalHeight -= 164;
                    totalSearching++;
                }

            }
            
            totalHeight -= 22;

        }

        // Hides all three sections; the checks below can only hide them again, and generarListado
        // shows the ones that have entries.
        myTurnGames.SetActive(false);
        hisTurnGames.SetActive(false);
        endedGames.SetActive(false);

        if ( arrayListadoMyTCon.Size() > 0 || arrayListadoMyTNotCon.Size() > 0 ){
        	Debug.Log("arrayListadoMyTCon > 0");
            
        } else {
            myTurnGames.SetActive(false);
        }

        if ( arrayListadoHsTCon.Size() > 0 || arrayListadoHsTNotCon.Size() > 0 ){

        } else {
			hisTurnGames.SetActive(false);
		}

        if (arrayListadoCmtCon.Size() > 0 || arrayListadoCmtNotCon.Size() > 0 ){
        	
        } else {
			endedGames.SetActive(false);
		}

	}

    /// <summary>
    /// Marks a rebuild as under way before sending, so neither the timer nor a pull sends a second
    /// request while this one is pending.
    /// </summary>
    public void refreshPartidas(){

        	Debug.Log("REFRESH PARTIDAS");

            this.refrescaPartidas = false;
            this.refrescando = true;
            
        	lanzaRequestPartidas();
	}

	/// <summary>
	/// Sends gamesUserListRequest with the user id, plus the id and rival of the game the user has
	/// just returned from when sfsGame.idGame is set. Example: idGame 42 sends idGameOut 42 with
	/// its rival; idGame -1 sends -1 for both.
	/// </summary>
	public void lanzaRequestPartidas(){
        
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++ lanzaRequestPartidas");

		Debug.Log("------------------------------------  idRivalGameOut " + sfsGame.idRivalUser );
        Debug.Log("------------------------------------  idGameOut " + sfsGame.idGame );
        Debug.Log("------------------------------------  this.sfsGame.idGame " + this.sfsGame.idGame );

        Debug.Log("--gamesUserListRequest    <------------------------------------");	
        SFSObject obj = new SFSObject();
		if ( this.sfsGame.idGame != "-1" ){
        	obj.PutUtfString("idRivalGameOut", this.sfsGame.idRivalUser);
			obj.PutUtfString("idGameOut", this.sfsGame.idGame);
		} else {
			obj.PutUtfString("idRivalGameOut", "-1");
			obj.PutUtfString("idGameOut", "-1");
		} 

        obj.PutUtfString("idUser", sfsGame.idActualUser);
        sfm.sendSFSMessage("gamesUserListRequest", obj, null);

		// Clears both ids after sending, so the returned game is reported only in the first
		// request after the user leaves it.
		this.sfsGame.idGame = "-1";
        this.sfsGame.idRivalUser = "-1";

	}

    /// <summary>
    /// Removes every generated child: waiting-rival boxes from the searching and connected lists,
    /// and the sin-partidas placeholder plus match entries from the ended, my-turn and his-turn
    /// lists. DestroyImmediate removes them at once, before generarListado adds new entries in the
    /// same call chain.
    /// </summary>
    public void vaciarListados(){

        Debug.Log("++++++++++++++++++++++++++++++++++++++++++ vaciarListados +++++++++++++++++++++++++++++++++++++++++");

        foreach (ScriptWaitingRival waitingRival in this.searchingRivalList.GetComponentsInChildren<ScriptWaitingRival>()){ 
            DestroyImmediate(waitingRival.gameObject);
        }

        foreach (ScriptWaitingRival waitingRival in this.conectedUsersGamesList.GetComponentsInChildren<ScriptWaitingRival>()){ 
            DestroyImmediate(waitingRival.gameObject);
        }

        if (endedGamesList.transform.Find("sin-partidas") != null){
            DestroyImmediate((endedGamesList.transform.Find("sin-partidas")).gameObject); 
        }
        foreach (ScriptPartidaLobbyNew partida in this.endedGamesList.GetComponentsInChildren<ScriptPartidaLobbyNew>()){ 
            DestroyImmediate(partida.gameObject);
        }

        if (myTurnGamesList.transform.Find("sin-partidas") != null){
            Destroy( (myTurnGamesList.transform.Find("sin-partidas")).gameObject ); 
        }
        foreach (ScriptPartidaLobbyNew partida in this.myTurnGamesList.GetComponentsInChildren<ScriptPartidaLobbyNew>()){ 
            DestroyImmediate(partida.gameObject);
        }


        if (hisTurnGamesList.transform.Find("sin-partidas") != null){
            DestroyImmediate((hisTurnGamesList.transform.Find("sin-partidas")).gameObject); 
        }

        foreach (ScriptPartidaLobbyNew partida in this.hisTurnGamesList.GetComponentsInChildren<ScriptPartidaLobbyNew>()){ 
            DestroyImmediate(partida.gameObject);
        }
        

    }

    /// <summary>
    /// Copies the reply's six section arrays, the connected searching users and the searching flag
    /// into fields, and resets the refresh timer. It builds the view only when esResponse is false;
    /// for server replies, gamesUserListResponse builds it after caching the list. The keys are
    /// read without checks, so the reply must carry all of them.
    /// </summary>
    public void cargarPartidas( SFSObject listadoPartidas ){ 
    	
        Debug.Log("---------------------------------------------------------- cargarPartidas ");
        this.timer = 0f;

        // Once setScroll is on, captures the current scroll position so gamesUserListResponse can
        // restore it after the rebuild.
        if ( this.setScroll ) {
            this.scrollHeight = this.background.GetComponent<RectTransform>().localPosition.y;
        }

        Debug.Log("scrolHeight = " + this.scrollHeight);

        arrayListadoMyTCon = listadoPartidas.GetSFSArray("myTCon");
        arrayListadoMyTNotCon = listadoPartidas.GetSFSArray("myTNotCon");
        arrayListadoHsTCon = listadoPartidas.GetSFSArray("hsTCon");
        arrayListadoHsTNotCon = listadoPartidas.GetSFSArray("hsTNotCon");
        arrayListadoCmtCon = listadoPartidas.GetSFSArray("cmCon");
        arrayListadoCmtNotCon = listadoPartidas.GetSFSArray("cmNotCon");

        arrayConnectedSearchingRival = listadoPartidas.GetSFSArray("usersConnectedSerchingRival");

        mismoArray = false;

        isSearchingRival = listadoPartidas.GetBool("searchingRival");

        Debug.Log("---isSearchingRival " + isSearchingRival );

        if ( isSearchingRival ) {
            searchingRivalLobby = listadoPartidas.GetSFSArray("searchingRivalLobby");
            int rcSize = this.searchingRivalLobby.Size();
        }

        
        if ( !this.esResponse )
        {   
            Debug.Log(" - - - - - - - - - - - - - - - - - - - - - -- - - - - No es response");
            resetPositions();    
            generarListado();
        }
    }

    /// <summary>
    /// Handles the server reply. It loads the reply without building, caches it in
    /// sfsGame.listadoPartidas for the next visit, clears and rebuilds the sections, then restores
    /// the saved scroll. The first reply leaves the scroll where it is and turns setScroll on for
    /// later replies.
    /// </summary>
    public void gamesUserListResponse(SFSObject obj) {
        this.refrescaPartidas = false;
        this.refrescando = true;

        Debug.Log("--------------------------------------------------------> gamesUserListResponse ");

        // Must be set before cargarPartidas, so that cargarPartidas skips building and
        // resetPositions clears the previous entries.
        this.esResponse = true;

        cargarPartidas(  obj );

        Debug.Log("??????????????????????????????????????????????????????? (this.sfsGame.listadoPartidas == obj)" + (this.sfsGame.listadoPartidas == obj));

        this.sfsGame.listadoPartidas = obj;

        this.resetPositions();
        this.generarListado();

        RectTransform bg = this.background.GetComponent<RectTransform>();

        if ( this.setScroll ) {
             bg.localPosition = new Vector3(bg.localPosition.x, this.scrollHeight, bg.localPosition.z);
        }

        Debug.Log("SET SCROLLHEIGHT = " + scrollHeight);
        this.setScroll = true;

    }

    public void newRivalGameResponse(SFSObject obj) {
       
    }
    
	/// <summary>
	/// Fills each section through createGamesList, passing the connected and not-connected arrays
	/// and a key that names the section, and shows a section only when it has entries. It ends by
	/// clearing refrescando and bloqueado, which lets the timer and the pull gesture trigger a
	/// refresh again.
	/// </summary>
	public void generarListado(){

        Debug.Log("++++++++++++++++++++++++++++++++++++++++++ generarListado +++++++++++++++++++++++++++++++++++++++++");
        Debug.Log("++++++++++++++++++ arrayListadoMyTCon.Size () " + arrayListadoMyTCon.Size ()); 
        Debug.Log("++++++++++++++++++ arrayListadoMyTNotCon.Size () " + arrayListadoMyTNotCon.Size ()); 
        Debug.Log("++++++++++++++++++ arrayListadoHsTCon.Size () " + arrayListadoHsTCon.Size ()); 
        Debug.Log("++++++++++++++++++ arrayListadoHsTNotCon.Size () " + arrayListadoHsTNotCon.Size ()); 
        Debug.Log("++++++++++++++++++ arrayListadoCmtCon.Size () " + arrayListadoCmtCon.Size ()); 
        Debug.Log("++++++++++++++++++ arrayListadoCmtNotCon.Size () " + arrayListadoCmtNotCon.Size ());
        Debug.Log("++++++++++++++++++ arrayConnectedSearchingRival.Size () " + arrayConnectedSearchingRival.Size ());
        Debug.Log("+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");

        commonLobbyFunctions.gameType = "";
        scrollLobby.enabled = true;

        if ( arrayListadoMyTCon.Size() > 0 || arrayListadoMyTNotCon.Size() > 0 ){
            
            myTurnGames.SetActive(true);

            commonLobbyFunctions.createGamesList(myTurnGamesList, arrayListadoMyTCon, arrayListadoMyTNotCon, "myTurn");
            
        } else {
            myTurnGames.SetActive(false);
        }

        if ( this.arrayListadoHsTCon.Size() > 0 || this.arrayListadoHsTNotCon.Size() > 0 ) {

            this.hisTurnGames.SetActive(true);
            
            commonLobbyFunctions.createGamesList(this.hisTurnGamesList, this.arrayListadoHsTCon, this.arrayListadoHsTNotCon, "hisTurn");

        } else {
            this.hisTurnGames.SetActive(false);
        }

        if ( this.arrayConnectedSearchingRival.Size() > 0 ) {

            this.conectedUsersGames.SetActive(true);
            
            // This section has a single array, so null is passed as the second one.
            commonLobbyFunctions.createGamesList(conectedUsersGamesList, this.arrayConnectedSearchingRival, null, "waitingRivalUsers");
            
        } else {
            this.conectedUsersGames.SetActive(false);
        }

        int numCmCon = arrayListadoCmtCon.Size();
        int numCmNotCon = arrayListadoCmtNotCon.Size();
        // The total before capping; it decides below whether btnVerTodas appears.
        totalTerminadas = numCmCon + numCmNotCon;

        if ( totalTerminadas > 0 ){

            endedGames.SetActive(true);
            
            // Connected ended matches take the slots first and not-connected ones fill what is
            // left. Example: 4 connected and 5 not connected give 4 and 2; 7 connected give 6 and
            // 0.
            if ( numCmCon >= maxTerminadas ) {
                numCmCon = maxTerminadas;
                numCmNotCon = 0;
            } else {
                if ( numCmNotCon > 0 && numCmNotCon >= (maxTerminadas - numCmCon) ) {
                    numCmNotCon = (maxTerminadas - numCmCon);
                }
            }

            Debug.Log("--------arrayListadoCmtConSize " + numCmCon);
            Debug.Log("--------arrayListadoCmtNotConSize " + numCmNotCon);

            // Copies only the first numCmCon and numCmNotCon entries into new arrays, so
            // createGamesList receives the capped lists.
            SFSArray arrCon = new SFSArray();
            for ( int i = 0; i < numCmCon; i++ ) {
                arrCon.AddSFSObject(arrayListadoCmtCon.GetSFSObject(i));
            }

             SFSArray arrNotCon = new SFSArray();
            for ( int i = 0; i < numCmNotCon; i++ ) {
                arrNotCon.AddSFSObject(arrayListadoCmtNotCon.GetSFSObject(i));
            }

            commonLobbyFunctions.createGamesList(endedGamesList, arrCon, arrNotCon, "terminadas");

        } else {
            endedGames.SetActive(false);
        }

        RectTransform bgRT = background.GetComponent<RectTransform>();
	    
        // With 7 ended matches in total, 6 are shown and the button appears; with 6 or fewer it
        // stays hidden.
        if ( this.totalTerminadas <= maxTerminadas ) {
            btnVerTodas.SetActive(false);
        } else {
            btnVerTodas.SetActive(true);
        }

        this.refrescando = false;
        this.bloqueado = false;
    
    }
    

    /// <summary>
    /// Stores the box's game type and the deferred mode in sfsGame, then calls
    /// newUserGameRequestCommon.
    /// </summary>
    public void clickEmpezarPartidaRival( ScriptWaitingRival p){
        sfsGame.gameType = p.getGameType();
        sfsGame.gameMode = "deferred";

        this.newUserGameRequestCommon();
    }

    protected void newUserGameResponse (SFSObject resp){

        Debug.Log("**********newUserGameResponse");

        this.newUserGameResponseCommon(resp);
    }

    /// <summary>
    /// Copies the rival and game ids from the notice into sfsGame and shows panelInfo with the
    /// game's icon and text. Type 4 hits a case that sets no folder or name, so it keeps the Main
    /// icon and the text ends after para.
    /// </summary>
    protected void newUserGameInfoResponse (SFSObject resp){

        Debug.Log("**********NEW USER GAME INFO RESPONSE");

        sfsGame.nameRivalUser = resp.GetUtfString( "nameRival" );
        sfsGame.idRivalUser = resp.GetUtfString( "idRival" );
        sfsGame.idGame = resp.GetInt( "idGame" ).ToString();
        sfsGame.idGame2 = resp.GetInt( "idGame" ).ToString();
        sfsGame.gameType = resp.GetInt( "gameType" ).ToString();

        // Only domino, type 3, carries idUserReparte; every other type stores -1.
        if ( sfsGame.gameType == "3" ) {
            sfsGame.idUserReparte = resp.GetUtfString( "idUserReparte" );
        } else {
            sfsGame.idUserReparte = "-1";
        }

        string carpeta = "Main";
        string texto = "Rival encontrado para ";

        switch ( sfsGame.gameType ) { 
         
            case "0": 
                carpeta = "Ahorcado";
                texto = texto + "ahorcado";
              break;
            case "1":
                carpeta = "C4";
                texto = texto + "conecta4";
              break;
            case "2":
                carpeta = "PPT";
                texto = texto + "piedra, papel, tijera";
              break;
            case "3":
                carpeta = "Domino";
                texto = texto + "domino";
              break;
            case "4":
              break;
            case "5":
                carpeta = "Parchis";
                texto = texto + "parchis";
              break;
            case "6":
                texto = texto + "ajedrez";
                carpeta = "Ajedrez";
              break;
          
        }

        panelInfoGameIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/" + carpeta + "/gameIcoLobby");
        panelInfoText.GetComponent<Text>().text = texto;
        panelInfoTitle.GetComponent<Text>().text = "!Nueva Partida!";
        panelInfo.SetActive(true);
        
    }

    /// <summary>
    /// Does the same copy and panel as newUserGameInfoResponse, but for a rival who has entered a
    /// game. It is skipped entirely while panelInfo is showing, so a new-game notice is neither
    /// covered nor has its sfsGame values overwritten.
    /// </summary>
    protected void userInGameResponse (SFSObject resp){

        if ( !panelInfo.activeInHierarchy) {
            
            Debug.Log("**********USER IN GAME");

            sfsGame.nameRivalUser = resp.GetUtfString( "nameRival" );
            sfsGame.idRivalUser = resp.GetUtfString( "idRival" );
            sfsGame.idGame = resp.GetInt( "idGame" ).ToString();
            sfsGame.idGame2 = resp.GetInt( "idGame" ).ToString();
            sfsGame.gameType = resp.GetInt( "gameType" ).ToString();

            if ( sfsGame.gameType == "3" ) {
                sfsGame.idUserReparte = resp.GetUtfString( "idUserReparte" );
            } else {
                sfsGame.idUserReparte = "-1";
            }

            string carpeta = "Main";
            string texto = sfsGame.nameRivalUser + " ha entrado en el ";

            switch ( sfsGame.gameType ) { 
             
                case "0": 
                    carpeta = "Ahorcado";
                    texto = texto + "ahorcado";
                  break;
                case "1":
                    carpeta = "C4";
                    texto = texto + "conecta4";
                  break;
                case "2":
                    carpeta = "PPT";
                    texto = texto + "piedra, papel, tijera";
                  break;
                case "3":
                    carpeta = "Domino";
                    texto = texto + "domino";
                  break;
                case "4":
                  break;
                case "5":
                    carpeta = "Parchis";
                    texto = texto + "parchis";
                  break;
                case "6":
                    texto = texto + "ajedrez";
                    carpeta = "Ajedrez";
                  break;
              
            }

            panelRivalInGameIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/" + carpeta + "/gameIcoLobby");
            
            panelRivalInGameText.GetComponent<Text>().text = texto;
            
            panelRivalInGame.SetActive(true);
            

        }
    }


    /// <summary>
    /// Opening a match stops the timed refresh for the rest of this scene, so the list is not
    /// rebuilt while the room join and scene load are in progress. Finished matches open nothing
    /// and leave the refresh running.
    /// </summary>
    public void clickPartida(ScriptPartidaLobbyNew p){
        


		Debug.Log("***click " + p.name);
		
		if(p.status != "ended"){
            this.stopRefresh = true;

            // sfsGame keeps these values after the scene change; on the next lobby visit,
            // lanzaRequestPartidas sends idGame and idRivalUser back as the game just left.
            sfsGame.isRivalConnected = p.rivalConnected;
            sfsGame.idGame = p.idGame.ToString();
            sfsGame.idGame2 = p.idGame.ToString();
            sfsGame.gameType = p.gameType;
            sfsGame.gameMode = p.gameMode;
            sfsGame.nameRivalUser = p.nameRival;
            sfsGame.idRivalUser = p.idRival;

		    SFSObject obj = new SFSObject();
		    
		    obj.PutUtfString("idUser",sfsGame.idActualUser);
		    obj.PutUtfString("idGame",p.idGame.ToString());
		    
            // Each case records the room in sfm._roomToJoin, sends the join and sets sceneToLoad,
            // which the matching join handler above then loads.
            switch(p.gameType){
                case "0":
                    /*elegida la partida del ahorcado*/ 
                    sfm._roomToJoin = "ahorcadoGame";
                    sfm.smartFox.Send(new JoinRoomRequest("ahorcadoGame"));
                    sceneToLoad="AhorcadoScene";
                    break;
                case "1":
                    /*elegida la partida del c4*/ 
                    sfm._roomToJoin = "conecta4Game";                   
                    sfm.smartFox.Send(new JoinRoomRequest("conecta4Game"));
                    sceneToLoad="C4Scene";
                    break;
                case "2":
                    /*elegida la partida del ppt*/ 
                    sfm._roomToJoin = "pptGame";                   
                    sfm.smartFox.Send(new JoinRoomRequest("pptGame"));
                    sceneToLoad="PPTScene";
                    break;
                case "3":
                    /*elegida la partida del dominó*/ 
                    sfm._roomToJoin = "dominoGame";                   
                    sfm.smartFox.Send(new JoinRoomRequest("dominoGame"));
                    sceneToLoad="DominoScene";
                    break;
                case "4":
                    /*elegida la partida del billar*/ 
                    break;
                case "5":
                    /*elegida la partida del parchis*/ 
                    sfm._roomToJoin = "parchisGame";                   
                    sfm.smartFox.Send(new JoinRoomRequest("parchisGame"));
                    sceneToLoad="ParchisScene";
                    break;
                case "6":
                    /*elegida la partida del ajedrez*/ 
                    sfm._roomToJoin = "ajedrezGame";                   
                    sfm.smartFox.Send(new JoinRoomRequest("ajedrezGame"));
                    sceneToLoad="AjedrezScene";
                    break; 
                
            }

		
		} 
		
	}


    /// <summary>
    /// Receives the scroll value but reads the background position instead. A pull of more than 150
    /// below scrollHeight, for example scrollHeight 0 and position -200, raises refrescaPartidas
    /// once while no refresh is under way.
    /// </summary>
    public void changeScroll(Vector2 v){

        currentBgPos = this.background.GetComponent<RectTransform>().localPosition.y;

        if ( scrollHeight - currentBgPos > 150f && !this.bloqueado && !this.refrescando) {
            this.bloqueado = true;
            this.refrescaPartidas = true;
        }
    }

    /// <summary>
    /// Each newXGame method stores the game's type code in idGame, gameType and
    /// gameTypeListPartidas, with its name in nameGame, and opens GameLobbyScene. The codes match
    /// the gameType switches above.
    /// </summary>
    public void newAhorcadoGame(){
        sfsGame.nameGame="ahorcado";
        sfsGame.idGame="0";
        sfsGame.gameType="0";
        sfsGame.gameTypeListPartidas="0";
        
        Application.LoadLevel("GameLobbyScene");
    }

    public void newConecta4Game()
    {
        sfsGame.nameGame="conecta4";
        sfsGame.idGame="1";
        sfsGame.gameType="1";
        sfsGame.gameTypeListPartidas="1";
        
        Application.LoadLevel("GameLobbyScene");
    }

    public void newPptGame()
    {
        sfsGame.nameGame="ppt";
        sfsGame.idGame="2";
        sfsGame.gameType="2";
        sfsGame.gameTypeListPartidas="2";
        
        Application.LoadLevel("GameLobbyScene");
    }

    public void newParchisGame()
    {
        sfsGame.nameGame="parchis";
        sfsGame.idGame="5";
        sfsGame.gameType="5";
        sfsGame.gameTypeListPartidas="5";
        
        Application.LoadLevel("GameLobbyScene");
    }

    public void newAjedrezGame()
    {
        sfsGame.nameGame="ajedrez";
        sfsGame.idGame="6";
        sfsGame.gameType="6";
        sfsGame.gameTypeListPartidas="6";
        
        Application.LoadLevel("GameLobbyScene");
    }

    public void newDominoGame()
    {
        sfsGame.nameGame="domino";
        sfsGame.idGame="3";
        sfsGame.gameType="3";
        sfsGame.gameTypeListPartidas="3";
        
        Application.LoadLevel("GameLobbyScene");
    }

    /// <summary>
    /// Resets the game type to -1 and opens the scene that lists every ended match, beyond the
    /// capped six shown here.
    /// </summary>
    public void clickVerTodas(){
         sfsGame.gameType = "-1";
         Application.LoadLevel("PartidasTerminadasNewScene");
    }

    /// <summary>
    /// Acts only when the last built list had ended matches. It stores a pending delete-all action
    /// with -1 ids, opens the confirm dialog and disables scrolling until the dialog closes.
    /// </summary>
    public void clickBorrarTodasTerminadas(){
        Debug.Log(":::::::::::::::::::::::: clickBorrarTodasTerminadas ::::::::::::::::::::::::::");
        

        if (totalTerminadas > 0){
            
            this.idGameBorrarAbandonar = "-1";
            this.gameTypeBorrarAbandonar = "-1";
            this.actionBorrarAbandonar = "deteleAllFinishedGames";
        
            panelDialogBorrarAbandonar.SetActive(true);
            panelDialogBorrarAbandonar.GetComponentInChildren<Text>().text = "¿Quieres eliminar todas las partidas terminadas?";
            scrollLobby.enabled = false;

        }
    }

    /// <summary>
    /// Sends the pending action, which also clears the pending fields, then closes the dialog and
    /// turns scrolling back on.
    /// </summary>
    public void clickAceptarBorrarAbandonar(){
        this.leaveDeleteGameRequest(this.idGameBorrarAbandonar, this.gameTypeBorrarAbandonar, this.actionBorrarAbandonar);
        panelDialogBorrarAbandonar.SetActive(false);
        scrollLobby.enabled = true;
    }

    /// <summary>
    /// Leaves the pending fields set; the next dialog overwrites them.
    /// </summary>
    public void clickCancelarBorrarAbandonar(){
        panelDialogBorrarAbandonar.SetActive(false);
        scrollLobby.enabled = true;
    }

    /// <summary>
    /// Sends leaveDeleteGameRequest with the user, game, type and action, then clears the pending
    /// dialog fields. An action that contains leave, in any letter case, also logs an ABANDONAR_
    /// analytics event named by getGameNameById; the delete-all action does not contain it.
    /// </summary>
    public void leaveDeleteGameRequest( string idGame, string gameType, string action ){
        
        if ( action.ToLower().Contains("leave") ) { 
            this.logAnalyticsEventUSERACTION("ABANDONAR_" + this.getGameNameById());
        }

        Debug.Log("************ LANZAMOS leaveDeleteGameRequest ***************");

        SFSObject obj = new SFSObject();
        
        obj.PutUtfString("idUser", sfsGame.idActualUser);
        obj.PutUtfString("idGame", idGame);
        obj.PutUtfString("gameType", gameType);
        obj.PutUtfString("action", action);
            
        sfm.sendSFSMessage("leaveDeleteGameRequest", obj, null);

        this.idGameBorrarAbandonar = "";
        this.gameTypeBorrarAbandonar = "";
        this.actionBorrarAbandonar = "";
    }
}
