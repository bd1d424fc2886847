/*
 * Runs one client's side of a networked four-in-a-row match over SmartFoxServer (Sfs2X). It
 * requests the game state, rebuilds a 7x7 board from the server's "board" array, and reacts to
 * server messages for moves, round ends, game ends and rival presence. insertFicha records a piece
 * in a column; validaHayGanador then scans around that piece for four in a row or a full board,
 * and calls enviarMovimiento, which sends "moveConecta4Request" only on the local player's own,
 * non-replayed move. Rival pieces are dropped through the column objects with tiradaRival set, and
 * bloqueado gates input throughout. finMovimientoFicha settles turn images and end panels once no
 * falling piece remains.
 */
using System;
using Sfs2X;
using UnityEngine.UI;
using UnityEngine;
using Sfs2X.Util;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using ActionscriptUtils;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Protocol.Serialization;
using System.Xml.Xsl;


public class C4GameManager : GameManager {


	/// <summary>
	/// Id of the user whose turn it is; comparing it with sfsGame.idActualUser decides whether
	/// input may unlock.
	/// </summary>
	public string idTurno;
	/// <summary>
	/// 1 (red) when the local user is the server's idUser1, 2 (blue) otherwise; this is also the
	/// value written into arrayFichasTiradas for the local user's pieces.
	/// </summary>
	public int _colorFichas;
	/// <summary>
	/// If this matches either player's id, the game is treated as finished; any other value leaves
	/// it running.
	/// </summary>
	public string idWinner;

	/// <summary>
	/// Board from the last game-data response; each element carries "x" (column), "y" (row) and
	/// "color".
	/// </summary>
	private static ISFSArray tablero;
	/// <summary>
	/// One user id per finished round. Entries equal to the local id count as user wins, and every
	/// other entry counts for the rival.
	/// </summary>
	private static ISFSArray idRoundWinners;
	
	/// <summary>
	/// Taken from "round", or set to the number of finished rounds plus one; two finished rounds
	/// give 3.
	/// </summary>
	public int numRonda;
	private int numRondasGanadasUser;
	private int numRondasGanadasRival;
	/// <summary>
	/// Stored 1-based, to match the scene objects named "Columna1" to "Columna7".
	/// </summary>
	private int numColumnaUltimoMovimientoRival;
	
	/// <summary>
	/// Set when a move arrives after the round has ended; clickSiguienteRonda then reloads the
	/// whole game state.
	/// </summary>
	public bool moveNextRound;
	
	/// <summary>
	/// Input lock: true blocks the player from dropping a piece.
	/// </summary>
	public bool bloqueado;
	/// <summary>
	/// Cleared by finMovimientoFicha; while it is set, bloquear refuses to unlock.
	/// </summary>
	public bool fichaEnMovimiento;
	
	/// <summary>
	/// Length of the current run of same-colored cells; reset before each of the four direction
	/// scans.
	/// </summary>
	private int fichasEnRaya;
	private bool hayGanador;
	private bool empate;
	
	public bool partidaTerminada;
	/// <summary>
	/// Set by gameEND so that mostrarFinPartida only fills in texts, leaving finMovimientoFicha to
	/// open the final panel after the last piece lands.
	/// </summary>
	private bool isGameEndResponse;
	public bool rondaTerminada;
	
	public bool enviaMovimiento;
	/// <summary>
	/// True while a rival's piece is being dropped locally; enviarMovimiento never sends while it
	/// is set.
	/// </summary>
	public bool tiradaRival;
	public bool columnaPulsada;
	
	/// <summary>
	/// True when the response carried a "lastMove" object.
	/// </summary>
	private bool hayMovimientoRival;
	/// <summary>
	/// Set when the rival's last move is held back from the initial board build so it can be
	/// dropped with animation in hideCargando.
	/// </summary>
	public bool reproduceMovimientoRival;
	
	

	private bool mostradoRivalHaSalido;
	private bool timerHaSalidoActivo;

	public GameObject panelSalirRealTime;

	public GameObject tableroUI;
	/// <summary>
	/// Indexed [column, row, 0]: 0 means empty, otherwise color 1 or 2. Row 0 is the bottom,
	/// because pieces sit at localPosition y = -314 + 89 * row.
	/// </summary>
	public float[,,] arrayFichasTiradas =new float[7,7,1]; //colum, fil, color
	/// <summary>
	/// Number of pieces in each column, which is also the index of the next free row; 7 means the
	/// column is full.
	/// </summary>
	public int[] arrayHuecoLibreColumna = new int[7]; //altura libre columnas
	public C4ScriptColumna currentColHover;


	public GameObject panelCargando;
	private string textConectionLost = string.Empty;
	public GameObject panelConectionLost;
	public GameObject PanelSiguienteRondaExterno;
	public GameObject panelSiguienteRonda;
	public Text textoSiguienteRonda;
	
	public GameObject panelNoEsTuTurno;
	public Text textoNoEsTuTurno;

	public GameObject panelRivalHaSalido;
	public Text textoRivalHaSalido;

	public GameObject panelRivalHaEntrado;
	public Text textoRivalHaEntrado;

	public Transform prefabFichaAzul;
	public Transform prefabFichaRoja;
	
	
	public GameObject panelNotificaciones;
	
	public Text puntosUser;
	public Text puntosRival;
	public Text marcadorPuntosUser;
	public Text marcadorPuntosRival;
	public Image imagenMarcadorUser;
	public Image imagenMarcadorRival;
	
	public GameObject imagenMiTurno;
	public GameObject imagenSuTurno;

	public GameObject panelFinRonda;
	public Text textoFinRonda;
	
	public Text puntosNombreUser;
	public Text puntosNombreRival;
	public Image imagenMarcadorPuntosRondaUser;
	public Image imagenMarcadorPuntosRondaRival;
	
	public GameObject panelFinPartida;

	public Text textoFinPartida;
	
	public Text totalPuntosNombreUser;
	public Text totalPuntosNombreRival;
	public Image imagenMarcadorPuntosTotalUser;
	public Image imagenMarcadorPuntosTotalRival;
	public Text puntuacionTotalUser;
	public Text puntuacionTotalRival;

	public GameObject icoCoronaUser;
	public GameObject icoCoronaRival;
	private SFSObject param;
	/// <summary>
	/// Gates the verbose logging in the server handlers.
	/// </summary>
	private bool isDebug = true;
	
