/*
 * Drives a two-player hangman screen over SmartFoxServer. It asks the server for the game, draws
 * the phrase as letter tiles, marks the on-screen keyboard, and redraws the hangman figures and
 * scores as server messages arrive. getUserGameResponse rebuilds everything from a full snapshot,
 * while moveResponse applies one move at a time and, when a round ends, lays out the next phrase
 * in place. The word-wrap step fills frasePartidaFilas and numLineas, and printFrase must run
 * after it; letrasOk must hold the right guesses before printFrase or refreshFrase read it. Turn,
 * lock and end flags gate input and pick which side's sprites are lit.
 */
using UnityEngine;
using System.Collections;
using System;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using UnityEngine.UI;

/// <summary>
/// Extends GameManager and overrides its start and connection hooks. Every public handler reads
/// SFSObject keys by name, and the same meaning comes under different keys per message: the
/// snapshot sends errorsUser and errorsRival already from this user's side, while moves and game
/// end send errorsUser1 and errorsUser2 by player slot.
/// </summary>
public class AhorcadoGameManager : GameManager {
	/// <summary>
	/// Id of the player who holds the turn, taken from the server's turn field. Comparing it with
	/// sfsGame.idActualUser decides keyboard dimming, the pass button, unlocking and which hangman
	/// side is lit.
	/// </summary>
	public string idTurno;
	/// <summary>
	/// True while a guess is pending, while the rival holds the turn, or after the game ends. In
	/// this class it only returns to false at the start of a snapshot or when idTurno equals the
	/// current user.
	/// </summary>
	public bool bloqueado;
	public bool ganas;
	/// <summary>
	/// Set once a winner is known. It stops the round-end panel, rival notices and abandonment
	/// wins, and makes hideCargando open the end screen.
	/// </summary>
	public bool partidaTerminada;
	/// <summary>
	/// Marks a win caused by the rival leaving or disconnecting; mostrarFinPartida shows a separate
	/// message for it instead of the normal win text.
	/// </summary>
	public bool rivalOut;

	public Transform prefabLetraFrase;

	/// <summary>
	/// Rows used by the current phrase, counted by the word-wrap loop from 1 upward; printFrase
	/// reads it to size and place the rows.
	/// </summary>
	private int numLineas;
	private int heightFrase;
	private float heightPanelFrase;
	private float pos_y_panel_frase;
	/// <summary>
	/// Tile layout in panel units: a tile is 55 wide plus a 12 gap, so each slot takes 67; a row is
	/// 71 high plus a 60 gap, so rows sit 131 apart. At most 11 characters, spaces included, fit in
	/// one row.
	/// </summary>
	private int widthLetrasFrase = 55;
	private int heightLetrasFrase = 71;
	private int numMaxLetrasFila = 11;
	private int margin_letras_x = 12;
	private int margin_letras_y = 60;

	private int anchoFila;
	private int marginLateralFila;
	private int index;
	private int index_letrasOk;
	private float pos_y_frase;
	private char[] fraseCortada;
	private int fraseNormalizadaLength;
	private int fraseCortadaLength;
	private string[] palabras;
	private int palabrasLength;
	private int fila;
	/// <summary>
	/// Error counts from the current user's view: errorsUser1 is this user's and errorsUser2 the
	/// rival's, whichever slot the server lists them under.
	/// </summary>
	private int errorsUser1;
	private int errorsUser2;

	private string frase = string.Empty;
	private string fraseNormalizada = string.Empty;
	/// <summary>
	/// Phrase split into display rows. There are five slots, so the layout holds phrases that wrap
	/// into five rows or fewer.
	/// </summary>
	private string[] frasePartidaFilas = new string[] {
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty
	};
	/// <summary>
	/// Distinct lower-case characters of the normalized phrase, without the underscore separator.
	/// </summary>
	private System.Collections.ArrayList letrasFrase = new ArrayList();
	/// <summary>
	/// Letters guessed right, as the server sends them. A tile shows its letter only when that
	/// letter is in this list.
	/// </summary>
	private System.Collections.ArrayList letrasOk = new ArrayList();
	/// <summary>
	/// Wrong guesses. Only the snapshot replay in getUserGameResponse fills it.
	/// </summary>
	private System.Collections.ArrayList letrasError = new ArrayList();

	public string _userID;

	public GameObject panelTeclado;
	public GameObject panelFrase;
	public AhorcadoScriptInformacionPartida scriptInfoPartida;
	private GameObject infoPartida;
	public GameObject panelCargando;
	public GameObject botonPasarTurno;
	/// <summary>
	/// Server flag that offers a pass. The pass button is enabled only when this is true and the
	/// turn is the current user's.
	/// </summary>
	private bool pasarTurno;
	public GameObject panelNoEsTuTurno;
	public GameObject panelLetraUsada;
	public GameObject panelConectionLost;
	private string textConectionLost = string.Empty;
	private bool isDebug = true;
	/// <summary>
	/// Winner id. The snapshot uses "-1" when there is none, and the end screen treats any id other
	/// than the current user's as a loss.
	/// </summary>
	public string idUserWin ;
	public string idUserWinGame ;
	public string idUser1 ;
	/// <summary>
	/// Move history as the server sends it; moveResponse and gameEND take its last entry as the
	/// move just made. Being static, it is shared by every instance of this class.
	/// </summary>
	private static ISFSArray letters;
	private static ISFSArray moveLetters;


	private SFSObject param;

	public enum letras {
		a

	}
	public Texture2D cursorMano;
	private ConfigAhorcado cfg;
	public GameObject panelNotificaciones;
	public Animation animacionNotification;
	public GameObject panelSiguienteRonda;
	public GameObject textoHasGanadoSiguienteRonda, textoHasPerdidoSiguienteRonda, fraseResueltaSiguienteRonda, puntuacionUser, puntuacionRival, puntuacionUserSiguienteRonda, puntuacionRivalSiguienteRonda, puntuacionUserFinPartida, puntuacionRivalFinPartida;

	/// <summary>
	/// Sets up the scene: it points the session at this game, starts the config, asks the server
	/// for the game state and fills the name labels. The loading panel stays up until hideCargando
	/// runs after the state has been drawn.
	/// </summary>
	protected override void _Start () {
		base._Start ();
		textoHasGanadoSiguienteRonda.SetActive (false);
		textoHasPerdidoSiguienteRonda.SetActive (false);
		// idGame is switched to idGame2 before any request, so getGameData, guesses and passes all
		// send that id.
		sfsGame.idGame = sfsGame.idGame2;
		gameRequest = true;

		// cfg is set here because getUserGameResponse and the rival handlers call refreshInfoRival
		// on it.
		cfg = ConfigAhorcado.instance;
		cfg.initConfig ();

		sfm._roomToJoin = "ahorcadoGame";
		panelCargando.SetActive (true);
		sfsGame.lostConnexion = false;

		_userID = sfsGame.idActualUser;
		getGameData ();
		// The keyboard is found by the name Teclado, replacing any object assigned in the
		// inspector. resetTeclado and cambiarOpacidadTeclado walk its children.
		panelTeclado = GameObject.Find ("Teclado");



		cursorMano = Resources.Load<Texture2D>("Textures/Main/cursor-touch");
		GameObject.Find ("NombreUser").GetComponent<Text> ().text = sfsGame.nameActualUser;
		GameObject.Find ("NombreRival").GetComponent<Text> ().text = sfsGame.nameRivalUser;
		GameObject.Find ("NameRival").GetComponent<Text> ().text = sfsGame.nameRivalUser.ToUpper ();


		//InfoPartida
		infoPartida = scriptInfoPartida.gameObject;
		// The info and end panel starts hidden; mostrarFinPartida and closeOpenInfoPartida turn it
		// on.
		infoPartida.SetActive (false);
	}

