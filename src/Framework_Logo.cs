/*
 * Shows the logo splash: it fades the Canvas/Logo image from clear to white over 1 s, holds it for
 * 2 s, fades it back over 1 s and then calls GameManager.ToTitle. A small state machine in Update
 * moves through In, Wait and Out, and finishes in None.
 */
using UnityEngine;
using UnityEngine.UI;

public class Framework_Logo : MonoBehaviour {

	enum FadeEvent {
		None,
		In,
		Wait,
		Out
	}
	
	FadeEvent m_fadeEvent;
	float m_fadeDuration = 1f;
	float m_waitDuration = 2f;
	float m_elapsedFadeTime;
    float m_elapsedWaitTime;
	Image m_imgLogo;

    void Awake() {
        // Needs a root object named Canvas with a child named Logo that has an Image, or Awake
        // throws.
        m_imgLogo = GameObject.Find("Canvas").transform.Find("Logo").GetComponent<Image>();
       GameManager.Instance.Init();
        GameManager.Instance.StartScene();
    }


    void Start()
    {
        m_imgLogo.color = Color.clear;
        m_fadeEvent = FadeEvent.In;
    }
    
    void Update () {
		float deltaTime = Time.deltaTime;

		switch (m_fadeEvent) {
		case FadeEvent.In :
			m_elapsedFadeTime += deltaTime;
			float t = m_elapsedFadeTime / m_fadeDuration;
			// Color.Lerp clamps t, so a frame that overshoots the duration still lands on pure
			// white.
			m_imgLogo.color = Color.Lerp(Color.clear,Color.white,t);
			if(m_elapsedFadeTime >= m_fadeDuration) {
				m_elapsedFadeTime = 0f;
				m_fadeEvent = FadeEvent.Wait;
			}
			break;
		case FadeEvent.Wait :
                m_elapsedWaitTime += deltaTime;
                if (m_elapsedWaitTime >= m_waitDuration)
                {
                    m_elapsedWaitTime = 0f;
                    m_fadeEvent = FadeEvent.Out;
                }
            break;
		case FadeEvent.Out:
			m_elapsedFadeTime += deltaTime;
			float t2 = m_elapsedFadeTime / m_fadeDuration;
			
			m_imgLogo.color = Color.Lerp(Color.white,Color.clear,t2);
			
			if(m_elapsedFadeTime >= m_fadeDuration) {
				m_elapsedFadeTime = 0f;
				m_fadeEvent = FadeEvent.None;
				    // The state has already been set to None, which no case handles, so ToTitle
				    // runs only once.
				    GameManager.Instance.ToTitle();
            }
			break;
		}	
	}
}