	//gameInfo
	private ConfigC4 cfg;

	public Animation animacionNotification;

	/// <summary>
	/// Prepares the scene, then requests the game state; the board is only built once that state
	/// reaches getUserGameResponse, so input stays locked until then.
	/// </summary>
	protected override void _Start () {
		
		base._Start();
		gameRequest = true;
		sfm._roomToJoin = "conecta4Game";


		
		cfg = ConfigC4.instance;
		cfg.initConfig();


		bloqueado = true;
		sfsGame.listadoPartidas = null;
		sfsGame.listadoPartidasC4 = null;
		// The game to load is copied from idGame2 before getGameData sends idGame.
		sfsGame.idGame = sfsGame.idGame2;
		
		getGameData();
		numRonda = 1;

		panelCargando.SetActive(true);


		sfsGame.lostConnexion = false;

		Debug.Log("this.sfsGame.nameActualUser "+sfsGame.nameActualUser);
		Debug.Log("this.sfsGame.nameRivalUser "+sfsGame.nameRivalUser);
		// These objects must exist in the scene under exactly these names; GameObject.Find returns
		// null otherwise and the GetComponent call throws.
		GameObject.Find("NameRival").GetComponent<Text>().text = sfsGame.nameRivalUser.ToUpper();
		GameObject.Find("NombreUser").GetComponent<Text>().text = sfsGame.nameActualUser;
		GameObject.Find("NombreRival").GetComponent<Text>().text = sfsGame.nameRivalUser;
		
		textoNoEsTuTurno.text = "ES EL TURNO DE\n"+sfsGame.nameRivalUser.ToUpper();
		textoRivalHaSalido.text = sfsGame.nameRivalUser.ToUpper()+ "\nHA SALIDO DE LA PARTIDA";
		textoRivalHaEntrado.text = sfsGame.nameRivalUser.ToUpper()+ "\nHA ENTRADO A LA PARTIDA";

	}
	
	// Update is called once per frame
	protected override void _Update () {
		
	}
	
	/// <summary>
	/// Hides the panel that connectionLost or maxReconnectTimes opened.
	/// </summary>
	protected override void connectedToSmartfox(){
		panelConectionLost.SetActive(false);
	}
	
	
	/// <summary>
	/// Flags the lost connection and shows the reconnecting message.
	/// </summary>
	protected override void connectionLost(){


		sfsGame.lostConnexion = true;

		panelConectionLost.SetActive(true);

		textConectionLost = "\nReconectando... ";
		panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;



	}
	
	/// <summary>
	/// Reuses the connection panel, this time with a final "cannot reconnect" message.
	/// </summary>
	protected override void maxReconnectTimes(){
		Debug.Log("***********************************maxReconnectTimes");

		panelConectionLost.SetActive(true);
		textConectionLost = "Lo sentimos, no podemos reconectar con el servidor.\nEntra mas tarde";
		panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;
	}
	
	protected override void hideErrorMessages(){
		
	}




	/// <summary>
	/// Asks the server for this user's game state by user and game id.
	/// </summary>
	protected void getGameData(){
		Debug.Log("**********joinedGameRoom");
		SFSObject sendObject = new SFSObject();
		sendObject.PutUtfString("idUser",sfsGame.idActualUser);
		sendObject.PutUtfString("idGame",sfsGame.idGame);
		sfm.sendSFSMessage("getConecta4Request", sendObject, null);

	}

