/*
 * Plays parchis matches in the scene by feeding server messages, clicks and waits to a TestPlayer,
 * then checks chips, dice and sent requests. Partida writes the game and rival fields straight
 * onto the shared SmartFoxGame, loads ParchisScene without going through the lobby, and then sends
 * the snapshot of turn and chips. Tests either roll with clicks or fix a roll with setDicesValues.
 * They then inspect the object each chip is parented to, the manager's chipsToMove and
 * numChipsToMove, and the moveParchisRequest payloads parsed back into SFSObjects. Rival builds
 * the opponent's moves as server messages, so their replay and the hand-over of the turn can be
 * checked.
 */
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The parchis scene as "ana" (id 1, red) plays "bea" (id 2, yellow). A test sets a roll's values through
/// setDicesValues, the manager's member the dice call with them.
/// </summary>
public class ParchisTests
{
    private static TestPlayer Partida(string turn, string fichas)
    {
        // turn "1" makes it the player's turn. Snapshot entries fill chips of each colour in
        // order, so the first red entry places FichaRoja1. Chips that are not listed stay at home,
        // as FichaRoja3 does in the loading test.
        var p = new TestPlayer().LogIn();
        SmartFoxGame g = SmartFoxManager.instance.sfsGame;
        g.idGame2 = "7";
        g.idRivalUser = "2";
        g.nameRivalUser = "bea";
        g.gameType = "5";
        Application.LoadLevel("ParchisScene");
        // The short wait lets the scene load and send getParchisRequest before the snapshot
        // arrives.
        p.Run("wait 0.2");
        p.Run("server getUserGameResponse {\"idUser1\":\"1\",\"turn\":\"" + turn + "\",\"rivalConnected\":true"
            + ",\"rivalInGame\":true,\"fichas\":[" + fichas + "]}");
        return p;
    }

    // A chip entry of the snapshot: colour 1 red, 2 yellow; square 0 is home.
    private static string F(int color, int casilla, int posicion = 0)
    {
        // posicion is the slot within a square; a second chip on the same square uses 1. Square 76
        // is the goal, where chips end up in the HuecoFinal slots.
        return "{\"color\":" + color + ",\"casilla\":" + casilla + ",\"posicion\":" + posicion + "}";
    }

    // A move of the rival as the server relays it.
    private static string Rival(int inicio, int fin, int d1, int d2, bool cambio, int tipo = 3, bool dados = true)
    {
        // A turn change sends turn "1" back to the player. tipo defaults to 3, the value the tests
        // see on a turn's last move. dados sets whether the dice refresh.
        return "server moveResponse {\"idUserMove\":\"2\",\"turn\":\"" + (cambio ? "1" : "2") + "\",\"changeTurn\":" + (cambio ? "true" : "false")
            + ",\"moveType\":" + tipo + ",\"dice1\":" + d1 + ",\"dice2\":" + d2 + ",\"refreshDices\":" + (dados ? "true" : "false")
            + ",\"initialCellIndex\":" + inicio + ",\"finalCellIndex\":" + fin + ",\"finalPositionInCell\":0}";
    }

    private static ParchisGameManager GM
    {
        // The manager is looked up on every access, so a second Partida call in the same test gets
        // the newly loaded scene's manager.
        get { return Player.Find("GameManager").GetComponent<ParchisGameManager>(); }
    }

    private static ParchisScriptFicha Ficha(string name)
    {
        return Player.Find(name).GetComponent<ParchisScriptFicha>();
    }

    private static string Casilla(string ficha)
    {
        // Returns the name of the chip's parent, which is the second-to-last path segment, for
        // example "Casilla10".
        return Player.PathOf(Player.Find(ficha)).Split('/')[^2];
    }

