using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the hand a player chose, on the side given by lado.
/// </summary>
public class PPTScriptMano : MonoBehaviour {

	private PPTGameManager gameManager;		/*Script principal del juego.*/
	void Start ()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<PPTGameManager>();
	}
		
	void Update () {
	
	}

	/* Cuando uno de los jugadores indica que tipo de mano ha elegido se tiene que 
	 * mostrar la imagen en el centro de la pantalla del tipo de mano que se
	 * ha asignado.
	 */
	public void setMano(int valorMano, string lado)
	{
		Image im = this.GetComponent<Image>();
		string nombreMano = string.Empty;

		// Only 0, 1 and 2 are mapped; any other value leaves nombreMano empty and the path becomes
		// "mano__" plus the side, which may load no sprite.
		switch (valorMano) {
		case (int)PPTGameManager.tipoMano.piedra:
			Debug.Log("PIEDRA");
			nombreMano = "piedra";
			break;
		case (int)PPTGameManager.tipoMano.papel:
			Debug.Log("PAPEL");
			nombreMano = "papel";
			break;
		case (int)PPTGameManager.tipoMano.tijera:
			Debug.Log("TIJERA");
			nombreMano = "tijera";
			break;		
		default:
			break;
		}

		im.sprite = Resources.Load<Sprite>("Textures/PPT/mano_"+ nombreMano +"_"+lado);
	}
}
