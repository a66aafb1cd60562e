/*
 * Runs the bet-selection popup. On checks the min and max it receives, sets up the slider and
 * timer, and starts at the minimum. Every change from the buttons, AddValue or a slider drag goes
 * through fixValue, which snaps the value to the nearest step inside the range. Off disables the
 * button, stops the countdown and hides the popup after its closing animation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BettingView : MonoBehaviour
{
	public Text m_text10,m_text20,m_text50,m_text100,m_text1000;
    /// <summary>
    /// step stays 0 until On sets it to 10, and fixValue falls back to max while it is 0.
    /// </summary>
    int min, max, step, stepCount;
    public CountDownTimer timerView;
    public Slider betSelect;
    public Text minText;
    public Text maxText;
    public Text betText;
	public Text TitleText;
	public Button betButton;
    public int currentValue { get; set; }


	void Start()
	{
		TitleText.text = Lang.Instance.getValue ("Betting");

        m_text10.text = "10\n" + Lang.Instance.getValue ("Coin");

        m_text20.text = "20\n" + Lang.Instance.getValue ("Coin");

        m_text50.text = "50\n" + Lang.Instance.getValue ("Coin");

        m_text100.text = "100\n" + Lang.Instance.getValue ("Coin");

        m_text1000.text = "1000\n" + Lang.Instance.getValue ("Coin");
	}

    public void startTimer(int time, UnityAction onDone)
    {
        timerView.startCountDown(time, onDone, null);
    }

    public void Off()
    {
        betButton.interactable = false;
        
        timerView.stopCountDown();
        // Deactivation waits for the popup's closing animation. The active check skips it if the
        // object is already hidden.
        this.gameObject.GetComponent<PopupEffAni>().Off(delegate() {
            if(this.gameObject.activeInHierarchy)
                this.gameObject.SetActive(false);
        });
    }

    public void On(int min,int max)
    {
        betButton.interactable = true;
        // A zero limit becomes 100. Example: On(0, 50) gives min 100 and max 50, and the check
        // below then lowers min to 50.
        if (min == 0)
        {
            min = 100;
        }

        if (max == 0)
        {
            max = 100;
        }

        if (min > max)
        {
            min = max;
        }

        this.min = min;
        this.max = max;
        betSelect.minValue = min;
        betSelect.maxValue = max;
        // When min equals max the slider would have no range, so its minimum drops to 0 and Update
        // pins the value at max.
        if (min == max)
            betSelect.minValue = 0;
        step = 10;
        gameObject.SetActive(true);
        minText.text = string.Format("{0:N0}", min);
        maxText.text = string.Format("{0:N0}", max);
        timerView.resetView();
        setBetMin();
    }
    
    public void setBetMin()
    {
        fixValue(min);
    }
    
    public void setBetMax()
    {
        fixValue(max);
    }
    
    void Update()
    {
        // fixValue writes currentValue back into the slider, so a dragged value is snapped once
        // and matches on the next frame.
        if ((int)betSelect.value != currentValue)
        {
            fixValue((int)betSelect.value);
        }
        if (min == max)
        {
            betSelect.value = max;
        }
    }
    public void AddValue(int value)
    {
        fixValue(currentValue + value);
    }
    
    public void fixValue(int value)
    {
        if (step == 0)
        {
            step = max;
        }
        int clampedValue = Mathf.Clamp(value, min, max);
        
        // Example with step 10 and range 100..1000: 123 gives b 120 and c 130 with errors 3 and 7,
        // so it becomes 120. 125 ties at 5 and 5 and goes up to 130.
        int b = clampedValue - (clampedValue % step);
        int c = b + step;
        int berror = clampedValue - b;
        int cerror = c - clampedValue;
        
        int halfvalue = 0;
        
        // 작을때,
        if (berror < cerror)
            halfvalue = b;
        else
            halfvalue = c;
        

        // Rounding up can pass max, so the result is clamped again. For example, with max 1005 the
        // value 1004 rounds to 1010 and ends as 1005.
        currentValue = Mathf.Clamp(halfvalue, min, max);
        
        betSelect.value = currentValue;

		betText.text = string.Format("{0:N0}", currentValue);
    }
}
