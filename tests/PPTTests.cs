/*
 * Drives the rock-paper-scissors scene through a TestPlayer: server messages, clicks and waits are
 * text commands, and the checks read sprites, active objects, texts and the requests the client
 * sent. Setup goes through OpenAs, which logs in, writes game type and mode onto the shared
 * SmartFoxManager game, answers the lobby pairing for match 7 and then feeds the match state built
 * from M entries. Balls turns each side's round markers into sprite-name arrays so round results
 * compare as a whole. Tests that discard a Sent() result do so to leave only later requests for
 * their assertions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PPTTests
{
    // A round of "moves": idUser1's hand h1, the other's h2 (-1 = not chosen yet), and the winner's id.
    private static string M(string u1, int h1, int h2, string w = "-1")
    {
        // idUser2 is always the other of "1" and "2". For example, M("2", 0, 1, "1") gives idUser1
        // "2", idUser2 "1", handUser1 0 and handUser2 1, won by "1". As the sprite checks show,
        // hand 0 is rock, 1 paper and 2 scissors.
        return "{\"idUser1\":\"" + u1 + "\",\"idUser2\":\"" + (u1 == "1" ? "2" : "1") + "\",\"handUser1\":" + h1 + ",\"handUser2\":" + h2 + ",\"idUserWinner\":\"" + w + "\"}";
    }

    // "ana" (id 1) is paired with "bea" (id 2) in match 7 from the lobby, and the match's state arrives.
    private static TestPlayer OpenAs(string idWinner, string mode, params string[] moves)
    {
        var p = new TestPlayer().LogIn();
        // Type and mode are written onto the shared game object after login and before the pairing
        // arrives; the realTime test relies on the mode to get the exit confirmation.
        SmartFoxManager.instance.sfsGame.gameType = "2";
        SmartFoxManager.instance.sfsGame.gameMode = mode;
        p.Run("server newUserGameResponse {\"nameRival\":\"bea\",\"idRival\":\"2\",\"idGame\":7}");
        // After one second the scene must have loaded and asked for match 7, with both ids sent as
        // strings. Calling Sent() here also uses up that request, so later checks start with an
        // empty list.
        p.Run("wait 1");
        Assert.Equal("PPTScene", Application.loadedLevelName);
        Assert.Contains("getPptRequest {\"idUser\":\"1\",\"idGame\":\"7\"}", p.Sent());
        // The moves are comma-joined into a JSON array; with no moves the array is empty.
        p.Run("server getUserGameResponse {\"idUser1\":\"1\",\"idWinner\":\"" + idWinner + "\",\"rivalConnected\":true,\"rivalInGame\":true,\"moves\":[" + string.Join(",", moves) + "]}");
        p.Run("wait 1");
        return p;
    }

    private static TestPlayer Open(params string[] moves)
    {
        // Most tests use this form: no match winner yet ("-1") and deferred mode.
        return OpenAs("-1", "deferred", moves);
    }

    private static string Sprite(string name)
    {
        return TestPlayer.Find(name).GetComponent<Image>().sprite.name;
    }

    private static string[] Balls(string side)
    {
        // Marker objects are named side + "Bola" + index from 1 up to Scenes.PPTBolas, for example
        // "UserBola1".
        return Enumerable.Range(1, Scenes.PPTBolas).Select(i => Sprite(side + "Bola" + i)).ToArray();
    }

    /// <summary>
    /// A won round turns one marker of the winner's side green. Draws and unplayed rounds stay
    /// grey, as the draw test checks.
    /// </summary>
    private const string Verde = "bolaGanasRonda", Gris = "bolaGris";

    [Fact]
    public void LoadingShowsTheNamesTheBallsOfPlayedRoundsAndMyPendingChoice()
    {
        // Here bea is idUser1: a won round, a lost one, a draw, and my scissors in the current round.
        var p = Open(M("2", 0, 1, "1"), M("2", 1, 0, "2"), M("2", 0, 0, "empate"), M("2", -1, 2));
        Assert.Equal("ana", TestPlayer.Text("NombreUser"));
        // The rival's name appears upper-cased, while the player's own name is kept as typed.
        Assert.Equal("BEA", TestPlayer.Text("NameRival"));
        Assert.Equal(new[] { Verde, Gris, Gris }, Balls("User"));
        Assert.Equal(new[] { Verde, Gris, Gris }, Balls("Rival"));
        Assert.Equal("btn_tijera_on", Sprite("ButtonTijera"));
        Assert.True(TestPlayer.Active("BoxEspera"));
        Assert.False(TestPlayer.Active("BoxElegir") || TestPlayer.Active("panelCargando") || TestPlayer.Active("InformacionPartida"));
        Assert.Equal("Dentro de la partida", TestPlayer.Text("infoRival"));
        // The state request was already taken inside OpenAs, so an empty list means a choice
        // already made is not sent again.
        Assert.Empty(p.Sent());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LoadingAfterARoundTheRivalClosedReplaysItsHands()
    {
        // The first round (rock against scissors, won) is replayed: a countdown with closed hands,
        // then both hands after two seconds. The rival's paper, already chosen in round two, does
        // not stop the player from choosing.
        var p = Open(M("1", 0, 2, "1"), M("1", -1, 1));
        Assert.True(TestPlayer.Active("BoxCuentaAtras"));
        Assert.Equal("mano_cerrada_izq", Sprite("ManoUser"));
        p.Run("wait 2");
        Assert.Equal("mano_piedra_izq", Sprite("ManoUser"));
        Assert.Equal("mano_tijera_der", Sprite("ManoRival"));
        Assert.Equal(new[] { Verde, Gris, Gris }, Balls("User"));
        Assert.True(TestPlayer.Active("BoxHasGanadoRonda"));
        p.Run("click ButtonSiguienteRonda");
        p.Run("click ButtonPapel");
        Assert.Contains("movePptRequest {\"idUserMove\":\"1\",\"idUserRival\":\"2\",\"idGame\":\"7\",\"hand\":1}", p.Sent());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LoadingAFinishedMatchColoursTheEarlierRoundsThenPlaysTheLastOne()
    {
        string[] moves = { M("1", 0, 2, "1"), M("1", 0, 1, "2"), M("1", 2, 0, "2") };
        // The match winner is "2": the player takes round one and the rival takes rounds two and
        // three. Before the wait only the earlier rounds are coloured, one marker each. The
        // deciding round is then animated and adds the rival's second green marker, giving the 1
        // to 2 result.
        var p = OpenAs("2", "deferred", moves);
        Assert.Equal(new[] { Verde, Gris, Gris }, Balls("User"));
        Assert.Equal(new[] { Verde, Gris, Gris }, Balls("Rival"));
        p.Run("wait 2");
        Assert.Equal(new[] { Verde, Verde, Gris }, Balls("Rival"));
        // The lit scissors button is the player's hand (2) in the last round.
        Assert.Equal("btn_tijera_on", Sprite("ButtonTijera"));
        Assert.True(TestPlayer.Active("TextoHasPerdido"));
        Assert.False(TestPlayer.Active("TextoHasGanado") || TestPlayer.Active("PanelFinRonda"));
        Assert.Equal("1", TestPlayer.Text("ResultadoUser"));
        Assert.Equal("2", TestPlayer.Text("ResultadoRival"));
        // The same state loaded again counts each round once and shows the deciding one, now without the animation.
        p.Run("server getUserGameResponse {\"idUser1\":\"1\",\"idWinner\":\"2\",\"moves\":[" + string.Join(",", moves) + "]}");
        p.Run("wait 1");
        Assert.Equal(new[] { Verde, Gris, Gris }, Balls("User"));
        Assert.Equal(new[] { Verde, Verde, Gris }, Balls("Rival"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ChoosingAHandSendsItOnceAndMarksTheButton()
    {
        // With both hands -1, the choice box is open. After the paper click, the rock click sends
        // nothing and leaves the rock button unlit.
        var p = Open(M("1", -1, -1));
        p.Run("click ButtonPapel");
        p.Run("click ButtonPiedra");
        Assert.Equal(new[] { "movePptRequest {\"idUserMove\":\"1\",\"idUserRival\":\"2\",\"idGame\":\"7\",\"hand\":1}" }, p.Sent());
        Assert.Equal("btn_papel_on", Sprite("ButtonPapel"));
        Assert.Equal("btn_piedra", Sprite("ButtonPiedra"));
        Assert.True(TestPlayer.Active("BoxEspera"));
        Assert.False(TestPlayer.Active("BoxElegir"));
    }

    [Fact]
    public void TheServersRoundPlaysTheHandsThenShowsTheResultAndTheNextRoundStarts()
    {
        var p = Open(M("1", -1, -1));
        p.Run("click ButtonPapel");
        // A moveResponse whose hand2 is -1 still has the rival to choose, so the waiting box stays
        // up.
        p.Run("server moveResponse {\"hand\":1,\"hand2\":-1,\"round\":1,\"idUserWin\":\"-1\",\"idUser1\":\"1\"}");
        Assert.True(TestPlayer.Active("BoxEspera"));
        // "hand" belongs to idUser1 and "hand2" to idUser2. The player is idUser1 here, so paper
        // beats rock. The countdown shows closed hands, the hands appear after two seconds, and
        // the round-won box follows a second later.
        p.Run("server moveResponse {\"hand\":1,\"hand2\":0,\"round\":1,\"win\":true,\"idUserWin\":\"1\",\"idUser1\":\"1\"}");
        Assert.True(TestPlayer.Active("BoxCuentaAtras"));
        Assert.Equal("mano_cerrada_der", Sprite("ManoRival"));
        p.Run("wait 2");
        Assert.Equal("mano_papel_izq", Sprite("ManoUser"));
        Assert.Equal("mano_piedra_der", Sprite("ManoRival"));
        Assert.Equal(new[] { Verde, Gris, Gris }, Balls("User"));
        p.Run("wait 1");
        Assert.True(TestPlayer.Active("BoxHasGanadoRonda"));
        Assert.False(TestPlayer.Active("BoxHasPerdidoRonda") || TestPlayer.Active("BoxCuentaAtras"));

        // The next round relights no buttons, closes the hands again and reopens the choice box.
        p.Run("click ButtonSiguienteRonda");
        Assert.False(TestPlayer.Active("InformacionPartida"));
        Assert.True(TestPlayer.Active("BoxElegir"));
        Assert.Equal("btn_papel", Sprite("ButtonPapel"));
        Assert.Equal("mano_cerrada_izq", Sprite("ManoUser"));
        p.Sent();
        p.Run("click ButtonTijera");
        Assert.Contains("\"hand\":2}", p.Sent().Single());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADrawColoursNoBallAndALostRoundColoursTheRivalsWhenIAmSecondPlayer()
    {
        // The player is idUser2 in this test, so their own hand arrives as "hand2".
        var p = Open(M("2", -1, -1));
        p.Run("click ButtonTijera");
        // A winner of "empate" is a draw: the draw panel shows instead of the round-end panel, and
        // every marker stays grey.
        p.Run("server moveResponse {\"hand\":2,\"hand2\":2,\"round\":1,\"idUserWin\":\"empate\",\"idUser1\":\"2\"}");
        p.Run("wait 2");
        Assert.True(TestPlayer.Active("PanelEmpateRonda"));
        Assert.False(TestPlayer.Active("PanelFinRonda"));
        Assert.Equal(new[] { Gris }, Balls("User").Concat(Balls("Rival")).Distinct());
        p.Run("click ButtonSiguienteRondaEmpate");
        p.Run("click ButtonTijera");
        // idUser1 is the rival, so "hand" 0 is the rival's rock and hand2 is the player's
        // scissors. The winner "2" is the rival, so one rival marker turns green.
        p.Run("server moveResponse {\"hand\":0,\"hand2\":2,\"round\":1,\"idUserWin\":\"2\",\"idUser1\":\"2\"}");
        p.Run("wait 2");
        Assert.Equal("mano_tijera_izq", Sprite("ManoUser"));
        Assert.Equal("mano_piedra_der", Sprite("ManoRival"));
        Assert.Equal(new[] { Verde, Gris, Gris }, Balls("Rival"));
        Assert.True(TestPlayer.Active("BoxHasPerdidoRonda"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GameEndPlaysTheDecidingRoundAndOpensTheMatchEnd()
    {
        // The player has already won two rounds and has rock pending in the third.
        var p = Open(M("1", 0, 2, "1"), M("1", 1, 0, "1"), M("1", 0, -1));
        // gameEND carries both hands and the round, so the deciding round is animated before the
        // end panel shows three green markers and a 3 to 0 score.
        p.Run("server gameEND {\"idUserWinGame\":\"1\",\"idUserWin\":\"1\",\"round\":3,\"hand\":0,\"hand2\":2}");
        p.Run("wait 2");
        Assert.Equal(new[] { Verde, Verde, Verde }, Balls("User"));
        Assert.True(TestPlayer.Active("TextoHasGanado"));
        Assert.False(TestPlayer.Active("TextoHasPerdido"));
        Assert.Equal("ana", TestPlayer.Text("ResultadoNombreUser"));
        Assert.Equal("3", TestPlayer.Text("ResultadoUser"));
        Assert.Equal("0", TestPlayer.Text("ResultadoRival"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalLeavingThisMatchWinsItForMe()
    {
        var p = Open(M("1", -1, -1));
        // A rivalLeave for another game id (8) changes nothing in match 7.
        p.Run("server rivalLeave {\"idGame\":8}");
        Assert.False(TestPlayer.Active("PanelFinJuego"));
        p.Run("server rivalLeave {\"idGame\":7}");
        p.Run("wait 1");
        Assert.Equal("TU RIVAL HA ABANDONADO.\n¡HAS GANADO LA PARTIDA!", TestPlayer.Text("TextoHasGanado"));
        // A match won because the rival left shows "-" instead of a round count.
        Assert.Equal("-", TestPlayer.Text("ResultadoUser"));
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalsPresenceShowsInTheStatusAndANoticeThatHidesItself()
    {
        var p = Open(M("1", -1, -1));
        // userConnexion for the rival's id with connected false sets the status to disconnected.
        p.Run("server userConnexion {\"idUser\":\"2\",\"connected\":false}");
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        // inGame for this game id shows a notice with the rival's name capitalised and updates the
        // status line.
        p.Run("server inGame {\"connected\":true,\"idGame\":\"7\"}");
        Assert.Equal("Bea ha entrado en la partida", TestPlayer.Text("TextNotificacion"));
        Assert.Equal("Dentro de la partida", TestPlayer.Text("infoRival"));
        // The notice hides itself after Scenes.PPTNotificacionLength seconds.
        p.Run("wait " + Scenes.PPTNotificacionLength);
        Assert.False(TestPlayer.Active("panelNotificaciones"));
        p.Run("server inGame {\"connected\":false,\"idGame\":\"7\"}");
        Assert.Equal("Bea ha salido de la partida", TestPlayer.Text("TextNotificacion"));
        Assert.Equal("Fuera de la partida", TestPlayer.Text("infoRival"));
        Assert.Empty(Engine.Errors);
    }

    private static TestPlayer Finished()
    {
        // Reaches the same won end state as the game-end test. It then empties the request list so
        // rematch tests see only their own requests.
        var p = Open(M("1", 0, 2, "1"), M("1", 1, 0, "1"), M("1", 0, -1));
        p.Run("server gameEND {\"idUserWinGame\":\"1\",\"idUserWin\":\"1\",\"round\":3,\"hand\":0,\"hand2\":2}");
        p.Run("wait 2");
        p.Sent();
        return p;
    }

    [Fact]
    public void AcceptingTheRivalsRematchOpensTheNewMatch()
    {
        var p = Finished();
        // Once the rival's rematch offer arrives, the end panel is no longer active. Accepting
        // sends a single request with typeRequest ACCEPTED.
        p.Run("server newRivalRematchRequestResponse {}");
        Assert.False(TestPlayer.Active("PanelFinJuego"));
        p.Run("click ButtonAceptarRevancha");
        Assert.Contains("\"typeRequest\":\"ACCEPTED\"", p.Sent().Single());
        // Pairing again with game id 8 loads that match, and every marker starts grey.
        p.Run("server newUserGameResponse {\"nameRival\":\"bea\",\"idRival\":\"2\",\"idGame\":8}");
        p.Run("wait 1");
        Assert.Contains("getPptRequest {\"idUser\":\"1\",\"idGame\":\"8\"}", p.Sent());
        Assert.Equal(new[] { Gris, Gris, Gris }, Balls("User"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackOrVolverInARealTimeMatchAsksBeforeLeaving()
    {
        // In realTime mode, both the back key and the Volver button open an exit confirmation.
        // Cancelar closes it and Salir returns to the lobby.
        var p = OpenAs("-1", "realTime", M("1", -1, -1));
        p.Run("back");
        Assert.True(TestPlayer.Active("panelSalirRealTime"));
        p.Run("click ButtonCancelar");
        Assert.False(TestPlayer.Active("panelSalirRealTime"));
        p.Run("click ButtonVolver");
        p.Run("click ButtonSalir");
        Assert.Equal("LobbyNewScene", Application.loadedLevelName);
        Assert.Empty(Engine.Errors);
    }
}