	public void gamesUserListResponse(SFSObject obj){

	}
	/// <summary>
	/// Rebuilds the whole client state from a server snapshot: it resets flags and the board model,
	/// picks colors and scores by seat, places every stored piece, sets turn images and the lock,
	/// and finally calls hideCargando, which may replay the rival's last move.
	/// </summary>
	public void getUserGameResponse(SFSObject datosPartida){
		
		
		
		bloqueado = true;

		if (isDebug) {
			Debug.Log ("----partida ID: " + sfsGame.idGame);
			Debug.Log ("----partida userID " + sfsGame.idActualUser + " username " + sfsGame.nameActualUser);
			Debug.Log ("----partida rivalID " + sfsGame.idRivalUser + " rivalname " + sfsGame.nameRivalUser);
			Debug.Log ("----idUser1 " + datosPartida.GetUtfString ("idUser1"));
			Debug.Log ("----turn " + datosPartida.GetUtfString ("turn") + "  current userid " + sfsGame.idActualUser);
			Debug.Log ("--------------------------status " + datosPartida.GetUtfString ("status"));


			Debug.Log ("----rivalInGame " + datosPartida.GetBool ("rivalInGame"));
			Debug.Log ("----isWebUser " + datosPartida.GetBool ("isWebUser"));
			Debug.Log ("----round " + datosPartida.GetInt ("round"));
			Debug.Log ("----numVictoriasUser " + datosPartida.GetInt ("numVictoriasUser"));
			Debug.Log ("----numVictoriasRival " + datosPartida.GetInt ("numVictoriasRival"));
			Debug.Log ("**************************************************----cambioRonda " + datosPartida.GetBool ("cambioRonda"));
			Debug.Log ("**************************************************----numMoves " + datosPartida.GetInt ("numMoves"));
			Debug.Log ("**************************************************----lastMove " + datosPartida.GetSFSObject ("lastMove"));
		}


	
		
		if(datosPartida.GetBool("sendNotification")){
			
			logAnalyticsEventSEND_NOTIFICATION();
		}
		
		
		
		
		
		// A fresh snapshot cancels any "next round" banner that is still showing.
		panelSiguienteRonda.SetActive(false);
		
		idTurno = datosPartida.GetUtfString("turn");
		idWinner = datosPartida.GetUtfString("idWinner");
		numRonda = datosPartida.GetInt("round");

		partidaTerminada = false;
		hayGanador = false;
		hayMovimientoRival = false;
		enviaMovimiento = false;
		tiradaRival = false;
		bloqueado = true;
		
		// Scores are reset here and then reread from the snapshot below.
		numRondasGanadasUser = 0;
		numRondasGanadasRival = 0;
		
		arrayFichasTiradas = new float[7,7,1];
		arrayHuecoLibreColumna = new int[7];
		
		
		for(int c =0; c<7; c ++){
			for(int f =0; f<7; f ++){
				arrayFichasTiradas[c,f,0] = 0;
			}
			
			
		}
		
		if(idWinner == sfsGame.idActualUser || idWinner == sfsGame.idRivalUser ){
			partidaTerminada = true;
		}
		
		
		////////////////////////////////
		SFSObject lastMove = (SFSObject)datosPartida.GetSFSObject("lastMove");
		if(lastMove!= null){
			Debug.Log("HAY ULTIMO MOVIMIENTO");
			hayMovimientoRival = true;
		}
		
		
		
		Image colorUser = GameObject.Find("ColorUser").GetComponent<Image>();
		Image colorRival = GameObject.Find("ColorRival").GetComponent<Image>();
		
		// The server's numVictoriasUser counts for idUser1, so the player in the other seat swaps
		// the two counts and plays blue instead of red.
		if(sfsGame.idActualUser == datosPartida.GetUtfString("idUser1")){
			_colorFichas = 1; //rojo
			
			numRondasGanadasUser = datosPartida.GetInt("numVictoriasUser");
			numRondasGanadasRival = datosPartida.GetInt("numVictoriasRival");

			
			colorUser.sprite = Resources.Load <Sprite> ("Textures/C4/fichaRojaMarcadorLeft");
			colorRival.sprite = Resources.Load <Sprite> ("Textures/C4/fichaAzulMarcadorRight");

			imagenMarcadorUser.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerRojoLeft");
			imagenMarcadorRival.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerAzulRight");
			
			imagenMarcadorPuntosRondaUser.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerRojoLeft");
			imagenMarcadorPuntosTotalUser.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerRojoLeft");
			imagenMarcadorPuntosRondaRival.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerAzulLeft");
			imagenMarcadorPuntosTotalRival.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerAzulLeft");
			
		}else{
			_colorFichas = 2; //azul
			numRondasGanadasUser = datosPartida.GetInt("numVictoriasRival");
			numRondasGanadasRival = datosPartida.GetInt("numVictoriasUser");
			
			colorUser.sprite = Resources.Load <Sprite> ("Textures/C4/fichaAzulMarcadorLeft");
			colorRival.sprite = Resources.Load <Sprite> ("Textures/C4/fichaRojaMarcadorRight");

			imagenMarcadorUser.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerAzulLeft");
			imagenMarcadorRival.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerRojoRight");
			
			imagenMarcadorPuntosRondaUser.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerAzulLeft");
			imagenMarcadorPuntosTotalUser.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerAzulLeft");
			imagenMarcadorPuntosRondaRival.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerRojoLeft");
			imagenMarcadorPuntosTotalRival.sprite = Resources.Load <Sprite> ("Textures/C4/bgPlayerRojoLeft");
		}
		
		
		
		
		reproduceMovimientoRival = false;
		GameObject fichaUI;
		
		int colum= 0;
		int fil= 0;
		// Each stored piece is placed directly, with a kinematic Rigidbody2D so it does not fall;
		// row 3, for example, sits at y = -314 + 267 = -47.
		tablero = datosPartida.GetSFSArray("board");
		int size_tablero = tablero.Size();
		Debug.Log("tablero "+tablero+"   size_tablero "+size_tablero);
		for(int i = 0; i<size_tablero; i++){
			colum = tablero.GetSFSObject(i).GetInt("x");
			fil = tablero.GetSFSObject(i).GetInt("y");
			// Only the piece matching the rival's lastMove in position and color is skipped, and
			// only while the game runs. Skipping it leaves that cell empty so hideCargando can
			// drop it with animation.
			if(hayMovimientoRival && !partidaTerminada && lastMove.GetUtfString("idUser")!= sfsGame.idActualUser && lastMove.GetInt("x") == colum && 
			   lastMove.GetInt("y") == fil &&
			   lastMove.GetInt("color") == tablero.GetSFSObject(i).GetInt("color")){
				Debug.Log("------------------------------------------------------------------REPRODUCIR ULTIMO MOVIMIENTO");
				reproduceMovimientoRival = true;
				// Column objects are numbered from 1, so the 0-based column from the server gets
				// +1.
				numColumnaUltimoMovimientoRival = colum+1;
				
				Debug.Log("lastMove.GetBool(win) "+lastMove.GetBool("win"));
				// The rival's win is subtracted here because validaHayGanador adds it back when
				// the replayed piece completes the line.
				if(lastMove.GetBool("win")){
					Debug.Log("**************** movimiento ganador");
					numRondasGanadasRival--;
					Debug.Log("**************** numRondasGanadasRival "+numRondasGanadasRival);
				}
				
			}else{
				
				arrayFichasTiradas[colum,fil,0] = tablero.GetSFSObject(i).GetInt("color");
				// The height goes up before naming, so the third piece in a column is named, for
				// example, "FichaRoja3".
				arrayHuecoLibreColumna[colum]++;
				
				
				if(tablero.GetSFSObject(i).GetInt("color") == 1){ //rojo
					fichaUI = GameObject.Instantiate<GameObject>(prefabFichaRoja.gameObject);
					fichaUI.name = "FichaRoja";
				}else{
					fichaUI = GameObject.Instantiate<GameObject>(prefabFichaAzul.gameObject);
					fichaUI.name = "FichaAzul";
				}
				
				fichaUI.name +=	arrayHuecoLibreColumna[colum].ToString();
				fichaUI.transform.SetParent(GameObject.Find("Columna"+(colum+1)).transform);
				fichaUI.transform.GetComponent<Rigidbody2D>().isKinematic = true;
				fichaUI.transform.localPosition = new Vector3(0, -314f + 89 * fil, 0);
				fichaUI.transform.localScale = new Vector3(1,1,1);
				
			}
		}
		
		
		Debug.Log("****///////**** numRondasGanadasRival "+numRondasGanadasRival);
		
		puntosUser.text =  numRondasGanadasUser.ToString();
		puntosRival.text =  numRondasGanadasRival.ToString();
		
		marcadorPuntosUser.text =  numRondasGanadasUser.ToString();
		marcadorPuntosRival.text =  numRondasGanadasRival.ToString();
		
		
		// On the local turn input unlocks, but the "my turn" image stays hidden while a replay is
		// pending; finMovimientoFicha shows it after the piece lands. On the rival's turn, or when
		// the game is over, input stays locked.
		if(!partidaTerminada){
			if(idTurno == sfsGame.idActualUser){
				if(!reproduceMovimientoRival){
					imagenMiTurno.SetActive(true);
				}
				imagenSuTurno.SetActive(false);
				bloqueado = false;
			}else if(idTurno == sfsGame.idRivalUser){
				imagenMiTurno.SetActive(false);
				imagenSuTurno.SetActive(true);
				
				bloqueado = true;
			}
		}else{
			imagenMiTurno.SetActive(false);
			imagenSuTurno.SetActive(false);
			bloqueado = true;
		}

		
		
	
		
		cfg.refreshInfoRival(datosPartida.GetBool("rivalConnected"), datosPartida.GetBool("rivalInGame"));
	
		showInfoRivalStausConnexion(datosPartida.GetBool("rivalConnected"), datosPartida.GetBool("rivalInOtherGame"), partidaTerminada); //me muestro en el mismo render que le rival

		// Must come last, because the replay it may start depends on the board arrays filled
		// above.
		hideCargando();
	}
	
