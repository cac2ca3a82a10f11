/*
 * Sets up the result screen on Start from GameManager state. On success it shows the puzzle image
 * and a title, plays the ending particles and shows an interstitial ad. The title is the stage's
 * Korean or English name in mode 1, or otherwise the stage with a row and column section position.
 * On failure it swaps the success panel for the failure panel. The banner ad is hidden on entry
 * and shown again by either leaving button, and Update maps Escape to the list button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEndController : MonoBehaviour {

    public GameObject objSuc;
    public GameObject objFail;
    public GameObject obOk;
    public ParticleSystem partiEnding;
    GameObject objEffect;

    void Start () {
        GameManager.Instance.adMob.HideBannerAd();

        if (GameManager.Instance.bGameSuc == true)
        {
            Image imgDot = objSuc.transform.Find("DotImg").GetComponent<Image>();
            objEffect = objSuc.transform.Find("SucEffectMask").Find("Effect").gameObject;

            // Both rect sides use texGame.width, so the sprite is a square taken from the
            // texture's bottom-left corner, with its pivot at that corner.
            imgDot.sprite = Sprite.Create(GameManager.Instance.texGame, new Rect(0, 0, GameManager.Instance.texGame.width, GameManager.Instance.texGame.width), new Vector2(0, 0));

            if (GameManager.Instance.iMode == 1)
            {
                // Only mode 1 forces the dot image fully opaque; other modes keep the image's
                // existing alpha.
                Color c = imgDot.color;
                c.a = 1f;
                imgDot.color = c;

                string sSubject;
                if (GameManager.Instance.systemLan == "Korean")
                {
                    sSubject = GameManager.Instance.nDataList[GameManager.Instance.iSet][GameManager.Instance.iStage].sKor;
                }
                else
                {
                    sSubject = GameManager.Instance.nDataList[GameManager.Instance.iSet][GameManager.Instance.iStage].sEng;
                }

                objSuc.transform.Find("Subject").GetComponent<Text>().text = sSubject;
            }
            else
            {
                objSuc.transform.Find("DotImgBg").gameObject.SetActive(true);

                int iW = GameManager.Instance.sDataList[GameManager.Instance.iChap][GameManager.Instance.iStage].iW;
                int iPer = GameManager.Instance.sDataList[GameManager.Instance.iChap][GameManager.Instance.iStage].iSize;
                // Sections per row. With iW 20 and iSize 5, iSplit is 4, so section 6 is shown as
                // [2, 2].
                int iSplit = iW / iPer;

                // Converts the 1-based iSection into a 1-based row and column, filling each row
                // left to right.
                int iRow = (GameManager.Instance.iSection - 1) / iSplit + 1;
                int iCol = (GameManager.Instance.iSection - 1) % iSplit + 1;

                objSuc.transform.Find("Subject").GetComponent<Text>().text = "Stage " + GameManager.Instance.iStage + " - [" + iRow + ", " + iCol + "]";
            }

            partiEnding.Play();
            GameManager.Instance.adMob.ShowInterstitialAd();


        }
        else
        {
            objSuc.SetActive(false);
            objFail.SetActive(true);
        }
    }
	
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
                        
            BtnClickList();

            return;
        }

        // objEffect is assigned only on success, so this guard keeps a failed result from touching
        // it; the effect then turns 90 degrees per second.
        if (GameManager.Instance.bGameSuc == false) { return; }

        objEffect.transform.Rotate(Vector3.back * Time.deltaTime * 90f);
    }

    public void BtnClickRetry()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        GameManager.Instance.MoveScene("Game");
        GameManager.Instance.adMob.ShowBannerAd();
    }

    public void BtnClickList()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        
        // Mode 1 returns to "Sub2_1"; any other mode returns to "Sub2_2".
        if (GameManager.Instance.iMode == 1)
        {
            GameManager.Instance.MoveScene("Sub2_1");
        }
        else
        {
            GameManager.Instance.MoveScene("Sub2_2");
        }
        GameManager.Instance.adMob.ShowBannerAd();
    }
}
