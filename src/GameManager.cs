/*
 * Abstract base for game-scene managers, built on SceneManager, which uses the SmartFox client
 * through sfm and session data in sfsGame. It logs analytics on start, turns a new-game server
 * response into a scene load, and runs the rematch handshake. It also shows a waiting-for-rival
 * panel with a countdown and animated dots. The countdown and dots coroutines share
 * endPuntosSuspensivos: setting it stops both, and whether it was already set when the countdown
 * ends decides which message appears. Subclasses supply closeOpenInfoPartida, which is called with
 * false when the rematch panels open and with true when they close.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Collections;

using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

public abstract class GameManager : SceneManager
{
    /// <summary>
    /// The scene chosen by newUserGameResponse; loadGameScene reads it, including when setTimer
    /// triggers it later.
    /// </summary>
    protected string sceneToLoad;

    public GameObject panelRevancha;
    public GameObject panelEsperandoNoAcepto;
    public GameObject esperandoRevancha;
    public GameObject panelRespuestaRevancha;
    public GameObject PanelInfoRIG; //Espera que se una rival
    public GameObject PanelInfoRIGTextNoResp; //Panel de no unión del rival
    public GameObject PanelInfoRIGEsperando; //Espera que se una rival
    public GameObject PanelInfoRIGEsperandoAvisando;
    public GameObject PanelInfoRIGEsperandoCount;
    public GameObject PanelInfoRIGEsperandoPuntos;
    /// <summary>
    /// Public stop flag for the countdown and dots coroutines; countdown sets it itself when time
    /// runs out.
    /// </summary>
    public bool endPuntosSuspensivos;

    public GameObject PanelAbandonarPartida;

    protected abstract void closeOpenInfoPartida(bool b);



    /////////////////////////////////////
    // ANALYTICS
    /////////////////////////////////////

    static private Dictionary<string, int> eventCounts;

    protected override void _Start()
    {
        // The current scene's name is mapped to the game label used in the analytics event names.
        gameName = getGameName(Application.loadedLevelName);
        logAnalyticsEventINGAME();
        // The open-notification event is logged once, and the flag is then cleared so later scenes
        // do not log it again.
        if (sfsGame.sendOpenNotification)
        {
            logAnalyticsEventOPEN_NOTIFICATION();
            sfsGame.sendOpenNotification = false;
        }
        logAnalyticsEventUSERACTION("IN_" + gameName);
    }

    /// <summary>
    /// Matches lowercase substrings in order and returns the first hit, e.g. C4Scene becomes
    /// c4scene and yields CONECTA4. A name that matches none returns an empty string.
    /// </summary>
    protected string getGameName(string levelName)
    {
        levelName = levelName.ToLower();
        if (levelName.Contains("ahorcado"))
            return "AHORCADO";
        if (levelName.Contains("c4"))
            return "CONECTA4";
        if (levelName.Contains("parchis"))
            return "PARCHIS";
        if (levelName.Contains("ajedrez"))
            return "AJEDREZ";
        if (levelName.Contains("domino"))
            return "DOMINO";
        if (levelName.Contains("ppt"))
            return "PPT";
        return string.Empty;
    }
    protected override void _Update()
    {

    }



    protected override void connectedToSmartfox()
    {

    }

    protected override void maxReconnectTimes()
    {

    }

    protected override void hideErrorMessages()
    {

    }



	protected void newUserGameResponse (SFSObject resp)
	{
			Debug.Log ("**********newUserGameResponse");
			sfsGame.nameRivalUser = resp.GetUtfString ("nameRival");
			sfsGame.idRivalUser = resp.GetUtfString ("idRival");
			// The server sends idGame as an int, and it is stored as a string.
			sfsGame.idGame = resp.GetInt ("idGame").ToString ();
		sfsGame.idGame2 = resp.GetInt ("idGame").ToString ();
		
			Debug.Log ("this.sfsGame.idRivalUser " + sfsGame.idRivalUser);
			Debug.Log ("this.sfsGame.nameRivalUser " + sfsGame.nameRivalUser);
			Debug.Log ("this.sfsGame.idGame " + sfsGame.idGame);
			Debug.Log ("this.sfsGame.gameType " + sfsGame.gameType);
			// gameType is a numeric string code, and each listed code picks the scene that
			// loadGameScene loads right after the switch.
			switch (sfsGame.gameType) {
			case "0":
					sceneToLoad = "AhorcadoScene";
					break;
			case "1":
					sceneToLoad = "C4Scene";
					break;
			case "2":
					sceneToLoad = "PPTScene";
					break;
			case "3":
					// Code 3 also reads idUserReparte from the response.
					sfsGame.idUserReparte = resp.GetUtfString ("idUserReparte");
					sceneToLoad = "DominoScene";
					break;
			case "4":
					break;
			case "5":
					sceneToLoad = "ParchisScene";
					break;
			case "6":
					sceneToLoad = "AjedrezScene";
					break;
			}
		loadGameScene ();
	}
	
	private void loadGameScene ()
	{
		Application.LoadLevel (sceneToLoad);
	}

	protected void gameRoomJoin ()
	{
		Application.LoadLevel ("PantallaInicialScene");
	}

	protected void ahorcadoGameRoomJoin ()
	{
		// Hands setTimer a 2-second delay and the name of loadGameScene, which loads whatever
		// scene sceneToLoad holds at that time.
		setTimer(2f, "loadGameScene");
	}

	protected void conecta4GameRoomJoin ()
	{
		setTimer(2f, "loadGameScene");
	}

	protected void pptGameRoomJoin ()
	{
		setTimer(2f, "loadGameScene");
	}

	protected void parchisGameRoomJoin ()
	{
		setTimer(2f, "loadGameScene");
	}

	protected void dominoGameRoomJoin ()
	{
		setTimer(2f, "loadGameScene");
	}

	protected void ajedrezGameRoomJoin ()
	{
		setTimer(2f, "loadGameScene");
	}

	protected void gameRoomExit (string userName)
	{
			Debug.Log ("gameRoomExit");
	}

	protected void ahorcadoGameRoomExit (string userName)
	{
			Debug.Log ("ahorcadoGameRoomExit");
	}

	protected void conecta4GameRoomExit ()
	{
			Debug.Log ("conecta4GameRoomExit");
	}

	protected void pptGameRoomExit (string userName)
	{
			Debug.Log ("pptGameRoomExit");
	}

	protected void parchisGameRoomExit (string userName)
	{
			Debug.Log ("parchisGameRoomExit");
	}

	protected void dominoGameRoomExit (string userName)
	{
			Debug.Log ("dominoGameRoomExit");
	}

	protected void ajedrezGameRoomExit (string userName)
	{
			Debug.Log ("ajedrezGameRoomExit");
	}


    public void clickRevancha()
    {
        Debug.Log("click REVANCHA");
        closeOpenInfoPartida(false);
        // Sends REQUEST on the rivalRematchRequest command with both user ids, the game type and
        // the game id; acceptRivalRematch sends ACCEPTED on the same command.
        SFSObject obj = new SFSObject();
        obj.PutUtfString("idUser", sfsGame.idActualUser);
        obj.PutUtfString("idRival", sfsGame.idRivalUser);
        obj.PutUtfString("gameType", sfsGame.gameType);
        obj.PutUtfString("typeRequest", "REQUEST");
        obj.PutUtfString("idGame", sfsGame.idGame);
        sfm.sendSFSMessage("rivalRematchRequest", obj);
        esperandoRevancha.SetActive(true);
        panelRevancha.SetActive(true);
        Text textoTimer = GameObject.Find("CountDownText").GetComponent<Text>();
        StartCoroutine(countdown(15, textoTimer));
        // After 15 seconds, matching the countdown, showPanelNoRivalRematch replaces the waiting
        // text with the no-answer panel.
        setTimer(15f, "showPanelNoRivalRematch");
    }

    public void newRivalRematchRequestResponse()
    {
        Debug.Log("rivalRematchRequestResponse");
        esperandoRevancha.gameObject.SetActive(false);
        closeOpenInfoPartida(false);
        esperandoRevancha.SetActive(false);
        panelEsperandoNoAcepto.SetActive(false);
        panelRespuestaRevancha.SetActive(true);
        panelRevancha.SetActive(true);
        // The incoming request stays on screen for 20 seconds; showPanelFinPartida then closes the
        // rematch panels and restores the end-of-game info.
        setTimer(20f, "showPanelFinPartida");
    }

    public void acceptRivalRematch()
    {
        Debug.Log("accept rival rematch");
        SFSObject obj = new SFSObject();
        obj.PutUtfString("idUser", sfsGame.idActualUser);
        obj.PutUtfString("idRival", sfsGame.idRivalUser);
        obj.PutUtfString("gameType", sfsGame.gameType);
        obj.PutUtfString("typeRequest", "ACCEPTED");
        obj.PutUtfString("idGame", sfsGame.idGame);
        sfm.sendSFSMessage("rivalRematchRequest", obj);
    }

    public void refuseRivalRematch()
    {
        Debug.Log("refuse rival rematch");
        // Refusing sends nothing to the rival and only joins the room named game.
        sfm.smartFox.Send(new JoinRoomRequest("game"));
    }

    public void showPanelNoRivalRematch()
    {
        esperandoRevancha.SetActive(false);
        panelEsperandoNoAcepto.SetActive(true);
    }

    public void showPanelFinPartida()
    {
        panelRevancha.SetActive(false);
        panelRespuestaRevancha.SetActive(false);
        closeOpenInfoPartida(true);
    }

	/// <summary>
	/// Counts down from timeLeft in 1.3-second steps until it reaches zero or endPuntosSuspensivos
	/// is set, so countdown(30) runs for at most 39 seconds.
	/// </summary>
	public IEnumerator countdown (int timeLeft) {    //antes de entrar a la cpartida
		Debug.Log ("++++++++++++++++++++++++++++++++++++++++++++++++ CUENTA ATRAS ++++++++++++++++++++++++++++++++++++");
		PanelInfoRIGEsperandoCount.GetComponent<Text>().text = timeLeft.ToString();
		while(timeLeft > 0 && !endPuntosSuspensivos) 
		{
			// Normal time scale is forced around each wait because WaitForSeconds uses scaled time
			// and would stall if timeScale were 0.
			Time.timeScale = 1.0f;
			yield return new WaitForSeconds(1.3f);
			Time.timeScale = 1.0f;
			timeLeft--;
			PanelInfoRIGEsperandoCount.GetComponent<Text>().text = timeLeft.ToString();
		}
		PanelInfoRIGEsperando.SetActive(false);
		PanelInfoRIGTextNoResp.SetActive(false);
		PanelInfoRIGTextNoResp.SetActive(true);
		// If the flag is still clear, time ran out: the no-response text is shown and the flag is
		// set, which also stops puntosSuspensivos. If the flag was already set elsewhere, the
		// rival has joined.
		if (!endPuntosSuspensivos)
		{
			PanelInfoRIGTextNoResp.GetComponent<Text>().text = sfsGame.nameRivalUser + " no ha respondido.";
			endPuntosSuspensivos = true;
		}else{
			PanelInfoRIGTextNoResp.GetComponent<Text>().text = sfsGame.nameRivalUser + " ha entrado en la partida!";
		}
		// In both cases the info panel closes 3.3 seconds later.
		StartCoroutine(closeGameObject(3.3f, PanelInfoRIG));
	}
	/// <summary>
	/// After the delay, hides the result text and shows the waiting section again so the panel is
	/// ready for its next use, then hides the given panel.
	/// </summary>
	public IEnumerator closeGameObject (float timeLeft, GameObject panel) {
		Debug.Log ("closeGameObject");
			Time.timeScale = 1.0f;
			yield return new WaitForSeconds(timeLeft);
			Time.timeScale = 1.0f;
			PanelInfoRIGTextNoResp.SetActive(false);
			PanelInfoRIGEsperando.SetActive(true); //nueva info
			panel.SetActive(false);	//cierro el panel info
	}
	public void showInfoRivalStausConnexion (bool rivalConnected, bool rivalInOtherGame, bool gameEnd)
	{
		// Once the game has ended, the panel is only hidden; a connected rival who is not in
		// another game gets no panel.
		if(!gameEnd)
		{	//si la partida no ha terminado hasta ahora...
			if(!rivalConnected){	//el rival no está en el lobby
				//Mensaje en panel central indicando que no se ha conectado al lobby.
		
				PanelInfoRIG.SetActive(true);
				PanelInfoRIGEsperando.SetActive(true);
				PanelInfoRIGTextNoResp.SetActive(false); //Panel de no unión del rival
				PanelInfoRIGEsperandoAvisando.SetActive(true);
				PanelInfoRIGEsperandoAvisando.GetComponent<Text>().text = "Avisando a " + sfsGame.nameRivalUser + " para que juegue";
				// The flag is cleared before both coroutines start so that their loops run; the
				// dots and the 30-step countdown then stop together through that flag.
				endPuntosSuspensivos = false;
				StartCoroutine(puntosSuspensivos());
				StartCoroutine(countdown(30));
			}else if(rivalInOtherGame){
				//mostrar mensaje de rival ocupado
				PanelInfoRIG.SetActive(true);
				// A rival busy in another game gets a short message, and the panel closes after
				// 3.3 seconds with no countdown.
				PanelInfoRIGEsperando.SetActive(false);
				PanelInfoRIGTextNoResp.SetActive(true);
				PanelInfoRIGTextNoResp.GetComponent<Text>().text = sfsGame.nameRivalUser + " esta jugando otra partida.";
				
				StartCoroutine(closeGameObject(3.3f, PanelInfoRIG));
			}
		}else
		{
			PanelInfoRIG.SetActive(false);
		}		
	}
	private IEnumerator puntosSuspensivos(){
		
		// The six characters, each shown about 0.2167 seconds apart, take 1.3 seconds, the same as
		// one countdown step.
		string message = " . . .";
		
		// The flag is checked only between full cycles, so the dots finish their current line
		// after it is set.
		while(!endPuntosSuspensivos){
			//paint all text
			PanelInfoRIGEsperandoPuntos.GetComponent<Text>().text = string.Empty;
			// for each of the characters in the message string
			foreach (char letter in message.ToCharArray()){
				//show one more letter
				PanelInfoRIGEsperandoPuntos.GetComponent<Text>().text += letter;
				//wait about .2 seconds before showing the next letter
				Time.timeScale = 1.0f;
				yield return new WaitForSeconds(0.21666665f);
				Time.timeScale = 1.0f;
			}
		}
	
	}

	public void clickAbandonarPartida ()
	{
		PanelAbandonarPartida.SetActive (true);
	}
	
	public void cancelarAbandonarPartida ()
	{
		PanelAbandonarPartida.SetActive (false);
	}
	
	public void aceptarAbandonarPartida ()
	{
		Debug.Log ("ACEPTAR ABANDONAR PARTIDA");
		// Asks the server through leaveDeleteGameRequest to leave the game lobby, logs an
		// ABANDONAR_ user action, then closes the dialog and joins the room named game.
		SFSObject obj = new SFSObject ();
		
		obj.PutUtfString ("idUser", sfsGame.idActualUser);
		obj.PutUtfString ("idGame", sfsGame.idGame);
		obj.PutUtfString ("gameType", sfsGame.gameType);
		obj.PutUtfString ("action", "leaveGameLobby");
		sfm.sendSFSMessage ("leaveDeleteGameRequest", obj);
		
		logAnalyticsEventUSERACTION("ABANDONAR_" + getGameNameById());
		PanelAbandonarPartida.SetActive (false);
		sfm.smartFox.Send (new JoinRoomRequest ("game"));
	}

}