	/// <summary>
	/// Handles a move reported by the server. If the round has already ended, the move belongs to
	/// the next round: it is not drawn, and moveNextRound makes clickSiguienteRonda reload the
	/// state. Otherwise the flags are reset and the new turn is read.
	/// </summary>
	public void moveResponse(SFSObject movimiento){

		if(!rondaTerminada){
			if(isDebug){
				Debug.Log("****************************moveResponse");
				Debug.Log("--------------------turn "+movimiento.GetUtfString("turn"));
				Debug.Log("x "+movimiento.GetInt("x"));
				Debug.Log("y "+movimiento.GetInt("y"));
				Debug.Log("color "+movimiento.GetInt("color"));
				Debug.Log("empate "+movimiento.GetBool("empate"));
			}
			reproduceMovimientoRival = false;
			partidaTerminada = false;
			hayGanador = false;
			bloqueado = true;
			enviaMovimiento = false;
			tiradaRival = false;
			columnaPulsada = false;
			currentColHover = null;
			
			idTurno = movimiento.GetUtfString("turn");
			
			// When the turn passes to the local user, the reported move was the rival's, so its
			// column ("x" + 1) drops the piece with tiradaRival set. When the turn is the rival's,
			// nothing is dropped and input stays locked.
			if(idTurno == sfsGame.idActualUser){
				panelNoEsTuTurno.SetActive (false);
				bloqueado = false;
				tiradaRival = true;
				C4ScriptColumna col =GameObject.Find("Columna"+(movimiento.GetInt("x")+1).ToString()).GetComponent<C4ScriptColumna>();
				panelNoEsTuTurno.SetActive(false);
				col.tirarFicha();
			}
		}else{
			Debug.Log("move next round; don't show");
			moveNextRound = true;
		}

	}
	

	/// <summary>
	/// Handles a finished round. On a draw the final piece is dropped and the turn comes from the
	/// server. On a local win only texts and the turn change. On a loss the rival's winning piece
	/// is dropped and the turn passes to the local user.
	/// </summary>
	public void roundEND(SFSObject obj){
		
		if(isDebug){
			Debug.Log("FIN RONDA");
			Debug.Log("----idUserWin "+obj.GetUtfString("idUserWin"));
			Debug.Log("¿esta bloqueado? "+bloqueado);
			Debug.Log("--------------------turn "+obj.GetUtfString("turn"));
			Debug.Log("x "+obj.GetInt("x"));
			Debug.Log("y "+obj.GetInt("y"));
			Debug.Log("color "+obj.GetInt("color"));
			Debug.Log("empate "+obj.GetBool("empate"));
		}



		empate = obj.GetBool("empate");

		
		bloqueado = true;

		if(empate){
			
			textoFinRonda.text = "¡EMPATE!";
			bloqueado = false;
			// tiradaRival stays true while this piece drops, which keeps enviarMovimiento from
			// sending a move.
			tiradaRival = true;
			C4ScriptColumna col =GameObject.Find("Columna"+(obj.GetInt("x")+1).ToString()).GetComponent<C4ScriptColumna>();
			col.tirarFicha();
			idTurno = obj.GetUtfString("turn");
			
			rondaTerminada = true;

		}else{
			if(obj.GetUtfString("idUserWin") == sfsGame.idActualUser){ //gana el jugador
				hayGanador = true;
				
				
				Debug.Log("GANAS ronda");
				textoFinRonda.text = "¡HAS GANADO LA RONDA!";
				idTurno = sfsGame.idRivalUser;
				
			}else{ //gana rival
				hayGanador = false;
				Debug.Log("PIERDES ronda");
				textoFinRonda.text = "¡HAS PERDIDO LA RONDA!";

				Debug.Log("Ha tirado el rival");
				bloqueado = false;
				tiradaRival = true;
				C4ScriptColumna col =GameObject.Find("Columna"+(obj.GetInt("x")+1).ToString()).GetComponent<C4ScriptColumna>();
				col.tirarFicha();
				idTurno = sfsGame.idActualUser;
			}
			rondaTerminada = true;
			numRondasGanadasUser = 0;
			numRondasGanadasRival = 0;

			// Scores are recounted from the server's list; ["A","B","A"] with local id "A" gives 2
			// to 1 and round 4. A draw skips this recount, so the round number does not advance
			// here.
			idRoundWinners = obj.GetSFSArray("idRoundWinners");
			int size_idRoundWinners = idRoundWinners.Size();
			for(int i =0; i<size_idRoundWinners; i++){
				Debug.Log("id ganador ronda "+(i+1)+"  --->  "+idRoundWinners.GetUtfString(i));
				if(sfsGame.idActualUser == idRoundWinners.GetUtfString(i)){
					numRondasGanadasUser++;
				}else{
					numRondasGanadasRival++;
				}
			}
			puntosUser.text =  numRondasGanadasUser.ToString();
			puntosRival.text =  numRondasGanadasRival.ToString();
			
			numRonda = size_idRoundWinners+1;
		}
		
		
		
	}
	/// <summary>
	/// Handles the end of the game: logs an analytics event, records the winner, recounts the round
	/// wins and fills in the final texts.
	/// </summary>
	public void gameEND(SFSObject obj){
		if(isDebug){
			Debug.Log("FIN PARTIDA");
			Debug.Log("----idUserWin "+obj.GetUtfString("idUserWin"));
			Debug.Log("¿esta bloqueado? "+bloqueado);
			Debug.Log("--------------------turn "+obj.GetUtfString("turn"));
			Debug.Log("x "+obj.GetInt("x"));
			Debug.Log("y "+obj.GetInt("y"));
			Debug.Log("color "+obj.GetInt("color"));
		}
		
		logAnalyticsEventUSERACTION("TERMINA_"+getGameNameById());



		// With this set, mostrarFinPartida does not open the final panel itself.
		isGameEndResponse = true;
		
		partidaTerminada = true;
		idWinner = obj.GetUtfString("idUserWin");
		numRondasGanadasUser = 0;
		numRondasGanadasRival = 0;
		idRoundWinners = obj.GetSFSArray("idRoundWinners");
		int size_idRoundWinners = idRoundWinners.Size();
		for(int i =0; i<size_idRoundWinners; i++){
			Debug.Log("id ganador ronda "+(i+1)+"  --->  "+idRoundWinners.GetUtfString(i));
			if(sfsGame.idActualUser == idRoundWinners.GetUtfString(i)){
				numRondasGanadasUser++;
			}else{
				numRondasGanadasRival++;
			}
		}
		mostrarFinPartida();
		
		
		// If the rival won, their final piece is dropped first; after it lands, finMovimientoFicha
		// opens the final panel because partidaTerminada is set.
		if(idWinner != sfsGame.idActualUser){ //gana rival
			Debug.Log("Ha tirado el rival");
			bloqueado = false;
			tiradaRival = true;
			C4ScriptColumna col =GameObject.Find("Columna"+(obj.GetInt("x")+1).ToString()).GetComponent<C4ScriptColumna>();
			col.tirarFicha();

		}else{
			bloqueado = true;
		}
		
		
	}


	





