// The rock-paper-scissors scene: what PPTGameManager, its button, animation and info scripts and ConfigPPT use.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterPPT()
    {
        Engine.RegisterScene("PPTScene", PPT);
    }

    /// <summary>Balls per side: the round wins that take the match (best of five).</summary>
    public const int PPTBolas = 3;

    /// <summary>Seconds of the hands clip; its end raises rondaTerminada.</summary>
    public const float PPTManosLength = 1.5f;

    /// <summary>Seconds of the notice clip; its end raises finNotificacionFooter.</summary>
    public const float PPTNotificacionLength = 3f;

    private static void PPT()
    {
        // The canvas comes before the controller, so the info panel's Start hides its boxes before
        // the controller's Start hides the panel itself.
        GameObject canvas = Build.Obj("Canvas");
        GameObject cabecera = Build.Obj("Cabecera", canvas);
        Build.Label("NombreUser", cabecera);
        Build.Label("NombreRival", cabecera);
        for (int i = 1; i <= PPTBolas; i++) Build.Picture("UserBola" + i, cabecera, "bolaGris");
        for (int i = 1; i <= PPTBolas; i++) Build.Picture("RivalBola" + i, cabecera, "bolaGris");

        GameObject infoRival = Build.Obj("InfoRival", canvas);
        Build.Label("NameRival", infoRival);
        ConfigPPT cfg = Build.Obj("Config", canvas).AddComponent<ConfigPPT>();
        ConfigPanels(cfg, infoRival, canvas);

        // The hands play their clip on the object that carries the event receiver.
        GameObject manos = Build.Obj("Manos", canvas);
        manos.AddComponent<PPTScriptAnimation>();
        Animation animManos = manos.AddComponent<Animation>();
        animManos.playAutomatically = false;
        animManos.length = PPTManosLength;
        animManos.AddEvent(PPTManosLength, "rondaTerminada");
        GameObject manoUser = Build.Picture("ManoUser", manos, "mano_cerrada_izq").gameObject;
        GameObject manoRival = Build.Picture("ManoRival", manos, "mano_cerrada_der").gameObject;

        // Footer: the three hands stay reachable while the boxes above them change.
        GameObject footer = Build.Obj("Footer", canvas);
        GameObject boxElegir = Build.Obj("BoxElegir", footer);
        Build.Label("TextElegir", boxElegir, "ELIGE PIEDRA, PAPEL O TIJERA");
        GameObject boxEspera = Build.Obj("BoxEspera", footer);
        Build.Label("TextEspera", boxEspera, "ESPERANDO A TU RIVAL...");
        GameObject boxCuentaAtras = Build.Obj("BoxCuentaAtras", footer);
        Build.Label("TextCuentaAtras", boxCuentaAtras, "¡PIEDRA, PAPEL O TIJERA!");
        string[] botones = { "Piedra", "Papel", "Tijera" };
        for (int i = 0; i < botones.Length; i++)
        {
            GameObject go = Build.Obj("Button" + botones[i], footer);
            go.AddComponent<Image>().sprite = Build.Art("btn_" + botones[i].ToLower());
            PPTScriptBotones boton = go.AddComponent<PPTScriptBotones>();
            boton.valorMano = i;
            go.AddComponent<Button>().onClick.AddPersistentListener(boton, "clickBoton");
        }

        PPTGameManager manager = Build.Manager<PPTGameManager>("GameManager");
        manager.manoUser = manoUser;
        manager.manoRival = manoRival;
        manager.animacionManos = animManos;
        Build.Button("ButtonVolver", canvas, manager, "clickVolver", "Volver");
        Build.Button("ButtonAbandonar", canvas, manager, "clickAbandonarPartida", "Abandonar");

        // Round and match results.
        GameObject info = Build.Obj("InformacionPartida", canvas);
        PPTScriptInformacionPartida panels = info.AddComponent<PPTScriptInformacionPartida>();
        manager.scriptInfoPartida = panels;
        panels.BoxElegir = boxElegir;
        panels.BoxEspera = boxEspera;
        panels.BoxCuentaAtras = boxCuentaAtras;
        panels.panelEmpateRonda = Build.Obj("PanelEmpateRonda", info);
        Build.Label("TextEmpate", panels.panelEmpateRonda, "¡EMPATE!");
        Build.Button("ButtonSiguienteRondaEmpate", panels.panelEmpateRonda, manager, "clickSiguienteRonda", "Siguiente ronda");
        panels.panelFinRonda = Build.Obj("PanelFinRonda", info);
        panels.BoxHasGanadoRonda = Build.Label("BoxHasGanadoRonda", panels.panelFinRonda, "¡HAS GANADO LA RONDA!").gameObject;
        panels.BoxHasPerdidoRonda = Build.Label("BoxHasPerdidoRonda", panels.panelFinRonda, "¡HAS PERDIDO LA RONDA!").gameObject;
        Build.Button("ButtonSiguienteRonda", panels.panelFinRonda, manager, "clickSiguienteRonda", "Siguiente ronda");
        GameObject fin = panels.panelFinJuego = Build.Obj("PanelFinJuego", info);
        panels.textoHasGanado = Build.Label("TextoHasGanado", fin, "¡HAS GANADO\nLA PARTIDA!").gameObject;
        panels.textoHasPerdido = Build.Label("TextoHasPerdido", fin, "¡HAS PERDIDO\nLA PARTIDA!").gameObject;
        foreach (string name in new[] { "ResultadoNombreUser", "ResultadoUser", "ResultadoNombreRival", "ResultadoRival" })
            Build.Label(name, fin);
        Build.Button("ButtonRevancha", fin, manager, "clickRevancha", "Revancha");

        GamePanels(manager, canvas);

        // Real-time leave: Salir leaves, Cancelar only closes the panel (wired to the panel itself).
        manager.panelSalirRealTime = SalirRealTimePanel(manager, canvas, "clickSalir", null);

        // The rival's join and leave notices play their clip on the panel, which hides itself at the end.
        manager.panelNotificaciones = NoticePanel(canvas, PPTNotificacionLength, "finNotificacionFooter");
        manager.panelNotificaciones.AddComponent<PPTScriptAnimation>();
        manager.animacionNotification = manager.panelNotificaciones.GetComponent<Animation>();

        manager.panelCargando = LoadingPanel(canvas);
        manager.panelConectionLost = ConnectionLostPanel(canvas, manager);
    }
}
