/*
 * Scrolls a vertical stack of menu screens placed fixedScreenHeight (2272) units apart, so
 * content's local y equals the screen's enum index times that height. MoveMenuToScreen jumps there
 * instantly on entry. For intro it parks content below Start, disables scrolling and animates the
 * ground. SnapToPosition classifies the current y into the nearest screen and tweens there with
 * HOTween. MoveByTouch and MoveByScroll keep the intro and footer panels following the content. On
 * intro, scrolling stays off until the first finger down runs CoMoveMenu.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;

using CodeStage.AntiCheat.ObscuredTypes;

public class MenuScrollController : MonoBehaviour 
{
	public GameObject content;
    public tk2dUIScrollableArea scrollArea;
    public GameObject footer;

    public GameObject intro;
    public GameObject vault;

    public Transform groundTop;
    public Transform groundBottom;

    /// <summary>
    /// True only while the intro waits for its first touch; CoMoveMenu clears it so the coroutine
    /// runs once.
    /// </summary>
    bool firstLoad;

    public GameObject swipeArrow;

    /// <summary>
    /// MoveToScreen multiplies the integer value, so Start, Map, GuildMaster and Vault must stay at
    /// 0 to 3; reordering them moves every screen.
    /// </summary>
    public enum CurrentScreen  
    {
        Start,
        Map,
        GuildMaster,
        Vault,
        Empty,
        intro
    };
    CurrentScreen currentScreen;

    int fixedScreenHeight = 2272;

    /// <summary>
    /// Boundaries sit halfway between screens (half height 1136). For example, y 3500 falls in
    /// [3408, 5680) and gives GuildMaster. A y at or below 0, or at or above 7952, gives Empty, and
    /// intro is never returned.
    /// </summary>
    CurrentScreen GetCurrentScreen(float yPos)
    {
        CurrentScreen screen = CurrentScreen.Empty;

        if(yPos > 0 && yPos < fixedScreenHeight/2)
        {
            screen = CurrentScreen.Start;
        }
        else if(yPos >= fixedScreenHeight/2 && yPos < fixedScreenHeight + fixedScreenHeight/2)
        {
            screen = CurrentScreen.Map;
        }
        else if(yPos >= fixedScreenHeight + fixedScreenHeight/2 && yPos < fixedScreenHeight * 2 + fixedScreenHeight/2)
        {
            screen = CurrentScreen.GuildMaster;
        }
        else if(yPos >= fixedScreenHeight * 2 + fixedScreenHeight/2 && yPos < fixedScreenHeight * 3 + fixedScreenHeight/2)
        {
            screen = CurrentScreen.Vault;
        }

        return screen;
    }

    /// <summary>
    /// Places content immediately with no tween. It is called from MainController.Awake with the
    /// stored screen.
    /// </summary>
    public void MoveMenuToScreen(CurrentScreen screenToMoveTo)
    {
        int posY = 0;

        //adjust intro offset for iPhone X
        if(screenToMoveTo != CurrentScreen.intro)
        {
            float adjustedPos = 0;
            if(UIUtility.GetScreenRatio() >= 2)
            {
                adjustedPos = UIUtility.GetScreenOffset();
            }
            // Every screen other than intro puts the intro panel one screen up, plus the screen
            // offset on ratio 2 or taller, and drops the swipe hint.
            intro.transform.localPosition = new Vector3(intro.transform.localPosition.x, fixedScreenHeight + adjustedPos, intro.transform.localPosition.z);
            Destroy(swipeArrow.gameObject);
        }

        switch(screenToMoveTo)
        {
            case CurrentScreen.intro:
                if(!ObscuredPrefs.GetBool("firstIntroDone"))
                {
                    ObscuredPrefs.SetBool("firstIntroDone", true);
                    ObscuredPrefs.Save();
                    LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay());
                }
                // Intro sits one screen below Start; the scroll collider is disabled so nothing
                // scrolls until OnFingerDown.
                posY = -fixedScreenHeight;

                firstLoad = true;
                scrollArea.GetComponent<BoxCollider>().enabled = false;

                //move background
                if(UIUtility.GetScreenHeight() == 1920)
                {
                    // For 1920-high screens, groundTop is lowered 176 and groundBottom starts at
                    // minus half the height (-960). Both then tween over one second to 910 and
                    // -1136.
                    groundTop.transform.localPosition = new Vector3(groundTop.transform.localPosition.x, groundTop.transform.localPosition.y - 176, groundTop.transform.localPosition.z);
                    groundBottom.transform.localPosition = new Vector3(groundBottom.transform.localPosition.x, -UIUtility.GetScreenHeight()/2, groundBottom.transform.localPosition.z);
                    HOTween.To(groundTop, 1.0f, "localPosition", new Vector3(0, 910, 0), false, EaseType.EaseInOutSine, 0);
                    HOTween.To(groundBottom, 1.0f, "localPosition", new Vector3(0, -1136, 0), false, EaseType.EaseInOutSine, 0);
                }
                else if(UIUtility.GetScreenHeight() == 2048)
                {
                    // Same as the 1920 case with a 112 drop, and groundBottom starts at -1024.
                    groundTop.transform.localPosition = new Vector3(groundTop.transform.localPosition.x, groundTop.transform.localPosition.y - 112, groundTop.transform.localPosition.z);
                    groundBottom.transform.localPosition = new Vector3(groundBottom.transform.localPosition.x, -UIUtility.GetScreenHeight()/2, groundBottom.transform.localPosition.z);
                    HOTween.To(groundTop, 1.0f, "localPosition", new Vector3(0, 910, 0), false, EaseType.EaseInOutSine, 0);
                    HOTween.To(groundBottom, 1.0f, "localPosition", new Vector3(0, -1136, 0), false, EaseType.EaseInOutSine, 0);
                }
                else if(UIUtility.GetScreenRatio() >= 2)
                {
                    groundTop.transform.localPosition = new Vector3(groundTop.transform.localPosition.x, groundTop.transform.localPosition.y + UIUtility.GetScreenOffset()/2, groundTop.transform.localPosition.z);
                }

                Resources.UnloadUnusedAssets();
                break;
            case CurrentScreen.Map:
                posY = fixedScreenHeight;
                break;
            case CurrentScreen.GuildMaster:
                posY = fixedScreenHeight * 2;
                break;
            case CurrentScreen.Vault:
                posY = fixedScreenHeight * 3;
                // The footer must sit one screen below so that it lines up with the Vault content.
                footer.transform.localPosition = new Vector3(footer.transform.localPosition.x, -fixedScreenHeight, footer.transform.localPosition.z);
                break;
            default:
                // Start and Empty both land at 0.
                posY = 0;
                break;
        }
        content.transform.localPosition = new Vector3(content.transform.localPosition.x, posY, content.transform.localPosition.z);
    }
        
    /// <summary>
    /// Does nothing for Empty or while content is still tweening, so a snap in progress is not
    /// restarted.
    /// </summary>
    public void SnapToPosition()
    {
        currentScreen = GetCurrentScreen(content.transform.localPosition.y);

        if(currentScreen != CurrentScreen.Empty && !HOTween.IsTweening(content.transform))
        {            
            MoveToScreen(currentScreen);
        }
    }
        
    void MoveToScreen(CurrentScreen screenToMoveTo)
    {        
        // For example, Vault (3) gives 6816 and Map (1) gives 2272.
        float posY = fixedScreenHeight * (int)screenToMoveTo;

        HOTween.To(content.transform, 1.0f, "localPosition", new Vector3(content.transform.localPosition.x, posY, content.transform.localPosition.z), false, EaseType.EaseOutBack, 0);
        // When returning to Start, the intro panel is tweened back to one screen up, undoing any
        // offset left by dragging.
        if((int)screenToMoveTo == 0)
        {
            HOTween.To(intro.transform, 1.0f, "localPosition", new Vector3(intro.transform.localPosition.x, fixedScreenHeight, intro.transform.localPosition.z), false, EaseType.EaseOutBack, 0);
        }
        if(screenToMoveTo == CurrentScreen.Vault)
        {
            HOTween.To(footer.transform, 1.0f, "localPosition", new Vector3(footer.transform.localPosition.x, -fixedScreenHeight, footer.transform.localPosition.z), false, EaseType.EaseOutBack, 0);
        }
    }

    /// <summary>
    /// Uses world positions: intro is kept 2272 above the given y, and the footer is kept
    /// ContentLength minus 182 below it. MoveByScroll is identical.
    /// </summary>
    public void MoveByTouch(float y)
    {
        intro.transform.position = new Vector3(transform.position.x, y + fixedScreenHeight, transform.position.z);
        footer.transform.position = new Vector3(transform.position.x, y - scrollArea.ContentLength + 182, transform.position.z);
    }

    public void MoveByScroll(float y)
    {
        intro.transform.position = new Vector3(transform.position.x, y + fixedScreenHeight, transform.position.z);
        footer.transform.position = new Vector3(transform.position.x, y - scrollArea.ContentLength + 182, transform.position.z);
    }

    /// <summary>
    /// Acts only during the intro wait; later touches are ignored here.
    /// </summary>
    void OnFingerDown(FingerDownEvent e)
    {
        if(firstLoad)
        {
            StartCoroutine(CoMoveMenu());
        }
    }

    IEnumerator CoMoveMenu()
    {
		// The night track is swapped for atmo2 only when it is playing and music is not muted.
		if(AudioController.IsPlaying("atmoNight"))
		{
			if(!AudioController.IsPlaying("atmo2") && AudioController.GetCategoryVolume("Music") != 0)
			{
				AudioController.Play("atmo2").FadeIn(3);
			}

			if(AudioController.IsPlaying("atmoNight") && AudioController.GetCategoryVolume("Music") != 0)
			{
				AudioController.Stop("atmoNight", 3);
			}
		}
		
        Destroy(swipeArrow.gameObject);

        firstLoad = false;

        // Calls the scroll area's own press and release handlers with the swipe flag set between
        // them.
        scrollArea.BackgroundButtonDown();
        scrollArea.isSwipeScrollingInProgress = true;
        scrollArea.BackgroundButtonRelease();
        // The collider comes back only after one second, so touches during the move do not reach
        // the scroll area.
        yield return new WaitForSeconds(1f);

        scrollArea.GetComponent<BoxCollider>().enabled = true;
    }
}