	/// <summary>
	/// Only connection changes for the rival's id update the rival info; the in-game flag is always
	/// passed as false here.
	/// </summary>
	protected override void userConnexion(SFSObject datosConexion){
		if(isDebug){
			Debug.Log("-------------- USER CONEXION -------------------");
		}

		if(datosConexion.GetUtfString("idUser") == sfsGame.idRivalUser ){
			if(datosConexion.GetBool("connected")){
				cfg.refreshInfoRival(true,false);
			}else{
				cfg.refreshInfoRival(false,false); //rival offline
			}
		}






	}




	/// <summary>
	/// Updates the rival's in-game state and shows an "entered" or "left" notice, but only while
	/// the game is unfinished. The notice is suppressed while PanelInfoRIG is active.
	/// </summary>
	private void inGame(SFSObject datosConexion){
		if(isDebug){
			Debug.Log("--------------------------------------- IN GAME ----------------------------------------");
		}
		
		if(isDebug){
			Debug.Log("---------------------------datosConexion.GetBool (connected) "+datosConexion.GetBool ("connected"));
		}
		
		if(isDebug){
			Debug.Log("---------------------------datosConexion.GetUtfString (idGame) "+datosConexion.GetUtfString ("idGame"));
		}
		bool mostrarNotificacion = true;
		if(this.PanelInfoRIG.activeInHierarchy == true){ //si en juegos sin internet el pupup esta activo no mostarr mensaje
			Debug.Log("PANEL INFO AVISANDO ACTIVO");
			endPuntosSuspensivos = true;
			mostrarNotificacion = false;
		}
		
		
		if(!partidaTerminada){
			
			cfg.refreshInfoRival(true,datosConexion.GetBool ("connected")); //cambio el render info del rival

			
			string nombreRival = sfsGame.nameRivalUser;
			
			if(datosConexion.GetBool ("connected") == false){ //rival sale de la partida
				
				if(mostrarNotificacion){
					// Switching the panel off and on again restarts its enable cycle even if it is
					// already visible, so the new text shows from the start.
					panelNotificaciones.SetActive (false);
					panelNotificaciones.SetActive (true);
					panelNotificaciones.GetComponentInChildren<Text>().text = nombreRival+" ha salido de la partida";
				}else{
					panelNotificaciones.SetActive (false);
				}
			}else{
				
				if(mostrarNotificacion){
					panelNotificaciones.SetActive (false);
					panelNotificaciones.SetActive (true);
					panelNotificaciones.GetComponentInChildren<Text>().text = nombreRival+" ha entrado en la partida";
				}else{
					panelNotificaciones.SetActive (false);
				}
			}
			
			
			animacionNotification.Play();
			
			// Fades the notification background to full opacity over one second.
			panelNotificaciones.GetComponent<Image> ().CrossFadeAlpha (1, 1, false);
		}

		
	}




	
	/// <summary>
	/// Treats the rival leaving as a forfeit win, but only when the game is unfinished and the
	/// message's integer idGame, as a string, equals the current game id.
	/// </summary>
	public void rivalLeave(SFSObject obj){
		if(isDebug){
			Debug.Log("-------------- RIVAL LEAVE -------------------");
		}

		if(!partidaTerminada){
			if(obj.GetInt("idGame").ToString() == sfsGame.idGame){ //gana el jugador por abandono
				
				Debug.Log("HAS GANADO POR ABANDONO");
				bloqueado = true;
				
				panelSalirRealTime.SetActive(false);
				panelFinPartida.SetActive(true);
				icoCoronaRival.SetActive(false);
				
				totalPuntosNombreUser.text = sfsGame.nameActualUser;
				totalPuntosNombreRival.text = sfsGame.nameRivalUser;
				
				
				// Scores show "-" because the game ended by forfeit rather than on rounds.
				puntuacionTotalUser.text = "-";
				puntuacionTotalRival.text = "-";
				
				textoFinPartida.fontSize = 40;
				textoFinPartida.text = "TU RIVAL HA ABANDONADO.\n¡HAS GANADO LA PARTIDA!";
				
				cfg.refreshInfoRival(false, false); //rival offline
				
			}
		}
		
		
		
	}

	/// <summary>
	/// A turn error from the server is only logged; no state changes.
	/// </summary>
	public void errorTurn(){
		
		Debug.Log("ERROR DE TURNO");
		

	}






	/// <summary>
	/// Returns to the lobby scene recorded in sfsGame.lastLobbyScene.
	/// </summary>
	protected void gameRoomJoin(){
		Application.LoadLevel(sfsGame.lastLobbyScene);
	}


	protected void gameRoomExit(String userName){
		Debug.Log("gameRoomExit");
	}



