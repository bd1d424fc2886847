/*
 * Availability flag and move weight for one placement slot; Start resets both, replacing any
 * values set in the Inspector.
 */
using UnityEngine;

public class PosicionEstado : MonoBehaviour {

    public int _ponderationMove;

    public bool _activa = true;
	// Use this for initialization
	void Start () {
        _activa = true;
        _ponderationMove = 0;
    }

    public bool activa
    {
        get { return _activa; }
        set { _activa = value; }
    }

    public int ponderationMove
    {
        get { return _ponderationMove; }
        set { _ponderationMove = value; }
    }
}
