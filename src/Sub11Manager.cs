/*
 * Runs the set selection screen. Start shows each of twelve sets' clear progress out of 30.
 * SelectSetBtn records the chosen set and its opening page, then loads Sub2_1. Escape or the back
 * button returns to Main. The options popup is reached through popOption's parent, which carries
 * PopOption.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Sub11Manager : MonoBehaviour
{
    public GameObject[] objList;
    public GameObject popOption;
    public Sprite[] bgList;

    private void Update()
    {
        // Escape closes the options popup if it is open, and only otherwise leaves the scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (popOption.activeInHierarchy)
            {
                popOption.transform.parent.gameObject.GetComponent<PopOption>().CheckBackKey();
                return;
            }
            BackBtnClicked();
        }
    }

    void Start()
    {
        GameObject textObj;
        // objList and bgList must each hold at least twelve entries, and each entry needs IconBg,
        // Icon and Text children.
        for (int i = 0; i < 12; i++)
        {
            objList[i].GetComponent<Transform>().Find("IconBg").gameObject.GetComponent<Image>().sprite = bgList[i];

            Image imgIcon;
            float fFill;
            List<string> aClear = GameManager.Instance.getNormalSetClear(i + 1);
            // Fill is the cleared share of 30: 12 clears give 0.4 and the text 12/30.
            fFill = (float)aClear.Count / 30;

            imgIcon = objList[i].GetComponent<Transform>().Find("Icon").gameObject.GetComponent<Image>();
            imgIcon.sprite = bgList[i];
            imgIcon.fillAmount = fFill;

            textObj = objList[i].GetComponent<Transform>().Find("Text").gameObject;
            textObj.GetComponent<Text>().text = aClear.Count + "/30";
        }
    }


    public void SelectSetBtn(GameObject obj)
    {
        GameManager.Instance.EffectSoundPlay("Btn");

        // The set number is the part after the first underscore in the button's name, so a name
        // ending in _3 selects set 3.
        GameManager.Instance.iSet = int.Parse(obj.name.Split(new char[] { '_' })[1]);

        List<string> aClear = GameManager.Instance.getNormalSetClear(GameManager.Instance.iSet);

        // 단계 구분해서 넘기기
        GameManager.Instance.iNowPage = 1;
        // Collects levels 1 to 30 not yet cleared; if the lowest of them is above 15, the next
        // scene opens on page 2. With 1 to 16 cleared the lowest is 17, giving page 2; with all 30
        // cleared the list is empty and the page stays 1.
        int a, b;
        List<int> aNotClear = new List<int>();
        for (a = 0; a < 30; a++)
        {
            b = aClear.IndexOf((a + 1).ToString());
            if (b == -1)
            {
                aNotClear.Add(a + 1);
            }
        }

        if (aNotClear.Count != 0)
        {
            aNotClear.Sort();
            if (aNotClear[0] > 15)
            {
                GameManager.Instance.iNowPage = 2;
            }
        }

        GameManager.Instance.MoveScene("Sub2_1");
    }

    public void BackBtnClicked()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        GameManager.Instance.MoveScene("Main");
    }

    public void ClickedOptionBtn()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        popOption.transform.parent.gameObject.GetComponent<PopOption>().ShowPop(true);
    }
}
