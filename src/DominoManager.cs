/*
 * Runs the client side of a two-player dominoes match over SmartFoxServer messages. At start it
 * requests the match state, then rebuilds the hands, the draw pile and the board from the reply by
 * replaying every stored move. After that it decides whether the local player must play, draw or
 * pass. Tiles on the table form a left and a right chain hanging from the first tile, and
 * per-chain edge flags and turn counters choose where suggested tiles go. Every local action is
 * sent as a "moveDominoRequest" carrying the same set of fields, and incoming move messages update
 * the board, the scores and the turn panels.
 */
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using UnityEngine.UI;

public class DominoManager : GameManager
{
	
	/// <summary>
	/// Static handle to the running instance, assigned in _Start; a later _Start replaces it.
	/// </summary>
	public static DominoManager manager;
	
	/// <summary>
	/// Assigned from ConfigDomino.instance and initialised in _Start; every refreshInfoRival call
	/// goes through it.
	/// </summary>
	private ConfigDomino cfg;
	
	/// <summary>
	/// Gates only some of the Debug.Log calls; many logs in this class ignore it.
	/// </summary>
	private bool isDebug = true;
	
	/* GAME OBJECTS */
	public GameObject fichaPrefab;

	/// <summary>
	/// Shown by _Start unless the scene is reloaded after a lost connection, and hidden half a
	/// second after the match data arrives through the timer that calls hideCargando.
	/// </summary>
	public GameObject panelCargando;
	/// <summary>
	/// Rival entered/left banner used by inGame; its Text child receives the message.
	/// </summary>
	public GameObject panelNotificaciones;
	/// <summary>
	/// Played by inGame each time the rival entry/exit banner is refreshed.
	/// </summary>
	public Animation animacionNotification;
	public GameObject tapeteZoom;
	
	public bool musica = true;
	
	/* PANELES TAPETE */
	public GameObject panelFichasJugadas;
	/// <summary>
	/// Root tile of the board, the first tile played. Both chains attach to it while they are
	/// empty, and it is used as the end tile in that case. It is set by the replay in
	/// getUserGameResponse, by colocarPrimeraFicha and by a remote first move in
	/// movimientoResponse.
	/// </summary>
	private Ficha _fichaInicial;
	/// <summary>
	/// Tiles placed on the right side in play order; the last element is the current open right end
	/// that the next tile attaches to.
	/// </summary>
	private ArrayList _fichasDerecha;
	public bool _finTapeteDerecha = false;		// Al menos una ficha en la fila de derecha a llegado al final del tapete
	public bool _finGiroTapeteDerecha = false;	// Estan dandole la vuelta al final del tapete por la fila derecha
	public int _numeroGirosFichasDerecha = 0;	// cada cuan se toca el final del tapete se incrementa
	/// <summary>
	/// Left-side counterpart of _fichasDerecha; its last element is the open left end.
	/// </summary>
	private ArrayList _fichasIzquierda;
	public bool _finTapeteIzquierda = false;	// Al menos una ficha en la fila de izquierda a llegado al final del tapete
	public bool _finGiroTapeteIzquierda = false;	// Estan dandole la vuelta al final del tapete por la fila izquierda
	public int _numeroGirosFichasIzquierda = 0;	// cada cuan se toca el final del tapete se incrementa
	/// <summary>
	/// Zoom-out budget: alejarTablero decrements it on every call that zooms, and sePuedeAlejar
	/// reports whether it is still above zero.
	/// </summary>
	private int _numeroZooms = Constants.NUMBER_OF_ZOOMS;			// controla cuantas veces se puede alejar el tablero
	/// <summary>
	/// Reconnection text written into panelConectionLost by connectionLost.
	/// </summary>
	private string textConectionLost = string.Empty;
	/// <summary>
	/// Set true by finalizarPartida and by the replay when the last stored move ended the game;
	/// inGame and rivalLeave do nothing while it is true.
	/// </summary>
	public bool partidaTerminada = false;
	
	/* PANEL USUARIO PROPIO: MANO DEL USUARIO: MIS FICHAS */
	public GameObject panelFichasPropias;
	/// <summary>
	/// Local player's name label, filled from sfsGame.nameActualUser when the match data arrives.
	/// </summary>
	public Text jugadorPropioName;
	/// <summary>
	/// Shown while it is the local player's turn; panelTurnoRival is always set to the opposite
	/// state.
	/// </summary>
	public GameObject panelTurnoPropio;
	/// <summary>
	/// Running score, loaded from the server's puntosUser1 or puntosUser2 depending on idUser1.
	/// calcularGanador adds hand totals to it, and it is sent with every move.
	/// </summary>
	public int puntosUser = 0;	// Puntos del usuario
	
	/* PANEL USUARIO RIVAL: MANO DEL USUARIO: LAS FICHAS DEL RIVAL */
	public GameObject panelFichasRival;
	public Text jugadorRivalName;
	public GameObject panelTurnoRival;
	/// <summary>
	/// Rival's running score, loaded and sent alongside puntosUser; actualizarJugadaPartida and
	/// calcularGanador add the rival hand's pip total to it.
	/// </summary>
	public int puntosRival = 0;	// puntos del rival
	
	/* PANEL FICHAS MONTON */
	public GameObject panelFichasMonton;
	/// <summary>
	/// This label also stores the draw pile count. hacerJugada and robarResponse read it back with
	/// int.Parse, so it must hold only a number.
	/// </summary>
	public Text numFichasMonton;
	/// <summary>
	/// Draw prompt, shown by robarFicha and hidden again by cogerFicha once a tile is picked.
	/// </summary>
	public GameObject	avisoRobarFicha;
	/// <summary>
	/// Fixed 14 slots for the draw pile. Slot i holds pile tile i as a child Ficha. Slots beyond
	/// the pile size are deactivated, and a slot stays active only while its tile is still in the
	/// pile.
	/// </summary>
	public GameObject[] fichasMonton = new GameObject[14];

	/* TURNO JUGADOR: YO o EL RIVAL */
	private bool _miTurno = false;
	
	/* COSAS TIPO PRIMERA FICHA */
	private FichaValor _primeraFichaAJugar;		// Ficha con el numero mas alto del monton 

	/* PANTALLAS MODALES */
	public GameObject pantallasModales;
	
	/* BLOQUEADORES DE ACCION DE USUARIO */
	public bool bloqueado = false;	
	/// <summary>
	/// Edge colliders around the table; alejarTablero switches all four to triggers when it zooms
	/// out.
	/// </summary>
	public BoxCollider2D colliderTop, colliderRight, colliderBottom, colliderLeft;
	
	/* AVISOS DE CONEXIÓN */
	public GameObject panelConectionLost;

    /* FIN DE RONDA */
    public GameObject finRondaPanel;
    /// <summary>
    /// Text showing the local player's score line on the end-of-round panel.
    /// </summary>
    public GameObject finRondaPuntosUser;
    public GameObject finRondaPuntosRival;

    /* MARCADORES */
    public GameObject marcadorUser;
    /// <summary>
    /// Scoreboard label for the rival, written from puntosRival or from the scores carried by a
    /// move message.
    /// </summary>
    public GameObject marcadorRival;

	// Init
	protected override void _Start()
	{
		// Start-up order matters: the base start runs first, then the room and request settings,
		// then the config, then the empty chains, and only then is the match data requested.
		Debug.Log("START");
		
		// Base initialisation runs before the sfsGame and sfm fields are used below.
		base._Start ();
		
		/* Configuracion juego */
		sfsGame.idGame = sfsGame.idGame2;
		
		/* Request de conexión: Domino | Room: 1 | Nombre: dominoGame */
		gameRequest = true;
		// Room name handed to the connection object for joining.
		sfm._roomToJoin = "dominoGame";
		
		/* Panel de cargando activo */
		if (!sfsGame.lostConnexion) panelCargando.SetActive(true);
		// The flag is read before it is cleared, so only the first start after a lost connection
		// skips the loading panel.
		sfsGame.lostConnexion = false;
		
		/* Configuracion ofline comportamiento y estilo juego */
		cfg = ConfigDomino.instance;
		// Config must be initialised before any refreshInfoRival call that a reply handler may
		// make.
		cfg.initConfig();
		
		// Published before getGameData so that reply handlers reaching the manager find this
		// instance.
		manager = this;
		
		// Both chains start empty; each scene load rebuilds them from the replayed move list.
		_fichasIzquierda = new ArrayList ();
		_fichasDerecha = new ArrayList ();
		// Opening tile sought on an empty board: both values are 6, and resaltarFichasParaJugar
		// matches it in either orientation.
		_primeraFichaAJugar = new FichaValor();
		_primeraFichaAJugar.v1 = 6;
		_primeraFichaAJugar.v2 = 6;
		
		/* Conectamos y Obtenemos la Info de la partida seleccionada */
		getGameData();
		
		/* Si es mi turno... opciones posibles */
		if(_miTurno)
		{
			// getGameData only sends a request. The reply handler getUserGameResponse sets
			// _miTurno from the server and calls hacerJugada itself.
			hacerJugada();
		}
	}
	
	/// <summary>
	/// Per-frame hook from the base class; nothing happens each frame.
	/// </summary>
	protected override void _Update()
	{
		
	}

    // Cuando el usuario se presiona sobre el boton seguir, el jugador empieza una nueva ronda
    public void siguienteRonda()
    {
        // Reloading the scene discards every tile object. The next start requests fresh match data
        // and rebuilds the new round from it.
        finRondaPanel.SetActive(false);
        Application.LoadLevel("DominoScene");
    }
	
	/*****************************************************/
	/************ CONECTAR CON EL SERVIDOR ***************/
	/*****************************************************/
	// Entramos en el juego concreto
	protected void dominoGameRoomJoin()
	{
		// Loads the domino scene, whose start sequence then requests the match data.
		Application.LoadLevel ("DominoScene");
	}
	
	// Nos hemos conectado a Smartfox
	protected override void connectedToSmartfox()
	{

	}	
	
	// Hemos perdido la conexion al servidor de smartfox + reconectando...
	protected override void connectionLost()
	{
		// Remembered across the scene load, so that the next _Start does not show the loading
		// panel.
		sfsGame.lostConnexion = true;
		
		panelConectionLost.SetActive(true);
		
		// The leading newline pushes the text onto a second line inside the panel's Text
		// component.
		textConectionLost = "\nReconectando... ";
		panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;
	}

	// Hemos hecho el maximo de reconexions posibles y no hemos sido capaces de conectar
	protected override void maxReconnectTimes()
	{

	}
	
	// Un usuario se conecta o reconecta o sale
	protected override void userConnexion(SFSObject datosConexion)
	{
        // Reacts only to messages about the rival; connection changes of other users are ignored.
        if (isDebug) Debug.Log("-------------- USER CONEXION -------------------");
        // Compares the message's idUser with the stored rival id as strings.
        if (datosConexion.GetUtfString("idUser") == sfsGame.idRivalUser)
        {
            // The rival came back online: rival info is refreshed as connected but not yet in the
            // game, and player actions are blocked.
            if (datosConexion.GetBool("connected"))
            {
                cfg.refreshInfoRival(true, false);
                // Nothing in this handler clears bloqueado again, including the disconnect branch.
                bloqueado = true;
            }
            else
            {
                // Rival went offline: shown as neither connected nor in the game.
                cfg.refreshInfoRival(false, false);
            }
        }
	}	
	
	/* EXTERRNAL FUNCIONALITIES */
	protected override void hideErrorMessages ()
	{
		
	}
	
	/* FUNCIONES DE AYUDA PARA EL SETTIMEOUT */
	private void hideCargando()
	{
		// Called by name through setTimer("hideCargando"), so renaming the method breaks the
		// loading panel timeout.
		panelCargando.SetActive(false);
	}
	
	
	/*****************************************************/
	/********* OBTENER MENSAJES DE DATOS PARTIDA *********/
	/*****************************************************/
	protected void getGameData()
	{
		// Datos que enviamos a Smartfox , Join Room CREA UNA PARTIDA X
		SFSObject requestObj = new SFSObject();
		
		// Request carries the local user id and the match id that the reply is built for.
		requestObj.PutUtfString ("idUser", sfsGame.idActualUser);
		requestObj.PutUtfString("idGame", sfsGame.idGame);
		
		// Enviamos mensaje con los datos al secuenciador
		sfm.sendSFSMessage("getDominoRequest", requestObj);		
	}
    public void gamesUserListResponse(SFSObject obj)
	{
	}
	
