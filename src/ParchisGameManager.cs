using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Random = System.Random;

/// <summary>
/// Kind of a sent or received move: EachDifferent means both dice of the roll are used.
/// </summary>
public static class enums
{
	public enum moveTypes { BothSame = 1, EachDifferent = 3 }
}

/// <summary>
/// Client side of a two-player parchis match. Colour 1 is red and belongs to idUser1, colour 2 is
/// yellow. The dice are rolled here; each move, and each roll that moves nothing, is sent to the
/// server, and the rival's ones arrive in moveResponse and are replayed one after another.
/// </summary>
public class ParchisGameManager : GameManager
{
	public bool isMyTurn;
	public bool bloqueado;
	public bool heMovidoYo;
	public bool changeTurn;
	public int moveType;
	public bool isDebug = true;

	public ParchisScriptInformacionPartida scriptInfoPartida;
	public ParchisScriptDado scriptDado1;
	public ParchisScriptDado scriptDado2;
	public bool dado1Select;
	public bool dado2Select;
	public int dado_tirada;
	public bool refreshDices = true;
	public bool rivalRefreshDices = true;

	public GameObject btnTirarDados;
	public GameObject btnCambiarDado;
	public GameObject btnCambiarFicha;
	public GameObject btnMoverFicha;

	/// <summary>
	/// The 8 chips: red ones at 0..3, yellow ones at 4..7.
	/// </summary>
	public ParchisScriptFicha[] fichas;
	public ParchisScriptFicha[] chipsToMove = new ParchisScriptFicha[4];
	public int numChipsToMove;
	public int indexSelectedChipToMove;
	public bool isThereSelectedChip;
	public bool fichaEnMovimiento;

	public bool hayBarrera;
	public bool hayBarreraDistintoColor;
	public bool deathMovement;
	public bool isMyDeathMovement;
	public int extraMoveValue;
	public bool moveExtra10;
	public bool isEspecialMove;
	public int numTiradasDobles;
	public GameObject ultimaFichaMovida;
	public bool ganas;

	public bool reproduceMovimientoRival;
	public bool movimientoRival;
	public bool hayMovimientoPorEjecutar;
	public bool deboEjecutarUltimoMovimiento;
	public ISFSArray movimientosPendientes = new SFSArray ();
	public SFSObject pendentMove;
	public SFSObject lastMove;
	public int initialCellIndex;
	public int finalCellIndex;
	public int initialPositionInCell;
	public int finalPositionInCell;

	public GameObject panelCargando;
	public GameObject panelConectionLost;
	public GameObject panelNotificaciones;

	private bool partidaTerminada;
	private string idWinner;
	private int miColor;
	private bool tiradaNueva;
	private ParchisScriptCasilla[] casillas = new ParchisScriptCasilla[85];
	private Random dados = new Random ();
	private ConfigParchis cfg;

	protected override void _Start ()
	{
		base._Start ();
		gameRequest = true;
		sfm._roomToJoin = "parchisGame";
		cfg = ConfigParchis.instance;
		cfg.initConfig ();

		bloqueado = true;
		sfsGame.listadoPartidas = null;
		sfsGame.listadoPartidasParchis = null;
		sfsGame.idGame = sfsGame.idGame2;

		for (int i = 1; i <= 84; i++) {
			casillas [i] = GameObject.Find ("Casilla" + i).GetComponent<ParchisScriptCasilla> ();
		}

		SFSObject sendObject = new SFSObject ();
		sendObject.PutUtfString ("idUser", sfsGame.idActualUser);
		sendObject.PutUtfString ("idGame", sfsGame.idGame);
		sfm.sendSFSMessage ("getParchisRequest", sendObject, null);

		panelCargando.SetActive (true);
		sfsGame.lostConnexion = false;
	}

	/// <summary>
	/// The rival's moves are replayed one at a time: the next one starts on the frame after the
	/// previous one has ended.
	/// </summary>
	protected override void _Update ()
	{
		if (!hayMovimientoPorEjecutar && movimientosPendientes.Size () > 0) {
			pendentMove = (SFSObject)movimientosPendientes.GetSFSObject (0);
			hayMovimientoPorEjecutar = true;
			heMovidoYo = false;
			movimientoRival = true;
			bloqueado = true;
			isMyTurn = pendentMove.GetUtfString ("turn") == sfsGame.idActualUser;
			changeTurn = pendentMove.GetBool ("changeTurn");
			moveType = pendentMove.GetInt ("moveType");
			rivalRefreshDices = pendentMove.GetBool ("refreshDices");
			ejecutarMovimientoPendiente (pendentMove, true);
		}
	}

