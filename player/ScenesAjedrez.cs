// The chess scene: the board's 64 squares, the piece templates, the promotion templates, the name plates,
// the draw, end, rematch, abandon and rules panels that AjedrezGameManager, its bases and ConfigAjedrez use.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterAjedrez()
    {
        Engine.RegisterScene("AjedrezScene", Ajedrez);
    }

    private static readonly string[] TiposCoronacion = { "Torre", "Caballo", "Alfil", "Reina" };
    private static readonly string[] ArteCoronacion = { "torre", "caballo", "alfil", "reina" };

    private static void Ajedrez()
    {
        GameObject canvas = Build.Obj("Canvas");
        AjedrezGameManager manager = Build.Manager<AjedrezGameManager>("GameManager");
        ConfigAjedrez cfg = Build.Obj("Config").AddComponent<ConfigAjedrez>();

        Build.Button("ButtonVolver", canvas, manager, "clickBotonVolver", "Volver");
        Build.Label("NameRival", canvas);
        foreach (string side in new[] { "User", "Rival" })
        {
            Build.Picture("BgNombre" + side, canvas);
            Build.Label("Nombre" + side, canvas);
            Build.Picture("BgTurno" + side, canvas);
            Build.Label("Turno" + side, canvas);
        }
        ConfigPanels(cfg, canvas, canvas);
        manager.buttonTablas = Build.Button("ButtonTablas", canvas, manager, "clickBotonProponerTablas", "Tablas").gameObject;
        manager.buttonAbandonar = Build.Button("ButtonAbandonar", canvas, manager, "clickAbandonarPartida", "Abandonar").gameObject;

        // The board: squares a1..h8 with x, y set as in the editor, each a button; pieces become their children.
        manager.tableroUI = Build.Obj("Tablero", canvas);
        GameObject casillas = Build.Obj("Casillas", manager.tableroUI);
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
            {
                GameObject go = Build.Obj("abcdefgh"[x] + (y + 1).ToString(), casillas);
                go.AddComponent<Image>();
                AjedrezScriptCasilla casilla = go.AddComponent<AjedrezScriptCasilla>();
                casilla.x = x;
                casilla.y = y;
                go.AddComponent<Button>().onClick.AddPersistentListener(casilla, "onClickCasilla");
            }
        // Every piece, real or simulated, is a copy of these; their own sprite is the pawn's.
        manager.prefabFichaBlanca = Engine.MakeAsset(Ficha("FichaBlanca", null, 0, 1, "peon", true));
        manager.prefabFichaNegra = Engine.MakeAsset(Ficha("FichaNegra", null, 0, 2, "peon", true));

        // The user's promotion: one panel per colour, shown by the square that the pawn reaches.
        manager.panelCoronacion = Build.Obj("panelCoronacion", canvas, false);
        manager.panelFichasBlancasCoronacion = Coronacion("panelFichasBlancasCoronacion", manager.panelCoronacion, 1, true);
        manager.panelFichasNegrasCoronacion = Coronacion("panelFichasNegrasCoronacion", manager.panelCoronacion, 2, true);
        // The rival's promotion clones a template found by name, so these stay active (and out of reach).
        GameObject rival = Build.Obj("FichasCoronacion", canvas);
        Coronacion("Blancas", rival, 1, false);
        Coronacion("Negras", rival, 2, false);

        manager.panelJaque = Build.Obj("panelJaque", canvas, false);
        Build.Label("TextJaque", manager.panelJaque, "¡JAQUE!");
        manager.panelNoEsTuTurno = Build.Obj("panelNoEsTuTurno", canvas, false);
        Build.Label("TextNoEsTuTurno", manager.panelNoEsTuTurno);
        manager.panelNotificaciones = Build.Picture("panelNotificaciones", canvas).gameObject;
        manager.panelNotificaciones.SetActive(false);
        Build.Label("TextNotificaciones", manager.panelNotificaciones);

        manager.panelAceptarTablas = Build.Obj("panelAceptarTablas", canvas, false);
        Build.Label("TextAceptarTablas", manager.panelAceptarTablas, "Tu rival propone tablas");
        Build.Button("ButtonAceptarTablas", manager.panelAceptarTablas, manager, "clickBotonAceptarTablas", "Aceptar");
        Build.Button("ButtonRechazarTablas", manager.panelAceptarTablas, manager, "clickBotonRechazarTablas", "Rechazar");
        manager.panelEsperandoRespuestaTablas = Build.Obj("panelEsperandoRespuestaTablas", canvas, false);
        manager.panelEsperandoRespuestaTablas_Esperando = Build.Label("Esperando", manager.panelEsperandoRespuestaTablas, "Esperando respuesta de tu rival").gameObject;
        manager.panelEsperandoRespuestaTablas_HanRechazadoTablas = Build.Obj("HanRechazadoTablas", manager.panelEsperandoRespuestaTablas);
        Build.Label("TextRechazo", manager.panelEsperandoRespuestaTablas_HanRechazadoTablas, "Tu rival ha rechazado las tablas");
        Build.Button("ButtonAceptarRechazo", manager.panelEsperandoRespuestaTablas_HanRechazadoTablas, manager, "clickBotonAceptarRechazoTablas", "Aceptar");

        manager.panelFinPartida = Build.Obj("panelFinPartida", canvas, false);
        manager.textoFinPartida = Build.Label("textoFinPartida", manager.panelFinPartida).gameObject;
        Build.Button("ButtonRevancha", manager.panelFinPartida, manager, "clickRevancha", "Revancha");
        Build.Button("ButtonInicio", manager.panelFinPartida, manager, "clickBotonInicio", "Inicio");
        manager.panelSalirRealTime = SalirRealTimePanel(manager, canvas, "clickBotonAbandonar", "clickBotonCancelar");
        GamePanels(manager, canvas);
        manager.panelConectionLost = ConnectionLostPanel(canvas, manager);
        manager.panelCargando = LoadingPanel(canvas);
    }

    /// <summary>A piece: picture, script and, for those the user taps, a button to onClickFicha.</summary>
    private static GameObject Ficha(string name, GameObject parent, int tipo, int color, string sprite, bool button)
    {
        Image image = Build.Picture(name, parent, sprite);
        AjedrezScriptFicha ficha = image.gameObject.AddComponent<AjedrezScriptFicha>();
        ficha.tipo = tipo;
        ficha.color = color;
        if (button) image.gameObject.AddComponent<Button>().onClick.AddPersistentListener(ficha, "onClickFicha");
        return image.gameObject;
    }

    /// <summary>The four promotion choices of a colour, named as moveResponse looks them up.</summary>
    private static GameObject Coronacion(string name, GameObject parent, int color, bool button)
    {
        GameObject panel = Build.Obj(name, parent);
        for (int i = 0; i < 4; i++)
        {
            string genero = TiposCoronacion[i] == "Torre" || TiposCoronacion[i] == "Reina" ? "a" : "o";
            Ficha(TiposCoronacion[i] + (color == 1 ? "Blanc" : "Negr") + genero + "Coronacion", panel, i + 2, color,
                ArteCoronacion[i], button);
        }
        return panel;
    }
}