	// Respuesta de los datos de la partida del domino seleccionada....AQUI EMPIEZA TODO
	public void getUserGameResponse(SFSObject datosPartida)
	{
		// Entry point for the whole board state. It sets the scores, shows the round summary,
		// builds both hands and the pile, replays all moves onto the table, and then starts the
		// turn or ends the match.
		Debug.Log (" &&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&" );
		Debug.Log ("----partida ID: " + sfsGame.idGame);
		Debug.Log ("----partida userID " + sfsGame.idActualUser + " username " + sfsGame.nameActualUser);
		Debug.Log ("----partida rivalID " + sfsGame.idRivalUser + " rivalname " + sfsGame.nameRivalUser);
		Debug.Log ("----status "          + datosPartida.GetUtfString("status"));
		Debug.Log ("----rivalInGame "     + datosPartida.GetBool("rivalInGame"));
		Debug.Log ("----isWebUser "       + datosPartida.GetBool("isWebUser"));
		Debug.Log ("----idUserWinner "    + datosPartida.GetUtfString("idUserWinner"));
		Debug.Log (" &&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&" );

        // The analytics event fires only when the server marks this load with sendNotification.
        if (datosPartida.GetBool("sendNotification"))
        {
            logAnalyticsEventSEND_NOTIFICATION();
        }
		
		string partidaID = sfsGame.idGame;
		string idUser = datosPartida.GetUtfString("idUser");
		string idrivalUser = datosPartida.GetUtfString ("idRival");
		// idUser1 identifies which stored score, puntosUser1 or puntosUser2, belongs to the local
		// player.
		string idUser1 = datosPartida.GetUtfString ("idUser1");
		
		// These flags are overwritten by every replayed move, so after the loop they describe only
		// the last stored move.
		bool terminada = false;		// Para saber si la partida esta terminada
		bool gano = false;			// En el caso de que el portar partida este terminada este booleano dira si hemos ganado o no
		bool robo = false;			// Si el movimiento es robar ficha
		bool leave = false;			// Si el movimiento es pasar turno
		bool empate = false;		// Si ha habido un empate
		// Scores are stored per seat, not per viewer, and are mapped to "me" and "rival" below.
		int puntosUserLoad = datosPartida.GetInt("puntosUser1");
		int puntosRivalLoad = datosPartida.GetInt("puntosUser2");

        // Example: the local user is idUser1, puntosUser1 is 12 and puntosUser2 is 30, giving
        // puntosUser 12 and puntosRival 30. For the other player the same data gives puntosUser 30
        // and puntosRival 12.
        if (sfsGame.idActualUser.Equals(idUser1))
        {
            puntosUser = puntosUserLoad;
            puntosRival = puntosRivalLoad;

            marcadorUser.GetComponent<Text>().text = puntosUserLoad.ToString();
            marcadorRival.GetComponent<Text>().text = puntosRivalLoad.ToString();
        }
        else
        {
            puntosUser = puntosRivalLoad;
            puntosRival = puntosUserLoad;

            marcadorRival.GetComponent<Text>().text = puntosUserLoad.ToString();
            marcadorUser.GetComponent<Text>().text = puntosRivalLoad.ToString();
        }

        Debug.Log("VER FINAL DE RONDA " + datosPartida.GetBool("seeRoundEnd"));
        Debug.Log("END GAME " + datosPartida.GetBool("endGame"));

        // The round summary appears only when a round has finished but the match has not; a
        // finished match goes through finalizarPartida instead.
        if (!datosPartida.GetBool("endGame") && datosPartida.GetBool("seeRoundEnd"))
        {
            finRondaPanel.SetActive(true);

            finRondaPuntosUser.GetComponent<Text>().text = sfsGame.nameActualUser + ": " + puntosUser + " puntos";
            finRondaPuntosRival.GetComponent<Text>().text = sfsGame.nameRivalUser + ": " + puntosRival + " puntos";
        }


        // The rival's hand arrives with real values; movimientoResponse later finds the played
        // tile by value in this panel.
        ISFSArray fichasRival = datosPartida.GetSFSArray("fichasRival");

        
        // Looked up by object name, so a "NameRival" object with a Text component must exist in
        // the scene.
        GameObject.Find("NameRival").GetComponent<Text>().text = sfsGame.nameRivalUser.ToUpper();
        jugadorPropioName.text = sfsGame.nameActualUser;
        jugadorRivalName.text = sfsGame.nameRivalUser;
        
		// GUARDAMOS FICHAS DEL USUARIO
		ISFSArray fichasPropias = datosPartida.GetSFSArray ("fichasPropias");
		
		// CREAMOS FICHAS PROPIAS
		int fichasPropiasSize = fichasPropias.Count;
		// Each own tile becomes a new prefab instance, set to the FichaPropia state and added to
		// the hand panel.
		for(int i = 0; i < fichasPropiasSize; i ++)
		{
			// Every tile object in this class is created from the Resources prefab at
			// "Prefabs/Ficha".
			GameObject fichaUsuario1Instanciada = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/Ficha"));		
			fichaUsuario1Instanciada.GetComponent<Ficha>().valorUp = fichasPropias.GetElementAt(i).GetInt("up");
			fichaUsuario1Instanciada.GetComponent<Ficha>().valorDown = fichasPropias.GetElementAt(i).GetInt("down");
			fichaUsuario1Instanciada.GetComponent<Ficha>().cambiarEstado("FichaPropia");
			// worldPositionStays is false, so the tile takes the panel's layout instead of keeping
			// its spawn position.
			fichaUsuario1Instanciada.transform.SetParent(panelFichasPropias.transform, false);
		}
		
		// CREAMOS FICHAS RIVAL
		int fichasRivalSize = fichasRival.Size();
		// Rival tiles are built the same way but set to the FichaRival state.
		for(int i = 0; i < fichasRivalSize; i ++)
		{
			GameObject fichaRivalInstanciada = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/Ficha"));		
			fichaRivalInstanciada.GetComponent<Ficha>().valorUp = fichasRival.GetElementAt(i).GetInt("up");
			fichaRivalInstanciada.GetComponent<Ficha>().valorDown = fichasRival.GetElementAt(i).GetInt("down");
			fichaRivalInstanciada.GetComponent<Ficha>().cambiarEstado("FichaRival");
			fichaRivalInstanciada.transform.SetParent(panelFichasRival.transform, false);
		}
		
		// CREAMOS FICHAS MONTON
		ISFSArray fichasMontonArrayList = datosPartida.GetSFSArray ("fichasMonton");
		// The label is the pile count that hacerJugada and robarResponse later parse and
		// decrement.
		numFichasMonton.text = string.Empty + fichasMontonArrayList.Count;
		
		int fichasMontonArrayListSize = fichasMontonArrayList.Size ();
		// Walks all 14 slots. Example: a pile of 9 fills slots 0 to 8 and deactivates slots 9 to
		// 13. Pile entries past slot 13 get no slot.
		for(int i = 0; i < 14; i ++ )
		{
			// Pile tiles start inactive; robarFicha activates them only when the local player must
			// draw.
			if(i < fichasMontonArrayListSize) 
			{
				GameObject newFichaMontonInstanciada = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/Ficha"));				
				newFichaMontonInstanciada.GetComponent<Ficha>().valorUp = fichasMontonArrayList.GetElementAt(i).GetInt("up");
				newFichaMontonInstanciada.GetComponent<Ficha>().valorDown = fichasMontonArrayList.GetElementAt(i).GetInt("down");
				newFichaMontonInstanciada.GetComponent<Ficha>().cambiarEstado("FichaMonton_inactiva");
				newFichaMontonInstanciada.transform.SetParent(fichasMonton[i].transform, false);

			}else
			{
				// A deactivated slot counts as an empty pile position for robarFicha, cogerFicha
				// and robarResponse.
				fichasMonton[i].SetActive(false);
			}

			// Schedules hideCargando half a second later, leaving time for the built objects to
			// show before the loading panel goes away.
			setTimer(0.5f, "hideCargando");
		}
		
		// RECUPERAMOS LOS MOVIMIENTOS DEL TABLERO
		ISFSArray movimientosArrayList = datosPartida.GetSFSArray ("movs"); 
		
		// Moves are replayed in stored order because each placed tile hangs off the previous end
		// of its chain.
		int movimientosArrayListSize = movimientosArrayList.Size ();
		for(int i = 0; i < movimientosArrayListSize; i ++)
		{
			// Every move carries a ficha object, even draws and passes.
			ISFSObject movimiento = (ISFSObject)movimientosArrayList.GetElementAt(i);			
			ISFSObject fichaMov = movimiento.GetSFSObject("ficha");
			
			Debug.Log ("     endGame: [" + movimiento.GetBool ("endGame") 				+ "]"
			           + "  win: [ "      + movimiento.GetBool("win") 					+ "]"
			           + "  passTurn: [ " + movimiento.GetBool("passTurn") 				+ "]"
			           + "  tie: [ " + movimiento.GetBool("tie") 						+ "]"
			           + "  take: [ " + movimiento.GetBool("take") 						+ "]"
			           + "  idUserMove: [ " + movimiento.GetUtfString("idUserMove") 		+ "]"
			           + "  idUserWinner: [ " + movimiento.GetUtfString("idUserWinner") 	+ "]"
			           + "  FICHA: [" + fichaMov.GetInt ("up") 						+ "|" + fichaMov.GetInt ("down") + "]"
			           + " finTapete: [" + movimiento.GetBool("finTapete") + "]"
			           + " finGiroTapete: [" + movimiento.GetBool("finGiroTapete") + "]"
			           );
			
			
			// After the loop, terminada, gano and empate hold the values of the last move.
			terminada = movimiento.GetBool("endGame");
			robo 		= movimiento.GetBool ("take");
			leave 		= movimiento.GetBool ("passTurn");
			empate 		= movimiento.GetBool ("tie");
			gano 		= movimiento.GetBool("win");
						
			// Draws and passes place nothing on the table, so they are skipped here.
			if(!robo && !leave)
			{
				// The first move creates the root tile directly under panelFichasJugadas at its
				// default position.
				if(movimiento.GetBool("firstMove"))
				{
					GameObject newFichaEnMesa = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/Ficha"));
					
					newFichaEnMesa.GetComponent<Ficha>().valorUp = fichaMov.GetInt("up");
					newFichaEnMesa.GetComponent<Ficha>().valorDown = fichaMov.GetInt("down");
					newFichaEnMesa.GetComponent<Ficha>().cambiarEstado("FichaJugada_Extremo");
					newFichaEnMesa.transform.SetParent(panelFichasJugadas.transform, false);
						
					// Later replayed moves use this tile as the parent while a chain is still
					// empty.
					_fichaInicial = newFichaEnMesa.GetComponent<Ficha>();						
				}else
				{
					GameObject newFichaEnMesa = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/Ficha"));
					
					newFichaEnMesa.GetComponent<Ficha>().valorUp = fichaMov.GetInt("up");
					newFichaEnMesa.GetComponent<Ficha>().valorDown = fichaMov.GetInt("down");

					// positionParent must be the name of a Ficha.posiciones member; Enum.Parse
					// throws on any other string.
					Ficha.posiciones nombrePosicion = (Ficha.posiciones)Enum.Parse(typeof(Ficha.posiciones), movimiento.GetUtfString("positionParent"));

					newFichaEnMesa.GetComponent<Ficha>().positionParent = nombrePosicion; 
					newFichaEnMesa.GetComponent<Ficha>().cambiarEstado("FichaJugada_Extremo");
						
					Transform parentT;
					
					// Left move: the parent is the last left tile, or the root while the left
					// chain is empty.
					if(movimiento.GetBool("leftMoveDirection"))
					{
						// The named child of the parent is the anchor whose position and rotation
						// the new tile copies.
						Ficha parent = (_fichasIzquierda.Count > 0)? (Ficha)_fichasIzquierda[_fichasIzquierda.Count -1]: _fichaInicial;
						parentT = parent.transform.FindChild(movimiento.GetUtfString("positionParent")).transform;
						
						// ASIGNAMOS DIRECCION AL PADRE
						newFichaEnMesa.GetComponent<Ficha>().directionParent = Ficha.direction.left;
						
						// ASIGNAMOS EL PADRE
						newFichaEnMesa.transform.SetParent(parent.transform.FindChild(movimiento.GetUtfString("positionParent")).transform);

						// The previous left end loses its end state. The root is not changed here
						// because it is still the open end of the other chain.
						if(_fichasIzquierda.Count > 0)
						{
							parent.cambiarEstado("FichaJugada");
						}

						// The turn counter grows when the edge flag drops from true to false.
						// Example: moves with finTapete true, true, false increase it by 1 on the
						// third move. Its parity then picks the turning side in
						// crearFichaSugeridasEnFicha.
						if(_finTapeteIzquierda && !movimiento.GetBool ("finTapete"))
						{
							_numeroGirosFichasIzquierda ++;
						}
						
						// Both flags are taken from the move as stored, so the replay restores the
						// exact edge state.
						_finTapeteIzquierda = movimiento.GetBool ("finTapete");
						_finGiroTapeteIzquierda = movimiento.GetBool ("finGiroTapete");

						// The new tile becomes the open left end for the next replayed move.
						_fichasIzquierda.Add (newFichaEnMesa.GetComponent<Ficha>());
						
					}else
					{
						// Right side, mirrored from the left: parent, anchor, end state, edge
						// counter and chain list.
						Ficha parent = (_fichasDerecha.Count > 0)? (Ficha)_fichasDerecha[_fichasDerecha.Count -1]: _fichaInicial;
						parentT = parent.transform.FindChild(movimiento.GetUtfString("positionParent"));
						
						// ASIGNAMOS DIRECCION AL PADRE
						newFichaEnMesa.GetComponent<Ficha>().directionParent = Ficha.direction.right;
						
						// ASIGNAMOS EL PADRE
						newFichaEnMesa.transform.SetParent(parent.transform.FindChild(movimiento.GetUtfString("positionParent")).transform);

						if(_fichasDerecha.Count > 0)
						{
							parent.cambiarEstado("FichaJugada");
						}

						if(_finTapeteDerecha && !movimiento.GetBool ("finTapete"))
						{
							_numeroGirosFichasDerecha ++;
						}
						
						_finTapeteDerecha = movimiento.GetBool ("finTapete");
						_finGiroTapeteDerecha = movimiento.GetBool ("finGiroTapete");
						
						_fichasDerecha.Add (newFichaEnMesa.GetComponent<Ficha>());
					}

					// The tile is nested under the anchor child and takes its world position and
					// rotation.
					newFichaEnMesa.transform.position = parentT.position;
					newFichaEnMesa.transform.rotation = parentT.rotation;

				}
			}
		}
		
		// COGEMOS DATOS NECESARIOS PARA OPERAR EN EL TABLERO
		_miTurno = datosPartida.GetBool ("turn");
		// _miTurno is taken from the reply's "turn" flag just above.
		Debug.Log ("MI TURNO? " + _miTurno);
		
		string idUserMove = datosPartida.GetUtfString ("idUserMove");
		string idWinner = datosPartida.GetUtfString ("idWinner");
		string idLeave = datosPartida.GetUtfString ("idLeave");

		// Copies the last replayed move's endGame flag.
		partidaTerminada = terminada;

		// CASO EN EL QUE LA PARTIDA ESTA EN CURSO
		if(!terminada)
		{
			Debug.Log ("REANUDAR PARTIDA!");

			// Exactly one of the two turn panels is active.
			panelTurnoPropio.SetActive(_miTurno);
			panelTurnoRival.SetActive(!_miTurno);

			if(_miTurno)
			{
				Debug.Log ("  -- Es mi turno!");
				// If the local player is to move, the hand is checked at once for playable tiles,
				// a draw or a pass.
				hacerJugada();
			}else
			{
				Debug.Log ("  -- NO Es mi turno!");
			}

		// CASO EN EL QUE LA PARTIDA HA TERMINADO
		}else
		{
			// The end screen uses gano and empate from the last replayed move.
			Debug.Log ("END PARTIDA! [gano:" + gano + "][empato:" + empate +"]");

			// MOSTRAMOS PANTALLA DE FINAL DE PARTIDA
			finalizarPartida(gano, empate);
		}

        // Rival connection state comes from the reply; the in-other-game flag and the match end
        // state are passed on for the status display.
        cfg.refreshInfoRival(datosPartida.GetBool("rivalConnected"), datosPartida.GetBool("rivalInGame"));
        showInfoRivalStausConnexion(datosPartida.GetBool("rivalConnected"), datosPartida.GetBool("rivalInOtherGame"), partidaTerminada);
	}

