// The parchis scene: the board's 84 squares with the goal slots, the start areas with the 8 chips, the two
// dice, the manager's buttons and panels, the event boxes and end panel, and the shared game panels.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The safe squares of the 68-square ring (the exits 5 and 39 among them).
    private static readonly int[] SegurosParchis = { 5, 12, 17, 22, 29, 34, 39, 46, 51, 56, 63, 68 };

    /// <summary>
    /// Registers the builder under the scene name that parchisGameRoomJoin loads with
    /// Application.LoadLevel, so both strings must stay equal.
    /// </summary>
    static partial void RegisterParchis()
    {
        Engine.RegisterScene("ParchisScene", Parchis);
    }

    private static void Parchis()
    {
        GameObject canvas = Build.Obj("Canvas");
        ParchisGameManager manager = Build.Manager<ParchisGameManager>("GameManager");

        ConfigParchis cfg = canvas.AddComponent<ConfigParchis>();
        ConfigPanels(cfg, canvas, canvas);

        GameObject tablero = Build.Obj("Tablero", canvas);
        // Squares are numbered from 1 so that a square's number is its index in the manager's
        // 85-slot casillas array, which finds each one by the name "Casilla" + n; 0 is left for
        // the start areas.
        for (int n = 1; n <= 84; n++)
        {
            GameObject go = Build.Obj("Casilla" + n, tablero);
            go.AddComponent<Image>();
            ParchisScriptCasilla casilla = go.AddComponent<ParchisScriptCasilla>();
            casilla.numeroCasilla = n;
            // For example, square 29 is in SegurosParchis, so its esCasa is true; square 30 is
            // not.
            casilla.esCasa = Array.IndexOf(SegurosParchis, n) >= 0;
            // Square 76 is the red goal and 84 the yellow one, since puedeMover rejects red
            // destinations past 76 and yellow ones past 84.
            casilla.esFinal = n == 76 || n == 84;
            // The four slots are named with suffixes 0 to 3 because getUserGameResponse parents a
            // chip to the slot whose suffix equals the number of chips already in that goal.
            for (int i = 0; casilla.esFinal && i < 4; i++)
                Build.Obj((n == 76 ? "HuecoFinalRojo" : "HuecoFinalAmarillo") + i, go);
        }

        GameObject inicioRojo = Build.Obj("InicioRojo", canvas);
        GameObject inicioAmarillo = Build.Obj("InicioAmarillo", canvas);
        manager.fichas = new ParchisScriptFicha[8];
        // Chips 0 to 3 are red and 4 to 7 yellow, the layout that getUserGameResponse and
        // reordenarFichasInicio index into; i % 4 + 1 numbers the names 1 to 4 within each colour.
        for (int i = 0; i < 8; i++)
        {
            bool roja = i < 4;
            Button boton = Build.Button((roja ? "FichaRoja" : "FichaAmarilla") + (i % 4 + 1), roja ? inicioRojo : inicioAmarillo, null, null);
            boton.GetComponent<Image>().sprite = Build.Art(roja ? "fichaRoja" : "fichaAmarilla");
            ParchisScriptFicha ficha = boton.gameObject.AddComponent<ParchisScriptFicha>();
            boton.onClick.AddPersistentListener(ficha, "clickFicha");
            ficha.colorFicha = roja ? 1 : 2;
            // The exits 5 and 39 are also safe squares. puedeMover checks that a chip's exit holds
            // no barrier of its own colour before it may leave home.
            ficha.casillaInicial = roja ? 5 : 39;
            // This slot number is replaced by the server's "posicion" value when the match loads.
            ficha.posicionCasillaFicha = i;
            manager.fichas[i] = ficha;
        }

        manager.scriptDado1 = DadoParchis(canvas, 1);
        manager.scriptDado2 = DadoParchis(canvas, 2);
        manager.btnTirarDados = Build.Button("btnTirarDados", canvas, manager, "clickTirarDados", "Tirar").gameObject;
        manager.btnMoverFicha = Build.Button("btnMoverFicha", canvas, manager, "clickMoverFicha", "Mover").gameObject;
        manager.btnCambiarFicha = Build.Button("btnCambiarFicha", canvas, manager, "clickCambiarFicha", "Cambiar ficha").gameObject;
        // Unlike the other three, this control is a plain object with no click handler.
        manager.btnCambiarDado = Build.Obj("btnCambiarDado", canvas);
        // All four controls start hidden. cambioTurno and calculaMovimientos show the roll, move
        // and change buttons only when this player can use them.
        foreach (GameObject boton in new[] { manager.btnTirarDados, manager.btnMoverFicha, manager.btnCambiarFicha, manager.btnCambiarDado })
            boton.SetActive(false);
        Build.Button("ButtonAbandonar", canvas, manager, "clickAbandonarPartida", "Abandonar");

        manager.panelNotificaciones = Build.Obj("panelNotificaciones", canvas, false);
        manager.panelNotificaciones.AddComponent<Image>();
        // The manager writes its notices through GetComponentInChildren<Text>, so this label must
        // be the panel's only Text.
        Build.Label("TextoNotificacion", manager.panelNotificaciones);

        ParchisScriptInformacionPartida info = Build.Obj("InformacionPartida", canvas).AddComponent<ParchisScriptInformacionPartida>();
        manager.scriptInfoPartida = info;
        foreach (string color in new[] { "Roja", "Amarilla" })
        {
            // The box names must match the fields of the info script, because the lines below read
            // each box back with Build.Get using these same strings.
            Build.Fields(info, info.gameObject, "BoxAnimSacaFicha" + color, "BoxAnimMataFicha" + color, "BoxAnimMataFicha" + color + "NoMover",
                "BoxAnimCasa" + color, "BoxAnimCasaNoMover" + color, "BoxAnimNoMover" + color, "BoxAnimTresDobles" + color,
                "BoxAnimPierdeTurno" + color, "BoxAnimRomperBarrera" + color);
            // Each box plays a two-second clip on its child; the three-doubles box shows without one.
            CajaParchis(info, "BoxAnimSacaFicha" + color, "TextoSacaFicha", "¡SACA FICHA!");
            // The "NoMover" variants are chosen by mostrarCajas when the move's extraMoveValue is
            // 0, which means no chip could use the bonus.
            CajaParchis(info, "BoxAnimMataFicha" + color, "TextoMataFicha", "¡COME FICHA! CUENTA 20");
            CajaParchis(info, "BoxAnimMataFicha" + color + "NoMover", "TextoMataFicha", "¡COME FICHA! NO PUEDE CONTAR 20");
            CajaParchis(info, "BoxAnimCasa" + color, "TextoCasa", "¡FICHA EN CASA! CUENTA 10");
            CajaParchis(info, "BoxAnimCasaNoMover" + color, "TextoCasa", "¡FICHA EN CASA! NO PUEDE CONTAR 10");
            CajaParchis(info, "BoxAnimNoMover" + color, "TextoNoMover", "¡NO PUEDES MOVER!");
            CajaParchis(info, "BoxAnimPierdeTurno" + color, "TextoPierdeTurno", "¡PIERDE EL TURNO!");
            Build.Label("TextoTresDobles", (GameObject)Build.Get(info, "BoxAnimTresDobles" + color), "¡TRES DOBLES!");
            // This text stays hidden until mostrarCajas shows it on a third double.
            // borraNotificacionParchis hides it again.
            GameObject pierdeTurno = Build.Label("textoPierdeTurno" + color, info.gameObject, "Tres dobles seguidos: pasa el turno").gameObject;
            pierdeTurno.SetActive(false);
            Build.Set(info, "textoPierdeTurno" + color, pierdeTurno);
        }
        // mostrarFinPartida activates this panel and picks which of the win or lose texts and
        // which avatar to show.
        info.panelFinJuego = Build.Obj("panelFinJuego", info.gameObject);
        info.textoHasGanado = Build.Label("textoHasGanado", info.panelFinJuego, "¡HAS GANADO LA PARTIDA!").gameObject;
        info.textoHasPerdido = Build.Label("textoHasPerdido", info.panelFinJuego, "¡HAS PERDIDO LA PARTIDA!").gameObject;
        info.avatarFinRojo = Build.Picture("avatarFinRojo", info.panelFinJuego, "avatarRojo").gameObject;
        info.avatarFinAmarillo = Build.Picture("avatarFinAmarillo", info.panelFinJuego, "avatarAmarillo").gameObject;
        Build.Button("BotonRevancha", info.panelFinJuego, info, "clickBotonRevancha", "Revancha");

        GamePanels(manager, canvas);
        // _Start shows this panel, and getUserGameResponse hides it once the board is placed.
        manager.panelCargando = LoadingPanel(canvas);
        // connectionLost and maxReconnectTimes write their message into this panel's child Text.
        manager.panelConectionLost = ConnectionLostPanel(canvas, manager);
    }

    private static void CajaParchis(ParchisScriptInformacionPartida info, string caja, string nombre, string texto)
    {
        // The label becomes the box's child and carries the animation. The box's own object gets
        // none.
        Build.Label(nombre, (GameObject)Build.Get(info, caja), texto).gameObject.AddComponent<Animation>().length = 2f;
    }

    private static ParchisScriptDado DadoParchis(GameObject parent, int n)
    {
        Button boton = Build.Button("Dado" + n, parent, null, null);
        boton.GetComponent<Image>().sprite = Build.Art("bg-dado");
        ParchisScriptDado dado = boton.gameObject.AddComponent<ParchisScriptDado>();
        // The die's click goes to its own clickDados. The manager's roll button reaches the same
        // handler through the first die.
        boton.onClick.AddPersistentListener(dado, "clickDados");
        // The face starts on the sprite for 0, the value resetDados sets before any roll.
        Build.Picture("ValorDado" + n, boton.gameObject, "dado-0");
        return dado;
    }
}
