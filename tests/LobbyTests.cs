/*
 * Tests drive a logged-in TestPlayer through text commands ("click", "wait", "swipe", "back",
 * "server …") and check three things: the lobby screens, the lines the client sends, and the
 * shared SmartFoxGame state. The static builders assemble gamesUserListResponse JSON by string
 * concatenation. Row makes one game, Rows a run of finished games, and List wraps them into the
 * seven list fields plus the search state. Lobby, C4Lobby and Search bring a player to a known
 * screen and discard what was sent on the way, so each test's assertions on Sent() see only the
 * requests its own steps cause.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Screen checks address objects by hierarchy path, such as myTurnGamesList/p-0/rivalName, where
/// p-N is the Nth drawn row. Renaming a panel or row object in the scenes breaks these paths.
/// </summary>
public class LobbyTests
{
    // A row of gamesUserListResponse played three hours ago; extra adds or overrides "key":value pairs.
    static string Row(int id, string type, string rival, bool con, string estado = "activa", string extra = "")
    {
        // idRival is 100 plus the game id, so Row(11, …) gives rival "111", and idWinner "1"
        // equals idUser "1", which reads as a win. lastMoveDate is 180 minutes before now, which
        // the lobby renders as "hace 3 horas". Because extra is appended last, an overriding key
        // appears twice. The tests that pass status or gameMode through extra expect the later
        // value to be used.
        return "{\"idGame\":" + id + ",\"gameType\":\"" + type + "\",\"idUser\":\"1\",\"idRival\":\"" + (100 + id) + "\",\"nameRival\":\"" + rival
            + "\",\"rivalConnected\":" + (con ? "true" : "false") + ",\"status\":\"playing\",\"estado\":\"" + estado + "\",\"lastMoveDate\":\""
            + DateTime.Now.AddMinutes(-180).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"idWinner\":\"1\",\"idLeave\":\"\",\"gameMode\":\"deferred\"" + extra + "}";
    }

    /// <summary>
    /// Builds count finished ("acabada") rows with consecutive ids from firstId and rivals named
    /// "r" plus the id. For example, Rows(4, 20, "0") gives games 20 to 23 with rivals r20 to r23.
    /// </summary>
    static string Rows(int count, int firstId, string type, bool con = true)
    {
        return string.Join(",", Enumerable.Range(firstId, count).Select(i => Row(i, type, "r" + i, con, "acabada")));
    }

    // The list payload; searching = the game type of my own open search, or -1.
    static string List(string myT = "", string hsTNot = "", string cmCon = "", string cmNot = "", string users = "", int searching = -1)
    {
        // With searching below zero, searchingRival is plain false and no searchingRivalLobby
        // array is sent. Otherwise seven entries go out, indexed by game type 0 to 6. Only the
        // entry at that index is searching, and the tests expect its time to read "Caduca en 1h
        // 30m".
        string search = searching < 0 ? "false" : "true,\"searchingRivalLobby\":["
            + string.Join(",", Enumerable.Range(0, 7).Select(i => i == searching ? "{\"isSearching\":true,\"time\":81000}" : "{\"isSearching\":false,\"time\":0}")) + "]";
        // myTNotCon and hsTCon are always empty here. myT fills myTCon, and the other arguments
        // fill the keys named after them.
        return "{\"myTCon\":[" + myT + "],\"myTNotCon\":[],\"hsTCon\":[],\"hsTNotCon\":[" + hsTNot + "],\"cmCon\":[" + cmCon + "],\"cmNotCon\":[" + cmNot
            + "],\"usersConnectedSerchingRival\":[" + users + "],\"searchingRival\":" + search + "}";
    }

    static string Leave(string id, string type, string action)
    {
        // Builds the exact line the client is expected to send, for comparison by equality. Id,
        // type and action must match character for character. The value -1 marks an action that
        // applies to no single game, or to no single type.
        return "leaveDeleteGameRequest {\"idUser\":\"1\",\"idGame\":\"" + id + "\",\"gameType\":\"" + type + "\",\"action\":\"" + action + "\"}";
    }

    /// <summary>
    /// Game and Room read the SmartFoxManager singleton, so they show whatever the last join or
    /// response left there.
    /// </summary>
    static SmartFoxGame Game { get { return SmartFoxManager.instance.sfsGame; } }
    static string Room { get { return SmartFoxManager.instance.smartFox.LastJoinedRoom.Name; } }
    static string Scene { get { return Application.loadedLevelName; } }
    static string Text(string name) { return TestPlayer.Text(name); }
    static bool Active(string name) { return TestPlayer.Active(name); }
    /// <summary>
    /// Counts direct children only, which is the number of rows drawn in a list.
    /// </summary>
    static int Count(string name) { return Player.Find(name).transform.childCount; }

    // A game's scene stands in for the one its developer builds.
    static void GameScene(string name) { Engine.RegisterScene(name, () => Build.Obj(name + "Test")); }

    static TestPlayer Lobby(string list)
    {
        // The reply is delivered before Sent() is drained, so the initial request and anything
        // sent while drawing are discarded together.
        var p = new TestPlayer().LogIn();
        p.Run("server gamesUserListResponse " + list);
        p.Sent();
        return p;
    }

    static TestPlayer C4Lobby(string list)
    {
        // Starts from an empty main lobby, then enters the Conecta4 lobby, which sends its own
        // list request. That request is answered with list, and what was sent is discarded again.
        var p = Lobby(List());
        p.Run("click ButtonConecta4");
        p.Run("server gamesUserListResponse " + list);
        p.Sent();
        return p;
    }

    static TestPlayer Search(string mode)
    {
        // The mode is appended to the button name, so "Deferred" or "RealTime" picks the button.
        // The 3.5-second wait outlasts the countdown, which still shows the game lobby at 2.5
        // seconds and the searching scene by 3.5.
        var p = C4Lobby(List());
        p.Run("click ButtonNewGame" + mode);
        p.Run("wait 3.5");
        return p;
    }

    [Fact]
    public void MainLobbyDrawsTurnsWaitingPlayersMySearchesAndSixFinishedGames()
    {
        // Three my-turn rows in this order: a game of type 1, a type-6 game carrying a draw
        // request, and a type-0 game whose rival is in a game. They become p-0, p-1 and p-2.
        string myT = Row(11, "1", "pepe", true) + "," + Row(13, "6", "ivan", true, extra: ",\"status\":\"TABLAS_REQUEST\"")
            + "," + Row(14, "0", "eva", true, extra: ",\"inGame\":true");
        // Four connected finished rows (ids 20 to 23) plus three disconnected ones, one abandoned,
        // make seven finished games. The waiting player wants type 2, and searching 1 marks my own
        // Conecta4 search.
        Lobby(List(myT, Row(12, "2", "rosa", false), Rows(4, 20, "0"), Rows(2, 30, "3", false) + "," + Row(32, "5", "olga", false, "abandonada"),
            "{\"nameUser\":\"luis\",\"gameType\":\"2\",\"idUser\":\"17\"}", 1));

        Assert.Equal("pepe", Text("myTurnGamesList/p-0/rivalName"));
        Assert.Equal("pepe ha jugado hace 3 horas", Text("myTurnGamesList/p-0/textoTiempo"));
        Assert.Equal("onlineStatus", Player.Find("myTurnGamesList/p-0/statusIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("gameIcoLobby", Player.Find("myTurnGamesList/p-0/gameIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("Solicitud de tablas ", Text("myTurnGamesList/p-1/textoTiempo"));
        Assert.Equal("¡rival en partida!", Text("myTurnGamesList/p-2/textoTiempo"));
        Assert.Equal("Has jugado hace 3 horas", Text("hisTurnGamesList/p-0/textoTiempo"));
        // The his-turn row comes from hsTNotCon, with rival rosa disconnected.
        Assert.True(Active("hisTurnGamesList/p-0/bell"));
        Assert.Equal("luis", Text("conectedUsersGamesList/BoxLobbySearchingRival(Clone)/panelRetarJugador/panelRetarJugador_Name"));
        Assert.Equal("Caduca en 1h 30m", Text("searchingRivalList/searchingC4/panelSearching/timeLeft"));
        // Connected rivals first, six at most: the abandoned one is cut and "Ver todas" appears.
        Assert.Equal(6, Count("EndedGamesList"));
        // The first finished row has idWinner "1", equal to the player's idUser.
        Assert.Equal("¡Has ganado!", Text("EndedGamesList/p-0/textoTiempo"));
        Assert.True(Active("btnVerTodas"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MainLobbyAsksAgainEvery15SecondsOnAPushAndOnAPull()
    {
        // Lobby already consumed the first request, so the 15-second timer must stay silent for 14
        // seconds and send on the 15th.
        var p = Lobby(List());
        p.Run("wait 14");
        Assert.Empty(p.Sent());
        p.Run("wait 1");
        Assert.Single(p.Sent(), l => l.StartsWith("gamesUserListRequest"));
        p.Run("server gamesUserListResponse " + List());
        // A reloadGameList push asks at once, without waiting for the timer.
        p.Run("server reloadGameList {}");
        Assert.Single(p.Sent(), l => l.StartsWith("gamesUserListRequest"));
        p.Run("server gamesUserListResponse " + List());
        // A first swipe down sends nothing; only the second one triggers the pull request.
        p.Run("swipe background 0 -100");
        Assert.Empty(p.Sent());
        p.Run("swipe background 0 -100");
        Assert.Single(p.Sent(), l => l.StartsWith("gamesUserListRequest"));
    }

    [Fact]
    public void OpeningARowJoinsItsGameRoomAndLoadsItsScene()
    {
        // The my-turn row overrides gameMode to realTime, and the finished row is a type-2 game
        // with status "ended".
        var p = Lobby(List(Row(11, "1", "pepe", true, extra: ",\"gameMode\":\"realTime\""), cmCon: Row(20, "2", "eva", true, "acabada", ",\"status\":\"ended\"")));
        GameScene("C4Scene");
        // Opening a finished row joins the room named "game", not the room of its game type.
        p.Run("click EndedGamesList/p-0");
        Assert.Equal("game", Room);
        // An empty reply from Run means the click raised no message, so the info button worked and
        // its panel opened.
        Assert.True(p.Run("click EndedGamesList/p-0/ButtonInfo") == "" && Active("EndedGamesList/p-0/panelInfo"));
        p.Run("click ButtonCerrarInfo");
        Assert.False(Active("EndedGamesList/p-0/panelInfo"));

        p.Run("click myTurnGamesList/p-0");
        Assert.Equal("conecta4Game", Room);
        Assert.Equal("C4Scene", Scene);
        // idGame and idGame2 both take the row's id. idRivalUser is 111 because Row sets the rival
        // to 100 plus the id.
        Assert.Equal(new[] { "11", "11", "1", "realTime", "pepe", "111" },
            new[] { Game.idGame, Game.idGame2, Game.gameType, Game.gameMode, Game.nameRivalUser, Game.idRivalUser });
    }

    [Fact]
    public void TappingAFinishedRowKeepsBothLobbiesRefreshing()
    {
        string ended = Row(20, "1", "eva", true, "acabada", ",\"status\":\"ended\"");
        var p = Lobby(List(cmCon: ended));
        // Tapping a finished row must not stop the 15-second refresh in the main lobby.
        p.Run("click EndedGamesList/p-0");
        p.Run("wait 15");
        Assert.Single(p.Sent(), l => l.StartsWith("gamesUserListRequest"));
        p.Run("click ButtonConecta4");
        p.Run("server gamesUserListResponse " + List(cmCon: ended));
        p.Sent();
        // The same tap in the Conecta4 lobby still leaves a request going out within 10 seconds.
        p.Run("click EndedGamesList/p-0");
        p.Run("wait 10");
        Assert.Single(p.Sent(), l => l.StartsWith("gamesUserListRequest"));
    }

    [Fact]
    public void AbandonDeleteAndDeleteAllAskFirstThenSendTheMainLobbysActions()
    {
        var p = Lobby(List(Row(11, "1", "pepe", true), cmCon: Row(20, "0", "eva", true, "acabada")));
        // The scroll controller is disabled while a confirm dialog is open and enabled again when
        // it closes.
        var scroll = Player.Find("Canvas").GetComponent<ScrollLobbyNew>();
        p.Run("click myTurnGamesList/p-0/ButtonAbandonar");
        Assert.Equal("¿Quieres terminar la partida?", Text("TextDialog"));
        Assert.False(scroll.enabled);
        p.Run("click ButtonCancelar");
        Assert.False(Active("panelDialogBorrarAbandonar"));
        Assert.True(scroll.enabled);
        // Cancelling sends nothing.
        Assert.Empty(p.Sent());

        p.Run("click myTurnGamesList/p-0/ButtonAbandonar");
        p.Run("click ButtonAceptar");
        p.Run("click EndedGamesList/p-0/ButtonBorrar");
        Assert.Equal("¿Quieres borrar la partida?", Text("TextDialog"));
        p.Run("click ButtonAceptar");
        p.Run("click ButtonBorrarTodas");
        Assert.Equal("¿Quieres eliminar todas las partidas terminadas?", Text("TextDialog"));
        p.Run("click ButtonAceptar");
        // The main lobby's actions carry the row's type only for leaving. Deleting one game sends
        // type -1, and deleting all finished games sends -1 for both id and type.
        Assert.Equal(new[] { Leave("11", "1", "leaveGameLobby"), Leave("20", "-1", "deleteGame"), Leave("-1", "-1", "deteleAllFinishedGames") }, p.Sent());
    }

    [Fact]
    public void VerTodasListsEveryFinishedGameDeletesThemAndOpensADrawnChessGame()
    {
        // Seven finished games exceed the six shown, so btnVerTodas appears.
        var p = Lobby(List(cmCon: Rows(7, 20, "0")));
        p.Run("click btnVerTodas");
        Assert.Equal("PartidasTerminadasNewScene", Scene);
        // Opened from the main lobby, the full list asks without a gameType, and a loading panel
        // shows until the reply.
        Assert.Equal(new[] { "gamesUserListRequest {\"idUser\":\"1\"}" }, p.Sent());
        Assert.True(Active("panelCargandoPartidas"));

        string drawn = Row(41, "6", "ivan", false, "acabada", ",\"status\":\"TABLAS\",\"idWinner\":\"empate\"");
        // Seven connected rows come first, then the disconnected ones: p-7 is the abandoned game
        // 40, and p-8 is the drawn chess game. idLeave "1" is the player's own id.
        p.Run("server gamesUserListResponse " + List(cmCon: Rows(7, 20, "0"), cmNot: Row(40, "1", "olga", false, "abandonada", ",\"idLeave\":\"1\"") + "," + drawn));
        Assert.False(Active("panelCargandoPartidas"));
        Assert.Equal(9, Count("endedGamesList"));
        Assert.Equal("Has abandonado la partida", Text("endedGamesList/p-7/textoTiempo"));
        // The abandoned row's button is not interactable, so the click reports it as off.
        Assert.Equal("button endedGamesList/p-7 is off\n", p.Run("click endedGamesList/p-7"));
        p.Run("click endedGamesList/p-7/ButtonBorrar");
        p.Run("click ButtonAceptar");
        p.Run("click ButtonBorrarTodas");
        p.Run("click ButtonAceptar");
        // Deleting from this screen sends the same actions as the main lobby.
        Assert.Equal(new[] { Leave("40", "-1", "deleteGame"), Leave("-1", "-1", "deteleAllFinishedGames") }, p.Sent());
        // A single longer swipe here shows the loading panel, and the request follows a second
        // later.
        p.Run("swipe background 0 -200");
        Assert.True(Active("panelCargandoPartidas"));
        p.Run("wait 1");
        Assert.Equal(new[] { "gamesUserListRequest {\"idUser\":\"1\"}" }, p.Sent());
        // An empty reply hides the list; the next one with games shows it again.
        p.Run("server gamesUserListResponse " + List());
        // Now the connected list is empty, so row 40 is p-0 and the drawn game is p-1.
        p.Run("server gamesUserListResponse " + List(cmNot: Row(40, "1", "olga", false, "abandonada") + "," + drawn));

        // The match opened is this row's, not the one opened before.
        Game.idGame2 = "5";
        GameScene("AjedrezScene");
        // Status "TABLAS" with idWinner "empate" reads as a draw.
        Assert.Equal("Tablas", Text("endedGamesList/p-1/textoTiempo"));
        p.Run("click endedGamesList/p-1");
        Assert.Equal("ajedrezGame", Room);
        Assert.Equal("AjedrezScene", Scene);
        // Opening the row replaces the idGame2 set above with its own id.
        Assert.Equal("41", Game.idGame2);
    }

    [Fact]
    public void VerTodasAfterANoticeListsEveryGameAndVolverLeadsToTheMainLobby()
    {
        var p = Lobby(List(cmCon: Rows(7, 20, "0")));
        // A rival-in-game notice arrives before the full list is opened. The request that follows
        // is still the main lobby's, without gameType.
        p.Run("server userInGameResponse {\"nameRival\":\"rosa\",\"idRival\":\"8\",\"idGame\":34,\"gameType\":2}");
        p.Run("click btnVerTodas");
        Assert.Equal(new[] { "gamesUserListRequest {\"idUser\":\"1\"}" }, p.Sent());
        p.Run("click ButtonVolver");
        Assert.Equal("LobbyNewScene", Scene);
    }

    [Fact]
    public void AGameTypeOpensItsLobbyWithOnlyItsGamesAndItsOwnActions()
    {
        var p = Lobby(List());
        p.Run("click ButtonConecta4");
        // Conecta4 is game type 1 throughout these tests: its lobby asks with gameType "1", and
        // its rows join "conecta4Game".
        Assert.Equal("GameLobbyScene", Scene);
        Assert.Equal("bgGameLobbyC4", Player.Find("BgGameLobby").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Contains(p.Sent(), l => l.StartsWith("gamesUserListRequest"));
        p.Run("server gamesUserListResponse " + List(Row(11, "1", "pepe", true) + "," + Row(12, "2", "rosa", true), cmCon: Row(20, "1", "eva", true, "acabada"), searching: 1));
        // Of the two my-turn rows, only the type-1 one is drawn in this lobby.
        Assert.Equal(1, Count("myTurnGamesList"));
        Assert.Equal("pepe", Text("myTurnGamesList/p-0/rivalName"));
        Assert.Equal("Caduca en 1h 30m", Text("searchingRivalTimeLeft"));
        p.Run("click ButtonNewGameDeferred");
        // With a search already open (searching: 1), the new-game button does not start the
        // countdown panel.
        Assert.False(Active("panelC4"));

        p.Run("click myTurnGamesList/p-0/ButtonAbandonar");
        p.Run("click ButtonAceptar");
        p.Run("click ButtonBorrarTodas");
        p.Run("click ButtonAceptar");
        // This lobby's actions differ from the main lobby's: leaving uses leaveGameLobbyGame, and
        // delete-all is limited to type 1 with id -1.
        Assert.Equal(new[] { Leave("11", "1", "leaveGameLobbyGame"), Leave("-1", "1", "deteleAllFinishedGamesByType") }, p.Sent());
        p.Run("wait 10");
        // The game lobby refreshes within 10 seconds, sooner than the main lobby's 15.
        Assert.Single(p.Sent(), l => l.StartsWith("gamesUserListRequest"));

        // Back in the main lobby and again here: the last list shows before the server answers.
        p.Run("click ButtonVolver");
        Assert.Equal("LobbyNewScene", Scene);
        p.Run("click ButtonConecta4");
        Assert.Equal("pepe", Text("myTurnGamesList/p-0/rivalName"));
        p.Run("click myTurnGamesList/p-0");
        Assert.Equal("conecta4Game", Room);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NewGameCountsDownThenSearchesThisLobbysGameEvenAfterANoticeOfAnother()
    {
        var p = C4Lobby(List());
        // The notice is about a type-2 game, yet the search that follows must stay on this lobby's
        // type 1.
        p.Run("server userInGameResponse {\"nameRival\":\"rosa\",\"idRival\":\"8\",\"idGame\":34,\"gameType\":2}");
        p.Run("click ButtonNewGameRealTime");
        Assert.True(Active("panelC4"));
        p.Run("wait 2.5");
        Assert.Equal("GameLobbyScene", Scene);
        p.Run("wait 1");
        Assert.Equal("SearchingRivalScene", Scene);
        Assert.Equal("ana", Text("panelSearchingC4/NameUser"));
        // The search request names type 1 and realTime mode, as chosen by the button.
        Assert.Equal(new[] { "newUserGameRequest {\"idUserSend\":\"1\",\"gameType\":\"1\",\"gameMode\":\"realTime\",\"userDevice\":\"MOVIL\"}" }, p.Sent());
    }

    [Fact]
    public void RivalFoundShowsVsJoinsTheRoomAndLoadsTheGameTwoSecondsLater()
    {
        var p = Search("Deferred");
        GameScene("C4Scene");
        // The searching screen's counter starts at 10.
        Assert.Equal("10", Text("panelSearchingC4/Countdown"));
        p.Run("server newUserGameResponse {\"nameRival\":\"pepe\",\"idRival\":\"7\",\"idGame\":33}");
        Assert.Equal("VS", Text("Countdown"));
        Assert.Equal("pepe", Text("NameRival"));
        // The room is joined as soon as the rival is found, while the VS screen is still showing.
        Assert.Equal("conecta4Game", Room);
        p.Run("wait 1");
        Assert.Equal("SearchingRivalScene", Scene);
        p.Run("wait 1.5");
        Assert.Equal("C4Scene", Scene);
        // The game fields are filled from the response: idGame 33, rival id 7, rival name pepe.
        Assert.Equal(new[] { "33", "7", "pepe" }, new[] { Game.idGame2, Game.idRivalUser, Game.nameRivalUser });
    }

    [Fact]
    public void NoRivalInTenSecondsSaysSoAndTheBackKeyCancelsTheSearch()
    {
        var p = Search("RealTime");
        p.Run("wait 10");
        // After ten seconds without a response, the counter reaches 0 and the error panel shows.
        Assert.Equal("0", Text("Countdown"));
        Assert.Equal("No hemos encontrado rival online", Text("panelErrorRivalC4/TextErrorRival"));
        p.Sent();
        // The back key held for three frames counts as one press.
        for (int i = 0; i < 3; i++) { Input.PressKey(KeyCode.Escape); Engine.Frame(); }
        // The cancel request carries no gameMode, and the player goes back to the game lobby.
        Assert.Equal("cancelNewUserGameRequest {\"idUserSend\":\"1\",\"gameType\":\"1\",\"userDevice\":\"MOVIL\"}", p.Sent()[0]);
        Assert.Equal("GameLobbyScene", Scene);
    }

    [Fact]
    public void ChallengingAWaitingPlayerAsksForADeferredGameAndOpensIt()
    {
        var p = Lobby(List(users: "{\"nameUser\":\"luis\",\"gameType\":\"2\",\"idUser\":\"17\"}"));
        GameScene("PPTScene");
        p.Run("click ButtonRetar");
        // Challenging always asks for a deferred game, using the waiting player's type 2.
        Assert.Equal(new[] { "newUserGameRequest {\"idUserSend\":\"1\",\"gameType\":\"2\",\"gameMode\":\"deferred\",\"userDevice\":\"MOVIL\"}" }, p.Sent());
        p.Run("server newUserGameResponse {\"nameRival\":\"luis\",\"idRival\":\"17\",\"idGame\":40}");
        // The response joins the room for type 2 and loads its registered scene.
        Assert.Equal("pptGame", Room);
        Assert.Equal("PPTScene", Scene);
    }

    [Fact]
    public void NoticesOfARivalFoundAndOfARivalInGameShowAndHide()
    {
        var p = Lobby(List());
        const string inGame = "server userInGameResponse {\"nameRival\":\"rosa\",\"idRival\":\"8\",\"idGame\":34,\"gameType\":2}";
        p.Run("server newUserGameInfoResponse {\"nameRival\":\"pepe\",\"idRival\":\"7\",\"idGame\":33,\"gameType\":1}");
        Assert.Equal("!Nueva Partida!", Text("panelInfoTitle"));
        // The info notice names the game type: type 1 reads as conecta4.
        Assert.Equal("Rival encontrado para conecta4", Text("panelInfoText"));
        p.Run(inGame);
        // While the info panel is open, the rival-in-game notice stays hidden.
        Assert.False(Active("panelRivalInGame"));
        p.Run("click ButtonCerrarInfo");
        Assert.False(Active("panelInfo"));
        p.Run(inGame);
        // After closing it, the same notice shows, naming type 2 as "piedra, papel, tijera". It
        // hides on its own within three seconds.
        Assert.Equal("rosa ha entrado en el piedra, papel, tijera", Text("panelRivalInGameText"));
        p.Run("wait 3");
        Assert.False(Active("panelRivalInGame"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackKeysAndBackButtonsLeaveEachScreenAndTheMainLobbyQuits()
    {
        var p = C4Lobby(List(cmCon: Rows(7, 20, "1")));
        p.Run("click btnVerTodas");
        // Opened from a game lobby, the full list asks with that lobby's gameType.
        Assert.Equal(new[] { "gamesUserListRequest {\"idUser\":\"1\",\"gameType\":\"1\"}" }, p.Sent());
        p.Run("click ButtonVolver");
        Assert.Equal("GameLobbyScene", Scene);
        p.Run("click btnVerTodas");
        // The back key on the full list goes to the main lobby, while its Volver button returns to
        // the game lobby.
        p.Run("back");
        Assert.Equal("LobbyNewScene", Scene);
        p.Run("click ButtonConecta4");
        p.Run("back");
        Assert.Equal("LobbyNewScene", Scene);
        p.Run("click ButtonConecta4");
        p.Run("click ButtonNewGameRealTime");
        p.Run("wait 3.5");
        // Volver on the searching screen returns to the game lobby.
        p.Run("click ButtonVolver");
        Assert.Equal("GameLobbyScene", Scene);
        p.Run("click ButtonVolver");
        // Leaving the game lobby with Volver must not quit; only the back key in the main lobby
        // does.
        Assert.False(Engine.QuitRequested);
        p.Run("back");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void GameLobbyAndFinishedScreenShowTheConnectionPanels()
    {
        var p = C4Lobby(List(cmCon: Rows(7, 20, "1")));
        // After a drop the lost-connection text shows, and the panel is gone again within four
        // seconds.
        p.Run("server drop");
        Assert.StartsWith("Se ha perdido la conexión", Text("TextConectionLost"));
        p.Run("wait 4");
        Assert.False(Active("panelConectionLost"));

        p.Run("click btnVerTodas");
        // With the server refusing, a drop on the full-list screen keeps its loading panel up.
        // Within 13 seconds the text changes to the failed-reconnect message.
        p.Run("server refuse");
        p.Run("server drop");
        Assert.StartsWith("Se ha perdido la conexión", Text("TextConectionLost"));
        Assert.True(Active("panelCargandoPartidas"));
        p.Run("wait 13");
        Assert.StartsWith("Lo sentimos, no podemos reconectar", Text("TextConectionLost"));
        // Offline, the back key quits.
        p.Run("back");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ArrowsMoveTheGamesStrip()
    {
        var p = Lobby(List());
        var bar = Player.Find("ScrollbarJuegos").GetComponent<UnityEngine.UI.Scrollbar>();
        for (int i = 0; i < 6; i++) p.Run("click ButtonDerecha");
        // Unity clamps Scrollbar.value to the range 0 to 1, so extra right clicks leave it at 1.
        Assert.Equal(1f, bar.value);
        p.Run("click ButtonIzquierda");
        // One left click from the end lands near 0.8, so each click moves about a fifth of the
        // bar.
        Assert.InRange(bar.value, 0.79f, 0.81f);
    }
}