	/// <summary>
	/// Updates the rival entered/left banner from a connection message, unless the match is over.
	/// While PanelInfoRIG is showing, the banner is hidden instead and endPuntosSuspensivos is set.
	/// </summary>
	private void inGame(SFSObject datosConexion)
	{
		if (isDebug) Debug.Log ("--------------------------------------- IN GAME ----------------------------------------");
		
		if (isDebug) Debug.Log ("---------------------------datosConexion.GetBool (connected) " + datosConexion.GetBool("connected"));
		if (isDebug) Debug.Log ("---------------------------datosConexion.GetUtfString (idGame) " + datosConexion.GetUtfString("idGame"));
		
        // When false, an info panel is already showing, and the banner is hidden instead of
        // repeated.
        bool saleEntra = true;

        // Si el rival entra o sale cortamos esa animacion
        if (PanelInfoRIG.activeInHierarchy) { Debug.Log("PANEL INFO AVISANDO ACTIVO"); endPuntosSuspensivos = true; saleEntra = false; }
        
        // Rival status is refreshed as online, with the message's connected flag as the in-game
        // value.
        if (!partidaTerminada)
		{
            // The rival name is shown with its first letter upper-cased, so sfsGame.nameRivalUser
            // must not be empty when this runs.
            cfg.refreshInfoRival(true, datosConexion.GetBool("connected"));

            // Ponemos el nombre del usuario tal cual con mayusculas
            string nameRival = char.ToUpper(sfsGame.nameRivalUser[0]) + sfsGame.nameRivalUser.Substring(1);

            // Message text depends on whether the rival left or came back.
            if (!datosConexion.GetBool("connected"))
            {
                if (saleEntra)
                {
                    // Turning the panel off and then on makes Unity run its disable and enable
                    // again, so the banner restarts even when it was already visible.
                    panelNotificaciones.SetActive(false);
                    panelNotificaciones.SetActive(true);
                    panelNotificaciones.GetComponentInChildren<Text>().text = nameRival + " ha salido de la partida";
                }
                else
                {
                    panelNotificaciones.SetActive(false);
                }
            }
            else
            {
                if (saleEntra)
                {
                    panelNotificaciones.SetActive(false);
                    panelNotificaciones.SetActive(true);
                    panelNotificaciones.GetComponentInChildren<Text>().text = nameRival + " ha entrado en la partida";
                }
                else
                {
                    panelNotificaciones.SetActive(false);
                }
            }
            
            // Animacion de desvanecido de mensaje de usuario leave/entra
            animacionNotification.Play();
            // Fades the banner image to full alpha over one second.
            panelNotificaciones.GetComponent<Image>().CrossFadeAlpha(1, 1, false);

        }
	}

	/*****************************************************/
	/*********** FUNCIONALIDADES DEL TABLERO *************/
	/*****************************************************/
	/* EN LA FUNCION hacerJugada, DEBEMOS VER SI PODEMOS JUGAR O NO
	 * - SI PODEMOS JUGAR LLAMAMOS A LA FUNCION resaltarFichasParaJugar
	 *   LA CUAL RESALTA LAS FICHAS QUE EL USUARIO PUEDE MOVER EN SU MANO
	 * - SI NO PODEMOS JUGAR LLAMAMOS A LA FUNCION SI HAY ALGUNA FICHA EN EL MONTON PARA ROBAR
	 *   - SI PODEMOS ROBAR ROBAMOS UNA FICHA 
	 *   - SI NO PODEMOS ROBAR PASAMOS TURNO... SI EL RIVAL YA HA PASADO TURNO, CALCULAMOS A TRAVES DE PUNTOS QUIEN GANA.
	 * 
	 */
	private void hacerJugada(bool rivalHaPasado = false)
	{
		// rivalHaPasado is true only when called after the rival passed. In that case being unable
		// to play or draw closes the round by points instead of passing back.
		if(!resaltarFichasParaJugar())
		{
			Debug.Log ("-- NO HAY FICHAS PARA HACER LA JUGADA! " + int.Parse(numFichasMonton.text) + " fichas");
			
			// The pile count is read from the label; one or more tiles means the player must draw
			// instead of passing.
			if(int.Parse(numFichasMonton.text) >= 1)
			{
				Debug.Log ("---- Todavia quedan fichas para robar!");
				robarFicha();
			}else
			{
				Debug.Log ("---- No quedan fichas para robar!");
				if(rivalHaPasado)
				{
					Debug.Log ("------ Como el rival habia pasado se cerro la partida y hay que ver quien gana por puntos!");
					// Both players are blocked, so the round is settled by the hand totals.
					calcularGanador();
				}else
				{
					Debug.Log ("------ Paso turno!");
					// No playable tile and an empty pile: a pass is sent to the server.
					pasarTurno();
				}
			}
		}else
		{
			Debug.Log ("-- SI HAY FICHAS PARA HACER LA JUGADA! " + int.Parse(numFichasMonton.text) + " fichas");
		}
	}
	
	/* MANO USUARIO PROPIO: FUNCION QUE MIRA SI HAY ALGUNA FICHA PARA JUGAR O NO EN LA MANO */
	// FUNCION QUE RESALTA LAS FICHAS CUANDO EL USUARIO ACTUAL TIENE EL TURNO
	// ESTA FUNCION LA LLAMAMOS DESDE hacerJugada
	private bool resaltarFichasParaJugar()
	{
		// Counts the highlighted tiles; the caller needs only "any or none".
		int numeroFuichasResaltadas = 0;
		
		// Empty board: only the 6|6 tile in either orientation is highlighted, and other hand
		// tiles keep their state.
		if(esPrimeraTirada())
		{
			for(int i = 0; i < panelFichasPropias.transform.childCount; i ++)
			{
				Ficha tmpFicha = panelFichasPropias.transform.GetChild(i).GetComponent<Ficha>();
				// Compares both orientations, so a FichaValor of 6|6 matches a hand tile stored
				// either way.
				if((_primeraFichaAJugar.v1 == tmpFicha.valorUp && _primeraFichaAJugar.v2 == tmpFicha.valorDown) ||
				   (_primeraFichaAJugar.v1 == tmpFicha.valorDown && _primeraFichaAJugar.v2 == tmpFicha.valorUp))
				{
					tmpFicha.cambiarEstado("FichaPropia_Jugable");	
					numeroFuichasResaltadas ++;
				}			
			}
		}else
		{
			// An empty chain falls back to the root, so both ends can be the same tile.
			Ficha fichaExtremoIzquierda = (_fichasIzquierda.Count > 0)? (Ficha)_fichasIzquierda[_fichasIzquierda.Count - 1]: _fichaInicial;
			Ficha fichaExtremoDerecha = (_fichasDerecha.Count > 0)? (Ficha)_fichasDerecha[_fichasDerecha.Count - 1]: _fichaInicial;
			
			for(int i = 0; i < panelFichasPropias.transform.childCount; i ++)
			{
				Ficha tmpFicha = panelFichasPropias.transform.GetChild(i).GetComponent<Ficha>();	
				// A tile is playable when either of its values equals the valorUp of the left or
				// right end. The fourth clause also accepts the right end's valorDown when that
				// end has the root's values. Example: root 4|2 with both chains empty; tile 2|1
				// lights through the fourth clause and tile 4|5 through the first.
				if((tmpFicha.valorUp == fichaExtremoIzquierda.valorUp || tmpFicha.valorDown  == fichaExtremoIzquierda.valorUp) ||
				   (tmpFicha.valorUp == fichaExtremoDerecha.valorUp || tmpFicha.valorDown == fichaExtremoDerecha.valorUp) ||
				   (_fichaInicial.valorUp == fichaExtremoIzquierda.valorUp && 
				 _fichaInicial.valorDown == fichaExtremoIzquierda.valorDown && 
				 (tmpFicha.valorUp == fichaExtremoIzquierda.valorUp || tmpFicha.valorDown  == fichaExtremoIzquierda.valorUp)) ||
				   (_fichaInicial.valorUp == fichaExtremoDerecha.valorUp && 
				 _fichaInicial.valorDown == fichaExtremoDerecha.valorDown && 
				 (tmpFicha.valorUp == fichaExtremoDerecha.valorDown || tmpFicha.valorDown  == fichaExtremoDerecha.valorDown))					
				   )
				{
					tmpFicha.cambiarEstado("FichaPropia_Jugable");	
					numeroFuichasResaltadas ++;
				}else
				{
					tmpFicha.cambiarEstado("FichaPropia_NoJugable");	
				}
			}
		}
		
		// true when at least one hand tile was set to FichaPropia_Jugable.
		return (numeroFuichasResaltadas > 0);
	}

