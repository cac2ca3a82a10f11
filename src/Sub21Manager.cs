/*
 * Runs the two-page set list screen. Start loads the set icon and its completion fill, builds both
 * NormalList pages and restores the page last viewed from GameManager.iNowPage. PageMoveRight and
 * PageMoveLeft slide the two lists 600 units with iTween. bClickable stays false until the tween's
 * oncomplete calls TweenMoveEnd. A review prompt appears once, after more than nine games.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Sub21Manager : MonoBehaviour
{
	/// <summary>
	/// Set true while the review popup is open, and cleared on every path that closes it.
	/// </summary>
	[HideInInspector] public bool bPopMode;
	[HideInInspector] public int iPage;
	public Image dot1;
	public Image dot2;
	public Image iconBg;
	public Image icon;
	public Sprite dotOn;
	public Sprite dotOff;
	public GameObject list_1;
	public GameObject list_2;
	public GameObject goReviewPop;
	public GameObject popOption;

	[HideInInspector] public bool bClickable = true;	// 버튼을 누를 수 있는지? / Tween이 끝나면 다시 누를 수 있도록
	private float fTweenTime = 0.2f;	// Tween에 걸리는 시간

    void Start() {
		bPopMode = false;
		// The sprite is chosen by the set number, and the same sprite serves as both the
		// background and the fill icon.
		Sprite sp = Resources.Load<Sprite>("Sprites/norIcon_"+GameManager.Instance.iSet);	// Setting 이미지 변경
		iconBg.sprite = sp;
		icon.sprite = sp;
		List<string> sList = GameManager.Instance.getNormalSetClear(GameManager.Instance.iSet);	// Setting 완료율 가져오기
		// The completion fill is the cleared count out of 30: 15 cleared entries give 0.5.
		icon.fillAmount = sList.Count / 30.0f;
		iPage = GameManager.Instance.iNowPage;

		SetPageDot();						// Main Dot 색깔 변경
		list_1.GetComponent<NormalList>().SetList(1);		// 리스트 세팅
		list_2.GetComponent<NormalList>().SetList(2);	
		// These positions match where PageMoveRight's tween leaves the lists: list_1 at -600 and
		// list_2 at 0.
		if(iPage == 2) {
			// 마지막 Page가 2일 경우 바로 아래 Dot 눌러 Page가 변경되는 버그 때문에 바로 옮김
			list_1.transform.localPosition = new Vector3(-600.0f, 40.0f, 0.0f);
			list_2.transform.localPosition = new Vector3(0.0f, 40.0f, 0.0f);
		}
		// The flag is saved before the popup shows, so the prompt appears only once; iGameNum must
		// reach at least 10.
		if(PlayerPrefs.GetInt("iReviewPop") == 0 && PlayerPrefs.GetInt("iGameNum") > 9){
			PlayerPrefs.SetInt("iReviewPop", 1);
			goReviewPop.SetActive(true);
			GameObject goBg = goReviewPop.transform.Find("BgImg").gameObject;
			if(GameManager.Instance.systemLan == "Korean"){
				goBg.transform.Find("Text").GetComponent<Text>().text = "이 게임이 마음에 드시면\n리뷰를 남겨주세요.";
			}else {
				goBg.transform.Find("Text").GetComponent<Text>().text = "If you like this game, \nrate us on Google Play!";
			}
			iTween.ScaleFrom(goBg, new Vector3(0.5f, 0.5f, 1.0f), 0.2f);
			bPopMode = true;
		}
	}

	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(popOption.activeInHierarchy) {
				popOption.transform.parent.gameObject.GetComponent<PopOption>().CheckBackKey();
			}else if(goReviewPop.activeInHierarchy){
				goReviewPop.SetActive(false);
				bPopMode = false;
			}else {
				BackBtnClicked();
			}
		}
	}

	/// <summary>
	/// Also stores iPage in GameManager, so coming back to this scene reopens the same page.
	/// </summary>
	public void SetPageDot() {
		if(iPage == 1) {
			dot1.sprite = dotOn;
			dot2.sprite = dotOff;
		}else {
			dot1.sprite = dotOff;
			dot2.sprite = dotOn;
		}
		GameManager.Instance.iNowPage = iPage;
	}

	public void PageMoveRight() {
		// While a slide is running, clicks are ignored; TweenMoveEnd sets bClickable back to true.
		if(!bClickable)
			return;
		if(iPage == 2)
			return;
		if(iPage == 1) {
			GameManager.Instance.EffectSoundPlay("Btn");
			iPage++;	
			SetPageDot();
			bClickable = false;
			// Only list_1's tween carries the oncomplete callback, and both tweens share the same
			// duration.
			iTween.MoveTo(list_1, iTween.Hash("x", -600, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true, "oncomplete","TweenMoveEnd","oncompletetarget",this.gameObject));
		    iTween.MoveTo(list_2, iTween.Hash("x", 0, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true));
		}
	}

	public void PageMoveLeft() {
		if(!bClickable)
			return;
		if(iPage == 1)
			return;
		if(iPage == 2) {
			GameManager.Instance.EffectSoundPlay("Btn");
			iPage--;	
			SetPageDot();
			bClickable = false;
			iTween.MoveTo(list_1, iTween.Hash("x", 0, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true, "oncomplete","TweenMoveEnd","oncompletetarget",this.gameObject));
		    iTween.MoveTo(list_2, iTween.Hash("x", 600, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true));
		}
	}

	/// <summary>
	/// Tweens both lists back to the resting positions for the current page without changing iPage.
	/// TweenMoveEnd then sets bClickable to true.
	/// </summary>
	public void PageBackMovePos() {
		if(iPage == 1) {
			iTween.MoveTo(list_1, iTween.Hash("x", 0, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true, "oncomplete","TweenMoveEnd","oncompletetarget",this.gameObject));
		    iTween.MoveTo(list_2, iTween.Hash("x", 600, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true));
		}else {
			iTween.MoveTo(list_1, iTween.Hash("x", -600, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true, "oncomplete","TweenMoveEnd","oncompletetarget",this.gameObject));
		    iTween.MoveTo(list_2, iTween.Hash("x", 0, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true));
		}
	}

	private void TweenMoveEnd() {
		bClickable = true;
	}

	public void BackBtnClicked() {
		GameManager.Instance.EffectSoundPlay("Btn");
		GameManager.Instance.MoveScene("Sub1_1");
	}

	public void ClickedOptionBtn() {
		GameManager.Instance.EffectSoundPlay("Btn");
		popOption.transform.parent.gameObject.GetComponent<PopOption>().ShowPop(true);
	}

	public void BtnClickReviewYes() {
		GameManager.Instance.EffectSoundPlay("Btn");
		goReviewPop.SetActive(false);
		bPopMode = false;
		// The store page opens through a market: link after the popup is closed.
		Application.OpenURL("market://details?id=com.ixnotra.picrosszenia");
	}

	public void BtnClickReviewNo() {
		GameManager.Instance.EffectSoundPlay("Btn");
		goReviewPop.SetActive(false);
		bPopMode = false;
	}
}