	protected override void connectionLost ()
	{
		sfsGame.lostConnexion = true;
		panelConectionLost.SetActive (true);
		panelConectionLost.GetComponentInChildren<Text> ().text = "\nReconectando... ";
	}

	protected override void maxReconnectTimes ()
	{
		Debug.Log ("***********************************maxReconnectTimes");
		panelConectionLost.SetActive (true);
		panelConectionLost.GetComponentInChildren<Text> ().text = "Lo sentimos, no podemos reconectar con el servidor.\nEntra mas tarde";
	}

	/// <summary>
	/// Places the chips where the server says (square 0 is home; chips on a goal square go to its
	/// slots), then sets the colours and the turn.
	/// </summary>
	public void getUserGameResponse (SFSObject datosPartida)
	{
		if (isDebug) {
			Debug.Log ("----getUserGameResponse " + datosPartida.ToJson ());
		}

		if (datosPartida.GetBool ("sendNotification")) {
			logAnalyticsEventSEND_NOTIFICATION ();
		}

		idWinner = datosPartida.GetUtfString ("idWinner");
		partidaTerminada = idWinner == sfsGame.idActualUser || idWinner == sfsGame.idRivalUser;
		miColor = datosPartida.GetUtfString ("idUser1") == sfsGame.idActualUser ? 1 : 2;

		ISFSArray tablero = datosPartida.GetSFSArray ("fichas");
		int rojas = 0;
		int amarillas = 0;
		for (int i = 0; i < tablero.Size (); i++) {
			ISFSObject datosFicha = tablero.GetSFSObject (i);
			int color = datosFicha.GetInt ("color");
			ParchisScriptFicha ficha = fichas [color == 1 ? rojas++ : 4 + amarillas++];
			ficha.currentCasilla = datosFicha.GetInt ("casilla");
			ficha.posicionCasillaFicha = datosFicha.GetInt ("posicion");
			if (ficha.currentCasilla == 0) {
				ficha.transform.SetParent (GameObject.Find (color == 1 ? "InicioRojo" : "InicioAmarillo").transform);
			} else if (casillas [ficha.currentCasilla].esFinal) {
				ficha.transform.SetParent (GameObject.Find ((color == 1 ? "HuecoFinalRojo" : "HuecoFinalAmarillo") + casillas [ficha.currentCasilla].GetComponentsInChildren<ParchisScriptFicha> ().Length).transform);
			} else {
				// Two chips on a square stand 17 units apart; aseguraEstadosCasillas centres a lone one.
				ficha.transform.SetParent (casillas [ficha.currentCasilla].transform);
				ficha.transform.localPosition = new Vector3 (ficha.posicionCasillaFicha == 0 ? -17f : 17f, 0f, 0f);
			}
		}
		aseguraEstadosCasillas ();
		reordenarFichasInicio ();
		resetDados ();

		isMyTurn = !partidaTerminada && datosPartida.GetUtfString ("turn") == sfsGame.idActualUser;
		if (isMyTurn) {
			cambioTurno ();
		} else {
			bloqueado = true;
		}

		cfg.refreshInfoRival (datosPartida.GetBool ("rivalConnected"), datosPartida.GetBool ("rivalInGame"));
		showInfoRivalStausConnexion (datosPartida.GetBool ("rivalConnected"), datosPartida.GetBool ("rivalInOtherGame"), partidaTerminada);

		panelCargando.SetActive (false);
		if (partidaTerminada) {
			mostrarFinPartida ();
		}
	}

	/// <summary>
	/// A move of the rival is queued; _Update replays it once the ones before it have ended. This
	/// player's own moves, if the server sends them back, are already on the board.
	/// </summary>
	public void moveResponse (SFSObject movimiento)
	{
		if (isDebug) {
			Debug.Log ("****************************moveResponse " + movimiento.ToJson ());
		}
		if (movimiento.GetUtfString ("idUserMove") != sfsGame.idActualUser) {
			movimientosPendientes.AddSFSObject (movimiento);
		}
	}

