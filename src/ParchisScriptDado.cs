/*
 * Drives one of the two on-screen dice. The first valid click of a turn, while both values are
 * zero, starts a frame animation that animates both dice and ends by asking ParchisGameManager to
 * roll. Later clicks select this die, deselect the other through the manager's
 * scriptDado1/scriptDado2, and recompute which pieces can move. animacionDadoWithSetValue replays
 * a roll with known values, then handles turn changes and queued moves. Both dice share state
 * through the manager, and each reads the other's rodando and valor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ParchisScriptDado : MonoBehaviour
{
	public bool selected = false;
	/// <summary>
	/// While tirado is true, clicks on this die are ignored.
	/// </summary>
	public bool tirado = false;
	public Texture2D[] phases;
	public int valor = 0;
	/// <summary>
	/// Raised when the roll animation starts and cleared on its last step; while either die has it
	/// set, clicks are ignored.
	/// </summary>
	public bool rodando;
	int indexDadoAnim = 0;
	ParchisGameManager gameManager;
	Image imagenBg;
    
	// Use this for initialization
	void Start ()
	{
		gameManager = GameObject.Find ("GameManager").GetComponent<ParchisGameManager> ();
		imagenBg = GetComponent<Image> ();
	}

	// Update is called once per frame
	void Update ()
	{
		// The die is fully opaque only on this player's turn and only while it is unrolled (valor
		// 0) or selected; otherwise both images drop to 0.8 alpha. Index 1 is the face image,
		// because GetComponentsInChildren puts this object's own Image first.
		if (valor == 0 || selected) {
			if (gameManager.isMyTurn) {
				imagenBg.color = new Color (1f, 1f, 1f, 1f);
				imagenBg.GetComponentsInChildren<Image> ()[1].color = new Color (1f, 1f, 1f, 1f);
			} else {
				imagenBg.color = new Color (1f, 1f, 1f, 0.8f);
				imagenBg.GetComponentsInChildren<Image> ()[1].color = new Color (1f, 1f, 1f, 0.8f);
			}
		} else {
			imagenBg.color = new Color (1f, 1f, 1f, 0.8f);
			imagenBg.GetComponentsInChildren<Image> ()[1].color = new Color (1f, 1f, 1f, 0.8f);
		}
	}

	public void clickDados ()
	{
		Debug.Log ("********* Click DADO ----> " + this.name);
		Debug.Log ("*********------------- USER TURN ----> " + gameManager.isMyTurn);
		Debug.Log ("*********------------- BLOQUEADO ----> " + gameManager.bloqueado);
		Debug.Log ("*********------------- REPRODUCE MOV RIVAL ----> " + gameManager.reproduceMovimientoRival);
		Debug.Log ("*********------------- TIRADO ----> " + this.tirado);
		Debug.Log ("*********------------- RODANDO ----> " + this.rodando);

		// Both of these steps run before the checks below, so even an ignored click clears the
		// notification and hides the roll button.
		gameManager.borraNotificacionParchis ();

		gameManager.btnTirarDados.SetActive (false);
		// Clicks are ignored unless it is this player's turn, play is not blocked, no rival move
		// is being replayed, this die is not already rolled and neither die is rolling.
		if (gameManager.isMyTurn && !gameManager.bloqueado && !gameManager.reproduceMovimientoRival && !this.tirado && !gameManager.scriptDado1.rodando && !gameManager.scriptDado2.rodando) {
			// Both values at zero means no roll yet this turn, so the click starts the roll
			// instead of choosing a die.
			if ((gameManager.scriptDado1.valor == 0 && gameManager.scriptDado2.valor == 0) && !rodando) {                    
				rodando = true;
				StartCoroutine (animacionDado ());
			} else {
				gameManager.scriptInfoPartida.stopAnimaciones ();				
				selectDado (true);
				// The two dice stay mutually exclusive: one is at full scale with its dado*Select
				// flag set, the other is shrunk and its flag cleared.
				if (this.name == "Dado1") {
					gameManager.scriptDado2.selectDado (false);
					gameManager.scriptDado1.selectDado (true);
					gameManager.dado1Select = true;
					gameManager.dado2Select = false;
				} else {
					gameManager.scriptDado2.selectDado (true);
					gameManager.scriptDado1.selectDado (false);
					gameManager.dado1Select = false;
					gameManager.dado2Select = true;
				}
				// Movable pieces are recomputed after the selection flags change, then the first
				// one (index 0) is preselected.
				gameManager.resetChipsToMove ();
				gameManager.setChipsThatCanMove ();
				gameManager.revisarFichasSacar ();
				gameManager.resetColorHoverCasillas ();
				// The move button drops to half alpha when no piece can move, and the change
				// button is fully opaque only when there are at least two pieces to cycle through.
				if (gameManager.numChipsToMove > 0) {
					ParchisScriptFicha fichaACambiar = gameManager.chipsToMove [0];
					gameManager.indexSelectedChipToMove = 0;
					fichaACambiar.seleccionarFicha (true);
					gameManager.isThereSelectedChip = true;
					gameManager.btnCambiarFicha.SetActive (true);
					gameManager.btnMoverFicha.SetActive (true);
					gameManager.btnTirarDados.SetActive (false);
					gameManager.btnMoverFicha.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
				} else {
					gameManager.btnMoverFicha.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.5f);
				}
				if (gameManager.numChipsToMove > 1) {
					gameManager.btnCambiarFicha.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
				} else {
					gameManager.btnCambiarFicha.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.5f);
				}
			}
		} else {
			return;
		}
	}

	public void selectDado (bool isSelected)
	{
		selected = isSelected;
		if (isSelected) {
			// The selected die is shown at full size and the other at 80%.
			transform.localScale = new Vector3 (1f, 1f, 1f);
		} else {
			transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
		}
	}

	public void setValor (int v)
	{
		valor = v;
		// v picks the face sprite; for example, 4 loads Textures/Parchis/dado-4.
		Image imagenDado = (Image)this.GetComponentsInChildren<Image> ().GetValue (1);
		imagenDado.sprite = Resources.Load<Sprite> ("Textures/Parchis/dado-" + v);
	}

	public IEnumerator animacionDado ()
	{
		indexDadoAnim = 0;
		// Both dice are blanked to dado-0 and animated, whichever one was clicked.
		Image imagenValorDado = GameObject.Find ("ValorDado1").GetComponent<Image> ();
		imagenValorDado.sprite = Resources.Load<Sprite> ("Textures/Parchis/dado-0");

		imagenValorDado = GameObject.Find ("ValorDado2").GetComponent<Image> ();
		imagenValorDado.sprite = Resources.Load<Sprite> ("Textures/Parchis/dado-0");

		Image imagenDado1 = GameObject.Find ("Dado1").GetComponent<Image> ();
		Image imagenDado2 = GameObject.Find ("Dado2").GetComponent<Image> ();
		indexDadoAnim = 0;     
		// There are fifteen steps, 0.1 s apart. Steps 0 to 13 show dado-anim-0 to dado-anim-13,
		// and step 14 restores the background and calls tirarDados, about 1.4 s after the click.
		while (indexDadoAnim <= 14) {
			if (indexDadoAnim == 14) {
				rodando = false;
				imagenDado1.sprite = Resources.Load<Sprite> ("Textures/Parchis/bg-dado");
				imagenDado2.sprite = Resources.Load<Sprite> ("Textures/Parchis/bg-dado");
				gameManager.tirarDados ();
			} else {
				imagenDado1.sprite = Resources.Load<Sprite> ("Textures/Parchis/dado-anim-" + indexDadoAnim);
				imagenDado2.sprite = Resources.Load<Sprite> ("Textures/Parchis/dado-anim-" + indexDadoAnim);
			}
			// WaitForSeconds uses scaled time, so the scale is forced to 1 around each wait to
			// keep the frames advancing.
			Time.timeScale = 1f;
			yield return new WaitForSeconds (0.1f);
			Time.timeScale = 1f;
			indexDadoAnim = indexDadoAnim + 1;
		}
	}

	/// <summary>
	/// When rivalRefreshDices is set, this runs the same animation and ends in setDicesValues with
	/// the given values; otherwise it only clears the square highlights.
	/// </summary>
	public IEnumerator animacionDadoWithSetValue (int dice1Value, int dice2Value)
	{
		Image imagenValorDado = GameObject.Find ("ValorDado1").GetComponent<Image> ();
		imagenValorDado.sprite = Resources.Load<Sprite> ("Textures/Parchis/dado-0");
		imagenValorDado = GameObject.Find ("ValorDado2").GetComponent<Image> ();
		imagenValorDado.sprite = Resources.Load<Sprite> ("Textures/Parchis/dado-0");
		if (gameManager.rivalRefreshDices) {
			indexDadoAnim = 0;
			Image imagenDado1 = GameObject.Find ("Dado1").GetComponent<Image> ();
			Image imagenDado2 = GameObject.Find ("Dado2").GetComponent<Image> ();
			indexDadoAnim = 0;
			while (indexDadoAnim <= 14) {
				if (indexDadoAnim == 14) {
					rodando = false;
					imagenDado1.sprite = Resources.Load<Sprite> ("Textures/Parchis/bg-dado");
					imagenDado2.sprite = Resources.Load<Sprite> ("Textures/Parchis/bg-dado");
					gameManager.setDicesValues (dice1Value, dice2Value);
				} else {
					imagenDado1.sprite = Resources.Load<Sprite> ("Textures/Parchis/dado-anim-" + indexDadoAnim);
					imagenDado2.sprite = Resources.Load<Sprite> ("Textures/Parchis/dado-anim-" + indexDadoAnim);
				}
				Time.timeScale = 1f;
				yield return new WaitForSeconds (0.1f);
				Time.timeScale = 1f;
				indexDadoAnim = indexDadoAnim + 1;
			}
		} else {
            
			gameManager.resetColorHoverCasillas ();
            
		}
		// The flag is set back to true here, so a false value skips the animation for one call
		// only.
		gameManager.rivalRefreshDices = true;
		// If a turn change is pending, the dice reset after a delay. Otherwise, on this player's
		// turn, the turn passes when heMovidoYo is false.
		if (gameManager.changeTurn) {
			StartCoroutine (gameManager.resetDadosWithDelay ());
		} else {
			if (gameManager.isMyTurn) {
				if (!gameManager.heMovidoYo) {
					gameManager.cambioTurno ();
				}
			}
		}
		// A queued move is replayed only when the flag is set and the queue is non-empty, and only
		// after the turn handling above.
		if (gameManager.hayMovimientoPorEjecutar && gameManager.movimientosPendientes.Size () > 0) {
			gameManager.ejecutarMovimientoPendiente (gameManager.pendentMove, false);
		}
	}
}
