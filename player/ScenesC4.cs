// The connect-four scene: what C4GameManager, C4ScriptColumna, C4ScriptFicha, C4ScriptAnimation, ConfigC4 and
// the shared GameManager use. Columna N and ColumnaFichas N share world x; a disc falls from y 319 in
// ColumnaFichas N onto that column's floor or onto the top disc settled in Columna N (slot y = -314 + 89 row).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Binds the name C4Scene to the C4 builder below; the Register methods of the other scene
    /// files do the same for their own scenes.
    /// </summary>
    static partial void RegisterC4()
    {
        Engine.RegisterScene("C4Scene", C4);
    }

    /// <summary>
    /// Half of the 89-unit row pitch, so a disc's diameter equals one row and a disc resting on
    /// another sits exactly one slot higher (row 1 centres at -314 + 89 = -225).
    /// </summary>
    private const float C4Radio = 44.5f;

    /// <summary>
    /// Builds the scene in one pass: the header, the board with its seven columns, the two disc
    /// templates, then the panels, handing each object the manager needs to one of its fields.
    /// </summary>
    private static void C4()
    {
        GameObject canvas = Build.Obj("Canvas");
        C4GameManager m = Build.Manager<C4GameManager>("GameManager");
        ConfigC4 cfg = canvas.AddComponent<ConfigC4>();

        GameObject cabecera = Build.Obj("Cabecera", canvas);
        Build.Label("NombreUser", cabecera);
        Build.Label("NombreRival", cabecera);
        Build.Label("NameRival", cabecera);
        Build.Picture("ColorUser", cabecera);
        Build.Picture("ColorRival", cabecera);
        // These strings name fields of m, so renaming one of those fields must be matched here;
        // the same holds for each method name passed to Build.Button below.
        Build.Fields(m, cabecera, "imagenMarcadorUser", "imagenMarcadorRival", "marcadorPuntosUser", "marcadorPuntosRival");
        m.imagenMiTurno = Build.Label("imagenMiTurno", cabecera, "TU TURNO").gameObject;
        m.imagenSuTurno = Build.Label("imagenSuTurno", cabecera, "SU TURNO").gameObject;
        // Both turn labels start hidden, so no turn shows until one of them is activated.
        m.imagenMiTurno.SetActive(false);
        m.imagenSuTurno.SetActive(false);
        ConfigPanels(cfg, cabecera, canvas);
        Build.Button("ButtonVolver", cabecera, m, "clickBotonVolver", "Volver");
        Build.Button("ButtonAbandonar", cabecera, m, "clickAbandonarPartida", "Abandonar");

        // The board: the columns take the clicks and hold the settled discs; the discs fall in ColumnaFichas N.
        m.tableroUI = Build.Obj("Tablero", canvas);
        GameObject contenedor = Build.Obj("ContainerFichasColumnas", m.tableroUI);
        // Seven columns, n from 1 to 7; the object names keep n, while numColumna below is
        // zero-based.
        for (int n = 1; n <= 7; n++)
        {
            // Spaces the columns 100 apart around the centre: n 1 gives -300, n 4 gives 0, n 7
            // gives 300.
            float x = -300f + 100f * (n - 1);
            GameObject columna = Build.Obj("Columna" + n, m.tableroUI);
            columna.transform.localPosition = new Vector3(x, 0f, 0f);
            columna.AddComponent<Image>();
            C4ScriptColumna script = columna.AddComponent<C4ScriptColumna>();
            script.numColumna = n - 1;
            // A click on the column's image calls OnClickColumna on that column's own script,
            // whose numColumna tells the columns apart.
            columna.AddComponent<Button>().onClick.AddPersistentListener(script, "OnClickColumna");
            GameObject fichas = Build.Obj("ColumnaFichas" + n, contenedor);
            fichas.transform.localPosition = new Vector3(x, 0f, 0f);
            GameObject suelo = Build.Obj("Suelo", fichas);
            // The floor's top edge meets the bottom of a row-0 disc: its centre is -314 - 44.5 -
            // 10 = -368.5, plus half the 20-unit height gives -358.5, which is -314 - 44.5, so a
            // landed disc centres at -314.
            suelo.transform.localPosition = new Vector3(0f, -314f - C4Radio - 10f, 0f);
            // 80 wide within the 100-unit column spacing, leaving a 20-unit gap between
            // neighbouring floors.
            suelo.AddComponent<BoxCollider2D>().size = new Vector2(80f, 20f);
        }
        m.prefabFichaRoja = C4Ficha("FichaRoja", "fichaRoja");
        m.prefabFichaAzul = C4Ficha("FichaAzul", "fichaAzul");

        m.panelNotificaciones = NoticePanel(canvas, 2f, "finNotificacion");
        m.animacionNotification = m.panelNotificaciones.GetComponent<Animation>();
        m.panelNotificaciones.AddComponent<C4ScriptAnimation>();

        m.panelNoEsTuTurno = Build.Obj("panelNoEsTuTurno", canvas, false);
        m.textoNoEsTuTurno = Build.Label("textoNoEsTuTurno", m.panelNoEsTuTurno);
        Button aceptar = Build.Button("ButtonAceptarNoEsTuTurno", m.panelNoEsTuTurno, m, "clickAceptarNoEsTuTurno", "Aceptar");
        // A second persistent listener deactivates the panel itself, so Aceptar both calls
        // clickAceptarNoEsTuTurno and hides the notice.
        aceptar.onClick.AddPersistentListener(m.panelNoEsTuTurno, "SetActive", false);
        m.panelRivalHaSalido = Build.Obj("panelRivalHaSalido", canvas, false);
        m.textoRivalHaSalido = Build.Label("textoRivalHaSalido", m.panelRivalHaSalido);
        m.panelRivalHaEntrado = Build.Obj("panelRivalHaEntrado", canvas, false);
        m.textoRivalHaEntrado = Build.Label("textoRivalHaEntrado", m.panelRivalHaEntrado);

        m.panelFinRonda = Build.Obj("panelFinRonda", canvas, false);
        Build.Fields(m, m.panelFinRonda, "textoFinRonda", "puntosNombreUser", "puntosNombreRival", "imagenMarcadorPuntosRondaUser",
            "imagenMarcadorPuntosRondaRival", "puntosUser", "puntosRival");
        Build.Button("ButtonSiguienteRonda", m.panelFinRonda, m, "clickSiguienteRonda", "Siguiente ronda");
        // Unlike the panels built around it, this one is built active.
        m.PanelSiguienteRondaExterno = Build.Obj("PanelSiguienteRondaExterno", canvas);
        m.panelSiguienteRonda = Build.Obj("panelSiguienteRonda", canvas, false);
        m.textoSiguienteRonda = Build.Label("textoSiguienteRonda", m.panelSiguienteRonda);

        m.panelFinPartida = Build.Obj("panelFinPartida", canvas, false);
        Build.Fields(m, m.panelFinPartida, "textoFinPartida", "totalPuntosNombreUser", "totalPuntosNombreRival",
            "imagenMarcadorPuntosTotalUser", "imagenMarcadorPuntosTotalRival", "puntuacionTotalUser", "puntuacionTotalRival");
        m.icoCoronaUser = Build.Picture("icoCoronaUser", m.panelFinPartida, "icoCorona").gameObject;
        m.icoCoronaRival = Build.Picture("icoCoronaRival", m.panelFinPartida, "icoCorona").gameObject;
        Build.Button("ButtonRevancha", m.panelFinPartida, m, "clickRevancha", "Revancha");
        // Salir on the end panel calls the same clickBotonVolver as the header's Volver button.
        Build.Button("ButtonSalirFin", m.panelFinPartida, m, "clickBotonVolver", "Salir");

        // The shared game panels: rematch, abandon, the rival's wait, the real-time exit.
        GamePanels(m, canvas);
        m.panelSalirRealTime = SalirRealTimePanel(m, canvas, "clickSalir", "clickCancelar");

        m.panelCargando = LoadingPanel(canvas);
        m.panelConectionLost = ConnectionLostPanel(canvas, m);
    }

    // A disc template: it falls (gravity in UI units, so a drop takes about half a second), bounces and
    // collides as a disc of one slot's height.
    private static Transform C4Ficha(string name, string sprite)
    {
        GameObject ficha = Build.Obj(name);
        ficha.AddComponent<Image>().sprite = Build.Art(sprite);
        Rigidbody2D body = ficha.AddComponent<Rigidbody2D>();
        body.gravityScale = 500f;
        body.bounciness = 0.3f;
        // The radius is C4Radio, the same constant behind the floor offset, so discs come to rest
        // on the floor and on each other at slot centres.
        ficha.AddComponent<CircleCollider2D>().radius = C4Radio;
        ficha.AddComponent<AudioSource>();
        ficha.AddComponent<C4ScriptFicha>();
        // The caller keeps only the Transform of the registered asset as its disc template.
        return Engine.MakeAsset(ficha).transform;
    }
}