	protected void ahorcadoGameRoomJoin () {
		Application.LoadLevel ("AhorcadoScene");
	}
		
	protected override void _Update () {
	}

	protected override void connectedToSmartfox () {
	}

	/// <summary>
	/// Marks the connection as lost in the shared session and writes the reconnecting notice into
	/// the first Text found under the panel.
	/// </summary>
	protected override void connectionLost () {
		sfsGame.lostConnexion = true;
		panelConectionLost.SetActive (true);
		textConectionLost = "\nReconectando... ";
		panelConectionLost.GetComponentInChildren<Text> ().text = textConectionLost;
	}

	protected override void maxReconnectTimes () {
		
	}

	protected override void hideErrorMessages () {
	}

	/// <summary>
	/// Asks the server for the whole game state. The local param hides the field of the same name,
	/// so this call leaves alone the field that pasarTurnoRequest and enviarMovimiento fill.
	/// </summary>
	protected void getGameData () {
		Debug.Log ("**********joinedGameRoom");
		SFSObject param = new SFSObject();
		param.PutUtfString ("idUser", sfsGame.idActualUser);
		param.PutUtfString ("idGame", sfsGame.idGame);
		sfm.sendSFSMessage ("getAhorcadoRequest", param, null);
	}

	public void gamesUserListResponse (SFSObject obj)
	{
	}

	/// <summary>
	/// Rebuilds the screen from a full game snapshot, so it serves both start and reload. The order
	/// is: reset lists and tiles, replay past guesses onto the keyboard, wrap and draw the phrase,
	/// then figures, winner, scores and the round-end panel. Scores are mapped by slot:
	/// gamePointsUser1 belongs to whoever is idUser1.
	/// </summary>
	public void getUserGameResponse (SFSObject datosPartida) {
		partidaTerminada = false;
		ganas = false;
		bloqueado = false;
		// A reload draws the phrase afresh: the tiles, guesses and keys of an earlier load go first.
		letrasFrase = new ArrayList ();
		letrasOk = new ArrayList ();
		letrasError = new ArrayList ();
		for (int i = panelFrase.transform.childCount - 1; i >= 0; i--) {
			DestroyImmediate (panelFrase.transform.GetChild (i).gameObject);
		}
		letters = datosPartida.GetSFSArray ("letters");

		Debug.Log ("----------------------------------------- getUserGameResponse");
		Debug.Log ("----partida ID: " + sfsGame.idGame);
		//PARTE DE LA FRASE Y LAS LETRAS 
		Debug.Log ("----partida userID " + sfsGame.idActualUser + " username " + sfsGame.nameActualUser);
		Debug.Log ("----partida rivalID " + sfsGame.idRivalUser + " rivalname " + sfsGame.nameRivalUser);
		Debug.Log ("----idUser1 " + datosPartida.GetUtfString ("idUser1"));

		Debug.Log ("----turn " + datosPartida.GetUtfString ("turn") + "  current userid " + sfsGame.idActualUser);
		Debug.Log ("----status " + datosPartida.GetUtfString ("status"));

		Debug.Log ("----frase length " + datosPartida.GetInt ("phraseLength"));
		Debug.Log ("----phraseComplete " + datosPartida.GetUtfString ("phraseComplete"));
		Debug.Log ("----phraseNormalized " + datosPartida.GetUtfString ("phraseNormalized"));
		Debug.Log ("----category " + datosPartida.GetUtfString ("category"));
		Debug.Log ("----letters " + letters + "   " + letters.Size());
		Debug.Log ("--------------------errorsUser " + datosPartida.GetInt ("errorsUser"));
		Debug.Log ("--------------------errorsRival " + datosPartida.GetInt ("errorsRival"));
		Debug.Log ("----rivalInGame " + datosPartida.GetBool ("rivalInGame"));
		Debug.Log ("----rivalConnected " + datosPartida.GetBool ("rivalConnected"));
		Debug.Log ("----rivalInOtherGame " + datosPartida.GetBool ("rivalInOtherGame"));

		idTurno = datosPartida.GetUtfString ("turn");
		idUser1 = datosPartida.GetUtfString ("idUser1");
		pasarTurno = datosPartida.GetBool ("pasarTurno");
		errorsUser1 = datosPartida.GetInt ("errorsUser");
		errorsUser2 = datosPartida.GetInt ("errorsRival");

		if (datosPartida.GetBool ("sendNotification")) {
			logAnalyticsEventSEND_NOTIFICATION ();
		}

		//lógica letras frase
		resetTeclado ();
		// Replays every past guess in order, sorts it into letrasOk or letrasError, and colours
		// its key. Entries whose letter is "_" are skipped entirely.
		for (int i = 0, count = letters.Size(); i < count; i++){
			if (letters.GetSFSObject (i).GetUtfString ("letter") != "_") {
				if (letters.GetSFSObject (i).GetBool ("success")) {
					letrasOk.Add (letters.GetSFSObject (i).GetUtfString ("letter"));
				} else {
					letrasError.Add (letters.GetSFSObject (i).GetUtfString ("letter"));
				}
				refreshTeclado ((SFSObject) letters.GetSFSObject (i));
			}
		}

		frase = datosPartida.GetUtfString ("phraseComplete");
		fraseNormalizada = datosPartida.GetUtfString ("phraseNormalized");
		// Commas and dots are dropped and hyphens become word separators. For example,
		// "buenos_dias,-amigo" becomes "buenos_dias_amigo" and splits into three words.
		fraseNormalizada = fraseNormalizada.Replace (",", string.Empty);
		fraseNormalizada = fraseNormalizada.Replace (".", string.Empty);
		fraseNormalizada = fraseNormalizada.Replace ("-", "_");
		palabras = fraseNormalizada.Split ('_');

		//dibujar la frase
		frasePartidaFilas = new string[] {
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty
		};
		// Rows restart at 0 and the count at 1, since the first word always opens row 0.
		fila = 0;
		numLineas = 1;
		palabrasLength = palabras.Length;

		for (int i = 0; i < palabrasLength; i++) {
			// A word longer than 11 characters fails both checks: it moves on to a fresh row,
			// which is counted, but the word is not written into it.
			if ((frasePartidaFilas [fila].Length > 0 ? frasePartidaFilas [fila].Length + 1 : 0) + palabras [i].Length > numMaxLetrasFila) {
				fila++;
				numLineas++;
			}

			if (frasePartidaFilas [fila].Length + palabras [i].Length <= numMaxLetrasFila) {

				// Word wrapping: a word that would push the current row past numMaxLetrasFila (11)
				// characters starts a new row. Example: "la casa grande" gives "la casa" (7) and
				// then "grande" (6), because 7 + 1 + 6 = 14 > 11. The check above counts the
				// space the new word would add, so "la casa" (7) and "roja" (4) make two rows.
				if (frasePartidaFilas [fila].Length > 0) {
					frasePartidaFilas [fila] = frasePartidaFilas [fila] + " " + palabras [i];
				} else {
					frasePartidaFilas [fila] = palabras [i];
				}
			}

			Debug.Log ("FRASE FILA " + fila + " = " + frasePartidaFilas [fila]);
		}

		//==================
		fraseNormalizadaLength = fraseNormalizada.Length;
		//PARA GENERAR FRASE
		for (int i = 0; i < fraseNormalizadaLength; i++){
			if (fraseNormalizada[i].ToString () != "_") {
				// Keeps each character once, lower-cased. For "casa_azul" this gives c, a, s, z,
				// u, l.
				if (letrasFrase.IndexOf (fraseNormalizada [i].ToString().ToLower()) == -1) {
					letrasFrase.Add (fraseNormalizada [i].ToString().ToLower());
				}
			}
		}
		//==================

		GameObject.Find ("TemaFrase").GetComponent<Text> ().text = datosPartida.GetUtfString ("category").ToUpper();
		// The keyboard is only dimmed when it is not this user's turn. When it is, resetTeclado
		// and refreshTeclado above have already refreshed it.
		if (idTurno != sfsGame.idActualUser) {
			cambiarOpacidadTeclado ();
		}


		// The pass button is lit and clickable only when the server offers a pass and the turn is
		// this user's; otherwise it shows the off sprite and ignores clicks.
		if (pasarTurno && idTurno == sfsGame.idActualUser) {
			botonPasarTurno.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/btn-PasarTurno-on");
			botonPasarTurno.GetComponent<Button> ().interactable = true;
		} else {
			botonPasarTurno.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/btn-PasarTurno-off");
			botonPasarTurno.GetComponent<Button> ().interactable = false;
		}
			
		refreshVidasAhorcadoNEW ();
		// printFrase needs frasePartidaFilas, numLineas and letrasOk as set above. It adds tiles
		// to a panel that was emptied at the top of this method.
		printFrase ();

		cfg.refreshInfoRival (datosPartida.GetBool ("rivalConnected"), datosPartida.GetBool ("rivalInGame"));
			
		idUserWin = datosPartida.GetUtfString ("idWinner");
		// "-1" means no winner. Any other id ends the game only if it matches one of the two
		// players in this session.
		if (idUserWin != "-1") {
			if (idUserWin == sfsGame.idActualUser || idUserWin == sfsGame.idRivalUser) {
				bloqueado = true;
				partidaTerminada = true;
			} 
		}

		// Final scores go to the end-screen labels. When this user is idUser1, gamePointsUser1 is
		// shown as theirs; otherwise the two are swapped.
		if (partidaTerminada) {
			if (datosPartida.GetUtfString ("idUser1") == sfsGame.idActualUser) {
				puntuacionUserFinPartida.GetComponent<Text> ().text = sfsGame.nameActualUser + ": " + datosPartida.GetInt ("gamePointsUser1");
				puntuacionRivalFinPartida.GetComponent<Text> ().text = sfsGame.nameRivalUser + ": " + datosPartida.GetInt ("gamePointsUser2");
			} else {
				puntuacionUserFinPartida.GetComponent<Text> ().text = sfsGame.nameActualUser + ": " + datosPartida.GetInt ("gamePointsUser2");
				puntuacionRivalFinPartida.GetComponent<Text> ().text = sfsGame.nameRivalUser + ": " + datosPartida.GetInt ("gamePointsUser1");

			}

		}

		if (datosPartida.GetUtfString ("idUser1") == sfsGame.idActualUser) {
			puntuacionUser.GetComponent<Text> ().text = datosPartida.GetInt ("gamePointsUser1") + "";
			puntuacionRival.GetComponent<Text> ().text = datosPartida.GetInt ("gamePointsUser2") + "";
		} else {
			puntuacionUser.GetComponent<Text> ().text = datosPartida.GetInt ("gamePointsUser2") + "";
			puntuacionRival.GetComponent<Text> ().text = datosPartida.GetInt ("gamePointsUser1") + "";
		}

		//info siguiente ronda
		if (!partidaTerminada && datosPartida.GetBool ("seeRoundEnd")) {
			// This block runs on reload only when the server asks to show the last round and the
			// game is still running. The chained assignment below also replaces frase with the
			// previous phrase, with underscores shown as spaces.
			panelSiguienteRonda.SetActive(true);
			textoHasGanadoSiguienteRonda.SetActive (false);
			textoHasPerdidoSiguienteRonda.SetActive (false);

			if (datosPartida.GetUtfString ("lastRoundWinner").Equals(sfsGame.idActualUser)) {
				textoHasGanadoSiguienteRonda.SetActive(true);
			}
			else {
				textoHasPerdidoSiguienteRonda.SetActive(true);
			}
			fraseResueltaSiguienteRonda.GetComponent<Text>().text = frase = datosPartida.GetUtfString ("previusPhrase").Replace("_"," ").ToUpper();
			if (datosPartida.GetUtfString ("idUser1") == sfsGame.idActualUser) {
				puntuacionUserSiguienteRonda.GetComponent<Text> ().text = sfsGame.nameActualUser + ": " + datosPartida.GetInt ("gamePointsUser1").ToString();
				puntuacionRivalSiguienteRonda.GetComponent<Text> ().text = sfsGame.nameRivalUser + ": " + datosPartida.GetInt ("gamePointsUser2").ToString();
			} else {
				puntuacionUserSiguienteRonda.GetComponent<Text> ().text = sfsGame.nameActualUser + ": " + datosPartida.GetInt ("gamePointsUser2").ToString();
				puntuacionRivalSiguienteRonda.GetComponent<Text> ().text = sfsGame.nameRivalUser + ": " + datosPartida.GetInt ("gamePointsUser1").ToString();
			}
			GameObject.Find ("BgFinRonda").GetComponent<Animation>().Play();
		}

		showInfoRivalStausConnexion(datosPartida.GetBool ("rivalConnected"), datosPartida.GetBool ("rivalInOtherGame"), partidaTerminada);


		// Hides the loading panel half a second later, calling hideCargando by name, which then
		// opens the end screen if this snapshot showed a finished game.
		setTimer(0.5f, "hideCargando");
	}

