/*
 * When a collider tagged FichaJugada enters this trigger, the PosicionEstado on this object is
 * marked inactive.
 */
using UnityEngine;

public class NextMovePonderation : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "FichaJugada")
        {
            transform.GetComponent<PosicionEstado>().activa = false;
        }
    }
}
