/*
 * Watches 2D trigger contacts with objects tagged "NextMove_Nivel1". On entry, and again on every
 * physics step the contact lasts, it zooms the board out through DominoManager when a zoom-out is
 * allowed. Otherwise it marks that object's PosicionEstado as inactive. Leaving the trigger always
 * sets it active again.
 */
using UnityEngine;

public class ColisionadorTablero : MonoBehaviour {
    
    void OnTriggerEnter2D(Collider2D other){
        Debug.Log (" -- COLISIONA con borde de tablero!!! ");

        if (other.tag == "NextMove_Nivel1")
        {
            if (DominoManager.manager.sePuedeAlejar())
                DominoManager.manager.alejarTablero(true);
            else
                other.GetComponent<PosicionEstado>().activa = false;
        }
    }

    /// <summary>
    /// Repeats the entry check while the overlap lasts, so a later change in sePuedeAlejar is acted
    /// on without a fresh entry.
    /// </summary>
    void OnTriggerStay2D(Collider2D other) {
        if (other.tag == "NextMove_Nivel1")
        {
            if (DominoManager.manager.sePuedeAlejar())
                DominoManager.manager.alejarTablero(true);
            else
                other.GetComponent<PosicionEstado>().activa = false;
        }
    }

    void OnTriggerExit2D(Collider2D other){    
        if (other.tag == "NextMove_Nivel1")
        {
            other.GetComponent<PosicionEstado>().activa = true;
        }
    }
}