	/// <summary>
	/// Reloads the four-in-a-row scene by name.
	/// </summary>
	protected void conecta4GameRoomJoin(){
		Debug.Log("conecta4GameRoomJoin");
		Application.LoadLevel("C4Scene");
	}

	//MIS FUNCIONES
	public bool insertFicha(int colorFicha, int numColumna){


		// Writes the color into the column's next free row and raises its height; with height 2
		// the piece goes to row 2 and the height becomes 3. A full column (7) returns false and
		// changes nothing.
		if(arrayHuecoLibreColumna[numColumna] < 7){//comprueba si aun se puede tirar ficha en la columna
			
			arrayFichasTiradas[numColumna,arrayHuecoLibreColumna[numColumna],0] = colorFicha;
			arrayHuecoLibreColumna[numColumna] ++;
			return(true);
		}
		return (false);
	}
	/// <summary>
	/// Checks the piece just placed in numColumna, at row height - 1. It scans the column, the row
	/// and both diagonals through that cell, counting consecutive cells of colorFicha and resetting
	/// on a mismatch; a count of 4 marks a win. Then it checks for a full board, settles the
	/// round-end text and state, and always ends by calling enviarMovimiento.
	/// </summary>
	public void validaHayGanador(int colorFicha, int numColumna){


		
		fichasEnRaya = 0;




		// If the column is empty, this value is -1 and the loops below index out of range.
		int filaFicha = arrayHuecoLibreColumna[numColumna] -1;

		
		
		Debug.Log("--------------------- HUECO LIBRE "+arrayHuecoLibreColumna[numColumna]);
		// Vertical scan, from the new piece down to the bottom row.
		for (int fil = filaFicha; fil>=0; fil--){
			
			Debug.Log("V :: arrayFichasTiradas["+numColumna+","+fil+",0] "+arrayFichasTiradas[numColumna,fil,0]);
			if(arrayFichasTiradas[numColumna,fil,0] == colorFicha){
				fichasEnRaya++;
				
				
				
				if(fichasEnRaya == 4){
					
					// A line counts as a win for the local player's color, and also for the
					// rival's color while a rival piece is being dropped.
					if(colorFicha == _colorFichas || (tiradaRival && colorFicha != _colorFichas) ){
						hayGanador = true;
					}
					
					Debug.Log("GANAS color "+colorFicha);
					bloqueado = true;
					

				}
				
				
			}else{
				fichasEnRaya =0;
			}
			
		}
		
		
		fichasEnRaya = 0;
		
		Debug.Log("........................................");
		// Horizontal scan across the whole row of the new piece.
		for (int colum = 0; colum<7; colum++){
			
			Debug.Log("H :: arrayFichasTiradas["+colum+","+filaFicha+",0] "+arrayFichasTiradas[colum,filaFicha,0] );
			if(arrayFichasTiradas[colum,filaFicha,0] == colorFicha){
				fichasEnRaya++;
				
				
				
				if(fichasEnRaya == 4){
					
					if(colorFicha == _colorFichas || (tiradaRival && colorFicha != _colorFichas) ){
						hayGanador = true;
					}
					Debug.Log("GANAS color "+colorFicha);
					bloqueado = true;

					

				}
			}else{
				fichasEnRaya =0;
			}
		}
		
		fichasEnRaya = 0;
		
		// Rising diagonal, with row = filaFicha + (column - numColumna). For a piece at column 3,
		// row 2: column 0 maps to row -1 and is skipped, column 1 to row 0, column 6 to row 5.
		for (int colum = 0; colum<7; colum++){
			int fila = filaFicha;
			if(colum < numColumna){
				fila = filaFicha - (numColumna - colum);	
			}
			if(colum > numColumna){
				fila = filaFicha + (colum - numColumna);	
			}
			
			if(fila>=0 && fila <7){

				
				if(arrayFichasTiradas[colum,fila,0] == colorFicha){
					fichasEnRaya++;
					
					
					
					if(fichasEnRaya == 4){

						
						if(colorFicha == _colorFichas || (tiradaRival && colorFicha != _colorFichas) ){
							hayGanador = true;
						}
						Debug.Log("GANAS color "+colorFicha);
						bloqueado = true;
						

					}
				}else{
					fichasEnRaya =0;
				}
			}
		}
		
		
		fichasEnRaya = 0;
		
		// Falling diagonal, with row = filaFicha - (column - numColumna). For a piece at column 3,
		// row 2: column 0 maps to row 5, column 5 to row 0, and column 6 to row -1, which is
		// skipped.
		for (int colum = 0; colum<7; colum++){
			
			int fila = filaFicha;
			if(colum < numColumna){
				fila = filaFicha + (numColumna - colum);	
			}
			if(colum > numColumna){
				fila = filaFicha - (colum - numColumna);	
			}
			
			if(fila>=0 && fila <7){

				
				if(arrayFichasTiradas[colum,fila,0] == colorFicha){
					fichasEnRaya++;
					
					
					
					if(fichasEnRaya == 4){

						
						if(colorFicha == _colorFichas || (tiradaRival && colorFicha != _colorFichas) ){
							hayGanador = true;
						}
						Debug.Log("GANAS color "+colorFicha);
						bloqueado = true;
						

					}
				}else{
					fichasEnRaya =0;
				}
			}
		}
		
		
		int huecosTotalesLibres = 0;
		Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
		for(int j = 0; j<7; j++){
			Debug.Log("arrayHuecoLibreColumna["+j+"] "+arrayHuecoLibreColumna[j]);
			// 7 minus the height of each column. The board is full, and the round a draw, when the
			// total reaches 0.
			huecosTotalesLibres = huecosTotalesLibres + (7-arrayHuecoLibreColumna[j]);
		}
		
		Debug.Log("HUECOS LIBRES TOTALES: "+huecosTotalesLibres);
		
		Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
		// empate is only set here, never cleared; clickSiguienteRonda resets it.
		if(huecosTotalesLibres == 0){
			empate = true;
		}
		
		
		
		if(hayGanador || empate){
			bloqueado = true;
		}
		
		
		
		// The rival's count goes up for a replayed rival win; a draw scores for nobody.
		if(hayGanador && reproduceMovimientoRival || empate){
			// Since && binds tighter than ||, the enclosing block runs for a replayed winning
			// rival move or for any draw, and the increment is limited to the first case.
			if(hayGanador && reproduceMovimientoRival) numRondasGanadasRival++;
			rondaTerminada = true;
			
			
			
			if(empate){
				Debug.Log("HAY EMPATE");
				bloqueado = true;
				textoFinRonda.text = "¡EMPATE!";
				
			}else{
				Debug.Log("PIERDES ronda");
				bloqueado = true;
				textoFinRonda.text = "¡HAS PERDIDO LA RONDA!";
				
				
			}
			
			
		}
		
		
		// Called on every check; enviarMovimiento itself decides whether anything is sent.
		enviarMovimiento(numColumna);
		
	}
	
	
	
	
	/// <summary>
	/// Sends the move only on the local turn, and only when the piece is neither a replay nor a
	/// rival drop. "y" is height - 1, the row insertFicha just filled, and "win" and "empate" carry
	/// the results of validaHayGanador.
	/// </summary>
	private void enviarMovimiento(int numColumna){
		if(isDebug){
			Debug.Log("////////////////////////////////////////////////////////////////////////////////////////////");
			Debug.Log("envia movimiento? this.idTurno "+idTurno);
			Debug.Log("envia movimiento? this.sfsGame.idActualUser "+sfsGame.idActualUser);
			Debug.Log("envia movimiento? reproduceMovimientoRival "+reproduceMovimientoRival);
			Debug.Log("envia movimiento? tiradaRival "+tiradaRival);
			Debug.Log("////////////////////////////////////////////////////////////////////////////////////////////");
		}
		if(idTurno == sfsGame.idActualUser && !reproduceMovimientoRival && !tiradaRival){
			if(isDebug){
				Debug.Log("////////////////////////////////////////////////// moveConecta4Request");
				Debug.Log("// idUserMove "+sfsGame.idActualUser);
				Debug.Log("// idUser2 "+sfsGame.idRivalUser);
				Debug.Log("// _colorFichas "+_colorFichas);
				Debug.Log("// x "+numColumna);
				Debug.Log("// y "+(arrayHuecoLibreColumna[numColumna] -1));
				Debug.Log("// win "+hayGanador);
				Debug.Log("// empate "+empate);
			}
			param = new SFSObject();
			param.PutUtfString("idUserMove", sfsGame.idActualUser);
			param.PutUtfString("idUser2", sfsGame.idRivalUser);
			param.PutUtfString("idGame", sfsGame.idGame);
			param.PutInt("x", numColumna);
			param.PutInt("y", arrayHuecoLibreColumna[numColumna] -1);
			param.PutInt("color", _colorFichas);
			param.PutBool("win", hayGanador);
			param.PutBool("empate", empate);
			sfm.sendSFSMessage("moveConecta4Request", param, null);
			
			// Restarts the shared game timer after each sent move.
			timerGame = 0;
		}
	}
	
