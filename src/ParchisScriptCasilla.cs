/*
 * Holds the state of one board square and paints its hover highlight. The flag fields are written
 * only through the setters, while contieneFicha and hayBarreraHecha count the ParchisScriptFicha
 * components in the hierarchy instead of reading those flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParchisScriptCasilla : MonoBehaviour
{
	public int numeroCasilla;
	public bool hayFicha;
	public bool hayBarrera;
	public bool hayBarreraDistintoColor;
	public bool esCasa;
	public bool esFinal;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void setHayFicha (bool b)
	{
		hayFicha = b;
	}

	public void setHayBarrera (bool b)
	{
		hayBarrera = b;
	}

	/// <summary>
	/// Reads the hierarchy rather than hayFicha, so any piece component under the square gives true
	/// even if the setter was never called.
	/// </summary>
	public bool contieneFicha ()
	{
		ParchisScriptFicha[] fichas = GetComponentsInChildren<ParchisScriptFicha> ();
		if (fichas.Length > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// A barrier means exactly two pieces, so three pieces under the square return false.
	/// </summary>
	public bool hayBarreraHecha ()
	{
		ParchisScriptFicha[] fichas = GetComponentsInChildren<ParchisScriptFicha> ();
		if (fichas.Length == 2) {
			return true;
		}
		return false;
	}

	public void resetColorHoverCasilla ()
	{
		Image imagenCasilla = GetComponent<Image> ();
		// Alpha zero leaves the square fully transparent.
		imagenCasilla.color = new Color (255, 255, 255, 0);
	}

	public void setColorHoverCasilla (int numColor)
	{
		Image imagenCasilla = GetComponent<Image> ();
		// The listed squares, plus 76 and 84, swap in a colour-specific sprite: numColor 2 on
		// square 25 loads casilla-hover-2-25, and 76 or 84 load casilla-hover-2-fin. Any other
		// square keeps its sprite and gets a half-transparent tint, red for colour 1 and yellow
		// otherwise.
		if (numeroCasilla == 8 || numeroCasilla == 9 || numeroCasilla == 25 || numeroCasilla == 26 || numeroCasilla == 42 || numeroCasilla == 43 || numeroCasilla == 59 || numeroCasilla == 60) {
			imagenCasilla.color = new Color (255, 255, 255, 255);
			imagenCasilla.sprite = Resources.Load<Sprite> ("Textures/Parchis/casilla-hover-" + numColor + "-" + this.numeroCasilla);
		} else if (numeroCasilla == 76) {
			imagenCasilla.color = new Color (255, 255, 255, 255);
			imagenCasilla.sprite = Resources.Load<Sprite> ("Textures/Parchis/casilla-hover-" + numColor + "-fin");
		} else if (numeroCasilla == 84) {
			imagenCasilla.color = new Color (255, 255, 255, 255);
			imagenCasilla.sprite = Resources.Load<Sprite> ("Textures/Parchis/casilla-hover-" + numColor + "-fin");
		} else if (numColor == 1) {
			imagenCasilla.color = new Color (255, 0, 0, 0.5f);
		} else {
			imagenCasilla.color = new Color (255, 255, 0, 0.5f);
		}
	}
}