	// Si es la primera ficha que ponemos
	public void colocarPrimeraFicha(Ficha ficha)
	{
		// Puts a copy of the chosen hand tile on the table as the root, then sends it as the first
		// move.
		GameObject newFichaEnMesa = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/Ficha"));
		
		newFichaEnMesa.GetComponent<Ficha>().valorUp = ficha.valorUp;
		newFichaEnMesa.GetComponent<Ficha>().valorDown = ficha.valorDown;
		newFichaEnMesa.GetComponent<Ficha>().cambiarEstado("FichaJugada_Extremo");
		newFichaEnMesa.transform.SetParent(panelFichasJugadas.transform, false);
		// Centres the root in the board panel; z is taken from this manager's own transform.
		newFichaEnMesa.transform.localPosition = new Vector3(0,0,transform.position.z);
		_fichaInicial = newFichaEnMesa.GetComponent<Ficha>();	
		
		// Same field set as every other move message. For a first move there is no parent position
		// and no direction.
		SFSObject requestObj = new SFSObject();
		requestObj.PutUtfString("idUserMove", sfsGame.idActualUser);
		requestObj.PutUtfString("idUserRival", sfsGame.idRivalUser);
		requestObj.PutUtfString("idGame", sfsGame.idGame);
		requestObj.PutBool("win", false);
		requestObj.PutBool("take", false);
		requestObj.PutBool("passTurn", false);
		requestObj.PutBool("tie", false);
		requestObj.PutBool("firstMove", true);
		SFSObject fichaObj = new SFSObject();
		fichaObj.PutInt("up", ficha.valorUp);
		fichaObj.PutInt("down", ficha.valorDown);
		requestObj.PutSFSObject("ficha", fichaObj);
		// The root has no parent anchor, so positionParent is an empty string.
		requestObj.PutUtfString("positionParent", string.Empty);
		requestObj.PutBool("leftMoveDirection", false);
		requestObj.PutBool("rightMoveDirection", false);
		requestObj.PutBool("finTapete", false);
		requestObj.PutBool("finGiroTapete", false);
		requestObj.PutInt("puntosUserMove", puntosUser);
		requestObj.PutInt("puntosRival", puntosRival);
        requestObj.PutBool("endRound", false);

        // Enviamos mensaje con los datos al secuenciador
        sfm.sendSFSMessage("moveDominoRequest", requestObj);
		
        timerGame = 0;
		// Destroy runs at the end of the frame, so childCount checks on the hand in this same
		// frame still see the tile.
		Destroy(ficha.gameObject);		
	}
    
	/// <summary>
	/// The board counts as empty when panelFichasJugadas has no direct children. Only root tiles
	/// are parented straight to it; later tiles nest under anchors of earlier tiles.
	/// </summary>
	public bool esPrimeraTirada()
	{
        if (panelFichasJugadas.transform.childCount == 0)
        {
            Debug.Log("ES PRIMERA TIRADA");
        }else
        {
            Debug.Log("NO -- ES PRIMERA TIRADA");
        }

		return panelFichasJugadas.transform.childCount == 0;
	}
	
	// Cambiamos el turno
	public void cambiarTurno()
	{
		// Clears the playable/unplayable highlights before the turn flag goes off.
		desresaltarFichasParaJugar();
		_miTurno = false;		
	}
	
	// Quitamos el resalte de jugable o no en la ficha
	public void desresaltarFichasParaJugar()
	{
		for(int i = 0; i < panelFichasPropias.transform.childCount; i ++)
		{
			Ficha tmpFicha = panelFichasPropias.transform.GetChild(i).GetComponent<Ficha>();
			// Only tiles in the highlight states are reset; a selected tile is left as it is.
			if(tmpFicha.tag == "FichaPropia_Jugable" || tmpFicha.tag == "FichaPropia_NoJugable")
			{
				tmpFicha.cambiarEstado("FichaPropia");
			}			
		}
	}
	
	/// <summary>
	/// Starts a draw: the prompt appears and every tile still in the pile becomes pickable.
	/// cogerFicha receives the tile that is then picked.
	/// </summary>
	private void robarFicha()
	{
		Debug.Log ("FUNCION ROBAR FICHA " + fichasMonton.Length  + " FICHAS!");
		
		// The prompt stays visible until cogerFicha hides it.
		avisoRobarFicha.SetActive(true);
		
		
		int numFichasMontonSize = fichasMonton.Length;
		for(int i = 0; i < numFichasMontonSize; i ++)
		{
			// Only active slots still hold a pile tile.
			if(fichasMonton[i].activeInHierarchy)
			{
				fichasMonton[i].GetComponentInChildren<Ficha>().cambiarEstado("FichaMonton_activa");
				Debug.Log ("FICHA MONTON: " + i + " [" + fichasMonton[i].GetComponentInChildren<Ficha>().valorUp + "|" + fichasMonton[i].GetComponentInChildren<Ficha>().valorDown + "]");
			}			
		}
	}
	
	/// <summary>
	/// Sends the picked pile tile as a draw move. The pile and hand change only when robarResponse
	/// handles the server's answer.
	/// </summary>
	public void cogerFicha(Ficha fichaRobada)
	{
		// The prompt is hidden and every pile tile is set back to inactive.
		avisoRobarFicha.SetActive(false);

		int numFichasMontonSize = fichasMonton.Length;
		for(int i = 0; i < numFichasMontonSize; i ++)
		{
			if(fichasMonton[i].activeInHierarchy)
			{
				Ficha fichaTmp = fichasMonton[i].GetComponentInChildren<Ficha>();
				// Resetting every remaining pile tile to inactive ends the picking step.
				fichaTmp.cambiarEstado("FichaMonton_inactiva");
			}			
		}
		
		SFSObject requestObj = new SFSObject();
		requestObj.PutUtfString("idUserMove", sfsGame.idActualUser);
		requestObj.PutUtfString("idUserRival", sfsGame.idRivalUser);
		requestObj.PutUtfString("idGame", sfsGame.idGame);
		requestObj.PutBool("win", false);
		// take marks this move as a draw; the server answer is handled by robarResponse.
		requestObj.PutBool("take", true);
		requestObj.PutBool("passTurn", false);
		requestObj.PutBool("tie", false);
		requestObj.PutBool("firstMove", false);
		
		SFSObject fichaObj = new SFSObject();
		fichaObj.PutInt("up", fichaRobada.valorUp);
		fichaObj.PutInt("down", fichaRobada.valorDown);
		requestObj.PutSFSObject("ficha", fichaObj);
		requestObj.PutUtfString("positionParent", string.Empty);
		requestObj.PutBool("leftMoveDirection", false);
		requestObj.PutBool("rightMoveDirection", false);
		requestObj.PutBool("finTapete", false);
		requestObj.PutBool("finGiroTapete", false);
		requestObj.PutInt("puntosUserMove", puntosUser);
		requestObj.PutInt("puntosRival", puntosRival);
        requestObj.PutBool("endRound", false);

        // Enviamos mensaje con los datos al secuenciador
        sfm.sendSFSMessage("moveDominoRequest", requestObj);

	}
	
	/* FUNCION RESPUESTA ROBAR FICHA */
	public void robarResponse(SFSObject datosPartida)
	{
		// Obtenemos los datos
		string idTirador = datosPartida.GetUtfString ("idTirador");
		// Handles a draw by either player. The tile is moved from the pile slot into the drawer's
		// hand and the count label is decremented; if the message ends the game, the end screen is
		// shown instead.
		bool gameEnd = datosPartida.GetBool("endGame");
		bool win = datosPartida.GetBool("win");
		bool take = datosPartida.GetBool("take");
		bool passTurn = datosPartida.GetBool("passTurn");
		bool tie = datosPartida.GetBool("tie");
		bool firstMove = datosPartida.GetBool("firstMove");
		ISFSObject fichaObj = datosPartida.GetSFSObject ("ficha");
		string positionParent = datosPartida.GetUtfString ("positionParent");
		bool leftMoveDirection = datosPartida.GetBool ("leftMoveDirection");
		bool rightMoveDirection = datosPartida.GetBool ("rightMoveDirection");		
		string direction;
		
		if(leftMoveDirection)
		{
			direction = "leftMoveDirection";
		}else if(rightMoveDirection)
		{
			direction = "rightMoveDirection";
		}else
		{
			direction = "firstMove";
		}
		
		// On a running game, the drawn tile is looked up among the pile slots by value.
		if(!gameEnd)
		{			
			int valorUp = fichaObj.GetInt ("up");
			int valorDown = fichaObj.GetInt ("down");
			bool find = false;
			int pos = 0;
			
			int numFichasMontonSize = fichasMonton.Length;
			// Stops at the first active slot whose up and down values match the message in the
			// same orientation.
			for(int i = 0; i < numFichasMontonSize && !find; i ++)
			{
				if(fichasMonton[i].activeInHierarchy)
				{
					Ficha fichaTmp = fichasMonton[i].GetComponentInChildren<Ficha>();
					if(fichaTmp.valorUp == valorUp && fichaTmp.valorDown == valorDown)
					{
						find = true;
						// pos remembers the slot whose tile is copied and removed below.
						pos = i;
						Debug.Log ("Pos[" + i + "]: [" + fichasMonton[i].GetComponentInChildren<Ficha>().valorUp + "|" + fichasMonton[i].GetComponentInChildren<Ficha>().valorDown + "]  <-- ENCONTRADA");
					}else
					{
						Debug.Log ("Pos[" + i + "]: [" + fichasMonton[i].GetComponentInChildren<Ficha>().valorUp + "|" + fichasMonton[i].GetComponentInChildren<Ficha>().valorDown + "]");
					}
				}
			}
			
			// A fresh hand tile is created and takes the values of the pile tile.
			GameObject newFichaCogida = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/Ficha"));
			
			Debug.Log ("Posicion ficha robada: " + pos);
			Debug.Log ("Creamos la ficha [" + fichasMonton[pos].GetComponentInChildren<Ficha>().valorUp + "|" + fichasMonton[pos].GetComponentInChildren<Ficha>().valorDown + "]");

			newFichaCogida.GetComponent<Ficha>().valorUp = fichasMonton[pos].GetComponentInChildren<Ficha>().valorUp;
			newFichaCogida.GetComponent<Ficha>().valorDown = fichasMonton[pos].GetComponentInChildren<Ficha>().valorDown;;
			
			// Eliminamos la ficha del monton y ocultamos la posicion en la que estaba
			DestroyImmediate(fichasMonton[pos].GetComponentInChildren<Ficha>());
			// DestroyImmediate removes only the Ficha component of the pile tile, at once, and the
			// slot is then deactivated. Later scans treat the slot as empty.
			fichasMonton[pos].SetActive(false);
			
			// Actualizamos el contador de fichas del monton
			int numFichasEnMontonActual = int.Parse(numFichasMonton.text) - 1;
			// Example: label "5" is parsed, decremented to 4 and written back as "4".
			numFichasMonton.text = string.Empty + numFichasEnMontonActual;
			
			// If the local player drew, the tile joins the own hand and hacerJugada runs again.
			// This may lead to another draw when the new tile is not playable either.
			if(idTirador == sfsGame.idActualUser)
			{
				newFichaCogida.GetComponent<Ficha>().cambiarEstado("FichaPropia");
				newFichaCogida.transform.SetParent(panelFichasPropias.transform, false);
				
				// Can repeat the draw cycle until a tile fits or the pile is empty.
				hacerJugada();
			}else
			{				
				// The rival's drawn tile joins the rival panel with its real values.
				newFichaCogida.GetComponent<Ficha>().cambiarEstado("FichaRival");
				newFichaCogida.transform.SetParent(panelFichasRival.transform, false);
			}
		}else
		{
			// The message's win and tie flags choose which end screen is shown.
			bool saliste = datosPartida.GetBool("win");		
			bool empate = datosPartida.GetBool("tie");

			Debug.Log ("win" + saliste + " tie:" + empate);
			
			finalizarPartida(saliste, empate);
		}
	}
	