	/// <summary>
	/// With animarDados the rival's dice roll first, and the die then calls this again without it;
	/// without it the chip moves. A message with no chip (finalCellIndex -1) only showed the dice
	/// and its box.
	/// </summary>
	public void ejecutarMovimientoPendiente (SFSObject movimiento, bool animarDados)
	{
		if (animarDados) {
			borraNotificacionParchis ();
			scriptDado1.StartCoroutine (scriptDado1.animacionDadoWithSetValue (movimiento.GetInt ("dice1"), movimiento.GetInt ("dice2")));
			return;
		}
		int inicio = movimiento.GetInt ("initialCellIndex");
		int fin = movimiento.GetInt ("finalCellIndex");
		if (fin <= 0) {
			mostrarCajas (movimiento, 3 - miColor);
			movimientosPendientes.RemoveElementAt (0);
			hayMovimientoPorEjecutar = false;
			return;
		}
		foreach (ParchisScriptFicha ficha in fichas) {
			if (ficha.colorFicha != miColor && ficha.currentCasilla == inicio) {
				ficha.StartCoroutine (ficha.movimientoFicha (inicio, fin));
				return;
			}
		}
	}

	/// <summary>
	/// Closes a replayed move: the chip takes the spot the message gives, the move leaves the queue,
	/// and when it handed the turn over this player's turn starts. Its boxes show after that, so
	/// they stay up until this player's roll.
	/// </summary>
	public void finReproduccionMovimiento ()
	{
		ultimaFichaMovida.GetComponent<ParchisScriptFicha> ().posicionCasillaFicha = pendentMove.GetInt ("finalPositionInCell");
		movimientosPendientes.RemoveElementAt (0);
		hayMovimientoPorEjecutar = false;
		movimientoRival = false;
		if (isMyTurn && !heMovidoYo && movimientosPendientes.Size () == 0) {
			cambioTurno ();
		}
		mostrarCajas (pendentMove, 3 - miColor);
	}

	/// <summary>
	/// Start of this player's turn: dice not rolled, no box up, and no bonus or double left from
	/// before (a replayed capture of the rival leaves its bonus flags set).
	/// </summary>
	public void cambioTurno ()
	{
		borraNotificacionParchis ();
		resetDados ();
		heMovidoYo = true;
		changeTurn = false;
		numTiradasDobles = 0;
		extraMoveValue = 0;
		deathMovement = false;
		isMyDeathMovement = false;
		moveExtra10 = false;
		isEspecialMove = false;
		resetChipsToMove ();
		btnMoverFicha.SetActive (false);
		btnCambiarFicha.SetActive (false);
		btnTirarDados.SetActive (true);
		bloqueado = false;
	}

	public IEnumerator resetDadosWithDelay ()
	{
		yield return new WaitForSeconds (1f);
		while (hayMovimientoPorEjecutar) {
			yield return null;
		}
		if (!heMovidoYo) {
			cambioTurno ();
		}
	}

	/// <summary>
	/// After a double, once its roll is used up, the same player rolls again.
	/// </summary>
	public IEnumerator resetDadosWithDelayWithoutCambioTurnoNoBlock ()
	{
		yield return new WaitForSeconds (1f);
		resetDados ();
		btnTirarDados.SetActive (true);
		bloqueado = false;
	}

	public void clickTirarDados ()
	{
		scriptDado1.clickDados ();
	}

	public void tirarDados ()
	{
		setDicesValues (dados.Next (1, 7), dados.Next (1, 7));
	}

	/// <summary>
	/// Shows the values. A roll of the rival being replayed ends there; this player's own roll then
	/// offers its moves, or, when no chip can move, tells the rival and ends the roll. The third
	/// double in a row moves nothing: both dice count as used, so the turn passes.
	/// </summary>
	public void setDicesValues (int dice1, int dice2)
	{
		scriptDado1.setValor (dice1);
		scriptDado2.setValor (dice2);
		scriptDado1.tirado = false;
		scriptDado2.tirado = false;
		if (hayMovimientoPorEjecutar) {
			return;
		}
		heMovidoYo = true;
		tiradaNueva = true;
		numTiradasDobles = dice1 == dice2 ? numTiradasDobles + 1 : 0;
		if (numTiradasDobles == 3) {
			numTiradasDobles = 0;
			scriptDado1.tirado = true;
			scriptDado2.tirado = true;
		}
		calculaMovimientos ();
		if (numChipsToMove == 0) {
			initialCellIndex = -1;
			finalCellIndex = -1;
			sendDiceMovement ((int)enums.moveTypes.EachDifferent);
		}
	}