	/// <summary>
	/// Ends the loading state; for a finished game it goes straight to the end screen.
	/// </summary>
	public void hideCargando () {
		panelCargando.SetActive (false);
		if (partidaTerminada) {
			mostrarFinPartida ();
		}
	}

	/// <summary>
	/// Asks the server to pass the turn to the rival, filling the shared param field with the
	/// mover, the rival and the game id.
	/// </summary>
	public void pasarTurnoRequest() {
		param = new SFSObject ();
		param.PutUtfString ("idUserMove", sfsGame.idActualUser);
		param.PutUtfString ("idUser2", sfsGame.idRivalUser);
		param.PutUtfString ("idGame", sfsGame.idGame);
		sfm.sendSFSMessage ("pasarTurnoRequest", param, null);
	}

	/// <summary>
	/// Applies a pass: takes the new turn, re-tints the keyboard, disables the pass button and
	/// relights the figures for the new turn holder. Input is unlocked only if the turn came back
	/// to this user; otherwise bloqueado keeps its value.
	/// </summary>
	public void pasarTurnoResponse(SFSObject movimiento) {
		idTurno = movimiento.GetUtfString ("turn");
		cambiarOpacidadTeclado ();
		botonPasarTurno.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/btn-PasarTurno-off");
		botonPasarTurno.GetComponent<Button> ().interactable = false;
		refreshVidasAhorcadoNEW ();
		if (idTurno == sfsGame.idActualUser) {
			bloqueado = false;
		}
	}

	//SE ENVIA EL MOVIMIENTO
	public void enviarMovimiento(string letra) {
		// Sends one letter guess from this user against the rival in the current game, then locks
		// input and resets timerGame. Nothing here checks the turn; the caller decides when a
		// guess may be sent.
		Debug.Log ("::::::::::::::::::::::::::::::: ENVIAR MOVIMIENTO ::::::::::::::::::::::::::");

		Debug.Log ("////////////////////////////////////////////////// moveAhorcadoRequest");
		Debug.Log ("// win " + ganas);


		param = new SFSObject ();
		param.PutUtfString ("idUserMove", sfsGame.idActualUser);
		param.PutUtfString ("idUser2", sfsGame.idRivalUser);
		param.PutUtfString ("idGame", sfsGame.idGame);
		param.PutUtfString ("letter", letra);
		sfm.sendSFSMessage ("moveAhorcadoRequest", param, null);
		// Locked until moveResponse, so a second tap sends no second letter.
		bloqueado = true;
		timerGame = 0f;
	}

