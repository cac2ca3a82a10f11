/*
 * Drives the four-chapter selection screen. Awake reads saved story progress from PlayerPrefs and
 * fills each chapter panel with its title, its stage count and a fill bar. SelectSetBtn turns a
 * pressed panel into GameManager.iChap and iStage and loads the story scene, or shows an alert if
 * the chapter is still locked. Update maps the Escape key onto whichever popup is open, or onto
 * the back button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Sub12Manager : MonoBehaviour
{
	public GameObject popOption;
	public GameObject alertPop;
	public GameObject[] objList;

	private void Awake(){
		GameObject goSub, goChap, goLeft;
		Image img;

		// iChap is the chapter in progress, one past the finished count: with iStoryEnd 2,
		// chapters 1 and 2 show as full and chapter 3 shows as current.
		int iChap = PlayerPrefs.GetInt("iStoryEnd")+1;
		// i is the chapter number, from 1 to 4. Panels and titles are looked up at i-1, but
		// sDataList is looked up at i, so objList needs at least four panels.
		for(int i = 1 ; i < 5 ; i++) {
			img = objList[i-1].GetComponent<Transform>().Find("ChapBg2").gameObject.GetComponent<Image>();
			goSub = objList[i-1].GetComponent<Transform>().Find("Subject").gameObject;
			goChap = objList[i-1].GetComponent<Transform>().Find("ChapNum").gameObject;
			goLeft = objList[i-1].GetComponent<Transform>().Find("LeftNum").gameObject;
			goChap.GetComponent<Text>().text = "CHAPTER " + i;
			goSub.GetComponent<Text>().text = GameManager.Instance.dicChapterTitle[GameManager.Instance.systemLan][i-1];
			Color myColor;
			float fTotalStage = GameManager.Instance.sDataList[i].Count;

			if(iChap > i) {
				img.fillAmount = 1.0f;
				myColor = goChap.GetComponent<Text>().color;
				goChap.GetComponent<Text>().color = new Color(myColor.r, myColor.g, myColor.b, 0.8f);
				goSub.GetComponent<Text>().color = new Color(myColor.r, myColor.g, myColor.b, 0.8f);
				goLeft.GetComponent<Text>().color = new Color(myColor.r, myColor.g, myColor.b, 0.8f);
				goLeft.GetComponent<Text>().text = fTotalStage + "/" + fTotalStage;
			}else if(iChap == i) {
				// fTotalStage is a float, so this division gives a fraction. For example, saved
				// stage 4 out of 10 stages gives a fill of 0.3 and the label "3/10".
				img.fillAmount = (PlayerPrefs.GetInt("iStoryStage")-1) / fTotalStage;
				myColor = goChap.GetComponent<Text>().color;
				goChap.GetComponent<Text>().color = new Color(myColor.r, myColor.g, myColor.b, 0.8f);
				goSub.GetComponent<Text>().color = new Color(myColor.r, myColor.g, myColor.b, 0.8f);
				goLeft.GetComponent<Text>().color = new Color(myColor.r, myColor.g, myColor.b, 0.8f);
				goLeft.GetComponent<Text>().text = (PlayerPrefs.GetInt("iStoryStage")-1) + "/" + fTotalStage;
			}else {
				// Locked chapters are drawn at alpha 0.3, against 0.8 for finished and current
				// chapters.
				img.fillAmount = 0.0f;
				myColor = goChap.GetComponent<Text>().color;
				goChap.GetComponent<Text>().color = new Color(myColor.r, myColor.g, myColor.b, 0.3f);
				goSub.GetComponent<Text>().color = new Color(myColor.r, myColor.g, myColor.b, 0.3f);
				goLeft.GetComponent<Text>().color = new Color(myColor.r, myColor.g, myColor.b, 0.3f);
				goLeft.GetComponent<Text>().text = "0/" + fTotalStage;
			}
		}
	}

	private void Update() {
		// Escape closes only the topmost layer: the options popup first, through PopOption, then
		// the alert; with neither open it goes back to Main.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(popOption.activeInHierarchy) {
				popOption.transform.parent.gameObject.GetComponent<PopOption>().CheckBackKey();
			}else if(alertPop.activeInHierarchy) {
				alertPop.SetActive(false);
			}else {
				BackBtnClicked();
			}
		}
	}
	
	public void BackBtnClicked() {
		GameManager.Instance.EffectSoundPlay("Btn");
		GameManager.Instance.MoveScene("Main");
	}

	public void ClickedOptionBtn() {
		GameManager.Instance.EffectSoundPlay("Btn");
		popOption.transform.parent.gameObject.GetComponent<PopOption>().ShowPop(true);
	}

	public void ClickedBtnAlert1() {
		GameManager.Instance.EffectSoundPlay("Btn");
		alertPop.SetActive(false);
	}

	public void SelectSetBtn(GameObject obj) {
		GameManager.Instance.EffectSoundPlay("Btn");
		// The panel name must carry the chapter number after its first underscore, for example
		// "Set_3" gives 3. int.Parse throws if that part is missing or not a number.
		GameManager.Instance.iChap = int.Parse(obj.name.Split('_')[1]);

		int iChap = PlayerPrefs.GetInt("iStoryEnd")+1;
		// Finished chapters reopen at stage 1. The current chapter resumes at the saved stage, and
		// a stored 0 is replaced with 1 and written back.
		if(GameManager.Instance.iChap < iChap) {
			GameManager.Instance.iStage = 1;
		}else if(GameManager.Instance.iChap == iChap) {
			GameManager.Instance.iStage = PlayerPrefs.GetInt("iStoryStage");
			if(GameManager.Instance.iStage == 0){
				GameManager.Instance.iStage = 1;
				PlayerPrefs.SetInt("iStoryStage", 1);
			}
		}else {	// 미해금시 해금할 수 있도록 Alert
			// 시스템 언어에 맞는 텍스트 띄워줘야됨.
			alertPop.SetActive(true);
			// The alert box grows from half size over 0.2 seconds. The early return keeps iChap
			// set but does not change the scene.
			GameObject goBg = alertPop.transform.Find("BgImg").gameObject;
			if(GameManager.Instance.systemLan == "Korean"){
				goBg.transform.Find("Text").GetComponent<Text>().text = "이전 Chapter를 먼저 진행해 주세요.";
			}else {
				goBg.transform.Find("Text").GetComponent<Text>().text = "Please proceed to\nthe previous CHAPTER first.";
			}
			iTween.ScaleFrom(goBg, new Vector3(0.5f, 0.5f, 1.0f), 0.2f);
			return;
		}
		// texStoryList is zero-based, so chapter 3 uses entry 2.
		GameManager.Instance.texStory = GameManager.Instance.texStoryList[GameManager.Instance.iChap-1];	
		GameManager.Instance.MoveScene("Sub2_2");
	}
}
