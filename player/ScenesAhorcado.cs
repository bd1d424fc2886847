// The hangman scene: what AhorcadoGameManager, its keyboard keys, its match panel and ConfigAhorcado use.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterAhorcado()
    {
        Engine.RegisterScene("AhorcadoScene", Ahorcado);
    }

    private static void Ahorcado()
    {
        GameObject canvas = Build.Obj("Canvas");
        AhorcadoGameManager m = Build.Manager<AhorcadoGameManager>("GameManager");
        // ConfigAhorcado sits on the canvas itself rather than on an object of its own.
        ConfigAhorcado cfg = canvas.AddComponent<ConfigAhorcado>();

        // printFrase sizes the phrase area from these heights (a 1365 px tall container).
        GameObject contenedor = AhorcadoSized(Build.Obj("PanelContenedor", canvas), 768, 1365);
        // Every sized panel goes through AhorcadoSized, which sets the RectTransform's sizeDelta;
        // the rival bar is 768 by 100.
        GameObject infoRival = AhorcadoSized(Build.Obj("PanelInfoRival", contenedor), 768, 100);
        Build.Label("NameRival", infoRival);
        // ConfigPanels puts the rival's status and info and the sound and rules buttons in this
        // bar, and the rules panel on the canvas.
        ConfigPanels(cfg, infoRival, canvas);
        Build.Button("ButtonVolver", infoRival, m, "clickVolver", "Volver");
        Build.Button("ButtonAbandonar", infoRival, m, "clickAbandonarPartida", "Abandonar");

        // Both gallows: the name background, the base and five parts each, hidden until drawn.
        GameObject marcadores = AhorcadoSized(Build.Obj("Marcadores", contenedor), 768, 300);
        // InfoPartida is a direct child of the canvas, outside the container, and later also holds
        // the match-end panel.
        AhorcadoScriptInformacionPartida info = Build.Obj("InfoPartida", canvas).AddComponent<AhorcadoScriptInformacionPartida>();
        foreach (string who in new[] { "User", "Rival" })
        {
            GameObject marcador = Build.Obj("Marcador" + who, marcadores);
            // For who 'User' this makes bgNombreUser, baseUser, headUser, bodyUser, armLeftUser,
            // armRightUser and legsUser under MarcadorUser. The cast below needs these fields to
            // be GameObjects, so Fields leaves them bare and each gets its Image afterwards.
            Build.Fields(info, marcador, "bgNombre" + who, "base" + who, "head" + who, "body" + who, "armLeft" + who, "armRight" + who, "legs" + who);
            foreach (string part in new[] { "bgNombre", "base", "head", "body", "armLeft", "armRight", "legs" })
                ((GameObject)Build.Get(info, part + who)).AddComponent<Image>();
            Build.Label("Nombre" + who, marcador);
            // The score field is also a GameObject, so its Text is added after Fields creates it.
            Build.Fields(m, marcador, "puntuacion" + who);
            ((GameObject)Build.Get(m, "puntuacion" + who)).AddComponent<Text>();
        }

        Build.Label("TemaFrase", contenedor);
        m.panelFrase = AhorcadoSized(Build.Obj("PanelFrase", contenedor), 668, 500);
        // The letter tile is built with no parent and made an asset. Only its transform is kept,
        // as the template for each phrase letter, with the letraFraseOculta sprite.
        Image tile = Build.Picture("LetraFrase", null, "letraFraseOculta");
        m.prefabLetraFrase = Engine.MakeAsset(tile.gameObject).transform;

        // The keyboard: each key's background holds the key itself, which sends its lower-case letter.
        GameObject teclado = Build.Obj("Teclado", contenedor);
        // There are 27 keys, Ñ included. ToLowerInvariant gives each key its value, so 'Ñ' sends
        // 'ñ', and each key's Button calls its own script rather than the manager.
        foreach (char letra in "ABCDEFGHIJKLMNÑOPQRSTUVWXYZ")
        {
            // The background carries the bgLetra sprite, while the key's own Image has none. So
            // show lists the sprite on BgLetra_X and [button] on Letra_X.
            GameObject fondo = Build.Picture("BgLetra_" + letra, teclado, "bgLetra").gameObject;
            GameObject tecla = Build.Obj("Letra_" + letra, fondo);
            AhorcadoScriptLetraTeclado script = tecla.AddComponent<AhorcadoScriptLetraTeclado>();
            script.valorLetra = char.ToLowerInvariant(letra).ToString();
            tecla.AddComponent<Image>();
            tecla.AddComponent<Button>().onClick.AddPersistentListener(script, "clickLetraTeclado");
        }
        m.botonPasarTurno = Build.Button("botonPasarTurno", contenedor, m, "pasarTurnoRequest").gameObject;

        // Notices that hide themselves when their clip ends.
        m.panelNotificaciones = AhorcadoNotice("panelNotificaciones", canvas, false);
        // This is the Animation that AhorcadoNotice added. The notifications panel is the only
        // notice here whose clip does not play automatically.
        m.animacionNotification = m.panelNotificaciones.GetComponent<Animation>();
        m.panelNoEsTuTurno = AhorcadoNotice("panelNoEsTuTurno", canvas, true);
        m.panelLetraUsada = AhorcadoNotice("panelLetraUsada", canvas, true);

        // The round end, with the solved phrase and the scores.
        m.panelSiguienteRonda = Build.Obj("panelSiguienteRonda", canvas, false);
        GameObject finRonda = Build.Obj("BgFinRonda", m.panelSiguienteRonda);
        finRonda.AddComponent<Animation>().length = 1f;
        // These are five GameObject fields under BgFinRonda. The two result texts get a child Text
        // label, while the phrase and the two scores get an empty Text of their own.
        Build.Fields(m, finRonda, "textoHasGanadoSiguienteRonda", "textoHasPerdidoSiguienteRonda", "fraseResueltaSiguienteRonda", "puntuacionUserSiguienteRonda", "puntuacionRivalSiguienteRonda");
        Build.Label("Text", m.textoHasGanadoSiguienteRonda, "¡Has ganado la ronda!");
        Build.Label("Text", m.textoHasPerdidoSiguienteRonda, "Has perdido la ronda");
        foreach (GameObject go in new[] { m.fraseResueltaSiguienteRonda, m.puntuacionUserSiguienteRonda, m.puntuacionRivalSiguienteRonda })
            go.AddComponent<Text>();
        Build.Button("ButtonSiguienteRonda", finRonda, m, "clickNextRound", "Siguiente ronda");

        // The match end (the code hides InfoPartida at start), with the rematch button.
        m.scriptInfoPartida = info;
        // The match-end panel hangs under the InfoPartida object, not the container, and starts
        // hidden.
        info.panelFinJuego = Build.Obj("panelFinJuego", info.gameObject, false);
        GameObject finJuego = Build.Obj("BgFinJuego", info.panelFinJuego);
        finJuego.AddComponent<Animation>().length = 1f;
        Build.Label("FraseResuelta", finJuego);
        info.textoHasGanado = Build.Label("textoHasGanado", finJuego, "¡Has ganado!").gameObject;
        info.textoHasPerdido = Build.Label("textoHasPerdido", finJuego, "Has perdido").gameObject;
        info.textoRivalDesconectado = Build.Label("textoRivalDesconectado", finJuego, "Tu rival ha abandonado la partida").gameObject;
        m.puntuacionUserFinPartida = Build.Label("puntuacionUserFinPartida", finJuego).gameObject;
        m.puntuacionRivalFinPartida = Build.Label("puntuacionRivalFinPartida", finJuego).gameObject;
        Build.Button("ButtonRevancha", finJuego, m, "clickRevancha", "Revancha");

        // The shared panels come after the scene's own, and the loading panel, built active,
        // covers the scene at start.
        GamePanels(m, canvas);
        m.panelCargando = LoadingPanel(canvas);
        m.panelConectionLost = ConnectionLostPanel(canvas, m);
    }

    private static GameObject AhorcadoSized(GameObject go, float width, float height)
    {
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    // A notice with its text; its clip ends by hiding it (FinAnimacionRivalInGame), played on showing when auto.
    private static GameObject AhorcadoNotice(string name, GameObject parent, bool auto)
    {
        // The notice starts hidden with an empty Text child. Its two-second clip carries one
        // event, finNotificacion, at its end, and FinAnimacionRivalInGame sits on the same panel.
        GameObject panel = Build.Obj(name, parent, false);
        panel.AddComponent<Image>();
        Build.Label("Text", panel);
        panel.AddComponent<FinAnimacionRivalInGame>();
        Animation clip = panel.AddComponent<Animation>();
        clip.playAutomatically = auto;
        clip.length = 2f;
        clip.AddEvent(2f, "finNotificacion");
        return panel;
    }
}