	/// <summary>
	/// Applies one move from the server and updates turn, winner, pass flag and error counts. When
	/// newRound is set, it also shows the round result and rebuilds the board for the next phrase
	/// from the newRound fields, then resets the figures and scores for that round.
	/// </summary>
	public void moveResponse (SFSObject movimiento) {
		panelNoEsTuTurno.SetActive (false);
		letters = movimiento.GetSFSArray ("letters");
		Debug.Log ("*****************************************************************moveResponse");
		Debug.Log ("--------------------idGame " + movimiento.GetInt ("idGame"));
		Debug.Log ("--------------------userMove " + movimiento.GetUtfString ("userMove"));
		Debug.Log ("--------------------turn " + movimiento.GetUtfString ("turn"));
		Debug.Log ("--------------------idUserWin " + movimiento.GetUtfString ("idUserWin"));
		Debug.Log ("--------------------idUserLose " + movimiento.GetUtfString ("idUserLose"));
		Debug.Log ("--------------------idUser1 " + movimiento.GetUtfString ("idUser1"));
		Debug.Log ("--------------------success " + movimiento.GetBool ("success"));
		Debug.Log ("--------------------repeated " + movimiento.GetBool ("repeated"));

		Debug.Log ("--------------------errorsUser1 " + movimiento.GetInt ("errorsUser1"));
		Debug.Log ("--------------------errorsUser2 " + movimiento.GetInt ("errorsUser2"));

		Debug.Log ("--------------------phraseLength " + movimiento.GetInt ("phraseLength"));
		Debug.Log ("--------------------category " + movimiento.GetUtfString ("category"));
		Debug.Log ("--------------------bloqueado???? " + bloqueado);

		Debug.Log ("--------------------newRound " + movimiento.GetBool ("newRound"));
		Debug.Log ("--------------------newRoundPhraseLength " + movimiento.GetInt ("newRoundPhraseLength"));
		Debug.Log ("--------------------newRoundCategory " + movimiento.GetUtfString ("newRoundCategory"));
		Debug.Log ("--------------------lastRoundWinner " + movimiento.GetUtfString ("lastRoundWinner"));

		Debug.Log ("--------------------gamePointsUser1 " + movimiento.GetInt ("gamePointsUser1"));
		Debug.Log ("--------------------gamePointsUser2 " + movimiento.GetInt ("gamePointsUser2"));


		idTurno = movimiento.GetUtfString ("turn");
		idUserWin = movimiento.GetUtfString ("idUserWin");
		idUser1 = movimiento.GetUtfString ("idUser1");
		pasarTurno = movimiento.GetBool ("pasarTurno");
		// For example, if this user is not idUser1 and the server sends errorsUser1 = 2 and
		// errorsUser2 = 4, this user gets 4 and the rival 2.
		if (movimiento.GetUtfString ("idUser1") == sfsGame.idActualUser) {
			errorsUser1 = movimiento.GetInt ("errorsUser1");
			errorsUser2 = movimiento.GetInt ("errorsUser2");
		} else {
			errorsUser1 = movimiento.GetInt ("errorsUser2");
			errorsUser2 = movimiento.GetInt ("errorsUser1");
		}


		if (pasarTurno && idTurno == sfsGame.idActualUser) {
			botonPasarTurno.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/btn-PasarTurno-on");
			botonPasarTurno.GetComponent<Button> ().interactable = true;
		} else {
			botonPasarTurno.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/btn-PasarTurno-off");
			botonPasarTurno.GetComponent<Button> ().interactable = false;
		}
		// Locks first and unlocks below only if the new turn is this user's, so the rival's turn
		// always ends locked.
		bloqueado = true;

		//********* lógica para letras frase
		//primero pintamos la letra en el teclado
		refreshTeclado ((SFSObject) letters.GetSFSObject (letters.Size () - 1));
		// The move just made is the last entry of letters. refreshTeclado colours its key and
		// re-tints the keyboard for the new turn; on a hit the letter is added to letrasOk before
		// refreshFrase, which reveals only letters found there.
		if (movimiento.GetBool ("success")) {
			string letraSuccess = letters.GetSFSObject (letters.Size () - 1).GetUtfString ("letter");
			letrasOk.Add (letraSuccess);
			refreshFrase (letraSuccess);
		}

		refreshVidasAhorcadoNEW ();

		if (idTurno == sfsGame.idActualUser) {
			bloqueado = false;
		}

		//logica info siguiente ronda
		if (movimiento.GetBool ("newRound")) {
			// The round is over: the result panel is shown first, and then the board is rebuilt
			// for the next phrase.
			panelSiguienteRonda.SetActive(true);

			textoHasGanadoSiguienteRonda.SetActive (false);
			textoHasPerdidoSiguienteRonda.SetActive (false);
			if (movimiento.GetUtfString ("lastRoundWinner").Equals(sfsGame.idActualUser)) {
				textoHasGanadoSiguienteRonda.SetActive(true);
			}
			else {
				textoHasPerdidoSiguienteRonda.SetActive(true);
			}

			// fraseNormalizada still holds the finished round's phrase at this point, so this must
			// run before it is replaced below.
			fraseResueltaSiguienteRonda.GetComponent<Text>().text = fraseNormalizada.Replace("_"," ").ToUpper();
			GameObject.Find ("BgFinRonda").GetComponent<Animation>().Play();

			//==================================
			//==========NEW ROUND===============
			//reset estado
			for (int i = panelFrase.transform.childCount - 1; i >= 0; i--) {
				DestroyImmediate (panelFrase.transform.GetChild (i).gameObject);
			}
			// Resets the panel's position and scale; printFrase sets its size and position again
			// further down.
			panelFrase.transform.localPosition = new Vector3 (17f, 0f, 0f);
			panelFrase.transform.localScale = new Vector3 (1f, 1f, 1f);

			// Guess lists from the old round are dropped, so printFrase shows only the letters that
			// newRoundLetters gives below.
			letrasFrase = new ArrayList ();
			letrasOk = new ArrayList ();
			letrasError = new ArrayList ();


			//Letters y frase de la nueva ronda
			letters = movimiento.GetSFSArray ("newRoundLetters");
			Debug.Log (movimiento.GetUtfString("newRoundPhrase"));
			resetTeclado ();
			// Unlike the snapshot replay, this loop adds only hits to letrasOk, records no misses
			// and does not skip "_" entries.
			for (int i = 0; i < letters.Size (); i++) {
				if (letters.GetSFSObject (i).GetBool ("success")) {
					letrasOk.Add (letters.GetSFSObject (i).GetUtfString ("letter"));
				}
				refreshTeclado ((SFSObject) letters.GetSFSObject (i));
			}

			// Same normalization and word wrap as in getUserGameResponse, applied to the new
			// phrase; printFrase then draws it onto the emptied panel.
			frase = movimiento.GetUtfString ("newRoundPhrase");
			fraseNormalizada = movimiento.GetUtfString ("newRoundPhraseNormalized");
			fraseNormalizada = fraseNormalizada.Replace (",", "");
			fraseNormalizada = fraseNormalizada.Replace (".", "");
			fraseNormalizada = fraseNormalizada.Replace ("-", "_");
			palabras = fraseNormalizada.Split ('_');

			frasePartidaFilas = new string[] {
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty
			};
			fila = 0;
			numLineas = 1;
			palabrasLength = palabras.Length;
			for (int i = 0; i < palabrasLength; i++) {
				if ((frasePartidaFilas [fila].Length > 0 ? frasePartidaFilas [fila].Length + 1 : 0) + palabras [i].Length > numMaxLetrasFila) {
					fila++;
					numLineas++;
				}

				if (frasePartidaFilas [fila].Length + palabras [i].Length <= numMaxLetrasFila) {

					if (frasePartidaFilas [fila].Length > 0) {
						frasePartidaFilas [fila] = frasePartidaFilas [fila] + " " + palabras [i];
					} else {
						frasePartidaFilas [fila] = palabras [i];
					}
				}

				Debug.Log ("FRASE FILA " + fila + " = " + frasePartidaFilas [fila]);
			}
			fraseNormalizadaLength = fraseNormalizada.Length;
			//PARA GENERAR FRASE
			for (int i = 0; i < fraseNormalizadaLength; i++){
				if (fraseNormalizada[i].ToString () != "_") {
					if (letrasFrase.IndexOf (fraseNormalizada [i].ToString().ToLower()) == -1) {
						letrasFrase.Add (fraseNormalizada [i].ToString().ToLower());
					}
				}
			}
			//PINTAR FRASE
			printFrase();

			//errores
			errorsUser1 = 0;
			errorsUser2 = 0;
			// Both figures start empty for the new round: the counts go to zero and every part is
			// cleared, because refreshVidasAhorcadoNEW only ever adds parts.
			resetVidasAhorcado();


			//marcadores
			if (movimiento.GetUtfString ("idUser1") == sfsGame.idActualUser) {
				// This user is idUser1 here, so the User1 points are theirs on both the in-game
				// labels and the round panel labels.
				puntuacionUser.GetComponent<Text> ().text =  movimiento.GetInt ("gamePointsUser1") + "";
				puntuacionRival.GetComponent<Text> ().text = movimiento.GetInt ("gamePointsUser2") + "";
				puntuacionUserSiguienteRonda.GetComponent<Text> ().text = sfsGame.nameActualUser + ": " + movimiento.GetInt ("gamePointsUser1").ToString();
				puntuacionRivalSiguienteRonda.GetComponent<Text> ().text = sfsGame.nameRivalUser + ": " + movimiento.GetInt ("gamePointsUser2").ToString();
			} else {
				puntuacionUser.GetComponent<Text> ().text = movimiento.GetInt ("gamePointsUser2") + "";
				puntuacionRival.GetComponent<Text> ().text = movimiento.GetInt ("gamePointsUser1") + "";
				puntuacionUserSiguienteRonda.GetComponent<Text> ().text = sfsGame.nameActualUser + ": " + movimiento.GetInt ("gamePointsUser2").ToString();
				puntuacionRivalSiguienteRonda.GetComponent<Text> ().text = sfsGame.nameRivalUser + ": " + movimiento.GetInt ("gamePointsUser1").ToString();
			}

			//tema frase
			GameObject.Find ("TemaFrase").GetComponent<Text> ().text = movimiento.GetUtfString ("newRoundCategory").ToUpper ();
			//==================================
			//==================================
		}//fin logica info siguiente ronda
	}

