/*
 * Each call moves the attached Scrollbar by a fifth of its 0 to 1 range; Unity clamps the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollButtons : MonoBehaviour {

    public void mueveDerecha()
    {
        GetComponent<Scrollbar>().value += 0.2f;
    }

    public void mueveIzquierda()
    {
        GetComponent<Scrollbar>().value -= 0.2f;
    }
}
