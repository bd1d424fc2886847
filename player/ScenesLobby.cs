// The lobby screens: the main lobby's rows and panels, the game lobby, the rival search and the finished
// games, with the row templates that the lobbies instantiate (children as ScriptPartidaLobbyNew and
// ScriptWaitingRival read them).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Seven game names; each also forms manager field names such as panelAhorcado or panelC4
    /// through "panel" + name, so each entry needs a matching field on the managers that receive
    /// it.
    /// </summary>
    private static readonly string[] Juegos = { "Ahorcado", "C4", "PPT", "Domino", "Billar", "Parchis", "Ajedrez" };

    /// <summary>
    /// Binds three scene names to the builders in this file.
    /// </summary>
    static partial void RegisterLobbies()
    {
        Engine.RegisterScene("GameLobbyScene", GameLobby);
        Engine.RegisterScene("SearchingRivalScene", SearchingRival);
        Engine.RegisterScene("PartidasTerminadasNewScene", PartidasTerminadas);
    }

    /// <summary>
    /// Fills the shared lobby component with four templates: the ongoing-match row, the ended-match
    /// row, the empty-list box and the searching-rival box. GameLobby runs it on the component it
    /// adds to its manager; LobbyNewDetails reads BoxLobbySearchingRival from such a component, so
    /// this must have run on it first.
    /// </summary>
    static partial void LobbyRows(ScriptCommonLobbyFunctions common)
    {
        // The two rows differ only in name and in their extra button: Abandonar calls
        // clickAbandonar, Borrar calls clickBorrar.
        common.PartidaLobby = RowTemplate("PartidaLobby", "ButtonAbandonar", "clickAbandonar", "Abandonar");
        common.PartidaLobbyEnded = RowTemplate("PartidaLobbyEnded", "ButtonBorrar", "clickBorrar", "Borrar");
        GameObject sin = Build.Obj("BoxLobbySinPartidas");
        Build.Label("TextSinPartidas", sin, "No tienes partidas");
        common.BoxLobbySinPartidas = Engine.MakeAsset(sin).transform;

        GameObject box = Build.Obj("BoxLobbySearchingRival");
        ScriptWaitingRival w = box.AddComponent<ScriptWaitingRival>();
        w.gameIcon = Build.Picture("gameIcon", box);
        w.panelSearching = Build.Obj("panelSearching", box);
        w.timeLeft = Build.Label("timeLeft", w.panelSearching);
        // Only panelSearching starts visible; panelNoRival and panelRetarJugador are built
        // inactive.
        w.panelNoRival = Build.Obj("panelNoRival", box, false);
        w.panelRetarJugador = Build.Obj("panelRetarJugador", box, false);
        w.panelRetarJugador_Name = Build.Label("panelRetarJugador_Name", w.panelRetarJugador);
        // Retar calls clickEmpezarPartidaRival on the ScriptWaitingRival itself, not on a manager.
        Build.Button("ButtonRetar", w.panelRetarJugador, w, "clickEmpezarPartidaRival", "Retar");
        common.BoxLobbySearchingRival = Engine.MakeAsset(box).transform;
    }

    /// <summary>A match row: the row is its button; one more button abandons or deletes it.</summary>
    private static Transform RowTemplate(string name, string button, string method, string label)
    {
        GameObject row = Build.Obj(name);
        row.AddComponent<Image>();
        ScriptPartidaLobbyNew p = row.AddComponent<ScriptPartidaLobbyNew>();
        // The row's own Button, kept in p.but, calls clickPartida on the row's script.
        p.but = row.AddComponent<Button>();
        p.but.onClick.AddPersistentListener(p, "clickPartida");
        p.gameIcon = Build.Picture("gameIcon", row).gameObject;
        p.rivalName = Build.Label("rivalName", row).gameObject;
        p.statusIcon = Build.Picture("statusIcon", row).gameObject;
        p.textoTiempo = Build.Label("textoTiempo", row).gameObject;
        p.bell = Build.Picture("bell", row, "bell").gameObject;
        p.bell.SetActive(false);
        p.jugar = Build.Obj("jugar", row);
        Build.Button(button, row, p, method, label);
        p.panelInfo = Build.Obj("panelInfo", row, false);
        // ButtonInfo has no script target: its only persistent listener activates panelInfo
        // directly, while closing goes through the script's closeInfo.
        Build.Button("ButtonInfo", row, null, null).onClick.AddPersistentListener(p.panelInfo, "SetActive", true);
        Build.Button("ButtonCerrarInfo", p.panelInfo, p, "closeInfo", "Cerrar");
        return Engine.MakeAsset(row).transform;
    }

    static partial void LobbyNewDetails(LobbyNewSceneManager manager, GameObject canvas)
    {
        // Takes the template from a ScriptCommonLobbyFunctions on the manager's own object, so
        // that component must already be there and hold the box filled by LobbyRows.
        manager.BoxLobbySearchingRival = manager.GetComponent<ScriptCommonLobbyFunctions>().BoxLobbySearchingRival;

        GameObject juegos = Build.Obj("Juegos", canvas);
        // Each button's method name is built from its entry, so Conecta4 calls newConecta4Game on
        // the manager; this list spells games differently from Juegos and has no Billar.
        foreach (string juego in new[] { "Ahorcado", "Conecta4", "Ppt", "Domino", "Parchis", "Ajedrez" })
            Build.Button("Button" + juego, juegos, manager, "new" + juego + "Game", juego);
        // The arrows call mueveIzquierda and mueveDerecha on the ScrollButtons component, which
        // shares ScrollbarJuegos with a Scrollbar.
        ScrollButtons flechas = Build.Obj("ScrollbarJuegos", juegos).AddComponent<ScrollButtons>();
        flechas.gameObject.AddComponent<Scrollbar>();
        Build.Button("ButtonIzquierda", juegos, flechas, "mueveIzquierda", "<");
        Build.Button("ButtonDerecha", juegos, flechas, "mueveDerecha", ">");

        manager.panelDialogBorrarAbandonar = Dialog(canvas, manager);
        Notices(manager, canvas);
    }

    /// <summary>The confirm dialog: its question first, then accept and cancel.</summary>
    private static GameObject Dialog(GameObject canvas, SceneManager manager)
    {
        // Built hidden; the parameter is typed only as SceneManager, so each of the three lobby
        // managers can pass itself in.
        GameObject panel = Build.Obj("panelDialogBorrarAbandonar", canvas, false);
        Build.Label("TextDialog", panel);
        Build.Button("ButtonAceptar", panel, manager, "clickAceptarBorrarAbandonar", "Aceptar");
        Build.Button("ButtonCancelar", panel, manager, "clickCancelarBorrarAbandonar", "Cancelar");
        return panel;
    }

    /// <summary>An animation clip of that length that sends the event at its end.</summary>
    private static void Clip(GameObject go, float length, string evento)
    {
        Animation clip = go.AddComponent<Animation>();
        clip.length = length;
        // The event time equals the clip length, so with 3f it fires at 3 seconds, the clip's last
        // instant.
        clip.AddEvent(length, evento);
    }

    /// <summary>The lobbies' notices: "rival found" (closed by its button) and "rival in game" (hides itself).</summary>
    private static void Notices(SceneManager manager, GameObject canvas)
    {
        GameObject info = Build.Obj("panelInfo", canvas, false);
        // The manager is typed as SceneManager, so its panel fields are set by name through
        // Build.Set; each name must be a field of the manager passed in.
        Build.Set(manager, "panelInfo", info);
        Build.Set(manager, "panelInfoTitle", Build.Label("panelInfoTitle", info).gameObject);
        Build.Set(manager, "panelInfoGameIcon", Build.Picture("panelInfoGameIcon", info).gameObject);
        Build.Set(manager, "panelInfoText", Build.Label("panelInfoText", info).gameObject);
        // Closing needs no script: the button's listener deactivates the panel itself.
        Build.Button("ButtonCerrarInfo", info, null, null, "Cerrar").onClick.AddPersistentListener(info, "SetActive", false);

        GameObject aviso = Build.Obj("panelRivalInGame", canvas, false);
        Build.Set(manager, "panelRivalInGame", aviso);
        Build.Set(manager, "panelRivalInGameIcon", Build.Picture("panelRivalInGameIcon", aviso).gameObject);
        Build.Set(manager, "panelRivalInGameText", Build.Label("panelRivalInGameText", aviso).gameObject);
        aviso.AddComponent<FinAnimacionRivalInGame>();
        Clip(aviso, 3f, "finNotificacion");
    }

    private static void GameLobby()
    {
        GameObject canvas = Build.Obj("Canvas");
        GameLobbyManager manager = Build.Manager<GameLobbyManager>("GameLobbyManager");
        // Adds the shared lobby component next to the manager and fills it with the row templates.
        LobbyRows(manager.gameObject.AddComponent<ScriptCommonLobbyFunctions>());
        canvas.AddComponent<ScrollLobbyNew>().sceneManager = manager;

        manager.BgGameLobby = Build.Picture("BgGameLobby", canvas).gameObject;
        manager.background = Build.Obj("background", canvas);
        manager.gamesList = Build.Obj("gamesList", manager.background);
        Build.Fields(manager, manager.gamesList, "searchingRival", "myTurn", "hisTurn", "endedGames");
        // Relies on the line above having set searchingRival, since these children are built under
        // that object.
        Build.Fields(manager, manager.searchingRival, "searchingRivalTitle", "searchingRivalGameIcon", "searchingRivalTimeLeft");
        Build.Label("Text", manager.searchingRivalTitle, "Buscando rival");
        LobbySection(manager, manager.myTurn, "myTurnGames", "Tu turno");
        LobbySection(manager, manager.hisTurn, "hisTurnGames", "Turno del rival");
        LobbyEnded(manager, manager.gamesList, manager.endedGames);

        // The manager keeps the Image of each new-game button rather than the button.
        manager.imgBtnNewGameRealTime = Build.Button("ButtonNewGameRealTime", canvas, manager, "newGameRealTime", "Tiempo real").GetComponent<Image>();
        manager.imgBtnNewGameDeferred = Build.Button("ButtonNewGameDeferred", canvas, manager, "newGameDeferred", "Por turnos").GetComponent<Image>();
        Build.Button("ButtonVolver", canvas, manager, "pushBack", "Volver");
        manager.panelConectionLost = ConnectionLostPanel(canvas, manager);
        manager.panelDialogBorrarAbandonar = Dialog(canvas, manager);
        Notices(manager, canvas);

        // The countdown shown before the rival search; its clip ends by loading the search.
        foreach (string juego in Juegos)
        {
            // Billar gets no countdown panel, so the loop builds six: panelAhorcado, panelC4,
            // panelPPT, panelDomino, panelParchis and panelAjedrez.
            if (juego == "Billar") continue;
            GameObject panel = Build.Obj("panel" + juego, canvas, false);
            Build.Label("TextCuentaAtras", panel, "3, 2, 1...");
            panel.AddComponent<Transiciones>();
            Clip(panel, 3f, "finAnimacion");
            // Set by name because the field name depends on the game.
            Build.Set(manager, "panel" + juego, panel);
        }
    }

    private static void SearchingRival()
    {
        GameObject canvas = Build.Obj("Canvas");
        SearchingRivalManager manager = Build.Manager<SearchingRivalManager>("SearchingRivalManager");
        // Unlike GameLobby, all seven games get a panel here, Billar included; each game panel and
        // its searching panel are built active, and only the error panel starts hidden.
        foreach (string juego in Juegos)
        {
            GameObject panel = Build.Obj("panel" + juego, canvas);
            GameObject buscando = Build.Obj("panelSearching" + juego, panel);
            Build.Label("NameUser", buscando);
            Build.Label("Countdown", buscando);
            Build.Label("NameRival", buscando);
            GameObject error = Build.Obj("panelErrorRival" + juego, panel, false);
            Build.Label("TextErrorRival", error);
            // Three fields per game are set by name, for example panelC4, panelSearchingC4 and
            // panelErrorRivalC4.
            Build.Set(manager, "panel" + juego, panel);
            Build.Set(manager, "panelSearching" + juego, buscando);
            Build.Set(manager, "panelErrorRival" + juego, error);
        }
        Build.Button("ButtonVolver", canvas, manager, "clickVolver", "Volver");
    }

    private static void PartidasTerminadas()
    {
        GameObject canvas = Build.Obj("Canvas");
        PartidasTerminadasNewManager manager = Build.Manager<PartidasTerminadasNewManager>("PartidasTerminadasManager");
        canvas.AddComponent<ScrollLobbyNew>().sceneManager = manager;
        // Builds its own ended-match row template instead of running LobbyRows, as this scene adds
        // no ScriptCommonLobbyFunctions.
        manager.PartidaLobbyEnded = RowTemplate("PartidaLobbyEnded", "ButtonBorrar", "clickBorrar", "Borrar");

        manager.background = Build.Obj("background", canvas);
        manager.gamesList = Build.Obj("gamesList", manager.background);
        manager.endedGamesTitle = Build.Label("endedGamesTitle", manager.gamesList, "Partidas terminadas").gameObject;
        manager.endedGamesList = Build.Obj("endedGamesList", manager.gamesList);
        // The loading panel is built active, so it shows from the start.
        manager.panelCargandoPartidas = Build.Obj("panelCargandoPartidas", canvas);
        Build.Label("TextCargando", manager.panelCargandoPartidas, "Cargando partidas...");
        manager.panelConectionLost = ConnectionLostPanel(canvas, manager);
        manager.panelDialogBorrarAbandonar = Dialog(canvas, manager);
        manager.btnVolver = Build.Button("ButtonVolver", canvas, manager, "clickVolver", "Volver").gameObject;
        Build.Button("ButtonBorrarTodas", canvas, manager, "clickBorrarTodasTerminadas", "Borrar todas");
    }
}
