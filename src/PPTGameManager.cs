/*
 * Runs a networked rock-paper-scissors match screen. On start it asks the server for the stored
 * match, and getUserGameResponse rebuilds the score balls, the last resolved round and any
 * half-played choice from the move list. The local choice goes out through enviarMovimiento. The
 * server's answers reach moveResponse or gameEND, which set both hands and play animacionManos.
 * Playing those hands leads to rondaTerminada, which draws the hands, adds a score ball and opens
 * the round or match panel. Input stays locked through bloqueado until clickSiguienteRonda, a
 * fresh load of an unfinished match, or bloquear(false) on the player's own turn clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using UnityEngine.SocialPlatforms;

public class PPTGameManager : GameManager {

	/// <summary>
	/// The underlying ints (piedra 0, papel 1, tijera 2) are the hand values exchanged with the
	/// server; -1 means no hand chosen, and it matches no case in the switches below.
	/// </summary>
	public enum tipoMano { piedra, papel, tijera }

	public GameObject panelSalirRealTime;
	public GameObject panelCargando;
	public GameObject panelConectionLost;
	public string idTurno;
	/// <summary>
	/// Rounds won by each side, which double as ball indexes: the next ball to colour is "UserBola"
	/// or "RivalBola" plus (count + 1).
	/// </summary>
	private int resultadoUser;
	private int resultadoRival;
	public GameObject manoUser;
	public GameObject manoRival;
	public Animation animacionManos;
	public Sprite bolaVerde;
	public Sprite bolaRoja;
	/// <summary>
	/// Set after a round ends, or when the match holds a single move entry; nothing in this class
	/// reads it.
	/// </summary>
	public bool enviarMov;
	/// <summary>
	/// Input lock for the hand buttons; _Update also forces it on every frame the hands animate.
	/// </summary>
	public bool bloqueado;
	public bool ganas;
	public bool partidaTerminada;
	private bool transicion_fin_partida;
	/// <summary>
	/// Raised by getUserGameResponse when a resolved round must be shown after loading, then
	/// consumed and cleared by hideCargando.
	/// </summary>
	private bool hayAnimacion;
	/// <summary>
	/// Winner of the latest round; the strings "empate" or "-1" mark a tie in rondaTerminada.
	/// </summary>
	public string idUserWin;
	public string idUserWinGame;
	/// <summary>
	/// Which player id the server stores as user1, used to map "hand"/"hand2" onto the local and
	/// rival hands.
	/// </summary>
	public string idUser1;
	public PPTScriptInformacionPartida scriptInfoPartida;

	public GameObject panelNotificaciones;
	public Animation animacionNotification;

	private static SFSObject datos_partida;
	private static SFSObject movimiento;

	private string textConectionLost = string.Empty;
	public int turno = 1;
	private int numRonda = 1;
	public int manoSeleccionada = -1;
	public int manoSeleccionadaRival = -1;
	/// <summary>
	/// Chooses in hideCargando between replaying the hands and jumping straight to rondaTerminada;
	/// cleared after a reconnection or once a finished match has been shown.
	/// </summary>
	public bool alRecargarMostrarAnimacion = true;
	private SFSObject param;
	private ConfigPPT cfg;

	private bool isDebug = true;

	protected override void _Start () {

		base._Start ();

		// The game id is copied from idGame2 before getGameData sends it to the server.
		this.sfsGame.idGame = this.sfsGame.idGame2;
		gameRequest = true;
		this.sfm._roomToJoin = "pptGame";
		this.cfg = ConfigPPT.instance;
		// The config is initialised here so later refreshInfoRival calls have it ready.
		this.cfg.initConfig ();
		this.sfsGame.listadoPartidas = null;
		this.sfsGame.listadoPartidasPPT = null;
		// The request goes out now, while the reply's handling later closes panelCargando through
		// a half-second timer.
		this.getGameData ();

		this.panelCargando.SetActive (true);
		this.sfsGame.lostConnexion = false;

		bolaVerde = Resources.Load<Sprite> ("Textures/PPT/bolaGanasRonda");
		bolaRoja = Resources.Load<Sprite> ("Textures/PPT/bolaPierdesRonda");

		GameObject.Find ("NombreUser").GetComponent<Text>().text = sfsGame.nameActualUser;
		GameObject.Find ("NombreRival").GetComponent<Text>().text = sfsGame.nameRivalUser;
		GameObject.Find ("NameRival").GetComponent<Text>().text = sfsGame.nameRivalUser.ToUpper();

		// The info panel stays hidden until a round or the match ends.
		this.scriptInfoPartida.gameObject.SetActive (false);
	}
	
	protected override void _Update () {
	
		// Only sets the lock; nothing here clears it when the animation stops.
		if(animacionManos != null && animacionManos.isPlaying) {
			bloqueado = true;
		}
	}

	protected override void connectedToSmartfox () {
		panelConectionLost.SetActive (false);
		// After a reconnection, any pending round is shown without replaying the hands.
		alRecargarMostrarAnimacion = false;
	}
	
	protected override void connectionLost() {
		sfsGame.lostConnexion = true;
		panelConectionLost.SetActive (true);
		textConectionLost = "\nReconectando... ";
		panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;
	}

	protected override void maxReconnectTimes() {
		Debug.Log ("***********************************maxReconnectTimes");
		panelConectionLost.SetActive (true);
		textConectionLost = "Lo sentimos, no podemos reconectar con el servidor.\nEntra mas tarde";
		panelConectionLost.GetComponentInChildren<Text>().text = textConectionLost;
	}

	/// <summary>
	/// Empty override, so this screen takes no action when asked to hide error messages.
	/// </summary>
	protected override void hideErrorMessages(){}

	protected void getGameData() {

		if (this.isDebug) {
			Debug.Log ("**********joinedGameRoom");
		}


		SFSObject data = new SFSObject ();
		data.PutUtfString ("idUser", this.sfsGame.idActualUser);
		data.PutUtfString ("idGame", this.sfsGame.idGame);


		// Only the user id and game id are sent; the whole match state comes back in the reply.
		this.sfm.sendSFSMessage ("getPptRequest", data, null);
	}

	public void gamesUserListResponse(SFSObject obj) {

	}

	/// <summary>
	/// Every "moves" entry is one round, holding handUser1/handUser2 (-1 if unplayed),
	/// idUser1/idUser2 and idUserWinner. A finished match takes its hands from the last entry and
	/// replays the earlier entries as balls. An unfinished one turns resolved rounds into balls,
	/// queues the second-to-last entry for replay, and reselects a half-played local choice.
	/// </summary>
	public void getUserGameResponse(SFSObject datosPartida) {

		if (this.isDebug) {
			Debug.Log ("----------------------------------------- getUserGameResponse");
			
			Debug.Log ("----partida ID: " + sfsGame.idGame);
			Debug.Log ("----partida userID " + this.sfsGame.idActualUser + " username " + this.sfsGame.nameActualUser);
			Debug.Log ("----partida rivalID "+ this.sfsGame.idRivalUser + " rivalname " + this.sfsGame.nameRivalUser);
			Debug.Log ("----idUser1 " + datosPartida.GetUtfString("idUser1"));
			Debug.Log ("----idWinner " + datosPartida.GetUtfString("idWinner"));
			Debug.Log ("----status " + datosPartida.GetUtfString("status"));
			Debug.Log ("----rivalInGame " + datosPartida.GetBool("rivalInGame"));
			Debug.Log ("----rivalConnected " + datosPartida.GetBool("rivalConnected"));
			Debug.Log ("----isWebUser " + datosPartida.GetBool("isWebUser"));
			Debug.Log ("--------------------hand " + datosPartida.GetInt("hand"));
			Debug.Log ("--------------------hand2 " + datosPartida.GetInt("hand2"));
			Debug.Log ("----moves " + datosPartida.GetSFSArray ("moves"));
		}
		
		if(datosPartida.GetBool("sendNotification")) {
			logAnalyticsEventSEND_NOTIFICATION();
		}

		partidaTerminada = false;
		ganas = false;
		bloqueado = false;
		// A reload replays every round, so the counts of an earlier load start again.
		resultadoUser = 0;
		resultadoRival = 0;
		numRonda = 1;
		idUser1 = datosPartida.GetUtfString("idUser1");
		idUserWinGame = datosPartida.GetUtfString("idWinner");

		// The match counts as over only when the stored winner is one of the two players; input is
		// then locked for good.
		if(idUserWinGame == sfsGame.idActualUser || idUserWinGame == sfsGame.idRivalUser) {
			bloqueado = true;
			partidaTerminada = true;
		}

		SFSArray moves = (SFSArray) datosPartida.GetSFSArray("moves");
		int sizeMoves = moves.Size();
		int hand = -1;
		int handUser = -1;
		int handRival = -1;
		int round = 1;

		if(idUserWinGame == sfsGame.idActualUser || idUserWinGame == sfsGame.idRivalUser) {
			// The last entry is the deciding round, and its hands are swapped when the local user
			// is stored as user2.
			if(moves.GetSFSObject(sizeMoves-1).GetUtfString("idUser1") == sfsGame.idActualUser) {
				manoSeleccionada = moves.GetSFSObject(sizeMoves-1).GetInt("handUser1");
				manoSeleccionadaRival = moves.GetSFSObject(sizeMoves-1).GetInt("handUser2");
			} else {
				manoSeleccionada = moves.GetSFSObject(sizeMoves-1).GetInt("handUser2");
				manoSeleccionadaRival = moves.GetSFSObject(sizeMoves-1).GetInt("handUser1");
			}
			
			idUserWin = moves.GetSFSObject(sizeMoves-1).GetUtfString("idUserWinner");
			// numRonda follows round inside the loop; with a single entry the loop never runs and
			// numRonda stays 0.
			numRonda --;
			round = 1;
			// The last entry is skipped because rondaTerminada adds its ball after hideCargando.
			// Example: [user wins, tie, rival wins, user wins] gives UserBola1 and RivalBola1
			// green, both counts 1, and round 3.
			for(int i = 0; i < (sizeMoves-1); i++) {
				// Only equality and -1 matter here, so the hands are read without mapping them to
				// players; the winner comes from idUserWinner.
				handUser = moves.GetSFSObject(i).GetInt("handUser1");
				handRival = moves.GetSFSObject(i).GetInt("handUser2");

				if(handUser != -1 && handRival != -1) {

					Debug.Log ("//////////// RONDA " + round);
					Debug.Log ("/////// numRonda " + numRonda);
					Debug.Log ("// partidaTerminada " + partidaTerminada);
					Debug.Log ("// (sizeMoves-1) " + (sizeMoves-1));

					// A tie adds no ball and does not advance the round.
					if(handUser != handRival) {
						if(moves.GetSFSObject(i).GetUtfString("idUserWinner") == sfsGame.idActualUser) {
							GameObject.Find("UserBola" +( resultadoUser + 1)).GetComponent<Image>().sprite = bolaVerde;
							resultadoUser ++;
						} else {
							GameObject.Find("RivalBola" +( resultadoRival + 1)).GetComponent<Image>().sprite = bolaVerde;
							resultadoRival ++;
						}
						
						round ++;
					}

				}
				numRonda = round;
				
			}

			// The next free slot on each side is reset to grey; rondaTerminada turns the winner's
			// slot green.
			GameObject.Find("UserBola" +( resultadoUser + 1)).GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/PPT/bolaGris");
			GameObject.Find("RivalBola" +( resultadoRival + 1)).GetComponent<Image>().sprite = Resources.Load<Sprite> ("Textures/PPT/bolaGris");
			hayAnimacion = true;
		} else {

			// Example: [user wins, rival wins, {-1,-1}] marks UserBola1 at i=0. At i=1 it queues
			// the rival's win for replay with numRonda 2, and at i=2 it finds no local hand, so no
			// button is clicked.
			for (int i = 0; i < sizeMoves; i++) {
				if(this.isDebug) {

					Debug.Log ("-------------------------------------------------------------------------------- i " + i + "  sizeMoves " + sizeMoves);
					Debug.Log ("--------------------this.sfsGame.idActualUser " + this.sfsGame.idActualUser);
					Debug.Log ("--------------------idUserWinner " + moves.GetSFSObject(i).GetUtfString("idUserWinner"));
					Debug.Log ("--------------------idUser1 " + moves.GetSFSObject(i).GetUtfString("idUser1"));
					Debug.Log ("--------------------idUser2 " + moves.GetSFSObject(i).GetUtfString("idUser2"));
					Debug.Log ("--------------------handUser1 " + moves.GetSFSObject(i).GetInt("handUser1"));
					Debug.Log ("--------------------handUser2 " + moves.GetSFSObject(i).GetInt("handUser2"));
				}

				handUser = moves.GetSFSObject(i).GetInt("handUser1");
				handRival = moves.GetSFSObject(i).GetInt("handUser2");
				// Picks the second-to-last entry as the round to replay when the last entry has no
				// hands yet, or holds a hand of someone other than the local user; with one entry,
				// i never equals sizeMoves - 2.
				if(i == sizeMoves - 2 && !partidaTerminada && ((moves.GetSFSObject(sizeMoves - 1).GetInt("handUser1") == -1 && moves.GetSFSObject(sizeMoves - 1).GetInt("handUser2") == -1) || (moves.GetSFSObject(sizeMoves - 1).GetInt("handUser1") != -1 && moves.GetSFSObject(sizeMoves - 1).GetUtfString("idUser1") != sfsGame.idActualUser) || (moves.GetSFSObject(sizeMoves - 1).GetInt("handUser2") != -1 && moves.GetSFSObject(sizeMoves - 1).GetUtfString("idUser2") != sfsGame.idActualUser))) {
					if(moves.GetSFSObject(i).GetUtfString("idUser1") == sfsGame.idActualUser) {
						manoSeleccionada = handUser;
						manoSeleccionadaRival = handRival;
					} else {
						manoSeleccionada = handRival;
						manoSeleccionadaRival = handUser;
					}
					
					idUserWin = moves.GetSFSObject(i).GetUtfString("idUserWinner");

					// A tied round leaves numRonda where it was.
					if(handUser != handRival) {
						numRonda = round;
					}
					
					Debug.Log ("animacion manos");
					hayAnimacion = true;
					
				}else if(handUser != -1 && handRival != -1) {

					Debug.Log ("//////////// RONDA " + round);
					Debug.Log ("/////// numRonda " + numRonda);
					Debug.Log ("// partidaTerminada " + partidaTerminada);
					Debug.Log ("// (sizeMoves-1) " + (sizeMoves-1));

					if(handUser != handRival) {
						// Decided rounds other than the replayed one become balls here, and round
						// advances once per decided round.
						if(!partidaTerminada || (partidaTerminada && round < (sizeMoves-1))) {
							if(moves.GetSFSObject(i).GetUtfString("idUserWinner") == sfsGame.idActualUser) {
								GameObject.Find("UserBola" +( resultadoUser + 1)).GetComponent<Image>().sprite = bolaVerde;
								resultadoUser ++;
							} else {
								GameObject.Find("RivalBola" +( resultadoRival + 1)).GetComponent<Image>().sprite = bolaVerde;
								resultadoRival ++;
							}

							if(handUser != handRival) {
								round ++;
							}
						}
					}
					numRonda = round;
					
				} else {
					// A half-played round keeps the local player's hand, whichever slot it was
					// stored in, so the matching button can be clicked again.
					if(handUser != -1 && moves.GetSFSObject(i).GetUtfString("idUser1") == sfsGame.idActualUser ) {
						hand = moves.GetSFSObject(i).GetInt("handUser1");
					} 

					if(handRival != -1 && moves.GetSFSObject(i).GetUtfString("idUser2") == sfsGame.idActualUser) {
						hand = moves.GetSFSObject(i).GetInt("handUser2");
					}
					
					switch (hand)
					{
						case (int)tipoMano.piedra:
							GameObject.Find("ButtonPiedra").GetComponent<PPTScriptBotones>().clickBoton();
							break;
						case (int)tipoMano.papel:
							GameObject.Find("ButtonPapel").GetComponent<PPTScriptBotones>().clickBoton();
							break;
						case (int)tipoMano.tijera:
							GameObject.Find("ButtonTijera").GetComponent<PPTScriptBotones>().clickBoton();
							break;
					}
				}
			}
		}

		if(sizeMoves == 1) {
			enviarMov = true;
		}

		// Both the config and the base class receive the rival's connection state. The loading
		// panel closes half a second later in hideCargando.
		this.cfg.refreshInfoRival (datosPartida.GetBool ("rivalConnected"), datosPartida.GetBool ("rivalInGame"));
		showInfoRivalStausConnexion (datosPartida.GetBool ("rivalConnected"), datosPartida.GetBool ("rivalInOtherGame"), partidaTerminada);
		setTimer(0.5f, "hideCargando");
	}

	/// <summary>
	/// The server's answer to a move. Both hands present means the round is resolved and the hands
	/// are replayed. A single hand means the game waits for the rival, and the screen only stays
	/// locked.
	/// </summary>
	public void moveResponse(SFSObject movimiento) {

		if (this.isDebug) {
			Debug.Log ("*****************************************************************moveResponse");
			Debug.Log ("--------------------idUserMove " + movimiento.GetUtfString ("userMove"));
			Debug.Log ("--------------------turn " + movimiento.GetUtfString ("turn"));
			Debug.Log ("--------------------idUserWin " + movimiento.GetUtfString ("idUserWin"));
			Debug.Log ("--------------------idUser1 " + movimiento.GetUtfString ("idUser1"));
			Debug.Log ("--------------------idUser2 " + movimiento.GetUtfString ("idUer2"));
			Debug.Log ("--------------------win " + movimiento.GetBool ("win"));
			Debug.Log ("--------------------round " + movimiento.GetInt ("round"));
			Debug.Log ("--------------------hand " + movimiento.GetInt ("hand"));
			Debug.Log ("--------------------hand2 " + movimiento.GetInt ("hand2"));
			Debug.Log ("--------------------bloqueado???? " + bloqueado);
		}

		int hand = movimiento.GetInt("hand");
		int hand2 = movimiento.GetInt("hand2");
		numRonda = movimiento.GetInt ("round");
		ganas = movimiento.GetBool("win");
		idUserWin = movimiento.GetUtfString ("idUserWin");
		this.idUser1 = movimiento.GetUtfString ("idUser1");
		// Locked until clickSiguienteRonda clears it.
		bloqueado = true;

		if(hand != -1 && hand2 != -1) {
			if(idUser1 == sfsGame.idActualUser) {
				manoSeleccionada = hand;
				manoSeleccionadaRival = hand2;
			} else {
				manoSeleccionada = hand2;
				manoSeleccionadaRival = hand;
			}
			scriptInfoPartida.BoxEspera.SetActive(false);
			scriptInfoPartida.BoxCuentaAtras.SetActive(true);
			animacionManos.Play();
		}
	}

	/// <summary>
	/// Works like moveResponse but also marks the match finished. Hands are mapped with the idUser1
	/// stored by an earlier load or move, since it is not read from obj.
	/// </summary>
	public void gameEND(SFSObject obj) {

		if (this.isDebug) {
			Debug.Log ("PARTIDA TERMINADA");
			Debug.Log ("----idUserWin " + obj.GetUtfString ("idUserWin"));
			Debug.Log ("----idUserWinGame " + obj.GetUtfString ("idUserWinGame"));
		}

		// The analytics action name is "TERMINA_" followed by the game's name.
		this.logAnalyticsEventUSERACTION("TERMINA_" + this.getGameNameById());

		this.bloqueado = true;
		this.partidaTerminada = true;
		this.idUserWinGame = obj.GetUtfString ("idUserWinGame");
		this.idUserWin = obj.GetUtfString ("idUserWin");
		this.numRonda = obj.GetInt ("round");

		int hand = obj.GetInt("hand");
		int hand2 = obj.GetInt("hand2");

		if(hand != -1 && hand2 != -1) {
			if(this.idUser1 == this.sfsGame.idActualUser) {
				manoSeleccionada = hand;
				manoSeleccionadaRival = hand2;
			} else {
				manoSeleccionada = hand2;
				manoSeleccionadaRival = hand;
			}
			this.scriptInfoPartida.BoxEspera.SetActive(false);
			this.scriptInfoPartida.BoxCuentaAtras.SetActive(true);
			this.animacionManos.Play();
		}
	}

	/// <summary>
	/// Only events about the rival matter; the second argument is false whether the rival connected
	/// or left.
	/// </summary>
	protected override void userConnexion(SFSObject datosConexion) {
		if (isDebug) {
			Debug.Log ("-------------- USER CONEXION -------------------");
		}

		if (datosConexion.GetUtfString ("idUser") == this.sfsGame.idRivalUser) {
			if (datosConexion.GetBool ("connected")) {
				this.cfg.refreshInfoRival (true, false);
			} else {
				this.cfg.refreshInfoRival (false, false);
			}
		}

	}


	private void inGame(SFSObject datosConexion) {

		if (this.isDebug) {
			Debug.Log ("--------------------------------------- IN GAME ----------------------------------------");
		}

		if (this.isDebug) {
			Debug.Log ("---------------------------datosConexion.GetBool (connected) " + datosConexion.GetBool ("connected"));
		}
		if (this.isDebug) {
			Debug.Log ("---------------------------datosConexion.GetUtfString (idGame) " + datosConexion.GetUtfString ("idGame"));
		}

		bool displayInfoRIG = true;
		// While the base class's PanelInfoRIG is showing, this notice is not shown and
		// endPuntosSuspensivos is raised instead.
		if (this.PanelInfoRIG.activeInHierarchy) {
			Debug.Log ("PANEL INFO AVISANDO ACTIVO");
			this.endPuntosSuspensivos = true;
			displayInfoRIG = false;
		}

		if (!this.partidaTerminada) {
			this.cfg.refreshInfoRival (true, datosConexion.GetBool ("connected"));
			// Capitalises only the first letter, so "rival" becomes "Rival".
			string nameRival = System.Char.ToUpper (this.sfsGame.nameRivalUser [0]) + this.sfsGame.nameRivalUser.Substring (1);

			if (!datosConexion.GetBool ("connected")) {
				if (displayInfoRIG) {
					// Switching the panel off and on again restarts it even when it is already
					// visible.
					this.panelNotificaciones.SetActive (false);
					this.panelNotificaciones.SetActive (true);
					this.panelNotificaciones.GetComponentInChildren<Text> ().text = nameRival + " ha salido de la partida";
				}else {
					this.panelNotificaciones.SetActive (false);
				}
			} else {
				// mostrar mensaje 
				if (displayInfoRIG) {
					this.panelNotificaciones.SetActive (false);
					this.panelNotificaciones.SetActive (true);
					this.panelNotificaciones.GetComponentInChildren<Text> ().text = nameRival + " ha entrado en la partida";
				} else {
					this.panelNotificaciones.SetActive (false);
				}
			}
			this.animacionNotification.Play ();
			// Fades the panel's image alpha up to 1 over one second, on scaled time.
			this.panelNotificaciones.GetComponent<Image> ().CrossFadeAlpha (1f, 1f, false);

		}
	}

	/// <summary>
	/// Awards a win by abandonment, but only while the match is unfinished and the event's game id
	/// matches this game.
	/// </summary>
	public void rivalLeave(SFSObject obj) {

		if (this.isDebug) {
			Debug.Log ("-------------- RIVAL LEAVE -------------------");
		}


		if (this.partidaTerminada == false) {
			// The event carries the id as an int while sfsGame keeps it as a string, so the two
			// are compared as text.
			if (obj.GetInt ("idGame").ToString () == this.sfsGame.idGame) {
				this.scriptInfoPartida.gameObject.SetActive (true);

				Debug.Log ("USUARIO WEB DESCONECTADO");
				Debug.Log ("HAS GANADO POR ABANDONO");
				this.panelSalirRealTime.SetActive (false);
				this.scriptInfoPartida.panelFinJuego.SetActive (true);
				
				GameObject.Find ("ResultadoNombreUser").GetComponent<Text> ().text = this.sfsGame.nameActualUser;
				GameObject.Find ("ResultadoNombreRival").GetComponent<Text> ().text = this.sfsGame.nameRivalUser;
				// Scores show "-" because the match did not end by rounds.
				GameObject.Find ("ResultadoUser").GetComponent<Text> ().text = "-";
				GameObject.Find ("ResultadoRival").GetComponent<Text> ().text = "-";
				this.scriptInfoPartida.textoHasGanado.GetComponent<Text> ().fontSize = 40;
				this.scriptInfoPartida.textoHasGanado.GetComponent<Text> ().text = "TU RIVAL HA ABANDONADO.\n¡HAS GANADO LA PARTIDA!";
				this.scriptInfoPartida.textoHasGanado.SetActive (true);
				this.cfg.refreshInfoRival (false, false);
			}
		}
	}

	public void errorTurn() {
		Debug.Log ("ERROR DE TURNO");
	}

	protected void gameRoomJoin() {
			// Returns to whichever lobby scene was last stored.
			Application.LoadLevel(this.sfsGame.lastLobbyScene);

	}

	protected void gameRoomExit(string userName) {
		Debug.Log ("gameRoomExit");

	}

	protected void pptGameRoomJoin() {
		Application.LoadLevel("PPTScene");
	}

	/// <summary>
	/// Sends the current manoSeleccionada and locks input. ganas is logged but not sent.
	/// </summary>
	public void enviarMovimiento() {

		if (this.isDebug) {
			Debug.Log ("::::::::::::::::::::::::::::::: ENVIAR MOVIMIENTO ::::::::::::::::::::::::::");
			Debug.Log ("////////////////////////////////////////////////// movePptRequest");
			Debug.Log ("// manoSeleccionada " + manoSeleccionada);
			Debug.Log ("// win " + ganas);
		}

		this.bloqueado = true;
		this.param = new SFSObject ();

		this.param.PutUtfString ("idUserMove", this.sfsGame.idActualUser);
		this.param.PutUtfString ("idUserRival", this.sfsGame.idRivalUser);
		this.param.PutUtfString ("idGame", this.sfsGame.idGame);
		this.param.PutInt ("hand", manoSeleccionada);
		this.sfm.sendSFSMessage ("movePptRequest", this.param, null);
		// Resets the base class's game timer once a move is sent.
		this.timerGame = 0f;
		
	}

	public void rondaTerminada() {

		Debug.Log ("++++++++++++++ RONDA TERMINADA numRonda " + numRonda);

		Image mano;
		mano = manoUser.GetComponent<Image>();

		// Local hands use the left-facing sprites and rival hands the right-facing ones; -1 leaves
		// the current sprite.
		switch(manoSeleccionada) {
		case (int)tipoMano.piedra:
			mano.sprite = Resources.Load<Sprite> ("Textures/PPT/mano_piedra_izq");
			break;
		case (int)tipoMano.papel:
			mano.sprite = Resources.Load<Sprite> ("Textures/PPT/mano_papel_izq");
			break;
		case (int)tipoMano.tijera:
			mano.sprite = Resources.Load<Sprite> ("Textures/PPT/mano_tijera_izq");
			break;
		}

		mano = manoRival.GetComponent<Image>();

		switch(manoSeleccionadaRival) {
		case (int)tipoMano.piedra:
			mano.sprite = Resources.Load<Sprite> ("Textures/PPT/mano_piedra_der");
			break;
		case (int)tipoMano.papel:
			mano.sprite = Resources.Load<Sprite> ("Textures/PPT/mano_papel_der");
			break;
		case (int)tipoMano.tijera:
			mano.sprite = Resources.Load<Sprite> ("Textures/PPT/mano_tijera_der");
			break;
		}

		// A tie adds no ball. Example: with resultadoUser 2 and the local user winning, UserBola3
		// turns green and the count becomes 3.
		if(manoSeleccionada != manoSeleccionadaRival) {
			if(idUserWin == sfsGame.idActualUser) {
				Debug.Log("numRonda " + numRonda);
				Debug.Log("resultadoUser " + resultadoUser);
				GameObject.Find("UserBola" +( resultadoUser + 1)).GetComponent<Image>().sprite = bolaVerde;
				resultadoUser ++;
			} else {
				Debug.Log("resultado rival" + resultadoRival);
				GameObject.Find("RivalBola" +( resultadoRival + 1)).GetComponent<Image>().sprite = bolaVerde;
				resultadoRival ++;
			}
		}

		this.scriptInfoPartida.BoxCuentaAtras.SetActive (false);
		this.scriptInfoPartida.gameObject.SetActive (true);

		// The match-end panel takes precedence over the round panels, and its scores are the ball
		// counts.
		if(partidaTerminada) {
			if(idUserWinGame == sfsGame.idActualUser) {
				Debug.Log("HAS GANADO");
				this.scriptInfoPartida.panelFinJuego.SetActive (true);
				
				GameObject.Find ("ResultadoNombreUser").GetComponent<Text> ().text = this.sfsGame.nameActualUser;
				GameObject.Find ("ResultadoNombreRival").GetComponent<Text> ().text = this.sfsGame.nameRivalUser;
				GameObject.Find ("ResultadoUser").GetComponent<Text> ().text = resultadoUser.ToString ();
				GameObject.Find ("ResultadoRival").GetComponent<Text> ().text = resultadoRival.ToString ();
				this.scriptInfoPartida.textoHasGanado.SetActive (true);
			} else {
				Debug.Log("HAS PERDIDO");
				this.scriptInfoPartida.panelFinJuego.SetActive (true);
				
				GameObject.Find ("ResultadoNombreUser").GetComponent<Text> ().text = this.sfsGame.nameActualUser;
				GameObject.Find ("ResultadoNombreRival").GetComponent<Text> ().text = this.sfsGame.nameRivalUser;
				GameObject.Find ("ResultadoUser").GetComponent<Text> ().text = resultadoUser.ToString();
				GameObject.Find ("ResultadoRival").GetComponent<Text> ().text = resultadoRival.ToString();
				this.scriptInfoPartida.textoHasPerdido.SetActive (true);
			}
		}else if(idUserWin == "empate" || idUserWin == "-1" ) {
			Debug.Log("EMPATE");
			this.scriptInfoPartida.panelEmpateRonda.SetActive (true);
		} else {
			Debug.Log("NO EMPATE");
			this.scriptInfoPartida.panelFinRonda.SetActive(true);
			if(idUserWin == sfsGame.idActualUser) {
				this.scriptInfoPartida.BoxHasGanadoRonda.SetActive(true);
			} else {
				this.scriptInfoPartida.BoxHasPerdidoRonda.SetActive(true);
			}
		}
		// The screen stays locked here; the next round starts only through clickSiguienteRonda.
		this.enviarMov = true;
	}

	/// <summary>
	/// Called by timer after loading. If a resolved round is pending, it shows the local choice and
	/// replays the hands, which ends in rondaTerminada; with alRecargarMostrarAnimacion off it runs
	/// rondaTerminada at once.
	/// </summary>
	public void hideCargando() {

		Debug.Log ("hide cargando");
		
		// Only the loading panel closes when no round is pending.
		panelCargando.SetActive (false);
		
		if (hayAnimacion==true) {
			this.scriptInfoPartida.BoxElegir.SetActive(false);
			this.scriptInfoPartida.BoxEspera.SetActive(false);
			this.scriptInfoPartida.BoxCuentaAtras.SetActive(true);

			switch(manoSeleccionada)
			{
				case (int)tipoMano.piedra:
					GameObject.Find("ButtonPiedra").GetComponent<PPTScriptBotones>().selectBoton();
					break;
				case (int)tipoMano.papel:
					GameObject.Find("ButtonPapel").GetComponent<PPTScriptBotones>().selectBoton();
					break;
				case (int)tipoMano.tijera:
					GameObject.Find("ButtonTijera").GetComponent<PPTScriptBotones>().selectBoton();
					break;
				default:
					break;
			}
			
			hayAnimacion = false;
			if(alRecargarMostrarAnimacion) {
				animacionManos.Play();
			} else {
				rondaTerminada();
			}

			// A finished match is replayed only once; later loads jump straight to the result.
			if (partidaTerminada) {
				alRecargarMostrarAnimacion = false;
			}
		}
	}
	
	/// <summary>
	/// Clears the round panels, restores the button and closed-hand sprites, resets both hands to
	/// -1 and unlocks input for the next choice.
	/// </summary>
	public void clickSiguienteRonda() {

		this.scriptInfoPartida.BoxHasGanadoRonda.SetActive (false);
		this.scriptInfoPartida.BoxHasPerdidoRonda.SetActive (false);
		this.scriptInfoPartida.panelFinRonda.SetActive (false);
		this.scriptInfoPartida.panelEmpateRonda.SetActive (false);
		this.scriptInfoPartida.gameObject.SetActive (false);
		this.scriptInfoPartida.BoxElegir.SetActive (true);
		GameObject.Find ("ButtonPiedra").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/PPT/btn_piedra");
		GameObject.Find ("ButtonPapel").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/PPT/btn_papel");
		GameObject.Find ("ButtonTijera").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/PPT/btn_tijera");
		this.manoUser.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/PPT/mano_cerrada_izq");
		this.manoRival.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Textures/PPT/mano_cerrada_der");
		
		this.manoSeleccionada = -1;
		this.manoSeleccionadaRival = -1;
		this.bloqueado = false;
		
	}

	public void clickVolver() {
		Debug.Log ("clickVolver");
		// Outside real-time mode the screen is left by joining the "game" room; in real time a
		// confirmation panel opens instead.
		if(sfsGame.gameMode != "realTime") {
			this.logAnalyticsEventCLOSEGAME();
			sfm.smartFox.Send (new Sfs2X.Requests.JoinRoomRequest("game"));
		} else {
			this.pushBackRealTime ();
		}
	}

	/// <summary>
	/// The confirmed exit, which leaves through the "game" room in any mode.
	/// </summary>
	public void clickSalir() {
		this.logAnalyticsEventCLOSEGAME();
		sfm.smartFox.Send (new Sfs2X.Requests.JoinRoomRequest("game"));	
	}

	public void pushBackRealTime() {
		this.panelSalirRealTime.SetActive (true);
	}

	/// <summary>
	/// Locking always works, while unlocking takes effect only on the local user's turn. Example:
	/// if idTurno holds the rival's id, bloquear(false) leaves bloqueado unchanged.
	/// </summary>
	public void bloquear(bool bloq) {
		
		if(bloq == false) {

			if(this.idTurno == sfsGame.idActualUser) {
				this.bloqueado = bloq;
			}
			
		} else {
			this.bloqueado = bloq;
		}
	}

	/// <summary>
	/// Shows or hides the round and match info panel as the base class requests.
	/// </summary>
	protected override void closeOpenInfoPartida(bool b) {
		this.scriptInfoPartida.gameObject.SetActive (b);
	}
	
}
