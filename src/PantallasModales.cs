/*
 * Shows and hides modal panels: the rules tooltip, the end-of-game panel with a single result
 * message, and the not-your-turn notice with the rival's name.
 */
using UnityEngine.UI;
using UnityEngine;

public class PantallasModales : MonoBehaviour {

    //Tooltip de ayuda en mesas
    public GameObject reglas;
	//modal informacion de fin de partida
	public GameObject finPartida;
	public GameObject textoGano;
	public GameObject textoPierdo;
	public GameObject textoEmpato;
    public GameObject textoAbandono;

	public GameObject noEsTuTurno;
	public Text nombreNoEsTuTurno;

    public void mostrarReglas()
    {
        reglas.SetActive(true);
    }

    public void ocultarReglas()
    {
        reglas.SetActive(false);
    }

    /// <summary>
    /// Precedence is abandonment, then draw, then win, with loss as the fallback, so gano is
    /// ignored when empato or rivalLeaved is true; exactly one of the four texts stays active when
    /// the panel opens.
    /// </summary>
    public void mostrarFinPartida(bool gano, bool empato, bool rivalLeaved = false)
    {
        if (rivalLeaved)
        {
            textoPierdo.SetActive(false);
            textoGano.SetActive(false);
            textoEmpato.SetActive(false);
            textoAbandono.SetActive(true);
            finPartida.SetActive(true);
        }
        else if (empato)
        {
            textoPierdo.SetActive(false);
            textoGano.SetActive(false);
            textoEmpato.SetActive(true);
            textoAbandono.SetActive(false);
            finPartida.SetActive(true);
        }
        else if (gano)
        {
            textoPierdo.SetActive(false);
            textoGano.SetActive(true);
            textoEmpato.SetActive(false);
            textoAbandono.SetActive(false);
            finPartida.SetActive(true);
        }
        else
        {
            textoPierdo.SetActive(true);
            textoGano.SetActive(false);
            textoEmpato.SetActive(false);
            textoAbandono.SetActive(false);
            finPartida.SetActive(true);
        }
    }

	public void mostrarNoEsTuTurno(string name){
		// The name is upper-cased into the message, so a null name throws before the notice is
		// shown.
		nombreNoEsTuTurno.text = "ES EL TURNO DE " + name.ToUpper ();
		noEsTuTurno.SetActive (true);
	}

    public void ocultarFinPartida()
    {
        finPartida.SetActive(false);
    }
}
