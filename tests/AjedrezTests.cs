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
        return "[" + string.Join(",", pos.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p =>
            "{\"x\":" + (p[1] - 'a') + ",\"y\":" + (p[2] - '1') + ",\"tipo\":" + ("PRNBQK".IndexOf(char.ToUpper(p[0])) + 1)
            + ",\"color\":" + (char.IsUpper(p[0]) ? 1 : 2) + ",\"seHaMovido\":" + B(p.Contains('+'))
            + ",\"movimientoDoblePeon\":" + B(p.Contains('*')) + "}")) + "]";
    }

    static string B(bool b) => b ? "true" : "false";

    static readonly string Inicial = string.Concat(Enumerable.Range(0, 8).Select(x => " " + "RNBQKBNR"[x] + "abcdefgh"[x] + "1 P"
        + "abcdefgh"[x] + "2 p" + "abcdefgh"[x] + "7 " + "rnbqkbnr"[x] + "abcdefgh"[x] + "8"));

    /// <summary>Logs in and opens game 7 against bea as the lobby would.</summary>
    static TestPlayer Abrir(string gameMode = "deferred")
    {
        var p = new TestPlayer().LogIn();
        SmartFoxGame g = SmartFoxManager.instance.sfsGame;
        g.idGame2 = "7"; g.idRivalUser = "2"; g.nameRivalUser = "bea"; g.gameType = "6"; g.gameMode = gameMode;
        Application.LoadLevel("AjedrezScene");
        p.Run("wait 1");
        Engine.Errors.Clear();
        return p;
    }

    /// <summary>The game's state arrives: ana is white unless told, and it is her turn unless told.</summary>
    static TestPlayer Partida(string pos, string turn = "1", bool blancas = true, string extra = "", string gameMode = "deferred")
    {
        TestPlayer p = Abrir(gameMode);
        p.Sent();
        p.Run("server getUserGameResponse {\"turn\":\"" + turn + "\",\"idUser1\":\"" + (blancas ? "1" : "2")
            + "\",\"rivalConnected\":true,\"rivalInGame\":true,\"board\":" + Board(pos) + extra + "}");
        p.Run("wait 1");
        return p;
    }

    static AjedrezScriptCasilla C(string sq) => GameObject.Find(sq).GetComponent<AjedrezScriptCasilla>();
    static AjedrezScriptFicha F(string sq) => C(sq).getPiezaEnCelda();
    static AjedrezGameManager M => GameObject.Find("GameManager").GetComponent<AjedrezGameManager>();

    /// <summary>A tap on a square: on its piece when it holds one, as the piece lies on top.</summary>
    static void Tap(TestPlayer p, string sq)
    {
        Assert.Equal("", p.Run("click " + (F(sq) != null ? sq + "/" + F(sq).name : sq)));
    }

    static void Mover(TestPlayer p, string from, string to)
    {
        Tap(p, from);
        Tap(p, to);
    }

    static string Marcadas()
    {
        return string.Join(" ", C("a1").transform.parent.GetComponentsInChildren<AjedrezScriptCasilla>()
            .Where(c => c.destinoValido).Select(c => c.name).OrderBy(n => n));
    }

    /// <summary>The rival's move as the server pushes it; the turn is ana's unless told.</summary>
    static void Rival(TestPlayer p, string from, string to, int tipo, string turn = "1", bool mantener = false, bool doble = false)
    {
        p.Run("server moveResponse {\"turn\":\"" + turn + "\",\"pieza_xi\":" + (from[0] - 'a') + ",\"pieza_yi\":" + (from[1] - '1')
            + ",\"pieza_xf\":" + (to[0] - 'a') + ",\"pieza_yf\":" + (to[1] - '1') + ",\"pieza_tipo\":" + tipo
            + ",\"mantenerTurno\":" + B(mantener) + ",\"pieza_movimiento_doble_peon\":" + B(doble) + "}");
    }

    static string[] Movs(TestPlayer p) => p.Sent().Where(l => l.StartsWith("moveAjedrezRequest")).ToArray();

    static string Mov(string from, string to, int tipo, string flags = "\"win\":false,\"tablas\":false")
    {
        return "\"pieza_xi\":" + (from[0] - 'a') + ",\"pieza_yi\":" + (from[1] - '1') + ",\"pieza_xf\":" + (to[0] - 'a')
            + ",\"pieza_yf\":" + (to[1] - '1') + ",\"pieza_tipo\":" + tipo + "," + flags;
    }

    [Fact]
    public void LoadingAGameAsksForItAndSetsTheBoardTurnAndColours()
    {
        TestPlayer p = Abrir();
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
        Assert.Equal("bgPlayerBlancoLeft", TestPlayer.Find("BgNombreUser").GetComponent<Image>().sprite.name);
        Assert.Equal("BEA", TestPlayer.Text("NameRival"));
        Assert.Equal("Dentro de la partida", TestPlayer.Text("InfoRival"));
        Assert.Empty(Engine.Errors);
    }
}
