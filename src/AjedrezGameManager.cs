/*
 * Runs the client side of an online chess game over SmartFoxServer. It asks the server for the
 * game state, rebuilds the board as UI pieces under square objects found by name, and then applies
 * the move, end-of-game, connection and draw-offer messages the server sends back. Move marking
 * and mate or stalemate detection work on the live scene: a move is tried by placing a temporary
 * piece on the target square, estaAmenazada is asked whether the own king is then attacked, and
 * the temporary piece is removed. Shared fields such as fichaSeleccionada, _colorFichas,
 * reyMovido, print_destino, movs_validos and each square's omitirPieza steer those helpers, so
 * callers set them before a walk and restore them after it. Startup runs _Start, then getGameData,
 * then getUserGameResponse, and finally hideCargando, which replays a pending rival move or tests
 * for mate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;

public class AjedrezGameManager : GameManager {

	//----COLORES----------
	public enum colorPieza {
		/// <summary>
		/// Colour codes as sent in each board entry's "color" field. getUserGameResponse treats 0
		/// in that field as an empty slot by comparing it with tipoPieza.vacio.
		/// </summary>
		blanco = 1,
		negro = 2
	}

	/// <summary>
	/// Piece codes that match the "tipo" and "pieza_tipo" integers in server messages and the tipo
	/// field on each piece script. vacio (0) also serves as the empty-colour marker when the board
	/// is read.
	/// </summary>
	public enum tipoPieza{
		vacio = 0,
		peon = 1,
		torre = 2,
		caballo = 3,
		alfil = 4,
		dama = 5,
		rey = 6
	}
	//--------------------MEMBERS--------------

	public string idTurno;
	/// <summary>
	/// The user's colour as a colorPieza integer. It decides which pieces count as the user's own,
	/// and it also picks which king validaPuedeMatarFicha and estaAmenazadoRey test. For that
	/// reason validarJaques switches it to the other colour while counting that side's moves and
	/// restores it afterwards.
	/// </summary>
	public int _colorFichas;
	/// <summary>
	/// mostrarFinPartida compares this with the user's and the rival's ids. A value that matches
	/// neither leads to the draw text.
	/// </summary>
	public string idWinner;
	public AjedrezScriptFicha fichaSeleccionada;
	public AjedrezScriptFicha fichaCorona;
	/// <summary>
	/// Set once the game has ended by a result, a draw or an agreed tie. It suppresses rival
	/// notices in inGame and the rival-left screen in rivalLeave, and it makes the loading replay
	/// end with the result panel.
	/// </summary>
	private Boolean partidaTerminada = false;

	public Boolean enviaMovimiento = false;
	public Boolean tiradaRival = false;
	/// <summary>
	/// Input lock. The paths in this class that clear it check first that idTurno is the user's id,
	/// except clickBotonRechazarTablas, which clears it directly.
	/// </summary>
	public Boolean bloqueado = false;
	/// <summary>
	/// Set by validarJaques when it finds the colour opposite the user mated. enviarMovimiento
	/// sends it as "win" with the next move.
	/// </summary>
	public Boolean ganas = false;
	public String status;
	public String tieStatus;
	public String tieSender;
	/// <summary>
	/// Set when the loaded lastMove was made by the other player. hideCargando then replays that
	/// move through mostrarUltimoMovimiento instead of running the mate test.
	/// </summary>
	public Boolean reproduceMovimientoRival = false;
	public Boolean hayMovimientoRival = false;
	/// <summary>
	/// Records whether the moving piece's own king was attacked when marcaCasillasDestinoValidas
	/// last ran. enviarMovimiento sends it as "jaqueMate".
	/// </summary>
	private bool hayJaque = false;

	public GameObject tableroUI;
	public GameObject panelCoronacion;
	public GameObject panelFichasNegrasCoronacion;
	public GameObject panelFichasBlancasCoronacion;
	public GameObject panelSalirRealTime;
	public GameObject panelFinPartida;
	public GameObject textoFinPartida;
	public GameObject panelJaque;
	public GameObject panelCargando;
	public GameObject prefabFichaBlanca;
	public GameObject prefabFichaNegra;
	public GameObject panelNotificaciones;
	public GameObject panelNotificacionesChat;

	public GameObject panelAceptarTablas;
	public GameObject buttonTablas;
	public GameObject buttonAbandonar;
	public GameObject panelEsperandoRespuestaTablas;
	public GameObject panelEsperandoRespuestaTablas_Esperando; 
	public GameObject panelEsperandoRespuestaTablas_HanRechazadoTablas;

	public Text textoRivalChat;
	public Text textoChat;

	public GameObject panelConectionLost;
	private string textConectionLost = string.Empty;

	/// <summary>
	/// Rebuilt for each move that enviarMovimiento sends.
	/// </summary>
	private SFSObject param;
	/// <summary>
	/// Raw board entries from the last getUserGameResponse. The field is static, so every instance
	/// of this class shares the value.
	/// </summary>
	private static ISFSArray tablero;
	/// <summary>
	/// Kept from the load response so that mostrarUltimoMovimiento can replay the move once the
	/// loading panel closes.
	/// </summary>
	private SFSObject lastMove;

	private Boolean isDebug = true;
	private ConfigAjedrez cfg;

	public GameObject panelNoEsTuTurno;


	//--------------MARCAR CASILLAS-------------

	public string[,] arrayCasillasTablero = new string[8,8];
	/// <summary>
	/// Updated on load and whenever moveResponse moves a king. The threat checks in this class find
	/// the kings by object name instead.
	/// </summary>
	public int posXReyNegro;
	public int posYReyNegro;
	public int posXReyBlanco;
	public int posYReyBlanco;
	/// <summary>
	/// The square whose piece is skipped during marking. marcaCasillasDestinoValidas points it at
	/// the selected piece's square. While reyMovido is set, estaAmenazada repoints it at the king's
	/// square, so after a king marking both refer to the same square.
	/// </summary>
	public AjedrezScriptCasilla casillaFichaMover;


	/// <summary>
	/// Counter of legal moves found. validaCasillaDestinoVacia and validaPuedeMatarFicha add to it
	/// during any marking walk. Only validarJaques zeroes it and reads it; nothing reads the value
	/// that ordinary highlighting leaves behind.
	/// </summary>
	public int movs_validos;
	/// <summary>
	/// When false, the marking walks still flag and count destinations but leave square colours
	/// untouched. validarJaques turns it off for its count and back on afterwards.
	/// </summary>
	public Boolean print_destino = true;
	/// <summary>
	/// Non-null only inside marcaMovimientosRey. While it is set, validaCasillaDestinoVacia counts
	/// an empty square only if that king would be safe there, and estaAmenazada hides the king's
	/// own square.
	/// </summary>
	public AjedrezScriptFicha reyMovido;
	public Boolean tablas = false;
	public Boolean reyNegroAhogado = false;
	public Boolean reyBlancoAhogado = false;
	/// <summary>
	/// The piece whose moves calculaNumMovimientosValidos is currently walking.
	/// validaPuedeMatarFicha uses its type and colour for a simulated capture.
	/// </summary>
	public AjedrezScriptFicha guardaFichaCalculaMov;
	/// <summary>
	/// Chooses between counting a reachable square directly (true) and counting it only after a
	/// simulated move shows the own king is safe (false). Nothing in this class changes it.
	/// </summary>
	public Boolean casillaVaciaSumaMovimiento = true;

	override protected void _Start () {
		base._Start ();
		// The id that getGameData sends is taken from idGame2, so idGame2 must already be set when
		// this scene starts.
		sfsGame.idGame = sfsGame.idGame2;
		gameRequest = true;

		sfm._roomToJoin = "ajedrezGame";

		cfg = ConfigAjedrez.instance;
		// The config must be initialised before getUserGameResponse calls refreshInfoRival on it.
		cfg.initConfig ();

		sfsGame.listadoPartidas = null;
		sfsGame.listadoPartidasAjedrez = null;

		// The loading panel stays up until hideCargando runs. The load response schedules that
		// call half a second after it builds the board.
		panelCargando.SetActive (true);
		sfsGame.lostConnexion = false;
		getGameData ();
		GameObject.Find ("NameRival").GetComponent<Text> ().text = sfsGame.nameRivalUser.ToUpper ();
	}

    override protected void _Update()
    {
        
    }

	override protected void hideErrorMessages() {
	}

	protected void ajedrezGameRoomJoin() {
		Application.LoadLevel ("AjedrezScene");
	}

	override protected void connectedToSmartfox() {
		panelConectionLost.SetActive (false);
	}
	override protected void connectionLost() {
		// _Start clears this flag again. connectedToSmartfox hides the panel once the connection
		// returns.
		sfsGame.lostConnexion = true;
		panelConectionLost.SetActive (true);
		textConectionLost = "\nReconectando... ";
		panelConectionLost.GetComponentInChildren<Text> ().text = textConectionLost;
	}
	override protected void maxReconnectTimes() {
		panelConectionLost.SetActive (true);
		textConectionLost = "Lo sentimos, no podemos reconectar con el servidor.\nEntra mas tarde";
		panelConectionLost.GetComponentInChildren<Text> ().text = textConectionLost;
	}
	/// <summary>
	/// Asks the server for this game's state. The reply comes back to getUserGameResponse, which
	/// builds the board.
	/// </summary>
	protected void getGameData() {
		SFSObject obj = new SFSObject ();
		obj.PutUtfString ("idUser", sfsGame.idActualUser);
		obj.PutUtfString ("idGame", sfsGame.idGame);
		sfm.sendSFSMessage ("getAjedrezRequest", obj);
	}

	public void gamesUserListResponse(SFSObject obj) {
	}

	/// <summary>
	/// Rebuilds the whole game from the server's state: player colours and labels, square names,
	/// pieces, turn lock, rival status, result and any pending draw offer. The replay of the
	/// rival's last move and the mate test are left to hideCargando, which is scheduled at the end.
	/// </summary>
	public void getUserGameResponse(SFSObject datosPartida) {

		// Input starts locked. Only the turn check further down unlocks it, so a response for the
		// rival's turn keeps input blocked.
		this.partidaTerminada = false;

		this.ganas = false;
		this.bloqueado = true;
		this.enviaMovimiento = false;
		this.tiradaRival = false;

		if (this.isDebug) {
			Debug.Log("----status " + datosPartida.GetUtfString("status"));
		}

		if (datosPartida.GetBool ("sendNotification")) {
			this.logAnalyticsEventSEND_NOTIFICATION ();
		}

		this.reproduceMovimientoRival = false;

		// lastMove can be absent on a fresh game. When it is present and was made by someone other
		// than the user, it is queued for replay.
		this.lastMove = (SFSObject)datosPartida.GetSFSObject ("lastMove");
		if (this.lastMove != null) {
			if (this.lastMove.GetUtfString ("idUser") != sfsGame.idActualUser) {
				this.hayMovimientoRival = true;
				this.reproduceMovimientoRival = true;
			}
		}

		this.idTurno = datosPartida.GetUtfString ("turn");
		Image imgBgNameUserLeft = GameObject.Find ("BgNombreUser").GetComponent<Image> ();
		Text txtNameUserLeft = GameObject.Find ("NombreUser").GetComponent<Text> ();
		// The player stored as idUser1 plays white and the other player plays black. In both cases
		// the user's label is on the left and the rival's on the right; only their sprites and
		// text colours swap.
		if (sfsGame.idActualUser == datosPartida.GetUtfString ("idUser1")) {
			this._colorFichas = (int)AjedrezGameManager.colorPieza.blanco;
			imgBgNameUserLeft.sprite = Resources.Load<Sprite> ("Textures/Ajedrez/bgPlayerBlancoLeft");
			Image imgBgNameRivalRight = GameObject.Find ("BgNombreRival").GetComponent<Image> ();
			imgBgNameRivalRight.sprite = Resources.Load<Sprite> ("Textures/Ajedrez/bgPlayerNegroRight");
			txtNameUserLeft.color = new Color (0, 0, 0);
			Text txtNameRivalRight = GameObject.Find ("NombreRival").GetComponent<Text> ();
			txtNameRivalRight.color = new Color (255, 255, 255);
			GameObject.Find ("TurnoUser").GetComponent<Text> ().color = new Color (255, 255, 255);
			GameObject.Find ("TurnoRival").GetComponent<Text> ().color = new Color (0, 0, 0);
		} else {
			this._colorFichas = (int)AjedrezGameManager.colorPieza.negro;
			imgBgNameUserLeft.sprite = Resources.Load<Sprite> ("Textures/Ajedrez/bgPlayerNegroLeft");
			Image imgBgNameRivalRight = GameObject.Find ("BgNombreRival").GetComponent<Image> ();
			imgBgNameRivalRight.sprite = Resources.Load<Sprite> ("Textures/Ajedrez/bgPlayerBlancoRight");
			txtNameUserLeft.color = new Color (255, 255, 255);
			Text txtNameRivalRight = GameObject.Find ("NombreRival").GetComponent<Text> ();
			txtNameRivalRight.color = new Color (0, 0, 0);
			GameObject.Find ("TurnoUser").GetComponent<Text> ().color = new Color (0, 0, 0);
			GameObject.Find ("TurnoRival").GetComponent<Text> ().color = new Color (255, 255, 255);
		}
		GameObject.Find ("NombreUser").GetComponent<Text> ().text = sfsGame.nameActualUser;
		GameObject.Find ("NombreRival").GetComponent<Text> ().text = sfsGame.nameRivalUser;

		String nombreCasilla = string.Empty; 


		// Fills arrayCasillasTablero. The switch picks the file letter from x, and y + 1 gives the
		// rank, so x = 2, y = 3 becomes "c4". The names are rebuilt on every load response.
		for (int x = 0; x < 8; x++) {
			
			for (int y = 0; y < 8; y++) {
				nombreCasilla = string.Empty;
				switch (x) {
				case 0:
					nombreCasilla += "a";
					break;
				
				case  1:
					nombreCasilla += "b";
					break;
				
				case  2:
					nombreCasilla += "c";
					break;
				
				case  3:
					nombreCasilla += "d";
					break;
				
				case  4:
					nombreCasilla += "e";
					break;

				case  5:
					nombreCasilla += "f";
					break;

				case  6:
					nombreCasilla += "g";
					break;

				case  7:
					nombreCasilla += "h";
					break;
				}
				nombreCasilla += (y + 1);
				this.arrayCasillasTablero [x, y] = nombreCasilla;
			}
		}

		// Each entry holds x, y, tipo and color, plus the flags read below. Entries whose color is
		// 0 are empty squares and create nothing.
		tablero = datosPartida.GetSFSArray ("board");
		int tableroTam = tablero.Size();
		int pieza_y = 0;
		int pieza_x = 0;
		int pieza_tipo = 0;
		int pieza_color = 0;

		for (int i = 0; i < tableroTam; i++) {

			if (tablero.GetSFSObject (i).GetInt ("color") != (int)tipoPieza.vacio) {
				pieza_y = tablero.GetSFSObject (i).GetInt ("y");
				pieza_x = tablero.GetSFSObject (i).GetInt ("x");
				pieza_tipo = tablero.GetSFSObject (i).GetInt ("tipo");
				pieza_color = tablero.GetSFSObject (i).GetInt ("color");
				GameObject fichaInstanciada = this.instanciarFicha (pieza_x, pieza_y, pieza_tipo, pieza_color);


				// Records the king's coordinates in the posX and posY fields for its colour.
				if (pieza_tipo == (int)tipoPieza.rey) {
					if (pieza_color == (int)AjedrezGameManager.colorPieza.negro) {
						this.posXReyNegro = pieza_x;
						this.posYReyNegro = pieza_y;
					
					} else {
						this.posXReyBlanco = pieza_x;
						this.posYReyBlanco = pieza_y;
					}
					
				}
				
				AjedrezScriptFicha scriptFichaInstanciada = fichaInstanciada.GetComponent<AjedrezScriptFicha> ();
				// A piece the server flags as fichaCoronacion gets the suffix "Coronacion" on its
				// object name and is marked fichaCoronada.
				if (tablero.GetSFSObject (i).GetBool ("fichaCoronacion")) {
					fichaInstanciada.name += "Coronacion";
					scriptFichaInstanciada.fichaCoronada = true;
				} 

				// Restoring these flags after a reload keeps castling decisions (seHaMovido) and
				// en passant decisions (movimientoDoblePeon) correct.
				scriptFichaInstanciada.seHaMovido = tablero.GetSFSObject (i).GetBool ("seHaMovido");
				scriptFichaInstanciada.movimientoDoblePeon = tablero.GetSFSObject (i).GetBool ("movimientoDoblePeon");

			}
		}
		// Handles a rival pawn that stepped one file sideways when its destination is still empty
		// here. A pawn of the user's colour is created on that file, one rank behind the
		// destination. Example: the user is black and the rival's pawn went from (4,4) to (3,5). A
		// black pawn then appears at (3,4), which is exactly the square (xf, yi) that
		// mostrarUltimoMovimiento clears when it replays the capture.
		if (this.hayMovimientoRival && (this.lastMove.GetInt ("pieza_tipo") == (int)AjedrezGameManager.tipoPieza.peon)) {
			if (this.lastMove.GetInt ("pieza_xf") == this.lastMove.GetInt ("pieza_xi") - 1 || this.lastMove.GetInt ("pieza_xf") == this.lastMove.GetInt ("pieza_xi") + 1) {
				int pieza_yPaso = 0;

				if (this._colorFichas == (int)AjedrezGameManager.colorPieza.negro) {
					pieza_yPaso = this.lastMove.GetInt ("pieza_yf") - 1;
				} else {
					pieza_yPaso = this.lastMove.GetInt ("pieza_yf") + 1;
				}

				AjedrezScriptCasilla casillaComodinPaso = GameObject.Find (arrayCasillasTablero [this.lastMove.GetInt ("pieza_xf"), this.lastMove.GetInt ("pieza_yf")]).GetComponent<AjedrezScriptCasilla> ();
				if (!casillaComodinPaso.existePiezaEnCelda()) {
					this.instanciarFicha (this.lastMove.GetInt ("pieza_xf"), pieza_yPaso, this.lastMove.GetInt ("pieza_tipo"), this._colorFichas);
				}
			}
		}



		// The lock follows the server's turn. The draw and end-of-game checks below can lock input
		// again.
		if (this.idTurno == sfsGame.idActualUser) {
			this.bloqueado = false;
		} else {
			this.bloqueado = true;
		}

		// Only the side whose turn it is gets a label and badge here; the other side keeps
		// whatever the scene shows.
		if (this.idTurno == sfsGame.idActualUser) {
			GameObject.Find ("TurnoUser").GetComponent<Text> ().text = "Tu turno";
			if (this._colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
				GameObject.Find("BgTurnoUser").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Ajedrez/bgTurnoBlanco");
			} else {
				GameObject.Find("BgTurnoUser").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Ajedrez/bgTurnoNegro");
			}

		} else {
			GameObject.Find ("TurnoRival").GetComponent<Text> ().text = "Su turno";
			if (this._colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
				GameObject.Find("BgTurnoRival").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Ajedrez/bgTurnoNegro");
			} else {
				GameObject.Find("BgTurnoRival").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Ajedrez/bgTurnoBlanco");
			}
		}

		// The rival's connection state is handed to the config, which owns the rival info display.
		this.cfg.refreshInfoRival (datosPartida.GetBool ("rivalConnected"), datosPartida.GetBool ("rivalInGame"));


		this.idWinner = datosPartida.GetUtfString ("idWinner");
		this.tablas = datosPartida.GetBool ("tablas");
		this.reyNegroAhogado =  datosPartida.GetBool ("reyNegroAhogado");
		this.reyBlancoAhogado =  datosPartida.GetBool ("reyBlancoAhogado");
		this.tieStatus = datosPartida.GetUtfString ("tieStatus");
		this.tieSender = datosPartida.GetUtfString ("tieSender");
		this.status = datosPartida.GetUtfString ("status");
		// The game counts as over when either player is the winner or the status is one of the
		// three draw codes. In that case the stalemate flags are set from the status, so
		// mostrarFinPartida shows the matching draw text even if the separate booleans say
		// otherwise.
		if (this.idWinner == sfsGame.idActualUser || this.idWinner == sfsGame.idRivalUser || this.status == "TABLAS" || this.status == "TABLAS_NEGRO_AHOGADO" || this.status == "TABLAS_BLANCO_AHOGADO") {
			Debug.Log ("438: " + this.status);
			this.partidaTerminada = true;
			this.bloqueado = true;
			GameObject.Find("BgTurnoUser").SetActive(false);
			GameObject.Find("BgTurnoRival").SetActive(false);
			if (this.status == "TABLAS_NEGRO_AHOGADO") {
				this.reyNegroAhogado = true;
				this.reyBlancoAhogado = false;
			} else if (this.status == "TABLAS_BLANCO_AHOGADO") {
				this.reyNegroAhogado = false;
				this.reyBlancoAhogado = true;
			}
		} else if (this.tieStatus == "waiting") {
			if (this.tieSender == sfsGame.idActualUser) {
				this.panelEsperandoRespuestaTablas_HanRechazadoTablas.SetActive (false);
				this.panelEsperandoRespuestaTablas_Esperando.SetActive (true);
				this.panelEsperandoRespuestaTablas.SetActive (true);
			} else {
				this.bloqueado = true;
				this.panelAceptarTablas.SetActive (true);
			} 
		} else if (this.tieStatus == "refused") {
			if (this.tieSender == sfsGame.idActualUser) { 
				this.panelEsperandoRespuestaTablas_Esperando.SetActive (false);
				this.panelEsperandoRespuestaTablas_HanRechazadoTablas.SetActive (true);
				this.panelEsperandoRespuestaTablas.SetActive (true);
			}
		} 

		this.showInfoRivalStausConnexion (datosPartida.GetBool ("rivalConnected"), datosPartida.GetBool ("rivalInOtherGame"),this.partidaTerminada);

		// setTimer takes the method name as text. hideCargando then chooses between replay, result
		// and mate test.
		this.setTimer (0.5f, "hideCargando");
	}

	/// <summary>
	/// Applies a move the server has accepted, depending on whose turn idTurno now names and on
	/// mantenerTurno. A move that hands the turn to the user is drawn on the board, covering
	/// capture, promotion and en passant. A move with mantenerTurno while the rival holds the turn
	/// moves the user's own pawn or king. Any other combination only adjusts the lock and expires
	/// en passant rights. It then updates the turn labels and, on the user's turn, tints the move
	/// and tests the user's king.
	/// </summary>
	public void moveResponse(SFSObject movimiento) {
		this.panelCargando.SetActive (false);
		panelNoEsTuTurno.SetActive (false);

		Debug.Log("*************************************************************************moveResponse");
		this.idTurno = movimiento.GetUtfString ("turn");

		int pieza_xi = movimiento.GetInt ("pieza_xi");
		int pieza_yi = movimiento.GetInt ("pieza_yi");
		int pieza_xf = movimiento.GetInt ("pieza_xf");
		int pieza_yf = movimiento.GetInt ("pieza_yf");

		// Both squares are looked up by name before anything moves, because the code below still
		// needs them after the piece has been reparented.
		AjedrezScriptCasilla casillaInicio = GameObject.Find(arrayCasillasTablero[pieza_xi,pieza_yi]).GetComponent<AjedrezScriptCasilla>();
		AjedrezScriptCasilla casillaDestino = GameObject.Find(arrayCasillasTablero[pieza_xf,pieza_yf]).GetComponent<AjedrezScriptCasilla>();

		// The moving piece is read from the start square. It is null when the local board has
		// nothing there, and several branches below check for that.
		AjedrezScriptFicha fichaMovida = GameObject.Find(arrayCasillasTablero[pieza_xi,pieza_yi]).GetComponent<AjedrezScriptCasilla>().getPiezaEnCelda();	

		// Only a king move updates the tracked coordinates, using the colour of the piece found on
		// the start square.
		if (movimiento.GetInt ("pieza_tipo") == (int)AjedrezGameManager.tipoPieza.rey && fichaMovida != null) {
			if (fichaMovida.color == (int)AjedrezGameManager.colorPieza.negro) {
				this.posXReyNegro = pieza_xf;
				this.posYReyNegro = pieza_yf;
			} else {
				this.posXReyBlanco = pieza_xf;
				this.posYReyBlanco = pieza_yf;
			}
		}

		// The user's turn begins. Earlier highlights, including the check tint and the jaque
		// flags, are cleared before the new move is drawn.
		if (this.idTurno == sfsGame.idActualUser) {
			this.resetCasillasAll ();
			this.panelJaque.SetActive (false);
		}
		if (this.idTurno == sfsGame.idActualUser && !movimiento.GetBool("mantenerTurno")) {

			//--------COMIENZO EL TURNO--------
			AjedrezScriptCasilla casillaInstanciar = GameObject.Find(arrayCasillasTablero[pieza_xf,pieza_yf]).GetComponent<AjedrezScriptCasilla>();
			// An occupied destination means a capture. DestroyImmediate removes the taken piece at
			// once, so later lookups in this same call no longer see it.
			if (casillaInstanciar.existePiezaEnCelda()) {
				DestroyImmediate(casillaInstanciar.GetComponentInChildren<AjedrezScriptFicha>().gameObject);
				// A move whose start and end are the same square is a promotion. pieza_tipo
				// carries the new piece's type, and a scene template of that type in the colour
				// opposite _colorFichas is cloned onto the square.
				if (pieza_xi == pieza_xf && pieza_yi == pieza_yf) {
					string nombreFichaCoronacion = string.Empty;
					switch (movimiento.GetInt ("pieza_tipo")) {
					case (int)AjedrezGameManager.tipoPieza.torre:
						if (_colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
							nombreFichaCoronacion = "TorreNegraCoronacion";
						} else {
							nombreFichaCoronacion = "TorreBlancaCoronacion";
						}
						break;
					case (int)AjedrezGameManager.tipoPieza.alfil:
						if (_colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
							nombreFichaCoronacion = "AlfilNegroCoronacion";
						} else {
							nombreFichaCoronacion = "AlfilBlancoCoronacion";
						}
						break;
					case (int)AjedrezGameManager.tipoPieza.caballo:
						if (_colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
							nombreFichaCoronacion = "CaballoNegroCoronacion";
						} else {
							nombreFichaCoronacion = "CaballoBlancoCoronacion";
						}
						break;
					case (int)AjedrezGameManager.tipoPieza.dama:
						if (_colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
							nombreFichaCoronacion = "ReinaNegraCoronacion";
						} else {
							nombreFichaCoronacion = "ReinaBlancaCoronacion";
						}
						break;
					}

					// The template is found by object name in the scene and cloned. The clone is
					// then reparented to the square, centred with unit scale, and marked as moved
					// and crowned.
					GameObject clonFicha = (GameObject)Instantiate (GameObject.Find(nombreFichaCoronacion), base.transform.position, base.transform.rotation);
					AjedrezScriptFicha clonFichaCoronacion = clonFicha.GetComponent<AjedrezScriptFicha>();

					clonFichaCoronacion.transform.SetParent(casillaInstanciar.transform);
					clonFichaCoronacion.casillaParent = casillaInstanciar;
					clonFichaCoronacion.x = pieza_xf;
					clonFichaCoronacion.y = pieza_yf;
					clonFichaCoronacion.transform.localPosition = (new Vector3(0, 0, 0));
					clonFichaCoronacion.transform.localScale = new Vector3(1, 1, 1);
					clonFichaCoronacion.seHaMovido = true;
					clonFichaCoronacion.fichaCoronada = true;
					clonFichaCoronacion.fichaCoronacion = false;
					clonFichaCoronacion.selected = false;

				}
			} else {
				// The destination is empty. Once the rival has moved, double steps the user's own
				// pawns made on the previous turn can no longer be taken en passant, so those
				// flags are cleared.
				foreach (AjedrezScriptFicha ficha in this.tableroUI.GetComponentsInChildren<AjedrezScriptFicha> ()) {
					if (ficha.color == this._colorFichas && ficha.movimientoDoblePeon == true) {
						Debug.Log ("f.name " + ficha.name + "   color " + ficha.color);
						ficha.movimientoDoblePeon = false;
					}
				}
				if (fichaMovida != null) {
					if (fichaMovida.getTipo() == (int)AjedrezGameManager.tipoPieza.peon) {

						fichaMovida.movimientoDoblePeon = movimiento.GetBool ("pieza_movimiento_doble_peon");

						// When a rival pawn moves one file sideways onto an empty square, the
						// captured pawn sits one rank behind the destination as seen from the
						// mover. Example: a white pawn going from (3,4) to (4,5) sets
						// posY_pasoPeon to 4, and the piece on (4,4) is destroyed.
						int posY_pasoPeon = 0;
						if (fichaMovida.color == (int)AjedrezGameManager.colorPieza.blanco) {
							posY_pasoPeon = (casillaDestino.y - 1);
							if ((pieza_xf == pieza_xi + 1) || (pieza_xf == pieza_xi - 1)) {
								if (pieza_yf == pieza_yi + 1) {
									casillaDestino.capturaPasoPeon = true;
								}
							}
						} else {
							posY_pasoPeon = (casillaDestino.y + 1);
							if ((pieza_xf == pieza_xi + 1) || (pieza_xf == pieza_xi - 1)) {
								if (pieza_yf == pieza_yi - 1) {
									casillaDestino.capturaPasoPeon = true;
								}
							}
						}
						// The destination's capturaPasoPeon is cleared again once the captured
						// pawn has been removed.
						if (casillaDestino.capturaPasoPeon) {
							AjedrezScriptCasilla casillaPasoPeon = GameObject.Find (arrayCasillasTablero [casillaDestino.x, posY_pasoPeon]).GetComponent<AjedrezScriptCasilla> ();
							AjedrezScriptFicha instanciaFichaPasoMuerto = casillaPasoPeon.getPiezaEnCelda ();
							if (instanciaFichaPasoMuerto != null) {
								DestroyImmediate (instanciaFichaPasoMuerto.gameObject);
								casillaDestino.capturaPasoPeon = false;
							}
						}
					}
				} else {
					if (pieza_xi == pieza_xf && pieza_yi == pieza_yf) {
						Debug.Break ();
					}
				}
			}
			// The moved piece is reparented under the destination square and centred there. Its x
			// and y are kept in step with the square because the marking code reads them.
			if (fichaMovida != null) {
				fichaMovida.movimientoDoblePeon = movimiento.GetBool ("pieza_movimiento_doble_peon");
				fichaMovida.transform.SetParent (casillaDestino.gameObject.transform);
				fichaMovida.casillaParent = casillaDestino;
				fichaMovida.x = pieza_xf;
				fichaMovida.y = pieza_yf;
	            fichaMovida.transform.localPosition = (new Vector3(0, 0, 0));
				fichaMovida.seHaMovido = true;
				fichaMovida.selected = false;
			}
			this.bloqueado = false;
		} else if (this.idTurno != sfsGame.idActualUser && movimiento.GetBool("mantenerTurno")) {

			this.bloqueado = true;
			if (fichaMovida.getTipo() == (int)AjedrezGameManager.tipoPieza.peon) {

				fichaMovida.movimientoDoblePeon = movimiento.GetBool ("pieza_movimiento_doble_peon");
				if (fichaMovida.movimientoDoblePeon == false) {
					AjedrezScriptCasilla casillaInstanciar = GameObject.Find(arrayCasillasTablero[pieza_xf,pieza_yf]).GetComponent<AjedrezScriptCasilla>();
					if (casillaInstanciar.existePiezaEnCelda()) {
						// Unity's Destroy is deferred to the end of the frame, so the taken piece
						// is still a child of this square for the rest of this call.
						Destroy (casillaInstanciar.GetComponentInChildren<AjedrezScriptFicha> ().gameObject);
					}
					fichaMovida.transform.SetParent (casillaInstanciar.gameObject.transform);
					fichaMovida.casillaParent = casillaInstanciar;
					fichaMovida.x = pieza_xf;
					fichaMovida.y = pieza_yf;
		            fichaMovida.transform.localPosition = (new Vector3(0, 0, 0));
					fichaMovida.seHaMovido = true;
					fichaMovida.selected = false;

				}
			} 
			// A king gets the same reparenting and bookkeeping as the pawn case above.
			if (fichaMovida.getTipo() == (int)AjedrezGameManager.tipoPieza.rey) {
				if (fichaMovida != null) {
					AjedrezScriptCasilla casillaInstanciar = GameObject.Find(arrayCasillasTablero[pieza_xf,pieza_yf]).GetComponent<AjedrezScriptCasilla>();
					fichaMovida.transform.SetParent (casillaInstanciar.gameObject.transform);
					fichaMovida.casillaParent = casillaInstanciar;
					fichaMovida.x = pieza_xf;
					fichaMovida.y = pieza_yf;
		            fichaMovida.transform.localPosition = (new Vector3(0, 0, 0));
					fichaMovida.seHaMovido = true;
					fichaMovida.selected = false;

				}
			} 

		} else {
			// Remaining cases. When the turn passes to the rival, the rival's earlier double steps
			// can no longer be taken en passant, so those pawns lose their flag.
			this.bloqueado = false;

			if (this.idTurno != sfsGame.idActualUser) {
				this.bloqueado = true;
				foreach (AjedrezScriptFicha ficha in this.tableroUI.GetComponentsInChildren<AjedrezScriptFicha> ()) {
					if (ficha.color != this._colorFichas && ficha.movimientoDoblePeon == true) {
						ficha.movimientoDoblePeon = false;
					}
				}
			}

		}

		// The turn labels and sprites swap sides, and the "void" sprite blanks the inactive side's
		// badge.
		if (this.idTurno == sfsGame.idActualUser) {
			GameObject.Find ("TurnoRival").GetComponent<Text> ().text = string.Empty;
			GameObject.Find("BgTurnoRival").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Ajedrez/void");
			GameObject.Find ("TurnoUser").GetComponent<Text> ().text = "Tu turno";
			if (this._colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
				GameObject.Find("BgTurnoUser").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Ajedrez/bgTurnoBlanco");
			} else {
				GameObject.Find("BgTurnoUser").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Ajedrez/bgTurnoNegro");
			}

			// On the user's turn, the start and destination squares of the move just applied are
			// tinted so the rival's move stays visible.
			casillaInicio.GetComponent<Image> ().color = new Color (0.79f, 0f, 0f, .5f);
			casillaDestino.GetComponent<Image> ().color = new Color (0.79f, 0f, 0f, .5f);

			// The user's king is found by its object name. validarJaque shows the check panel and
			// tint if that king is attacked.
			if (this._colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
				AjedrezScriptFicha reyBlanco = GameObject.Find ("ReyBlanco").GetComponent<AjedrezScriptFicha> ();
				validarJaque (reyBlanco);
			} else {
				AjedrezScriptFicha reyNegro = GameObject.Find ("ReyNegro").GetComponent<AjedrezScriptFicha> ();
				validarJaque (reyNegro);
			}
		} else {
			GameObject.Find ("TurnoUser").GetComponent<Text> ().text = string.Empty;
			GameObject.Find("BgTurnoUser").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Ajedrez/void");
			GameObject.Find ("TurnoRival").GetComponent<Text> ().text = "Su turno";
			if (this._colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
				GameObject.Find("BgTurnoRival").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Ajedrez/bgTurnoNegro");
			} else {
				GameObject.Find("BgTurnoRival").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Ajedrez/bgTurnoBlanco");
			}
		}
	}
		
	//FUNCIONES GENERALES----------------------------------------

	//VALIDAR JAQUES
	public void validarJaques(){
		// Tests whether the side opposite the user is mated or stalemated. It borrows the
		// selection, colour and painting state, counts every legal move of that side through
		// calculaNumMovimientosValidos, and checks that side's king. Zero moves with the king
		// attacked is mate; zero moves without an attack is stalemate. The borrowed state is then
		// restored, and if play continues both kings are tested again to paint check.
		AjedrezScriptFicha reyBlanco = GameObject.Find("ReyBlanco").GetComponent<AjedrezScriptFicha>();
		AjedrezScriptFicha reyNegro = GameObject.Find("ReyNegro").GetComponent<AjedrezScriptFicha>();

		// Counting must not paint squares, and movs_validos must start from 0.
		this.print_destino = false;
		this.movs_validos = 0;
		int colorUsuario = this._colorFichas;
		//guarda ficha seleccionada para estaAmenazada
		AjedrezScriptFicha antiguaFichaSeleccionada = this.fichaSeleccionada;
		// fichaSeleccionada is pointed at a king because the marking code reads its colour.
		// calculaNumMovimientosValidos replaces it for each piece anyway.
		this.fichaSeleccionada = reyBlanco;

		bool amenaza = false;
		bool terminarPartida = false;

		// When the user plays black, white is tested. _colorFichas is set to the tested side
		// because estaAmenazadoRey and validaPuedeMatarFicha use it to decide which king must stay
		// safe and which pieces are own.
		if(_colorFichas == (int)AjedrezGameManager.colorPieza.negro){
			this._colorFichas = (int)AjedrezGameManager.colorPieza.blanco;
			this.calculaNumMovimientosValidos ((int)AjedrezGameManager.colorPieza.blanco);
			Debug.Log ("numero movimientos validos rey blanco " + this.movs_validos);
			amenaza = estaAmenazada (reyBlanco.x, reyBlanco.y, reyBlanco.tipo, reyBlanco.color);
			// Example: the user plays black, and white has no counted move while its king is
			// attacked. ganas becomes true and idWinner becomes the user, so mostrarFinPartida
			// shows the win.
			if (this.movs_validos == 0 && amenaza) {				//JAQUEMATE AL BLANCO
				Debug.Log ("JAQUE MATE AL BLANCO movs validos = " + this.movs_validos);
				if (colorUsuario == (int)AjedrezGameManager.colorPieza.negro) {
					this.ganas = true;
					this.idWinner =  sfsGame.idActualUser;
				} else {
					this.idWinner = sfsGame.idRivalUser;
				}
				this.mostrarFinPartida ();
				terminarPartida = true;
			}else if(this.movs_validos == 0 && amenaza == false){	//TABLAS AL BLANCO
				Debug.Log ("TABLAS!!! SE HA AHOGADO AL REY BLANCO ");
				this.tablas = true;
				this.reyBlancoAhogado = true;
				this.mostrarFinPartida ();
				terminarPartida = true;
			} 
			this.movs_validos = 0;

		} else {
			Debug.Log (" EL REY NEGRO ES NULOOO??????? VALIDAR JAQUES " + (reyNegro == null));
			// When the user plays white, black is tested the same way. Here fichaSeleccionada is
			// moved to the black king first.
			this.fichaSeleccionada = reyNegro;
			this._colorFichas = (int)AjedrezGameManager.colorPieza.negro;
			this.movs_validos = 0;
			this.print_destino = false;
			this.calculaNumMovimientosValidos ((int)AjedrezGameManager.colorPieza.negro);
			amenaza = estaAmenazada (reyNegro.x, reyNegro.y, reyNegro.tipo, reyNegro.color);
			if (this.movs_validos == 0 && amenaza) {
				Debug.Log ("JAQUE MATE AL NEGRO -> movs validos = " + this.movs_validos);
				if (colorUsuario == (int)AjedrezGameManager.colorPieza.blanco) {
					this.ganas = true;
					this.idWinner =  sfsGame.idActualUser;
				} else {
					this.idWinner = sfsGame.idRivalUser;
				}
				this.mostrarFinPartida ();
				terminarPartida = true; 
			}else if(this.movs_validos == 0 && amenaza == false){
				Debug.Log ("TABLAS!!! SE HA AHOGADO AL REY NEGRO ");
				this.tablas = true;
				this.reyNegroAhogado = true;
				this.mostrarFinPartida ();
				terminarPartida = true;
			}  
			this.movs_validos = 0;
		}
		//restaura ficha seleccionada
		this.fichaSeleccionada = antiguaFichaSeleccionada;
		// Restores the user's colour and painting. Without this, later highlighting would act for
		// the wrong side and stay invisible.
		this._colorFichas = colorUsuario;
		this.print_destino = true;

		// Only a game that goes on repaints check state. validarJaque both tints an attacked
		// king's square and clears a safe one.
		if (!terminarPartida) {
			this.validarJaque (reyBlanco);
			this.validarJaque (reyNegro);
		}
	}

	//CALCULA MOVIMIENTOS VALIDOS--------------------------------------
	public void calculaNumMovimientosValidos(int color){
		// Each move is counted as marking would mark it: a destination counts only if the simulated
		// move leaves the own king safe.
		for (int x = 0; x < 8; x++) {

			// Scans all 64 squares for pieces of the given colour and runs the same marking
			// routine a tap would, so movs_validos grows by every destination found. The caller
			// zeroes the counter before and reads it after.
			for (int y = 0; y < 8; y++) {
				AjedrezScriptCasilla casillaFicha = GameObject.Find (arrayCasillasTablero [x, y]).GetComponent<AjedrezScriptCasilla> ();
				AjedrezScriptFicha fichaTablero = casillaFicha.getPiezaEnCelda ();
				// The selection is saved for each square and put back after that piece, because
				// the marking routines read fichaSeleccionada.
				AjedrezScriptFicha guardaFichaSeleccionada = this.fichaSeleccionada;
				// guardaFichaCalculaMov names the piece for validaPuedeMatarFicha's simulated capture,
				// which runs only with casillaVaciaSumaMovimiento off; that flag now always stays true.
				guardaFichaCalculaMov = fichaTablero;

				if (fichaTablero != null && fichaTablero.color == color) {						//sirve para calcular movimientos--------------------
					this.fichaSeleccionada = fichaTablero;
					// As in marcaCasillasDestinoValidas, the piece's own square is skipped while its
					// moves are tested, so a pinned piece does not block the line it stands on.
					casillaFicha.omitirPieza = true;
					// A queen is counted as a bishop walk plus a rook walk, both adding to the
					// same counter.
					switch (fichaTablero.getTipo ()) {
					case (int)AjedrezGameManager.tipoPieza.alfil:
						Debug.Log ("------------------------------------Es un alfil------------------------------------" + casillaFicha.name);
						this.marcaMovimientosAlfil (fichaTablero.x, fichaTablero.y);
						Debug.Log ("numero movientos validos: --------> " + this.movs_validos);
						break;
					case (int)AjedrezGameManager.tipoPieza.caballo:
						Debug.Log ("------------------------------------Es un caballo------------------------------------" + casillaFicha.name);
						this.marcaMovimientosCaballo (fichaTablero.x, fichaTablero.y);
						Debug.Log ("numero movientos validos: --------> " + this.movs_validos);
						break;
					case (int)AjedrezGameManager.tipoPieza.dama:
						Debug.Log ("------------------------------------Es una dama------------------------------------" + casillaFicha.name);
						this.marcaMovimientosAlfil (fichaTablero.x, fichaTablero.y);
						this.marcaMovimientosTorre (fichaTablero.x, fichaTablero.y);
						break;
					case (int)AjedrezGameManager.tipoPieza.peon:
						this.marcaMovimientosPeon (fichaTablero.x, fichaTablero.y);
						break;
					case (int)AjedrezGameManager.tipoPieza.rey:
						// The king's walk always runs unpainted, and the previous print_destino
						// value is put back right after it.
						Boolean aux = this.print_destino;
						this.print_destino = false;
						this.marcaMovimientosRey (fichaTablero.x, fichaTablero.y);
						this.print_destino = aux;
						break;
					case (int)AjedrezGameManager.tipoPieza.torre:
						Debug.Log ("------------------------------------Es una torre------------------------------------" + casillaFicha.name);
						this.marcaMovimientosTorre (fichaTablero.x, fichaTablero.y);
						Debug.Log ("numero movientos validos: --------> " + this.movs_validos);
						break;
					}
					// omitirPieza must be cleared here so that the threat checks for the next
					// piece see this piece again.
					casillaFicha.omitirPieza = false;
					this.fichaSeleccionada = guardaFichaSeleccionada;
				}
			}
		}
	}

	/// <summary>
	/// Asks whether moving f onto casilla would leave the king of colour _colorFichas attacked. It
	/// places a temporary piece of f's type and colour on the target, runs estaAmenazada for that
	/// king, and then takes the temporary piece away. The king's stored x and y are used, so this
	/// suits moves of pieces other than the king.
	/// </summary>
	public Boolean estaAmenazadoRey (AjedrezScriptCasilla casilla, AjedrezScriptFicha f) {	//ver si esta amenazado el rey si muevo la pieza a x - y que valores pasar casilla y ficha
		Debug.Log ("ESTA AMENAZAO REY casilla: " + casilla.name + " " + f.x + " " + f.y + " " + f.name);
		AjedrezScriptCasilla guardaCasilla = null;
		AjedrezScriptFicha guardaFicha = null;
		Boolean hayFicha = false;
		Boolean amenazado = false;
		// The kings are found by object name; instanciarFicha names them "ReyBlanco" and
		// "ReyNegro".
		AjedrezScriptFicha reyBlanco = GameObject.Find ("ReyBlanco").GetComponent<AjedrezScriptFicha> ();
		AjedrezScriptFicha reyNegro = GameObject.Find ("ReyNegro").GetComponent<AjedrezScriptFicha> ();

		// Empty-target branch. guardaCasilla is the same square fetched again by name, and it is
		// used below to remove the temporary piece.
		if(!casilla.existePiezaEnCelda() && casilla.getPiezaEnCelda() == null){
			guardaCasilla = GameObject.Find(arrayCasillasTablero[casilla.x, casilla.y]).GetComponent<AjedrezScriptCasilla>();
			// A pawn moving onto an empty diagonal square takes en passant: the pawn beside it on
			// that file is lifted too, and put back afterwards.
			if (f.tipo == (int)AjedrezGameManager.tipoPieza.peon && casilla.x != f.x) {
				// Example: a white pawn on (3,4) testing the empty diagonal (4,5) lifts the piece
				// on (4,4) off the board while the test runs.
				guardaFicha = GameObject.Find (arrayCasillasTablero [casilla.x, f.y]).GetComponent<AjedrezScriptCasilla> ().getPiezaEnCelda ();
				if (guardaFicha != null) guardaFicha.transform.SetParent (null);
			}

			//instancia ficticia
			simulaInstanciarFicha(casilla.x ,casilla.y, f.tipo, f.color);

		}else{
			// An own piece on the target is reported as not exposing the king. Callers then
			// continue to validaPuedeMatarFicha, which refuses to capture it and so ends the walk.
			if (casilla.getPiezaEnCelda ().color == f.color) {
				return false;
			}
			//GUARDAR FICHA
			guardaFicha = casilla.getPiezaEnCelda ();

			// The captured piece is taken out of the square at once, so existePiezaEnCelda does not
			// find it during the threat check; it is put back afterwards.
			guardaFicha.transform.SetParent (null);

			//MOVIMIENTO FICTICIO
			simulaInstanciarFicha(casilla.x ,casilla.y, f.tipo, f.color);

			// Marks the capture case, so the restore step below puts the lifted piece back onto
			// this square.
			hayFicha = true;
		}

		// The king tested follows _colorFichas, not f's colour, which is why validarJaques
		// switches _colorFichas before counting the other side.
		if (this._colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
			amenazado = this.estaAmenazada (reyBlanco.x, reyBlanco.y, (int)AjedrezGameManager.tipoPieza.rey, (int)AjedrezGameManager.colorPieza.blanco);
			Debug.Log ("ESTA AMENAZADO REY BLANCO: CHECK CASILLA " + casilla.name + " " + casilla.x + "-" + casilla.y + ": " + amenazado);
		} else {
			amenazado = this.estaAmenazada (reyNegro.x, reyNegro.y, (int)AjedrezGameManager.tipoPieza.rey, (int)AjedrezGameManager.colorPieza.negro);
			Debug.Log ("ESTA AMENAZADO REY NEGRO: CHECK CASILLA " + casilla.name + " " + casilla.x + "-" + casilla.y + ": " + amenazado);
		}

		// Restores the board: it removes the temporary piece and, after a simulated capture, puts
		// the captured piece back with its flags.
		if (!hayFicha) {
			// DestroyImmediate is used because these checks run many times in one frame. Unity's
			// deferred Destroy would leave the temporary piece visible to the next
			// existePiezaEnCelda call.
			DestroyImmediate (guardaCasilla.GetComponentInChildren<AjedrezScriptFicha>().gameObject);
			if (guardaFicha != null) guardaFicha.transform.SetParent (GameObject.Find (arrayCasillasTablero [casilla.x, f.y]).transform);
		}else{
			DestroyImmediate (casilla.GetComponentInChildren<AjedrezScriptFicha>().gameObject);
			guardaFicha.transform.SetParent (casilla.transform);
		}
			
		return amenazado;
	}

	//END GAME-------------------------------------
	public void gameEND(SFSObject obj){
		//analytics
		logAnalyticsEventUSERACTION ("TERMINA_" + getGameNameById ());

		// Handles the server's end-of-game message. It locks input and stores the winner and draw
		// flags. When the user is not the winner (a loss or a draw), it moves the piece on the
		// reported start square to its final square. The result panel follows after 1.5 seconds.
		this.bloqueado = true;
		this.partidaTerminada = true;

		// For a checkmate the text starts with "JAQUE MATE" and a line break. mostrarFinPartida
		// appends the loss line to it with +=, but replaces it on a win, so a loser sees both
		// lines and a winner sees only the win line.
		if (obj.GetBool ("jaqueMate")) { 
			this.textoFinPartida.GetComponent<Text> ().text = "JAQUE MATE\n";
		}
		this.idWinner = obj.GetUtfString ("idUserWin");
		this.panelJaque.SetActive (false);

		int pieza_xi = obj.GetInt ("pieza_xi");
		int pieza_yi = obj.GetInt ("pieza_yi");
		int pieza_xf = obj.GetInt ("pieza_xf");
		int pieza_yf = obj.GetInt ("pieza_yf");
		this.tablas = obj.GetBool ("tablas");
		this.reyBlancoAhogado = obj.GetBool ("reyBlancoAhogado");
		this.reyNegroAhogado = obj.GetBool ("reyNegroAhogado");

		AjedrezScriptCasilla casillaMovida = GameObject.Find (arrayCasillasTablero [pieza_xi, pieza_yi]).GetComponent<AjedrezScriptCasilla> ();
		AjedrezScriptFicha fichaMovida = casillaMovida.getPiezaEnCelda ();
		// The piece is moved only if it still stands on the start square and the user did not win.
		// Any piece on the destination is destroyed first.
		if (fichaMovida != null && this.idWinner != sfsGame.idActualUser) {
			this.resetCasillasAll ();
			AjedrezScriptCasilla casillaInstanciar = GameObject.Find(arrayCasillasTablero[pieza_xf,pieza_yf]).GetComponent<AjedrezScriptCasilla>();
			if (casillaInstanciar.existePiezaEnCelda ()) {
				Destroy (casillaInstanciar.GetComponentInChildren<AjedrezScriptFicha> ().gameObject);
			}
			fichaMovida.transform.SetParent (casillaInstanciar.gameObject.transform);
			fichaMovida.casillaParent = casillaInstanciar;
			fichaMovida.x = pieza_xf;
			fichaMovida.y = pieza_yf;
            fichaMovida.transform.localPosition = (new Vector3(0, 0, 0));
			fichaMovida.seHaMovido = true;
			fichaMovida.selected = false;
		}
		this.setTimer (1.5f, "mostrarFinPartida");
	}
		
	protected override void userConnexion (SFSObject datosConexion)
	{
		// Only changes in the rival's connection matter. In realTime mode a disconnect ends the
		// game locally as a win for the user and locks the board; in other modes only the rival
		// info is updated.
		if (datosConexion.GetUtfString ("idUser") == sfsGame.idRivalUser) {
			if (datosConexion.GetBool ("connected")) {
				this.cfg.refreshInfoRival (true, false);
			} else {
				if (sfsGame.gameMode == "realTime") {
					this.panelSalirRealTime.SetActive (false);
					this.panelFinPartida.SetActive (true);
					this.textoFinPartida.SetActive (true);
					this.textoFinPartida.GetComponent<Text> ().fontSize = 40;
					this.textoFinPartida.GetComponent<Text> ().text = "TU RIVAL SE HA IDO.\n¡HAS GANADO LA PARTIDA!";
					this.bloqueado = true;
				}
				this.cfg.refreshInfoRival (false, false);
			}
		}
	}

	/// <summary>
	/// Shows a short notice when the rival enters or leaves this game, unless the game is over. If
	/// the PanelInfoRIG panel is on screen, the notice is hidden instead so the two do not overlap.
	/// </summary>
	private void inGame(SFSObject datosConexion){
		Boolean permitePanelNotificacion = true;
		//controlar si el panel de mision esta en pantalla para no solapar
		if(PanelInfoRIG.activeInHierarchy){
			Debug.Log("PANEL INFO AVISANDO ACTIVO");
			endPuntosSuspensivos = true;
			permitePanelNotificacion = false;
		}

		if (!this.partidaTerminada) {									//no mostrar notificacion si rival en la partida cuando se termina la misma

			// Rival presence can unlock the board, but only on the user's turn.
			if (this.idTurno == sfsGame.idActualUser) {
				this.bloqueado = false;
			}
			this.cfg.refreshInfoRival (true, datosConexion.GetBool ("connected"));

			// Upper-cases the first letter, so "rival" becomes "Rival". The name must be non-empty
			// for the index to work.
			String nombreConPrimeraMayuscula = char.ToUpper (sfsGame.nameRivalUser [0]) + sfsGame.nameRivalUser.Substring (1);
			if (!datosConexion.GetBool ("connected")) {
				
				if (permitePanelNotificacion) {
					// Switching the panel off before switching it on makes every notice a fresh
					// activation, even while the previous notice is still visible.
					this.panelNotificaciones.SetActive (false);
					this.panelNotificaciones.SetActive (true);
					this.panelNotificaciones.GetComponentInChildren<Text> ().text = nombreConPrimeraMayuscula + " ha salido de la partida";
				} else {
					this.panelNotificaciones.SetActive (false);
				}
			} else {
				
				if (permitePanelNotificacion) {
					this.panelNotificaciones.SetActive (false);
					this.panelNotificaciones.SetActive (true);
					this.panelNotificaciones.GetComponentInChildren<Text> ().text = nombreConPrimeraMayuscula + " ha entrado en la partida";
				} else {
					this.panelNotificaciones.SetActive (false);
				}
			}
			// Fades the panel's image alpha to full over one second.
			this.panelNotificaciones.GetComponent<Image>().CrossFadeAlpha(1,1,false);
		}

	}

	public void rivalLeave(SFSObject obj){
		// Shows the abandon-win screen only for this game and only if it has not already ended.
		// The server sends the game id as an int, and it is compared as text with sfsGame.idGame.
		if (!this.partidaTerminada) {
			if (obj.GetInt ("idGame").ToString () == sfsGame.idGame) {
				this.panelSalirRealTime.SetActive (false);
				this.panelFinPartida.SetActive (true);
				this.textoFinPartida.SetActive (true);
				this.textoFinPartida.GetComponent<Text> ().fontSize = 40;
				this.textoFinPartida.GetComponent<Text> ().text = "TU RIVAL HA ABANDONADO.\n¡HAS GANADO LA PARTIDA!";
				this.bloqueado = true;
				this.cfg.refreshInfoRival (false, false);
			}
		}
	}

	public void errorTurn(){
	}

	protected void gameRoomJoin() {
		Application.LoadLevel (sfsGame.lastLobbyScene);
	}

	protected void gameRoomExit(String userName) {
	}

	protected void ajedrezGameRoomExit(String userName) {
		// The rival is matched by display name here, not by id.
		if (userName == sfsGame.nameRivalUser) {
			this.cfg.refreshInfoRival(true, false);
		}
	}
		

	/// <summary>
	/// Coroutine that sends the user's move. It always locks input and clears highlights first, but
	/// it sends only when idTurno is the user's. The request carries the coordinates, the type, the
	/// result flags worked out locally (win, draw, stalemate, check) and mantenerTurno. The
	/// server's reply arrives in moveResponse, which unlocks if the turn comes back. The 0.3 second
	/// wait comes after sending, so it delays nothing in this method.
	/// </summary>
	public IEnumerator enviarMovimiento(int xInicio, int yInicio, int xFin, int yFin, int tipo, Boolean mantenerTurno) {

		this.bloqueado = true;
		this.resetCasillasAll ();
		if (this.idTurno == sfsGame.idActualUser) {
			this.param = new SFSObject();
			this.param.PutUtfString("idUserMove", sfsGame.idActualUser);
			this.param.PutUtfString("idUserRival", sfsGame.idRivalUser);
			this.param.PutUtfString("idGame", sfsGame.idGame);
			this.param.PutInt ("pieza_xi", xInicio);
			this.param.PutInt ("pieza_yi", yInicio);
			this.param.PutInt ("pieza_xf", xFin);
			this.param.PutInt ("pieza_yf", yFin);
			this.param.PutInt("pieza_tipo", tipo);
			this.param.PutBool("win", this.ganas);
			this.param.PutBool("tablas", this.tablas);
			this.param.PutBool ("reyBlancoAhogado", this.reyBlancoAhogado);
			this.param.PutBool ("reyNegroAhogado", this.reyNegroAhogado);
			// hayJaque holds whatever marcaCasillasDestinoValidas last computed for the moving
			// piece's own king.
			this.param.PutBool ("jaqueMate", this.hayJaque);
			this.param.PutBool ("mantenerTurno", mantenerTurno);
			this.sfm.sendSFSMessage ("moveAjedrezRequest", this.param);

			// timerGame is the base class timer, reset after every sent move.
			this.timerGame = 0f;
		}

		yield return new WaitForSeconds(0.3f);
	}

	public IEnumerator waitfor (float time)
	{
		yield return new WaitForSeconds(time);
	}

	//funciones de validacion---------------------------------------
	public Boolean validarJaqueSinMostrarPanel(AjedrezScriptFicha rey){
		// Sets the jaque flag on the king's square when the king is attacked, so resetCasillas
		// keeps that square's tint. A safe king does not clear the flag; only resetCasillasAll
		// does.
		if (estaAmenazada (rey.x, rey.y, rey.tipo, rey.color)) {
			rey.casillaParent.jaque = true;
			return true;
		} 
		return false;
	}
	//JAQUE---------------
	public Boolean validarJaque(AjedrezScriptFicha rey){
		// Works like validarJaqueSinMostrarPanel, but also shows the check panel and tints the
		// square. A safe king's square is made fully transparent, while its jaque flag is left for
		// resetCasillasAll.
		if (estaAmenazada (rey.x, rey.y, rey.tipo, rey.color)) {
			Debug.Log ("***********************************************************JAQUE!!!!!");
			rey.casillaParent.jaque = true;
			this.panelJaque.SetActive (true);
			rey.casillaParent.GetComponent<Image>().color = new Color (0.89f, 0f,0f, 0.5f);
			return true;
		} else {
			rey.casillaParent.GetComponent<Image>().color = new Color (1f, 1f, 1f, .00f);
		}
		return false;
	}

	//MARCA CASILLAS VALIDAS E INVALIDAS EN TABLERO---------------
	public void marcaCasillasDestinoValidas (AjedrezScriptFicha ficha) {
		// Highlights the legal destinations for a piece the player picked. The king of the piece's
		// colour is looked up by name and tested, the old marks are cleared, the piece's own
		// square is set to be skipped, and the routine for the piece's type marks squares. The
		// skip flag is cleared at the end.
		AjedrezScriptFicha rey = GameObject.Find("ReyBlanco").GetComponent<AjedrezScriptFicha>();
		if (ficha.color != (int)AjedrezGameManager.colorPieza.blanco) {
			rey = GameObject.Find ("ReyNegro").GetComponent<AjedrezScriptFicha> ();
		}
		// The check test comes first so that the king's square gets its jaque flag, which makes
		// the resetCasillas call below keep that square's tint.
		this.hayJaque = validarJaqueSinMostrarPanel(rey);

		// resetCasillas also clears omitirPieza, so it must run before the flag is set on the
		// selected square.
		this.resetCasillas ();
		this.casillaFichaMover = GameObject.Find (arrayCasillasTablero [ficha.x, ficha.y]).GetComponent<AjedrezScriptCasilla> ();
		this.casillaFichaMover.omitirPieza = true;
		switch (ficha.getTipo()) {
		case (int)AjedrezGameManager.tipoPieza.alfil:
			this.marcaMovimientosAlfil (ficha.x, ficha.y);
			break;
		case (int)AjedrezGameManager.tipoPieza.caballo:
			this.marcaMovimientosCaballo (ficha.x, ficha.y);
			break;
		case (int)AjedrezGameManager.tipoPieza.dama:
			this.marcaMovimientosAlfil (ficha.x, ficha.y);
			this.marcaMovimientosTorre (ficha.x, ficha.y);
			break;
		case (int)AjedrezGameManager.tipoPieza.peon:
			this.marcaMovimientosPeon (ficha.x, ficha.y);
			break;
		case (int)AjedrezGameManager.tipoPieza.rey:
			this.marcaMovimientosRey (ficha.x, ficha.y);
			break;
		case (int)AjedrezGameManager.tipoPieza.torre:
			this.marcaMovimientosTorre (ficha.x, ficha.y);
			break;
		case (int)AjedrezGameManager.tipoPieza.vacio:
			break;
		}
		// After a king marking, casillaFichaMover refers to the king's square, because
		// estaAmenazada repointed it there.
		this.casillaFichaMover.omitirPieza = false;
	}
		

	//COMPRUEBA SI SOLO PUEDE AVANZAR, SI ES TRUE SALE DE FUNCION DE NO SEGUIR COMPROBANDO
	public Boolean validaCasillaDestinoVacia(AjedrezScriptCasilla casilla){
		// Returns true for an empty square after flagging it destinoValido, painting it when
		// print_destino is on, and counting it. An occupied square returns false, so the walk
		// stops and the capture test can run. destinoValido is set even when nothing is painted,
		// so a counting pass leaves flags that the next resetCasillas clears.
		if (casilla.existePiezaEnCelda()) {
			return false;
		} else {
			casilla.destinoValido = true;
			if (this.print_destino) {
	            Image casillaImage = casilla.GetComponent<Image>();
				casillaImage.color = new Color(0.4784f, 0.7019f, 0f, 0.45f);
			}

			// reyMovido is set only while marcaMovimientosRey runs. For the king, an empty square
			// counts only if it is not attacked. For other pieces it counts directly, as
			// casillaVaciaSumaMovimiento always stays true.
			if(reyMovido == null && casillaVaciaSumaMovimiento){
				//si no es el rey suma los movimientos validos
				Debug.Log("suma movimientos en validaCasillaDestinoVacia linea 1311 - - - - - - - - - --  - - - - - - --  - - --  -");
				this.movs_validos ++;
			}else if(reyMovido != null && !estaAmenazada(casilla.x, casilla.y, (int)AjedrezGameManager.tipoPieza.rey, reyMovido.color)){
				//si es el rey y el movimiento no lo mata comprueba si esta amenazado
				this.movs_validos ++;
			}
			return true;
		}
	}


	//VALIDAR SI YO PUEDO MATAR UNA FICHA EN ELLA
	public Boolean validaPuedeMatarFicha(AjedrezScriptCasilla casilla){
		// Decides whether the selected piece may take on casilla. An occupied square answers false
		// for a real own piece and true for an enemy or temporary (esFicticia) piece. An empty
		// square can still be valid for a pawn taking en passant. capturaPasoPeon is cleared first
		// so that a flag from an earlier test does not carry over.
		casilla.capturaPasoPeon = false;
		AjedrezScriptFicha fichaEnCelda = casilla.getPiezaEnCelda ();
		Boolean marcaCasilla = false;
		if (fichaEnCelda != null) {
			// Temporary pieces made by simulaInstanciarFicha are treated as capturable even when
			// they have the user's colour.
			if (fichaEnCelda.color == this._colorFichas && !fichaEnCelda.esFicticia) {
				Debug.Log ("NO PUEDES PASAR, es una ficha tuya " + casilla.name + " la ficha es: " + fichaEnCelda.name);
				return false;
			} else {
				// Unlike validaCasillaDestinoVacia, this sets destinoValido only when painting.
				if(print_destino){
	                Image casillaImage = casilla.GetComponent<Image>();
					casillaImage.color = new Color(0.4784f, 0.7019f, 0f, 0.45f);
					casilla.destinoValido = true;
				}
				// This counts the capture directly: the callers have already tested that it leaves
				// the own king safe. casillaVaciaSumaMovimiento always stays true, so the simulated
				// capture below is not reached.
				if(this.casillaVaciaSumaMovimiento){
					//si no es el rey suma los movimientos validos
					Debug.Log("valida puede matar ficha sum mov validos ++ 1404");
					this.movs_validos ++;
				}else if(this.guardaFichaCalculaMov != null) {
					///mira si amenaza
					AjedrezScriptFicha reyBlanco = GameObject.Find("ReyBlanco").GetComponent<AjedrezScriptFicha>();
					// Simulated capture. The occupant is destroyed, a temporary piece of the
					// walking piece's type is placed, the king of _colorFichas is tested, and a
					// new real piece with the occupant's type and colour is created afterwards.
					// That new piece starts with instanciarFicha's default flags.
					AjedrezScriptFicha reyNegro = GameObject.Find("ReyNegro").GetComponent<AjedrezScriptFicha>();
					AjedrezScriptFicha fichaDestruida = casilla.getPiezaEnCelda ();
					DestroyImmediate(casilla.GetComponentInChildren<AjedrezScriptFicha>().gameObject);
					//movimiento ficticio para declarar amenaza y comer ficha
					Debug.Log("TIPO FICHA MOVIENDO " + this.guardaFichaCalculaMov.name + " " + casilla.x + " " + casilla.y + " -- " + casilla.name);
					this.simulaInstanciarFicha(casilla.x, casilla.y, this.guardaFichaCalculaMov.tipo, this.guardaFichaCalculaMov.color);
					if (this._colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
						Debug.Log("amenazado rey blanco 1363??");
						marcaCasilla = this.estaAmenazada (reyBlanco.x, reyBlanco.y, (int)AjedrezGameManager.tipoPieza.rey, (int)AjedrezGameManager.colorPieza.blanco);
					} else {
						Debug.Log("amenazado rey negro 1367??");
						marcaCasilla = this.estaAmenazada (reyNegro.x, reyNegro.y, (int)AjedrezGameManager.tipoPieza.rey, (int)AjedrezGameManager.colorPieza.negro);
					}
					if (!marcaCasilla) {
						Debug.Log("suma movimientos en valida puede matar ficha linea 1367 - - - - - - - - - --  - - - - - - --  - - --  -");
						this.movs_validos ++;
					} else {
						Debug.Log("Rey amenazado l 1374 - - - - - - - - - --  - - - - - - --  - - --  -");
					}
					//vuelve a instanciar la ficha antes del calculo
					DestroyImmediate(casilla.GetComponentInChildren<AjedrezScriptFicha>().gameObject);
					this.instanciarFicha(casilla.x, casilla.y, fichaDestruida.tipo, fichaDestruida.color);
				}
			}

			return true;
		} else {
			// On an empty square only a pawn can take, by en passant. The pawn to be taken must
			// stand directly behind the target as seen from the mover (y - 1 for white, y + 1 for
			// black), be of the other colour, and have just made a double step.
			if (fichaSeleccionada.tipo == (int)AjedrezGameManager.tipoPieza.peon) {
				Debug.Log("******Valida matar peon al paso en casilla " + casilla.name);
				//validar y marcar movimiento en paso

				int x = casilla.x;
				int y = 0;
				if(fichaSeleccionada.color == (int)AjedrezGameManager.colorPieza.blanco){
					y = (casilla.y - 1);
				}else{
					y = (casilla.y + 1);
				}

				// Example: a white pawn on (4,4) testing the empty square (3,5) looks at (3,4). A
				// black pawn there with movimientoDoblePeon makes (3,5) a valid target and sets
				// capturaPasoPeon on it.
				AjedrezScriptCasilla casillaPasoPeon = GameObject.Find (arrayCasillasTablero [x, y]).GetComponent<AjedrezScriptCasilla> ();
				fichaEnCelda = casillaPasoPeon.getPiezaEnCelda ();
				if (fichaEnCelda != null && fichaEnCelda.color != fichaSeleccionada.color && fichaEnCelda.movimientoDoblePeon == true) {
					if (print_destino) {
		                Image casillaImage = casilla.GetComponent<Image>();
						casillaImage.color = new Color(0.4784f, 0.7019f, 0f, 0.45f);
						casilla.destinoValido = true;
						// capturaPasoPeon is set only while painting, so counting passes never
						// leave it behind.
						casilla.capturaPasoPeon = true;
					}
					if(this.casillaVaciaSumaMovimiento){
						//si no es el rey suma los movimientos validos
						Debug.Log("valida puede matar ficha sum mov validos ++ 1463");
						this.movs_validos ++;
					}else if(this.guardaFichaCalculaMov != null) {
						///mira si amenaza
						AjedrezScriptFicha reyBlanco = GameObject.Find("ReyBlanco").GetComponent<AjedrezScriptFicha>();
						AjedrezScriptFicha reyNegro = GameObject.Find("ReyNegro").GetComponent<AjedrezScriptFicha>();
						AjedrezScriptFicha fichaDestruida = casilla.getPiezaEnCelda ();
						DestroyImmediate(casilla.GetComponentInChildren<AjedrezScriptFicha>().gameObject);
						this.simulaInstanciarFicha(casilla.x, casilla.y, this.guardaFichaCalculaMov.tipo,this.guardaFichaCalculaMov.color);
						if (this._colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
							marcaCasilla = this.estaAmenazada (reyBlanco.x, reyBlanco.y, (int)AjedrezGameManager.tipoPieza.rey, (int)AjedrezGameManager.colorPieza.blanco);
						} else {
							marcaCasilla = this.estaAmenazada (reyNegro.x, reyNegro.y, (int)AjedrezGameManager.tipoPieza.rey, (int)AjedrezGameManager.colorPieza.negro);
						}
						if (!marcaCasilla) {
							Debug.Log("suma movimientos en valida puede matar ficha linea 1422 - - - - - - - - - --  - - - - - - --  - - --  -");
							this.movs_validos ++;
						}
						DestroyImmediate(casilla.GetComponentInChildren<AjedrezScriptFicha>().gameObject);
						this.instanciarFicha(casilla.x, casilla.y, fichaDestruida.tipo, fichaDestruida.color);
					}

					return true;
				}
			} else {
				// A piece other than a pawn on an empty square. A temporary piece of
				// guardaFichaCalculaMov's type is placed, a king is tested, the result may be
				// counted, and the temporary piece is destroyed; the square is reported as not
				// capturable. Unlike the capture branch above, a black _colorFichas tests the
				// white king here and otherwise the black one.
				AjedrezScriptFicha reyBlanco = GameObject.Find("ReyBlanco").GetComponent<AjedrezScriptFicha>();
				AjedrezScriptFicha reyNegro = GameObject.Find("ReyNegro").GetComponent<AjedrezScriptFicha>();
				this.simulaInstanciarFicha(casilla.x, casilla.y, this.guardaFichaCalculaMov.tipo,this.guardaFichaCalculaMov.color);
				Debug.Log("TIPO FICHA MOVIENDO " + this.guardaFichaCalculaMov.name + " " + casilla.x + " " + casilla.y + " -- " + casilla.name);

				if (this._colorFichas == (int)AjedrezGameManager.colorPieza.negro) {
					Debug.Log("amenazado rey blanco 1363??");
					marcaCasilla = this.estaAmenazada (reyBlanco.x, reyBlanco.y, (int)AjedrezGameManager.tipoPieza.rey, (int)AjedrezGameManager.colorPieza.blanco);
				} else {
					Debug.Log("amenazado rey negro 1367??");
					marcaCasilla = this.estaAmenazada (reyNegro.x, reyNegro.y, (int)AjedrezGameManager.tipoPieza.rey, (int)AjedrezGameManager.colorPieza.negro);
				}
				if (!marcaCasilla) {
					Debug.Log("suma movimientos en valida puede matar ficha linea 1367 - - - - - - - - - --  - - - - - - --  - - --  -");
					this.movs_validos ++;
				} else {
					Debug.Log("Rey amenazado l 1374 - - - - - - - - - --  - - - - - - --  - - --  -");
				}
				DestroyImmediate(casilla.GetComponentInChildren<AjedrezScriptFicha>().gameObject);
			}
		}
		return false;
	}

	//MARCAR CASILLAS VALIDAS E INVALIDAS EN TABLERO POR CADA TIPO DE FICHA
	public void marcaMovimientosAlfil(int Xi, int Yi) {
		// Walks the four diagonals from (Xi, Yi). A safe empty square is marked and the walk
		// continues. A safe occupied square gets the capture test and ends the walk. An unsafe
		// square ends the walk only if it is occupied, so with the king in check the walk can
		// still reach the square that blocks the check. f is the piece on the start square and
		// drives every simulation.
		AjedrezScriptCasilla casilla = GameObject.Find (arrayCasillasTablero[Xi,Yi]).GetComponent<AjedrezScriptCasilla>();
		AjedrezScriptFicha f = casilla.getPiezaEnCelda ();
		int posY = Yi;

		// The upward walks need a rank above the piece. Example: a bishop on c1 at (2, 0) walks up
		// through (3,1), (4,2) and on, and also through (1,1) and (0,2); both downward walks are
		// skipped.
		if(posY < 7){
			//DIRECCION ARRIBA-DERECHA
			for (int tx = Xi + 1; tx < 8; tx++) {
				// posY advances only while it is below 7. Once the top rank is reached, the
				// remaining tx values do nothing.
				if(posY < 7){
					posY = posY+1;
					casilla = GameObject.Find (arrayCasillasTablero[tx,posY]).GetComponent<AjedrezScriptCasilla>();
					// Short-circuit order matters. If the simulated move exposes the king, the
					// square is not marked; the walk still stops at an occupied square.
					if (!this.estaAmenazadoRey(casilla, f) && !this.validaCasillaDestinoVacia(casilla)) {
						// The capture test runs only when the square is occupied and the
						// simulation found the move safe. Its result is not needed, because the
						// walk ends here either way.
						this.validaPuedeMatarFicha(casilla);
						break;
					} else if (casilla.existePiezaEnCelda()) {
						break;
					}
				}
			}

			//DIRECCION ARRIBA-IZQUIERDA
			posY = Yi;
			for (int tx = Xi - 1; tx >= 0; tx--) {
				if(posY < 7){
					posY = posY+1;
					casilla = GameObject.Find (arrayCasillasTablero[tx,posY]).GetComponent<AjedrezScriptCasilla>();
					if (!this.estaAmenazadoRey(casilla, f) && !this.validaCasillaDestinoVacia(casilla)) {
						this.validaPuedeMatarFicha(casilla);
						break;
					} else if (casilla.existePiezaEnCelda()) {
						break;
					}
				}
			}
		}

		posY = Yi;
		if (posY > 0) {
			//DIRECCION ABAJO-DERECHA
			for (int tx = Xi + 1; tx < 8; tx++) {
				if(posY > 0){
					posY = posY-1;
					casilla = GameObject.Find (arrayCasillasTablero[tx,posY]).GetComponent<AjedrezScriptCasilla>();
					if (!this.estaAmenazadoRey(casilla, f) && !this.validaCasillaDestinoVacia(casilla)) {
						this.validaPuedeMatarFicha(casilla);
						break;
					} else if (casilla.existePiezaEnCelda()) {
						break;
					}
				}
			}

			//DIRECCION ABAJO-IZQUIERDA
			posY = Yi;
			for (int tx = Xi - 1; tx >= 0; tx--) {
				if(posY > 0){
					posY = posY-1;
					casilla = GameObject.Find (arrayCasillasTablero[tx,posY]).GetComponent<AjedrezScriptCasilla>();
					if (!this.estaAmenazadoRey(casilla, f) && !this.validaCasillaDestinoVacia(casilla)) {
						this.validaPuedeMatarFicha(casilla);
						break;
					} else if (casilla.existePiezaEnCelda()) {
						break;
					}
				}
			}
		}
	}

	public void marcaMovimientosTorre(int Xi, int Yi) {
		// The same walk as the bishop's, along the rank and the file. Example: a rook on a1 at (0,
		// 0) walks right from (1,0), has no squares to its left, and walks up from (0,1); each
		// direction stops at the first occupied square.
		AjedrezScriptCasilla casilla = GameObject.Find (arrayCasillasTablero[Xi,Yi]).GetComponent<AjedrezScriptCasilla>();
		AjedrezScriptFicha f = casilla.getPiezaEnCelda ();

		//HORIZONTAL DERECHA
		for (int tx = Xi + 1; tx < 8; tx++) {
			casilla = GameObject.Find (arrayCasillasTablero[tx,Yi]).GetComponent<AjedrezScriptCasilla>();
			// Same rule as the bishop: the walk stops at an occupied square, which is checked as a
			// possible capture when taking it does not expose the own king.
			if (!this.estaAmenazadoRey(casilla, f) && !this.validaCasillaDestinoVacia(casilla)) {
				this.validaPuedeMatarFicha(casilla);
				break;
			} else if (casilla.existePiezaEnCelda()) {
				break;
			}
		}

		//HORIZONTAL IZQUIERDA
		for (int tx = Xi - 1; tx >= 0; tx--) {
			casilla = GameObject.Find (arrayCasillasTablero[tx,Yi]).GetComponent<AjedrezScriptCasilla>();
			if (!this.estaAmenazadoRey(casilla, f) && !this.validaCasillaDestinoVacia(casilla)) {
				this.validaPuedeMatarFicha(casilla);
				break;
			} else if (casilla.existePiezaEnCelda()) {
				break;
			}
		}

		//VERTICAL ARRIBA
		for (int ty = Yi + 1; ty < 8; ty++) {
			casilla = GameObject.Find(arrayCasillasTablero[Xi,ty]).GetComponent<AjedrezScriptCasilla>();
			if (!this.estaAmenazadoRey(casilla, f) && !this.validaCasillaDestinoVacia(casilla)) {
				this.validaPuedeMatarFicha(casilla);
				break;
			} else if (casilla.existePiezaEnCelda()) {
				break;
			}
		}

		//VERTICAL ABAJO
		for (int ty = Yi - 1; ty >=0; ty--) {
			casilla = GameObject.Find(arrayCasillasTablero[Xi,ty]).GetComponent<AjedrezScriptCasilla>();
			if (!this.estaAmenazadoRey(casilla, f) && !this.validaCasillaDestinoVacia(casilla)) {
				this.validaPuedeMatarFicha(casilla);
				break;
			} else if (casilla.existePiezaEnCelda()) {
				break;
			}
		}
    }

	public void marcaMovimientosRey(int Xi, int Yi) {
		AjedrezScriptCasilla casilla;
		// Magenta is the castling highlight. Castling is marked on the rook's square, not on the
		// square the king would land on.
		Color color = Color.magenta;

		// fichaSeleccionada supplies both the side and the not-yet-moved test for castling, so it
		// must point at this king when the method is called. calculaNumMovimientosValidos and
		// validarJaques set it for their runs.
		if (this.fichaSeleccionada != null) {
			if (this.fichaSeleccionada.color == (int)AjedrezGameManager.colorPieza.blanco) {
				// White castling needs a piece on e1 that has not moved. For each corner, the rook
				// must be an unmoved white rook, the square the king stands on and the squares it
				// crosses must not be attacked, and the squares in between must be empty. Castling
				// paints and flags the rook's square only when print_destino is on, and it never
				// adds to movs_validos.
				if (GameObject.Find ("e1").GetComponentInChildren<AjedrezScriptFicha> () != null) {
					AjedrezScriptFicha reyBlanco = GameObject.Find ("e1").GetComponentInChildren<AjedrezScriptFicha> ();
					if (!reyBlanco.seHaMovido) {
						if (GameObject.Find ("h1").GetComponentInChildren<AjedrezScriptFicha> () != null) {
							AjedrezScriptFicha torreBlanca = GameObject.Find ("h1").GetComponentInChildren<AjedrezScriptFicha> ();
							// Short side: the king's square and the two squares toward h (x + 1
							// and x + 2) must be safe, and f1 and g1 must be empty.
							if (torreBlanca.tipo == (int)AjedrezGameManager.tipoPieza.torre && torreBlanca.color == (int)AjedrezGameManager.colorPieza.blanco
								&& !torreBlanca.seHaMovido && !this.fichaSeleccionada.seHaMovido
								&& !this.estaAmenazada (this.fichaSeleccionada.x, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)
								&& !this.estaAmenazada (this.fichaSeleccionada.x + 1, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)
								&& !this.estaAmenazada (this.fichaSeleccionada.x + 2, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)) {
								
								AjedrezScriptCasilla casillaRoqueCorto1 = GameObject.Find ("f1").GetComponent<AjedrezScriptCasilla> ();
								AjedrezScriptCasilla casillaRoqueCorto2 = GameObject.Find ("g1").GetComponent<AjedrezScriptCasilla> ();
								if (!casillaRoqueCorto1.existePiezaEnCelda() && !casillaRoqueCorto2.existePiezaEnCelda()) {
									if (this.print_destino) {
										Image casillaImage = torreBlanca.transform.parent.GetComponent<Image>();
										casillaImage.color = new Color(color.r, color.g, color.b, 0.45f);
										torreBlanca.GetComponentInParent<AjedrezScriptCasilla>().destinoValido = true;
									}
								}
							}
						}
						if (GameObject.Find ("a1").GetComponentInChildren<AjedrezScriptFicha> () != null) {
							AjedrezScriptFicha torreBlanca = GameObject.Find ("a1").GetComponentInChildren<AjedrezScriptFicha> ();
							// Long side: the king's square and the two squares toward a (x - 1 and
							// x - 2) must be safe, and b1, c1 and d1 must be empty.
							if (torreBlanca.tipo == (int)AjedrezGameManager.tipoPieza.torre && torreBlanca.color == (int)AjedrezGameManager.colorPieza.blanco
								&& !torreBlanca.seHaMovido && !this.fichaSeleccionada.seHaMovido
								&& !this.estaAmenazada (this.fichaSeleccionada.x, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)
								&& !this.estaAmenazada (this.fichaSeleccionada.x - 1, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)
								&& !this.estaAmenazada (this.fichaSeleccionada.x - 2, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)) {
								AjedrezScriptCasilla casillaBlanca1 = GameObject.Find ("b1").GetComponent<AjedrezScriptCasilla> ();
								AjedrezScriptCasilla casillaBlanca2 = GameObject.Find ("c1").GetComponent<AjedrezScriptCasilla> ();
								AjedrezScriptCasilla casillaBlanca3 = GameObject.Find ("d1").GetComponent<AjedrezScriptCasilla> ();
								if (!casillaBlanca1.existePiezaEnCelda () && !casillaBlanca2.existePiezaEnCelda () && !casillaBlanca3.existePiezaEnCelda ()) {
									if (this.print_destino) {
										Image casillaImage2 = torreBlanca.transform.parent.GetComponent<Image>();
										casillaImage2.color = new Color(color.r, color.g, color.b, 0.45f);
										torreBlanca.GetComponentInParent<AjedrezScriptCasilla>().destinoValido = true;
									}
								}
							}
						}
					}
				}
				//ROQUE NEGRO
			} else if (GameObject.Find ("e8").GetComponentInChildren<AjedrezScriptFicha> () != null) {
				// Black castling runs the same tests on rank 8 whenever the selected piece is not
				// white.
				AjedrezScriptFicha reyNegro = GameObject.Find ("e8").GetComponentInChildren<AjedrezScriptFicha> ();
				if (!reyNegro.seHaMovido) {
					if (GameObject.Find ("h8").GetComponentInChildren<AjedrezScriptFicha> () != null) {
						AjedrezScriptFicha torreNegra = GameObject.Find ("h8").GetComponentInChildren<AjedrezScriptFicha> ();
						if (torreNegra.tipo == (int)AjedrezGameManager.tipoPieza.torre && torreNegra.color == (int)AjedrezGameManager.colorPieza.negro
							&& !torreNegra.seHaMovido && !this.fichaSeleccionada.seHaMovido
							&& !this.estaAmenazada (this.fichaSeleccionada.x, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)
							&& !this.estaAmenazada (this.fichaSeleccionada.x + 1, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)
							&& !this.estaAmenazada (this.fichaSeleccionada.x + 2, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)) {
							AjedrezScriptCasilla casillaRockeCorto1 = GameObject.Find ("f8").GetComponent<AjedrezScriptCasilla> ();
							AjedrezScriptCasilla casillaRockeCorto2 = GameObject.Find ("g8").GetComponent<AjedrezScriptCasilla> ();
							if (!casillaRockeCorto1.existePiezaEnCelda () && !casillaRockeCorto2.existePiezaEnCelda ()) {
								if (this.print_destino) {
									Image casillaImage2 = torreNegra.transform.parent.GetComponent<Image>();
									casillaImage2.color = new Color(color.r, color.g, color.b, 0.45f);
									torreNegra.GetComponentInParent<AjedrezScriptCasilla>().destinoValido = true;
								}
							}
						}
					}
					if (GameObject.Find ("a8").GetComponentInChildren<AjedrezScriptFicha> () != null) {
						AjedrezScriptFicha torreNegra = GameObject.Find ("a8").GetComponentInChildren<AjedrezScriptFicha> ();
						if (torreNegra.tipo == (int)AjedrezGameManager.tipoPieza.torre && torreNegra.color == (int)AjedrezGameManager.colorPieza.negro
							&& !torreNegra.seHaMovido && !this.fichaSeleccionada.seHaMovido
							&& !this.estaAmenazada (this.fichaSeleccionada.x, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)
							&& !this.estaAmenazada (this.fichaSeleccionada.x - 1, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)
							&& !this.estaAmenazada (this.fichaSeleccionada.x - 2, this.fichaSeleccionada.y, this.fichaSeleccionada.tipo, this.fichaSeleccionada.color)) {
							AjedrezScriptCasilla casillaNegra1 = GameObject.Find ("b8").GetComponent<AjedrezScriptCasilla> ();
							AjedrezScriptCasilla casillaNegra2 = GameObject.Find ("c8").GetComponent<AjedrezScriptCasilla> ();
							AjedrezScriptCasilla casillaNegra3 = GameObject.Find ("d8").GetComponent<AjedrezScriptCasilla> ();
							if (!casillaNegra1.existePiezaEnCelda () && !casillaNegra2.existePiezaEnCelda () && !casillaNegra3.existePiezaEnCelda ()) {
								if (this.print_destino) {
									Image casillaImage2 = torreNegra.transform.parent.GetComponent<Image>();
									casillaImage2.color = new Color(color.r, color.g, color.b, 0.45f);
									torreNegra.GetComponentInParent<AjedrezScriptCasilla>().destinoValido = true;
								}
							}
						}
					}
				}
			}
			//ROQUE - - -------------- FIN-----------------------
			casilla = GameObject.Find (arrayCasillasTablero [Xi, Yi]).GetComponent<AjedrezScriptCasilla> ();
			AjedrezScriptFicha r = casilla.getPiezaEnCelda ();

			// From here on, validaCasillaDestinoVacia counts a square only if this king would be
			// safe there, and estaAmenazada hides the king's own square. Example: a white rook on
			// a1 checks a black king on e1, and f1 must read as attacked. If the king on e1 were
			// not hidden, the scan from f1 toward a1 would stop at it.
			this.reyMovido = r;
			//movimiento ficticio de rey para que no se coma el mismo y no se pueda mover hacia atras
			casilla.omitirPieza = true;
			// Each of the eight neighbours is tried only if it lies on the board. The if bodies
			// are empty because the calls in each condition do the work, left to right until one
			// fails: an attacked square stops at estaAmenazada, an empty square is marked by
			// validaCasillaDestinoVacia, and an occupied square goes to validaPuedeMatarFicha.
			if (Yi < 7) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi, Yi + 1]).GetComponent<AjedrezScriptCasilla> ();
				if (!this.estaAmenazada (casilla.x, casilla.y, r.tipo, r.color) && (!this.validaCasillaDestinoVacia(casilla)) && !this.validaPuedeMatarFicha(casilla)) {				
				} 
			}
			if (Yi > 0) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi, Yi - 1]).GetComponent<AjedrezScriptCasilla> ();
				if (!this.estaAmenazada (casilla.x, casilla.y, r.tipo, r.color) && (!this.validaCasillaDestinoVacia(casilla)) && !this.validaPuedeMatarFicha(casilla)) {				
				} 
			}
			if (Xi < 7) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi + 1, Yi]).GetComponent<AjedrezScriptCasilla> ();
				if (!this.estaAmenazada (casilla.x, casilla.y, r.tipo, r.color) && (!this.validaCasillaDestinoVacia(casilla)) && !this.validaPuedeMatarFicha(casilla)) {				
				} 
			}
			if (Xi > 0) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi - 1, Yi]).GetComponent<AjedrezScriptCasilla> ();
				if (!this.estaAmenazada (casilla.x, casilla.y, r.tipo, r.color) && (!this.validaCasillaDestinoVacia(casilla)) && !this.validaPuedeMatarFicha(casilla)) {				
				} 
			}
			if (Xi < 7 && Yi < 7) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi + 1, Yi + 1]).GetComponent<AjedrezScriptCasilla> ();
				if (!this.estaAmenazada (casilla.x, casilla.y, r.tipo, r.color) && (!this.validaCasillaDestinoVacia(casilla)) && !this.validaPuedeMatarFicha(casilla)) {				
				} 
			}
			if (Xi < 7 && Yi > 0) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi + 1, Yi - 1]).GetComponent<AjedrezScriptCasilla> ();
				if (!this.estaAmenazada (casilla.x, casilla.y, r.tipo, r.color) && (!this.validaCasillaDestinoVacia(casilla)) && !this.validaPuedeMatarFicha(casilla)) {				
				} 
			}
			if (Xi > 0 && Yi < 7) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi - 1, Yi + 1]).GetComponent<AjedrezScriptCasilla> ();
				if (!this.estaAmenazada (casilla.x, casilla.y, r.tipo, r.color) && (!this.validaCasillaDestinoVacia(casilla)) && !this.validaPuedeMatarFicha(casilla)) {				
				} 
			}
			if (Xi > 0 && Yi > 0) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi - 1, Yi - 1]).GetComponent<AjedrezScriptCasilla> ();
				if (!this.estaAmenazada (casilla.x, casilla.y, r.tipo, r.color) && (!this.validaCasillaDestinoVacia(casilla)) && !this.validaPuedeMatarFicha(casilla)) {				
				} 
			}
			// casilla now points at the last neighbour visited, not the king's square. The king
			// square's omitirPieza is cleared by the caller (marcaCasillasDestinoValidas or
			// calculaNumMovimientosValidos).
			casilla.omitirPieza = false;

		} 
		// Cleared even when fichaSeleccionada is null, so the counting rule for other pieces is
		// never left set to the king's rule.
		this.reyMovido = null;
	}

	public void marcaMovimientosPeon(int Xi, int Yi) {
		// White pawns move toward higher y and black pawns toward lower y. One step forward is
		// marked when it is safe and empty. From the start rank (y 1 for white, 6 for black) the
		// two-step square is tried as well. The forward squares never reach the capture test, so a
		// pawn cannot take straight ahead.
		AjedrezScriptCasilla casilla = GameObject.Find (arrayCasillasTablero[Xi,Yi]).GetComponent<AjedrezScriptCasilla>();
		AjedrezScriptFicha f = casilla.getPiezaEnCelda ();

		//B L A N C A S
		if (this.fichaSeleccionada.color == (int)AjedrezGameManager.colorPieza.blanco) {
			if (Yi < 7) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi, Yi + 1]).GetComponent<AjedrezScriptCasilla> ();
				if (!this.estaAmenazadoRey (casilla, f)) {
					if (!this.validaCasillaDestinoVacia (casilla)) {
					} else {
						// Example: a white pawn on e2 at (4, 1) marks e3 at (4, 2) and then e4 at
						// (4, 3), each only if it is empty and safe for the king.
						if (Yi == 1) {
							casilla = GameObject.Find (arrayCasillasTablero [Xi, Yi + 2]).GetComponent<AjedrezScriptCasilla> ();
							if (!this.estaAmenazadoRey (casilla, f)) {
								if (!this.validaCasillaDestinoVacia (casilla)) {
								}
							}
						}
					}
				} else {
					// Even when the first step would leave the king attacked, the two-step square
					// is still tried if the first square is empty, because landing farther on can
					// block a check.
					if (Yi == 1 && !casilla.existePiezaEnCelda ()) {
						casilla = GameObject.Find (arrayCasillasTablero [Xi, Yi + 2]).GetComponent<AjedrezScriptCasilla> ();
						if (!this.estaAmenazadoRey (casilla, f)) {
							if (!this.validaCasillaDestinoVacia (casilla)) {
							}
						}
					}
				}
			}

			// The diagonals go straight to validaPuedeMatarFicha when safe. That method handles
			// both normal captures and en passant onto an empty square.
			if (Xi < 7 && Yi < 7) {
				Debug.Log("Desplazamiento '/'");
				Debug.Log("-----> ["+(Xi+1)+","+(Yi+1)+"]");
				casilla = GameObject.Find (arrayCasillasTablero [Xi + 1, Yi + 1]).GetComponent<AjedrezScriptCasilla> ();
				//comprobar que mi propio rey no queda en jaque si la como
				if (!this.estaAmenazadoRey (casilla, f)) {
					this.validaPuedeMatarFicha (casilla);
				}
			} 

			if (Xi > 0 && Yi < 7) {
				Debug.Log("Desplazamiento '\\'");
				Debug.Log("-----> ["+(Xi-1)+","+(Yi+1)+"]");
				casilla = GameObject.Find (arrayCasillasTablero [Xi - 1, Yi + 1]).GetComponent<AjedrezScriptCasilla> ();
				//comprobar que mi propio rey no queda en jaque si la como
				if (!this.estaAmenazadoRey (casilla, f)) {
					this.validaPuedeMatarFicha (casilla);
				}
			} 

		//N E G R A S
		} else {
			// Black mirrors the white logic with ranks counted downward.
			if (Yi > 0) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi, Yi - 1]).GetComponent<AjedrezScriptCasilla> ();
				if (!this.estaAmenazadoRey (casilla, f)) {
					if (!this.validaCasillaDestinoVacia (casilla)) {
					} else {
						if (Yi == 6) {
							casilla = GameObject.Find (arrayCasillasTablero [Xi, Yi - 2]).GetComponent<AjedrezScriptCasilla> ();
							if (!this.estaAmenazadoRey (casilla, f)) {
								if (!this.validaCasillaDestinoVacia (casilla)) {
								}
							}
						}
					}
				} else {
					if (Yi == 6 && !casilla.existePiezaEnCelda ()) {
						casilla = GameObject.Find (arrayCasillasTablero [Xi, Yi - 2]).GetComponent<AjedrezScriptCasilla> ();
						if (!this.estaAmenazadoRey (casilla, f)) {
							if (!this.validaCasillaDestinoVacia (casilla)) {
							}
						}
					}
				}
			}

			if (Xi < 7 && Yi > 0) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi + 1, Yi - 1]).GetComponent<AjedrezScriptCasilla> ();
				//comprobar que mi propio rey no queda en jaque si la como
				if (!this.estaAmenazadoRey (casilla, f)) {
					this.validaPuedeMatarFicha (casilla);
				}
			}

			if (Xi > 0 && Yi > 0) {
				casilla = GameObject.Find (arrayCasillasTablero [Xi - 1, Yi - 1]).GetComponent<AjedrezScriptCasilla> ();
				//comprobar que mi propio rey no queda en jaque si la como
				if (!this.estaAmenazadoRey (casilla, f)) {
					this.validaPuedeMatarFicha (casilla);
				}
			} 
		}
	}

	public void marcaMovimientosCaballo(int Xi, int Yi) {
		// Tries the eight L-shaped jumps, each guarded so it stays on the board, with the same
		// three-step condition as the king's neighbours. Example: a knight on g1 at (6, 0) reaches
		// h3 (7, 2), f3 (5, 2) and e2 (4, 1); the other five jumps fail their bounds checks.
		AjedrezScriptCasilla casilla = GameObject.Find (arrayCasillasTablero [Xi, Yi]).GetComponent<AjedrezScriptCasilla> ();
		AjedrezScriptFicha f = casilla.getPiezaEnCelda ();

		if (Xi < 7 && Yi < 6) {
			casilla = GameObject.Find (arrayCasillasTablero [Xi + 1, Yi + 2]).GetComponent<AjedrezScriptCasilla> ();
			if (!this.estaAmenazadoRey (casilla, f) && (!this.validaCasillaDestinoVacia (casilla)) && !this.validaPuedeMatarFicha (casilla)) {
			}
		}

		if (Xi > 0 && Yi < 6) {
			casilla = GameObject.Find (arrayCasillasTablero [Xi - 1, Yi + 2]).GetComponent<AjedrezScriptCasilla> ();
			if (!this.estaAmenazadoRey (casilla, f) && (!this.validaCasillaDestinoVacia (casilla)) && !this.validaPuedeMatarFicha (casilla)) {
			}
		}

		if (Xi < 7 && Yi > 1) {
			casilla = GameObject.Find (arrayCasillasTablero [Xi + 1, Yi - 2]).GetComponent<AjedrezScriptCasilla> ();
			if (!this.estaAmenazadoRey (casilla, f) && (!this.validaCasillaDestinoVacia (casilla)) && !this.validaPuedeMatarFicha (casilla)) {
			}
		}

		if (Xi > 0 && Yi > 1) {
			casilla = GameObject.Find (arrayCasillasTablero [Xi - 1, Yi - 2]).GetComponent<AjedrezScriptCasilla> ();
			if (!this.estaAmenazadoRey (casilla, f) && (!this.validaCasillaDestinoVacia (casilla)) && !this.validaPuedeMatarFicha (casilla)) {
			}
		}

		if (Xi < 6 && Yi < 7) {
			casilla = GameObject.Find (arrayCasillasTablero [Xi + 2, Yi + 1]).GetComponent<AjedrezScriptCasilla> ();
			if (!this.estaAmenazadoRey (casilla, f) && (!this.validaCasillaDestinoVacia (casilla)) && !this.validaPuedeMatarFicha (casilla)) {
			}
		}

		if (Xi < 6 && Yi > 0) {
			casilla = GameObject.Find (arrayCasillasTablero [Xi + 2, Yi - 1]).GetComponent<AjedrezScriptCasilla> ();
			if (!this.estaAmenazadoRey (casilla, f) && (!this.validaCasillaDestinoVacia (casilla)) && !this.validaPuedeMatarFicha (casilla)) {
			}
		}

		if (Xi > 1 && Yi < 7) {
			casilla = GameObject.Find (arrayCasillasTablero [Xi - 2, Yi + 1]).GetComponent<AjedrezScriptCasilla> ();
			if (!this.estaAmenazadoRey (casilla, f) && (!this.validaCasillaDestinoVacia (casilla)) && !this.validaPuedeMatarFicha (casilla)) {
			}
		}

		if (Xi > 1 && Yi > 0) {
			casilla = GameObject.Find (arrayCasillasTablero [Xi - 2, Yi - 1]).GetComponent<AjedrezScriptCasilla> ();
			if (!this.estaAmenazadoRey (casilla, f) && (!this.validaCasillaDestinoVacia (casilla)) && !this.validaPuedeMatarFicha (casilla)) {
			}
		}

	}

	//comprueba si casilla pasada como parametro esta amenazada DENTRO DE LOS MOVIMIENTOS VALIDOS QUE TENGA LAS OTRAS FICHAS EN ESE MOMENTO
	public Boolean estaAmenazada (int pieza_x, int pieza_y, int pieza_tipo, int pieza_color) {
		// Reports whether a piece of pieza_color at (pieza_x, pieza_y) is attacked by the other
		// colour on the current scene board. It scans the four straight and four diagonal lines
		// outward to the first occupied square, then the eight knight squares. An own piece blocks
		// a line. An enemy attacks if it is a rook or queen on a straight line, a bishop or queen
		// on a diagonal, a king on the first square, or a pawn on the first square of a diagonal
		// it captures along.
		Boolean amenazado = false;

		// While a king's moves are tested, its own square is hidden, so the king does not seem to
		// block lines through the square it is leaving.
		if (this.reyMovido != null) {
			this.casillaFichaMover = GameObject.Find (arrayCasillasTablero [this.reyMovido.x, this.reyMovido.y]).GetComponent<AjedrezScriptCasilla> ();
			this.casillaFichaMover.omitirPieza = true;
		}
		AjedrezScriptCasilla casilla;
		// For a white piece "up" means higher y. The black branch below swaps the labels but
		// checks the same eight lines.
		if (pieza_color == (int)AjedrezGameManager.colorPieza.blanco) {				//sirve para el rey cuando amenaza fichas  blancas
			// amenazado also acts as the loop guard. It stays true across empty squares and turns
			// false when a blocker is met, which ends the scan of that line.
			amenazado = true;
			//vertical ARRIBA
			for (int y = pieza_y; y < 7 && amenazado; y++) {
				casilla = GameObject.Find (arrayCasillasTablero [pieza_x, y + 1]).GetComponent<AjedrezScriptCasilla> ();
				if (casilla.existePiezaEnCelda() ) {
					AjedrezScriptFicha f = casilla.getPiezaEnCelda();
					// The king term matches only on the first step, because y + 1 equals pieza_y +
					// 1 only while y is still pieza_y. Example: an enemy king one square above
					// attacks, but one two squares above does not.
					if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
						amenazado = false;
					} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.torre &&
						f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
						!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && y + 1 == pieza_y + 1)
					){
						amenazado = false;
					} else  {
						return true;
					}
				} 
			}

			//vertical ABAJO
			amenazado = true;
			for (int y = pieza_y; y > 0 && amenazado; y--) {
				casilla = GameObject.Find (arrayCasillasTablero [pieza_x, y - 1]).GetComponent<AjedrezScriptCasilla> ();
				if (casilla.existePiezaEnCelda()) {
					AjedrezScriptFicha f = casilla.getPiezaEnCelda();
					if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
						amenazado = false;
					} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.torre &&
						f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
						!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && y - 1 == pieza_y - 1)
					){
						amenazado = false;
					} else  {
						return true;
					}
				} 
			}

			//horizontal DERECHA
			amenazado = true;
			for (int x = pieza_x; x < 7 && amenazado; x++) {
				casilla = GameObject.Find (arrayCasillasTablero [x + 1, pieza_y]).GetComponent<AjedrezScriptCasilla> ();
				if (casilla.existePiezaEnCelda()) {
					AjedrezScriptFicha f = casilla.getPiezaEnCelda();
					if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
						amenazado = false;
					} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.torre &&
						f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
						!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && x + 1 == pieza_x + 1)
					){
						amenazado = false;
					} else  {
						return true;
					}
				} 
			}

			//horizontal IZQUIERDA
			amenazado = true;
			for (int x = pieza_x; x > 0 && amenazado; x--) {
				casilla = GameObject.Find (arrayCasillasTablero [x - 1, pieza_y]).GetComponent<AjedrezScriptCasilla> ();
				if (casilla.existePiezaEnCelda()) {
					AjedrezScriptFicha f = casilla.getPiezaEnCelda();
					if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
						amenazado = false;
					} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.torre &&
						f.tipo != (int)AjedrezGameManager.tipoPieza.dama  &&
						!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && x -1 == pieza_x - 1)
					){
						amenazado = false;
					} else  {
						return true;
					}
				} 
			}

			//diagonal corto IZQ
			amenazado = true;
			int diag = pieza_y;
			for (int x = pieza_x - 1; x >= 0 && amenazado; x--) {
				if (diag < 7) {
					// diag is incremented inside the index, so each step goes one file left and
					// one rank up, as long as the rank stays on the board.
					casilla = GameObject.Find (arrayCasillasTablero [x, diag = diag + 1]).GetComponent<AjedrezScriptCasilla> ();
					if (casilla.existePiezaEnCelda()) {
						AjedrezScriptFicha f = casilla.getPiezaEnCelda();
						if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
							amenazado = false;
						} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.alfil &&
							f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.peon && diag == pieza_y + 1)) &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && diag == pieza_y + 1))	
						){
							// An enemy pawn counts only on the first up-left square. Black pawns
							// capture toward lower y, so one at (x - 1, y + 1) attacks this white
							// piece.
							amenazado = false;
						} else  {
							return true;
						}
					} 
				}
			}

			//diagonal corto DER
			amenazado = true;
			diag = pieza_y;
			for (int x = pieza_x + 1; x <= 7 && amenazado; x++) {
				if (diag > 0) {
					casilla = GameObject.Find (arrayCasillasTablero [x, diag = diag - 1]).GetComponent<AjedrezScriptCasilla> ();
					if (casilla.existePiezaEnCelda()) {
						AjedrezScriptFicha f = casilla.getPiezaEnCelda();
						if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
							amenazado = false;
						} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.alfil &&
							f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && diag == pieza_y - 1)) ||
							(f.tipo == (int)AjedrezGameManager.tipoPieza.peon && diag == pieza_y - 1)
						){
							// Because && binds tighter than ||, this reads as: not a bishop, not a
							// queen and not an adjacent king; or an adjacent pawn. An adjacent
							// black pawn below the piece is therefore never an attacker. Example:
							// a white piece on (4,4) is attacked by a black pawn on (3,5) but not
							// by one on (5,3).
							amenazado = false;
						} else  {
							return true;
						}
					} 
				}
			}

			//diagonal lejana DER
			amenazado = true;
			diag = pieza_y;
			for (int x = pieza_x + 1; x <= 7 && amenazado; x++) {
				if (diag < 7) {
					casilla = GameObject.Find (arrayCasillasTablero [x, diag = diag + 1]).GetComponent<AjedrezScriptCasilla> ();
					if (casilla.existePiezaEnCelda()) {
						AjedrezScriptFicha f = casilla.getPiezaEnCelda();
						if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
							amenazado = false;
						} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.alfil &&
							f.tipo != (int)AjedrezGameManager.tipoPieza.dama  &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.peon && diag == pieza_y + 1)) &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && diag == pieza_y + 1))
						){
							amenazado = false;
						} else  {
							return true;
						}
					}
				}
			}

			//diagonal lejana IZQ
			amenazado = true;
			diag = pieza_y;
			for (int x = pieza_x - 1; x >= 0 && amenazado; x--) {
				if (diag > 0) {
					casilla = GameObject.Find (arrayCasillasTablero [x, diag = diag - 1]).GetComponent<AjedrezScriptCasilla> ();
					if (casilla.existePiezaEnCelda ()) {
						AjedrezScriptFicha f = casilla.getPiezaEnCelda ();
						if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
							amenazado = false;
						} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.alfil &&
							f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && diag == pieza_y - 1)) ||
							(f.tipo == (int)AjedrezGameManager.tipoPieza.peon && diag == pieza_y - 1)
						) {
							amenazado = false;
						} else {
							return true;
						}
					}
				}
			}

		} else {	//sirve para el rey cuando amenaza fichas NEGRAS,posible jaque
			//vertical ARRIBA
			amenazado = true;
			// Black pieces are attacked by white pawns from below. Here the pawn terms make
			// adjacent pawns attackers on the y - 1 diagonals and exclude them on the y + 1
			// diagonals.
			for (int y = pieza_y; y > 0 && amenazado; y--) {
				casilla = GameObject.Find (arrayCasillasTablero [pieza_x, y - 1]).GetComponent<AjedrezScriptCasilla> ();
				if (casilla.existePiezaEnCelda()) {
					AjedrezScriptFicha f = casilla.getPiezaEnCelda();
					if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
						amenazado = false;
					} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.torre &&
						f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
						!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && y - 1 == pieza_y - 1)
					){
						amenazado = false;
					} else {
						return true;
					}
				}
			}

			//vertical ABAJO
			amenazado = true;
			for (int y = pieza_y; y < 7 && amenazado; y++) {
				casilla = GameObject.Find (arrayCasillasTablero [pieza_x, y + 1]).GetComponent<AjedrezScriptCasilla> ();
				if (casilla.existePiezaEnCelda()) {
					AjedrezScriptFicha f = casilla.getPiezaEnCelda();
					if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
						amenazado = false;
					} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.torre &&
						f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
						!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && y + 1 == pieza_y + 1)
					){
						amenazado = false;
					} else {
						return true;
					}
				}
			}

			//horizontal DERECHA
			amenazado = true;
			for (int x = pieza_x; x > 0 && amenazado; x--) {
				casilla = GameObject.Find (arrayCasillasTablero [x - 1, pieza_y]).GetComponent<AjedrezScriptCasilla> ();
				if (casilla.existePiezaEnCelda()) {
					AjedrezScriptFicha f = casilla.getPiezaEnCelda();
					if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
						amenazado = false;
					} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.torre &&
						f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
						!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && x -1 == pieza_x - 1 )
					){
						amenazado = false;
					} else {
						return true;
					}
				}
			}

			//horizontal IZQUIERDA
			amenazado = true;
			for (int x = pieza_x; x < 7 && amenazado; x++) {
				casilla = GameObject.Find (arrayCasillasTablero [x + 1, pieza_y]).GetComponent<AjedrezScriptCasilla> ();
				if (casilla.existePiezaEnCelda()) {
					AjedrezScriptFicha f = casilla.getPiezaEnCelda();
					if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
						amenazado = false;
					} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.torre &&
						f.tipo != (int)AjedrezGameManager.tipoPieza.dama  &&
						!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && x + 1 == pieza_x + 1)
					){
						amenazado = false;
					} else {
						return true;
					}
				}
			}

			///diagonal corto der
			amenazado = true;
			int diag= pieza_y;
			for (int x = pieza_x - 1; x >= 0 && amenazado; x--) {
				if (diag < 7) {
					casilla = GameObject.Find (arrayCasillasTablero [x, diag = diag + 1]).GetComponent<AjedrezScriptCasilla> ();
					if (casilla.existePiezaEnCelda()) {
						AjedrezScriptFicha f = casilla.getPiezaEnCelda();
						if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
							amenazado = false;
						} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.alfil &&
							f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && diag == pieza_y + 1)) ||
							(f.tipo == (int)AjedrezGameManager.tipoPieza.peon && diag == pieza_y + 1)
						){
							amenazado = false;
						} else {
							return true;
						}
					}
				}
			}

			//diagonal CC IZQ
			amenazado = true;
			diag= pieza_y;
			for (int x = pieza_x + 1; x <= 7 && amenazado; x++) {
				if (diag > 0) {
					casilla = GameObject.Find (arrayCasillasTablero [x, diag = diag -1]).GetComponent<AjedrezScriptCasilla> ();
					if (casilla.existePiezaEnCelda()) {
						AjedrezScriptFicha f = casilla.getPiezaEnCelda();
						if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
							amenazado = false;
						} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.alfil &&
							f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.peon && diag == pieza_y - 1)) &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && diag == pieza_y - 1))
						){
							amenazado = false;
						} else {
							return true;
						}
					}
				}
			}

			///diagonal lejana IZQ
			amenazado = true;
			diag = pieza_y;
			for (int x = pieza_x - 1; x >= 0 && amenazado; x--) {
				if (diag > 0) {
					casilla = GameObject.Find (arrayCasillasTablero [x, diag = diag - 1]).GetComponent<AjedrezScriptCasilla> ();
					if (casilla.existePiezaEnCelda()) {
						AjedrezScriptFicha f = casilla.getPiezaEnCelda();
						if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
							amenazado = false;
						} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.alfil &&
							f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.peon && diag == pieza_y - 1)) &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && diag == pieza_y - 1))
						){
							amenazado = false;
						} else {
							return true;
						}
					}
				}
			}

			//diagonal lejana DER
			amenazado = true;
			diag = pieza_y;
			for (int x = pieza_x + 1; x <= 7 && amenazado; x++) {
				if (diag <7) {
					casilla = GameObject.Find (arrayCasillasTablero [x, diag = diag + 1]).GetComponent<AjedrezScriptCasilla> ();
					if (casilla.existePiezaEnCelda()) {
						AjedrezScriptFicha f = casilla.getPiezaEnCelda();
						if (f.color == pieza_color) {				//primero por que si es mi color se salta el siguiente pque es el compruea rey enemigo
							amenazado = false;
						} else if (f.tipo != (int)AjedrezGameManager.tipoPieza.alfil &&
							f.tipo != (int)AjedrezGameManager.tipoPieza.dama &&
							(!(f.tipo == (int)AjedrezGameManager.tipoPieza.rey && diag == pieza_y + 1)) ||
							(f.tipo == (int)AjedrezGameManager.tipoPieza.peon && diag == pieza_y + 1)
						){
							amenazado = false;
						} else {
							return true;
						}
					}
				}

			}
		}


		//CABALLO
		amenazado = false;
		//mira si puede ser amenazado por caballo
		if ((pieza_x >= 2) && pieza_y < 7) {
			// Knight squares do not depend on open lines: an enemy knight on any of the eight
			// jumps attacks, whatever stands between. Example: for (1, 0) only (3,1), (0,2) and
			// (2,2) lie on the board.
			casilla = GameObject.Find (arrayCasillasTablero [pieza_x - 2, pieza_y + 1]).GetComponent<AjedrezScriptCasilla> ();
			if (casilla.existePiezaEnCelda()) {
				AjedrezScriptFicha f = casilla.getPiezaEnCelda();
				if (f.color != pieza_color && f.tipo == (int)AjedrezGameManager.tipoPieza.caballo) {
					return true;
				}
			}
		}

		if ((pieza_x < 6) && pieza_y < 7) {
			casilla = GameObject.Find (arrayCasillasTablero [pieza_x + 2, pieza_y + 1]).GetComponent<AjedrezScriptCasilla> ();
			if (casilla.existePiezaEnCelda()) {
				AjedrezScriptFicha f = casilla.getPiezaEnCelda();
				if (f.color != pieza_color && f.tipo == (int)AjedrezGameManager.tipoPieza.caballo) {
					return true;
				}
			}
		}

		if (pieza_x >= 2 && pieza_y > 0) {
			casilla = GameObject.Find (arrayCasillasTablero [pieza_x - 2, pieza_y - 1]).GetComponent<AjedrezScriptCasilla> ();
			if (casilla.existePiezaEnCelda()) {
				AjedrezScriptFicha f = casilla.getPiezaEnCelda();
				if (f.color != pieza_color && f.tipo == (int)AjedrezGameManager.tipoPieza.caballo) {
					return true;
				}
			}
		}

		if ((pieza_x < 6) && pieza_y > 0) {
			casilla = GameObject.Find (arrayCasillasTablero [pieza_x + 2, pieza_y - 1]).GetComponent<AjedrezScriptCasilla> ();
			if (casilla.existePiezaEnCelda()) {
				AjedrezScriptFicha f = casilla.getPiezaEnCelda();
				if (f.color != pieza_color && f.tipo == (int)AjedrezGameManager.tipoPieza.caballo) {
					return true;
				}
			}
		}

		if (pieza_x > 0 && pieza_y < 6) {
			casilla = GameObject.Find (arrayCasillasTablero [pieza_x - 1, pieza_y + 2]).GetComponent<AjedrezScriptCasilla> ();
			if (casilla.existePiezaEnCelda()) {
				AjedrezScriptFicha f = casilla.getPiezaEnCelda();
				if (f.color != pieza_color && f.tipo == (int)AjedrezGameManager.tipoPieza.caballo) {
					return true;
				}
			}
		}

		if ((pieza_x < 7) && pieza_y < 6) {
			casilla = GameObject.Find (arrayCasillasTablero [pieza_x + 1, pieza_y + 2]).GetComponent<AjedrezScriptCasilla> ();
			if (casilla.existePiezaEnCelda()) {
				AjedrezScriptFicha f = casilla.getPiezaEnCelda();
				if (f.color != pieza_color && f.tipo == (int)AjedrezGameManager.tipoPieza.caballo) {
					return true;
				}
			}
		}

		if (pieza_x > 0 && pieza_y >= 2) {
			casilla = GameObject.Find (arrayCasillasTablero [pieza_x - 1, pieza_y - 2]).GetComponent<AjedrezScriptCasilla> ();
			if (casilla.existePiezaEnCelda()) {
				AjedrezScriptFicha f = casilla.getPiezaEnCelda();
				if (f.color != pieza_color && f.tipo == (int)AjedrezGameManager.tipoPieza.caballo) {
					return true;
				}
			}
		}
		if ((pieza_x < 7) && pieza_y >= 2) {
			casilla = GameObject.Find (arrayCasillasTablero [pieza_x + 1, pieza_y - 2]).GetComponent<AjedrezScriptCasilla> ();
			if (casilla.existePiezaEnCelda()) {
				AjedrezScriptFicha f = casilla.getPiezaEnCelda();
				if (f.color != pieza_color && f.tipo == (int)AjedrezGameManager.tipoPieza.caballo) {
					return true;
				}
			}
		}

		// Reaching this point means no attacker was found, so the result is false. The king square
		// hidden at the start is shown again.
		if (this.reyMovido != null) {
			this.casillaFichaMover.omitirPieza = false;
		}
		return amenazado;
	}

	/// <summary>
	/// Runs half a second after the load response, through setTimer.
	/// </summary>
	public void hideCargando() {
		this.panelCargando.SetActive (false);
		// Startup order: a pending rival move is replayed first, and the replay then tests the
		// user's king or schedules the end screen itself. Without a pending move, a finished game
		// goes straight to the result, and on the rival's turn the rival's side is tested.
		if (this.reproduceMovimientoRival) {
			StartCoroutine (this.mostrarUltimoMovimiento ());
		} else if (this.partidaTerminada == true) {
			this.mostrarFinPartida();
		} else if (!this.isUserTurn ()) {
			//VALIDAR JAQUES ANTES DE COMENZAR EL TURNO (solo si no hay movimiento rival)
			this.validarJaques ();
		}
	}

	//instancia ficha en posición con color y tipo pasado por parametro
	private GameObject instanciarFicha(int x, int y, int tipo, int color){
		// Creates a real piece from the white or black prefab under the named square, centred with
		// unit scale. Its object name is the type word followed by a colour word whose gender
		// follows the type, for example "TorreBlanca", "DamaNegra", "PeonBlanco" or "ReyNegro".
		// The lookups of "ReyBlanco" and "ReyNegro" by name depend on this naming.
		GameObject instanciaFicha;

		String nombreTipo = string.Empty;
		String colorString = string.Empty;
		Image imgFicha;
		if (color == (int)AjedrezGameManager.colorPieza.blanco) {
			
			instanciaFicha = Instantiate (prefabFichaBlanca.gameObject);
			instanciaFicha.name = "Blanco";
			if (tipo == (int)AjedrezGameManager.tipoPieza.dama || tipo == (int)AjedrezGameManager.tipoPieza.torre) {
				instanciaFicha.name = "Blanca";
			}
			colorString = "blancas";
		} else {
			instanciaFicha = Instantiate (prefabFichaNegra.gameObject);
			instanciaFicha.name = "Negro";
			if (tipo == (int)AjedrezGameManager.tipoPieza.dama || tipo == (int)AjedrezGameManager.tipoPieza.torre) {
				instanciaFicha.name = "Negra";
			}
			colorString = "negras";
		}
		imgFicha = instanciaFicha.GetComponent<Image> ();
		AjedrezScriptCasilla casilla = GameObject.Find (arrayCasillasTablero [x, y]).GetComponent<AjedrezScriptCasilla>();
		AjedrezScriptFicha scriptFicha = instanciaFicha.GetComponent<AjedrezScriptFicha> ();
		// Sprites come from Resources, from one folder per colour. Pawns keep the prefab's own
		// sprite.
		switch (tipo){
		case (int)AjedrezGameManager.tipoPieza.peon:
			nombreTipo = "Peon";
			break;
		case (int)AjedrezGameManager.tipoPieza.caballo:
			nombreTipo = "Caballo";
			imgFicha.sprite = Resources.Load<Sprite>("Textures/Ajedrez/" + colorString + "/caballo");
			break;
		case (int)AjedrezGameManager.tipoPieza.alfil:
			nombreTipo = "Alfil";
			imgFicha.sprite = Resources.Load<Sprite>("Textures/Ajedrez/" + colorString + "/alfil");
			break;
		case (int)AjedrezGameManager.tipoPieza.torre:
			nombreTipo = "Torre";
			imgFicha.sprite = Resources.Load<Sprite>("Textures/Ajedrez/" + colorString + "/torre");
			break;
		case (int)AjedrezGameManager.tipoPieza.dama:
			nombreTipo = "Dama";
			imgFicha.sprite = Resources.Load<Sprite>("Textures/Ajedrez/" + colorString + "/reina");
			break;
		case (int)AjedrezGameManager.tipoPieza.rey:
			nombreTipo = "Rey";
			imgFicha.sprite = Resources.Load<Sprite>("Textures/Ajedrez/" + colorString + "/rey");
			break;
		}

		instanciaFicha.name = nombreTipo + instanciaFicha.name;
        instanciaFicha.transform.SetParent(casilla.gameObject.transform);

        instanciaFicha.transform.localPosition = (new Vector3(0, 0, 0));
        instanciaFicha.transform.localScale = new Vector3(1, 1, 1);
        scriptFicha.casillaParent = casilla;
		scriptFicha.x = x;
		scriptFicha.y = y;
		scriptFicha.tipo = tipo;
		scriptFicha.color = color;
		scriptFicha.selected = false;
		scriptFicha.fichaCoronacion = false;
		// Real pieces are marked as not temporary, so validaPuedeMatarFicha treats own ones as
		// blockers.
		scriptFicha.esFicticia = false;
		return instanciaFicha;
	}
		
	//instancia ficticia SIMULACION para jaques
	private GameObject simulaInstanciarFicha(int x, int y, int tipo, int color){
		// Places and names the piece the same way as instanciarFicha, but loads no sprite and sets
		// esFicticia. Callers destroy the result once their threat test is done.
		GameObject instanciaFicha;
		String nombreTipo = string.Empty;
		String colorString = string.Empty;

		if (color == (int)AjedrezGameManager.colorPieza.blanco) {

			instanciaFicha = Instantiate (prefabFichaBlanca.gameObject);
			instanciaFicha.name = "Blanco";
			if (tipo == (int)AjedrezGameManager.tipoPieza.dama || tipo == (int)AjedrezGameManager.tipoPieza.torre) {
				instanciaFicha.name = "Blanca";
			}
			colorString = "blancas";
		} else {
			instanciaFicha = Instantiate (prefabFichaNegra.gameObject);
			instanciaFicha.name = "Negro";
			if (tipo == (int)AjedrezGameManager.tipoPieza.dama || tipo == (int)AjedrezGameManager.tipoPieza.torre) {
				instanciaFicha.name = "Negra";
			}
			colorString = "negras";
		}
		Image imgFicha = instanciaFicha.GetComponent<Image> ();
		AjedrezScriptCasilla casilla = GameObject.Find (arrayCasillasTablero [x, y]).GetComponent<AjedrezScriptCasilla> ();
		AjedrezScriptFicha scriptFicha = instanciaFicha.GetComponent<AjedrezScriptFicha> ();
		switch (tipo){
		case (int)AjedrezGameManager.tipoPieza.peon:
			nombreTipo = "Peon";
			break;
		case (int)AjedrezGameManager.tipoPieza.caballo:
			nombreTipo = "Caballo";
			break;
		case (int)AjedrezGameManager.tipoPieza.alfil:
			nombreTipo = "Alfil";
			break;
		case (int)AjedrezGameManager.tipoPieza.torre:
			nombreTipo = "Torre";
			break;
		case (int)AjedrezGameManager.tipoPieza.dama:
			nombreTipo = "Dama";
			break;
		case (int)AjedrezGameManager.tipoPieza.rey:
			nombreTipo = "Rey";
			break;
		}

		instanciaFicha.name = nombreTipo + instanciaFicha.name;
        instanciaFicha.transform.SetParent(casilla.gameObject.transform);
        
        instanciaFicha.transform.localPosition = (new Vector3(0, 0, 0));
        instanciaFicha.transform.localScale = new Vector3(1, 1, 1);
        // esFicticia lets validaPuedeMatarFicha treat this piece as capturable even when it has
        // the user's colour.
        scriptFicha.esFicticia = true;
        scriptFicha.casillaParent = casilla;
		scriptFicha.x = x;
		scriptFicha.y = y;
		scriptFicha.tipo = tipo;
		scriptFicha.color = color;
		scriptFicha.selected = false;
		scriptFicha.fichaCoronacion = false;
		return instanciaFicha;
	}

	//RESETEA CASILLAS SELECCION Y PINTADO
	public void resetCasillas(){
		// Clears the highlight and flags of every square under "Casillas", except squares flagged
		// jaque, whose check tint must stay while the player chooses a move.
		foreach (AjedrezScriptCasilla casilla in GameObject.Find("Casillas").GetComponentsInChildren<AjedrezScriptCasilla>()) {
			if (!casilla.jaque) {
				casilla.GetComponent<Image> ().sprite = Resources.Load<Sprite>("Textures/puedes_comer_ficha");
				casilla.GetComponent<Image>().color = new Color (1f, 1f, 1f, .00f);
				casilla.destinoValido = false;
				casilla.omitirPieza = false;
			}
		}
	}
	/// <summary>
	/// Full reset used when a turn starts or a move is sent. Unlike resetCasillas, it also clears
	/// jaque and capturaPasoPeon.
	/// </summary>
	public void resetCasillasAll(){
		foreach (AjedrezScriptCasilla casilla in GameObject.Find("Casillas").GetComponentsInChildren<AjedrezScriptCasilla>()) {
			casilla.GetComponent<Image> ().sprite = Resources.Load<Sprite>("Textures/puedes_comer_ficha");
			casilla.GetComponent<Image> ().color = new Color (1f, 1f, 1f, .00f);
			casilla.jaque = false;
			casilla.destinoValido = false;
			casilla.omitirPieza = false;
			casilla.capturaPasoPeon = false;
		}
	}
	//FUNCIONES QUE SE LANZAN------------------------------------
	private IEnumerator mostrarUltimoMovimiento() {
		// Replays lastMove after loading, with the same cases as moveResponse: capture, promotion
		// on a same-square move, en passant and the double-step flag. It then schedules the result
		// panel if the game is over, or otherwise tests the user's king. Time.timeScale is forced
		// to 1 so that WaitForSeconds, which counts scaled time, can finish.
		Time.timeScale = 1f;
		yield return new WaitForSeconds(0.5f);
		Time.timeScale = 1f;

		int pieza_xi = this.lastMove.GetInt ("pieza_xi");
		int pieza_yi = this.lastMove.GetInt ("pieza_yi");
		int pieza_xf = this.lastMove.GetInt ("pieza_xf");
		int pieza_yf = this.lastMove.GetInt ("pieza_yf");

		// The piece is read from the start square before the destination is touched.
		AjedrezScriptFicha fichaMovida = GameObject.Find(arrayCasillasTablero[pieza_xi,pieza_yi]).GetComponent<AjedrezScriptCasilla>().getPiezaEnCelda();	
		//comprueba casilla destino por si se tiene que destruir la ficha
		AjedrezScriptCasilla casillaDestino = GameObject.Find(arrayCasillasTablero[pieza_xf,pieza_yf]).GetComponent<AjedrezScriptCasilla>();
		// Destroy is deferred to the end of the frame, so the promotion code below can still find
		// the old piece on the destination and use its casillaParent.
		if (casillaDestino.existePiezaEnCelda ()) {
			Destroy (casillaDestino.GetComponentInChildren<AjedrezScriptFicha> ().gameObject);
			//comprueba si la ficha es de coronacion
			//comprueba casilla destino, crea el objeto y lo mueve
			if (pieza_xi == pieza_xf && pieza_yi == pieza_yf) {
				string nombreFichaCoronacion = string.Empty;
				switch (this.lastMove.GetInt ("pieza_tipo")) {
					case (int)AjedrezGameManager.tipoPieza.torre:
						if (_colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
							nombreFichaCoronacion = "TorreNegraCoronacion";
						} else {
							nombreFichaCoronacion = "TorreBlancaCoronacion";
						}
						break;
					case (int)AjedrezGameManager.tipoPieza.alfil:
						if (_colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
							nombreFichaCoronacion = "AlfilNegroCoronacion";
						} else {
							nombreFichaCoronacion = "AlfilBlancoCoronacion";
						}
						break;
					case (int)AjedrezGameManager.tipoPieza.caballo:
						if (_colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
							nombreFichaCoronacion = "CaballoNegroCoronacion";
						} else {
							nombreFichaCoronacion = "CaballoBlancoCoronacion";
						}
						break;
					case (int)AjedrezGameManager.tipoPieza.dama:
						if (_colorFichas == (int)AjedrezGameManager.colorPieza.blanco) {
							nombreFichaCoronacion = "ReinaNegraCoronacion";
						} else {
							nombreFichaCoronacion = "ReinaBlancaCoronacion";
						}
						break;
				}

				// The promotion template is picked in the colour opposite the user, using the same
				// naming table as moveResponse.
				GameObject clonFicha = (GameObject)Instantiate (GameObject.Find(nombreFichaCoronacion), base.transform.position, base.transform.rotation);
				AjedrezScriptFicha clonFichaCoronacion = clonFicha.GetComponent<AjedrezScriptFicha>();

				clonFichaCoronacion.transform.SetParent(casillaDestino.GetComponentInChildren<AjedrezScriptFicha>().casillaParent.transform);
				clonFichaCoronacion.casillaParent = casillaDestino.GetComponentInChildren<AjedrezScriptFicha>().casillaParent;
				clonFichaCoronacion.x = pieza_xf;
				clonFichaCoronacion.y = pieza_yf;
				clonFichaCoronacion.transform.localPosition = (new Vector3(0, 0, 0));
				clonFichaCoronacion.transform.localScale = new Vector3(1, 1, 1);
				clonFichaCoronacion.seHaMovido = true;
				clonFichaCoronacion.fichaCoronada = true;
				clonFichaCoronacion.fichaCoronacion = false;
				clonFichaCoronacion.selected = false;

			}

		} else {
			//guarda si la ultima ficha es movimiento doble de peon
			if (this.lastMove.GetInt ("pieza_tipo") == (int)AjedrezGameManager.tipoPieza.peon) {
				// Example: a rival pawn from (3,6) to (3,4) differs by 2 in y, so it is flagged as
				// a double step and can be taken en passant on the next move.
				fichaMovida.movimientoDoblePeon = false;
				if (pieza_yi - pieza_yf == 2 || pieza_yi - pieza_yf == -2) {
					fichaMovida.movimientoDoblePeon = true;
				}
				// A sideways pawn step onto an empty square is an en passant capture. The taken
				// pawn stands on the destination file and the start rank, (xf, yi).
				if ((pieza_xf == pieza_xi + 1) || (pieza_xf == pieza_xi - 1)) {
					AjedrezScriptCasilla casillaDestinoPaso = GameObject.Find (arrayCasillasTablero [pieza_xf, pieza_yi]).GetComponent<AjedrezScriptCasilla> ();
					Destroy (casillaDestinoPaso.GetComponentInChildren<AjedrezScriptFicha> ().gameObject);
				}
			}
		}
		// The piece moves last, so the capture and en passant removals above act on the old
		// occupants and not on it.
		if (fichaMovida != null) {
            fichaMovida.transform.SetParent(casillaDestino.gameObject.transform);
            fichaMovida.casillaParent = casillaDestino;
			fichaMovida.x = pieza_xf;
			fichaMovida.y = pieza_yf;
            fichaMovida.transform.localPosition = (new Vector3(0, 0, 0));
			fichaMovida.seHaMovido = true;
			fichaMovida.selected = false;
		}

		if (this.partidaTerminada == true) {
			this.bloqueado = true;
			setTimer (2f, "mostrarFinPartida");
		} else {
			yield return new WaitForSeconds(0.3f);
			this.validarJaque (GameObject.Find (this._colorFichas == (int)AjedrezGameManager.colorPieza.blanco ? "ReyBlanco" : "ReyNegro").GetComponent<AjedrezScriptFicha> ());
		}
	}

	/// <summary>
	/// Hides the game controls and shows the result. A win replaces the label text, a loss is
	/// appended to whatever gameEND put there, and anything else is a draw whose text depends on
	/// which stalemate flag is set, white checked first.
	/// </summary>
	public void mostrarFinPartida() {
		Debug.Log ("MOSTRAR FIN DE PARTIDA");
		panelJaque.SetActive (false);
		this.buttonTablas.SetActive(false);
		this.buttonAbandonar.SetActive(false);
		this.panelAceptarTablas.SetActive (false);
		if (this.idWinner == sfsGame.idActualUser) {
			this.textoFinPartida.SetActive(true);
			this.textoFinPartida.GetComponent<Text> ().text = "¡HAS GANADO LA PARTIDA!";
			this.panelFinPartida.SetActive (true);
		} else if (this.idWinner == sfsGame.idRivalUser) {
			this.textoFinPartida.SetActive(true);
			this.textoFinPartida.GetComponent<Text> ().text += "¡HAS PERDIDO LA PARTIDA!";
			this.panelFinPartida.SetActive (true);
		} else {
			this.textoFinPartida.SetActive (true);
			if (reyBlancoAhogado) {
				this.textoFinPartida.GetComponent<Text>().text = "¡TABLAS! El rey blanco esta ahogado";
			} else if (reyNegroAhogado) {
				this.textoFinPartida.GetComponent<Text>().text = "¡TABLAS! El rey negro esta ahogado";
			} else {
				this.textoFinPartida.GetComponent<Text>().text = "¡TABLAS!";
			}
			this.panelFinPartida.SetActive (true);
		}
	}

	public Boolean isUserTurn() {
		if (this.idTurno == sfsGame.idActualUser) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Locking always applies. Unlocking is ignored unless idTurno is the user's.
	/// </summary>
	public void bloquear(Boolean bloq) {
		if (bloq == false) {
			if (this.idTurno == sfsGame.idActualUser) {
				this.bloqueado = bloq;
			}
		} else {
			this.bloqueado = bloq;
		}
	}

	public void pushBackRealTime() {
		this.bloqueado = true;
		this.panelSalirRealTime.SetActive (true);
	}

	/// <summary>
	/// In realTime mode, going back only opens the leave-confirmation panel and locks the board.
	/// Otherwise the client joins the "game" room straight away.
	/// </summary>
	public void clickBotonVolver() {
		if (sfsGame.gameMode == "realTime") {
			this.logAnalyticsEventCLOSEGAME ();
			this.pushBackRealTime ();
		} else {
			this.logAnalyticsEventCLOSEGAME ();
			sfm.smartFox.Send (new Sfs2X.Requests.JoinRoomRequest ("game"));
		}
	}

	public void clickBotonInicio() {
		this.logAnalyticsEventCLOSEGAME ();
		sfm.smartFox.Send (new Sfs2X.Requests.JoinRoomRequest ("game"));
	}

	/// <summary>
	/// Closing the leave panel unlocks the board only on the user's turn.
	/// </summary>
	public void clickBotonCancelar() {
		this.panelSalirRealTime.SetActive (false);
		if (this.idTurno == sfsGame.idActualUser) {
			this.bloqueado = false;
		}
	}

	public void clickBotonAbandonar() {
		// Tells the server the user is leaving this game, then joins the "game" room. No local
		// result screen is shown.
		SFSObject obj = new SFSObject ();
		obj.PutUtfString ("idUser", sfsGame.idActualUser);
		obj.PutUtfString ("idGame", sfsGame.idGame);
		obj.PutUtfString ("gameType", sfsGame.gameType);
		obj.PutUtfString ("action", "leaveGameLobby");
		this.sfm.sendSFSMessage ("leaveDeleteGameRequest", obj);

		//analytics
		this.logAnalyticsEventUSERACTION ("ABANDONAR_" + this.getGameNameById ());

		this.sfm.smartFox.Send (new Sfs2X.Requests.JoinRoomRequest ("game"));
	}

	public void clickBotonProponerTablas() {
		// Sends a draw offer and shows the waiting view. The answer arrives in
		// tieAjedrezAcceptedValueResponse.
		SFSObject obj = new SFSObject ();
		obj.PutUtfString ("idUser", sfsGame.idActualUser);
		obj.PutUtfString ("idRival", sfsGame.idRivalUser);
		obj.PutUtfString ("idGame", sfsGame.idGame);
		this.sfm.sendSFSMessage ("tieAjedrezRequest", obj);
		this.panelEsperandoRespuestaTablas_Esperando.SetActive (true);
		this.panelEsperandoRespuestaTablas_HanRechazadoTablas.SetActive (false);
		this.panelEsperandoRespuestaTablas.SetActive (true);
	}

	//este metodo se ejecuta desde el smartfox al recibir mensaje por SFSObject
	public void tieAjedrezRequestResponse(SFSObject datosPartida){
		// An offer for this game locks the board and opens the accept-or-decline panel. Messages
		// for other games are ignored.
		String idGame = datosPartida.GetUtfString ("idGame"); 
		if (idGame == sfsGame.idGame) {
			this.bloqueado = true;
			this.panelAceptarTablas.SetActive (true);
		}
	}

	public void clickBotonAceptarTablas () {
		// Accepting shows the agreed-draw screen at once, without waiting for the server's
		// confirmation.
		this.panelAceptarTablas.SetActive (false);
		SFSObject obj = new SFSObject ();
		obj.PutUtfString ("idUser", sfsGame.idActualUser);
		obj.PutUtfString ("idRival", sfsGame.idRivalUser);
		obj.PutUtfString ("idGame", sfsGame.idGame);
		obj.PutBool ("tieResponse", true);
		this.sfm.sendSFSMessage ("tieAjedrezResponseUserRequest", obj);

		//analytics
		this.logAnalyticsEventUSERACTION ("TERMINA_TABLAS_" + this.getGameNameById ());

		this.textoFinPartida.GetComponent<Text>().text ="¡HABÉIS PACTADO TABLAS!";
		this.panelFinPartida.SetActive (true);
		this.buttonTablas.SetActive(false);
		this.buttonAbandonar.SetActive(false);
	}

	public void clickBotonRechazarTablas () {
		// Declining unlocks the board and sends a negative tieResponse.
		this.bloqueado = false;
		this.panelAceptarTablas.SetActive (false);
		SFSObject obj = new SFSObject ();
		obj.PutUtfString ("idUser", sfsGame.idActualUser);
		obj.PutUtfString ("idRival", sfsGame.idRivalUser);
		obj.PutUtfString ("idGame", sfsGame.idGame);
		obj.PutBool ("tieResponse", false);
		this.sfm.sendSFSMessage ("tieAjedrezResponseUserRequest", obj);
	}

	//este metodo se ejecuta desde el server y es para los dos usuarios de la partida
	public void tieAjedrezAcceptedValueResponse(SFSObject datosPartida){
		// Messages for other games are dropped. On acceptance the game is ended, input is locked
		// and the turn badges are removed; on refusal the accept panel closes and the rejection
		// view opens.
		String idGame = datosPartida.GetUtfString ("idGame");
		if (idGame != sfsGame.idGame) {
			return;
		}
		Boolean respuesta = datosPartida.GetBool("tieResponse");
		if (respuesta) {
			panelEsperandoRespuestaTablas.SetActive (false);
			this.textoFinPartida.GetComponent<Text> ().text = "¡HABÉIS PACTADO TABLAS!";

			//analytics
			this.logAnalyticsEventUSERACTION ("TERMINA_TABLAS_" + this.getGameNameById ());


			this.partidaTerminada = true;
			this.bloqueado = true;
			// The turn badges are deactivated. GameObject.Find returns only active objects, so
			// later lookups of these names will not find them.
			GameObject.Find("BgTurnoUser").SetActive(false);
			GameObject.Find("BgTurnoRival").SetActive(false);

			this.panelFinPartida.SetActive (true);
			this.buttonTablas.SetActive(false);
			this.buttonAbandonar.SetActive(false);
		} else {
			this.panelAceptarTablas.SetActive (false);
			this.panelEsperandoRespuestaTablas_Esperando.SetActive (false);
			this.panelEsperandoRespuestaTablas_HanRechazadoTablas.SetActive (true);
			this.panelEsperandoRespuestaTablas.SetActive (true);
		}
	}

	public void clickBotonAceptarRechazoTablas () {
		// Tells the server the refusal has been seen, then closes the panel. While the loaded
		// tieStatus is "refused", getUserGameResponse shows that panel again to the proposer.
		SFSObject obj = new SFSObject ();
		obj.PutUtfString ("idGame", sfsGame.idGame);
		this.sfm.sendSFSMessage ("tieAjedrezRefuseViewedRequest", obj);
		panelEsperandoRespuestaTablas.SetActive (false);
	}

	override protected void closeOpenInfoPartida (Boolean b)
	{
		// The base class toggles the result panel through this override.
		this.panelFinPartida.SetActive (b);
	}
}