    private static SFSObject[] Moves(TestPlayer p)
    {
        // Keeps only moveParchisRequest lines and parses the JSON after the 19-character prefix
        // "moveParchisRequest ". Because it goes through Sent(), it also uses up every other
        // request.
        return p.Sent().Where(l => l.StartsWith("moveParchisRequest ")).Select(l => SFSObject.NewFromJsonData(l.Substring(19))).ToArray();
    }

    [Fact]
    public void LoadingShowsTheChipsWhereTheServerSaysTheDiceAndTheTurn()
    {
        // A red chip and a yellow chip share square 10, in slots 0 and 1, which marks a mixed
        // pair. Before any roll the dice show "dado-0".
        var p = Partida("1", F(1, 10) + "," + F(1, 76) + "," + F(2, 10, 1) + "," + F(2, 50));
        Assert.Contains("getParchisRequest {\"idUser\":\"1\",\"idGame\":\"7\"}", p.Sent());
        Assert.Equal("Casilla10", Casilla("FichaRoja1"));
        Assert.Equal("HuecoFinalRojo0", Casilla("FichaRoja2"));
        Assert.Equal("Casilla10", Casilla("FichaAmarilla1"));
        Assert.Equal("Casilla50", Casilla("FichaAmarilla2"));
        Assert.Equal("InicioRojo", Casilla("FichaRoja3"));
        Assert.True(Player.Find("Casilla10").GetComponent<ParchisScriptCasilla>().hayBarreraDistintoColor);
        Assert.Equal("dado-0", Player.Find("ValorDado1").GetComponent<Image>().sprite.name);
        Assert.True(GM.isMyTurn);
        Assert.True(TestPlayer.Active("btnTirarDados"));
        Assert.False(TestPlayer.Active("panelCargando"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RollingTheDiceMarksAChipThatCanMoveAndTheOtherDieCannotRollAgain()
    {
        var p = Partida("1", F(1, 10));
        // While Dado1 is rolling, a click on Dado2 does not set it rolling. After two seconds both
        // values lie from 1 to 6, and the one chip out of home is the only valid choice.
        p.Run("click Dado1");
        p.Run("click Dado2");
        Assert.False(Player.Find("Dado2").GetComponent<ParchisScriptDado>().rodando);
        p.Run("wait 2");
        int d1 = GM.scriptDado1.valor, d2 = GM.scriptDado2.valor;
        Assert.InRange(d1, 1, 6);
        Assert.InRange(d2, 1, 6);
        Assert.Equal("dado-" + d1, Player.Find("ValorDado1").GetComponent<Image>().sprite.name);
        Assert.True(TestPlayer.Active("btnMoverFicha"));
        Assert.Single(GM.fichas, f => f.fichaValidaSeleccionada);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AChipMovesByOneDieThenByTheOtherAndEachMoveIsSent()
    {
        var p = Partida("1", F(1, 10));
        p.Sent();
        // With dice 3 and 4, clicking the chip on 10 moves it by the first die to 13, and the
        // other die's target becomes 17. The first request is moveType 1 from 10 to 13; it carries
        // both dice with refreshDices true and keeps turn "1". The second is moveType 3 from 13 to
        // 17, without refresh, and changes the turn to "2".
        GM.setDicesValues(3, 4);
        p.Run("click FichaRoja1");
        Assert.Equal("Casilla13", Casilla("FichaRoja1"));
        Assert.Equal(17, Ficha("FichaRoja1").getNumCasillaDestino());
        p.Run("click btnMoverFicha");
        Assert.Equal("Casilla17", Casilla("FichaRoja1"));
        SFSObject[] m = Moves(p);
        Assert.Equal(2, m.Length);
        Assert.Equal("1 10 13 3 4 True False 1", string.Join(" ", m[0].GetInt("moveType"), m[0].GetInt("initialCellIndex"), m[0].GetInt("finalCellIndex"),
            m[0].GetInt("dice1"), m[0].GetInt("dice2"), m[0].GetBool("refreshDices"), m[0].GetBool("changeTurn"), m[0].GetUtfString("turn")));
        Assert.Equal("3 13 17 False True 2", string.Join(" ", m[1].GetInt("moveType"), m[1].GetInt("initialCellIndex"), m[1].GetInt("finalCellIndex"),
            m[1].GetBool("refreshDices"), m[1].GetBool("changeTurn"), m[1].GetUtfString("turn")));
        Assert.False(GM.isMyTurn);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFiveMustTakeAChipOutAndTwoDiceAddingFiveTakeOneOutWithBoth()
    {
        var p = Partida("1", F(1, 20));
        // With dice 3 and 5, the 5 die is preselected and the chip already out is left out of
        // chipsToMove. The three chips still at home are the movable ones.
        GM.setDicesValues(3, 5);
        Assert.True(GM.scriptDado2.selected);
        Assert.Equal(3, GM.numChipsToMove);
        Assert.DoesNotContain(Ficha("FichaRoja1"), GM.chipsToMove);
        p.Sent();
        // The home chip leaves onto square 5 and becomes movable by the remaining 3, with target
        // 8. So far only the move from 0 to 5 has been sent.
        p.Run("click FichaRoja2");
        p.Run("wait 0.5");
        Assert.Equal("Casilla5", Casilla("FichaRoja2"));
        Assert.Contains(Ficha("FichaRoja2"), GM.chipsToMove);
        Assert.Equal(8, Ficha("FichaRoja2").getNumCasillaDestino());
        Assert.Equal("0 5", string.Join(" ", Moves(p).Select(m => m.GetInt("initialCellIndex") + " " + m.GetInt("finalCellIndex"))));

        // With every chip at home, 2 + 3 adds up to five. One chip leaves using both dice in a
        // single moveType 3 request that also changes the turn.
        p = Partida("1", "");
        GM.setDicesValues(2, 3);
        p.Sent();
        p.Run("click FichaRoja1");
        p.Run("wait 0.5");
        Assert.Equal("Casilla5", Casilla("FichaRoja1"));
        SFSObject m2 = Moves(p).Single();
        Assert.True(m2.GetInt("moveType") == 3 && m2.GetBool("changeTurn"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ACaptureSendsTheChipHomeAndGivesTwentySquares()
    {
        // Dice 3 and 1: the red chip on 10 lands on 13 and captures the yellow chip, which goes
        // back home with currentCasilla 0. The twenty-square bonus gives a target of 13 + 20 = 33.
        // After that move, the remaining die 1 targets 34.
        var p = Partida("1", F(1, 10) + "," + F(2, 13));
        GM.setDicesValues(3, 1);
        p.Run("click FichaRoja1");
        Assert.Equal("InicioAmarillo", Casilla("FichaAmarilla1"));
        Assert.Equal(0, Ficha("FichaAmarilla1").currentCasilla);
        Assert.Equal(33, Ficha("FichaRoja1").getNumCasillaDestino());
        p.Run("click FichaRoja1");
        Assert.Equal("Casilla33", Casilla("FichaRoja1"));
        Assert.Equal(34, Ficha("FichaRoja1").getNumCasillaDestino());
        Assert.Equal(new[] { 13, 33 }, Moves(p).Select(m => m.GetInt("finalCellIndex")));

        // Leaving home onto two rivals takes one; the other and this chip make a mixed pair.
        p = Partida("1", F(2, 5) + "," + F(2, 5, 1));
        // A 5 takes a red chip out of home onto square 5, where the two yellow chips sit.
        GM.setDicesValues(5, 1);
        p.Run("click FichaRoja1");
        ParchisScriptCasilla salida = Player.Find("Casilla5").GetComponent<ParchisScriptCasilla>();
        Assert.Equal("InicioAmarillo", Casilla("FichaAmarilla1"));
        Assert.True(salida.hayBarreraDistintoColor && !salida.hayBarrera);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ReachingTheGoalGivesTenSquaresToAnotherChip()
    {
        // 72 + 4 reaches the goal. The ten-square bonus is offered only to the other red chip, at
        // 20 + 10 = 30.
        var p = Partida("1", F(1, 72) + "," + F(1, 20));
        GM.setDicesValues(4, 2);
        p.Run("click FichaRoja1");
        Assert.Equal("HuecoFinalRojo0", Casilla("FichaRoja1"));
        Assert.Equal(new[] { Ficha("FichaRoja2") }, GM.chipsToMove.Take(GM.numChipsToMove));
        Assert.Equal(30, Ficha("FichaRoja2").getNumCasillaDestino());
        p.Run("click FichaRoja2");
        Assert.Equal("Casilla30", Casilla("FichaRoja2"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABarrierCannotBePassedSoTheOtherDieIsOffered()
    {
        // Two yellow chips on 14 form a same-colour barrier. The rival's move with no cells (-1)
        // hands the turn over.
        var p = Partida("2", F(1, 10) + "," + F(2, 14) + "," + F(2, 14, 1));
        Assert.True(Player.Find("Casilla14").GetComponent<ParchisScriptCasilla>().hayBarrera);
        p.Run(Rival(-1, -1, 1, 2, true));
        p.Run("wait 3");
        // With 6 and 2, the 2 is preselected and the chip on 10 is valid. Choosing the 6, which
        // would take the chip from 10 past 14, leaves no chip to move and dims the move button to
        // half alpha.
        GM.setDicesValues(6, 2);
        Assert.True(GM.scriptDado2.selected);
        Assert.True(Ficha("FichaRoja1").fichaValidaSeleccionada);
        p.Run("click Dado1");
        Assert.Equal(0, GM.numChipsToMove);
        Assert.Equal(0.5f, Player.Find("btnMoverFicha").GetComponent<Image>().color.a);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DoublesGiveAnotherRollOnceBothDiceAreUsed()
    {
        var p = Partida("1", F(1, 10));
        // Double 3s take the chip from 10 to 13 to 16. The last request keeps turn "1" without
        // changeTurn. After 1.5 seconds the dice reset to 0 and the roll button returns.
        GM.setDicesValues(3, 3);
        p.Run("click FichaRoja1");
        p.Run("click FichaRoja1");
        Assert.Equal("Casilla16", Casilla("FichaRoja1"));
        SFSObject last = Moves(p).Last();
        Assert.True(last.GetInt("moveType") == 3 && !last.GetBool("changeTurn") && last.GetUtfString("turn") == "1");
        p.Run("wait 1.5");
        Assert.True(GM.isMyTurn);
        Assert.Equal(0, GM.scriptDado1.valor);
        Assert.True(TestPlayer.Active("btnTirarDados"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithNoLegalMoveTheRollIsShownToTheRivalAndTheTurnPasses()
    {
        // No chip is out and the dice do not make five, so nothing can move. A single request with
        // finalCellIndex -1 sends the dice and gives the turn to "2".
        var p = Partida("1", "");
        p.Sent();
        GM.setDicesValues(1, 2);
        Assert.Equal("¡NO PUEDES MOVER!", TestPlayer.Text("BoxAnimNoMoverRoja/TextoNoMover"));
        SFSObject m = Moves(p).Single();
        Assert.Equal("-1 1 2 True True 2", string.Join(" ", m.GetInt("finalCellIndex"), m.GetInt("dice1"), m.GetInt("dice2"),
            m.GetBool("refreshDices"), m.GetBool("changeTurn"), m.GetUtfString("turn")));
        p.Run("wait 0.2");
        Assert.False(GM.isMyTurn);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EventBoxesShowForWhoeverMovesAndAreGoneByTheNextTurnOrMove()
    {
        var p = Partida("1", "");
        GM.setDicesValues(1, 2);
        Assert.True(TestPlayer.Active("BoxAnimNoMoverRoja"));
        // The rival's no-move message brings up the yellow no-move box within 1.6 seconds and
        // removes the red one. 1.4 seconds later the turn is back and the yellow box is gone.
        p.Run(Rival(-1, -1, 2, 1, true));
        p.Run("wait 1.6");
        Assert.True(TestPlayer.Active("BoxAnimNoMoverAmarilla") && !TestPlayer.Active("BoxAnimNoMoverRoja"));
        p.Run("wait 1.4");
        Assert.True(GM.isMyTurn && !TestPlayer.Active("BoxAnimNoMoverAmarilla"));
        // The yellow box is hidden again through animacion(false, ...) before the next roll.
        GM.scriptInfoPartida.animacion(false, GM.scriptInfoPartida.BoxAnimNoMoverAmarilla);
        // With 5 and 1, clicking a home chip takes it out and shows the take-out box.
        GM.setDicesValues(5, 1);
        p.Run("click FichaRoja1");
        p.Run("wait 1");
        Assert.Equal("¡SACA FICHA!", TestPlayer.Text("BoxAnimSacaFichaRoja/TextoSacaFicha"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheThirdDoubleInARowLosesTheTurnWithNoMove()
    {
        var p = Partida("1", F(1, 10));
        // Two doubles (1,1 then 2,2) take the chip from 10 to 11, 12, 14 and 16.
        foreach (int d in new[] { 1, 2 })
        {
            GM.setDicesValues(d, d);
            p.Run("click FichaRoja1");
            p.Run("click FichaRoja1");
            p.Run("wait 1.5");
        }
        p.Sent();
        // The third double in a row moves nothing. The chip stays on 16 and one request with
        // finalCellIndex -1 passes the turn.
        GM.setDicesValues(3, 3);
        Assert.Equal("Casilla16", Casilla("FichaRoja1"));
        SFSObject m = Moves(p).Single();
        Assert.True(m.GetInt("finalCellIndex") == -1 && m.GetBool("changeTurn") && !GM.isMyTurn);
        Assert.True(TestPlayer.Active("BoxAnimTresDoblesRoja") && TestPlayer.Active("BoxAnimPierdeTurnoRoja") && TestPlayer.Active("textoPierdeTurnoRoja"));
        // The rival's double 4 with no move brings up the yellow lose-turn text and clears the red
        // one.
        p.Run(Rival(-1, -1, 4, 4, true));
        p.Run("wait 1.6");
        Assert.True(TestPlayer.Active("textoPierdeTurnoAmarilla") && !TestPlayer.Active("textoPierdeTurnoRoja"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalsMovesAreReplayedInTurnAndACaptureLeavesNoBonusForThisPlayer()
    {
        var p = Partida("2", F(1, 44) + "," + F(1, 20) + "," + F(2, 40));
        // The rival's first move, 40 to 44, lands on the red chip there. The second move, 44 to
        // 64, is twenty squares, and the third uses the 2 and passes the turn.
        p.Run(Rival(40, 44, 4, 2, false, 1));
        p.Run(Rival(44, 64, 4, 2, false, 1, false));
        p.Run(Rival(64, 66, 4, 2, true, 3, false));
        // At 1.2 seconds the replay is still running: it is still the rival's turn and the dice
        // show the rival's 4.
        p.Run("wait 1.2");
        Assert.False(GM.isMyTurn);
        Assert.Equal("dado-4", Player.Find("ValorDado1").GetComponent<Image>().sprite.name);
        p.Run("wait 3");
        Assert.Equal("InicioRojo", Casilla("FichaRoja1"));
        Assert.Equal("Casilla66", Casilla("FichaAmarilla1"));
        Assert.True(GM.isMyTurn);
        Assert.True(TestPlayer.Active("btnTirarDados"));
        Assert.Equal(0, GM.scriptDado1.valor);
        // The red chip on 20 gets target 23 from the 3, with no bonus carried over from the
        // rival's capture.
        GM.setDicesValues(3, 1);
        Assert.Equal(23, Ficha("FichaRoja2").getNumCasillaDestino());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FourChipsInTheGoalWinAndTheServersEndShowsIt()
    {
        // Three red chips are already in the goal, and the fourth, on 72, reaches the fourth goal
        // slot with a 4.
        var p = Partida("1", F(1, 76) + "," + F(1, 76) + "," + F(1, 76) + "," + F(1, 72));
        GM.setDicesValues(4, 1);
        p.Run("click FichaRoja4");
        Assert.Equal("HuecoFinalRojo3", Casilla("FichaRoja4"));
        // The winning move's request carries win true, and the player keeps neither the turn nor
        // the move button.
        Assert.True(Moves(p).Last().GetBool("win"));
        Assert.False(GM.isMyTurn || TestPlayer.Active("btnMoverFicha"));
        // Only the server's gameEND shows the won text with the red avatar.
        p.Run("server gameEND {\"idUserWin\":\"1\"}");
        Assert.True(TestPlayer.Active("textoHasGanado") && TestPlayer.Active("avatarFinRojo"));
        Assert.False(TestPlayer.Active("textoHasPerdido"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalsWinAndTheRivalLeavingEndTheMatch()
    {
        var p = Partida("2", F(2, 40));
        // After the rival's win, a later rivalLeave leaves the lost text in place.
        p.Run("server gameEND {\"idUserWin\":\"2\"}");
        Assert.True(TestPlayer.Active("textoHasPerdido") && TestPlayer.Active("avatarFinAmarillo"));
        p.Run("server rivalLeave {\"idGame\":7}");
        Assert.True(TestPlayer.Active("textoHasPerdido"));

        p = Partida("1", "");
        // A rival leaving before any end wins the match for the player and sets the status to
        // disconnected. The rematch button then returns to the lobby.
        p.Run("server rivalLeave {\"idGame\":7}");
        Assert.Equal("TU RIVAL HA ABANDONADO.\n¡HAS GANADO LA PARTIDA!", TestPlayer.Text("textoHasGanado"));
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        p.Run("click BotonRevancha");
        p.Run("wait 0.5");
        Assert.Equal("LobbyNewScene", Application.loadedLevelName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RivalPresenceIsShown()
    {
        var p = Partida("1", F(1, 10));
        // inGame here has no idGame, yet the notice still shows, using the rival's name exactly as
        // stored.
        p.Run("server inGame {\"connected\":false}");
        Assert.Equal("bea ha salido de la partida", TestPlayer.Text("TextoNotificacion"));
        Assert.Equal("Fuera de la partida", TestPlayer.Text("infoRival"));
        // After the click on a die, the notice panel is no longer active.
        p.Run("click Dado1");
        Assert.False(TestPlayer.Active("panelNotificaciones"));
        p.Run("server userConnexion {\"idUser\":\"2\",\"connected\":false}");
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AcceptingTheRivalsRematchOpensTheNewMatch()
    {
        var p = Partida("1", "");
        // The rematch offer has no JSON body. Accepting sends a rivalRematchRequest with ACCEPTED,
        // and the new pairing loads match 8.
        p.Run("server newRivalRematchRequestResponse");
        p.Sent();
        p.Run("click ButtonAceptarRevancha");
        Assert.Contains("\"typeRequest\":\"ACCEPTED\"", p.Sent().Single(l => l.StartsWith("rivalRematchRequest")));
        p.Run("server newUserGameResponse {\"nameRival\":\"bea\",\"idRival\":\"2\",\"idGame\":8}");
        p.Run("wait 0.2");
        Assert.Contains("getParchisRequest {\"idUser\":\"1\",\"idGame\":\"8\"}", p.Sent());
        Assert.Empty(Engine.Errors);
    }
}
