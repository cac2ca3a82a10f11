/*
 * Drives the options popup: four toggle buttons each flip a stored PlayerPrefs flag between 1 and
 * 2 and swap the button's ImageOn and ImageOff children to match. A stored 2 means off and 1 means
 * on. Start brings the buttons in line with the stored values, and BtnClick flips a flag on each
 * press. ShowPop and CheckBackKey open and close the Panel child.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopOption : MonoBehaviour
{
    /// <summary>
    /// Buttons for the iBgm, iEffect, iCheckError and iAutoX flags, in that order; each must have
    /// ImageOn and ImageOff children for Find to succeed.
    /// </summary>
    public GameObject obj_1;
    public GameObject obj_2;
    public GameObject obj_3;
    public GameObject obj_4;

    // Start is called before the first frame update
    void Start()
    {
        // Only a 2 is acted on here; a 1, or an unset key that GetInt reads as 0, leaves the
        // images as they are laid out in the scene.
        if(PlayerPrefs.GetInt("iBgm") == 2)
        {
            obj_1.transform.Find("ImageOn").gameObject.SetActive(false);
            obj_1.transform.Find("ImageOff").gameObject.SetActive(true);
        }

        if (PlayerPrefs.GetInt("iEffect") == 2)
        {
            obj_2.transform.Find("ImageOn").gameObject.SetActive(false);
            obj_2.transform.Find("ImageOff").gameObject.SetActive(true);
        }

        if (PlayerPrefs.GetInt("iCheckError") == 2)
        {
            obj_3.transform.Find("ImageOn").gameObject.SetActive(false);
            obj_3.transform.Find("ImageOff").gameObject.SetActive(true);
        }

        if (PlayerPrefs.GetInt("iAutoX") == 2)
        {
            obj_4.transform.Find("ImageOn").gameObject.SetActive(false);
            obj_4.transform.Find("ImageOff").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name, so the button names in the scene have to match
    /// these strings exactly.
    /// </summary>
    public void BtnClick(GameObject obj)
    {
        GameManager.Instance.EffectSoundPlay("Btn");

        // 팝업 닫기 버튼
        if (obj.name == "ButtonX")
        {
            ShowPop(false);
        }
        else if (obj.name == "CheckBtn_1")
        {
            // Any value other than 1, including an unset key read as 0, takes the else branch and
            // is stored as 1.
            if (PlayerPrefs.GetInt("iBgm") == 1)
            {
                obj.transform.Find("ImageOn").gameObject.SetActive(false);
                obj.transform.Find("ImageOff").gameObject.SetActive(true);
                PlayerPrefs.SetInt("iBgm", 2);
                // Background music is also stopped or started at once; the other three flags only
                // store their value.
                GameManager.Instance.PlayBgSound(false);
            }
            else
            {
                obj.transform.Find("ImageOn").gameObject.SetActive(true);
                obj.transform.Find("ImageOff").gameObject.SetActive(false);
                PlayerPrefs.SetInt("iBgm", 1);
                GameManager.Instance.PlayBgSound(true);
            }
        }
        else if (obj.name == "CheckBtn_2")
        {
            if (PlayerPrefs.GetInt("iEffect") == 1)
            {
                obj.transform.Find("ImageOn").gameObject.SetActive(false);
                obj.transform.Find("ImageOff").gameObject.SetActive(true);
                PlayerPrefs.SetInt("iEffect", 2);
            }
            else
            {
                obj.transform.Find("ImageOn").gameObject.SetActive(true);
                obj.transform.Find("ImageOff").gameObject.SetActive(false);
                PlayerPrefs.SetInt("iEffect", 1);
            }
        }
        else if (obj.name == "CheckBtn_3")
        {
            if (PlayerPrefs.GetInt("iCheckError") == 1)
            {
                obj.transform.Find("ImageOn").gameObject.SetActive(false);
                obj.transform.Find("ImageOff").gameObject.SetActive(true);
                PlayerPrefs.SetInt("iCheckError", 2);
            }
            else
            {
                obj.transform.Find("ImageOn").gameObject.SetActive(true);
                obj.transform.Find("ImageOff").gameObject.SetActive(false);
                PlayerPrefs.SetInt("iCheckError", 1);
            }
            // Changing this flag, in either direction, also clears the saved progress string that
            // StoryList reads to place its save icon.
            PlayerPrefs.SetString("sSaveData", string.Empty);
        }
        else if (obj.name == "CheckBtn_4")
        {
            if (PlayerPrefs.GetInt("iAutoX") == 1)
            {
                obj.transform.Find("ImageOn").gameObject.SetActive(false);
                obj.transform.Find("ImageOff").gameObject.SetActive(true);
                PlayerPrefs.SetInt("iAutoX", 2);
            }
            else
            {
                obj.transform.Find("ImageOn").gameObject.SetActive(true);
                obj.transform.Find("ImageOff").gameObject.SetActive(false);
                PlayerPrefs.SetInt("iAutoX", 1);
            }
        }
    }

    public void ShowPop(bool bShow)
    {
        transform.Find("Panel").gameObject.SetActive(bShow);

        // Closing skips the tween because the panel is already hidden.
        if (!bShow) return;

        GameObject bgImg = gameObject.transform.Find("Panel/BgImg").gameObject;
        // ScaleFrom starts BgImg at half size and grows it back to its current scale over 0.2
        // seconds.
        iTween.ScaleFrom(bgImg, new Vector3(0.5f, 0.5f, 1f), 0.2f);
    }

    public void CheckBackKey()
    {
        // Hides the panel like ShowPop(false), but plays no button sound.
        transform.Find("Panel").gameObject.SetActive(false);
    }
}
