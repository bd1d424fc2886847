/*
 * Builds the list of the user's finished games. Once SmartFox is connected, it sends a
 * gamesUserListRequest with the user id, and with the selected game type unless that type is "-1".
 * gamesUserListResponse keeps the two returned arrays, clears the old rows through resetPositions
 * and instantiates one row per game under endedGamesList. Clicking a row whose status is not
 * "ended" copies its data into sfsGame and joins that game's room; the matching ...GameRoomJoin
 * handler then loads the scene chosen at click time. Delete and leave actions wait in the three
 * ...BorrarAbandonar fields until the confirmation dialog is accepted.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

public class PartidasTerminadasNewManager : SceneManager
{

	/*
	 * Variables externas
	 * */

	public Transform PartidaLobbyEnded;

	public GameObject background;	// panel padre con el listado de partidas
	public GameObject gamesList;

	public GameObject endedGamesTitle	;
	public GameObject endedGamesList	;

	public GameObject panelCargandoPartidas;
	public GameObject panelConectionLost;	
	public GameObject panelDialogBorrarAbandonar;

    public GameObject btnVolver;

   
	/*
	 * Variables internas
	 * */

	private GameObject t;

	/// <summary>
	/// Games returned under the keys cmCon and cmNotCon. Both stay null until the first response
	/// arrives, and resetPositions depends on that to decide whether to hide the titles.
	/// </summary>
	private ISFSArray arrayListadoCmtCon;
	private ISFSArray arrayListadoCmtNotCon;
    private Text ConnectingServer;
    private int numGames, numMyTurnGames;
	private ScriptPartidaLobbyNew scriptPartidaLobby;
	private string sceneToLoad;
	
	/// <summary>
	/// Set by changeScroll when a pull asks for a refresh. Cleared by refreshPartidas and
	/// connectedToSmartfox.
	/// </summary>
	public bool refrescaPartidas = false;
	/// <summary>
	/// True from the moment a request is launched until generarListado has built the rows. While it
	/// is set, changeScroll raises no further refresh.
	/// </summary>
	public bool refrescando = false;
	/// <summary>
	/// Keeps changeScroll from raising refrescaPartidas again until generarListado clears it after
	/// the next list is built.
	/// </summary>
	public bool bloqueado = false;
	public bool scrollBloqueado = false;

	/// <summary>
	/// Compared in changeScroll against the background's current local y to detect a pull.
	/// </summary>
	private float scrollHeight;
	private float timerMax = 45f;
	private float timer = 0;
	private float bgPosY = 0;
	private float currentBgPos = 0;
	private string textConectionLost = string.Empty;


	/// <summary>
	/// Pending confirmation: the game id, game type and action that leaveDeleteGameRequest sends
	/// when the dialog is accepted. Row scripts fill these in before they open the dialog, and the
	/// delete-all case uses "-1" for both id and type.
	/// </summary>
	public string idGameBorrarAbandonar = string.Empty;
	public string gameTypeBorrarAbandonar = string.Empty;
	public string actionBorrarAbandonar = string.Empty;
	/// <summary>
	/// Set when a list request is sent with a specific game type and never reset here. Row scripts
	/// read it to choose between their own type and "-1" when leaving a game.
	/// </summary>
	public bool isGameTypeDefined = false;

    private ScrollLobbyNew scrollLobby;

	
	/**
	 * Diccionario con los datos de las partidas
	 * */
	SFSObject listadoPartidas;
	
	/// <summary>
	/// The loading panel starts visible and stays up until generarListado builds the first list.
	/// The request goes out here only if SmartFox is already connected.
	/// </summary>
	protected override void _Start () 
	{
		scrollLobby = GameObject.Find("Canvas").GetComponent<ScrollLobbyNew>();

		//Inicializamos paneles
		panelCargandoPartidas.SetActive(true);
		
		panelConectionLost.SetActive(false);

		if(sfm.smartFox.IsConnected){
			connectedToSmartfox();
		}

	}
	
	protected override void _Update () 
	{
	}	
	
	protected override void hideErrorMessages()
	{
		Debug.Log("hideErrors");
	}

	/// <summary>
	/// Clears the refresh flag and marks a refresh in progress before requesting, so a pull made
	/// while waiting does not start another one.
	/// </summary>
	protected override void connectedToSmartfox(){
		Debug.Log("CONECTADO A SFX");
		refrescaPartidas = false;
		refrescando = true;
		panelConectionLost.SetActive(false);
		lanzaRequestPartidas();
	}

	protected override void userConnexion(SFSObject datosConexion){
	
		Debug.Log("Se ha conectado/desconectado un usuario a la suite");
	}
	
	/// <summary>
	/// Empties the rows and, through resetPositions, shows the loading panel behind the
	/// reconnecting message.
	/// </summary>
	protected override void connectionLost(){
	
		Debug.Log("Se ha desconectado smartfox");
		resetPositions();
		
		panelConectionLost.SetActive(true);
		textConectionLost = "Se ha perdido la conexión con el servidor.\nReconectando... ";
		panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;
	}
	
	protected override void maxReconnectTimes(){
		Debug.Log("***********************************maxReconnectTimes");
		panelConectionLost.SetActive(true);
		textConectionLost = "Lo sentimos, no podemos reconectar con el servidor.\nEntra mas tarde";
		panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;
	}

	public void pushBack(){
	}

	//----------------------------------------
	//---- Responses
	//----------------------------------------
	
	protected void moveResponse(){
	}
	
	protected void roundEND(){
	}
	
	protected void gameEND(){
	}
	
	protected void inGame(){
	}
	
	protected void newUserGameResponse(){
	}
	
	/// <summary>
	/// Forwards to the current scene object's connectedToSmartfox by SendMessage.
	/// </summary>
	protected void gameRoomJoin(){
		sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
	}

	/// <summary>
	/// Loads the scene that clickPartida stored for this game type, so sceneToLoad must be set
	/// before the join completes.
	/// </summary>
	protected void ahorcadoGameRoomJoin(){
		Application.LoadLevel(sceneToLoad);
	}

	protected void conecta4GameRoomJoin(){
		Application.LoadLevel(sceneToLoad);
	}

	protected void pptGameRoomJoin(){
		Application.LoadLevel(sceneToLoad);
	}

	protected void parchisGameRoomJoin(){
		Application.LoadLevel(sceneToLoad);
	}

	protected void dominoGameRoomJoin(){
		Application.LoadLevel(sceneToLoad);
	}

	protected void ajedrezGameRoomJoin(){
		Application.LoadLevel(sceneToLoad);
	}
	
	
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

	
	//------------------------------------------
	//-- FIN Responses
	//------------------------------------------
	
	
	//----------------------------------------
	//-- Requests
	
	public void resetPositions(){

		// Used both before a request and before rebuilding from a response. It shows the loading
		// panel and destroys the old rows first, then sets the visibility of the title and list.
		panelCargandoPartidas.SetActive(true);
        vaciarListados();
        // The titles are hidden only once a reply has arrived with both arrays empty, and shown
        // again by any other reply; before the first reply both arrays are null and nothing is hidden.
        if (arrayListadoCmtCon != null && arrayListadoCmtNotCon != null && arrayListadoCmtCon.Size() == 0 && arrayListadoCmtNotCon.Size() == 0)
        {
            endedGamesTitle.SetActive(false);
            endedGamesList.SetActive(false);
        }
        else
        {
            endedGamesTitle.SetActive(true);
            endedGamesList.SetActive(true);
        }
	}
	
	/// <summary>
	/// Empties the list at once, so the loading panel shows during the wait. setTimer then calls
	/// lanzaRequestPartidas by name one second later.
	/// </summary>
	public void refreshPartidas(){
		refrescaPartidas = false;
		refrescando = true;
		resetPositions();
		setTimer(1f, "lanzaRequestPartidas");
	}
	
	/// <summary>
	/// When sfsGame.gameType is "-1", the gameType key is left out and isGameTypeDefined is not
	/// touched, so once it is true it stays true.
	/// </summary>
	public void lanzaRequestPartidas(){
		SFSObject obj = new SFSObject();
		obj.PutUtfString("idUser", sfsGame.idActualUser);
		if(sfsGame.gameType != "-1"){
			isGameTypeDefined = true;
			obj.PutUtfString("gameType",sfsGame.gameType);
		}
		sfm.sendSFSMessage("gamesUserListRequest", obj, null);
		Debug.Log("--gamesUserListRequest    <------------------------------------");
	}
	
	
	/// <summary>
	/// Only rows under endedGamesList are removed. Destroy is deferred to the end of the frame, so
	/// these rows are still found by GetComponentsInChildren later in the same frame.
	/// </summary>
	public void vaciarListados(){
		ScriptPartidaLobbyNew[] partidasTerminadas = endedGamesList.GetComponentsInChildren<ScriptPartidaLobbyNew>();
		foreach(ScriptPartidaLobbyNew p in partidasTerminadas){
			Debug.Log("------------------------------------------DESTROY "+p.name);
			Destroy(p.gameObject);
		}

	}
	
	public void gamesUserListResponse(SFSObject obj){
		Debug.Log("gamesUserListResponse    <------------------------------------ listadoPartidas "+listadoPartidas);
		
		// Both arrays are stored before resetPositions runs, because resetPositions reads their
		// sizes to decide the title visibility.
		listadoPartidas = obj;
		
		arrayListadoCmtCon = listadoPartidas.GetSFSArray("cmCon");
		arrayListadoCmtNotCon = listadoPartidas.GetSFSArray("cmNotCon");
		
		timer = 0;
		resetPositions();
		generarListado();
	}
	
	
	
	/// <summary>
	/// Needs both arrays from gamesUserListResponse. Games with a connected rival are added first,
	/// then the rest, and every row is tagged "terminada". Clearing refrescando and bloqueado at
	/// the end re-enables pull-to-refresh.
	/// </summary>
	public void generarListado(){
		t = endedGamesList;
		int nCon = arrayListadoCmtCon.Size();
		int nNotCon = arrayListadoCmtNotCon.Size();
		
		for(int i = 0; i < nCon; i++){
			createGames();
			scriptPartidaLobby.initInfoPartida(((SFSObject) arrayListadoCmtCon.GetSFSObject(i)), sfsGame.idActualUser, "terminada");
		}
		
		for(int i = 0; i < nNotCon; i++){
			createGames();
			scriptPartidaLobby.initInfoPartida(((SFSObject) arrayListadoCmtNotCon.GetSFSObject(i)), sfsGame.idActualUser, "terminada");
		}
		
		refrescando = false;
		bloqueado = false;
		panelCargandoPartidas.SetActive(false);
		
	}

	
		
	/// <summary>
	/// The row is counted before it is parented, so its name is p-N where N is the number of rows
	/// already under t; with 3 rows present, the new one becomes p-3. The script is kept in
	/// scriptPartidaLobby so the caller can fill it.
	/// </summary>
	public void createGames () { 
		GameObject partidaLobby = Instantiate(PartidaLobbyEnded.gameObject);
		scriptPartidaLobby = partidaLobby.GetComponent<ScriptPartidaLobbyNew>();
		
		numGames = t.GetComponentsInChildren<ScriptPartidaLobbyNew>().Length;

		partidaLobby.transform.SetParent(t.transform); 
		partidaLobby.transform.localScale = new Vector3(1f, 1f, 1f);
		partidaLobby.name = "p-" + numGames;
	}
	
	/// <summary>
	/// Rows with status "ended" are ignored. For the others, sfsGame receives the row's data, a
	/// join request for the game's room is sent and sceneToLoad is remembered for the join handler.
	/// Type "4" sends nothing, and type "5" joins without setting _roomToJoin.
	/// </summary>
	public void clickPartida(ScriptPartidaLobbyNew p){
		Debug.Log("***click "+p.name);
		
		if (p.status != "ended"){
			Debug.Log("No ended");
			sfsGame.isRivalConnected = p.rivalConnected;
	        sfsGame.idGame = p.idGame.ToString();
	        sfsGame.idGame2 = p.idGame.ToString();
	        sfsGame.gameType = p.gameType;
	        sfsGame.gameMode = p.gameMode;
			sfsGame.nameRivalUser = p.nameRival;
			sfsGame.idRivalUser = p.idRival;

	        
	        ISFSObject obj = new SFSObject();
	        obj.PutUtfString("idUser", sfsGame.idActualUser);
	        obj.PutUtfString("idGame", sfsGame.idGame);
	 
	        switch(p.gameType){
	        case "0" :
	                sfm._roomToJoin = "ahorcadoGame";
	                sfm.smartFox.Send(new JoinRoomRequest("ahorcadoGame"));
	                sceneToLoad = "AhorcadoScene";
	                break;
	                
			case "1" :
	                sfm._roomToJoin = "conecta4Game";
	                sfm.smartFox.Send(new JoinRoomRequest("conecta4Game"));
	                sceneToLoad = "C4Scene";
	                break;
	                
			case "2" :
					sfm._roomToJoin = "pptGame";
					sfm.smartFox.Send(new JoinRoomRequest("pptGame"));
					sceneToLoad = "PPTScene";
					break;

			case "3" :
					sfm._roomToJoin = "dominoGame";
					sfm.smartFox.Send(new JoinRoomRequest("dominoGame"));
					sceneToLoad = "DominoScene";
					break;
				
			case "4" :
					break;

			case "5" :
				sfm.smartFox.Send(new JoinRoomRequest("parchisGame"));
				sceneToLoad = "ParchisScene";
				break;

			case "6" :
					sfm._roomToJoin = "ajedrezGame";
					sfm.smartFox.Send(new JoinRoomRequest("ajedrezGame"));
					sceneToLoad = "AjedrezScene";
					break;
	        }
		}else{
			Debug.Log("Ended status: No se permite el click");
		}
		
		
	}
	
	
	/// <summary>
	/// A difference above 150 between scrollHeight and the background's local y, while idle, sets
	/// both flags. For example, scrollHeight 0 and y -160 give 160, which is more than 150.
	/// </summary>
	public void changeScroll(Vector2 v){
		currentBgPos = background.GetComponent<RectTransform>().localPosition.y;
		
		if(scrollHeight - currentBgPos > 150 && !bloqueado && !refrescando){
			bloqueado = true;
			refrescaPartidas = true;
		}
	}
	
	/// <summary>
	/// Goes to LobbyNewScene when sfsGame.gameType is "-1", and to GameLobbyScene otherwise.
	/// </summary>
	public void clickVolver(){
		if (sfsGame.gameType == "-1")
		   Application.LoadLevel("LobbyNewScene");
		else
			Application.LoadLevel("GameLobbyScene");
	}

	/// <summary>
	/// Uses "-1" for both id and type and opens the confirmation. Scrolling stays off until the
	/// dialog is accepted or cancelled.
	/// </summary>
	public void clickBorrarTodasTerminadas(){
		
		Debug.Log(":::::::::::::::::::::::: clickBorrarTodasTerminadas ::::::::::::::::::::::::::");

		idGameBorrarAbandonar = "-1";
		gameTypeBorrarAbandonar = "-1";
		actionBorrarAbandonar = "deteleAllFinishedGames";
	
		panelDialogBorrarAbandonar.SetActive(true);
		panelDialogBorrarAbandonar.GetComponentInChildren<Text>().text = "¿Quieres eliminar todas las partidas terminadas?";

		scrollLobby.enabled = false;
	}

	/// <summary>
	/// Sends the pending action, which also clears the pending fields, then closes the dialog and
	/// turns scrolling back on.
	/// </summary>
	public void clickAceptarBorrarAbandonar(){
		leaveDeleteGameRequest(idGameBorrarAbandonar, gameTypeBorrarAbandonar, actionBorrarAbandonar);
		panelDialogBorrarAbandonar.SetActive(false);
		scrollLobby.enabled = true;
	}
	
	/// <summary>
	/// Closes without sending; the pending fields keep their values until the next click overwrites
	/// them.
	/// </summary>
	public void clickCancelarBorrarAbandonar(){
		panelDialogBorrarAbandonar.SetActive(false);
		scrollLobby.enabled = true;
	}
	
	/// <summary>
	/// The list is not rebuilt here. The pending fields are emptied after sending, so every new
	/// dialog starts from values set by its own click.
	/// </summary>
	public void leaveDeleteGameRequest(string idGame, string gameType, string action){
		
		Debug.Log("************ LANZAMOS leaveDeleteGameRequest ***************");

		SFSObject obj = new SFSObject();
		obj.PutUtfString("idUser", sfsGame.idActualUser);
		obj.PutUtfString("idGame", idGame);
		obj.PutUtfString("gameType", gameType);
		obj.PutUtfString("action", action);
		Debug.Log(sfsGame.idActualUser + " $$ " + idGame + " $$ " + gameType + " $$ " + action);
		sfm.sendSFSMessage("leaveDeleteGameRequest", obj, null);

		idGameBorrarAbandonar = string.Empty;
		gameTypeBorrarAbandonar = string.Empty;
		actionBorrarAbandonar = string.Empty;

	}
	
	//-- FIN Requests
	
}