	/// <summary>
	/// Runs when a piece stops. It acts only when no C4ScriptFicha component remains under
	/// ContainerFichasColumnas, and then updates the turn images, the lock and whichever end panel
	/// applies.
	/// </summary>
	public void finMovimientoFicha(){
		Debug.Log("++++++++++++++finMovimientoFicha this.idTurno "+idTurno);
		fichaEnMovimiento = false;
		reproduceMovimientoRival = false;
		
		if(GameObject.Find("ContainerFichasColumnas").GetComponentsInChildren<C4ScriptFicha>().Length == 0){
			
			if(idTurno == sfsGame.idActualUser){
				bloqueado = false;
				imagenMiTurno.SetActive(true);
				imagenSuTurno.SetActive(false);
				
				tiradaRival =false;
			}else{
				bloqueado = true;
				imagenMiTurno.SetActive(false);
				imagenSuTurno.SetActive(true);
			}
			
			
			// In the final panel, the crown of the player who did not win is hidden.
			if(partidaTerminada){
				bloqueado = true;
				panelFinPartida.SetActive(true);
				
				if(idWinner == sfsGame.idActualUser){
					icoCoronaRival.SetActive(false);

				}else{
					icoCoronaUser.SetActive(false);

				}

				totalPuntosNombreUser.text = sfsGame.nameActualUser;
				totalPuntosNombreRival.text = sfsGame.nameRivalUser;

				puntuacionTotalUser.text =  numRondasGanadasUser.ToString();
				puntuacionTotalRival.text =  numRondasGanadasRival.ToString();
				
				imagenMiTurno.SetActive(false);
				imagenSuTurno.SetActive(false);
			}
			
			
			// The rival's score is refreshed here because validaHayGanador may have just raised it
			// for a replayed winning move.
			if(rondaTerminada){

								
				puntosRival.text =  numRondasGanadasRival.ToString();
				marcadorPuntosRival.text =  numRondasGanadasRival.ToString();
				
				bloqueado = true;
				panelNoEsTuTurno.SetActive(false);
				panelFinRonda.SetActive(true);
				
			}
			
		}
		
	}


	
	/// <summary>
	/// Closing the "not your turn" notice unlocks input only on the local turn.
	/// </summary>
	public void clickAceptarNoEsTuTurno(){
		
		if(isUserTurn()){
			bloqueado = false;
		}
	}
	
	
	
	
	
	/// <summary>
	/// Starts the next round: it clears the round flags, shows the round banner (hidden after 0.5 s
	/// through setTimer, which calls hidePanelSiguienteRonda by name), destroys every piece under
	/// tableroUI and resets the board model.
	/// </summary>
	public void clickSiguienteRonda(){
		bloqueado = true;
		empate= false;
		hayGanador = false;
		reproduceMovimientoRival = false;

		panelFinRonda.SetActive(false);
		
		textoSiguienteRonda.text = "¡RONDA "+numRonda+"!";

		setTimer(0.5f, "hidePanelSiguienteRonda");
		panelSiguienteRonda.SetActive(true);
		
		

		PanelSiguienteRondaExterno.SetActive(false);
		
		puntosNombreUser.text = sfsGame.nameActualUser;
		puntosNombreRival.text = sfsGame.nameRivalUser;
		
		
		marcadorPuntosUser.text =  numRondasGanadasUser.ToString();
		marcadorPuntosRival.text =  numRondasGanadasRival.ToString();

		
		

		
		int size_tablero_limpio = tableroUI.GetComponentsInChildren<C4ScriptFicha>().Length;
		if(size_tablero_limpio >0){
			C4ScriptFicha[] listFichasTablero = tableroUI.GetComponentsInChildren<C4ScriptFicha>();
			foreach(C4ScriptFicha obj in listFichasTablero){
				GameObject.Destroy(obj.gameObject);
			}
		}
		
		arrayFichasTiradas = new float[7,7,1];
		arrayHuecoLibreColumna = new int[7];
		
		for(int colum =0; colum<7; colum ++){
			for(int fil =0; fil<7; fil ++){
				arrayFichasTiradas[colum,fil,0] = 0;
			}
			
		}
		
		rondaTerminada= false;
		
		// A move that arrived during the round-end panel was not drawn, so the full state is
		// requested again behind the loading panel.
		if(moveNextRound){
			panelCargando.SetActive(true);
			getGameData();
			moveNextRound = false;
		}
		
		
	}
	