	/// <summary>
	/// Closes the round panel and clears both result texts, so the next round end starts with
	/// neither shown.
	/// </summary>
	public void clickNextRound() {
		textoHasGanadoSiguienteRonda.SetActive (false);
		textoHasPerdidoSiguienteRonda.SetActive (false);
		panelSiguienteRonda.SetActive(false);
	}

	/// <summary>
	/// Handles the end of the game. It clears both cached game lists, locks input, sets the winner,
	/// error counts and final scores by slot, applies the final move like moveResponse, and opens
	/// the end screen one second later by name.
	/// </summary>
	public void gameEND (SFSObject obj) {
		Debug.Log ("PARTIDA TERMINADA");
		Debug.Log ("----idUserWin " + obj.GetUtfString ("idUserWin"));
		logAnalyticsEventUSERACTION ("TERMINA_" + getGameNameById ());
		sfsGame.listadoPartidas = null;
		sfsGame.listadoPartidasAhorcado = null;

		bloqueado = true;
		partidaTerminada = true;

		idUserWin = obj.GetUtfString ("idUserWin");

		//marcadores
		if (obj.GetUtfString ("idUser1") == sfsGame.idActualUser) {
			errorsUser1 = obj.GetInt ("errorsUser1");
			errorsUser2 = obj.GetInt ("errorsUser2");
			puntuacionUserFinPartida.GetComponent<Text> ().text = sfsGame.nameActualUser + ": " + obj.GetInt ("gamePointsUser1");
			puntuacionRivalFinPartida.GetComponent<Text> ().text = sfsGame.nameRivalUser + ": " + obj.GetInt ("gamePointsUser2");
		} else {
			errorsUser1 = obj.GetInt ("errorsUser2");
			errorsUser2 = obj.GetInt ("errorsUser1");
			puntuacionUserFinPartida.GetComponent<Text> ().text = sfsGame.nameActualUser + ": " + obj.GetInt ("gamePointsUser2");
			puntuacionRivalFinPartida.GetComponent<Text> ().text = sfsGame.nameRivalUser + ": " + obj.GetInt ("gamePointsUser1");
		}

		//refrescar letraFrase si la letra era correcta
		letters = obj.GetSFSArray ("letters");
		// As in moveResponse, the final move is the last entry of letters.
		refreshTeclado ((SFSObject) letters.GetSFSObject (letters.Size () - 1));
		if (obj.GetBool ("success")) {
			string letraSuccess = letters.GetSFSObject (letters.Size () - 1).GetUtfString ("letter");
			// As in moveResponse, the letter goes to letrasOk so refreshFrase shows its tiles.
			letrasOk.Add (letraSuccess);
			refreshFrase (letraSuccess);
		}

		//mostrar fin del juego
		refreshVidasAhorcadoNEW ();
		setTimer (1f, "mostrarFinPartida");
	}

	//--------------------------
	//sobreescribir en cada clase que herede de GameManager
	protected override void userConnexion (SFSObject datosConexion) {
		// Reacts only to connection changes of the rival; any other id is ignored. In realTime
		// mode a rival disconnect counts as a win by abandonment for this user, shown after one
		// second; in any other mode only the rival status changes.
		Debug.Log ("-------------- USER CONEXION -------------------");
		if (datosConexion.GetUtfString ("idUser") == sfsGame.idRivalUser) {
			if (datosConexion.GetBool ("connected")) {
				cfg.refreshInfoRival (true, false);
			} else {
				if (sfsGame.gameMode == "realTime") {
					Debug.Log ("USUARIO WEB DESCONECTADO");
					Debug.Log ("HAS GANADO POR ABANDONO");

					idUserWin = sfsGame.idActualUser;
					rivalOut = true;
					bloqueado = partidaTerminada = true;
					setTimer (1f, "mostrarFinPartida");
				}
				cfg.refreshInfoRival (false, false);
			}
		}
	}

