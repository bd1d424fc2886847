/*
 * Slides this object off to the right and hides it after a rightward swipe made inside a
 * horizontal band of the screen. Update passes touches, or the left mouse button when no finger is
 * down, to HandleTouch, which compares press and release x. A swipe right of more than 2.3 world
 * units starts travel. travel steps the local x past 790, restores the position saved in Start and
 * disables the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DragTransform : MonoBehaviour
{
    public float initialTouchPos;
    public float finalTouchPos;
    public float diffTouch;
    private bool _isLerping;
    private Vector3 _startPosition;
    private Vector3 _endPosition;
    private float _timeStartedLerping;
    public float timeTakenDuringLerp = 3f;
    public float distanceToMove=10f;
    Vector3 posIni;

    // Use this for initialization
    void Start()
    {
        // travel restores this position before disabling, so the object returns to its place when
        // re-enabled.
        posIni = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

        foreach (Touch touch in Input.touches)
        {
            HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
        }
        // Mouse input is handled only without touches and only while the pointer's world y lies
        // strictly between 3.9 and 4.9; releasing outside that band skips Ended, so no swipe is
        // measured.
        if (Input.touchCount == 0 && Camera.main.ScreenToWorldPoint(Input.mousePosition).y < 4.9f && Camera.main.ScreenToWorldPoint(Input.mousePosition).y > 3.9f)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Finger id 10 marks the mouse, but HandleTouch does not read the id, so all
                // inputs share one start position.
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Began);
            }
            if (Input.GetMouseButton(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Moved);
            }
            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Ended);
            }
        }

    }

    public void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        switch (touchPhase)
        {
            case TouchPhase.Began:
                Debug.Log("began");
                initialTouchPos = touchPosition.x;
                break;
            case TouchPhase.Moved:
                break;
            case TouchPhase.Ended:                
                _timeStartedLerping = Time.time;
                finalTouchPos = touchPosition.x;
                // The swipe is measured on world x only: press at 0, release at 3 gives 3, above
                // 2.3, so travel starts; a leftward swipe gives a negative value and does nothing.
                diffTouch = finalTouchPos - initialTouchPos;
                Vector3 posFin = transform.position;
                Vector3 posIni = new Vector3(710f, posFin.y, posFin.z);
				if (diffTouch > 2.3)
                {
                    Debug.Log("travel call");
                    StartCoroutine(travel(posFin, posIni));
                }
                Debug.Log("ended");

                break;
        }
    }
    IEnumerator travel(Vector3 pos, Vector3 posEnd)
    {
        Debug.Log("travel function");
        bool end = false;
        pos = transform.localPosition;
        while (end==false)
        {
            posEnd = transform.localPosition;
            posEnd.x = transform.localPosition.x + 50f;
            posEnd.z = 0;
            transform.localPosition = posEnd;
            Debug.Log(transform.localPosition.x);
			// Each step adds 50 to local x about every 0.0185 s; starting at x=100 the loop stops
			// after 14 steps, at 800.
			if(transform.localPosition.x>= 790f){
				end = true;
			}
			yield return new WaitForSeconds(0.0185f);
        }
        Debug.Log("travel function end");
        transform.localPosition = posIni;
        this.gameObject.SetActive(false);
    }
}
