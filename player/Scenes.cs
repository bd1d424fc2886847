// One builder per scene that the code loads: each makes only what its scene's scripts use.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Each scene is registered under the name the app loads it by. The four fixed scenes come
    /// first, then each game's partial registration, which that game's builder file implements.
    /// </summary>
    public static void RegisterAll()
    {
        Engine.RegisterScene("PantallaInicialScene", PantallaInicial);
        Engine.RegisterScene("nameFormScene", NameForm);
        Engine.RegisterScene("UploadVersionScene", UploadVersionScene);
        Engine.RegisterScene("LobbyNewScene", LobbyNew);
        RegisterLobbies();
        RegisterAhorcado();
        RegisterC4();
        RegisterPPT();
        RegisterDomino();
        RegisterParchis();
        RegisterAjedrez();
    }

    // Each scene's builder file registers its scenes here.
    static partial void RegisterLobbies();
    static partial void RegisterAhorcado();
    static partial void RegisterC4();
    static partial void RegisterPPT();
    static partial void RegisterDomino();
    static partial void RegisterParchis();
    static partial void RegisterAjedrez();

    /// <summary>
    /// The first scene has only the manager object, named GameManager, and an active info panel
    /// holding an empty TextInfo label.
    /// </summary>
    private static void PantallaInicial()
    {
        GameObject canvas = Build.Obj("Canvas");
        PantallaInicialManager manager = Build.Manager<PantallaInicialManager>("GameManager");
        manager.PantallaInfo = Build.Obj("PantallaInfo", canvas);
        manager.textInfo = Build.Label("TextInfo", manager.PantallaInfo);
    }

    private static void NameForm()
    {
        GameObject canvas = Build.Obj("Canvas");
        nameFormSceneManager manager = Build.Manager<nameFormSceneManager>("GameManager");
        manager.PantallaInfo = Build.Obj("PantallaInfo", canvas);
        manager.textInfo = Build.Label("TextInfo", manager.PantallaInfo);
        // The login form starts hidden, as do its two error texts and the loading text. Once the
        // manager activates it, only the title, the input and the button with its Entrar text
        // show.
        manager.PantallaFormularioLogin = Build.Obj("PantallaFormularioLogin", canvas, false);
        GameObject form = manager.PantallaFormularioLogin;
        Build.Label("Titulo", form, "Elige tu nombre");
        // inputText is the Text on a child of InputName, so the player's 'type InputName ...'
        // command reaches it through GetComponentInChildren.
        manager.inputText = Build.Label("Text", Build.Obj("InputName", form));
        // These fields hold GameObjects, so each label's object is stored rather than its Text.
        manager.textErrorVacio = Build.Label("TextErrorVacio", form, "Escribe un nombre").gameObject;
        manager.textErrorLargo = Build.Label("TextErrorLargo", form, "El nombre no puede tener mas de 9 letras").gameObject;
        manager.textErrorVacio.SetActive(false);
        manager.textErrorLargo.SetActive(false);
        // The button gets no label of its own. TextEnter and TextCargando are its children, and
        // only TextEnter starts active.
        manager.buttonEnter = Build.Button("ButtonEnter", form, manager, "onClickEnterButton").gameObject;
        manager.buttonTextEnter = Build.Label("TextEnter", manager.buttonEnter, "Entrar").gameObject;
        manager.buttonCargando = Build.Label("TextCargando", manager.buttonEnter, "Cargando...").gameObject;
        manager.buttonCargando.SetActive(false);
    }

    private static void UploadVersionScene()
    {
        GameObject canvas = Build.Obj("Canvas");
        UploadVersion manager = Build.Manager<UploadVersion>("GameManager");
        Build.Label("TextActualizar", canvas, "Hay una nueva version disponible");
        // The update scene is a message and one button wired to the manager's irAGooglePlay.
        Build.Button("ButtonActualizar", canvas, manager, "irAGooglePlay", "Actualizar");
    }

    /// <summary>
    /// The panels of the GameManager base that every game scene has: the rematch (asked with its
    /// countdown, not accepted, asked by the rival), the abandon question and the offline-rival wait.
    /// </summary>
    public static void GamePanels(GameManager m, GameObject canvas)
    {
        // Every panel here starts inactive except PanelInfoRIGEsperando. It is active inside its
        // inactive parent, so it shows as soon as PanelInfoRIG is activated.
        m.panelRevancha = Build.Obj("panelRevancha", canvas, false);
        m.esperandoRevancha = Build.Obj("esperandoRevancha", m.panelRevancha, false);
        Build.Label("TextEsperandoRevancha", m.esperandoRevancha, "Esperando a tu rival");
        // CountDownText is kept in no field and starts empty.
        Build.Label("CountDownText", m.esperandoRevancha);
        m.panelEsperandoNoAcepto = Build.Obj("panelEsperandoNoAcepto", m.panelRevancha, false);
        Build.Label("TextNoAcepto", m.panelEsperandoNoAcepto, "Tu rival no ha aceptado la revancha");
        // Closing the not-accepted notice calls showPanelFinPartida on the manager.
        Build.Button("ButtonCerrarNoAcepto", m.panelEsperandoNoAcepto, m, "showPanelFinPartida", "Cerrar");
        m.panelRespuestaRevancha = Build.Obj("panelRespuestaRevancha", m.panelRevancha, false);
        Build.Label("TextRespuestaRevancha", m.panelRespuestaRevancha, "Tu rival quiere la revancha");
        Build.Button("ButtonAceptarRevancha", m.panelRespuestaRevancha, m, "acceptRivalRematch", "Aceptar");
        Build.Button("ButtonRechazarRevancha", m.panelRespuestaRevancha, m, "refuseRivalRematch", "Rechazar");

        m.PanelAbandonarPartida = Build.Obj("PanelAbandonarPartida", canvas, false);
        Build.Label("TextAbandonar", m.PanelAbandonarPartida, "¿Quieres abandonar la partida?");
        Build.Button("ButtonAceptarAbandonar", m.PanelAbandonarPartida, m, "aceptarAbandonarPartida", "Si");
        Build.Button("ButtonCancelarAbandonar", m.PanelAbandonarPartida, m, "cancelarAbandonarPartida", "No");

        m.PanelInfoRIG = Build.Obj("PanelInfoRIG", canvas, false);
        m.PanelInfoRIGEsperando = Build.Obj("PanelInfoRIGEsperando", m.PanelInfoRIG);
        // Like the other PanelInfoRIG fields, these keep the labels' GameObjects, and all of them
        // start with empty text.
        m.PanelInfoRIGEsperandoAvisando = Build.Label("PanelInfoRIGEsperandoAvisando", m.PanelInfoRIGEsperando).gameObject;
        m.PanelInfoRIGEsperandoCount = Build.Label("PanelInfoRIGEsperandoCount", m.PanelInfoRIGEsperando).gameObject;
        m.PanelInfoRIGEsperandoPuntos = Build.Label("PanelInfoRIGEsperandoPuntos", m.PanelInfoRIGEsperando).gameObject;
        m.PanelInfoRIGTextNoResp = Build.Label("PanelInfoRIGTextNoResp", m.PanelInfoRIG).gameObject;
    }

    /// <summary>The lost-connection panel: its message first, then the reconnect button.</summary>
    public static GameObject ConnectionLostPanel(GameObject parent, SceneManager manager)
    {
        // The panel starts hidden with an empty message, and its button calls the given manager's
        // reconectar.
        GameObject panel = Build.Obj("panelConectionLost", parent, false);
        Build.Label("TextConectionLost", panel);
        Build.Button("ButtonReconectar", panel, manager, "reconectar", "Reconectar");
        return panel;
    }

    /// <summary>
    /// Config's part of a game scene: the rival's status and info and the sound and rules buttons under
    /// parent, and the rules panel with its close button.
    /// </summary>
    public static void ConfigPanels(Config cfg, GameObject parent, GameObject canvas)
    {
        // statusRival has no sprite, so show lists nothing for it until one is set. The sound
        // button has no label. The rules panel goes under canvas rather than parent and starts
        // hidden.
        cfg.statusRival = Build.Picture("statusRival", parent);
        cfg.infoRival = Build.Label("infoRival", parent);
        cfg.botonSonido = Build.Button("botonSonido", parent, cfg, "clickBotonSonido").gameObject;
        cfg.botonAyuda = Build.Button("botonAyuda", parent, cfg, "clickBotonAyuda", "Normas").gameObject;
        cfg.panelNormas = Build.Obj("panelNormas", canvas, false);
        Build.Label("TextNormas", cfg.panelNormas, "Normas del juego");
        Build.Button("ButtonCerrarAyuda", cfg.panelNormas, cfg, "clickBotonCerrarAyuda", "Cerrar");
    }

    /// <summary>A game scene's loading panel, up until the match is drawn.</summary>
    public static GameObject LoadingPanel(GameObject canvas)
    {
        // Unlike the other panels it is built active, so a game scene opens covered until the
        // manager hides it.
        GameObject panel = Build.Obj("panelCargando", canvas);
        Build.Label("TextCargando", panel, "Cargando...");
        return panel;
    }

    /// <summary>
    /// The real-time leave question: Salir calls the manager's salir; Cancelar its cancelar, or with
    /// none only closes the panel.
    /// </summary>
    public static GameObject SalirRealTimePanel(GameManager m, GameObject canvas, string salir, string cancelar)
    {
        GameObject panel = Build.Obj("panelSalirRealTime", canvas, false);
        Build.Label("TextSalirRealTime", panel, "¿Quieres salir de la partida?");
        Build.Button("ButtonSalir", panel, m, salir, "Salir");
        // With no cancelar, ButtonCancelar is built with a null target, which adds no listener. It
        // then gets one persistent listener that calls the panel's own SetActive(false).
        if (cancelar != null) Build.Button("ButtonCancelar", panel, m, cancelar, "Cancelar");
        else Build.Button("ButtonCancelar", panel, null, null, "Cancelar").onClick.AddPersistentListener(panel, "SetActive", false);
        return panel;
    }

    /// <summary>The rival's join and leave notice: its clip of that length sends fin at its end.</summary>
    public static GameObject NoticePanel(GameObject canvas, float length, string fin)
    {
        // The panel starts hidden. The clip's single event, named by fin, is placed at time
        // length, the end of the clip.
        GameObject panel = Build.Obj("panelNotificaciones", canvas, false);
        panel.AddComponent<Image>();
        Build.Label("TextNotificacion", panel);
        Animation clip = panel.AddComponent<Animation>();
        clip.length = length;
        clip.AddEvent(length, fin);
        return panel;
    }

    /// <summary>A lobby section's title, with its text, and its list: fields of the manager named after prefix.</summary>
    private static void LobbySection(SceneManager manager, GameObject section, string prefix, string title)
    {
        // Fields creates prefix plus 'Title' and prefix plus 'List' under section and stores them
        // on the manager. The Title field is read back and cast to GameObject, which that field's
        // type must allow. For 'myTurnGames' this makes myTurnGamesTitle, with a child Text
        // reading 'Tu turno', and myTurnGamesList.
        Build.Fields(manager, section, prefix + "Title", prefix + "List");
        Build.Label("Text", (GameObject)Build.Get(manager, prefix + "Title"), title);
    }

    /// <summary>
    /// A lobby's finished section, with "Ver todas" and "Borrar todas"; then every section of the list
    /// hides until a list is drawn.
    /// </summary>
    private static void LobbyEnded(SceneManager manager, GameObject list, GameObject endedGames)
    {
        // LobbySection names the list object after its field, endedGamesList; it is then renamed
        // to 'EndedGamesList'.
        LobbySection(manager, endedGames, "endedGames", "Terminadas");
        ((GameObject)Build.Get(manager, "endedGamesList")).name = "EndedGamesList";
        // Build.Set assigns through reflection, so it reaches non-public fields, and it throws
        // ArgumentException if the manager has no btnVerTodas.
        Build.Set(manager, "btnVerTodas", Build.Button("btnVerTodas", endedGames, manager, "clickVerTodas", "Ver todas").gameObject);
        Build.Button("ButtonBorrarTodas", endedGames, manager, "clickBorrarTodasTerminadas", "Borrar todas");
        // Only the list's direct children, the sections, are deactivated. Their contents keep
        // their own active flags and hide with them.
        foreach (Transform seccion in list.transform) seccion.gameObject.SetActive(false);
    }

    private static void LobbyNew()
    {
        GameObject canvas = Build.Obj("Canvas");
        // The lobby manager's object is named lobbySceneManager, not GameManager. It also carries
        // the common lobby functions later handed to LobbyRows, and the canvas's scroll component
        // is given the manager directly.
        LobbyNewSceneManager manager = Build.Manager<LobbyNewSceneManager>("lobbySceneManager");
        ScriptCommonLobbyFunctions common = manager.gameObject.AddComponent<ScriptCommonLobbyFunctions>();
        canvas.AddComponent<ScrollLobbyNew>().sceneManager = manager;

        manager.background = Build.Obj("background", canvas);
        manager.gamesList = Build.Obj("gamesList", manager.background);
        GameObject list = manager.gamesList;
        // The five sections must exist before LobbySection reads them from the manager. They must
        // also exist before LobbyEnded runs, since it hides every child of gamesList present at
        // that moment.
        Build.Fields(manager, list, "searchingRival", "myTurnGames", "hisTurnGames", "conectedUsersGames", "endedGames");
        LobbySection(manager, manager.searchingRival, "searchingRival", "Buscando rival");
        LobbySection(manager, manager.myTurnGames, "myTurnGames", "Tu turno");
        LobbySection(manager, manager.hisTurnGames, "hisTurnGames", "Turno del rival");
        LobbySection(manager, manager.conectedUsersGames, "conectedUsersGames", "Esperan rival");
        LobbyEnded(manager, list, manager.endedGames);
        manager.panelConectionLost = ConnectionLostPanel(canvas, manager);
        LobbyRows(common);
        LobbyNewDetails(manager, canvas);
    }

    static partial void LobbyRows(ScriptCommonLobbyFunctions common);

    static partial void LobbyNewDetails(LobbyNewSceneManager manager, GameObject canvas);
}