	//inGame: true si el usuario ha entrado en la partida
	//datosConexion: idGame y connected
	private void inGame(SFSObject datosConexion) {
		// Shows a short notice when the rival enters or leaves the game. If PanelInfoRIG is
		// already active, the notice panel is hidden instead. Nothing changes once the game has
		// ended.
		Debug.Log ("--------------------------------------- IN GAME ----------------------------------------");
		Debug.Log ("---------------------------datosConexion.GetBool (connected) " + datosConexion.GetBool ("connected"));
		Debug.Log ("---------------------------datosConexion.GetUtfString (idGame) " + datosConexion.GetUtfString ("idGame"));
		bool mostrarNotificacion = true;
		if (PanelInfoRIG.activeInHierarchy) {
			Debug.Log ("PANEL INFO AVISANDO ACTIVO");
			endPuntosSuspensivos = true;
			mostrarNotificacion = false;
		}

		if (!partidaTerminada) {
			cfg.refreshInfoRival (true, datosConexion.GetBool ("connected"));
			// Rival name with its first letter upper-cased, so "rival" becomes "Rival".
			string rivalName = sfsGame.nameRivalUser[0].ToString ().ToUpper () + sfsGame.nameRivalUser.Substring (1);
			if (!datosConexion.GetBool ("connected")) {
				if (mostrarNotificacion) {
					panelNotificaciones.SetActive (false);
					panelNotificaciones.SetActive (true);
					panelNotificaciones.GetComponentInChildren<Text> ().text = rivalName + " ha salido de la partida";
				} else {
					panelNotificaciones.SetActive (false);
				}
			} else {
				if (mostrarNotificacion) {
					panelNotificaciones.SetActive (false);
					panelNotificaciones.SetActive (true);
					panelNotificaciones.GetComponentInChildren<Text> ().text = rivalName + " ha entrado en la partida";
				} else {
					panelNotificaciones.SetActive (false);
				}
			}

			// The animation plays and the panel fades to full alpha even when the notice was
			// hidden above.
			animacionNotification.Play ();
			panelNotificaciones.GetComponent<Image> ().CrossFadeAlpha (1f, 1f, false);
		}

	}

	//rivalLeave: true si el usuario ha ABANDONADO la partida
	//obj: idGame --> Id de la partida de la que el usuario se marcha
	public void rivalLeave(SFSObject obj) {
		// The rival is marked disconnected in every case. The win by abandonment applies only
		// while the game runs and only if the message's numeric idGame, turned into a string,
		// equals the current game id.
		sfsGame.isRivalConnected = false;
		if (!partidaTerminada) {
			if (obj.GetInt ("idGame").ToString () == sfsGame.idGame) {
				//HAS GANADO
				Debug.Log ("EL RIVAL SE HA IDO");
				Debug.Log ("USUARIO WEB DESCONECTADO");
				Debug.Log ("HAS GANADO POR ABANDONO");

				idUserWin = sfsGame.idActualUser;
				rivalOut = true;
				bloqueado = partidaTerminada = true;
				setTimer (1f, "mostrarFinPartida");
				cfg.refreshInfoRival (false, false);
			}
		}
	}
	//--------------------------

	//--------------------------
	//Eventos cliente
	public void errorTurn(){
		Debug.Log ("ERROR DE TURNO");
	}
	//--------------------------
	//--------------------------
	//Eventos del servidor
	protected void gameRoomJoin () {
		Application.LoadLevel (sfsGame.lastLobbyScene);
	}

	protected void gameRoomExit (string userName) {
		Debug.Log ("gameRoomExit");
	}

	//=======================================
	//Para mostrar la pantalla de fin de juego
	public void mostrarFinPartida() {
		// Opens the end screen with the solved phrase, underscores shown as spaces. Exactly one of
		// three texts is shown: win, win because the rival left (rivalOut), or loss. Any winner id
		// other than this user's counts as a loss.
		Debug.Log ("FIN PARTIDA");

		scriptInfoPartida.gameObject.SetActive (true);
		scriptInfoPartida.panelFinJuego.SetActive(true);
		Debug.Log("scriptInfoPartida.panelFinJuego.name "+ scriptInfoPartida.panelFinJuego.name);
		GameObject.Find("FraseResuelta").GetComponent<Text>().text = fraseNormalizada.Replace("_"," ").ToUpper();
		GameObject.Find ("BgFinJuego").GetComponent<Animation>().Play();

		//mensaje resultado
		if (idUserWin == sfsGame.idActualUser) {
			Debug.Log ("GANAS");
			if (rivalOut) {
				scriptInfoPartida.textoHasGanado.SetActive (false);
				scriptInfoPartida.textoHasPerdido.SetActive (false);
				scriptInfoPartida.textoRivalDesconectado.SetActive (true);				
				Debug.Log("scriptInfoPartida.textoRivalDesconectado.name " + scriptInfoPartida.textoRivalDesconectado.name );
			} else {
				scriptInfoPartida.textoRivalDesconectado.SetActive (false);
				scriptInfoPartida.textoHasPerdido.SetActive (false);
				scriptInfoPartida.textoHasGanado.SetActive (true);				
				Debug.Log("scriptInfoPartida.textoHasGanado.name " + scriptInfoPartida.textoHasGanado.name );
			}

		} else {
			Debug.Log ("PIERDES");
			scriptInfoPartida.textoHasGanado.SetActive (false);
			scriptInfoPartida.textoRivalDesconectado.SetActive (false);
			scriptInfoPartida.textoHasPerdido.SetActive (true);
			Debug.Log("scriptInfoPartida.textoHasPerdido.name " + scriptInfoPartida.textoHasPerdido.name );		
		}
	}