	/// <summary>
	/// The die just used is spent, unless the move was a bonus one. The selection is left as it is,
	/// since the chip reads it again to send the move.
	/// </summary>
	public void refreshEstadoDados ()
	{
		if (isEspecialMove) {
			return;
		}
		if (scriptDado1.selected) {
			scriptDado1.tirado = true;
		} else if (scriptDado2.selected) {
			scriptDado2.tirado = true;
		}
	}

	public void resetDados ()
	{
		scriptDado1.setValor (0);
		scriptDado2.setValor (0);
		scriptDado1.tirado = false;
		scriptDado2.tirado = false;
		scriptDado1.selectDado (true);
		scriptDado2.selectDado (true);
	}

	/// <summary>
	/// Sends the move just made and goes on with the turn: the next move is offered, or the roll is
	/// over and, unless it was a double, the turn passes with this message. The rival shows its
	/// boxes from the capture flag and the bonus left (0 when no chip could use it).
	/// </summary>
	public void sendDiceMovement (int tipoMovimiento)
	{
		moveType = tipoMovimiento;
		SFSObject param = new SFSObject ();
		param.PutUtfString ("idUserMove", sfsGame.idActualUser);
		param.PutUtfString ("idUserRival", sfsGame.idRivalUser);
		param.PutUtfString ("idGame", sfsGame.idGame);
		param.PutInt ("moveType", moveType);
		param.PutInt ("dice1", scriptDado1.valor);
		param.PutInt ("dice2", scriptDado2.valor);
		param.PutInt ("dado_tirada", dado_tirada);
		param.PutBool ("refreshDices", tiradaNueva);
		param.PutInt ("initialCellIndex", initialCellIndex);
		param.PutInt ("finalCellIndex", finalCellIndex);
		param.PutInt ("initialPositionInCell", initialPositionInCell);
		param.PutInt ("finalPositionInCell", finalPositionInCell);
		param.PutBool ("win", ganas);
		param.PutBool ("deathMovement", deathMovement);
		tiradaNueva = false;

		if (ganas) {
			isMyTurn = false;
			btnMoverFicha.SetActive (false);
			btnCambiarFicha.SetActive (false);
		} else {
			siguientePaso ();
		}
		param.PutInt ("extraMoveValue", extraMoveValue);
		param.PutBool ("changeTurn", changeTurn);
		param.PutUtfString ("turn", changeTurn ? sfsGame.idRivalUser : sfsGame.idActualUser);
		sfm.sendSFSMessage ("moveParchisRequest", param, null);
		timerGame = 0;
		mostrarCajas (param, miColor);
	}

	/// <summary>
	/// The event boxes of a move, sent or replayed, in the colour of whoever made it. A roll that
	/// moves no chip and hands the turn over on a double is the third double in a row.
	/// </summary>
	private void mostrarCajas (SFSObject movimiento, int color)
	{
		ParchisScriptInformacionPartida info = scriptInfoPartida;
		bool roja = color == 1;
		bool sinBono = movimiento.GetInt ("extraMoveValue") == 0;
		int fin = movimiento.GetInt ("finalCellIndex");
		if (fin <= 0 && movimiento.GetInt ("dice1") == movimiento.GetInt ("dice2") && movimiento.GetBool ("changeTurn")) {
			info.animacionTresDobles (true, roja ? info.BoxAnimTresDoblesRoja : info.BoxAnimTresDoblesAmarilla);
			info.animacion (true, roja ? info.BoxAnimPierdeTurnoRoja : info.BoxAnimPierdeTurnoAmarilla);
			(roja ? info.textoPierdeTurnoRoja : info.textoPierdeTurnoAmarilla).SetActive (true);
			return;
		}
		if (fin <= 0) {
			info.animacionNoMover (true, roja ? info.BoxAnimNoMoverRoja : info.BoxAnimNoMoverAmarilla);
			return;
		}
		if (movimiento.GetInt ("initialCellIndex") == 0) {
			info.animacionSacarFicha (true, roja ? info.BoxAnimSacaFichaRoja : info.BoxAnimSacaFichaAmarilla);
		}
		if (movimiento.GetBool ("deathMovement")) {
			info.animacionMatarFicha (true, sinBono ? (roja ? info.BoxAnimMataFichaRojaNoMover : info.BoxAnimMataFichaAmarillaNoMover) : (roja ? info.BoxAnimMataFichaRoja : info.BoxAnimMataFichaAmarilla));
		}
		if (casillas [fin].esFinal) {
			info.animacionCasa (true, sinBono ? (roja ? info.BoxAnimCasaNoMoverRoja : info.BoxAnimCasaNoMoverAmarilla) : (roja ? info.BoxAnimCasaRoja : info.BoxAnimCasaAmarilla));
		}
	}

