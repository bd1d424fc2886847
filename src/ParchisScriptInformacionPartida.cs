/*
 * Shows and hides the red and yellow notice boxes of the board game, plus an end-of-game panel.
 * Start hides every box and end-of-game element, so nothing appears until a caller asks for it.
 * Each animacion method takes a box and either turns this panel and the box on and plays the first
 * active Animation under it, or stops that Animation and hides the box. stopAnimaciones clears
 * every box still showing and then hides the panel itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ParchisScriptInformacionPartida : MonoBehaviour 
{
	public GameObject BoxAnimSacaFichaRoja;

	public GameObject BoxAnimSacaFichaAmarilla;

	public GameObject BoxAnimMataFichaRoja;

	public GameObject BoxAnimMataFichaAmarilla;

	public GameObject BoxAnimMataFichaRojaNoMover;

	public GameObject BoxAnimMataFichaAmarillaNoMover;

	public GameObject BoxAnimCasaRoja;

	public GameObject BoxAnimCasaAmarilla;

	public GameObject BoxAnimCasaNoMoverRoja;

	public GameObject BoxAnimCasaNoMoverAmarilla;

	public GameObject BoxAnimNoMoverRoja;

	public GameObject BoxAnimNoMoverAmarilla;

	public GameObject BoxAnimTresDoblesRoja;

	public GameObject BoxAnimTresDoblesAmarilla;

	public GameObject BoxAnimPierdeTurnoRoja;

	public GameObject BoxAnimPierdeTurnoAmarilla;

	public GameObject BoxAnimRomperBarreraRoja;

	public GameObject BoxAnimRomperBarreraAmarilla;

	public GameObject panelFinJuego;

	public GameObject textoHasGanado;

	public GameObject textoHasPerdido;

	public GameObject avatarFinRojo;

	public GameObject avatarFinAmarillo;

	public GameObject textoPierdeTurnoRoja; 

	public GameObject textoPierdeTurnoAmarilla;

	/// <summary>
	/// Holds the GameObject of the last Animation started; every play branch overwrites it, and no
	/// other code in this class reads it.
	/// </summary>
	GameObject anim;

	// Use this for initialization
	void Start () 
	{
		// Every box and end-of-game element starts hidden, while this panel's own GameObject stays
		// as the scene left it; callers then reveal pieces one at a time.
		BoxAnimSacaFichaRoja.SetActive(false);
		BoxAnimSacaFichaAmarilla.SetActive(false);
		BoxAnimMataFichaRoja.SetActive(false);
		BoxAnimMataFichaAmarilla.SetActive(false);
		BoxAnimMataFichaRojaNoMover.SetActive(false);
		BoxAnimMataFichaAmarillaNoMover.SetActive(false);
		BoxAnimCasaRoja.SetActive(false);
		BoxAnimCasaAmarilla.SetActive(false);
		BoxAnimCasaNoMoverRoja.SetActive(false);
		BoxAnimCasaNoMoverAmarilla.SetActive(false);
		BoxAnimNoMoverRoja.SetActive(false);
		BoxAnimNoMoverAmarilla.SetActive(false);
		BoxAnimTresDoblesRoja.SetActive(false);
		BoxAnimTresDoblesAmarilla.SetActive(false);
		BoxAnimPierdeTurnoRoja.SetActive(false);
		BoxAnimPierdeTurnoAmarilla.SetActive(false);
		BoxAnimRomperBarreraRoja.SetActive(false);
		BoxAnimRomperBarreraAmarilla.SetActive(false);
		textoHasGanado.SetActive(false);
		textoHasPerdido.SetActive(false);
		avatarFinAmarillo.SetActive(false);
		avatarFinRojo.SetActive(false);
		panelFinJuego.SetActive(false);

	}
	
	// Update is called once per frame
	void Update () 
	{
	}


	public void clickBotonRevancha()
	{
		// Reloads the scene with build index 0, so a rematch restarts from that scene rather than
		// resetting this board in place.
		Application.LoadLevel(0);
	}


	public void animacion(bool play,GameObject box)
	{
		if(play == true)
		{
			// The panel is activated first because the lookup below only returns components on
			// objects active in the hierarchy, and a box under an inactive parent would yield
			// nothing.
			gameObject.SetActive(true);
			box.SetActive(true);

			anim  = box.GetComponentInChildren<Animation>().gameObject;
			anim.GetComponent<Animation>().Play ();
		}
		else
		{
			// The stop path passes true so the Animation is found even when the box or this panel
			// is already inactive; without it the lookup could return null and Stop would throw.
			box.GetComponentInChildren<Animation>(true).GetComponent<Animation>().Stop();
			box.SetActive(false);
		}
	}

	public void animacionSacarFicha(bool play,GameObject box)
	{
		if(play == true)
		{
			Debug.Log ("-----SACA FICHA");
			gameObject.SetActive(true);
			box.SetActive(true);
			
			anim  = box.GetComponentInChildren<Animation>().gameObject;
			
			anim.GetComponent<Animation>().Play ();
		}
		else
		{
			box.GetComponentInChildren<Animation>(true).GetComponent<Animation>().Stop();
			box.SetActive(false);
		}
	}

	public void animacionMatarFicha(bool play,GameObject box)
	{
		if(play == true)
		{
			gameObject.SetActive(true);
			box.SetActive(true);
			
			anim  = box.GetComponentInChildren<Animation>().gameObject;
			
			anim.GetComponent<Animation>().Play ();
		}
		else
		{
			box.GetComponentInChildren<Animation>(true).GetComponent<Animation>().Stop();
			box.SetActive(false);
		}
	}

	public void animacionCasa(bool play,GameObject box)
	{
		if(play == true)
		{
			gameObject.SetActive(true);
			box.SetActive(true);
			
			anim  = box.GetComponentInChildren<Animation>().gameObject;
			
			anim.GetComponent<Animation>().Play ();
		}
		else
		{
			box.GetComponentInChildren<Animation>(true).GetComponent<Animation>().Stop();
			box.SetActive(false);
		}
	}
	
	public void animacionNoMover(bool play,GameObject box)
	{
		if(play == true)
		{
			Debug.Log ("{{{{{{{{{{{{{{{{{{{{{{{{{{{{{{{ animacionNoMover }}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}");
			gameObject.SetActive(true);
			box.SetActive(true);
			
			anim  = box.GetComponentInChildren<Animation>().gameObject;
			
			anim.GetComponent<Animation>().Play ();
		}
		else
		{
			box.GetComponentInChildren<Animation>(true).GetComponent<Animation>().Stop();
			box.SetActive(false);
		}
	}

	/// <summary>
	/// Unlike the other variants this only toggles visibility and plays no Animation, so the box
	/// shows whatever state its children are already in.
	/// </summary>
	public void animacionTresDobles(bool play,GameObject box)
	{
		if(play == true)
		{
			gameObject.SetActive(true);
			box.SetActive(true);
		}
		else
		{
			box.SetActive(false);
		}
	}

	public void animacionRomperBarrera(bool play,GameObject box)
	{
		if(play == true)
		{
			gameObject.SetActive(true);
			box.SetActive(true);
			anim  = box.GetComponentInChildren<Animation>().gameObject;
			anim.GetComponent<Animation>().Play ();
		}
		else
		{
			box.GetComponentInChildren<Animation>(true).GetComponent<Animation>().Stop();
			box.SetActive(false);
		}
	}

	public void stopAnimaciones()
	{
		Debug.Log ("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX STOP ANIM");

		// Activating the panel first lets GetComponentsInChildren, which skips inactive objects,
		// reach the boxes still switched on; boxes already hidden are not visited.
		gameObject.SetActive(true);
		
		foreach (Animation aimation in this.GetComponentsInChildren<Animation>()) 
		{
			aimation.Stop ();
			
			// The parent of each Animation is treated as its box, so the whole box is hidden, not
			// just the animated child.
			aimation.transform.parent.gameObject.SetActive(false);
		}
		// The panel stays off until the next animacion call turns it back on.
		gameObject.SetActive(false);
	}

}