	/// <summary>
	/// Outside real-time mode the player leaves at once by joining the "game" room. In real-time
	/// mode a confirmation panel opens first; clickSalir leaves and clickCancelar closes it.
	/// </summary>
	public void clickBotonVolver(){
		
		if(sfsGame.gameMode != "realTime"){
			
			logAnalyticsEventCLOSEGAME();
			
			sfm.smartFox.Send(new JoinRoomRequest("game"));
		}else{
			pushBackRealTime();
		}
	}
	public void pushBackRealTime(){
		bloqueado = true;
		panelSalirRealTime.SetActive(true);
	}

	public void clickSalir(){
		logAnalyticsEventCLOSEGAME();
		sfm.smartFox.Send(new JoinRoomRequest("game"));
	}
	
	public void clickCancelar(){
		
		panelSalirRealTime.SetActive(false);
		
		// Cancelling unlocks input only if it is the local player's turn.
		if(idTurno == sfsGame.idActualUser){
			bloqueado = false;
		}
	}
	
	

	/// <summary>
	/// True when the turn id equals the local user's id.
	/// </summary>
	public bool isUserTurn(){
		if(idTurno == sfsGame.idActualUser){
			return(true);
		}
		return (false);
	}




	/// <summary>
	/// A lock request always applies. An unlock applies only on the local turn, with no replay,
	/// rival drop or falling piece in progress, and with neither end panel open.
	/// </summary>
	public void bloquear(bool bloq){
		if(!bloq){
			if(idTurno == sfsGame.idActualUser && !reproduceMovimientoRival && !tiradaRival && !fichaEnMovimiento && !panelFinRonda.activeInHierarchy && !panelFinPartida.activeInHierarchy){
				bloqueado = bloq;
			}
		}else{
			bloqueado = bloq;
		}
	}



	
	public bool popupActivo(){
		
		// True when any of these seven panels is active.
		if(panelConectionLost.activeInHierarchy || 
		   panelFinPartida.activeInHierarchy || 
		   panelFinRonda.activeInHierarchy || 
		   panelNoEsTuTurno.activeInHierarchy || 
		   panelRivalHaSalido.activeInHierarchy || 
		   panelRivalHaEntrado.activeInHierarchy || 
		   panelSalirRealTime.activeInHierarchy){
			return(true);
		}else{
			return(false);
		}
	}
	
	
	/// <summary>
	/// After loading, the held-back rival move is dropped first, through its 1-based column; only
	/// if there is none does a finished game show its end screen directly.
	/// </summary>
	private void hideCargando(){
		panelCargando.SetActive(false);
		
		if(reproduceMovimientoRival){
			Debug.Log("---------------------++++++++++++++++++++++++++--------------------REPRODUCIR ULTIMO MOVIMIENTO");
			
			bloqueado = false;
			tiradaRival = true;
			
			C4ScriptColumna col =GameObject.Find("Columna"+numColumnaUltimoMovimientoRival.ToString()).GetComponent<C4ScriptColumna>();
			col.tirarFicha();
		}else if(partidaTerminada){
			bloqueado = true;
			mostrarFinPartida();
		}
	}
	
	
	/// <summary>
	/// Timer callback for the round banner; it unlocks input only on the local turn when no replay
	/// is pending.
	/// </summary>
	public void hidePanelSiguienteRonda(){
		panelSiguienteRonda.SetActive(false);
		
		if(!reproduceMovimientoRival && idTurno == sfsGame.idActualUser){
			bloqueado = false;
		}
		
		rondaTerminada = false;
		
	}
	
	
	private void mostrarRivalHaSalido(){
		Debug.Log(" RIVAL INGAME????? "+cfg.rivalInGame);
		// Shown only when the final panel is closed and cfg reports the rival as out of the game.
		if(!panelFinPartida.activeInHierarchy && !cfg.rivalInGame){
			bloqueado = true;
			panelRivalHaSalido.SetActive(true);
			
			mostradoRivalHaSalido = true;
			timerHaSalidoActivo = false;
			
			
		}
		
		
		
	}
	
	
	/// <summary>
	/// Sets the win or lose texts and the final scores. The panel itself opens here only when the
	/// call did not come from gameEND; in that case finMovimientoFicha opens it later.
	/// </summary>
	public void mostrarFinPartida(){
		panelNoEsTuTurno.SetActive (false);
		
		if(idWinner == sfsGame.idActualUser){
			Debug.Log("GANAS");
			hayGanador = true;
			textoFinPartida.text = "¡HAS GANADO\nLA PARTIDA!";
			
		}else{
			Debug.Log("PIERDES");
			hayGanador = false;
			textoFinPartida.text = "¡HAS PERDIDO\nLA PARTIDA!";
			
		}

		puntuacionTotalUser.text =  numRondasGanadasUser.ToString();
		puntuacionTotalRival.text =  numRondasGanadasRival.ToString();
		
		
		if(!isGameEndResponse){
			bloqueado = true;
			panelNoEsTuTurno.SetActive(false);
			panelFinPartida.SetActive(true);
			imagenMiTurno.SetActive(false);
			imagenSuTurno.SetActive(false);
			
			totalPuntosNombreUser.text = sfsGame.nameActualUser;
			totalPuntosNombreRival.text = sfsGame.nameRivalUser;
			
			if(idWinner == sfsGame.idActualUser){
				icoCoronaRival.SetActive(false);
			}else{
				icoCoronaUser.SetActive(false);
			}
		}
		
	}
	
	
	/// <summary>
	/// Lets the base class open or close the final panel.
	/// </summary>
	protected override void closeOpenInfoPartida(bool b){
		
		panelFinPartida.SetActive(b);
		
	}
	
}
