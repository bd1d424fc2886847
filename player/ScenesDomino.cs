// The domino scene: what DominoManager, Ficha, DominoScriptAnimation, DragTransform, DragInfoGames, the
// colliders, ConfigDomino and the shared GameManager use. UI units: a tile is 40 x 80, upright, valorUp on top.
// Its anchors hold the centre and turn of the tile laid next: nextSingleUp straight on, nextSingleLeft/Right
// turned at its top, nextDouble crosswise, nextDoubleLeft/Right off its sides, nextRearSingleUp behind it. Its
// nextMoveColisions (shown on end tiles) holds a trigger slot where each default anchor would lay a tile; the
// board edges stop the slots: the first touch zooms out, later ones block the slot so the chain turns.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterDomino()
    {
        Engine.RegisterScene("DominoScene", Domino);
    }

    private static void Domino()
    {
        Build.Obj("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        GameObject canvas = Build.Obj("Canvas");
        DominoManager m = Build.Manager<DominoManager>("GameManager");
        ConfigDomino cfg = canvas.AddComponent<ConfigDomino>();
        DominoFicha();

        GameObject cabecera = Build.Obj("Cabecera", canvas);
        Build.Label("NameRival", cabecera);
        Build.Fields(m, cabecera, "jugadorPropioName", "marcadorUser", "jugadorRivalName", "marcadorRival");
        m.marcadorUser.AddComponent<Text>().text = "0";
        m.marcadorRival.AddComponent<Text>().text = "0";
        m.panelTurnoPropio = Build.Label("panelTurnoPropio", cabecera, "TU TURNO").gameObject;
        m.panelTurnoRival = Build.Label("panelTurnoRival", cabecera, "SU TURNO").gameObject;
        m.panelTurnoPropio.SetActive(false);
        m.panelTurnoRival.SetActive(false);
        ConfigPanels(cfg, cabecera, canvas);
        Build.Button("ButtonVolver", cabecera, m, "clickBotonVolver", "Volver");
        Build.Button("ButtonAbandonar", cabecera, m, "clickAbandonarPartida", "Abandonar");

        // The board at the centre, its four edges beside it (they do not zoom with it), the hands and the boneyard outside.
        GameObject tapete = Build.Obj("Tapete", canvas);
        m.panelFichasJugadas = Build.Obj("panelFichasJugadas", tapete);
        m.colliderTop = DominoBorde("colliderTop", tapete, 0f, 330f, 760f, 20f);
        m.colliderRight = DominoBorde("colliderRight", tapete, 370f, 0f, 20f, 640f);
        m.colliderBottom = DominoBorde("colliderBottom", tapete, 0f, -330f, 760f, 20f);
        m.colliderLeft = DominoBorde("colliderLeft", tapete, -370f, 0f, 20f, 640f);
        m.panelFichasRival = Build.Obj("panelFichasRival", canvas);
        m.panelFichasRival.transform.localPosition = new Vector3(0f, 460f, 0f);
        m.panelFichasPropias = Build.Obj("panelFichasPropias", canvas);
        m.panelFichasPropias.transform.localPosition = new Vector3(0f, -460f, 0f);
        m.panelFichasMonton = Build.Obj("panelFichasMonton", canvas);
        m.panelFichasMonton.transform.localPosition = new Vector3(0f, -390f, 0f);
        m.numFichasMonton = Build.Label("numFichasMonton", m.panelFichasMonton, "0");
        m.avisoRobarFicha = Build.Label("avisoRobarFicha", m.panelFichasMonton, "Roba una ficha del monton").gameObject;
        m.avisoRobarFicha.SetActive(false);
        for (int i = 0; i < 14; i++) m.fichasMonton[i] = Build.Obj("fichaMonton" + i, m.panelFichasMonton);

        m.finRondaPanel = Build.Obj("finRondaPanel", canvas, false);
        Build.Label("TextFinRonda", m.finRondaPanel, "Fin de la ronda");
        Build.Fields(m, m.finRondaPanel, "finRondaPuntosUser", "finRondaPuntosRival");
        m.finRondaPuntosUser.AddComponent<Text>();
        m.finRondaPuntosRival.AddComponent<Text>();
        Build.Button("ButtonSiguienteRonda", m.finRondaPanel, m, "siguienteRonda", "Siguiente ronda");

        m.pantallasModales = Build.Obj("pantallasModales", canvas);
        PantallasModales modales = m.pantallasModales.AddComponent<PantallasModales>();
        modales.finPartida = Build.Obj("finPartida", m.pantallasModales, false);
        modales.textoGano = Build.Label("textoGano", modales.finPartida, "¡Has ganado!").gameObject;
        modales.textoPierdo = Build.Label("textoPierdo", modales.finPartida, "Has perdido").gameObject;
        modales.textoEmpato = Build.Label("textoEmpato", modales.finPartida, "Empate").gameObject;
        modales.textoAbandono = Build.Label("textoAbandono", modales.finPartida, "Tu rival ha abandonado").gameObject;
        Build.Button("ButtonRevancha", modales.finPartida, m, "clickRevancha", "Revancha");
        Build.Button("ButtonSalirFin", modales.finPartida, m, "clickSalir", "Salir");

        // The shared game panels: rematch, abandon, the rival's wait (it swipes away).
        GamePanels(m, canvas);
        m.PanelInfoRIG.AddComponent<DragInfoGames>();

        // The rival's presence notice: it fades out at the end of its clip, or swipes away.
        m.panelNotificaciones = NoticePanel(canvas, 2f, "finNotificacion");
        m.animacionNotification = m.panelNotificaciones.GetComponent<Animation>();
        m.panelNotificaciones.AddComponent<DominoScriptAnimation>();
        m.panelNotificaciones.AddComponent<DragTransform>();

        m.panelCargando = LoadingPanel(canvas);
        m.panelConectionLost = ConnectionLostPanel(canvas, m);
    }

    private static BoxCollider2D DominoBorde(string name, GameObject parent, float x, float y, float width, float height)
    {
        GameObject borde = Build.Obj(name, parent);
        borde.transform.localPosition = new Vector3(x, y, 0f);
        BoxCollider2D box = borde.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        borde.AddComponent<ColisionadorTablero>();
        return box;
    }

    // The tile template, registered as Resources/Prefabs/Ficha: its face sprites are puntos0..6 (puntos0 is also the back).
    private static void DominoFicha()
    {
        GameObject go = Build.Obj("Ficha");
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        go.AddComponent<CanvasGroup>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(40f, 80f);
        go.AddComponent<ColisionadorFicha>();
        Ficha ficha = go.AddComponent<Ficha>();
        ficha.imagenUp = Build.Picture("imagenUp", go);
        ficha.imagenUp.transform.localPosition = new Vector3(0f, 20f, 0f);
        ficha.separador = Build.Picture("separador", go, "separador");
        ficha.imagenDown = Build.Picture("imagenDown", go);
        ficha.imagenDown.transform.localPosition = new Vector3(0f, -20f, 0f);
        ficha.flechaJugable = Build.Picture("flechaJugable", go, "flechaJugable");
        ficha.flechaJugable.enabled = false;
        ficha.fichas = new Sprite[7];
        for (int i = 0; i < 7; i++) ficha.fichas[i] = Build.Art("puntos" + i);
        ficha.nextMoveColisions = Build.Obj("nextMoveColisions", go, false);
        DominoAncla(go, ficha.nextMoveColisions, "nextSingleUp", 0f, 80f, 0f);
        DominoAncla(go, null, "nextSingleLeft", -60f, 20f, 90f);
        DominoAncla(go, null, "nextSingleRight", 60f, 20f, -90f);
        DominoAncla(go, ficha.nextMoveColisions, "nextDouble", 0f, 60f, 90f);
        DominoAncla(go, ficha.nextMoveColisions, "nextDoubleLeft", -60f, 0f, 90f);
        DominoAncla(go, ficha.nextMoveColisions, "nextDoubleRight", 60f, 0f, -90f);
        DominoAncla(go, null, "nextRearSingleUp", 0f, -80f, 180f);
        Engine.MakeAsset(go, "Prefabs/Ficha");
    }

    // An anchor, and where slots is given, a slot a little smaller than a tile at the same place.
    private static void DominoAncla(GameObject ficha, GameObject slots, string name, float x, float y, float turn)
    {
        foreach (GameObject parent in new[] { ficha, slots })
        {
            if (parent == null) continue;
            GameObject go = Build.Obj(name, parent);
            go.transform.localPosition = new Vector3(x, y, 0f);
            go.transform.localRotation = Quaternion.Euler(0f, 0f, turn);
            if (parent == ficha) continue;
            go.tag = "NextMove_Nivel1";
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(36f, 76f);
            box.isTrigger = true;
            go.AddComponent<NextMovePonderation>();
            go.AddComponent<PosicionEstado>();
        }
    }
}