	/// <summary>
	/// Shows where the selected hand tile could go. Old suggestions are removed first, and the
	/// previous selection goes back to playable. Each end that matches gets a FichaSugerida tile at
	/// an anchor chosen from the end's shape and values.
	/// </summary>
	public void mostrarSugerenciasFichasEnTablero(Ficha fichaSeleccionada)
	{		
		// Obtenemos los extremos posibles
		Ficha fichaExtremoIzquierda = (_fichasIzquierda.Count > 0)? (Ficha)_fichasIzquierda[_fichasIzquierda.Count - 1]: null;
		// Unlike resaltarFichasParaJugar, an empty chain gives null here; the null branches below
		// attach to the root instead.
		Ficha fichaExtremoDerecha = (_fichasDerecha.Count > 0)? (Ficha)_fichasDerecha[_fichasDerecha.Count - 1]: null;
		
		// Eliminamos las fichas tipo sugerencia existentes y de paso la antigua ficha seleccionada para que recupere el estado jugable
		GameObject[] fichasSugeridas = GameObject.FindGameObjectsWithTag("FichaSugerida");
		// DestroyImmediate removes old suggestions now, so the new ones are not mixed with them.
		foreach(GameObject fichaSugerida in fichasSugeridas)
		{
			DestroyImmediate(fichaSugerida);
		}		
		// Only one hand tile is selected at a time: the previous one goes back to playable and the
		// new one becomes FichaPropia_Seleccionada.
		GameObject fichaPrevSeleccionada = GameObject.FindGameObjectWithTag("FichaPropia_Seleccionada");
		if(fichaPrevSeleccionada != null)
		{
			fichaPrevSeleccionada.GetComponent<Ficha>().cambiarEstado("FichaPropia_Jugable");
		}		
		
		// Marcamos como seleccionada la nueva ficha para que pueda volver a su estado previo
		fichaSeleccionada.cambiarEstado("FichaPropia_Seleccionada");
		
		// Vemos si el extremo izquierdo existe
		if(fichaExtremoIzquierda != null)
		{
			// Si ambos valores del extremo izquierdo con iguales...
			if(fichaExtremoIzquierda.valorUp == fichaExtremoIzquierda.valorDown)
			{
				
				// The left end is a double. Example: end 4|4 and selected 4|1 give valorAlejado 1
				// and valorIgual 4.
				Ficha extremo 	= fichaExtremoIzquierda;
				Ficha.direction direction = Ficha.direction.left;
				// La ficha seleccionada tiene un valor en alguno de sus dos lados igual a los del extremo izquierdo...
				int valorAlejado = 0;
				int valorIgual = 0;
				// Only the end's valorUp is compared. Suggested tiles store their outward value in
				// valorUp, as crearFichaSugerida shows.
				if(fichaSeleccionada.valorUp == fichaExtremoIzquierda.valorUp)
				{
					valorAlejado = fichaSeleccionada.valorDown;
					valorIgual 	 = fichaSeleccionada.valorUp;
				}else if(fichaSeleccionada.valorDown == fichaExtremoIzquierda.valorUp)
				{
					valorAlejado = fichaSeleccionada.valorUp;
					valorIgual 	 = fichaSeleccionada.valorDown;
				}

				// No suggestion is made when neither value of the selected tile matches.
				if(fichaSeleccionada.valorUp == fichaExtremoIzquierda.valorUp || fichaSeleccionada.valorDown == fichaExtremoIzquierda.valorUp)
				{
					// A double not placed at nextDouble is extended at nextSingleUp. A double at
					// nextDouble uses nextDoubleRight and its own turning anchors.
					if(fichaExtremoIzquierda.positionParent != Ficha.posiciones.nextDouble)
					{
						// These arguments are positional. The value named ...Left here fills the
						// callee's posicionGiroFinTapeteRight parameter, and ...Right fills
						// posicionGiroFinTapeteLeft.
						Ficha.posiciones posicionDefecto = Ficha.posiciones.nextSingleUp;
						Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextSingleLeft;
						Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextSingleRight;
						crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);
					}else
					{
						// Anchors for extending a double that sits at nextDouble.
						Ficha.posiciones posicionDefecto = Ficha.posiciones.nextDoubleRight;
						Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextSingleUp;
						Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextRearSingleUp;
						crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);
					}
				}
			}else
			{
				
				// A selected double that matches a non-double end goes to nextDouble; both its
				// values are equal, so alejado and igual are the same number.
				if((fichaSeleccionada.valorUp == fichaSeleccionada.valorDown) && 
				   (fichaSeleccionada.valorUp == fichaExtremoIzquierda.valorUp)){
					// Si la ficha es un doble...
					int valorAlejado = fichaSeleccionada.valorDown;
					int valorIgual = fichaSeleccionada.valorUp;
					Ficha extremo 	= fichaExtremoIzquierda;
					Ficha.posiciones posicionDefecto = Ficha.posiciones.nextDouble;
					Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextSingleLeft;
					Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextSingleRight;
					Ficha.direction direction = Ficha.direction.left;
					crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);
				}else if(fichaSeleccionada.valorUp == fichaExtremoIzquierda.valorUp)
				{
					// Derecha es mayor, por lo que el valor se coloca alejado del extremo
					int valorAlejado = fichaSeleccionada.valorDown;
					// Selected up matches the end: down faces outward. Example: end 5|3 with
					// valorUp 5 and selected 5|2 give alejado 2 and igual 5.
					int valorIgual = fichaSeleccionada.valorUp;
					Ficha extremo 	= fichaExtremoIzquierda;
					Ficha.posiciones posicionDefecto = Ficha.posiciones.nextSingleUp;
					Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextSingleLeft;
					Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextSingleRight;
					Ficha.direction direction = Ficha.direction.left;
					crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);
					
				}else if(fichaSeleccionada.valorDown == fichaExtremoIzquierda.valorUp)
				{
					// La izquierda es mayor, por lo que el valor se coloca alejado del extremo
					int valorAlejado = fichaSeleccionada.valorUp;
					// Selected down matches the end: up faces outward. Example: selected 2|5 on
					// end valorUp 5 gives alejado 2 and igual 5.
					int valorIgual = fichaSeleccionada.valorDown;
					Ficha extremo 	= fichaExtremoIzquierda;
					Ficha.posiciones posicionDefecto = Ficha.posiciones.nextSingleUp;
					Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextSingleLeft;
					Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextSingleRight;
					Ficha.direction direction = Ficha.direction.left;
					crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);
				}
			}		
		}else
		{
			// The left chain is empty, so the match is tested against the root's valorUp.
			int valorAlejado = 0;
			int valorIgual = 0;
			
			// Example: root 5|3 and selected 5|2 give alejado 2 and igual 5 at the root's
			// nextDoubleLeft anchor.
			if(fichaSeleccionada.valorUp == _fichaInicial.valorUp)
			{
				valorAlejado = fichaSeleccionada.valorDown;
				valorIgual = fichaSeleccionada.valorUp;
			}else if(fichaSeleccionada.valorDown == _fichaInicial.valorUp)
			{
				valorAlejado = fichaSeleccionada.valorUp;
				valorIgual = fichaSeleccionada.valorDown;			
			}
			
			// All three anchors are nextDoubleLeft, so the first left tile always attaches there
			// whatever the edge state.
			if(fichaSeleccionada.valorUp == _fichaInicial.valorUp || fichaSeleccionada.valorDown == _fichaInicial.valorUp)
			{
				Ficha extremo 	= _fichaInicial;
				Ficha.posiciones posicionDefecto = Ficha.posiciones.nextDoubleLeft;
				Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextDoubleLeft;
				Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextDoubleLeft;
				Ficha.direction direction = Ficha.direction.left;
				crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);	
			}
			
		}
		
		
		// Vemos si el extremo derecho existe
		if(fichaExtremoDerecha != null)
		{
			// Si ambos valores del extremo derecho con iguales...
			if(fichaExtremoDerecha.valorUp == fichaExtremoDerecha.valorDown)
			{				
				// Right side, mirrored from the left, with the turning anchors passed in the
				// opposite order.
				Ficha extremo 	= fichaExtremoDerecha;
				Ficha.direction direction = Ficha.direction.right;
				// La ficha seleccionada tiene un valor en alguno de sus dos lados igual a los del extremo derecho...
				int valorAlejado = 0;
				int valorIgual = 0;
				// Same valorAlejado/valorIgual split as the left double case, against the right
				// end's valorUp.
				if(fichaSeleccionada.valorUp == fichaExtremoDerecha.valorUp)
				{
					valorAlejado = fichaSeleccionada.valorDown;
					valorIgual 	 = fichaSeleccionada.valorUp;
				}else if(fichaSeleccionada.valorDown == fichaExtremoDerecha.valorUp)
				{
					valorAlejado = fichaSeleccionada.valorUp;
					valorIgual 	 = fichaSeleccionada.valorDown;
				}
				
				// Both right-hand suggestion paths require a value match; otherwise only the left
				// suggestions remain.
				if(fichaSeleccionada.valorUp == fichaExtremoDerecha.valorUp || fichaSeleccionada.valorDown == fichaExtremoDerecha.valorUp) 
				{
					// A double at nextDouble is extended at nextDoubleRight; other doubles are
					// extended at nextSingleUp.
					if(fichaExtremoDerecha.positionParent != Ficha.posiciones.nextDouble)
					{
						// Compared with the left side, Right and Left turning anchors are swapped,
						// so right-side turns bend the other way.
						Ficha.posiciones posicionDefecto = Ficha.posiciones.nextSingleUp;
						Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextSingleRight;
						Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextSingleLeft;
						crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);
					}else
					{
						// Turning anchors for a double at nextDouble on the right side;
						// nextRearSingleUp and nextSingleUp are swapped compared with the left.
						Ficha.posiciones posicionDefecto = Ficha.posiciones.nextDoubleRight;
						Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextRearSingleUp;
						Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextSingleUp;
						crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);
					}
				}
			}else
			{				
				// Right-side double, placed crosswise at nextDouble.
				if((fichaSeleccionada.valorUp == fichaSeleccionada.valorDown) && 
				   (fichaSeleccionada.valorUp == fichaExtremoDerecha.valorUp)){
					// Si la ficha es un doble...
					int valorAlejado = fichaSeleccionada.valorDown;
					int valorIgual = fichaSeleccionada.valorUp;
					Ficha extremo 	= fichaExtremoDerecha;
					Ficha.posiciones posicionDefecto = Ficha.posiciones.nextDouble;
					Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextSingleRight;
					Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextSingleLeft;
					Ficha.direction direction = Ficha.direction.right;
					crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);
				}else if(fichaSeleccionada.valorUp == fichaExtremoDerecha.valorUp)
				{
					// Derecha es mayor, por lo que el valor se coloca alejado del extremo
					int valorAlejado = fichaSeleccionada.valorDown;
					int valorIgual = fichaSeleccionada.valorUp;
					Ficha extremo 	= fichaExtremoDerecha;
					Ficha.posiciones posicionDefecto = Ficha.posiciones.nextSingleUp;
					Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextSingleRight;
					Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextSingleLeft;
					Ficha.direction direction = Ficha.direction.right;
					crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);

				}else if(fichaSeleccionada.valorDown == fichaExtremoDerecha.valorUp)
				{
					// La izquierda es mayor, por lo que el valor se coloca alejado del extremo
					int valorAlejado = fichaSeleccionada.valorUp;
					int valorIgual = fichaSeleccionada.valorDown;
					Ficha extremo 	= fichaExtremoDerecha;
					Ficha.posiciones posicionDefecto = Ficha.posiciones.nextSingleUp;
					Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextSingleRight;
					Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextSingleLeft;
					Ficha.direction direction = Ficha.direction.right;
					crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);
				}
			}	
		}else
		{
			// The right chain is empty; the match is still tested against the root's valorUp, not
			// its valorDown.
			int valorAlejado = 0;
			int valorIgual = 0;
			
			if(fichaSeleccionada.valorUp == _fichaInicial.valorUp)
			{
				valorAlejado = fichaSeleccionada.valorDown;
				valorIgual = fichaSeleccionada.valorUp;
			}else if(fichaSeleccionada.valorDown == _fichaInicial.valorUp)
			{
				valorAlejado = fichaSeleccionada.valorUp;
				valorIgual = fichaSeleccionada.valorDown;			
			}
			
			// The first right tile always attaches at the root's nextDoubleRight anchor.
			if(fichaSeleccionada.valorUp == _fichaInicial.valorUp || fichaSeleccionada.valorDown == _fichaInicial.valorUp)
			{
				Ficha extremo 	= _fichaInicial;
				Ficha.posiciones posicionDefecto = Ficha.posiciones.nextDoubleRight;
				Ficha.posiciones posicionGiroFinTapeteLeft = Ficha.posiciones.nextDoubleRight;
				Ficha.posiciones posicionGiroFinTapeteRight = Ficha.posiciones.nextDoubleRight;
				Ficha.direction direction = Ficha.direction.right;
				crearFichaSugeridasEnFicha(valorAlejado, valorIgual, extremo, posicionDefecto, posicionGiroFinTapeteLeft, posicionGiroFinTapeteRight, direction);	
			}
			
		}		
	}

	/// <summary>
	/// Picks the anchor on fichaPadre for one suggestion. Before the chain reaches the table edge
	/// it uses the default anchor if that position's PosicionEstado is active; otherwise it turns.
	/// At the edge it keeps turning. The parity of the chain's turn counter picks which turning
	/// anchor is used.
	/// </summary>
	public void crearFichaSugeridasEnFicha(int valorAlejado, int valorIgual, Ficha fichaPadre, Ficha.posiciones posicionDefecto, Ficha.posiciones posicionGiroFinTapeteRight, Ficha.posiciones posicionGiroFinTapeteLeft, Ficha.direction directionParent)
	{
		// finTapete marks a tile placed through a turning anchor; finGiroTapete marks one placed
		// while the chain was already at the edge.
		bool finTapete = false;
		bool finGiroTapete = false;

		// Comprobamos la dirccion
		if(directionParent == Ficha.direction.left)
		{
			// Comprobamos si estamos en el final del tapete izquierdo
			if(!_finTapeteIzquierda)
			{
				// Obtenemos el valor del script PosicionEstado que nos dice si la posicion esta libre o no
				PosicionEstado estado = fichaPadre.nextMoveColisions.transform.FindChild (posicionDefecto.ToString ()).GetComponent<PosicionEstado>();
				
				// The state is read from the nextMoveColisions child named after the default
				// position. The enum names must match child object names exactly, or FindChild
				// finds nothing.
				if(estado.activa)
				{
					Debug.Log ("Posicion por defecto: " + posicionDefecto.ToString() + " ACTIVA");
					
					// LIBRE
					Transform posParent = fichaPadre.transform.FindChild(posicionDefecto.ToString());
					
					finTapete = false;
					finGiroTapete = false;
					
					crearFichaSugerida(valorAlejado, valorIgual, posParent, posicionDefecto, directionParent, finTapete, finGiroTapete);
					
				}else
				{
					Debug.Log ("Posicion por defecto: " + posicionDefecto.ToString() + " NO ACTIVA");
					
					// Example: with 0 or 2 left turns so far, the posicionGiroFinTapeteLeft
					// parameter is used; with 1 or 3 turns, posicionGiroFinTapeteRight is used.
					if(_numeroGirosFichasIzquierda%2==0)
					{
						Transform posParent = fichaPadre.transform.FindChild(posicionGiroFinTapeteLeft.ToString());
						
						finTapete = true;
						finGiroTapete = false;
						
						crearFichaSugerida(valorAlejado, valorIgual, posParent, posicionGiroFinTapeteLeft, directionParent, finTapete, finGiroTapete);
					}else
					{
						Transform posParent = fichaPadre.transform.FindChild(posicionGiroFinTapeteRight.ToString());
						
						finTapete = true;
						finGiroTapete = false;
						
						crearFichaSugerida(valorAlejado, valorIgual, posParent, posicionGiroFinTapeteRight, directionParent, finTapete, finGiroTapete);						
					}
				}
			}else
			{				
				// The chain is already at the edge, so the default anchor is not tried and the
				// tile is flagged as continuing the turn.
				if(_numeroGirosFichasIzquierda%2==0)
				{
					Transform posParent = fichaPadre.transform.FindChild(posicionGiroFinTapeteLeft.ToString());
					
					finTapete = true;
					finGiroTapete = true;
					
					crearFichaSugerida(valorAlejado, valorIgual, posParent, posicionGiroFinTapeteLeft, directionParent, finTapete, finGiroTapete);
				}else{
					
					Transform posParent = fichaPadre.transform.FindChild(posicionGiroFinTapeteRight.ToString());
					
					finTapete = true;
					finGiroTapete = true;
					
					crearFichaSugerida(valorAlejado, valorIgual, posParent, posicionGiroFinTapeteRight, directionParent, finTapete, finGiroTapete);						
					
				}
			}
		}else
		{

			// Comprobamos si estamos en el final del tapete
			if(!_finTapeteDerecha)
			{
				// Obtenemos el valor del script PosicionEstado que nos dice si la posicion esta libre o no
				PosicionEstado estado = fichaPadre.nextMoveColisions.transform.FindChild (posicionDefecto.ToString ()).GetComponent<PosicionEstado>();
				
				// Right-side default check, as on the left.
				if(estado.activa)
				{
					Debug.Log ("Posicion por defecto: " + posicionDefecto.ToString() + " ACTIVA");
					
					// LIBRE
					Transform posParent = fichaPadre.transform.FindChild(posicionDefecto.ToString());
					
					finTapete = false;
					finGiroTapete = false;
					
					crearFichaSugerida(valorAlejado, valorIgual, posParent, posicionDefecto, directionParent, finTapete, finGiroTapete);
				}else
				{

					Debug.Log ("Posicion por defecto: " + posicionDefecto.ToString() + " NO ACTIVA");
										
					// Right-side parity: an even count uses posicionGiroFinTapeteRight and an odd
					// count uses posicionGiroFinTapeteLeft, the reverse of the left chain.
					if(_numeroGirosFichasDerecha%2==0)
					{
						Debug.Log ("Tocamos el borde tapete en fila derecha -> tiro hacia la derecha(abajo)");
						Transform posParent = fichaPadre.transform.FindChild(posicionGiroFinTapeteRight.ToString());
						
						finTapete = true;
						finGiroTapete = false;
						
						crearFichaSugerida(valorAlejado, valorIgual, posParent, posicionGiroFinTapeteRight, directionParent, finTapete, finGiroTapete);
					}else
					{
						Debug.Log ("Tocamos el borde tapete en fila derecha -> tiro hacia la izquierda(abajo)");
						Transform posParent = fichaPadre.transform.FindChild(posicionGiroFinTapeteLeft.ToString());
						
						finTapete = true;
						finGiroTapete = false;
						
						crearFichaSugerida(valorAlejado, valorIgual, posParent, posicionGiroFinTapeteLeft, directionParent, finTapete, finGiroTapete);
					}
				}
			}else
			{
				
				// The edge was already reached on the right, so the tile continues the turn with
				// both flags true.
				if(_numeroGirosFichasDerecha%2==0)	// Si es 0 le damos la vuelta por la derecha
				{
					Debug.Log ("Tocamos el borde tapete en fila derecha -> tiro hacia la derecha(abajo)");
					Transform posParent = fichaPadre.transform.FindChild(posicionGiroFinTapeteRight.ToString());
					
					finTapete = true;
					finGiroTapete = true;
					
					crearFichaSugerida(valorAlejado, valorIgual, posParent, posicionGiroFinTapeteRight, directionParent, finTapete, finGiroTapete);
				}else
				{
					Debug.Log ("Tocamos el borde tapete en fila derecha -> tiro hacia la izquierda(abajo)");
					Transform posParent = fichaPadre.transform.FindChild(posicionGiroFinTapeteLeft.ToString());
					
					finTapete = true;
					finGiroTapete = true;
					
					crearFichaSugerida(valorAlejado, valorIgual, posParent, posicionGiroFinTapeteLeft, directionParent, finTapete, finGiroTapete);
					
				}
				
				
				
			}
		}
	}
	
	/* FUNCION QUE CREA UN GAMEOBJECTFICHA SUGERIDA */
	public void crearFichaSugerida(int valorAlejado, int valorIgual, Transform pos, Ficha.posiciones positionParent, Ficha.direction directionParent, bool finTapete, bool finGiroTapete)
	{
		// Instanciamos la ficha
		GameObject newFichaEnMesa = (GameObject)Instantiate(Resources.Load ("Prefabs/Ficha"), pos.position, pos.rotation);
		
		// Guardamos los valores de la ficha
		newFichaEnMesa.GetComponent<Ficha>().valorUp = valorAlejado;
		// Outward value goes into valorUp and the matching value into valorDown, so the tile's
		// valorUp is the open value once it becomes an end.
		newFichaEnMesa.GetComponent<Ficha>().valorDown = valorIgual;
		// Anchor name and side are stored on the tile; actualizarJugadaPartida reads them when the
		// suggestion is chosen.
		newFichaEnMesa.GetComponent<Ficha>().positionParent = positionParent;
		newFichaEnMesa.GetComponent<Ficha>().directionParent = directionParent;
		newFichaEnMesa.GetComponent<Ficha>().cambiarEstado("FichaSugerida");
		
		// Edge flags are carried on the suggestion object itself.
		newFichaEnMesa.GetComponent<Ficha>().finTapete = finTapete;
		// The tile is instantiated at the anchor's pose and then parented to it; SetParent keeps
		// that world pose.
		newFichaEnMesa.GetComponent<Ficha>().finGiroTapete = finGiroTapete;

		// La hacemso hijo directo de la posición
		newFichaEnMesa.transform.SetParent(pos);		
	}

	/* FUNCION QUE CUANDO PINCHAMOS UNA FICHA SUGERIDA, EJECUTA EL MOVIMIENTO Y RECARGA DE NUEVO EN SMARTFOX */
	public void actualizarJugadaPartida(Ficha ficha)
	{
		// Commits a chosen suggestion. The suggestion tile itself stays on the table as the placed
		// tile and joins its chain. The other suggestions and the selected hand tile are removed,
		// and the move is sent with end-of-round data when the hand is now empty.
		SFSObject requestObj = new SFSObject();
		requestObj.PutUtfString("idUserMove", sfsGame.idActualUser);
		requestObj.PutUtfString("idUserRival", sfsGame.idRivalUser);
		requestObj.PutUtfString("idGame", sfsGame.idGame);
		
		SFSObject fichaObj = new SFSObject();
		fichaObj.PutInt("up", ficha.valorUp);
		fichaObj.PutInt("down", ficha.valorDown);
		requestObj.PutSFSObject("ficha", fichaObj);
		requestObj.PutBool("firstMove", false);
		
		// The chosen suggestion becomes the new end of its chain right away, before the server
		// answers.
		if(ficha.directionParent == Ficha.direction.left)
		{
			// Añadimos la ficha 
			_fichasIzquierda.Add (ficha);
			
			// The edge flags sent are the manager's current chain flags, not the finTapete fields
			// stored on the tile.
			requestObj.PutBool("leftMoveDirection", true);
			requestObj.PutBool("rightMoveDirection", false);
			requestObj.PutBool("finTapete", _finTapeteIzquierda);
			requestObj.PutBool("finGiroTapete", _finGiroTapeteIzquierda);
			
		}else if(ficha.directionParent == Ficha.direction.right)
		{
			// Añadimos la ficha 
			_fichasDerecha.Add (ficha);
			
			requestObj.PutBool("leftMoveDirection", false);
			requestObj.PutBool("rightMoveDirection", true);
			requestObj.PutBool("finTapete", _finTapeteDerecha);
			requestObj.PutBool("finGiroTapete", _finGiroTapeteDerecha);
		}
		
		// The anchor name is sent as the enum's text; receivers turn it back with Enum.Parse.
		requestObj.PutUtfString("positionParent", ficha.positionParent.ToString());
		
		debugFichasArrayList();
		
		// Eliminamos las fichas tipo sugerencia existentes y de paso la antigua ficha seleccionada para que recupere el estado jugable
		GameObject[] fichasSugeridas = GameObject.FindGameObjectsWithTag("FichaSugerida");
		// Removes every object still tagged FichaSugerida.
		foreach(GameObject fichaSugerida in fichasSugeridas)
		{
			DestroyImmediate(fichaSugerida);
		}
		// DestroyImmediate takes the played hand tile out now, so the childCount below already
		// excludes it.
		GameObject fichaPrevSeleccionada = GameObject.FindGameObjectWithTag("FichaPropia_Seleccionada");
		// Destroys the FichaPropia_Seleccionada hand tile found above.
		DestroyImmediate(fichaPrevSeleccionada);
		
		// Hacemos la comprobación si hay que cerrar la ronda		
		requestObj.PutBool("endRound", (panelFichasPropias.transform.childCount == 0));
		// Example: playing the last tile in the hand leaves childCount 0, so both endRound and win
		// are sent as true.
		requestObj.PutBool("win", (panelFichasPropias.transform.childCount == 0));
		requestObj.PutBool("take", false);
		requestObj.PutBool("passTurn", false);
		requestObj.PutBool("tie", false);
		requestObj.PutBool("firstMove", false);
		
		if(panelFichasPropias.transform.childCount == 0)
		{
			// Calculamos puntos propios
			for(int i = 0; i < panelFichasPropias.transform.childCount; i ++)
			{
				Ficha tmpFicha = panelFichasPropias.transform.GetChild(i).GetComponent<Ficha>();
				puntosUser += tmpFicha.valorUp;
				puntosUser += tmpFicha.valorDown;
			}
			
			// Calculamos puntos rival			
			for(int i = 0; i < panelFichasRival.transform.childCount; i ++)
			{
				// Adds the pip total of the rival's remaining hand to puntosRival. Example: rival
				// holds 2|3 and 6|1, so puntosRival grows by 12.
				Ficha tmpFicha = panelFichasRival.transform.GetChild(i).GetComponent<Ficha>();
				puntosRival += tmpFicha.valorUp;
				puntosRival += tmpFicha.valorDown;
			}			
		}
		
		// Scores are sent after any end-of-round additions.
		requestObj.PutInt("puntosUserMove", puntosUser);
		requestObj.PutInt("puntosRival", puntosRival);
		
		// The server's answer comes back as a move message naming the mover in idTirador.
		sfm.sendSFSMessage("moveDominoRequest", requestObj);
	}
	
	/// <summary>
	/// Applies one move message. For the local player's own moves it only handles game end, round
	/// end or giving up the turn. For rival moves it shows the end screens, reacts to a pass, or
	/// places the tile on the table, removes it from the rival hand and hands the turn over.
	/// </summary>
	public void movimientoResponse(SFSObject datosPartida)
	{
		// Obtenemos los datos
		string idTirador = datosPartida.GetUtfString ("idTirador");

        // puntosUserMove is the mover's score and puntosRival the other player's, so which marker
        // each goes on depends on who moved.
        int puntosUserMove = datosPartida.GetInt("puntosUserMove");
        int puntosRivalLoad = datosPartida.GetInt("puntosRival");

        // gameEnd is checked before endRound, and endRound before passTurn, in both branches
        // below.
        bool gameEnd = datosPartida.GetBool("endGame");
		bool endRound = datosPartida.GetBool("endRound");
		bool win = datosPartida.GetBool("win");
		bool take = datosPartida.GetBool("take");
		bool passTurn = datosPartida.GetBool("passTurn");
		bool tie = datosPartida.GetBool("tie");
		bool firstMove = datosPartida.GetBool("firstMove");
		bool finTapete = datosPartida.GetBool("finTapete");
        bool finGiroTapete = datosPartida.GetBool("finGiroTapete");
        ISFSObject fichaObj = datosPartida.GetSFSObject ("ficha");
		string positionParent = datosPartida.GetUtfString ("positionParent");
		bool leftMoveDirection = datosPartida.GetBool ("leftMoveDirection");
		bool rightMoveDirection = datosPartida.GetBool ("rightMoveDirection");		
		string direction;
		
		if(leftMoveDirection)
		{
			direction = "leftMoveDirection";
		}else if(rightMoveDirection)
		{
			direction = "rightMoveDirection";
		}else
		{
			direction = "firstMove";
		}
		
        Debug.Log("PUNTOS USER MOVE: " + puntosUserMove);
        Debug.Log("PUNTOS puntosUserRival: " + puntosRivalLoad);

        // SI EL QUE HA MOVIDO SOMOS NOSOTROS...NO TENEMOS QUE HACER NADA, SIMPLEMENTE MIRAMOS LAS COSAS DIFERENTES
        if(idTirador == sfsGame.idActualUser)
		{
			// MOVIMIENTO QUE HA ACABADO LA PARTIDA
			if(gameEnd)
			{				
				// Local player moved and the match ended: the mover's score goes on the own
				// marker.
				finalizarPartida(win, tie);

                marcadorUser.GetComponent<Text>().text = puntosUserMove.ToString();
                marcadorRival.GetComponent<Text>().text = puntosRivalLoad.ToString();
            }
			// CASO MOVIMIENTO ACABA RONDA
			else if (endRound)
			{
				Debug.Log ("ROUND END MY TURN");

                // Local player's move closed the round: the summary panel opens with both scores.
                finRondaPanel.SetActive(true);

                // This branch runs only when idTirador is the local user.
                if (sfsGame.idActualUser.Equals(idTirador)){
                    marcadorUser.GetComponent<Text>().text = puntosUserMove.ToString();
                    marcadorRival.GetComponent<Text>().text = puntosRivalLoad.ToString();

                    finRondaPuntosUser.GetComponent<Text>().text = sfsGame.nameActualUser + ": " + puntosUserMove + " puntos";
                    finRondaPuntosRival.GetComponent<Text>().text = sfsGame.nameRivalUser + ": " + puntosRivalLoad + " puntos";
                }else
                {
                    marcadorRival.GetComponent<Text>().text = puntosUserMove.ToString();
                    marcadorUser.GetComponent<Text>().text = puntosRivalLoad.ToString();

                    finRondaPuntosRival.GetComponent<Text>().text = sfsGame.nameActualUser + ": " + puntosUserMove + " puntos";
                    finRondaPuntosUser.GetComponent<Text>().text = sfsGame.nameRivalUser + ": " + puntosRivalLoad + " puntos";
                }

            }
            else
			{
				// Any other own move just gives up the turn; the turn panels are updated at the
				// end of the method.
				_miTurno = false;
			}
		}else
		{
			// Rival moved and the match ended: the end screen is shown.
			if(gameEnd)
			{
				// Mostrarle el panel de derrota de partida
				finalizarPartida(win, tie);

                // The rival was the mover, so its score goes on the rival marker and the other
                // score on the own marker.
                marcadorUser.GetComponent<Text>().text = puntosRivalLoad.ToString();
                marcadorRival.GetComponent<Text>().text = puntosUserMove.ToString();
            }else if (endRound)
			{
                Debug.Log("ROUND END HIS TURN");

                // Rival's move closed the round: the summary panel opens.
                finRondaPanel.SetActive(true);

                if (sfsGame.idActualUser.Equals(idTirador))
                {
                    marcadorUser.GetComponent<Text>().text = puntosUserMove.ToString();
                    marcadorRival.GetComponent<Text>().text = puntosRivalLoad.ToString();

                    finRondaPuntosUser.GetComponent<Text>().text = sfsGame.nameActualUser + ": " + puntosUserMove + " puntos";
                    finRondaPuntosRival.GetComponent<Text>().text = sfsGame.nameRivalUser + ": " + puntosRivalLoad + " puntos";
                }
                else
                {
                    // idTirador is the rival here, so the mover's score goes to the rival marker
                    // and the summary lines are mapped the same way.
                    marcadorRival.GetComponent<Text>().text = puntosUserMove.ToString();
                    marcadorUser.GetComponent<Text>().text = puntosRivalLoad.ToString();

                    finRondaPuntosUser.GetComponent<Text>().text = sfsGame.nameActualUser + ": " + puntosRivalLoad + " puntos";
                    finRondaPuntosRival.GetComponent<Text>().text = sfsGame.nameRivalUser + ": " + puntosUserMove + " puntos";
                }
            }else if(passTurn)
			{
				// El rival ha pasado turno
				Debug.Log ("Mi rival ha pasado turno!");
				
				// After a rival pass the turn comes back with rivalHaPasado true, so being blocked
				// as well closes the round by points.
				_miTurno = true;
				bool rivalHadPass = true;
				hacerJugada(rivalHadPass);
				
			}else
			{
				// No hemos perdido ni ganado nadie...Procedemos como en un turno normal...
				if(firstMove)
				{				
					// Rival opened the board: the root tile is created at the panel centre, as in
					// colocarPrimeraFicha.
					GameObject newFichaEnMesa = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/Ficha"));
					newFichaEnMesa.GetComponent<Ficha>().valorUp = fichaObj.GetInt("up");
					newFichaEnMesa.GetComponent<Ficha>().valorDown = fichaObj.GetInt("down");
					newFichaEnMesa.GetComponent<Ficha>().cambiarEstado("FichaJugada_Extremo");
					newFichaEnMesa.transform.SetParent(panelFichasJugadas.transform, false);
					// Same placement as colocarPrimeraFicha: centred, with z taken from the
					// manager's transform.
					newFichaEnMesa.transform.localPosition = new Vector3(0,0,transform.position.z);
					_fichaInicial = newFichaEnMesa.GetComponent<Ficha>();	
				}else
				{
					Ficha parent;
					GameObject newFichaEnMesa;

					if(leftMoveDirection)
					{				
						// The parent is the open left end, or the root while the left chain is
						// empty.
						parent = (_fichasIzquierda.Count > 0)? (Ficha)_fichasIzquierda[_fichasIzquierda.Count -1]: _fichaInicial;
						// Spawned at the pose of the parent's child named by positionParent, which
						// must exist on the parent.
						newFichaEnMesa = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/Ficha"), parent.transform.FindChild(positionParent).position, parent.transform.FindChild(positionParent).rotation);
						
						// ASIGNAMOS DIRECCION AL PADRE
						newFichaEnMesa.GetComponent<Ficha>().directionParent = Ficha.direction.left;
						
						// ASIGNAMOS POSICION RELATIVA
						newFichaEnMesa.GetComponent<Ficha>().positionParent = (Ficha.posiciones)Enum.Parse(typeof(Ficha.posiciones), positionParent);
						
						// Orients the tile so that the value matching the parent sits away from
						// valorUp. Example: parent valorDown 4 and incoming up 4, down 1 give a
						// tile stored as 1|4.
						int valorUpParent = fichaObj.GetInt("up");
						
						// Only the parent's valorDown is compared here; otherwise the message
						// order is kept.
						if(valorUpParent == parent.valorDown)
						{
							newFichaEnMesa.GetComponent<Ficha>().valorUp = fichaObj.GetInt("down");
							newFichaEnMesa.GetComponent<Ficha>().valorDown = fichaObj.GetInt("up");							
						}else
						{
							newFichaEnMesa.GetComponent<Ficha>().valorUp = fichaObj.GetInt("up");
							newFichaEnMesa.GetComponent<Ficha>().valorDown = fichaObj.GetInt("down");
						}

						if(_fichasIzquierda.Count > 0)
						{
							parent.cambiarEstado("FichaJugada");
						}
						
						newFichaEnMesa.GetComponent<Ficha>().cambiarEstado("FichaJugada_Extremo");
						
						_fichasIzquierda.Add (newFichaEnMesa.GetComponent<Ficha>());
						
						// Same edge counter rule as the replay: the counter grows when finTapete
						// drops from true to false.
						if(_finTapeteIzquierda && !finTapete)
						{
							_numeroGirosFichasIzquierda ++;
						}					
						
						_finTapeteIzquierda = finTapete;
						_finGiroTapeteIzquierda = finGiroTapete;

						debugFichasArrayList();
					}else
					{
						// Right side: the parent is the open right end, or the root while the
						// right chain is empty.
						parent = (_fichasDerecha.Count > 0)? (Ficha)_fichasDerecha[_fichasDerecha.Count -1]: _fichaInicial;
						newFichaEnMesa = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/Ficha"), parent.transform.FindChild(positionParent).position, parent.transform.FindChild(positionParent).rotation);
						
						// ASIGNAMOS DIRECCION AL PADRE
						newFichaEnMesa.GetComponent<Ficha>().directionParent = Ficha.direction.right;
						
						// ASIGNAMOS POSICION RELATIVA
						newFichaEnMesa.GetComponent<Ficha>().positionParent = (Ficha.posiciones)Enum.Parse(typeof(Ficha.posiciones), positionParent);
						
						// Orientation rule for the right side: the order is kept when incoming
						// down equals the parent's valorUp, and swapped otherwise.
						int valorDownParent = fichaObj.GetInt("down");
						
						// Example: parent valorUp 3 and incoming 6|3 keep 6|3; incoming 3|6 is
						// stored as 6|3.
						if(valorDownParent == parent.valorUp)
						{
							newFichaEnMesa.GetComponent<Ficha>().valorUp = fichaObj.GetInt("up");
							newFichaEnMesa.GetComponent<Ficha>().valorDown = fichaObj.GetInt("down");
						}else
						{
							newFichaEnMesa.GetComponent<Ficha>().valorUp = fichaObj.GetInt("down");
							newFichaEnMesa.GetComponent<Ficha>().valorDown = fichaObj.GetInt("up");
						}
						
						if(_fichasDerecha.Count > 0)
						{
							parent.cambiarEstado("FichaJugada");
						}
						
						newFichaEnMesa.GetComponent<Ficha>().cambiarEstado("FichaJugada_Extremo");
						
						_fichasDerecha.Add (newFichaEnMesa.GetComponent<Ficha>());

						if(_finTapeteDerecha && !finTapete)
						{
							_numeroGirosFichasDerecha ++;
						}					

						_finTapeteDerecha = finTapete;
						_finGiroTapeteDerecha = finGiroTapete;

						debugFichasArrayList();
					}
					
					// Nested under the anchor it was spawned at, so it moves with the chain when
					// the board is scaled.
					newFichaEnMesa.transform.SetParent(parent.transform.FindChild(positionParent).transform);
				}
				
				// Eliminamos del panel de fichas rival la primera ficha que coincida...
				int valorUpParentExiste = fichaObj.GetInt("up");
				// The played tile is removed from the rival's hand by value, in either
				// orientation.
				int valorDownParentExiste = fichaObj.GetInt("down");
				bool encontrada = false;
				// The loop stops after the first match, so one tile is removed even when values
				// repeat.
				for(int i = 0; !encontrada && i < panelFichasRival.transform.childCount; i ++)
				{
					Ficha tmpFicha = panelFichasRival.transform.GetChild(i).GetComponent<Ficha>();
					
					Debug.Log ("Esborrem [" + tmpFicha.valorUp + "|" + tmpFicha.valorDown + "]??? ( compare [" + fichaObj.GetInt("up") + "|" + fichaObj.GetInt("down") + "])");
					
					// Orientation-free comparison: 2|5 matches a rival tile stored as 5|2.
					if((valorUpParentExiste == tmpFicha.valorUp && valorDownParentExiste == tmpFicha.valorDown) ||
					   (valorUpParentExiste == tmpFicha.valorDown && valorDownParentExiste == tmpFicha.valorUp))
					{
						encontrada = true;
						Destroy (tmpFicha.gameObject);
					}else
					{
						Debug.Log ("NO");
					}
				}
				
				// After a normal rival move the turn passes to the local player, who is checked at
				// once for a play, a draw or a pass.
				_miTurno = true;
				bool rivalHadPass = false;
				hacerJugada(rivalHadPass);
			}
		}

        // Runs after every message, including the local player's own moves and end-of-game
        // messages.
        panelTurnoPropio.SetActive(_miTurno);
        panelTurnoRival.SetActive(!_miTurno);
    }		
	
	// FUNCION DE PASAR TURNO
	private void pasarTurno()
	{
		// Sends a pass. No tile is placed, and the rival's client reacts through the passTurn
		// branch of movimientoResponse.
		SFSObject requestObj = new SFSObject();
		requestObj.PutUtfString("idUserMove", sfsGame.idActualUser);
		requestObj.PutUtfString("idUserRival", sfsGame.idRivalUser);
		requestObj.PutUtfString("idGame", sfsGame.idGame);
		requestObj.PutBool("endRound", false);
		requestObj.PutBool("win", false);
		requestObj.PutBool("take", false);
		requestObj.PutBool("passTurn", true);
		requestObj.PutBool("tie", false);
		requestObj.PutBool("firstMove", false);
		
		SFSObject fichaObj = new SFSObject();
		// ficha is filled with zeros because no tile is placed on a pass.
		fichaObj.PutInt("up", 0);
		fichaObj.PutInt("down", 0);
		requestObj.PutSFSObject("ficha", fichaObj);
		requestObj.PutBool("leftMoveDirection", false);
		requestObj.PutBool("rightMoveDirection", false);
		requestObj.PutUtfString("positionParent", string.Empty);
		requestObj.PutBool("finTapete", false);
		requestObj.PutBool("finGiroTapete", false);
		requestObj.PutInt("puntosUserMove", puntosUser);
		requestObj.PutInt("puntosRival", puntosRival);
		
		sfm.sendSFSMessage("moveDominoRequest", requestObj);		
	}
	
	private void calcularGanador()
	{
		// Closes a blocked round. Each hand's pip total is added to its running score, and the
		// lower total wins.
		bool win = false;
		bool tie = false;
		
		// Calculamos puntos propios
		int tmpPuntos = 0;
		// Example: own hand 1|2 gives tmpPuntos 3 and puntosUser grows by 3.
		for(int i = 0; i < panelFichasPropias.transform.childCount; i ++)
		{
			Ficha tmpFicha = panelFichasPropias.transform.GetChild(i).GetComponent<Ficha>();
			puntosUser += tmpFicha.valorUp;
			puntosUser += tmpFicha.valorDown;
			tmpPuntos += tmpFicha.valorUp;
			tmpPuntos += tmpFicha.valorDown;
		}
		
		// Calculamos puntos rival
		
		int tmpPuntosRival = 0;
		// Example: rival hand 4|4 gives tmpPuntosRival 8 and puntosRival grows by 8.
		for(int i = 0; i < panelFichasRival.transform.childCount; i ++)
		{
			Ficha tmpFicha = panelFichasRival.transform.GetChild(i).GetComponent<Ficha>();
			puntosRival += tmpFicha.valorUp;
			puntosRival += tmpFicha.valorDown;
			tmpPuntosRival += tmpFicha.valorUp;
			tmpPuntosRival += tmpFicha.valorDown;
		}

		SFSObject requestObj = new SFSObject();
		requestObj.PutUtfString("idUserMove", sfsGame.idActualUser);
		requestObj.PutUtfString("idUserRival", sfsGame.idRivalUser);
		requestObj.PutUtfString("idGame", sfsGame.idGame);
		requestObj.PutBool("passTurn", true);
		
		// Lower total wins: 3 against 8 gives win true. Equal totals give tie true and win false.
		win = (tmpPuntos < tmpPuntosRival);
		requestObj.PutBool("win", win);
		
		// With equal totals both the tie flag and a false win flag are sent.
		tie = (tmpPuntos == tmpPuntosRival);
		requestObj.PutBool("tie", tie);
		
		SFSObject fichaObj = new SFSObject();
		fichaObj.PutInt("up", 0);
		fichaObj.PutInt("down", 0);
		requestObj.PutSFSObject("ficha", fichaObj);
		requestObj.PutBool("firstMove", false);
		requestObj.PutBool("take", false);
		requestObj.PutBool("leftMoveDirection", false);
		requestObj.PutBool("rightMoveDirection", false);
		requestObj.PutUtfString("positionParent", string.Empty);
		requestObj.PutBool("finTapete", false);
		requestObj.PutBool("finGiroTapete", false);
		requestObj.PutInt("puntosUserMove", puntosUser);
		requestObj.PutInt("puntosRival", puntosRival);

        // The message is flagged as both a pass and an end of round.
        requestObj.PutBool("endRound", true);

        sfm.sendSFSMessage("moveDominoRequest", requestObj);
	}
	
	// Funcion para acabar partida: victoria, derrota o empate
	private void finalizarPartida(bool win, bool tie, bool rivalLeaved = false)
	{
		/* Finalizamos la partida: ya sea empate, victoria o derrota */
		partidaTerminada = true;
        // Shows the end screen through mostrarFinPartida(win, tie, rivalLeft) and logs the same
        // analytics event in every case. The checks are ordered rival left, then tie, then win, so
        // a tie wins over a set win flag.
        if (rivalLeaved)
        {
            logAnalyticsEventUSERACTION("TERMINA_" + getGameNameById());
            pantallasModales.GetComponent<PantallasModales>().mostrarFinPartida(false, true, true);
        }else
        if (tie)
        {
            logAnalyticsEventUSERACTION("TERMINA_" + getGameNameById());
            pantallasModales.GetComponent<PantallasModales>().mostrarFinPartida(false, true, false);
        }else if (win)
        {
            logAnalyticsEventUSERACTION("TERMINA_" + getGameNameById());
            pantallasModales.GetComponent<PantallasModales>().mostrarFinPartida(true, false, false);
        }else
        {
            logAnalyticsEventUSERACTION("TERMINA_" + getGameNameById());
            pantallasModales.GetComponent<PantallasModales>().mostrarFinPartida(false, false, false);
        }
	}
	
	// Alejamos el tablero
	public bool alejarTablero(bool comprobar = true)
	{
		// With comprobar false the budget is not checked, and _numeroZooms is still decremented,
		// so it can drop below zero.
		if((comprobar && _numeroZooms > 0) || !comprobar)
		{
			Debug.Log ("Alejando TABLERO!");
			
			// Each zoom scales x and y by 0.8. Example: 1.0 becomes 0.8, then 0.64; z is kept.
			float scaleX = panelFichasJugadas.transform.localScale.x*0.8f;
			float scaleY = panelFichasJugadas.transform.localScale.y*0.8f;
			float scaleZ = panelFichasJugadas.transform.localScale.z;
			
			panelFichasJugadas.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
			
			// Once it reaches zero, sePuedeAlejar returns false and checked calls do nothing.
			_numeroZooms--;

			// After a zoom, all four edge colliders only report overlaps and no longer block.
			colliderTop.isTrigger = true;
			colliderRight.isTrigger = true;
			colliderBottom.isTrigger = true;
			colliderLeft.isTrigger = true;

            return true;
		}

        return false;
	}
	

	/// <summary>
	/// Same test that alejarTablero applies when comprobar is true.
	/// </summary>
	public bool sePuedeAlejar()
	{
		return _numeroZooms > 0;
	}

	// FUNCIONES DE DEBUG
	private void debugFichasArrayList()
	{
		string mensaje = string.Empty;
		foreach (Ficha tmpFicha in _fichasIzquierda)
		{
			mensaje = mensaje + ("[" + tmpFicha.valorUp + "|" + tmpFicha.valorDown + "] - ");
		}

		string mensaje2 = string.Empty;
		foreach (Ficha tmpFicha in _fichasDerecha)
		{
			mensaje2 = mensaje2 + (" - [" + tmpFicha.valorUp + "|" + tmpFicha.valorDown + "]");
		}
	}

	/* FUNCION PARA QUE EL USUARIO COMIENCE LA PARTIDA PARA EL BOTON DE COMENZAR JUEGO*/
	public void iniciarPartida()
	{
		// Salimos de la room de la partida	
		sfm.smartFox.Send( new JoinRoomRequest("game") );
		
		/* Cargamos la partida siguiente */
		Application.LoadLevel ("PantallaInicialScene");
	}

    // CLICK VOLVER
    public void clickBotonVolver()
    {
        // Leaves the match by joining the "game" room; no scene is loaded here.
        logAnalyticsEventCLOSEGAME();
        // The scene change is left to the room join handlers, such as gameRoomJoin, which loads
        // sfsGame.lastLobbyScene.
        sfm.smartFox.Send( new JoinRoomRequest("game") );
    }

    // CLICK SALIR
    public void clickSalir()
    {
        // Same exit as clickBotonVolver: logs the close event and joins the "game" room.
        logAnalyticsEventCLOSEGAME();
        // Salimos de la room de la partida	
        sfm.smartFox.Send( new JoinRoomRequest("game") );
    }
	
	/*****************************************************/
	/************ CONECTAR CON EL SERVIDOR ***************/
	/*****************************************************/		
	
	// Entramos en el lobby del juego concreto        
	protected void gameRoomJoin()
	{
		// Returns to the lobby scene stored in sfsGame.lastLobbyScene.
		Application.LoadLevel (sfsGame.lastLobbyScene);
	}
	
	// Salimos del lobby del juego concreto
	protected void gameRoomExit(string userName)
	{
		Debug.Log ("gameRoomExit");
	}
	
	/* USUARIO RIVAL SALE DE LA PARTIDA */
	public void rivalLeave(SFSObject obj)
	{
        // The rival is marked offline even when the match is over or the message is for another
        // match.
        sfsGame.isRivalConnected = false;

        // Messages after the match has ended change nothing else.
        if (!partidaTerminada)
        {
            // The message's idGame is an int and is compared as text with the stored string id.
            if (obj.GetInt("idGame").ToString() == sfsGame.idGame)
            {
                if (isDebug) Debug.Log("EL RIVAL SE HA IDO");

                Debug.Log("USUARIO WEB DESCONECTADO");
                Debug.Log("HAS GANADO POR ABANDONO");

                cfg.refreshInfoRival(false, false);
                bool win = true;
                bool tie = false;
                // The local player is shown the victory screen; rivalLeaved is passed as false, so
                // the win branch of finalizarPartida runs.
                finalizarPartida(win, tie, false);
            }
        }

	}
	
	/* 
	 * DIRECCION LADO DOMINO
	 * 
	 */
	
	
	// Mira si por la izquierda o derecha existe alguna ficha en la fila
	public bool hayFichaEnRama(Ficha.direction direccion)
	{
		// True when the given side already has at least one tile beyond the root.
		if(direccion == Ficha.direction.left)
		{
			return _fichasIzquierda.Count>0;
		}else
		{
			return _fichasDerecha.Count>0;
		}
	}
	
	/* PROPIEDADES DE ESTADO DEL TAPETE */
	public bool finTapeteDerecha 
	{
		// Read and written elsewhere; these are the same fields that the suggestion logic and the
		// move messages use.
		get{ return _finTapeteDerecha; }
		set{ _finTapeteDerecha = value; }
	}
	
	/// <summary>
	/// Left edge flag; writing it changes where the next left suggestion is anchored.
	/// </summary>
	public bool finTapeteIzquierda 
	{
		get{ return _finTapeteIzquierda; }
		set{ _finTapeteIzquierda = value; }
	}
	
	public bool finGiroTapeteIzquierda 
	{
		get{ return _finGiroTapeteIzquierda; }
		set{ _finGiroTapeteIzquierda = value; }
	}
	
	public bool finGiroTapeteDerecha 
	{
		get{ return _finGiroTapeteDerecha; }
		set{ _finGiroTapeteDerecha = value; }
	}
	
	public int numeroGirosFichasDerecha 
	{
		get{ return _numeroGirosFichasDerecha; }
		set{ _numeroGirosFichasDerecha = value; }
	}
	
	public int numeroGirosFichasIzquierda 
	{
		get{ return _numeroGirosFichasIzquierda; }
		set{ _numeroGirosFichasIzquierda = value; }
	}

    /// <summary>
    /// Shows or hides the end-of-match panel held by PantallasModales.
    /// </summary>
    protected override void closeOpenInfoPartida(bool b)
    {
        pantallasModales.GetComponent<PantallasModales>().finPartida.SetActive(b);

    }
	
	/* CLASE INTERNA */
	public class FichaValor
	{
		/// <summary>
		/// Two tile values that resaltarFichasParaJugar compares with a hand tile in either order.
		/// </summary>
		public int v1;
		public int v2;
	}
}