	/// <summary>
	/// Sizes and places the phrase panel from the heights of the layout around it, then creates one
	/// tile for each non-space character of each wrapped row. Tiles for letters already guessed get
	/// the letter face, and the rest keep the prefab's sprite. It only adds tiles; both calls in
	/// this class empty the panel first.
	/// </summary>
	public void printFrase(){
		index = 0;

		// The panel height is what is left of PanelContenedor after the info bar, the score bar
		// and a further 465 units.
		heightPanelFrase = GameObject.Find ("PanelContenedor").GetComponent<RectTransform>().rect.height - 465 - GameObject.Find ("PanelInfoRival").GetComponent<RectTransform>().rect.height - GameObject.Find ("Marcadores").GetComponent<RectTransform>().rect.height;
		Debug.Log ("++++++++ heightPanelFrase "+heightPanelFrase);
		pos_y_panel_frase = 0 - margin_letras_y/2 - GameObject.Find ("PanelInfoRival").GetComponent<RectTransform>().rect.height - GameObject.Find ("Marcadores").GetComponent<RectTransform>().rect.height - heightPanelFrase/2;
		Debug.Log ("++++++++ GameObject.Find(PanelContenedor).GetComponent<RectTransform> ().rect.height   "+GameObject.Find ("PanelContenedor").GetComponent<RectTransform>().rect.height);
		Debug.Log ("++++++++ pos_y_panel_frase "+pos_y_panel_frase);

		RectTransform r = panelFrase.GetComponent<RectTransform>();
		r.sizeDelta = new Vector2 (r.rect.width, heightPanelFrase);
		Debug.Log ("++++++++ panelFrase.GetComponent<RectTransform> ().rect.height "+r.rect.height);
		r.localScale = new Vector3 (1f, 1f, 1f);
		r.anchoredPosition.Set(0, pos_y_panel_frase);
		Debug.Log ("LOCAL POSITION PANEL FRASE "+panelFrase.transform.localPosition.y);
		r.localPosition = new Vector3 (1f, 682.5f + pos_y_panel_frase, 1f);
		Debug.Log ("++++++++ r.anchoredPosition.y "+r.anchoredPosition.y);
		Debug.Log ("++++++++ r.localPosition.y "+r.localPosition.y);
		Debug.Log ("++++++++ panelFrase.transform.localPosition.y "+panelFrase.transform.localPosition.y);

		// Height of all rows: with 2 rows it is (71 + 60) × 1 + 71 = 202, and with 1 row just 71.
		// pos_y_frase is half of that by integer division, so 101 or 35.
		heightFrase = (heightLetrasFrase + margin_letras_y) * (numLineas-1) + heightLetrasFrase;
		if (numLineas == 1) {
			heightFrase = heightLetrasFrase * numLineas;
		}
		pos_y_frase = heightFrase / 2;
		Debug.Log("*-*-*-*-*-*-*-* margin_letras_y " + margin_letras_y + "  numLineas " + numLineas);
		Debug.Log (" -----  pos_y_frase " + pos_y_frase + "  // heightLetrasFrase "+ heightLetrasFrase +" --- heightPanelFrase "+heightPanelFrase + " -- heightFrase " + heightFrase + "   --   ");

		// Starts one step above the top because the loop subtracts a step before placing each row.
		// Row 0 is then set to pos_y_frase and each later row lies 131 lower, so 2 rows sit at 101
		// and −30.
		float pos_y = pos_y_frase - (heightLetrasFrase + margin_letras_y);

		if (numLineas > 0) {
			for (int j = 0; j < numLineas; j++) {
				fila = j;

				fraseCortada = frasePartidaFilas [fila].ToCharArray ();
				// Spaces count as slots in the row width. "la casa" is 7 × 67 = 469 wide, which
				// leaves a side margin of (668 − 469) / 2 = 99.
				anchoFila = frasePartidaFilas [fila].Length * (widthLetrasFrase + margin_letras_x);
				marginLateralFila = (668 - anchoFila) / 2;
				fraseCortadaLength = fraseCortada.Length;
				pos_y -= (heightLetrasFrase + margin_letras_y);
				Debug.Log ("#######----------------  pos_y " + pos_y);
				if(fila == 0){
					pos_y = pos_y_frase;
				}
				if (numLineas == 1) {
					pos_y = pos_y_frase;
				}

				Debug.Log ("******-**********-* FILA: "+ fila + " marginLateralFila "+marginLateralFila + "  anchoFila "+ anchoFila);
				Debug.Log ("#######----------------  pos_y "+pos_y);
				for (int i = 0; i < fraseCortadaLength; i++) {
					

					if (fraseCortada [i].ToString () != " ") {
						// x runs from the row's left margin, shifted by 334 (half of 668) and by
						// half a slot (33). For "la casa" the first tile lands at 99 − 334 + 33 =
						// −202 and the seventh at 200.
						float pos_x = marginLateralFila + (widthLetrasFrase + margin_letras_x) * i - 334 + (widthLetrasFrase + margin_letras_x) / 2;
						Transform letraFrase = Instantiate (prefabLetraFrase);
						// The tile name carries its character exactly as written in the row;
						// refreshFrase finds tiles by this name.
						letraFrase.name = "LetraFrase_" + fraseCortada [i].ToString ();
						letraFrase.transform.SetParent (GameObject.Find ("PanelFrase").transform);
						letraFrase.localScale = new Vector3 (1f, 1f, 1f);

						letraFrase.localPosition = new Vector3 (pos_x, pos_y, 0f);
						Debug.Log ("#######--------------- " +fraseCortada[i].ToString() + "  letraFrase.transform.localPosition.x "+letraFrase.transform.localPosition.x+ "   --  letraFrase.transform.localPosition.y "+letraFrase.transform.localPosition.y);

						// mostrar frase normal si la letra es correcta
						index_letrasOk = letrasOk.IndexOf (fraseCortada [i].ToString ().ToLower ());
						// The lookup lower-cases the phrase character, so a tile counts as guessed
						// only if letrasOk holds that letter in lower case.
						if (index_letrasOk != -1) {
							Debug.Log ("LETRA OK " + fraseCortada [i].ToString ());
							string nombreLetra = fraseCortada [i].ToString ();
							// Sprite files are named letra_<letter>_frase, with enye standing for
							// ñ.
							if (nombreLetra == "ñ") {
								nombreLetra = "enye";
							}
							letraFrase.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Letras/letra_" + nombreLetra + "_frase");
						}
					}
				}
			}

		}
	}

	/// <summary>
	/// Reveals every drawn tile of one guessed letter. It does nothing unless the letter is in
	/// letrasOk. It matches tiles by exact name, so the letter must have the same case as the
	/// phrase characters that printFrase used in those names.
	/// </summary>
	public void refreshFrase(string letra) {
		Debug.Log ("::::::::::::::::::: refreshFrase " + letra);
		index_letrasOk = letrasOk.IndexOf (letra);
		if (index_letrasOk != -1) {
			Debug.Log ("LETRA OK " + letra);
			string nombreLetra = letra;
			if (nombreLetra == "ñ") {
				nombreLetra = "enye";
			}
			// GetComponentsInChildren also returns the panel's own Image if it has one; the name
			// check filters that out.
			Image[] children = GameObject.Find ("PanelFrase").GetComponentsInChildren<Image> ();
			foreach (Image child in children) {
				if (child.name == ("LetraFrase_"+letra)) {
					child.sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Letras/letra_" + nombreLetra + "_frase");
				}
			}
		}
	}

	/// <summary>
	/// Colours the key of one guessed letter as a hit or a miss and sets the matching flag on its
	/// AhorcadoScriptLetraTeclado. Keys are found by upper-case name: BgLetra_X for the background
	/// and Letra_X for the script. If no background of that name exists, the key is left unchanged,
	/// but the keyboard is still re-tinted for the current turn.
	/// </summary>
	public void refreshTeclado(SFSObject letraMove){
		string letra = letraMove.GetUtfString ("letter");
		if (GameObject.Find ("BgLetra_" + letra.ToUpper ()) != null) {
			if (letraMove.GetBool ("success")) {
				Debug.Log ("letra ok " + letraMove.GetUtfString ("letter"));
				GameObject.Find ("BgLetra_"+letra.ToUpper()).GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Letras/bgLetraOk");
				GameObject.Find ("Letra_"+letra.ToUpper()).GetComponent<AhorcadoScriptLetraTeclado> ().usadaLetra = true;
			} else {
				Debug.Log ("letra error " + letra);
				GameObject.Find ("BgLetra_"+letra.ToUpper()).GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Letras/bgLetraError");
				GameObject.Find ("Letra_"+letra.ToUpper()).GetComponent<AhorcadoScriptLetraTeclado> ().errorLetra = true;
			}
		}
		cambiarOpacidadTeclado ();
	}

	/// <summary>
	/// Returns every key to its plain background and clears both flags. Each child of the keyboard
	/// panel needs an Image and a first child carrying AhorcadoScriptLetraTeclado.
	/// </summary>
	public void resetTeclado() {
		for (int i = panelTeclado.transform.childCount - 1; i >= 0; i--) {

			panelTeclado.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Letras/bgLetra");
			panelTeclado.transform.GetChild(i).GetChild(0).GetComponent<AhorcadoScriptLetraTeclado> ().usadaLetra = false;
			panelTeclado.transform.GetChild(i).GetChild(0).GetComponent<AhorcadoScriptLetraTeclado> ().errorLetra = false;

		}
		cambiarOpacidadTeclado ();
	}