	private void siguientePaso ()
	{
		calculaMovimientos ();
		if (numChipsToMove == 0 && extraMoveValue != 0) {
			// No chip can use the bonus: it is lost and the dice are used instead.
			extraMoveValue = 0;
			deathMovement = false;
			moveExtra10 = false;
			calculaMovimientos ();
		}
		if (numChipsToMove == 0) {
			if (numTiradasDobles > 0) {
				StartCoroutine (resetDadosWithDelayWithoutCambioTurnoNoBlock ());
			} else {
				isMyTurn = false;
				changeTurn = true;
			}
		}
	}

	/// <summary>
	/// Offers the next move of this player's roll: a pending bonus first, else an unused die (a 5
	/// first, as it can take a chip out). The first movable chip is preselected; with none,
	/// numChipsToMove is left at 0 for the caller.
	/// </summary>
	public void calculaMovimientos ()
	{
		if (!isMyTurn || !heMovidoYo || scriptDado1.valor == 0) {
			return;
		}
		isEspecialMove = extraMoveValue != 0;
		refreshDices = !isEspecialMove;
		ParchisScriptDado dado = scriptDado1.tirado || (scriptDado2.valor == 5 && !scriptDado2.tirado) ? scriptDado2 : scriptDado1;
		if (!buscarFichas (dado)) {
			buscarFichas (dado == scriptDado1 ? scriptDado2 : scriptDado1);
		}
		resetColorHoverCasillas ();
		btnMoverFicha.SetActive (numChipsToMove > 0);
		btnCambiarFicha.SetActive (numChipsToMove > 0);
		if (numChipsToMove > 0) {
			chipsToMove [0].seleccionarFicha (true);
			isThereSelectedChip = true;
			btnTirarDados.SetActive (false);
			btnMoverFicha.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
			btnCambiarFicha.GetComponent<Image> ().color = new Color (1f, 1f, 1f, numChipsToMove > 1 ? 1f : 0.5f);
		}
		bloqueado = false;
	}

	private bool buscarFichas (ParchisScriptDado dado)
	{
		scriptDado1.selectDado (dado == scriptDado1);
		scriptDado2.selectDado (dado == scriptDado2);
		resetChipsToMove ();
		if (!dado.tirado || isEspecialMove) {
			setChipsThatCanMove ();
			revisarFichasSacar ();
		}
		return numChipsToMove > 0;
	}

	public void resetChipsToMove ()
	{
		numChipsToMove = 0;
		indexSelectedChipToMove = 0;
		isThereSelectedChip = false;
		Array.Clear (chipsToMove, 0, chipsToMove.Length);
		foreach (ParchisScriptFicha ficha in fichas) {
			ficha.fichaValida = false;
			ficha.fichaValidaSeleccionada = false;
		}
	}

	/// <summary>
	/// This player's chips that can move with the pending bonus or the selected die.
	/// </summary>
	public void setChipsThatCanMove ()
	{
		foreach (ParchisScriptFicha ficha in fichas) {
			if (ficha.colorFicha == miColor && puedeMover (ficha)) {
				ficha.fichaValida = true;
				chipsToMove [numChipsToMove++] = ficha;
			}
		}
	}

