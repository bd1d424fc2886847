/*
 * Acts as the abstract base for every scene controller. Start binds the SmartFoxManager singleton,
 * registers this GameObject as the current scene, and calls the subclass hooks. Each Update starts
 * timers queued by flags, handles Escape, runs _Update and, while gameRequest is set, sends a
 * keep-alive every 30 seconds. In matchmaking, newUserGameRequestCommon sends the request and
 * newUserGameResponseCommon stores the rival data and calls loadGame, which joins the game's room.
 * A room-join handler then queues a two-second timer that loads the chosen scene by name. The
 * analytics helpers fill the shared analytics fields and then send them through analyticLogEvent.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Process = System.Diagnostics.Process;
using Random = System.Random;

#endregion

public abstract class SceneManager : MonoBehaviour
{
    /// <summary>
    /// -1 means no finger owns the scroll; controlScroll claims it for the first finger that begins
    /// and releases it only when that finger ends or is cancelled.
    /// </summary>
    public int ScrollTouchID = -1;

    /// <summary>
    /// Scroll position captured at the moment a finger takes ownership.
    /// </summary>
    public Vector2 ScrollTouchOrigin;
    /// <summary>
    /// Vertical touch delta per second, truncated to a whole number by an int cast in
    /// controlScroll.
    /// </summary>
    private float scrollVelocity;
    private float Speed = 10f;
    private float timeTouchPhaseEnded;

    /// <summary>
    /// Reset to false on every controlScroll call; becomes true only when the owning finger moved
    /// during that call.
    /// </summary>
    public bool scrolling;

    /// <summary>
    /// Reset to true on every controlScroll call, and false on the call where a finger takes
    /// ownership, so a touch that starts a scroll does not also press a button.
    /// </summary>
    public bool canUseButton;

    /// <summary>
    /// Screen width divided by 768, set in Start; for example a 1536-pixel-wide screen gives 2,
    /// which halves the touch deltas applied to scrolling.
    /// </summary>
    public float guiRatio;

    /// <summary>
    /// Chosen by loadGame and read later by loadGameScene after the join timer fires.
    /// </summary>
    public string sceneToLoad;

    /// <summary>
    /// Assigned in Start, so most members that use sfm or sfsGame need Start to have run first.
    /// </summary>
    protected SmartFoxManager sfm;
    public SmartFoxGame sfsGame;

    /// <summary>
    /// timeLeft is the wait in seconds for the next timer; timerFunction names the method sent by
    /// SendMessage when that wait ends, and an empty value sends nothing.
    /// </summary>
    protected float timeLeft;
    private string timerFunction = string.Empty;

    /// <summary>
    /// Requests consumed by Update, so a timer starts on the next frame rather than when setTimer
    /// is called.
    /// </summary>
    protected bool executeTimer, executeTimerNoFunction;

    /// <summary>
    /// When gameRequest is true, Update adds frame time to timerGame and fires a keep-alive each
    /// time it reaches timerMaxGame (30 seconds).
    /// </summary>
    protected bool gameRequest;
    protected float timerGame;
    private float timerMaxGame = 30f;

    /// <summary>
    /// Checked by countdown before each one-second step; this class never resets it.
    /// </summary>
    protected bool breakCountDown;

    /// <summary>
    /// The analytics fields are shared scratch state: each logAnalytics helper overwrites category,
    /// action and label before sending, but analyticsValue is never set here and keeps its
    /// inspector or default value.
    /// </summary>
    public GoogleAnalyticsV3 googleAnalytics;
    public string analyticsCategory = "";
    public string analyticsAction = "";
    public string analyticsLabel = "";
    public long analyticsValue;

    /// <summary>
    /// Used as the analytics category and in the close and notification event names.
    /// </summary>
    public string gameName;

    /// <summary>
    /// Order matters: sfm and sfsGame are set before hideErrorMessages and _Start so subclasses can
    /// use them, while guiRatio is computed only after _Start, so _Start still sees the field's
    /// earlier value.
    /// </summary>
    void Start()
    {
        googleAnalytics.LogScreen(Application.loadedLevelName + " Screen");

        Debug.Log("##############################################################################");
        Debug.Log("############################# START SCENEMANAGER #############################");
        Debug.Log("##############################################################################");
        Debug.Log("############################# " + Application.loadedLevelName +
                  " #############################");
        Debug.Log("");
        sfm = SmartFoxManager.instance;

        sfm.SceneActualGameObject = gameObject;
        sfsGame = sfm.sfsGame;

        hideErrorMessages();

        // Remembers in sfsGame.lastLobbyScene which of the two lobby scenes was loaded most
        // recently.
        if (Application.loadedLevelName == "LobbyNewScene" || Application.loadedLevelName == "GameLobbyScene")
            sfsGame.lastLobbyScene = Application.loadedLevelName;

        _Start();
        guiRatio = Screen.width / 768f;

        // Reports load time in milliseconds, for example 1.25 seconds since level load gives 1250.
        googleAnalytics.LogTiming("Tiempo de carga partida",
            (long) (Time.timeSinceLevelLoad* 1000f),
            Application.loadedLevelName, "Start");
    }


    void Update()
    {
        // Clearing the flag before starting the coroutine means one setTimer call starts exactly
        // one timer.
        if (executeTimer)
        {
            executeTimer = false;
            StartCoroutine(timer());
            executeTimer = false;
        }

        if (executeTimerNoFunction)
        {
            executeTimerNoFunction = false;
            StartCoroutine(timerNoFunction());
            executeTimerNoFunction = false;
        }
        
        // GetKeyDown is true only on the frame the key goes down, so a long press runs onPushBack
        // once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            onPushBack();
        }

        _Update();
        // At 30 seconds or more the accumulator restarts from 0 whether or not the client is
        // connected, so a disconnected interval simply passes with no message sent.
        if(gameRequest)
        {
            //PON EL TIMER A FUNCIONAR
            timerGame += Time.deltaTime;

            if (timerGame >= timerMaxGame)
            {
                timerGame = 0f;
                if (sfm.smartFox.IsConnected)
                {
                    Debug.Log(" * * * * * * * * * * * * * * * * * keepConnectionTimeRequest * * * * * * * * * * *  * * ");
                    sfm.sendSFSMessage("keepConnectionTimeRequest", null);
                    
                }
                
            }
        }

    }

    /// <summary>
    /// Needs an active object named ButtonReconectar, because GameObject.Find returns null for
    /// missing or inactive objects and SetActive would then throw. It then sets the reconnect count
    /// to one less than numReconnectedTimes and raises the manager's connect-timer flag.
    /// </summary>
    public void reconectar()
    {
        GameObject.Find("ButtonReconectar").SetActive(false);

        sfm.reconnectTimes = sfm.numReconnectedTimes - 1;

        sfm.executeConnectTimer = true;

        googleAnalytics.LogEvent(Application.loadedLevelName + "Game", "Event", "Reconectando", sfm.reconnectTimes);
    }

    /// <summary>
    /// Only a false "idGCMSaved" changes anything: GCMid becomes "-1". A true value leaves the
    /// stored id as it is.
    /// </summary>
    public void setGCMIdResponse(SFSObject obj)
    {
        var resorceSaved = obj.GetBool("idGCMSaved");
        if (!resorceSaved)
        {
            sfsGame.GCMid = "-1";
        }
    }

    /// <summary>
    /// Hooks each concrete scene implements: hideErrorMessages and _Start run from Start, _Update
    /// runs on every Update, and connectedToSmartfox is reached by name through gameRoomJoin.
    /// </summary>
    abstract protected void hideErrorMessages();

    abstract protected void connectedToSmartfox();

    abstract protected void connectionLost();

    abstract protected void userConnexion(SFSObject obj);

    abstract protected void maxReconnectTimes();

  	abstract protected void _Start();


    abstract protected void _Update();


    //==================================================================
    //============================= METODOS ============================
    //==================================================================

    protected void setActiveChildrenGameObject(string gameObjectName, bool state)
    {
        // Only direct children are toggled, not the named object itself or deeper descendants; the
        // named object must be active for GameObject.Find to return it.
        foreach (Transform child in GameObject.Find(gameObjectName).transform)
            child.gameObject.SetActive(state);
    }



    /// <summary>
    /// timerFunction is read only when a wait ends, so a second setTimer call before then replaces
    /// the method that an already-running timer will send.
    /// </summary>
    protected void setTimer(float timeLeft, string functionName)
    {
        this.timeLeft = timeLeft;
        timerFunction = functionName;

        executeTimer = true;

        Debug.Log("TIMER CONFIGURED! TIME: " + this.timeLeft + " function: " + timerFunction);
        
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so timeScale is forced to 1 first; at 0 the wait would
    /// never finish. SendMessage reaches methods of any access level on this GameObject's
    /// components by name and logs an error if none match.
    /// </summary>
    protected IEnumerator timer()
    {
        Debug.Log("TIMER");
        Time.timeScale = 1.0f;
        yield return new WaitForSeconds(timeLeft);
        Time.timeScale = 1.0f;

        if (timerFunction != string.Empty)
            SendMessage(timerFunction);

        timerFunction = string.Empty;

        Debug.Log("EXECUTE TIMERFUNCTION!  " + timerFunction);
        

    }

    /// <summary>
    /// Same wait as timer but with nothing invoked afterwards.
    /// </summary>
    protected IEnumerator timerNoFunction()
    {
        Debug.Log("TIMER sin funcion");
        Time.timeScale = 1.0f;
        yield return new WaitForSeconds(timeLeft);
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Returns the new vertical scroll value; callers must store it back. For example, with
    /// guiRatio 2 an owning finger that moves 40 pixels adds 40 / 2 * 1.2 = 24. A release also adds
    /// that finger's last delta.
    /// </summary>
    public float controlScroll(Vector2 scrollPosition)
        
    {
        canUseButton = true;
        scrolling = false;

        for (var i = 0; i < Input.touchCount; ++i)
        {
            var touch = Input.touches[i];

            // A finger that begins while another already owns the scroll is ignored.
            if (touch.phase == TouchPhase.Began)
            {
                if (ScrollTouchID == -1)
                {
                    ScrollTouchID = touch.fingerId;
                    ScrollTouchOrigin = scrollPosition;
                    canUseButton = false;
                }
            }

            // Only the owning finger ending clears ownership.
            if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && touch.fingerId == ScrollTouchID)
            {
                ScrollTouchID = -1;
                // Each release lowers Speed by 5 times the frame time.
                Speed = Speed - 5 * Time.deltaTime;
                scrollPosition.y += touch.deltaPosition.y / guiRatio*1.2f;
                
                scrollVelocity = (int) (touch.deltaPosition.y / touch.deltaTime);
                timeTouchPhaseEnded = Time.time;

                // scrolling is true here only if the owning finger moved earlier in this same
                // loop, so a release without movement leaves buttons usable.
                if (!scrolling)
                    canUseButton = true;
            }

            if (touch.phase == TouchPhase.Moved)
            {
                if (touch.fingerId == ScrollTouchID)
                {
                    scrollPosition.y += touch.deltaPosition.y / guiRatio*1.2f;
                    scrolling = true;
                }
            }
            // Recomputed for every touch, so the last touch in the list decides the stored
            // velocity.
            scrollVelocity = (int) (touch.deltaPosition.y / touch.deltaTime);
        }

        return scrollPosition.y;
    }

    /// <summary>
    /// Quits and kills the process when sfm is null, when the client is disconnected or in no room,
    /// or when the scene is LobbyNewScene or PantallaInicialScene. Outside the "game" room it goes
    /// back to that room, or sends pushBackRealTime in realTime mode. Inside it, it cancels
    /// matchmaking, returns to the lobby, or quits, depending on the scene.
    /// </summary>
    public void onPushBack()
    {
        Debug.Log("|||||||||||||||||||||| onPushBack |||||||||||||||||||||");
        Debug.Log("Application.loadedLevelName " + Application.loadedLevelName);

        if (sfm != null)
        {
            if (sfm.smartFox.IsConnected && sfm.smartFox.LastJoinedRoom != null)
            {
                Debug.Log("this.sfm.smartFox.LastJoinedRoom.Name " + sfm.smartFox.LastJoinedRoom.Name);

                if (Application.loadedLevelName == "LobbyNewScene" || Application.loadedLevelName == "PantallaInicialScene")
                {
                    Application.Quit();
                    // Process.Kill ends the process right after Application.Quit is requested
                    // instead of waiting for a normal shutdown.
                    Process.GetCurrentProcess().Kill();
                }

                if (sfm.smartFox.LastJoinedRoom.Name != "game")
                {
                    Debug.Log("this.sfm.smartFox.LastJoinedRoom != game");
                    if (sfsGame.gameMode != "realTime")
                        sfm.smartFox.Send(new JoinRoomRequest("game"));
                    else
                        SendMessage("pushBackRealTime");

                }
                
                else if (Application.loadedLevelName == "SearchingRivalScene")
                {
                    // Sends the same user id, game type and device fields as
                    // newUserGameRequestCommon, without gameMode, before going back to the game
                    // lobby.
                    var objSend = new SFSObject();
                    objSend.PutUtfString("idUserSend", sfsGame.idActualUser);
                    objSend.PutUtfString("gameType", sfsGame.gameType);
                    objSend.PutUtfString("userDevice", "MOVIL");
                    sfm.sendSFSMessage("cancelNewUserGameRequest", objSend);
                    Application.LoadLevel("GameLobbyScene");
                }


                else if (Application.loadedLevelName == "PartidasTerminadasNewScene" ||Application.loadedLevelName == "GameLobbyScene")
                    Application.LoadLevel("LobbyNewScene");

                else
                {
                    Application.Quit();
                    Process.GetCurrentProcess().Kill();
                }

            }

            else
            {
                Application.Quit();
                Process.GetCurrentProcess().Kill();
            }
        }

        else
        {
            Application.Quit();
            Process.GetCurrentProcess().Kill();
        }
    }

    /// <summary>
    /// Shows the starting value, then once per second decrements and shows it again; a start of 3
    /// shows 3, 2, 1, 0 over about three seconds. A breakCountDown set during a wait still lets
    /// that step's decrement and display happen before the loop ends.
    /// </summary>
    public IEnumerator countdown(int timeLeft, UnityEngine.UI.Text textoTimer)
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++ CUENTA ATRAS ++++++++++++++++++++++++++++++++++++");
        textoTimer.text = timeLeft.ToString();

        while (timeLeft > 0 && !breakCountDown)
        {
            Time.timeScale = 1.0f;            
            yield return new WaitForSeconds(1.0f);
            Time.timeScale = 1.0f;
            timeLeft--;
            Debug.Log("timeLeft " + timeLeft);
            textoTimer.text = timeLeft.ToString();
        }
    }

  /// <summary>
  /// Starts matchmaking by sending the current user id, game type, game mode and a fixed "MOVIL"
  /// device tag.
  /// </summary>
  protected  void newUserGameRequestCommon()
    {
        Debug.Log("*****************************************************************newUserGameRequest " + sfsGame.gameType);
        Debug.Log("id que mando " + sfsGame.idActualUser);
        Debug.Log("gameMode que mando " + sfsGame.gameMode);
    var objSend = new SFSObject();
    objSend.PutUtfString("idUserSend", sfsGame.idActualUser);
    objSend.PutUtfString("gameType", sfsGame.gameType);
    objSend.PutUtfString("gameMode", sfsGame.gameMode);
    objSend.PutUtfString("userDevice", "MOVIL");
    sfm.sendSFSMessage("newUserGameRequest", objSend);
  }

  protected  void newUserGameResponseCommon(SFSObject resp)
    {
        sfsGame.nameRivalUser = resp.GetUtfString("nameRival");
        sfsGame.idRivalUser = resp.GetUtfString("idRival");
        // idGame and idGame2 both receive the same integer from the response, converted to a
        // string.
        sfsGame.idGame = resp.GetInt("idGame").ToString();
        sfsGame.idGame2 = resp.GetInt("idGame").ToString();

        // Only dominoes ("3") read a dealing user from the response; every other game type stores
        // "-1".
        if (sfsGame.gameType == "3")//DOMINOS
            sfsGame.idUserReparte = resp.GetUtfString("idUserReparte");
        else
            sfsGame.idUserReparte = "-1";

        loadGame();
    }
  
    /// <summary>
    /// Maps the game type code to a scene name and a SmartFox room to join; an unknown code sends
    /// no request and leaves sceneToLoad as it was. The scene is not loaded here but after a
    /// room-join handler's timer.
    /// </summary>
    public void loadGame()
    {
        Debug.Log("this.sfsGame.idRivalUser " + sfsGame.idRivalUser);
        Debug.Log("this.sfsGame.nameRivalUser " + sfsGame.nameRivalUser);
        Debug.Log("this.sfsGame.idGame " + sfsGame.idGame);
        Debug.Log("this.sfsGame.gameType " + sfsGame.gameType);
        switch (sfsGame.gameType)
        {
            //ahorcado
            case "0":
                 sceneToLoad = "AhorcadoScene";
                 sfm.smartFox.Send(new JoinRoomRequest("ahorcadoGame"));
                break;
            //cuatro en raya
            case "1":
                sceneToLoad = "C4Scene";
                sfm.smartFox.Send(new JoinRoomRequest("conecta4Game"));
                break;
            //piedra papel tijera
            case "2":
                 sceneToLoad = "PPTScene";
                 sfm.smartFox.Send(new JoinRoomRequest("pptGame"));
                break;
            //domino
            case "3":
                 sceneToLoad = "DominoScene";
                 sfm.smartFox.Send(new JoinRoomRequest("dominoGame"));
                break;
            //billar
            case "4":
                  sceneToLoad = "BillarScene";
                  sfm.smartFox.Send(new JoinRoomRequest("billarGame"));
                break;
            //parchis
            case "5":
                  sceneToLoad = "ParchisScene";
                  sfm.smartFox.Send(new JoinRoomRequest("parchisGame"));
                break;
            //ajedrez
            case "6":
                  sceneToLoad = "AjedrezScene";
                  sfm.smartFox.Send(new JoinRoomRequest("ajedrezGame"));
                break;
        }

        Debug.Log("???" + sceneToLoad);
    }

    /// <summary>
    /// Each of these join handlers waits two seconds and then reaches the private loadGameScene by
    /// name through timer's SendMessage.
    /// </summary>
    protected void conecta4GameRoomJoin ()
    {
        setTimer(2, "loadGameScene");
    }

    protected void pptGameRoomJoin ()
    {
        setTimer(2, "loadGameScene");
    }

    protected void parchisGameRoomJoin ()
    {
        setTimer(2, "loadGameScene");
    }

    protected void dominoGameRoomJoin ()
    {
        setTimer(2, "loadGameScene");
    }
    
    protected void ajedrezGameRoomJoin ()
    {
        setTimer(2, "loadGameScene");
    }

    private void loadGameScene()
    {
        // Loads whatever loadGame last chose; if it was never called, sceneToLoad holds its
        // inspector value.
        Application.LoadLevel(sceneToLoad);
    }

    protected  void gameRoomJoin ()
    {
        // Forwards to whatever object is currently registered with the manager, which may not be
        // this one.
        sfm.SceneActualGameObject.SendMessage("connectedToSmartfox");
    }

    /// <summary>
    /// These exit handlers only log.
    /// </summary>
    protected void gameRoomExit (string userName)
    {
        Debug.Log ("gameRoomExit");
    }

    protected  void ahorcadoGameRoomExit (string userName)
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

    /// <summary>
    /// A caller that yields this coroutine waits two seconds with timeScale forced to 1.
    /// </summary>
    public IEnumerator pausa()
    {
        Debug.Log("PAUSA");
        Time.timeScale = 1.0f;
        yield return new WaitForSeconds(2f);
        Time.timeScale = 1.0f;
    }

    #region GA

    protected void logAnalyticsEventINGAME()
    {
        analyticsCategory = gameName;
        analyticsAction = sfsGame.nameActualUser+"_"+sfsGame.idGame;
        // The label includes DateTime.Now.ToString(), so its format follows the device's current
        // culture.
        analyticsLabel = "IN_GAME-" + System.DateTime.Now.ToString();
        analyticLogEvent();
    }

    /// <summary>
    /// Sends two events in turn; the second overwrites the shared fields, so after the call they
    /// hold the user-action values.
    /// </summary>
    protected void logAnalyticsEventCLOSEGAME()
    {
        analyticsCategory = gameName;
        analyticsAction = sfsGame.nameActualUser+"_"+sfsGame.idGame;
        analyticsLabel = "CLOSE_GAME_" + System.DateTime.Now.ToString();
        analyticLogEvent();
        logAnalyticsEventUSERACTION("CLOSE_" + gameName);
    }
    
    
    protected void logAnalyticsEventSEND_NOTIFICATION()
    {
        // Groups by the current user, and the action names the game, game id and time, with the
        // rival as the label.
        analyticsCategory = sfsGame.nameActualUser;
        analyticsAction = "SEND_NOT_" + gameName + "_"+sfsGame.idGame+"_"+System.DateTime.Now.ToString();
        analyticsLabel =  sfsGame.nameRivalUser;
        analyticLogEvent();
        logAnalyticsEventUSERACTION("SEND_NOT_" + gameName);
    }

    protected void logAnalyticsEventOPEN_NOTIFICATION()
    {
        analyticsCategory = sfsGame.nameActualUser;
        analyticsAction = "OPEN_NOT_" + gameName+ "_"+sfsGame.idGame+"_"+System.DateTime.Now.ToString();
        analyticsLabel =  sfsGame.nameRivalUser;
        analyticLogEvent();
        logAnalyticsEventUSERACTION("OPEN_NOT_" + gameName);
    }

    protected void logAnalyticsEventUSERACTION(string action)
    {
        // The category is fixed to "USUARIOS" and the user name becomes the action, so all user
        // actions share one category.
        analyticsCategory = "USUARIOS";
        analyticsAction =  sfsGame.nameActualUser;
        analyticsLabel = action + "_" + System.DateTime.Now.ToString();
        analyticLogEvent();
    }

    protected void analyticLogEvent()
    {
        // Sends whatever the four analytics fields hold at the moment of the call.
        googleAnalytics.LogEvent(
            new EventHitBuilder()
                .SetEventCategory(analyticsCategory)
                .SetEventAction(analyticsAction)
                .SetEventLabel(analyticsLabel)
                .SetEventValue(analyticsValue));
    }

    /// <summary>
    /// Codes that return no name in the switch fall through to string.Empty.
    /// </summary>
    protected string getGameNameById()
    {
        switch (sfsGame.gameType)
        {
            //ahorcado
            case "0":
                return "AHORCADO";
            //cuatro en raya
            case "1":
                return "CONECTA4";
            //piedra papel tijera
            case "2":
                return "PPT";
            //domino
            case "3":
                return "DOMINO";
            //billar
            case "4":
                break;
            //parchis
            case "5":
                return "PARCHIS";
            //ajedrez
            case "6":
                return "AJEDREZ";
        }

      
        return string.Empty;
    }

    #endregion
}
