/*
 * Runs the hangman scene end to end through TestPlayer. Each test logs in and fills the shared
 * SmartFoxGame with match 7 against luis, as the lobby would. It then loads AhorcadoScene, feeds
 * it a getUserGameResponse built by Load, plays server pushes and clicks, and reads the scene
 * back. Load, L and Move assemble the server's JSON, while Tiles, Sprite and Manager turn scene
 * objects into strings and values to assert on. The tests treat Sent as giving only what was sent
 * since its previous call, so each assertion sees just the messages of its own step.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Hangman: "ana" (id 1, user1) against "luis" (id 2) in match 7, phrase "la_casa_grande".
public class AhorcadoTests
{
    /// <summary>
    /// Game fills this with what the scene sent right after loading, before any server answer
    /// arrived.
    /// </summary>
    private static string[] opening;

    /// <summary>
    /// Turns ' into " so the JSON can be written here without escapes. As a result, no value in it
    /// can hold an apostrophe.
    /// </summary>
    private static string J(string s)
    {
        return s.Replace('\'', '"');
    }

    /// <summary>
    /// The default loaded state has ana as idUser1 and on turn, with one error against the rival's
    /// two and a score of 1 to 0. The extra text goes after every default key, and the tests that
    /// pass 'turn', 'idUser1' or 'idWinner' in it expect that later value to count.
    /// </summary>
    private static string Load(string letters, string extra = "")
    {
        return J("{'letters':[" + letters + "],'turn':'1','idUser1':'1','pasarTurno':true,'errorsUser':1,'errorsRival':2," +
            "'phraseNormalized':'la_casa_grande','category':'Hogar','rivalConnected':true,'rivalInGame':true,'idWinner':'-1'," +
            "'gamePointsUser1':1,'gamePointsUser2':0" + extra + "}");
    }

    /// <summary>
    /// One played letter. success tells whether the letter is in the phrase, which decides between
    /// the green and the red key background.
    /// </summary>
    private static string L(string letter, bool ok)
    {
        return "{'letter':'" + letter + "','success':" + (ok ? "true" : "false") + "}";
    }

    /// <summary>
    /// Builds a moveResponse in which the move's letter is the only one listed. turn says who plays
    /// next, and extra carries the new-round keys.
    /// </summary>
    private static string Move(string letter, bool ok, string turn, int errors1 = 0, int errors2 = 0, string extra = "")
    {
        return J("{'letters':[" + L(letter, ok) + "],'turn':'" + turn + "','idUser1':'1','errorsUser1':" + errors1 +
            ",'errorsUser2':" + errors2 + ",'success':" + (ok ? "true" : "false") + extra + "}");
    }

    /// <summary>Enters match 7 as the lobby does and hands it the loaded state.</summary>
    private static TestPlayer Game(string load = null)
    {
        var p = new TestPlayer().LogIn();
        SmartFoxGame g = SmartFoxManager.instance.sfsGame;
        g.idGame2 = "7"; g.idRivalUser = "2"; g.nameRivalUser = "luis"; g.gameType = "0"; g.gameMode = "deferred";
        // Empties the sent queue so that opening holds only what the scene sends on load.
        p.Sent();
        Application.LoadLevel("AhorcadoScene");
        p.Run("wait 1");
        opening = p.Sent();
        // Without a load argument, the match has _, a and x played, with a as a hit and x as a
        // miss.
        p.Run("server getUserGameResponse " + (load ?? Load(L("_", true) + "," + L("a", true) + "," + L("x", false))));
        p.Run("wait 1");
        return p;
    }

    /// <summary>The phrase tiles row by row: a shown letter, or ? for a hidden one.</summary>
    private static string Tiles()
    {
        var s = new StringBuilder();
        // NaN marks that no tile has been seen yet, so no / goes before the first one. Each later
        // change of localPosition.y starts a new row.
        float y = float.NaN;
        foreach (Transform t in TestPlayer.Find("PanelFrase").transform)
        {
            if (!float.IsNaN(y) && t.localPosition.y != y) s.Append('/');
            y = t.localPosition.y;
            string sprite = t.GetComponent<Image>().sprite.name;
            // A shown tile's sprite name carries its letter after the underscore, with enye for ñ.
            // With la_casa_grande and a found, this gives ?a?a?a/??a???: the underscores get no
            // tile, and grande starts the second row.
            s.Append(sprite == "letraFraseOculta" ? "?" : sprite.Split('_')[1].Replace("enye", "ñ"));
        }
        return s.ToString();
    }

    private static string Sprite(string name)
    {
        Sprite sprite = TestPlayer.Find(name).GetComponent<Image>().sprite;
        // An Image with no sprite gives the empty string, which is how an undrawn gallows part
        // shows in the assertions.
        return sprite == null ? "" : sprite.name;
    }

    private static AhorcadoGameManager Manager()
    {
        return TestPlayer.Find("GameManager").GetComponent<AhorcadoGameManager>();
    }

    [Fact]
    public void LoadingTheMatchLaysOutThePhraseKeysGallowsAndTurn()
    {
        Game();
        // The game request is the only message sent before the state arrives.
        Assert.Equal(new[] { "getAhorcadoRequest {\"idUser\":\"1\",\"idGame\":\"7\"}" }, opening);
        Assert.Equal("?a?a?a/??a???", Tiles());
        Assert.Equal("HOGAR", TestPlayer.Text("TemaFrase"));
        // A was a hit and X a miss, while B was never played and keeps the plain key.
        Assert.Equal("bgLetraOk", Sprite("BgLetra_A"));
        Assert.Equal("bgLetraError", Sprite("BgLetra_X"));
        Assert.Equal("bgLetra", Sprite("BgLetra_B"));
        // It is ana's turn, so her side uses the lit sprites and the rival's side the Off ones.
        // Her one error draws the head only, and the rival's two draw head and body.
        Assert.Equal(new[] { "bgNombre", "baseLeft", "head", "" }, new[] { "bgNombreUser", "baseUser", "headUser", "bodyUser" }.Select(Sprite));
        Assert.Equal(new[] { "bgNombreOff", "headOff", "bodyOff", "" }, new[] { "bgNombreRival", "headRival", "bodyRival", "armLeftRival" }.Select(Sprite));
        Assert.Equal("btn-PasarTurno-on", Sprite("botonPasarTurno"));
        // gamePointsUser1 goes to ana because she is idUser1.
        Assert.Equal("1", TestPlayer.Text("puntuacionUser"));
        Assert.False(TestPlayer.Active("panelCargando"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RivalsTurnDimsTheKeyboardAndATapShowsWhoseTurnItIs()
    {
        // With idUser1 set to 2, ana is the second player. It is now the rival's turn, and
        // gamePointsUser1 becomes luis's score.
        var p = Game(Load("", ",'turn':'2','idUser1':'2','gamePointsUser1':3"));
        // The keys drop to half alpha while it is not her turn.
        Assert.Equal(0.5f, TestPlayer.Find("BgLetra_E").GetComponent<Image>().color.a, 2);
        Assert.Equal("bgNombreOff", Sprite("bgNombreUser"));
        Assert.Equal("3", TestPlayer.Text("puntuacionRival"));
        Assert.Equal("btn-PasarTurno-off", Sprite("botonPasarTurno"));
        // The tap names the rival in upper case and sends nothing. The notice is gone two seconds
        // later.
        p.Run("click Letra_E");
        Assert.Equal("¡ES TURNO DE\nLUIS!", TestPlayer.Text("panelNoEsTuTurno/Text"));
        Assert.Empty(p.Sent());
        p.Run("wait 2");
        Assert.False(TestPlayer.Active("panelNoEsTuTurno"));
    }

    [Fact]
    public void TappingALetterSendsItOnceAndTheAnswerRevealsOrHangs()
    {
        var p = Game();
        // The second tap comes before the answer to the first, so only c is sent.
        p.Run("click Letra_C");
        p.Run("click Letra_S");
        Assert.Equal(new[] { "moveAhorcadoRequest {\"idUserMove\":\"1\",\"idUser2\":\"2\",\"idGame\":\"7\",\"letter\":\"c\"}" }, p.Sent());

        // The hit reveals both c tiles and keeps the turn with ana. Tapping c again then only
        // shows the used-letter notice.
        p.Run("server moveResponse " + Move("c", true, "1", 1, 2));
        Assert.Equal("?aca?a/??a???", Tiles());
        Assert.Equal("bgLetraOk", Sprite("BgLetra_C"));
        p.Run("click Letra_C");
        Assert.Equal("¡LA LETRA C\nYA HA SIDO USADA!", TestPlayer.Text("panelLetraUsada/Text"));
        Assert.Empty(p.Sent());

        p.Run("click Letra_Z");
        // The miss passes the turn. Ana's gallows, now at two errors, switches to Off sprites,
        // luis's head is lit, and the manager's bloqueado flag is set.
        p.Run("server moveResponse " + Move("z", false, "2", 2, 2));
        Assert.Equal("bgLetraError", Sprite("BgLetra_Z"));
        Assert.Equal(new[] { "headOff", "bodyOff", "" }, new[] { "headUser", "bodyUser", "armLeftUser" }.Select(Sprite));
        Assert.Equal("head", Sprite("headRival"));
        Assert.True(Manager().bloqueado);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PassingTheTurnSendsTheRequestAndTheAnswerHandsItOver()
    {
        var p = Game();
        p.Run("click botonPasarTurno");
        Assert.Equal(new[] { "pasarTurnoRequest {\"idUserMove\":\"1\",\"idUser2\":\"2\",\"idGame\":\"7\"}" }, p.Sent());
        // The answer hands the turn to luis. The pass button is now off, so the click reports that
        // instead of acting, and a letter tap shows the turn notice without sending.
        p.Run("server pasarTurnoResponse {\"turn\":\"2\"}");
        Assert.Equal("button botonPasarTurno is off\n", p.Run("click botonPasarTurno"));
        Assert.Equal("bgNombre", Sprite("bgNombreRival"));
        p.Run("click Letra_E");
        Assert.True(TestPlayer.Active("panelNoEsTuTurno"));
        Assert.Empty(p.Sent());
    }

    [Fact]
    public void ANewRoundShowsTheSolvedPhraseAndLaysOutTheNextOneWithItsLetters()
    {
        var p = Game();
        // This move ends the round: ana won it and now has 2 points. The next phrase, el_niño,
        // arrives with _ and ñ already played.
        p.Run("server moveResponse " + Move("e", true, "2", 1, 2, ",'newRound':true,'lastRoundWinner':'1','gamePointsUser1':2," +
            "'newRoundLetters':[" + L("_", true) + "," + L("ñ", true) + "],'newRoundPhraseNormalized':'el_niño','newRoundCategory':'Animales'"));
        // The round panel shows the old phrase in upper case with spaces. The board already holds
        // the new one: six tiles in one row with only ñ shown, every key reset except Ñ, and an
        // empty gallows.
        Assert.Equal("LA CASA GRANDE", TestPlayer.Text("fraseResueltaSiguienteRonda"));
        Assert.True(TestPlayer.Active("textoHasGanadoSiguienteRonda"));
        Assert.False(TestPlayer.Active("textoHasPerdidoSiguienteRonda"));
        Assert.Equal("ana: 2", TestPlayer.Text("puntuacionUserSiguienteRonda"));
        Assert.Equal("????ñ?", Tiles());
        Assert.Equal("ANIMALES", TestPlayer.Text("TemaFrase"));
        Assert.Equal(new[] { "bgLetra", "bgLetra", "bgLetraOk" }, new[] { "BgLetra_A", "BgLetra_X", "BgLetra_Ñ" }.Select(Sprite));
        Assert.Equal("", Sprite("headUser"));
        p.Run("click ButtonSiguienteRonda");
        Assert.False(TestPlayer.Active("panelSiguienteRonda"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRoundEndSeenOnLoadShowsThePreviousPhrase()
    {
        // A round end still to be seen arrives with the load. Luis won it, and his score of 0
        // comes from gamePointsUser2 in the default load.
        Game(Load("", ",'seeRoundEnd':true,'lastRoundWinner':'2','previusPhrase':'el_oso'"));
        Assert.Equal("EL OSO", TestPlayer.Text("fraseResueltaSiguienteRonda"));
        Assert.True(TestPlayer.Active("textoHasPerdidoSiguienteRonda"));
        Assert.Equal("luis: 0", TestPlayer.Text("puntuacionRivalSiguienteRonda"));
    }

    [Fact]
    public void GameEndShowsTheSolvedPhraseTheWinnerAndLocksTheKeyboard()
    {
        var p = Game();
        // The final miss gives luis the win with ana on five errors. Her legs are drawn at once,
        // and the end panel follows a second later.
        p.Run("server gameEND " + J("{'idUserWin':'2','idUser1':'1','errorsUser1':5,'errorsUser2':2,'gamePointsUser1':1,'gamePointsUser2':3,'letters':[" + L("q", false) + "],'success':false}"));
        Assert.Equal("legs", Sprite("legsUser"));
        p.Run("wait 1");
        // gameEND carries no phrase, so the solved phrase shown comes from the loaded
        // phraseNormalized.
        Assert.Equal("LA CASA GRANDE", TestPlayer.Text("FraseResuelta"));
        Assert.True(TestPlayer.Active("textoHasPerdido"));
        Assert.False(TestPlayer.Active("textoHasGanado"));
        Assert.Equal("luis: 3", TestPlayer.Text("puntuacionRivalFinPartida"));
        p.Run("click Letra_E");
        Assert.Empty(p.Sent());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFinishedMatchLoadsStraightToTheEndScreen()
    {
        // An idWinner other than -1 at load goes straight to the end screen. Ana, the winner, sees
        // her score, and the info panel stays hidden.
        Game(Load("", ",'idWinner':'1'"));
        Assert.True(TestPlayer.Active("textoHasGanado"));
        Assert.Equal("ana: 1", TestPlayer.Text("puntuacionUserFinPartida"));
        Assert.False(TestPlayer.Active("PanelInfoRIG"));
    }

    [Fact]
    public void RivalLeavingEndsTheMatchByAbandonment()
    {
        var p = Game();
        // A leave for match 8 changes nothing. Only a leave for match 7 ends the game by
        // abandonment.
        p.Run("server rivalLeave {\"idGame\":8}");
        p.Run("wait 1");
        Assert.False(TestPlayer.Active("panelFinJuego"));
        p.Run("server rivalLeave {\"idGame\":7}");
        p.Run("wait 1");
        Assert.True(TestPlayer.Active("textoRivalDesconectado"));
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        // After the end, a presence notice no longer shows, and taps send nothing.
        p.Run("server inGame {\"connected\":true}");
        Assert.False(TestPlayer.Active("panelNotificaciones"));
        p.Run("click Letra_E");
        Assert.Empty(p.Sent());
    }

    [Fact]
    public void PresenceNoticesTellWhenTheRivalComesAndGoes()
    {
        var p = Game();
        // Leaving the match only shows a notice with the name capitalised, which hides after two
        // seconds. In deferred mode, a disconnection updates the status but opens no end panel.
        p.Run("server inGame {\"connected\":false}");
        Assert.Equal("Luis ha salido de la partida", TestPlayer.Text("panelNotificaciones/Text"));
        Assert.Equal("Fuera de la partida", TestPlayer.Text("infoRival"));
        p.Run("wait 2");
        Assert.False(TestPlayer.Active("panelNotificaciones"));
        p.Run("server userConnexion {\"idUser\":\"2\",\"connected\":false}");
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        p.Run("wait 2");
        Assert.False(TestPlayer.Active("panelFinJuego"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InRealTimeARivalDisconnectingWinsTheMatch()
    {
        var p = Game();
        // gameMode is changed after the load, and the disconnection that follows still ends the
        // match as a win.
        SmartFoxManager.instance.sfsGame.gameMode = "realTime";
        p.Run("server userConnexion {\"idUser\":\"2\",\"connected\":false}");
        p.Run("wait 1");
        Assert.True(TestPlayer.Active("textoRivalDesconectado"));
        p.Run("click Letra_E");
        Assert.Empty(p.Sent());
    }

    [Fact]
    public void ASecondLoadRedrawsThePhraseOnce()
    {
        var p = Game();
        // A second load with la_casa_roja and only r played replaces the tiles rather than adding
        // to them. X, a miss in the first load, is a fresh key again, so tapping it sends it.
        p.Run("server getUserGameResponse " + Load(L("r", true), ",'phraseNormalized':'la_casa_roja'"));
        Assert.Equal("??????/r???", Tiles());
        Assert.Equal("bgLetra", Sprite("BgLetra_X"));
        p.Run("click Letra_X");
        Assert.Contains("\"letter\":\"x\"", p.Sent().Single());
    }

    [Fact]
    public void RematchAskAnswerAndAcceptReloadTheScene()
    {
        // The match loads as lost. Revancha sends a request carrying gameType 0 from SmartFoxGame
        // and starts a 15-second countdown. When it runs out, the no-answer panel appears, and
        // closing it brings back the end panel.
        var p = Game(Load("", ",'idWinner':'2'"));
        p.Run("click ButtonRevancha");
        Assert.Equal(new[] { "rivalRematchRequest {\"idUser\":\"1\",\"idRival\":\"2\",\"gameType\":\"0\",\"typeRequest\":\"REQUEST\",\"idGame\":\"7\"}" }, p.Sent());
        Assert.False(TestPlayer.Active("panelFinJuego"));
        Assert.Equal("15", TestPlayer.Text("CountDownText"));
        p.Run("wait 15");
        Assert.True(TestPlayer.Active("panelEsperandoNoAcepto"));
        p.Run("click ButtonCerrarNoAcepto");
        Assert.True(TestPlayer.Active("panelFinJuego"));

        // Luis then asks for a rematch: accepting sends ACCEPTED, and the new game 9 reloads the
        // scene, which requests that game.
        p.Run("server newRivalRematchRequestResponse {}");
        p.Run("click ButtonAceptarRevancha");
        Assert.Contains("\"typeRequest\":\"ACCEPTED\"", p.Sent().Single());
        p.Run("server newUserGameResponse {\"nameRival\":\"luis\",\"idRival\":\"2\",\"idGame\":9}");
        Assert.Equal(new[] { "getAhorcadoRequest {\"idUser\":\"1\",\"idGame\":\"9\"}" }, p.Sent());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void VolverLeavesForTheLobby()
    {
        Game().Run("click ButtonVolver");
        Assert.Equal("LobbyNewScene", Application.loadedLevelName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALostConnectionSaysSoAndTheReconnectReloadsTheMatch()
    {
        var p = Game();
        // A dropped connection shows the reconnecting text. After four seconds the scene reloads
        // and asks for match 7 again.
        p.Run("server drop");
        Assert.Equal("\nReconectando... ", TestPlayer.Text("TextConectionLost"));
        p.Run("wait 4");
        Assert.Equal("AhorcadoScene", Application.loadedLevelName);
        Assert.Contains("getAhorcadoRequest {\"idUser\":\"1\",\"idGame\":\"7\"}", p.Sent());
    }
}