	/// <summary>
	/// Tints every Image under the keyboard except the panel's own: full white on this user's turn,
	/// and half alpha otherwise, with images that carry a Button set to dark grey at alpha 100 of
	/// 255. In both cases the buttons stay interactable; only the colour differs.
	/// </summary>
	public void cambiarOpacidadTeclado() {
		bool isTurno = false;
		if (idTurno == sfsGame.idActualUser) {
			isTurno = true;
		}

		foreach (Image img in panelTeclado.GetComponentsInChildren<Image> ()) {
			if (img.gameObject != panelTeclado) {
				if (isTurno) {
					img.color = new Color (1f, 1f, 1f, 1f);
					Button b =  img.GetComponent<Button>();
					if (b != null) {
						ColorBlock cb = b.colors;
						img.color = new Color32(255,255,255,255);
						b.colors = cb;
						img.GetComponent<Button> ().interactable = true;
					}
				} else {
					img.color = new Color (1f, 1f, 1f, 0.5f);
					Button b =  img.GetComponent<Button>();
					if (b != null) {
						img.color = new Color32(83,76,76,100);
						img.GetComponent<Button> ().interactable = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Empties both hangman figures: each of the five parts per side gets a blank sprite and a
	/// clear colour, so it stays invisible until refreshVidasAhorcadoNEW draws it.
	/// </summary>
	public void resetVidasAhorcado () {
		scriptInfoPartida.headUser.GetComponent<Image>().sprite = new Sprite();
		scriptInfoPartida.bodyUser.GetComponent<Image>().sprite = new Sprite();
		scriptInfoPartida.armLeftUser.GetComponent<Image>().sprite = new Sprite();
		scriptInfoPartida.armRightUser.GetComponent<Image>().sprite = new Sprite();
		scriptInfoPartida.legsUser.GetComponent<Image>().sprite = new Sprite();

		scriptInfoPartida.bodyUser.GetComponent<Image>().color = Color.clear;
		scriptInfoPartida.headUser.GetComponent<Image>().color = Color.clear;
		scriptInfoPartida.armLeftUser.GetComponent<Image>().color = Color.clear;
		scriptInfoPartida.armRightUser.GetComponent<Image>().color = Color.clear;
		scriptInfoPartida.legsUser.GetComponent<Image>().color = Color.clear;

		scriptInfoPartida.headRival.GetComponent<Image>().sprite = new Sprite();
		scriptInfoPartida.bodyRival.GetComponent<Image>().sprite = new Sprite();
		scriptInfoPartida.armLeftRival.GetComponent<Image>().sprite = new Sprite();
		scriptInfoPartida.armRightRival.GetComponent<Image>().sprite = new Sprite();
		scriptInfoPartida.legsRival.GetComponent<Image>().sprite = new Sprite();

		scriptInfoPartida.headRival.GetComponent<Image>().color = Color.clear;
		scriptInfoPartida.bodyRival.GetComponent<Image>().color = Color.clear;
		scriptInfoPartida.armLeftRival.GetComponent<Image>().color = Color.clear;
		scriptInfoPartida.armRightRival.GetComponent<Image>().color = Color.clear;
		scriptInfoPartida.legsRival.GetComponent<Image>().color = Color.clear;
	}

	/// <summary>
	/// Lights the name plate and base of the side that holds the turn and dims the other side, then
	/// shows figure parts by error count. Parts build up: 3 errors show the head, body and left
	/// arm. It only adds parts, so a lower count never hides parts already shown.
	/// </summary>
	public void refreshVidasAhorcadoNEW (){
		//cosas de bases
		if (idTurno == sfsGame.idActualUser) {
			//tuTurno
			scriptInfoPartida.bgNombreUser.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/bgNombre");
			scriptInfoPartida.baseUser.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/baseLeft");

			scriptInfoPartida.bgNombreRival.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/bgNombreOff");
			scriptInfoPartida.baseRival.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/baseRightOff");

		} else {
			//turnoRival
			scriptInfoPartida.bgNombreUser.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/bgNombreOff");	
			scriptInfoPartida.baseUser.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/baseLeftOff");

			scriptInfoPartida.bgNombreRival.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/bgNombre");
			scriptInfoPartida.baseRival.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/baseRight");
		}

		// Both sides use the same thresholds from 1 to 5 errors. The turn holder's parts get the
		// normal sprites and the other side's the Off ones, so a turn change swaps which set each
		// side uses.
		if (idTurno == sfsGame.idActualUser) {
			//usuario
			if (errorsUser1 >= 1) {
				scriptInfoPartida.headUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/head");
				scriptInfoPartida.headUser.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser1 >= 2) {
				scriptInfoPartida.bodyUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/body");
				scriptInfoPartida.bodyUser.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser1 >= 3) {
				scriptInfoPartida.armLeftUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/armLeft");
				scriptInfoPartida.armLeftUser.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser1 >= 4) {
				scriptInfoPartida.armRightUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/armRight");
				scriptInfoPartida.armRightUser.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser1 >= 5) {
				scriptInfoPartida.legsUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/legs");
				scriptInfoPartida.legsUser.GetComponent<Image> ().color = Color.white;
			}

			//rival
			if (errorsUser2 >= 1) {
				scriptInfoPartida.headRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/headOff");
				scriptInfoPartida.headRival.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser2 >= 2) {
				scriptInfoPartida.bodyRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/bodyOff");
				scriptInfoPartida.bodyRival.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser2 >= 3) {
				scriptInfoPartida.armLeftRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/armLeftOff");
				scriptInfoPartida.armLeftRival.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser2 >= 4) {
				scriptInfoPartida.armRightRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/armRightOff");
				scriptInfoPartida.armRightRival.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser2 >= 5) {
				scriptInfoPartida.legsRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/legsOff");
				scriptInfoPartida.legsRival.GetComponent<Image> ().color = Color.white;
			}
		} else {

			if (errorsUser1 >= 1) {
				scriptInfoPartida.headUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/headOff");
				scriptInfoPartida.headUser.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser1 >= 2) {
				scriptInfoPartida.bodyUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/bodyOff");
				scriptInfoPartida.bodyUser.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser1 >= 3) {
				scriptInfoPartida.armLeftUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/armLeftOff");
				scriptInfoPartida.armLeftUser.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser1 >= 4) {
				scriptInfoPartida.armRightUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/armRightOff");
				scriptInfoPartida.armRightUser.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser1 >= 5) {
				scriptInfoPartida.legsUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/legsOff");
				scriptInfoPartida.legsUser.GetComponent<Image> ().color = Color.white;
			}

			//rival
			if (errorsUser2 >= 1) {
				scriptInfoPartida.headRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/head");
				scriptInfoPartida.headRival.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser2 >= 2) {
				scriptInfoPartida.bodyRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/body");
				scriptInfoPartida.bodyRival.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser2 >= 3) {
				scriptInfoPartida.armLeftRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/armLeft");
				scriptInfoPartida.armLeftRival.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser2 >= 4) {
				scriptInfoPartida.armRightRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/armRight");
				scriptInfoPartida.armRightRival.GetComponent<Image> ().color = Color.white;
			}
			if (errorsUser2 >= 5) {
				scriptInfoPartida.legsRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/Ahorcado/Marcadores/legs");
				scriptInfoPartida.legsRival.GetComponent<Image> ().color = Color.white;
			}
		}
	}

	//=======================================

	public void clickVolver() {
		// Leaves the game: logs the close event and asks SmartFox to join the room named game.
		Debug.Log ("clickVolver");
		logAnalyticsEventCLOSEGAME ();
		sfm.smartFox.Send (new JoinRoomRequest ("game"));
	}

	/// <summary>
	/// Locking always applies. Unlocking applies only on this user's turn, so bloquear(false)
	/// during the rival's turn leaves input locked.
	/// </summary>
	public void bloquear(bool bloq){
		if (!bloq) {
			if (idTurno == sfsGame.idActualUser) {
				bloqueado = bloq;
			}
		} else {
			bloqueado = bloq;
		}
	}

	//sobrecargar si es necesario
	protected override void closeOpenInfoPartida (bool b) {
		// Shows or hides the info panel together with its end-of-game panel.
		scriptInfoPartida.gameObject.SetActive (b);
		scriptInfoPartida.panelFinJuego.SetActive(b);
	}
}
