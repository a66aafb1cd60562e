/*
 * Endless horizontal carousel over a ScrollRect that holds screens. When a drag ends past the
 * centre, it moves the edge screen to the other end, both in the hierarchy and in screenObjects.
 * It then shifts the scroll position by one step so the view stays still, and eases the view back
 * to centre (0.5) in Update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class UI_GroupRoom : MonoBehaviour 
{
	public GameObject[] screenObjects;
    private float[] points;
    [Tooltip("how many screens or pages are there within the content (steps)")]
    private float stepSize;
    private ScrollRect scroll;    
	private bool LerpH;
    private float targetH;
    [Tooltip("Snap horizontally")]
    public bool snapInH = true;

    // Use this for initialization
    void Start () 
	{		
		int screens = screenObjects.Length;

        scroll = gameObject.GetComponent<ScrollRect>();
        scroll.inertia = false;
        
		if (screens > 0)
		{
            points = new float[screens];
            // Step between screens in normalized scroll units. With 3 screens it is 0.5, which
            // gives points 0, 0.5 and 1.
            stepSize = 1/(float)(screens-1);
			for (int i=0; i < screens; i++)
			{
                points[i] = i * stepSize;
            }
        }
		else
		{
            points = new float[1];
            points[0] = 0;
        }                
    }
	
	// Update is called once per frame
	void Update () 
	{
		if (LerpH)
		{
            // Always eases toward 0.5, not toward targetH. The view comes back to the middle
            // screen after each rotation.
            scroll.horizontalNormalizedPosition = Mathf.Lerp(scroll.horizontalNormalizedPosition, 0.5f, 100 * scroll.elasticity * Time.deltaTime);
                        
            if (Mathf.Approximately(scroll.horizontalNormalizedPosition, 0.5f))
                LerpH = false;
        }        
	}

	public void DragStart()
    {
    }

    public void DragEnd()
	{
        if(scroll.horizontal && snapInH)
		{	
			// FindNearest only sorts the position into left, centre or right.
			targetH = FindNearest(scroll.horizontalNormalizedPosition);

			// Right of centre: the first screen becomes the last sibling, the array rotates left,
			// and the position moves back by one step to make up for it.
			if(0.5f < targetH)
			{
				//왼쪽으로 움직인다.				
				Debug.Log("go left");

				screenObjects[0].transform.SetAsLastSibling();
				GameObject temp = screenObjects[0];
				for (int i = 0; i < screenObjects.Length-1; i++) {
					screenObjects[i] = screenObjects[i+1];
				}
				screenObjects[screenObjects.Length-1] = temp;
					
				// flat panel center pos = 0.5f
				scroll.horizontalNormalizedPosition = scroll.horizontalNormalizedPosition - stepSize;
			}

			// Left of centre: the last screen becomes the first sibling, the array rotates right,
			// and the position moves forward by one step.
			if(0.5f > targetH)
			{
				//오른쪽으로 움직인다.
				Debug.Log ("go right");

				screenObjects [screenObjects.Length-1].transform.SetAsFirstSibling ();
				GameObject temp = screenObjects[screenObjects.Length-1];
				for (int i = screenObjects.Length-1; i > 0; i--) {
					screenObjects[i] = screenObjects[i-1];
				}
				screenObjects [0] = temp;

				scroll.horizontalNormalizedPosition = scroll.horizontalNormalizedPosition + stepSize;
			}

			LerpH = true;

		}
	}

	public void OnDrag()
	{
		// Dragging cancels the easing so it doesn't fight the user's drag.
		LerpH = false;
	}

    /// <summary>
    /// A dead zone around the centre. 0.3 gives 0.45 (rotate right) and 0.7 gives 0.55 (rotate
    /// left). Anything between 0.45 and 0.55 gives 0.5, which only eases back.
    /// </summary>
    private float FindNearest(float f)
    {
        float returnValue = 0.5f;
        if (f <= 0.45f)
        {
            returnValue = 0.45f;
        }
        else if (f >= 0.55f)
        {
            returnValue = 0.55f;
        }

        return returnValue;
    }


}
