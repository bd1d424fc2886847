/*
 * Slides this object off to the right and hides it after a rightward swipe. Update passes each
 * touch, or the left mouse button when no finger is down, to HandleTouch. A swipe right of more
 * than 2.3 world units starts travel. travel steps the local x out to 790, restores the position
 * saved in Start and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DragInfoGames : MonoBehaviour {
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
        // travel puts the object back here before hiding it, so it reappears in place when enabled
        // again.
        posIni = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

        foreach (Touch touch in Input.touches)
        {
            HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
        }
        // Mouse input counts only without touches and only while the pointer's world y is below
        // -1; a release above that line never reaches Ended, so that swipe is not measured.
        if (Input.touchCount == 0 && Camera.main.ScreenToWorldPoint(Input.mousePosition).y < -1)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The mouse uses finger id 10; HandleTouch ignores the id, so touches and mouse
                // share one start position.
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
                // Only x is compared, in world units: pressing at x=-1 and releasing at x=1.5
                // gives 2.5, above 2.3, so travel starts; leftward swipes give negative values and
                // do nothing.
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
			// Each step adds 50 to local x roughly every 0.0185 s; from x=0 the loop ends after 16
			// steps, at 800.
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
