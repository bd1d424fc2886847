/*
 * Plays the chess scene through TestPlayer as ana against bea in game 7. Board turns a compact
 * position text into the board JSON of getUserGameResponse, and Partida opens the scene and
 * delivers that state. Tap and Mover click squares or their pieces, and Rival pushes bea's moves
 * as moveResponse messages. Movs and Mov pick out and describe the moveAjedrezRequest lines sent.
 * Marcadas reads the squares marked as legal targets, so the theories check legality case by case.
 * The facts cover two-message moves, draw offers, the end panel, rematch and presence.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Chess as "ana" (id 1) plays it against "bea" (id 2) in game 7.</summary>
public class AjedrezTests
{
    /// <summary>A position as text, "Ke1 Ra1 pd5*": upper case white, lower case black; * has just
    /// double-stepped, + has moved.</summary>
    static string Board(string pos)
    {
        // Each token gives piece letter, file, rank, then flags. x and y count from 0 at file a
        // and rank 1, tipo is the letter's place in PRNBQK plus one (pawn 1 to king 6), and colour
        // is 1 for white, 2 for black. So pd5* becomes x 3, y 4, tipo 1, colour 2,
        // movimientoDoblePeon true. Empty entries are dropped, so Inicial's leading spaces do no
        // harm.
        return "[" + string.Join(",", pos.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p =>
            "{\"x\":" + (p[1] - 'a') + ",\"y\":" + (p[2] - '1') + ",\"tipo\":" + ("PRNBQK".IndexOf(char.ToUpper(p[0])) + 1)
            + ",\"color\":" + (char.IsUpper(p[0]) ? 1 : 2) + ",\"seHaMovido\":" + B(p.Contains('+'))
            + ",\"movimientoDoblePeon\":" + B(p.Contains('*')) + "}")) + "]";
    }

    static string B(bool b) => b ? "true" : "false";

    /// <summary>
    /// Each file adds a white piece, a white pawn, a black pawn and a black piece. For the e file
    /// this adds " Ke1 Pe2 pe7 ke8", making 32 pieces in all.
    /// </summary>
    static readonly string Inicial = string.Concat(Enumerable.Range(0, 8).Select(x => " " + "RNBQKBNR"[x] + "abcdefgh"[x] + "1 P"
        + "abcdefgh"[x] + "2 p" + "abcdefgh"[x] + "7 " + "rnbqkbnr"[x] + "abcdefgh"[x] + "8"));

    /// <summary>Logs in and opens game 7 against bea as the lobby would.</summary>
    static TestPlayer Abrir()
    {
        var p = new TestPlayer().LogIn();
        SmartFoxGame g = SmartFoxManager.instance.sfsGame;
        // gameType 6 is what the rematch request later carries.
        g.idGame2 = "7"; g.idRivalUser = "2"; g.nameRivalUser = "bea"; g.gameType = "6";
        Application.LoadLevel("AjedrezScene");
        // Sent is not emptied here, so the first test looks for the game request with Contains.
        p.Run("wait 1");
        return p;
    }

    /// <summary>The game's state arrives: ana is white unless told, and it is her turn unless told.</summary>
    static TestPlayer Partida(string pos, string turn = "1", bool blancas = true, string extra = ",\"rivalConnected\":true,\"rivalInGame\":true")
    {
        TestPlayer p = Abrir();
        // Drops what was sent on opening, so that tests see only the messages of their own moves.
        p.Sent();
        // idUser1 is the white player. With blancas false, ana is still user 1, but idUser1 is 2.
        p.Run("server getUserGameResponse {\"turn\":\"" + turn + "\",\"idUser1\":\"" + (blancas ? "1" : "2")
            + "\",\"board\":" + Board(pos) + extra + "}");
        p.Run("wait 1");
        return p;
    }

    /// <summary>
    /// Squares are found by name, a1 to h8. F gives the piece a square holds, or null when it is
    /// empty.
    /// </summary>
    static AjedrezScriptCasilla C(string sq) => GameObject.Find(sq).GetComponent<AjedrezScriptCasilla>();
    static AjedrezScriptFicha F(string sq) => C(sq).getPiezaEnCelda();
    static AjedrezGameManager M => GameObject.Find("GameManager").GetComponent<AjedrezGameManager>();

    /// <summary>A tap on a square: on its piece when it holds one, as the piece lies on top.</summary>
    static void Tap(TestPlayer p, string sq)
    {
        // A piece lies over its square, so it is clicked by its path under the square. The empty
        // result means the click went through without a report like the button-off one.
        Assert.Equal("", p.Run("click " + (F(sq) != null ? sq + "/" + F(sq).name : sq)));
    }

    static void Mover(TestPlayer p, string from, string to)
    {
        Tap(p, from);
        Tap(p, to);
    }

    static string Marcadas()
    {
        // All squares share a1's parent. Those flagged destinoValido are listed by sorted name,
        // giving "e3 e4" for the pawn on e2 at the start.
        return string.Join(" ", C("a1").transform.parent.GetComponentsInChildren<AjedrezScriptCasilla>()
            .Where(c => c.destinoValido).Select(c => c.name).OrderBy(n => n));
    }

    /// <summary>The rival's move as the server pushes it; the turn is ana's unless told.</summary>
    static void Rival(TestPlayer p, string from, string to, int tipo, string turn = "1", bool mantener = false, bool doble = false)
    {
        // Coordinates work as in Board. mantenerTurno marks the first part of a two-message move:
        // castling's king, en passant's notice, or the pawn before its promotion. doble marks a
        // double step, which can then be taken en passant.
        p.Run("server moveResponse {\"turn\":\"" + turn + "\",\"pieza_xi\":" + (from[0] - 'a') + ",\"pieza_yi\":" + (from[1] - '1')
            + ",\"pieza_xf\":" + (to[0] - 'a') + ",\"pieza_yf\":" + (to[1] - '1') + ",\"pieza_tipo\":" + tipo
            + ",\"mantenerTurno\":" + B(mantener) + ",\"pieza_movimiento_doble_peon\":" + B(doble) + "}");
    }

    /// <summary>
    /// Takes what was sent since the last Sent call and keeps only the moves. One test also calls
    /// it just to empty the queue.
    /// </summary>
    static string[] Movs(TestPlayer p) => p.Sent().Where(l => l.StartsWith("moveAjedrezRequest")).ToArray();

    /// <summary>
    /// Mov("e5","c6",3) gives pieza_xi 4, pieza_yi 4, pieza_xf 2, pieza_yf 5, pieza_tipo 3, then
    /// the flags. Tests match it with Contains, so a shorter flags text still matches when more
    /// keys follow.
    /// </summary>
    static string Mov(string from, string to, int tipo, string flags = "\"win\":false,\"tablas\":false")
    {
        return "\"pieza_xi\":" + (from[0] - 'a') + ",\"pieza_yi\":" + (from[1] - '1') + ",\"pieza_xf\":" + (to[0] - 'a')
            + ",\"pieza_yf\":" + (to[1] - '1') + ",\"pieza_tipo\":" + tipo + "," + flags;
    }

    [Fact]
    public void LoadingAGameAsksForItAndSetsTheBoardTurnAndColours()
    {
        TestPlayer p = Abrir();
        // The request goes out and the loading panel covers the board before any state arrives.
        Assert.Contains("getAjedrezRequest {\"idUser\":\"1\",\"idGame\":\"7\"}", p.Sent());
        Assert.True(TestPlayer.Active("panelCargando"));
        p.Run("server getUserGameResponse {\"turn\":\"1\",\"idUser1\":\"1\",\"rivalConnected\":true,\"rivalInGame\":true,\"board\":"
            + Board(Inicial) + "}");
        p.Run("wait 1");
        Assert.False(TestPlayer.Active("panelCargando"));
        Assert.Equal("ReyBlanco", F("e1").name);
        Assert.Equal("ReyNegro", F("e8").name);
        Assert.Equal(32, C("a1").transform.parent.GetComponentsInChildren<AjedrezScriptFicha>().Length);
        Assert.Equal("Tu turno", TestPlayer.Text("TurnoUser"));
        // Ana is idUser1, so her plate uses the white background, and the rival's name shows in
        // upper case.
        Assert.Equal("bgPlayerBlancoLeft", TestPlayer.Find("BgNombreUser").GetComponent<Image>().sprite.name);
        Assert.Equal("BEA", TestPlayer.Text("NameRival"));
        Assert.Equal("Dentro de la partida", TestPlayer.Text("infoRival"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Each case taps the listed squares in turn and lists what the last one marks. The checks come
    /// from the rook on a4 along the fourth rank and from the rook on a1 along the first. In the
    /// knight case, e5 must still mark d6 after the knight's capture of d5 was tried. In the last
    /// case, b5 taking c5 en passant would clear both b5 and c5, leaving Ka5 facing rh5.
    /// </summary>
    [Theory]
    [InlineData("Inicial", "e2", "e3 e4")]
    [InlineData("Ke1 Pe2 kh8 re8 bd3", "e2", "e3 e4")]     // a pinned pawn may not capture
    [InlineData("Kh4 Pe2 kh8 ra4 ne3", "e2", "")]          // nor step over a piece to block a check
    [InlineData("Kh1 Rd3 kh8 ra1 nd2", "d3", "")]          // a rook stops at a piece it may not take
    [InlineData("Kh1 Bf4 kh8 ra1 ne3", "f4", "")]          // and so does a bishop
    [InlineData("Ke1 Pe5 Nf4 kh8 pd5*", "f4 e5", "d6 e6")] // the knight's simulated capture keeps the pawn's flag
    [InlineData("Ka5 Pb5 kh8 rh5 pc5*", "b5", "b6")]       // en passant may not open the rank to the king
    public void SelectingAPieceMarksItsLegalSquares(string pos, string taps, string marcadas)
    {
        TestPlayer p = Partida(pos == "Inicial" ? Inicial : pos);
        foreach (string sq in taps.Split(' ')) Tap(p, sq);
        Assert.Equal(marcadas, Marcadas());
        // The last tapped square shows the selected background.
        Assert.Equal("bgCasillaFichaSelected", C(taps.Split(' ').Last()).GetComponent<Image>().sprite.name);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Each case plays ana's move, then checks the request's flags and whether the end panel opens.
    /// After Ra8 the bishop can block on f8, and Bb7 can be taken by the king. Ra1 mates because
    /// Bh1 pins the bishop on b7 and Nd7 holds b8. Qc7 leaves the king on a8 no move, and as black
    /// Qh4 is the fool's mate. d7-d5 checks Ke4, but exd6 en passant removes the checker.
    /// </summary>
    [Theory]
    [InlineData("Kb6 Ne5 ka8 rh8", true, "e5", "c6", 3, "\"win\":false,\"tablas\":false", "")]
    [InlineData("Kg1 Ra1 kh8 bd6 pg7 ph7", true, "a1", "a8", 2, "\"win\":false,\"tablas\":false", "")]
    [InlineData("Kd1 Rh8 Bc8 Pb6 ka8", true, "c8", "b7", 4, "\"win\":false,\"tablas\":false", "")]
    [InlineData("Kg1 Bh1 Nd7 Re1 ka8 bb7 pb3", true, "e1", "a1", 2, "\"win\":true,\"tablas\":false", "¡HAS GANADO LA PARTIDA!")]
    [InlineData("Kb6 Qd7 ka8", true, "d7", "c7", 5, "\"win\":false,\"tablas\":true,\"reyBlancoAhogado\":false,\"reyNegroAhogado\":true",
        "¡TABLAS! El rey negro esta ahogado")]
    [InlineData("Ra1 Nb1 Bc1 Qd1 Ke1 Bf1 Ng1 Rh1 Pa2 Pb2 Pc2 Pd2 Pe2 Pf3 Pg4 Ph2 ra8 nb8 bc8 qd8 ke8 bf8 ng8 rh8 pa7 pb7 pc7 pd7 pe5 pf7 pg7 ph7",
        false, "d8", "h4", 5, "\"win\":true,\"tablas\":false", "¡HAS GANADO LA PARTIDA!")]
    [InlineData("Ke4 Pe5 kh8 ra3 rf8 pc5 pc6 pd7", false, "d7", "d5", 1, "\"win\":false", "")] // en passant answers the check
    public void MyMoveCountsTheRivalsLegalMovesForMateAndStalemate(string pos, bool blancas, string from, string to, int tipo, string flags, string fin)
    {
        TestPlayer p = Partida(pos, "1", blancas);
        Mover(p, from, to);
        Assert.Contains(Mov(from, to, tipo, flags), Movs(p).Single());
        // An empty fin means the panel must stay closed.
        Assert.Equal(fin != "", TestPlayer.Active("panelFinPartida"));
        if (fin != "") Assert.Equal(fin, TestPlayer.Text("textoFinPartida"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Castling is chosen by tapping the rook after the king. It goes out as two requests: the
    /// king's with mantenerTurno true, then the rook's carrying the win flag. In the mating case,
    /// Ba6 covers c8 and Bb5 covers d7 and e8.
    /// </summary>
    [Theory]
    [InlineData("Ke1 Rh1 Pa2 ke8 pa7", true, "h1", "g1", "f1", false)]
    [InlineData("Ke1 Ra1 Ba6 Bb5 kd8 pc7 pe7", true, "a1", "c1", "d1", true)] // castling that mates
    [InlineData("Ke1 Pa2 ke8 rh8 pa7", false, "h8", "g8", "f8", false)]
    public void CastlingMovesKingAndRookAndSendsBoth(string pos, bool blancas, string torre, string rey, string torreA, bool win)
    {
        TestPlayer p = Partida(pos, "1", blancas);
        string origen = blancas ? "e1" : "e8";
        Tap(p, origen);
        Assert.Contains(torre, Marcadas());
        Tap(p, torre);
        string[] movs = Movs(p);
        Assert.Contains(Mov(origen, rey, 6, "\"win\":false"), movs[0]);
        Assert.EndsWith("\"mantenerTurno\":true}", movs[0]);
        Assert.Contains(Mov(torre, torreA, 2, "\"win\":" + B(win)), movs[1]);
        // King tipo 6 and rook tipo 2 now stand on their new squares.
        Assert.Equal(6, F(rey).tipo);
        Assert.Equal(2, F(torreA).tipo);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EnPassantRemovesThePassedPawnAndSendsTheNoticeFirst()
    {
        TestPlayer p = Partida("Ke1 Pe5 kh8 pd5*");
        Mover(p, "e5", "d6");
        string[] movs = Movs(p);
        // The first request names the captured pawn's square as both start and end, with
        // mantenerTurno true. The pawn's own move follows, and d5 is left empty.
        Assert.Contains(Mov("d5", "d5", 1, "\"win\":false"), movs[0]);
        Assert.EndsWith("\"mantenerTurno\":true}", movs[0]);
        Assert.Contains(Mov("e5", "d6", 1, "\"win\":false"), movs[1]);
        Assert.Null(F("d5"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APromotedPawnBecomesTheChosenPiece()
    {
        TestPlayer p = Partida("Ke1 Pb7 kh8");
        Mover(p, "b7", "b8");
        // Reaching b8 opens the white piece choice and sends the pawn move on its own.
        Assert.True(TestPlayer.Active("panelFichasBlancasCoronacion"));
        Assert.False(TestPlayer.Active("panelFichasNegrasCoronacion"));
        Assert.Contains(Mov("b7", "b8", 1, "\"win\":false"), Movs(p).Single());
        // The server's echo keeps the turn with ana. Choosing the queen then sends b8 to b8 as
        // tipo 5 with mantenerTurno false, which ends her turn.
        Rival(p, "b7", "b8", 1, "1", true);
        p.Run("click panelFichasBlancasCoronacion/ReinaBlancaCoronacion");
        Assert.Equal(5, F("b8").tipo);
        Assert.False(TestPlayer.Active("panelCoronacion"));
        string mov = Movs(p).Single();
        Assert.Contains(Mov("b8", "b8", 5, "\"win\":false"), mov);
        Assert.EndsWith("\"mantenerTurno\":false}", mov);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalsCaptureThatGivesCheckIsShownAndStaysThroughASelection()
    {
        // With bea to move, a tap on a2 only shows whose turn it is. Her queen then takes h4,
        // checking along h4-e1: the notice closes and the check panel opens. After ana selects a2,
        // the e1 square still has red at 0.89.
        TestPlayer p = Partida("Ke1 Ph4 Pa2 ke8 qd8", "2");
        Tap(p, "a2");
        Assert.Equal("Es el turno de bea", TestPlayer.Text("TextNoEsTuTurno"));
        Rival(p, "d8", "h4", 5);
        Assert.False(TestPlayer.Active("panelNoEsTuTurno"));
        Assert.Equal("DamaNegra", F("h4").name);
        Assert.True(TestPlayer.Active("panelJaque"));
        Assert.Equal("Tu turno", TestPlayer.Text("TurnoUser"));
        Tap(p, "a2");
        Assert.Equal(0.89f, C("e1").GetComponent<Image>().color.r, 2);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalsPromotionPutsTheChosenPieceOnTheSquare()
    {
        TestPlayer p = Partida("Ke1 Pa2 kh8 pb2", "2");
        // Bea's pawn reaches b1 in a message that keeps her turn, and a tap on g8 comes in
        // between. Her second message then places a black queen on b1, checking Ke1 along the
        // first rank.
        Rival(p, "b2", "b1", 1, "2", true);
        Tap(p, "g8");
        Rival(p, "b1", "b1", 5);
        Assert.Equal(5, F("b1").tipo);
        Assert.Equal(2, F("b1").color);
        Assert.True(TestPlayer.Active("panelJaque"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalsEnPassantAndCastlingArePlayedOnTheBoard()
    {
        TestPlayer p = Partida("Ke1 Pe2 Ph2 ke8 rh8 pd4");
        // Ana's push is echoed back with doble true. Bea then sends e4 to e4 as the en passant
        // notice and d4 to e3 as the capture, which empties e4. After another echoed move, her
        // castling arrives as king, then rook.
        Mover(p, "e2", "e4");
        Assert.Contains(Mov("e2", "e4", 1, "\"win\":false"), Movs(p).Single());
        // _colorFichas 1 is white, matching ana as idUser1.
        Assert.Equal(1, M._colorFichas);
        Rival(p, "e2", "e4", 1, "2", false, true);
        Rival(p, "e4", "e4", 1, "2", true);
        Rival(p, "d4", "e3", 1);
        Assert.Null(F("e4"));
        Assert.Equal("PeonNegro", F("e3").name);
        Mover(p, "h2", "h3");
        Rival(p, "h2", "h3", 1, "2");
        Rival(p, "e8", "g8", 6, "2", true);
        Rival(p, "h8", "f8", 2);
        Assert.Equal("ReyNegro", F("g8").name);
        Assert.Equal("TorreNegra", F("f8").name);
        Assert.Equal("Tu turno", TestPlayer.Text("TurnoUser"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheEchoOfMyKingMovePassesTheTurn()
    {
        TestPlayer p = Partida("Ke1 Pa2 ke8 pa7");
        Mover(p, "e1", "e2");
        Assert.Contains(Mov("e1", "e2", 6, "\"win\":false"), Movs(p).Single());
        // The echo of ana's king move carries turn 2, which hands the turn over on both labels.
        Rival(p, "e1", "e2", 6, "2");
        Assert.Equal("Su turno", TestPlayer.Text("TurnoRival"));
        Assert.Equal("", TestPlayer.Text("TurnoUser"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnEnPassantSquareMarkedEarlierDoesNotTurnALaterPushIntoACapture()
    {
        TestPlayer p = Partida("Ke1 Pe5 Pc4 ke8 pd5*");
        // Tapping e5 marks d6 as an en passant square, but c4 takes d5 instead. After the echo and
        // bea's king move, d5 to d6 must go out as a plain push with the pawn landing on d6.
        Tap(p, "e5");
        Mover(p, "c4", "d5");
        Rival(p, "c4", "d5", 1, "2");
        Rival(p, "e8", "f8", 6);
        Movs(p);
        Mover(p, "d5", "d6");
        Assert.Contains(Mov("d5", "d6", 1, "\"win\":false"), Movs(p).Single());
        Assert.Equal("PeonBlanco", F("d6").name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ARookTheRivalCouldTakeKeepsHavingMoved()
    {
        // The rook on h1 has moved, and bc6 attacks it along the long diagonal. Trying that
        // capture while the king is selected must leave the rook flagged as moved, so g1 is not
        // offered and only the five one-step squares are marked.
        TestPlayer p = Partida("Ke1 Rh1+ Pa2 ka8 bc6");
        Mover(p, "a2", "a3");
        Rival(p, "a2", "a3", 1, "2");
        Rival(p, "a8", "b8", 6);
        Tap(p, "e1");
        Assert.Equal("d1 d2 e2 f1 f2", Marcadas());
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AtLoadTheSideThatJustMovedIsNotTestedForStalemate(bool replay)
    {
        // In the replay case, bea's last move, pawn a6 to a5, is played again on load. Either way
        // black, who just moved, has no legal move, yet no stalemate is declared.
        string last = ",\"lastMove\":{\"idUser\":\"2\",\"pieza_tipo\":1,\"pieza_xi\":0,\"pieza_yi\":5,\"pieza_xf\":0,\"pieza_yf\":4}";
        TestPlayer p = Partida("Kb6 Qc7 Pa4 ka8 p" + (replay ? "a6" : "a5"), "1", true,
            ",\"rivalConnected\":true,\"rivalInGame\":true" + (replay ? last : ""));
        p.Run("wait 1");
        Assert.Equal("PeonNegro", F("a5").name);
        Assert.False(TestPlayer.Active("panelFinPartida"));
        Assert.False(M.tablas);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheEndPanelShowsTheResultAndOffersARematch()
    {
        TestPlayer p = Partida("Ke1 Pf3 Pg4 ke8 qd8", "2");
        // The game end carries the mating move, queen d8 to h4 given as x 3, y 7 to x 7, y 3,
        // which is played on the board. The rematch then runs with gameType 6, and the new game 8
        // reloads the scene.
        p.Run("server gameEND {\"jaqueMate\":true,\"idUserWin\":\"2\",\"pieza_xi\":3,\"pieza_yi\":7,\"pieza_xf\":7,\"pieza_yf\":3}");
        p.Run("wait 2");
        Assert.Equal("DamaNegra", F("h4").name);
        Assert.Equal("JAQUE MATE\n¡HAS PERDIDO LA PARTIDA!", TestPlayer.Text("textoFinPartida"));
        Assert.False(TestPlayer.Active("ButtonTablas"));
        p.Run("click ButtonRevancha");
        Assert.Contains("rivalRematchRequest {\"idUser\":\"1\",\"idRival\":\"2\",\"gameType\":\"6\",\"typeRequest\":\"REQUEST\",\"idGame\":\"7\"}", p.Sent());
        Assert.Equal("15", TestPlayer.Text("CountDownText"));
        p.Run("wait 15");
        Assert.True(TestPlayer.Active("panelEsperandoNoAcepto"));
        p.Run("server newRivalRematchRequestResponse {}");
        p.Run("click ButtonAceptarRevancha");
        Assert.Contains("ACCEPTED", p.Sent().Single());
        p.Run("server newUserGameResponse {\"nameRival\":\"bea\",\"idRival\":\"2\",\"idGame\":8}");
        Assert.Equal("AjedrezScene", Application.loadedLevelName);
        Assert.Contains("getAjedrezRequest {\"idUser\":\"1\",\"idGame\":\"8\"}", p.Sent());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DrawOffersAreSentAnsweredAndTheRefusalSeen()
    {
        TestPlayer p = Partida(Inicial);
        // An offer shows the waiting panel, and an answer for game 999 is ignored. A refusal for
        // game 7 shows the refusal panel, and acknowledging it sends the viewed request and closes
        // the waiting panel.
        p.Run("click ButtonTablas");
        Assert.Equal("tieAjedrezRequest {\"idUser\":\"1\",\"idRival\":\"2\",\"idGame\":\"7\"}", p.Sent().Single());
        Assert.True(TestPlayer.Active("Esperando"));
        p.Run("server tieAjedrezAcceptedValueResponse {\"idGame\":\"999\",\"tieResponse\":true}");
        Assert.False(TestPlayer.Active("panelFinPartida"));
        p.Run("server tieAjedrezAcceptedValueResponse {\"idGame\":\"7\",\"tieResponse\":false}");
        Assert.True(TestPlayer.Active("HanRechazadoTablas"));
        p.Run("click ButtonAceptarRechazo");
        Assert.Equal("tieAjedrezRefuseViewedRequest {\"idGame\":\"7\"}", p.Sent().Single());
        Assert.False(TestPlayer.Active("panelEsperandoRespuestaTablas"));
        // An offer for game 999 is ignored, and the board stays free.
        p.Run("server tieAjedrezRequestResponse {\"idGame\":\"999\"}");
        Assert.False(M.bloqueado);

        // Refusing bea's offer sends tieResponse false and leaves the board free. Accepting a
        // second offer sends true and ends the game as a draw.
        p.Run("server tieAjedrezRequestResponse {\"idGame\":\"7\"}");
        p.Run("click ButtonRechazarTablas");
        Assert.EndsWith("\"tieResponse\":false}", p.Sent().Single());
        Assert.False(M.bloqueado);
        p.Run("server tieAjedrezRequestResponse {\"idGame\":\"7\"}");
        p.Run("click ButtonAceptarTablas");
        Assert.Equal("tieAjedrezResponseUserRequest {\"idUser\":\"1\",\"idRival\":\"2\",\"idGame\":\"7\",\"tieResponse\":true}", p.Sent().Single());
        Assert.Equal("¡HABÉIS PACTADO TABLAS!", TestPlayer.Text("textoFinPartida"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MyOfferWaitingAtLoadLeavesTheBoardFreeAfterTheRefusal()
    {
        // Ana's own offer, still waiting at load, shows the waiting panel. Once the refusal has
        // been seen, a normal move must go through.
        TestPlayer p = Partida(Inicial, "1", true, ",\"rivalConnected\":true,\"rivalInGame\":true,\"tieStatus\":\"waiting\",\"tieSender\":\"1\"");
        Assert.True(TestPlayer.Active("Esperando"));
        p.Run("server tieAjedrezAcceptedValueResponse {\"idGame\":\"7\",\"tieResponse\":false}");
        p.Run("click ButtonAceptarRechazo");
        Mover(p, "e2", "e4");
        Assert.Contains(Mov("e2", "e4", 1), Movs(p).Single());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRivalLeavingWins()
    {
        TestPlayer p = Partida(Inicial);
        // A leave for this game ends it as a win by abandonment.
        p.Run("server rivalLeave {\"idGame\":7}");
        Assert.Equal("TU RIVAL HA ABANDONADO.\n¡HAS GANADO LA PARTIDA!", TestPlayer.Text("textoFinPartida"));
    }

    [Fact]
    public void TheRivalsPresenceIsShown()
    {
        TestPlayer p = Partida(Inicial);
        // Notices capitalise the rival's name, and a disconnection shows in infoRival.
        p.Run("server inGame {\"connected\":false}");
        Assert.Equal("Bea ha salido de la partida", TestPlayer.Text("TextNotificaciones"));
        p.Run("server inGame {\"connected\":true}");
        Assert.Equal("Bea ha entrado en la partida", TestPlayer.Text("TextNotificaciones"));
        p.Run("server userConnexion {\"idUser\":\"2\",\"connected\":false}");
        Assert.Equal("Desconectado", TestPlayer.Text("infoRival"));
        Assert.Empty(Engine.Errors);
    }
}
