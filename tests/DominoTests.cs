/*
 * Plays the domino scene through TestPlayer. Enter opens match 7 with game type 3, and Deal sends
 * the match state with both hands, the boneyard and the stored moves. Each test then clicks tiles,
 * board places or boneyard slots and checks the scene and the moveDominoRequest lines sent. Tiles
 * are comma-separated pip lists read in pairs, moves are JSON built by Mov, L and R, and tile
 * objects are named fitxa-domino-up-down under the anchor they hang on, such as nextDoubleLeft.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The domino scene as "ana" (id 1) plays it against "luis" (id 2) in match 7. The server's part (the deal,
// the stored moves, the echoes of each move) is handed to the stand-in server as a small JSON.
public class DominoTests
{
    /// <summary>
    /// Mia and Suya are the two seven-tile hands and Monton the fourteen-tile boneyard. Together
    /// they hold 28 distinct tiles, each pair read as up then down.
    /// </summary>
    private const string Mia = "6,6,6,4,4,1,2,2,3,0,5,1,0,0", Suya = "6,5,5,5,1,1,3,3,4,4,2,0,1,0";
    private const string Monton = "0,4,0,5,0,6,1,2,1,3,1,6,2,3,2,4,2,5,2,6,3,4,3,5,3,6,4,5";
    /// <summary>
    /// Primera is the opening double six, with no anchor and firstMove set. Most tests start from
    /// it, which leaves 6 at both ends.
    /// </summary>
    private static readonly string Primera = Mov(6, 6, "", ",\"firstMove\":true");

    // Tiles as pairs of pips, each {up, down}.
    private static string Tiles(string pips)
    {
        // The empty string is checked first because Split would give one empty piece that
        // int.Parse rejects. An odd trailing number is dropped by the halving.
        int[] p = pips == "" ? new int[0] : pips.Split(',').Select(int.Parse).ToArray();
        return "[" + string.Join(",", Enumerable.Range(0, p.Length / 2).Select(i => "{\"up\":" + p[2 * i] + ",\"down\":" + p[2 * i + 1] + "}")) + "]";
    }

    // A move as stored in movs or pushed: its tile (up = the open end), the anchor it hangs on and more fields.
    private static string Mov(int up, int down, string pos, string more = "")
    {
        // more is appended raw after positionParent, so it must start with a comma.
        return "{\"ficha\":{\"up\":" + up + ",\"down\":" + down + "},\"positionParent\":\"" + pos + "\"" + more + "}";
    }

    private static string L(int up, int down, string pos)
    {
        // L and R differ only in which of leftMoveDirection or rightMoveDirection they set to
        // true.
        return Mov(up, down, pos, ",\"leftMoveDirection\":true");
    }

    private static string R(int up, int down, string pos)
    {
        return Mov(up, down, pos, ",\"rightMoveDirection\":true");
    }

    // From the main lobby, as the lobby does once a rival is found for a domino match.
    private static TestPlayer Enter()
    {
        var p = new TestPlayer().LogIn();
        SmartFoxManager.instance.sfsGame.gameType = "3";
        // idUserReparte 2 makes luis the dealer. The wait lets the scene load, and the
        // getDominoRequest it sends stays queued.
        p.Run("server newUserGameResponse {\"nameRival\":\"luis\",\"idRival\":\"2\",\"idGame\":7,\"idUserReparte\":\"2\"}");
        p.Run("wait 1");
        return p;
    }

    private static void Deal(TestPlayer p, string mia, string movs, bool turn = true, string monton = Monton, string suya = Suya, bool rivalConnected = true)
    {
        // turn is a boolean here, unlike the connect-four player id. Both scores start at 0, and
        // ana is idUser1.
        p.Run("server getUserGameResponse {\"idUser1\":\"1\",\"puntosUser1\":0,\"puntosUser2\":0,\"turn\":" + (turn ? "true" : "false")
            + ",\"rivalConnected\":" + (rivalConnected ? "true" : "false") + ",\"rivalInGame\":true,\"fichasPropias\":" + Tiles(mia)
            + ",\"fichasRival\":" + Tiles(suya) + ",\"fichasMonton\":" + Tiles(monton) + ",\"movs\":[" + movs + "]}");
    }

    private static TestPlayer Open(string mia, string movs, bool turn = true, string monton = Monton, string suya = Suya, bool rivalConnected = true)
    {
        TestPlayer p = Enter();
        // Clearing the queue first means later reads see only what the deal and the test cause.
        p.Sent();
        Deal(p, mia, movs, turn, monton, suya, rivalConnected);
        return p;
    }

    private static string Move(TestPlayer p)
    {
        // Assert.Single fails unless exactly one move was sent, so each call also checks that no
        // second move went out.
        return Assert.Single(p.Sent(), l => l.StartsWith("moveDominoRequest "));
    }

    private static int Count(string panel)
    {
        return TestPlayer.Find(panel).transform.childCount;
    }

    private static bool Arrow(string tile)
    {
        // A tile counts as playable when the Image on its flechaJugable child is enabled.
        return TestPlayer.Find("panelFichasPropias/" + tile + "/flechaJugable").GetComponent<Image>().enabled;
    }

    private static string Sprite(string path)
    {
        return TestPlayer.Find(path).GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void LoadingAMatchDealsBothHandsAndTheBoneyardAndRebuildsTheBoardFromItsMoves()
    {
        TestPlayer p = Enter();
        Assert.Contains("getDominoRequest {\"idUser\":\"1\",\"idGame\":\"7\"}", p.Sent());
        // The match began with a draw: the first tile is the second stored move.
        Deal(p, "4,1,2,2,3,0,5,1,0,0", Mov(0, 4, "", ",\"take\":true") + "," + Primera + "," + L(5, 6, "nextDoubleLeft") + "," + R(4, 6, "nextDoubleRight"));
        p.Run("wait 1");
        // Ana holds 5 tiles and luis the 7 of Suya, face down with the puntos0 sprite. The
        // boneyard's 14 tiles fill slots numbered from 0 in list order, so 4-5, the last pair, is
        // in fichaMonton13.
        Assert.Equal(5, Count("panelFichasPropias"));
        Assert.Equal("puntos3", Sprite("panelFichasPropias/fitxa-domino-3-0/imagenUp"));
        Assert.Equal(7, Count("panelFichasRival"));
        Assert.Equal("puntos0", Sprite("panelFichasRival/fitxa-domino-6-5/imagenUp"));
        Assert.Equal("14", TestPlayer.Text("numFichasMonton"));
        Assert.True(TestPlayer.Active("fichaMonton13/fitxa-domino-4-5"));
        // The stored moves rebuild the board: the double six stays in the played panel, and 5-6
        // and 4-6 hang under its left and right anchors with 5 and 4 facing up.
        Assert.Equal(6, TestPlayer.Find("panelFichasJugadas/fitxa-domino-6-6").GetComponent<Ficha>().valorUp);
        Assert.Equal("puntos5", Sprite("fitxa-domino-6-6/nextDoubleLeft/fitxa-domino-5-6/imagenUp"));
        Assert.Equal("puntos4", Sprite("fitxa-domino-6-6/nextDoubleRight/fitxa-domino-4-6/imagenUp"));
        Assert.True(TestPlayer.Active("panelTurnoPropio"));
        Assert.False(TestPlayer.Active("panelCargando"));
        // The ends are 5 and 4: my 5|1 and 4|1 fit, the rest dim.
        Assert.True(Arrow("fitxa-domino-5-1") && Arrow("fitxa-domino-4-1") && !Arrow("fitxa-domino-2-2"));
        // Tiles that cannot be played are also faded to half alpha.
        Assert.Equal(0.5f, TestPlayer.Find("panelFichasPropias/fitxa-domino-2-2").GetComponent<CanvasGroup>().alpha);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheFirstTileIsTheDoubleSixAndGoesToTheCentre()
    {
        // With no stored moves only the double six is playable. Tapping it plays it straight to
        // the centre with no place to choose, so the move has an empty positionParent.
        TestPlayer p = Open(Mia, "");
        Assert.True(Arrow("fitxa-domino-6-6"));
        Assert.False(Arrow("fitxa-domino-6-4"));
        p.Run("click panelFichasPropias/fitxa-domino-6-6");
        Assert.True(TestPlayer.Active("panelFichasJugadas/fitxa-domino-6-6"));
        Assert.Equal(6, Count("panelFichasPropias"));
        string move = Move(p);
        Assert.Contains("\"firstMove\":true,\"ficha\":{\"up\":6,\"down\":6},\"positionParent\":\"\"", move);
        // The echo of ana's own move hands the turn to luis.
        p.Run("server movimientoResponse {\"idTirador\":\"1\",\"firstMove\":true,\"ficha\":{\"up\":6,\"down\":6}}");
        Assert.True(TestPlayer.Active("panelTurnoRival"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TappingATileThatFitsShowsItsPlacesAndTappingOnePlaysIt()
    {
        // With 6 at both ends, 6-4 is offered under both anchors as 4-6, its open end 4 turned up.
        TestPlayer p = Open("6,4,2,2", Primera);
        p.Run("click panelFichasPropias/fitxa-domino-6-4");
        Assert.True(TestPlayer.Active("nextDoubleLeft/fitxa-domino-4-6"));
        Assert.True(TestPlayer.Active("nextDoubleRight/fitxa-domino-4-6"));
        Assert.Equal("FichaSugerida", TestPlayer.Find("nextDoubleRight/fitxa-domino-4-6").tag);
        // Tapping the right place removes the left offer, retags the tile as a played end and
        // sends the move with rightMoveDirection true.
        p.Run("click nextDoubleRight/fitxa-domino-4-6");
        Assert.False(TestPlayer.Active("nextDoubleLeft/fitxa-domino-4-6"));
        Assert.Equal("FichaJugada_Extremo", TestPlayer.Find("nextDoubleRight/fitxa-domino-4-6").tag);
        Assert.Equal(1, Count("panelFichasPropias"));
        Assert.Contains("\"ficha\":{\"up\":4,\"down\":6},\"firstMove\":false,\"leftMoveDirection\":false,\"rightMoveDirection\":true,"
            + "\"finTapete\":false,\"finGiroTapete\":false,\"positionParent\":\"nextDoubleRight\",\"endRound\":false", Move(p));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayingTheLastTileEndsTheRoundAndAddsTheRivalsPips()
    {
        // Playing her only tile empties ana's hand, so the move ends the round as a win. Luis
        // still holds 5-5 and 1-0, which is 5 + 5 + 1 + 0 = 11 pips, sent as puntosRival.
        TestPlayer p = Open("6,4", Primera, suya: "5,5,1,0");
        p.Run("click panelFichasPropias/fitxa-domino-6-4");
        p.Run("click nextDoubleLeft/fitxa-domino-4-6");
        string move = Move(p);
        Assert.Contains("\"endRound\":true,\"win\":true", move);
        Assert.Contains("\"puntosUserMove\":0,\"puntosRival\":11", move);
    }

    [Fact]
    public void ADoubleGoesCrosswiseAndTheChainGoesOnPastACrosswiseDouble()
    {
        // The board has 5-6 left of the double six, 5-5 crosswise on it and 4-6 to the right, so
        // the ends are 5 and 4. 5-3 is offered past the crosswise 5-5, under its nextDoubleRight
        // anchor.
        TestPlayer p = Open("5,3,4,4", Primera + "," + L(5, 6, "nextDoubleLeft") + "," + L(5, 5, "nextDouble") + "," + R(4, 6, "nextDoubleRight"));
        p.Run("click panelFichasPropias/fitxa-domino-5-3");
        Assert.True(TestPlayer.Active("nextDouble/fitxa-domino-5-5/nextDoubleRight/fitxa-domino-3-5"));
        // Tapping another tile clears the earlier offer. The double 4-4 is offered crosswise,
        // under the nextDouble anchor of 4-6.
        p.Run("click panelFichasPropias/fitxa-domino-4-4");
        Assert.False(TestPlayer.Active("nextDoubleRight/fitxa-domino-3-5"));
        Assert.True(TestPlayer.Active("fitxa-domino-4-6/nextDouble/fitxa-domino-4-4"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithNothingThatFitsIDrawFromTheBoneyard()
    {
        // Neither 4-1 nor 2-2 matches a 6 end, so the draw notice shows. Slot 2 holds 0-6, the
        // third pair of Monton.
        TestPlayer p = Open("4,1,2,2", Primera);
        Assert.True(TestPlayer.Active("avisoRobarFicha"));
        p.Run("click fichaMonton2/fitxa-domino-0-6");
        Assert.False(TestPlayer.Active("avisoRobarFicha"));
        Assert.Contains("\"take\":true,\"passTurn\":false,\"tie\":false,\"firstMove\":false,\"ficha\":{\"up\":0,\"down\":6}", Move(p));
        // Only the echo moves the tile: the count drops to 13, the slot hides, and 0-6 becomes
        // playable because it fits a 6.
        p.Run("server robarResponse {\"idTirador\":\"1\",\"take\":true,\"ficha\":{\"up\":0,\"down\":6}}");
        Assert.Equal("13", TestPlayer.Text("numFichasMonton"));
        Assert.False(TestPlayer.Active("fichaMonton2"));
        Assert.True(Arrow("fitxa-domino-0-6"));
        // The rival's draws go face down to the rival's hand.
        p.Run("server robarResponse {\"idTirador\":\"2\",\"take\":true,\"ficha\":{\"up\":4,\"down\":5}}");
        // Luis's hand grows to 8 and the count drops to 12.
        Assert.Equal(8, Count("panelFichasRival"));
        Assert.Equal("puntos0", Sprite("panelFichasRival/fitxa-domino-4-5/imagenDown"));
        Assert.Equal("12", TestPlayer.Text("numFichasMonton"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithNothingThatFitsAndTheBoneyardEmptyIPass()
    {
        // With no tile that fits and an empty boneyard, the pass is sent on the deal itself
        // without any click, and no draw notice appears.
        TestPlayer p = Open("4,1,2,2", Primera, monton: "");
        Assert.False(TestPlayer.Active("avisoRobarFicha"));
        Assert.Contains("\"endRound\":false,\"win\":false,\"take\":false,\"passTurn\":true", Move(p));
        p.Run("server movimientoResponse {\"idTirador\":\"1\",\"passTurn\":true}");
        Assert.True(TestPlayer.Active("panelTurnoRival"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalsTileIsLaidAtItsEndAndLeavesTheRivalsHand()
    {
        TestPlayer p = Open("5,1,2,2", Primera, false);
        Assert.True(TestPlayer.Active("panelTurnoRival"));
        // Luis plays 5-6 under nextDoubleLeft. His 6-5 leaves his hand (7 to 6), the turn passes
        // to ana, and her 5-1 becomes playable on the new 5 end.
        p.Run("server movimientoResponse {\"idTirador\":\"2\",\"ficha\":{\"up\":5,\"down\":6},\"positionParent\":\"nextDoubleLeft\",\"leftMoveDirection\":true}");
        Assert.Equal(5, TestPlayer.Find("fitxa-domino-6-6/nextDoubleLeft/fitxa-domino-5-6").GetComponent<Ficha>().valorUp);
        Assert.Equal(6, Count("panelFichasRival"));
        Assert.False(TestPlayer.Active("panelFichasRival/fitxa-domino-6-5"));
        Assert.True(TestPlayer.Active("panelTurnoPropio"));
        Assert.True(Arrow("fitxa-domino-5-1"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABlockedRoundCountsEachPlayersPips()
    {
        // Neither hand fits the 6 ends and the boneyard is empty. After luis passes, ana's client
        // passes too and ends the round, sending her 4+1+2+2+3+0 = 12 pips as puntosUserMove and
        // luis's 5+5+1+0 = 11 as puntosRival.
        TestPlayer p = Open("4,1,2,2,3,0", Primera, false, "", "5,5,1,0");
        p.Run("server movimientoResponse {\"idTirador\":\"2\",\"passTurn\":true}");
        string move = Move(p);
        Assert.Contains("\"passTurn\":true,\"win\":false,\"tie\":false", move);
        Assert.Contains("\"puntosUserMove\":12,\"puntosRival\":11,\"endRound\":true", move);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRoundPanelShowsBothTotalsAndNextRoundReloadsTheMatch()
    {
        TestPlayer p = Open("4,1", Primera, false);
        // Scores in a rival's move are given from the mover's side: puntosRival 25 is ana's and
        // puntosUserMove 3 is luis's, as the panel and marcadorUser show.
        p.Run("server movimientoResponse {\"idTirador\":\"2\",\"endRound\":true,\"win\":true,\"puntosUserMove\":3,\"puntosRival\":25}");
        Assert.Equal("ana: 25 puntos", TestPlayer.Text("finRondaPuntosUser"));
        Assert.Equal("luis: 3 puntos", TestPlayer.Text("finRondaPuntosRival"));
        Assert.Equal("25", TestPlayer.Text("marcadorUser"));
        p.Run("click ButtonSiguienteRonda");
        Assert.False(TestPlayer.Active("finRondaPanel"));
        // The next round reloads the match with a fresh getDominoRequest.
        Assert.Contains("getDominoRequest {\"idUser\":\"1\",\"idGame\":\"7\"}", p.Sent());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheMatchEndShowsTheResultWithBothScoresAndALaterLeaveKeepsIt()
    {
        TestPlayer p = Open("4,1", Primera, false);
        // As in the round panel, puntosRival 101 goes to ana's marker and 30 to luis's. This
        // endGame message, with win false, shows textoPierdo.
        p.Run("server movimientoResponse {\"idTirador\":\"2\",\"endGame\":true,\"win\":false,\"puntosUserMove\":30,\"puntosRival\":101}");
        Assert.True(TestPlayer.Active("textoPierdo"));
        Assert.Equal("101", TestPlayer.Text("marcadorUser"));
        Assert.Equal("30", TestPlayer.Text("marcadorRival"));
        // A rival leave after the match has ended keeps the shown result instead of turning it
        // into a win.
        p.Run("server rivalLeave {\"idGame\":7}");
        p.Run("wait 2");
        Assert.True(TestPlayer.Active("textoPierdo"));
        Assert.False(TestPlayer.Active("textoGano"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalLeavingWinsTheMatch()
    {
        TestPlayer p = Open("4,1", Primera, false);
        // During play, a leave of match 7 ends the match as ana's win, marks luis disconnected and
        // hides the loading panel.
        p.Run("server rivalLeave {\"idGame\":7}");
        p.Run("wait 2");
        Assert.True(TestPlayer.Active("textoGano"));
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        Assert.False(TestPlayer.Active("panelCargando"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalsComingsAndGoingsAreNoticed()
    {
        TestPlayer p = Open("4,1", Primera, false);
        p.Run("server inGame {\"connected\":false,\"idGame\":\"7\"}");
        // Notices name the rival capitalized as "Luis" and close within two seconds. inGame true
        // also sets the status line, and a later userConnexion false replaces it.
        Assert.Equal("Luis ha salido de la partida", TestPlayer.Text("TextNotificacion"));
        p.Run("wait 2");
        Assert.False(TestPlayer.Active("panelNotificaciones"));
        p.Run("server inGame {\"connected\":true,\"idGame\":\"7\"}");
        Assert.Equal("Luis ha entrado en la partida", TestPlayer.Text("TextNotificacion"));
        Assert.Equal("Dentro de la partida", TestPlayer.Text("infoRival"));
        p.Run("server userConnexion {\"idUser\":\"2\",\"connected\":false}");
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheBoardZoomsOutOnceWhenTheChainReachesItsEdgeAndThenTurns()
    {
        // The left chain runs 5-6 from the double six, then 4-5 and 3-4, each under nextSingleUp.
        // Two more, 2-3 and 1-2, make the board load at scale 0.8.
        string movs = Primera + "," + L(5, 6, "nextDoubleLeft") + "," + L(4, 5, "nextSingleUp") + "," + L(3, 4, "nextSingleUp");
        TestPlayer p = Open("1,0,3,3", movs + "," + L(2, 3, "nextSingleUp") + "," + L(1, 2, "nextSingleUp"));
        Transform board = TestPlayer.Find("panelFichasJugadas").transform;
        Assert.Equal(0.8f, board.localScale.x, 4);
        p.Run("click panelFichasPropias/fitxa-domino-1-0");
        // Playing 1-0 under the nextSingleRight anchor of 1-2 sends finTapete true, and the scale
        // stays at 0.8, so the board shrinks only once.
        p.Run("click fitxa-domino-1-2/nextSingleRight/fitxa-domino-0-1");
        Assert.Contains("\"leftMoveDirection\":true,\"rightMoveDirection\":false,\"finTapete\":true,\"finGiroTapete\":false,\"positionParent\":\"nextSingleRight\"", Move(p));
        Assert.Equal(0.8f, board.localScale.x, 4);
        // Three tiles do not reach the edge.
        p = Open("1,0", movs);
        // A fresh player is opened with only the first three chain tiles, and its board stays at
        // full scale.
        Assert.Equal(1f, TestPlayer.Find("panelFichasJugadas").transform.localScale.x);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheInfoPanelsSwipeAway()
    {
        TestPlayer p = Open("4,1", Primera, false, rivalConnected: false);
        Assert.Equal("Avisando a luis para que juegue", TestPlayer.Text("PanelInfoRIGEsperandoAvisando"));
        // With rivalConnected false the calling panel opens, and a swipe of 3 along x followed by
        // a second's wait dismisses it.
        p.Run("swipe PanelInfoRIG 3 0");
        p.Run("wait 1");
        Assert.False(TestPlayer.Active("PanelInfoRIG"));
        p.Run("server inGame {\"connected\":true,\"idGame\":\"7\"}");
        Assert.True(TestPlayer.Active("panelNotificaciones"));
        // A swipe of 1 leaves the notification up; a swipe of 3 closes it within half a second.
        p.Run("swipe panelNotificaciones 1 0");
        Assert.True(TestPlayer.Active("panelNotificaciones"));
        p.Run("swipe panelNotificaciones 3 0");
        p.Run("wait 0.5");
        Assert.False(TestPlayer.Active("panelNotificaciones"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ARematchIsOfferedAnsweredAndAnUnansweredOneBringsTheEndBack()
    {
        TestPlayer p = Open("4,1", Primera, false);
        // An endGame move from luis opens the end panel. Asking for a rematch hides it and starts
        // a count of 15, and closing the refusal panel afterwards brings the end panel back.
        p.Run("server movimientoResponse {\"idTirador\":\"2\",\"endGame\":true}");
        p.Run("click ButtonRevancha");
        Assert.False(TestPlayer.Active("finPartida"));
        Assert.Equal("15", TestPlayer.Text("CountDownText"));
        Assert.Contains("rivalRematchRequest {\"idUser\":\"1\",\"idRival\":\"2\",\"gameType\":\"3\",\"typeRequest\":\"REQUEST\",\"idGame\":\"7\"}", p.Sent());
        p.Run("wait 15");
        p.Run("click ButtonCerrarNoAcepto");
        Assert.True(TestPlayer.Active("finPartida"));
        // A rival request with no body opens the answer panel over the end panel, which returns
        // after 20 unanswered seconds. Accepting a second request sends ACCEPTED, and the next
        // newUserGameResponse, for game 8 with ana as dealer, loads that match.
        p.Run("server newRivalRematchRequestResponse");
        Assert.True(TestPlayer.Active("panelRespuestaRevancha"));
        Assert.False(TestPlayer.Active("finPartida"));
        p.Run("wait 20");
        Assert.True(TestPlayer.Active("finPartida"));
        p.Run("server newRivalRematchRequestResponse");
        p.Run("click ButtonAceptarRevancha");
        Assert.Contains(p.Sent(), l => l.Contains("\"typeRequest\":\"ACCEPTED\""));
        p.Run("server newUserGameResponse {\"nameRival\":\"luis\",\"idRival\":\"2\",\"idGame\":8,\"idUserReparte\":\"1\"}");
        p.Run("wait 1");
        Assert.Contains("getDominoRequest {\"idUser\":\"1\",\"idGame\":\"8\"}", p.Sent());
        Assert.Empty(Engine.Errors);
    }
}
