/*
 * Base behaviour for the game-scene settings UI: the sound toggle, the rules panel and the rival
 * status line. The mute state and the texture folder are static, so they carry over between
 * instances and scenes. initConfig applies the stored mute state to AudioListener and to the sound
 * button, and clickBotonSonido flips the state and applies it the same way. refreshInfoRival sets
 * the rival's status sprite and the text and colour of the rival label.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config : MonoBehaviour
{
    public static bool mute;
	public static string carpetaImg = "Main";
    public GameObject botonSonido;
    public GameObject botonAyuda;
    public GameObject panelNormas;
	public Text infoRival;
	public Image statusRival;
	public bool rivalInGame;
	private static Config _cfg;

	void Start()
    {
    }

    public void initConfig()
    {
        if (Config.mute)
        {
            AudioListener.volume = 0;
            Debug.Log("sonido OFF");
            Image imageSonido = botonSonido.GetComponent<Image>();
            // Sprites load from Resources under Textures/<carpetaImg>/, so the folder name must
            // match the asset layout.
            imageSonido.sprite = Resources.Load<Sprite>("Textures/" + Config.carpetaImg + "/sonido-off");

        }
        else
        {
            AudioListener.volume = 1;
            Debug.Log("sonido ON");
            Image imageSonido = botonSonido.GetComponent<Image>();
            imageSonido.sprite = Resources.Load<Sprite>("Textures/" + Config.carpetaImg + "/sonido-on");
        }
    }

    public void clickBotonAyuda()
    {
        Debug.Log("click ayuda");
        panelNormas.SetActive(true);
    }

    public void clickBotonCerrarAyuda()
    {
        Debug.Log("click cerrar ayuda");
        // Restores the default system cursor when the rules panel closes.
        Cursor.SetCursor(null, Vector2.zero, CursorMode.ForceSoftware);
        panelNormas.SetActive(false);
    }

    public void clickBotonSonido()
    {
        Debug.Log("click sonido");
        if (Config.mute)
        {
            Config.mute = false;
            AudioListener.volume = 1;
            Debug.Log("sonido ON");
            Image imageSonido = botonSonido.GetComponent<Image>();
            imageSonido.sprite = Resources.Load<Sprite>("Textures/" + Config.carpetaImg + "/sonido-on");
        }
        else
        {
            Config.mute = true;
            AudioListener.volume = 0;
            Debug.Log("sonido OFF");
            Image imageSonido = botonSonido.GetComponent<Image>();
            imageSonido.sprite = Resources.Load<Sprite>("Textures/" + Config.carpetaImg + "/sonido-off");

        }
    }

	public void refreshInfoRival(bool isconnected, bool inGame){

		rivalInGame = inGame;
		// An online rival shows green when in the game and red when out of it. An offline rival
		// shows red whatever inGame is, although rivalInGame still records that value.
		if(isconnected){
			statusRival.sprite = Resources.Load<Sprite>("Textures/Main/statusRivalOnline");
			if(!inGame){
				infoRival.color = new Color(0.77f,0,0);
				infoRival.text = "Fuera de la partida";
			}else{
				infoRival.color = new Color(0.62f,0.78f,0);
				infoRival.text = "Dentro de la partida";
			}
		}else{
			statusRival.sprite = Resources.Load<Sprite>("Textures/Main/statusRivalOffline");
			infoRival.color = new Color(0.77f,0,0);
			infoRival.text = "Desconectado";
		}
	}
}
