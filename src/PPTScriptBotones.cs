using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One rock-paper-scissors choice button; valorMano is the hand value it reports, and -1 means none
/// was set in the inspector.
/// </summary>
public class PPTScriptBotones : MonoBehaviour {

	public int valorMano = -1;				/*Valor del tipo de mano que tiene el boton. */
	private PPTGameManager gameManager;		/*Script principal del juego.*/
	void Start ()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<PPTGameManager>();
	}
		
	void Update () {
	
	}

	/* Cuando el jugador del turno asigna una mano, el boton elegido tiene que cambiar su sprite a uno que indique que le trae a mano que ha escogido.
	 */
	public void selectBoton()
	{
		Image img = this.GetComponent<Image>();
		img.sprite = Resources.Load<Sprite>("Textures/PPT/" + img.sprite.name + "_on");
	}


	public void clickBoton()
	{
		// bloqueado makes the first click final: later clicks do nothing until the game manager
		// clears it.
		if(!gameManager.bloqueado)
		{
			gameManager.manoSeleccionada = valorMano;
			gameManager.bloqueado = true;

			Image i = this.GetComponent<Image>();
			// The sprite name gains "_on" each time, so a second load on the same button would
			// look for a name ending "_on_on".
			i.sprite = Resources.Load<Sprite>("Textures/PPT/" + i.sprite.name + "_on");
			
			gameManager.scriptInfoPartida.BoxElegir.SetActive(false);
			gameManager.scriptInfoPartida.BoxEspera.SetActive(true);
			
			
			// The move is sent now only if enviarMov is set; otherwise the choice is just stored
			// in manoSeleccionada.
			if(gameManager.enviarMov)
			{
				gameManager.enviarMovimiento();
			}
			
		}
	}
}
