/*
 * Drives the main menu. It fills five story texts in Korean or English, shows the intro once on
 * first launch, and maps Escape to closing whichever popup is open. The popups are checked in the
 * order option, how-to, intro, then exit. Button handlers play the click sound, then either set
 * GameManager's mode and load a scene, or open and close the exit, option, how-to and intro
 * panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainSceneController : MonoBehaviour {

	public GameObject popEixtObj;
	public GameObject popHowTo;
    public GameObject popOption;
    public GameObject objMain;
    public GameObject popIntro;
    public Text txt1;
    public Text txt2;
    public Text txt3;
    public Text txt4;
    public Text txt5;

    void Start ()
    {
        // Any systemLan other than "Korean" gets the English texts.
        if (GameManager.Instance.systemLan == "Korean")
        {
            txt1.text = "이 세계는 수많은 전쟁과 재난,\n이변이 일어나고 있습니다.";
            txt2.text = "그러면서 시대가 바뀌고\n환경이 바뀌고 세상이 바뀌죠.";
            txt3.text = "하지만 이런 여러 가지 요인들에도 불구하고\n세상은 멸망하지 않고\n새 시대를 열어가며 살아갑니다.";
            txt4.text = "그것은 세상의 균형과 조화를 이루는\n세상의 중심이 있기 때문입니다.";
            txt5.text = "이 이야기는 먼 과거에 세상의 중심이 무너지면서\n세상이 멸망할 수도 있었던 위기로부터\n세상을 구해낸 어느 공주와 기사의 이야기입니다.";
        }
        else
        {
            txt1.text = "The world is experiencing numerous wars,\ndisasters, and extraordinary events.";            
            txt2.text = "It, therefore, has changed the age,\nthe environment, and the world. ";
            txt3.text = "However, despite all these factors,\nthe world has not been destructed\nand opened a new era.";
            txt4.text = "It is because there is the core of the world\nthat balances and harmonizes the world.";
            txt5.text = "This is the story of a princess and a knight\nwho saved the world from the crisis\nthat might have destructed world in the distant\npast due to the core failure.";
        }
        // 최초 실행시 인트로 팝업
        if (PlayerPrefs.GetInt("iIntroPop") == 0)
        {
            // The flag is saved as soon as the intro opens, so it appears only on the first Start;
            // GetInt returns 0 for a key never saved.
            PlayerPrefs.SetInt("iIntroPop", 1);
            objMain.SetActive(false);
            popIntro.SetActive(true);
        }
    }

    void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Only the first open popup in this order handles a key press; with none open, Escape
            // toggles the exit popup.
            if (popOption.activeInHierarchy)
            {
                // The option popup's logic sits on its parent object, as in ClickedOptionBtn.
                popOption.transform.parent.gameObject.GetComponent<PopOption>().CheckBackKey();
            }
            else if(popHowTo.activeInHierarchy)
            {
                popHowTo.GetComponent<CanvasHowTo>().ClickedBtnClose();
            }
            else if(popIntro.activeInHierarchy)
            {
                objMain.SetActive(true);
                popIntro.SetActive(false);
            }
            else
            {
                if (popEixtObj.activeInHierarchy)
                {
                    popEixtObj.SetActive(false);
                }
                else
                {
                    PopExitShow();
                }
            }            
        }
	}

    /// <summary>
    /// Each mode number pairs with a scene: mode 1 loads Sub1_1 here, and mode 2 loads Sub1_2 in
    /// StoryBtnCllick.
    /// </summary>
    public void NoramlBtnCllick()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        GameManager.Instance.iMode = 1;
        GameManager.Instance.MoveScene("Sub1_1");
    }

    public void StoryBtnCllick()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        GameManager.Instance.iMode = 2;
        GameManager.Instance.MoveScene("Sub1_2");
    }

    public void PopExitShow()
    {
        popEixtObj.SetActive(true);
        // The prompt is rewritten on every show, so it follows the current systemLan.
        GameObject obj = popEixtObj.transform.Find("BgImg").gameObject;
        if (GameManager.Instance.systemLan == "Korean")
        {
            obj.transform.Find("Text").GetComponent<Text>().text = "게임을 종료하시겠습니까?";
        }
        else
        {
            obj.transform.Find("Text").GetComponent<Text>().text = "Do you want to quit the game?";
        }
        // The dialog body pops in by scaling from half size to its set scale over 0.2 s.
        iTween.ScaleFrom(obj, new Vector3(0.5f, 0.5f, 1), 0.2f);

        GameManager.Instance.EffectSoundPlay("Btn");
    }

    public void PopExitHide()
    {
        popEixtObj.SetActive(false);
        GameManager.Instance.EffectSoundPlay("Btn");
    }

    public void BtnClickQuitGame()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        GameManager.Instance.GameQuit();
    }

    public void ClickedOptionBtn()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        popOption.transform.parent.gameObject.GetComponent<PopOption>().ShowPop(true);
    }

    public void ClickedBtnHowTo()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        popHowTo.SetActive(true);
        // iniSet runs after SetActive, so the panel is already active when it is set up.
        popHowTo.GetComponent<CanvasHowTo>().iniSet();
    }

    public void ClickedBtnIntro()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        // The menu and the intro are swapped, never shown together; ClickedBtnIntroClose and the
        // Escape path restore the menu.
        objMain.SetActive(false);
        popIntro.SetActive(true);
    }

    public void ClickedBtnIntroClose()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        objMain.SetActive(true);
        popIntro.SetActive(false);
    }
}