	/// <summary>
	/// A chip leaves home with a 5 (or with both unused dice adding up to 5), unless its exit holds
	/// two of its own. Otherwise it may not pass its goal nor a barrier (two chips of one colour),
	/// nor land where two chips stand; chips in the goal stay there.
	/// </summary>
	private bool puedeMover (ParchisScriptFicha ficha)
	{
		ParchisScriptDado dado = scriptDado1.selected ? scriptDado1 : scriptDado2;
		if (ficha.currentCasilla == 0) {
			bool conCinco = dado.valor == 5 || (!scriptDado1.tirado && !scriptDado2.tirado && scriptDado1.valor + scriptDado2.valor == 5);
			return extraMoveValue == 0 && conCinco && !barrera (casillas [ficha.casillaInicial], ficha.colorFicha);
		}
		if (casillas [ficha.currentCasilla].esFinal) {
			return false;
		}
		int destino = ficha.getNumCasillaDestino ();
		if (destino > (ficha.colorFicha == 1 ? 76 : 84)) {
			return false;
		}
		int casilla = ficha.currentCasilla;
		while (casilla != destino) {
			casilla = ficha.colorFicha == 2 && casilla == 34 ? 77 : ficha.colorFicha == 2 && casilla == 68 ? 1 : casilla + 1;
			if (barrera (casillas [casilla], 0) || (casilla == destino && !casillas [casilla].esFinal && casillas [casilla].GetComponentsInChildren<ParchisScriptFicha> ().Length > 1)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Two chips of one colour on a square that is not a goal (of the given colour, if not 0).
	/// </summary>
	private bool barrera (ParchisScriptCasilla casilla, int color)
	{
		ParchisScriptFicha[] enCasilla = casilla.GetComponentsInChildren<ParchisScriptFicha> ();
		return !casilla.esFinal && casilla.hayBarreraHecha () && enCasilla [0].colorFicha == enCasilla [1].colorFicha && (color == 0 || enCasilla [0].colorFicha == color);
	}

	/// <summary>
	/// A 5 on the selected die must take a chip out of home when one can leave.
	/// </summary>
	public void revisarFichasSacar ()
	{
		ParchisScriptDado dado = scriptDado1.selected ? scriptDado1 : scriptDado2;
		ParchisScriptFicha[] enCasa = Array.FindAll (chipsToMove, ficha => ficha != null && ficha.currentCasilla == 0);
		if (extraMoveValue != 0 || dado.valor != 5 || enCasa.Length == 0) {
			return;
		}
		resetChipsToMove ();
		foreach (ParchisScriptFicha ficha in enCasa) {
			ficha.fichaValida = true;
			chipsToMove [numChipsToMove++] = ficha;
		}
	}

	public void clickMoverFicha ()
	{
		if (numChipsToMove > 0) {
			chipsToMove [indexSelectedChipToMove].clickFicha ();
		}
	}

	public void clickCambiarFicha ()
	{
		if (numChipsToMove > 1) {
			chipsToMove [(indexSelectedChipToMove + 1) % numChipsToMove].clickFicha ();
		}
	}

	public void resetColorHoverCasillas ()
	{
		for (int i = 1; i <= 84; i++) {
			casillas [i].resetColorHoverCasilla ();
		}
	}

	public void resetFichasValidasSeleccionadas ()
	{
		foreach (ParchisScriptFicha ficha in fichas) {
			ficha.fichaValidaSeleccionada = false;
		}
	}

	/// <summary>
	/// Square flags from the chips each square holds: a replayed move sets none of them. A lone
	/// chip is centred.
	/// </summary>
	public void aseguraEstadosCasillas ()
	{
		for (int i = 1; i <= 84; i++) {
			ParchisScriptCasilla casilla = casillas [i];
			ParchisScriptFicha[] enCasilla = casilla.GetComponentsInChildren<ParchisScriptFicha> ();
			casilla.setHayFicha (casilla.contieneFicha ());
			casilla.setHayBarrera (barrera (casilla, 0));
			casilla.hayBarreraDistintoColor = !casilla.esFinal && casilla.hayBarreraHecha () && !casilla.hayBarrera;
			if (enCasilla.Length == 1 && !casilla.esFinal) {
				enCasilla [0].transform.localPosition = Vector3.zero;
			}
		}
	}

	public void reordenarFichasInicio ()
	{
		fichas [0].reordenarFichasInicio ();
		fichas [4].reordenarFichasInicio ();
	}

	/// <summary>
	/// Hides the notice and every event box: called on each die click, at the start of each move and
	/// of each turn.
	/// </summary>
	public void borraNotificacionParchis ()
	{
		panelNotificaciones.SetActive (false);
		ParchisScriptInformacionPartida info = scriptInfoPartida;
		foreach (GameObject caja in new GameObject[] { info.BoxAnimSacaFichaRoja, info.BoxAnimSacaFichaAmarilla, info.BoxAnimMataFichaRoja, info.BoxAnimMataFichaAmarilla,
			info.BoxAnimMataFichaRojaNoMover, info.BoxAnimMataFichaAmarillaNoMover, info.BoxAnimCasaRoja, info.BoxAnimCasaAmarilla, info.BoxAnimCasaNoMoverRoja,
			info.BoxAnimCasaNoMoverAmarilla, info.BoxAnimNoMoverRoja, info.BoxAnimNoMoverAmarilla, info.BoxAnimPierdeTurnoRoja, info.BoxAnimPierdeTurnoAmarilla }) {
			// An inactive box is hidden already.
			if (caja.activeInHierarchy) {
				info.animacion (false, caja);
			}
		}
		info.animacionTresDobles (false, info.BoxAnimTresDoblesRoja);
		info.animacionTresDobles (false, info.BoxAnimTresDoblesAmarilla);
		info.textoPierdeTurnoRoja.SetActive (false);
		info.textoPierdeTurnoAmarilla.SetActive (false);
	}

	public void gameEND (SFSObject obj)
	{
		if (isDebug) {
			Debug.Log ("FIN PARTIDA ----idUserWin " + obj.GetUtfString ("idUserWin"));
		}
		logAnalyticsEventUSERACTION ("TERMINA_" + getGameNameById ());
		partidaTerminada = true;
		idWinner = obj.GetUtfString ("idUserWin");
		mostrarFinPartida ();
	}

	private void mostrarFinPartida ()
	{
		bloqueado = true;
		isMyTurn = false;
		btnTirarDados.SetActive (false);
		closeOpenInfoPartida (true);
		scriptInfoPartida.textoHasGanado.SetActive (idWinner == sfsGame.idActualUser);
		scriptInfoPartida.textoHasPerdido.SetActive (idWinner != sfsGame.idActualUser);
		int colorGanador = idWinner == sfsGame.idActualUser ? miColor : 3 - miColor;
		scriptInfoPartida.avatarFinRojo.SetActive (colorGanador == 1);
		scriptInfoPartida.avatarFinAmarillo.SetActive (colorGanador == 2);
	}

	protected override void userConnexion (SFSObject datosConexion)
	{
		if (datosConexion.GetUtfString ("idUser") == sfsGame.idRivalUser) {
			cfg.refreshInfoRival (datosConexion.GetBool ("connected"), false);
		}
	}

	/// <summary>
	/// The rival enters or leaves the match. While the "waiting for the rival" panel is up, that
	/// wait is ended instead of showing the notice.
	/// </summary>
	private void inGame (SFSObject datosConexion)
	{
		if (PanelInfoRIG.activeInHierarchy) {
			endPuntosSuspensivos = true;
		} else if (!partidaTerminada) {
			panelNotificaciones.SetActive (true);
			panelNotificaciones.GetComponentInChildren<Text> ().text = sfsGame.nameRivalUser + (datosConexion.GetBool ("connected") ? " ha entrado en la partida" : " ha salido de la partida");
		}
		if (!partidaTerminada) {
			cfg.refreshInfoRival (true, datosConexion.GetBool ("connected"));
		}
	}

	public void rivalLeave (SFSObject obj)
	{
		// idGame arrives as an int but is kept as a string.
		if (!partidaTerminada && obj.GetInt ("idGame").ToString () == sfsGame.idGame) {
			Debug.Log ("HAS GANADO POR ABANDONO");
			partidaTerminada = true;
			idWinner = sfsGame.idActualUser;
			mostrarFinPartida ();
			scriptInfoPartida.textoHasGanado.GetComponent<Text> ().text = "TU RIVAL HA ABANDONADO.\n¡HAS GANADO LA PARTIDA!";
			cfg.refreshInfoRival (false, false);
		}
	}

	protected void gameRoomJoin ()
	{
		Application.LoadLevel (sfsGame.lastLobbyScene);
	}

	protected void parchisGameRoomJoin ()
	{
		Application.LoadLevel ("ParchisScene");
	}

	protected override void closeOpenInfoPartida (bool b)
	{
		scriptInfoPartida.gameObject.SetActive (b);
		scriptInfoPartida.panelFinJuego.SetActive (b);
	}
}
