/*
 * Drives the connect-four scene end to end through TestPlayer. Each test logs in, feeds server
 * messages as text commands, clicks named scene objects and advances time with wait, then checks
 * texts, sprites, positions and the requests the client sent. Open and Playing set up match 7.
 * Load builds the match-state message and End builds a round or match result. Board strings are
 * space-separated triples of column, row and colour digits; columns are 0-based in messages but
 * 1-based in object names such as Columna4.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Connect four through the player's C4Scene, reached as the lobby opens a match: "ana" (id 1) against "bea" (id 2).
public class C4Tests
{
    private static TestPlayer Open(string mode = "deferred")
    {
        // The game type and mode go on the shared game object before newUserGameResponse arrives.
        // The one-second wait lets the scene switch, and the assert stops the test early if
        // C4Scene did not load. The getConecta4Request this sends stays queued, and the first test
        // reads it.
        var p = new TestPlayer().LogIn();
        SmartFoxGame g = SmartFoxManager.instance.sfsGame;
        g.gameType = "1";
        g.gameMode = mode;
        p.Run("server newUserGameResponse {\"nameRival\":\"bea\",\"idRival\":\"2\",\"idGame\":7}");
        p.Run("wait 1");
        Assert.Equal("C4Scene", Application.loadedLevelName);
        return p;
    }

    // getUserGameResponse: whose turn, the board as "xyc" triples, and further fields (a later key wins).
    private static string Load(string turn, string board, string extra = "")
    {
        // Each triple is read by character, so "312" becomes x 3, y 1, colour 2, and only single
        // digits work. The Where drops empty pieces from extra spaces, so an empty board string
        // gives an empty array.
        string discs = string.Join(",", board.Split(' ').Where(s => s != "").Select(s => "{\"x\":" + s[0] + ",\"y\":" + s[1] + ",\"color\":" + s[2] + "}"));
        // turn is the id of the player to move, checked against ana's id 1: "1" is ana's turn and
        // "2" is bea's.
        return "server getUserGameResponse {\"turn\":\"" + turn + "\",\"idUser1\":\"1\",\"round\":1,\"board\":[" + discs
            + "],\"rivalConnected\":true,\"rivalInGame\":true" + extra + "}";
    }

    private static TestPlayer Playing(string turn, string board, string extra = "", string mode = "deferred")
    {
        // After the state loads, Sent discards the getConecta4Request and anything the load sent,
        // so the test starts with an empty queue.
        TestPlayer p = Open(mode);
        p.Run(Load(turn, board, extra));
        p.Sent();
        return p;
    }

    private static string Move(TestPlayer p)
    {
        // Returns null when no move went out. SingleOrDefault throws if two did, so each check
        // also proves at most one move was sent.
        return p.Sent().SingleOrDefault(l => l.StartsWith("moveConecta4Request"));
    }

    private static string Sprite(string name)
    {
        // Reads the name of the sprite on the object's Image, which is how colour markers, status
        // icons and the sound button are told apart.
        return Player.Find(name).GetComponent<Image>().sprite.name;
    }

    private static float Y(string path)
    {
        // In these asserts the rows sit 89 units apart: row 0 at -314, row 1 at -225, row 2 at
        // -136 and row 3 at -47.
        return Player.Find(path).transform.localPosition.y;
    }

    // roundEND or gameEND: the winner, the column of the last disc and the round winners so far.
    private static string End(string cmd, string winner, int x, string winners)
    {
        // winners is pasted raw into the array, so callers pass quoted ids such as "\"2\",\"1\"".
        // The round scores the tests expect are how often each id appears in it.
        return "server " + cmd + " {\"idUserWin\":\"" + winner + "\",\"x\":" + x + ",\"idRoundWinners\":[" + winners + "]}";
    }

    [Fact]
    public void LoadingAMatchDrawsTheBoardAndReplaysTheRivalsLastMove()
    {
        TestPlayer p = Open();
        // The load request names ana and match 7, and the loading panel covers the scene until the
        // state arrives.
        Assert.Contains("getConecta4Request {\"idUser\":\"1\",\"idGame\":\"7\"}", p.Sent());
        Assert.True(TestPlayer.Active("panelCargando"));
        // Ana is idUser1, so she plays red (colour 1) and numVictoriasUser 2 is hers. The lastMove
        // is the blue disc at x 3, y 1, which is already in the board data but is held back to be
        // replayed.
        p.Run(Load("1", "301 312", ",\"numVictoriasUser\":2,\"numVictoriasRival\":1,\"lastMove\":{\"idUser\":\"2\",\"x\":3,\"y\":1,\"color\":2,\"win\":false}"));
        Assert.False(TestPlayer.Active("panelCargando"));
        // The rival's name is shown in capitals and ana's as given.
        Assert.Equal("ana", TestPlayer.Text("NombreUser"));
        Assert.Equal("BEA", TestPlayer.Text("NameRival"));
        Assert.Equal("fichaRojaMarcadorLeft", Sprite("ColorUser"));
        Assert.Equal("bgPlayerAzulRight", Sprite("imagenMarcadorRival"));
        Assert.Equal("2", TestPlayer.Text("marcadorPuntosUser"));
        Assert.Equal("1", TestPlayer.Text("marcadorPuntosRival"));
        Assert.Equal("Dentro de la partida", TestPlayer.Text("infoRival"));
        // Disc objects are named by colour and 1-based row, so FichaRoja1 is the red disc at y 0,
        // already resting in its slot.
        Assert.Equal(-314f, Y("Columna4/FichaRoja1"));
        // Before the wait, the replayed disc still sits in the holder above column 4 and the turn
        // badge is off.
        Assert.True(TestPlayer.Active("ColumnaFichas4/FichaAzul2"));
        Assert.False(TestPlayer.Active("imagenMiTurno"));

        p.Run("wait 1");
        // After a second the disc rests one row up, and only then does ana's turn show. The replay
        // sends nothing.
        Assert.Equal(-225f, Y("Columna4/FichaAzul2"));
        Assert.True(TestPlayer.Active("imagenMiTurno"));
        Assert.Null(Move(p));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MyDropLandsInTheLowestFreeSlotAndIsSentAndOffMyTurnTheColumnsSayWait()
    {
        TestPlayer p = Open();
        // The later idUser1 makes bea the first player. Ana therefore plays blue, and
        // numVictoriasUser 1 counts on bea's side, leaving ana at 0.
        p.Run(Load("1", "301 312", ",\"idUser1\":\"2\",\"numVictoriasUser\":1"));
        Assert.Equal("fichaAzulMarcadorLeft", Sprite("ColorUser"));
        Assert.Equal("0", TestPlayer.Text("marcadorPuntosUser"));
        Assert.Equal("1", TestPlayer.Text("marcadorPuntosRival"));
        p.Sent();
        // Column 4 already holds discs at y 0 and 1, so ana's disc lands at y 2 in colour 2, with
        // win and draw both false.
        p.Run("click Columna4");
        Assert.Equal("moveConecta4Request {\"idUserMove\":\"1\",\"idUser2\":\"2\",\"idGame\":\"7\",\"x\":3,\"y\":2,\"color\":2,\"win\":false,\"empate\":false}", Move(p));
        // The echo passes the turn to bea, and after the fall FichaAzul3 rests at row 2.
        p.Run("server moveResponse {\"turn\":\"2\",\"x\":3,\"y\":2,\"color\":2}");
        p.Run("wait 1");
        Assert.Equal(-136f, Y("Columna4/FichaAzul3"));
        Assert.True(TestPlayer.Active("imagenSuTurno"));

        // Off her turn, ana's click sends nothing and opens a notice naming the rival in capitals.
        p.Run("click Columna1");
        Assert.Null(Move(p));
        Assert.Equal("ES EL TURNO DE\nBEA", TestPlayer.Text("textoNoEsTuTurno"));
        p.Run("click ButtonAceptarNoEsTuTurno");
        Assert.False(TestPlayer.Active("panelNoEsTuTurno"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalsMoveDropsTheirDiscAndGivesMeTheTurn()
    {
        TestPlayer p = Playing("2", "");
        p.Run("server moveResponse {\"turn\":\"1\",\"x\":0,\"y\":0,\"color\":2}");
        // The echoed rival disc first appears in the holder over column 1 and falls within the
        // second; then the turn comes to ana.
        Assert.True(TestPlayer.Active("ColumnaFichas1/FichaAzul1"));
        p.Run("wait 1");
        Assert.Equal(-314f, Y("Columna1/FichaAzul1"));
        Assert.True(TestPlayer.Active("imagenMiTurno"));
        Assert.Null(Move(p));
        p.Run("click Columna1");
        // Ana's next disc stacks on it at y 1 in her colour 1.
        Assert.Contains("\"x\":0,\"y\":1,\"color\":1", Move(p));
    }

    [Fact]
    public void FourInARowAcrossDownAndOnBothDiagonalsWinsAndAFullBoardDraws()
    {
        TestPlayer p = Open();
        // Each case: the board, the column I drop in (1-based) and whether that makes four.
        var cases = new[]
        {
            new { board = "001 101 201", col = 4, win = true },
            new { board = "001 011 021", col = 1, win = true },
            new { board = "001 102 111 202 212 221 302 312 322", col = 4, win = true },
            new { board = "601 502 511 402 412 421 302 312 322", col = 4, win = true },
            new { board = "001 101 302 401", col = 3, win = false },
        };
        // Each case reloads on the same scene, clears the queue before the click and waits out the
        // fall. The first case adds x 3 to a row of three, and the second adds y 3 to a column of
        // three. In the third and fourth, the new disc at (3,3) ends the diagonals from (0,0) and
        // from (6,0). The last gives red, red, red, blue along the row, so no four.
        foreach (var c in cases)
        {
            p.Run(Load("1", c.board));
            p.Sent();
            p.Run("click Columna" + c.col);
            Assert.Contains("\"win\":" + (c.win ? "true" : "false") + ",\"empate\":false", Move(p));
            p.Run("wait 1");
        }
        // Fills every slot of the 7 by 7 grid except x 6, y 6. The colour 1 + (x/2 + y) % 2 pairs
        // columns 0-1, 2-3 and 4-5 and flips with each row, so no line holds more than two alike.
        // The red dropped at (6,6) joins x 4 and 5 of row 6 for only three, so the move is a draw,
        // not a win.
        var full = new StringBuilder();
        for (int x = 0; x < 7; x++)
            for (int y = 0; y < 7; y++)
                if (x != 6 || y != 6) full.Append(" " + x + y + (1 + (x / 2 + y) % 2));
        p.Run(Load("1", full.ToString()));
        p.Sent();
        p.Run("click Columna7");
        Assert.Contains("\"x\":6,\"y\":6,\"color\":1,\"win\":false,\"empate\":true", Move(p));
        p.Run("wait 1");
        // A draw scores nobody.
        Assert.Equal("¡EMPATE!", TestPlayer.Text("textoFinRonda"));
        Assert.Equal("0", TestPlayer.Text("puntosRival"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RoundEndOpensTheRoundPanelAndNextRoundClearsTheBoard()
    {
        TestPlayer p = Playing("1", "001 101 201");
        p.Run("click Columna4");
        Assert.Contains("\"win\":true", Move(p));
        // Ana's win is reported at column x 3, and the single "1" in the winners list makes the
        // score 1 to 0.
        p.Run(End("roundEND", "1", 3, "\"1\""));
        p.Run("wait 1");
        Assert.Equal("¡HAS GANADO LA RONDA!", TestPlayer.Text("textoFinRonda"));
        Assert.Equal("1", TestPlayer.Text("puntosUser"));
        Assert.Equal("0", TestPlayer.Text("puntosRival"));

        // The next-round banner shows the winner count plus one, and the board is left with no
        // disc scripts. After the banner's second, the first move is bea's.
        p.Run("click ButtonSiguienteRonda");
        Assert.False(TestPlayer.Active("panelFinRonda"));
        Assert.Equal("¡RONDA 2!", TestPlayer.Text("textoSiguienteRonda"));
        Assert.Empty(Player.Find("Tablero").GetComponentsInChildren<C4ScriptFicha>());
        p.Run("wait 1");
        Assert.False(TestPlayer.Active("panelSiguienteRonda"));
        p.Run("click Columna1");
        Assert.Null(Move(p));
        Assert.True(TestPlayer.Active("panelNoEsTuTurno"));
    }

    [Fact]
    public void TheRivalsRoundWinDropsTheirDiscThenOpensTheLostRound()
    {
        // Column x 0 holds three blue discs; the roundEND alone brings the rival's fourth.
        TestPlayer p = Playing("2", "002 012 022");
        // The end panel waits for that disc, which lands at row 3 (-47) before the lost-round text
        // shows.
        p.Run(End("roundEND", "2", 0, "\"2\",\"1\""));
        Assert.False(TestPlayer.Active("panelFinRonda"));
        p.Run("wait 1");
        Assert.Equal(-47f, Y("Columna1/FichaAzul4"));
        Assert.Equal("¡HAS PERDIDO LA RONDA!", TestPlayer.Text("textoFinRonda"));
        // Winners "2","1" give one round each.
        Assert.Equal("1", TestPlayer.Text("puntosUser"));
        Assert.Equal("1", TestPlayer.Text("puntosRival"));
        p.Run("click ButtonSiguienteRonda");
        // Two winners make round 3, and this time ana opens it at x 0, y 0 on the emptied board.
        Assert.Equal("¡RONDA 3!", TestPlayer.Text("textoSiguienteRonda"));
        p.Run("wait 1");
        p.Run("click Columna1");
        Assert.Contains("\"x\":0,\"y\":0", Move(p));
    }

    [Fact]
    public void GameEndOpensTheMatchPanelWithTheTotalsAndAFinishedMatchLoadsIntoIt()
    {
        TestPlayer p = Playing("1", "001 101 201");
        p.Run("click Columna4");
        Assert.Contains("\"win\":true", Move(p));
        // Winners 1, 2, 1 give totals of 2 to 1 and the crown to ana. After the match, clicks send
        // nothing.
        p.Run(End("gameEND", "1", 3, "\"1\",\"2\",\"1\""));
        p.Run("wait 1");
        Assert.Equal("¡HAS GANADO\nLA PARTIDA!", TestPlayer.Text("textoFinPartida"));
        Assert.Equal("2", TestPlayer.Text("puntuacionTotalUser"));
        Assert.Equal("1", TestPlayer.Text("puntuacionTotalRival"));
        Assert.True(TestPlayer.Active("icoCoronaUser"));
        Assert.False(TestPlayer.Active("icoCoronaRival"));
        p.Run("click Columna1");
        Assert.Null(Move(p));

        // Loading a finished match with idWinner goes straight to the end panel. numVictoriasRival
        // 3 sets bea's total, and the turn badge stays hidden although turn is ana's.
        p.Run(Load("1", "001 101 201 301", ",\"idWinner\":\"2\",\"numVictoriasRival\":3"));
        Assert.Equal("¡HAS PERDIDO\nLA PARTIDA!", TestPlayer.Text("textoFinPartida"));
        Assert.Equal("3", TestPlayer.Text("puntuacionTotalRival"));
        Assert.False(TestPlayer.Active("imagenMiTurno"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RivalLeavingThisMatchWinsItForMe()
    {
        TestPlayer p = Playing("1", "");
        // A leave for another game id is ignored. Only match 7's leave ends the match, with "-" in
        // place of ana's total.
        p.Run("server rivalLeave {\"idGame\":8}");
        Assert.False(TestPlayer.Active("panelFinPartida"));
        p.Run("server rivalLeave {\"idGame\":7}");
        Assert.Equal("TU RIVAL HA ABANDONADO.\n¡HAS GANADO LA PARTIDA!", TestPlayer.Text("textoFinPartida"));
        Assert.Equal("-", TestPlayer.Text("puntuacionTotalUser"));
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        p.Run("click Columna1");
        Assert.Null(Move(p));
    }

    [Fact]
    public void RivalPresenceShowsInTheStatusLineAndNoticesAndDoesNotLockMyTurn()
    {
        TestPlayer p = Playing("1", "");
        // userConnexion sets the status line and icon. Disconnected shows as offline, and
        // connected but outside the match shows "Fuera de la partida". Neither state stops ana's
        // move.
        p.Run("server userConnexion {\"idUser\":\"2\",\"connected\":false}");
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        Assert.Equal("statusRivalOffline", Sprite("statusRival"));
        p.Run("server userConnexion {\"idUser\":\"2\",\"connected\":true}");
        Assert.Equal("Fuera de la partida", TestPlayer.Text("infoRival"));
        p.Run("click Columna1");
        Assert.NotNull(Move(p));

        // inGame updates the status line and raises a notice naming the rival, which closes within
        // two seconds.
        p.Run("server inGame {\"connected\":true,\"idGame\":\"7\"}");
        Assert.Equal("bea ha entrado en la partida", TestPlayer.Text("TextNotificacion"));
        Assert.Equal("Dentro de la partida", TestPlayer.Text("infoRival"));
        p.Run("wait 2");
        Assert.False(TestPlayer.Active("panelNotificaciones"));
        p.Run("server inGame {\"connected\":false,\"idGame\":\"7\"}");
        Assert.Equal("bea ha salido de la partida", TestPlayer.Text("TextNotificacion"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnOfflineRivalIsCalledForThirtyTicksUnlessTheyComeIn()
    {
        TestPlayer p = Open();
        // With rivalConnected false a calling panel starts at 30. After 40 seconds it reports no
        // answer, and 4 seconds later it closes.
        p.Run(Load("1", "", ",\"rivalConnected\":false"));
        Assert.Equal("Avisando a bea para que juegue", TestPlayer.Text("PanelInfoRIGEsperandoAvisando"));
        Assert.Equal("30", TestPlayer.Text("PanelInfoRIGEsperandoCount"));
        p.Run("wait 40");
        Assert.Equal("bea no ha respondido.", TestPlayer.Text("PanelInfoRIGTextNoResp"));
        p.Run("wait 4");
        Assert.False(TestPlayer.Active("PanelInfoRIG"));

        // The rival comes in at a moment when the dots see the stop before the count does.
        p.Run(Load("1", "", ",\"rivalConnected\":false"));
        // When the rival comes in 1.2 seconds into a second call, the calling panel itself reports
        // the arrival and no separate notification stays up.
        p.Run("wait 1.2");
        p.Run("server inGame {\"connected\":true,\"idGame\":\"7\"}");
        p.Run("wait 2");
        Assert.Equal("bea ha entrado en la partida!", TestPlayer.Text("PanelInfoRIGTextNoResp"));
        Assert.False(TestPlayer.Active("panelNotificaciones"));
    }

    [Fact]
    public void InRealTimeTheBackKeyAsksBeforeLeaving()
    {
        TestPlayer p = Playing("1", "", "", "realTime");
        // In realTime mode the back key opens the exit panel, and column clicks are ignored while
        // it is open.
        p.Run("back");
        Assert.True(TestPlayer.Active("panelSalirRealTime"));
        p.Run("click Columna1");
        Assert.Null(Move(p));
        p.Run("click ButtonCancelar");
        Assert.False(TestPlayer.Active("panelSalirRealTime"));
        p.Run("click Columna1");
        Assert.NotNull(Move(p));
        // ButtonVolver and then ButtonSalir return to the lobby after a second.
        p.Run("click ButtonVolver");
        p.Run("click ButtonSalir");
        p.Run("wait 1");
        Assert.Equal("LobbyNewScene", Application.loadedLevelName);
    }

    private static TestPlayer Ended()
    {
        // Bea wins the match in a single round, and the wait leaves the end panel up for the
        // rematch tests.
        TestPlayer p = Playing("2", "");
        p.Run(End("gameEND", "2", 0, "\"2\""));
        p.Run("wait 1");
        Assert.True(TestPlayer.Active("panelFinPartida"));
        return p;
    }

    [Fact]
    public void AskingForARematchWaitsFifteenSecondsForAnAnswer()
    {
        TestPlayer p = Ended();
        // The request carries the match's game type and id. The countdown reads 10 after 5
        // seconds, so it runs for 15, and at its end the refusal panel replaces the waiting one.
        p.Run("click ButtonRevancha");
        Assert.Equal("rivalRematchRequest {\"idUser\":\"1\",\"idRival\":\"2\",\"gameType\":\"1\",\"typeRequest\":\"REQUEST\",\"idGame\":\"7\"}", p.Sent().Single());
        Assert.False(TestPlayer.Active("panelFinPartida"));
        p.Run("wait 5");
        Assert.Equal("10", TestPlayer.Text("CountDownText"));
        p.Run("wait 10");
        Assert.True(TestPlayer.Active("panelEsperandoNoAcepto"));
        Assert.False(TestPlayer.Active("esperandoRevancha"));
        p.Run("click ButtonCerrarNoAcepto");
        Assert.True(TestPlayer.Active("panelFinPartida"));
    }

    [Fact]
    public void AcceptingTheRivalsRematchStartsTheNewMatch()
    {
        TestPlayer p = Ended();
        // An incoming rematch request hides the end panel. Accepting answers with ACCEPTED, and
        // the next newUserGameResponse, for game 8, starts loading that match.
        p.Run("server newRivalRematchRequestResponse {}");
        Assert.False(TestPlayer.Active("panelFinPartida"));
        p.Run("click ButtonAceptarRevancha");
        Assert.Equal("rivalRematchRequest {\"idUser\":\"1\",\"idRival\":\"2\",\"gameType\":\"1\",\"typeRequest\":\"ACCEPTED\",\"idGame\":\"7\"}", p.Sent().Single());
        p.Run("server newUserGameResponse {\"nameRival\":\"bea\",\"idRival\":\"2\",\"idGame\":8}");
        Assert.Contains("getConecta4Request {\"idUser\":\"1\",\"idGame\":\"8\"}", p.Sent());
        Assert.True(TestPlayer.Active("panelCargando"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RefusingTheRivalsRematchLeavesAndNoAnswerPutsTheEndPanelBack()
    {
        TestPlayer p = Ended();
        p.Run("server newRivalRematchRequestResponse {}");
        // Left unanswered for 20 seconds, the request's panel gives way to the end panel. Refusing
        // a second request sends no rematch answer and returns to the lobby.
        p.Run("wait 20");
        Assert.True(TestPlayer.Active("panelFinPartida"));
        Assert.False(TestPlayer.Active("panelRevancha"));
        p.Run("server newRivalRematchRequestResponse {}");
        p.Run("click ButtonRechazarRevancha");
        p.Run("wait 1");
        Assert.DoesNotContain(p.Sent(), l => l.StartsWith("rivalRematchRequest"));
        Assert.Equal("LobbyNewScene", Application.loadedLevelName);
    }

    [Fact]
    public void AbandoningAsksFirstThenLeavesTheMatch()
    {
        TestPlayer p = Playing("1", "");
        // Cancelling the abandon dialog sends nothing. Confirming sends leaveDeleteGameRequest
        // with the lobby action and returns to the lobby.
        p.Run("click ButtonAbandonar");
        p.Run("click ButtonCancelarAbandonar");
        Assert.False(TestPlayer.Active("PanelAbandonarPartida"));
        Assert.Empty(p.Sent());
        p.Run("click ButtonAbandonar");
        p.Run("click ButtonAceptarAbandonar");
        Assert.Contains("leaveDeleteGameRequest {\"idUser\":\"1\",\"idGame\":\"7\",\"gameType\":\"1\",\"action\":\"leaveGameLobby\"}", p.Sent());
        p.Run("wait 1");
        Assert.Equal("LobbyNewScene", Application.loadedLevelName);
    }

    [Fact]
    public void TheRulesPanelOpensAndClosesAndTheSoundButtonMutes()
    {
        TestPlayer p = Playing("1", "");
        p.Run("click botonAyuda");
        Assert.True(TestPlayer.Active("panelNormas"));
        p.Run("click ButtonCerrarAyuda");
        Assert.False(TestPlayer.Active("panelNormas"));

        // The sound button switches the global listener volume between 0 and 1 along with its own
        // sprite.
        p.Run("click botonSonido");
        Assert.Equal("sonido-off", Sprite("botonSonido"));
        Assert.Equal(0f, AudioListener.volume);
        p.Run("click botonSonido");
        Assert.Equal("sonido-on", Sprite("botonSonido"));
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void AfterADrawTheTurnComesFromTheServer()
    {
        TestPlayer p = Playing("2", "");
        // A drawn roundEND carries the next turn itself. Here it is bea's, so after the banner
        // ana's click is refused.
        p.Run("server roundEND {\"empate\":true,\"turn\":\"2\",\"x\":0}");
        p.Run("wait 1");
        Assert.Equal("¡EMPATE!", TestPlayer.Text("textoFinRonda"));
        p.Run("click ButtonSiguienteRonda");
        p.Run("wait 1");
        p.Run("click Columna2");
        Assert.Null(Move(p));
        Assert.True(TestPlayer.Active("panelNoEsTuTurno"));
    }

    [Fact]
    public void AMoveDuringTheRoundPanelReloadsTheMatchWithOrWithoutALastMove()
    {
        // Bea's last move at x 3 is replayed during the first second. Column x 0 then holds three
        // reds, so ana's click wins.
        TestPlayer p = Playing("1", "001 011 021 302", ",\"lastMove\":{\"idUser\":\"2\",\"x\":3,\"y\":0,\"color\":2,\"win\":false}");
        p.Run("wait 1");
        p.Run("click Columna1");
        Assert.Contains("\"win\":true", Move(p));
        p.Run(End("roundEND", "1", 0, "\"1\""));
        p.Run("wait 1");
        // A move that arrives while the round panel is open makes the next-round button reload the
        // match with getConecta4Request instead of only clearing the board.
        p.Run("server moveResponse {\"turn\":\"1\",\"x\":5,\"y\":0,\"color\":2}");
        p.Run("click ButtonSiguienteRonda");
        Assert.Contains("getConecta4Request {\"idUser\":\"1\",\"idGame\":\"7\"}", p.Sent());
        // The reloaded state has no lastMove, so bea's disc at x 5 is placed at row 0 at once and
        // the turn is ana's.
        p.Run(Load("1", "502"));
        Assert.Equal(-314f, Y("Columna6/FichaAzul1"));
        Assert.True(TestPlayer.Active("imagenMiTurno"));
        Assert.Empty(Engine.Errors);
    }
}
