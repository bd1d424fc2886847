using UnityEngine;

/// <summary>
/// Holds the match panels so other scripts can show or hide them; every field must be assigned in
/// the inspector or Start throws.
/// </summary>
public class PPTScriptInformacionPartida : MonoBehaviour
{
	public GameObject BoxElegir;               			   		// Caja que se visualizara cuando se ha terminado la ronda
	public GameObject BoxEspera;              			   		// La que indicara la espera del turno del oponente.
	public GameObject BoxCuentaAtras;            	   	    		// La que indicara que se va a terminar la ronda.
	public GameObject panelEmpateRonda;      	   		    		// Caja que indica que se ha terminado la ronda en empate.
	public GameObject panelFinRonda;      		    			   	// Caja que indica que se ha terminado la ronda
	
	public GameObject BoxHasGanadoRonda; 
	public GameObject BoxHasPerdidoRonda;
	
	public GameObject panelFinJuego;       						// Caja que indica que se ha terminado el juego.

	public GameObject textoHasGanado;
	public GameObject textoHasPerdido;

	private GameObject anim;

	void Start ()
	{
		Debug.Log("PPTScriptInformacionPartida");

		/* Iniciar los componentes desactivados.
		 */
		BoxEspera.SetActive(false);

		BoxCuentaAtras.SetActive(false);
		panelEmpateRonda.SetActive(false); 

		BoxHasGanadoRonda.SetActive(false);
		BoxHasPerdidoRonda.SetActive(false);
		panelFinRonda.SetActive(false);

		textoHasGanado.SetActive(false);
		textoHasPerdido.SetActive(false);
		panelFinJuego.SetActive(false);
	}

		
	void Update ()
	{
	
	}
}
