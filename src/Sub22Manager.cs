/*
 * Shows one chapter's stages as pages using three StoryList panels, kept in list as previous,
 * current and next. A page turn slides two panels 570 units with iTween. When the slide ends,
 * TweenMoveEndRight or TweenMoveEndLeft rotates the list, fills the recycled panel with the new
 * neighbour page and parks it off screen. bClickable blocks new input until that callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Sub22Manager : MonoBehaviour
{
	[HideInInspector] public int iTotalPage;
	[HideInInspector] public int iPage;
	public Text txtPage;
	public Text txtChap;
	public Text txtSubject;
	public Button btnLeft;
	public Button btnRight;
	[HideInInspector] public Texture2D texQue;
	public GameObject popOption;
	public GameObject alertPop;
	public GameObject goReviewPop;

	public GameObject popBook;
	public GameObject goMain;
	public List<GameObject> list;

	[HideInInspector] public bool bClickable;
	private float fTweenTime = 0.2f;

	private void Awake(){
		// The start page is clamped to the chapter's stage count: iStage 11 in a 10-stage chapter
		// opens page 10.
		iPage = GameManager.Instance.iStage;
		iTotalPage = GameManager.Instance.sDataList[GameManager.Instance.iChap].Count;
		if(iPage > iTotalPage){
			iPage = iTotalPage;
		}
	}
    void Start(){
		txtChap.text = "CHAPTER " + GameManager.Instance.iChap;
		txtSubject.text = GameManager.Instance.dicChapterTitle[GameManager.Instance.systemLan][GameManager.Instance.iChap-1];

		// The arrows are disabled at the ends; a one-page chapter disables both.
		if(iPage == iTotalPage) {
			btnRight.interactable = false;
		}
		if(iPage == 1) {
			btnLeft.interactable = false;
		}

		ResetStoryList();
		bClickable = true;
		txtPage.text = iPage + "/" + iTotalPage;

		// The same one-time review prompt as the set list screen, shown after more than nine
		// games.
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
		}
	}

	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes the topmost layer, in this order: options, review, alert, then the
			// book popup. With none of them open, it goes back.
			if(popOption.activeInHierarchy) {
				popOption.transform.parent.gameObject.GetComponent<PopOption>().CheckBackKey();
			}else if(goReviewPop.activeInHierarchy){
				goReviewPop.SetActive(false);
			}else if(alertPop.activeInHierarchy) {
				alertPop.SetActive(false);
			}else if(popBook.activeInHierarchy) {
				popBook.GetComponent<PopBook>().CloseBtn();
			}else {
				BackBtnClicked();
			}
		}
	}
	
	/// <summary>
	/// list needs three panels. A neighbour that would fall outside 1 to iTotalPage is hidden
	/// instead of filled.
	/// </summary>
	public void ResetStoryList() {
		list[1].GetComponent<StoryList>().SetPage(iPage);
		if(iPage != 1)
			list[0].GetComponent<StoryList>().SetPage(iPage-1);
		else
			list[0].SetActive(false);
		if(iPage != iTotalPage)
			list[2].GetComponent<StoryList>().SetPage(iPage+1);
		else
			list[2].SetActive(false);
	}

	public void PageMoveRight() {
		// 버튼을 누를 수 있는지 체크
		if(!bClickable)
			return;
		// 다음 페이지가 없다면
		if(iPage == iTotalPage)
			return;
		// Tween 시작될때 버튼 누를 수 없도록
		GameManager.Instance.EffectSoundPlay("Btn");
		bClickable = false;
		// The current panel slides out to the left as the next panel slides to the centre. Only
		// the second tween calls back.
		iTween.MoveTo(list[1], iTween.Hash("x", -570, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true));
        iTween.MoveTo(list[2], iTween.Hash("x", 0, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true, "oncomplete","TweenMoveEndRight","oncompletetarget",this.gameObject));
	}

	public void PageMoveLeft() {
		if(!bClickable)
			return;
		if(iPage == 1)
			return;
		GameManager.Instance.EffectSoundPlay("Btn");
		bClickable = false;
		iTween.MoveTo(list[1], iTween.Hash("x", 570, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true));
        iTween.MoveTo(list[0], iTween.Hash("x", 0, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true, "oncomplete","TweenMoveEndLeft","oncompletetarget",this.gameObject));
	}

	/// <summary>
	/// For example, going from page 3 to 4 turns list [p2,p3,p4] into [p3,p4,p2]. The old p2 panel
	/// is refilled with page 5, or hidden on the last page, and moved to x 570.
	/// </summary>
	public void TweenMoveEndRight() {
		iPage++;
		if(iPage == iTotalPage)
			btnRight.interactable = false;
		else
			btnRight.interactable = true;
		btnLeft.interactable = true;

		// Index 변경
		GameObject goTemp = list[0];
		list.RemoveAt(0);
		list.Add(goTemp);

		// 두개의 Text 페이지 채워줌
		if(iPage != iTotalPage){
			// The panel may have been hidden while it was at an end, so it is shown again before
			// being reused.
			if(!list[2].activeInHierarchy){
				list[2].SetActive(true);
			}
			list[2].GetComponent<StoryList>().SetPage(iPage+1);
		}else list[2].SetActive(false);
		// 위치 변경
		list[2].transform.localPosition = new Vector3(570, 50, 0);
		// 버튼 누를 수 있도록 변경
		bClickable = true;
		txtPage.text = iPage + "/" + iTotalPage;
	}

	/// <summary>
	/// This mirrors TweenMoveEndRight: the old next panel moves to the front, takes page iPage-1 or
	/// is hidden on page 1, and is parked at x -570.
	/// </summary>
	public void TweenMoveEndLeft() {
		iPage--;
		if(iPage == 1)
			btnLeft.interactable = false;
		else
			btnLeft.interactable = true;
		btnRight.interactable = true;

		// Index 변경
		GameObject goTemp = list[2];
		list.RemoveAt(2);
		list.Insert(0, goTemp);

		// 두개의 Text 페이지 채워줌
		if(iPage != 1){
			if(!list[0].activeInHierarchy){
				list[0].SetActive(true);
			}
			list[0].GetComponent<StoryList>().SetPage(iPage-1);
		}else list[0].SetActive(false);
		// 위치 변경
		list[0].transform.localPosition = new Vector3(-570, 50, 0);
		// 버튼 누를 수 있도록 변경
		bClickable = true;
		txtPage.text = iPage + "/" + iTotalPage;
	}

	/// <summary>
	/// Slides the current panel back to the centre without changing the page; TweenMoveEndBack then
	/// restores input.
	/// </summary>
	public void PageBackMovePos() {
		iTween.MoveTo(list[1], iTween.Hash("x", 0, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true, "oncomplete","TweenMoveEndBack","oncompletetarget",this.gameObject));
	}

	private void TweenMoveEndBack() {
		bClickable = true;
	}

	public void ClickedBtnAlert1() {
		GameManager.Instance.EffectSoundPlay("Btn");
		alertPop.SetActive(false);
	}

	public void BackBtnClicked() {
		GameManager.Instance.EffectSoundPlay("Btn");
		GameManager.Instance.MoveScene("Sub1_2");
	}

	public void ClickedOptionBtn() {
		GameManager.Instance.EffectSoundPlay("Btn");
		popOption.transform.parent.gameObject.GetComponent<PopOption>().ShowPop(true);
	}

	public void BtnClickReviewYes() {
		GameManager.Instance.EffectSoundPlay("Btn");
		goReviewPop.SetActive(false);
		Application.OpenURL("market://details?id=com.ixnotra.picrosszenia");
	}

	public void BtnClickReviewNo() {
		GameManager.Instance.EffectSoundPlay("Btn");
		goReviewPop.SetActive(false);
	}

	/// <summary>
	/// Hides the main view and prepares the book with StartSet before the book is shown.
	/// </summary>
	public void StoryBtnClick() {
		goMain.SetActive(false);

		GameManager.Instance.EffectSoundPlay("Btn");
		popBook.transform.GetComponent<PopBook>().StartSet();
		
		popBook.SetActive(true);
	}
}
