/*
 * Runs a paged tutorial panel. iniSet fills six pages with Korean or English rule text based on
 * GameManager's systemLan, dims every page dot except the first, and shows the first page and
 * plays its timeline. PageMoveRight and PageMoveLeft step a page counter between 1 and iTotalPage.
 * Each step dims the old dot, stops and hides the old page, then lights the new dot and shows and
 * plays the new page. ClickedBtnClose hides the current page and then the panel. iniSet must run
 * before the other methods, because it sets the counter, the page total and the dot colours they
 * use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

public class CanvasHowTo : MonoBehaviour
{
	/// <summary>
	/// iPage is 1-based: page n lives at pageList[n-1] and dotList[n-1], which is why every index
	/// below subtracts one.
	/// </summary>
	int iPage;
	int iTotalPage;
	/// <summary>
	/// dotList and pageList are indexed in parallel, and each needs at least six entries because
	/// iniSet writes indices 0 through 5 directly.
	/// </summary>
	public List<Image> dotList;
	public List<GameObject> pageList;

	/// <summary>
	/// colorOn is opaque white and colorOff is the same white at alpha 0.2, so inactive dots stay
	/// faintly visible.
	/// </summary>
	Color colorOn;
	Color colorOff;

	/// <summary>
	/// Only the first page is activated here and other pages are not hidden. Reopening after
	/// ClickedBtnClose works because the close hid whichever page was showing.
	/// </summary>
	public void iniSet()
	{
		//페이지 설정.. 한국어 ..

		if (GameManager.Instance.systemLan == "Korean") {
			//////////////////////////////////////////////////////
			//1/6
			pageList [0].transform.Find ("Text1").GetComponent<Text> ().text =
				"'피크로스'는 " +
				"왼쪽과 위쪽에 표시된 숫자들을 보고 빈칸을 " +
				"채워서 숨겨진 그림을 찾는 게임입니다.";

			pageList [0].transform.Find ("Text2").GetComponent<Text> ().text =
				"게임 규칙\n" +
				"1. 각각의 숫자들은 이어져 있는 칸의 수를 뜻합니다.";
			//////////////////////////////////////////////////////
			//2/6
			pageList [1].transform.Find ("Text").GetComponent<Text> ().text =
				"게임 규칙\n" +
				"2. 여러개의 숫자인 경우 숫자와 숫자 사이에는 반드시 한칸 이상의 공백이 있어야 합니다.";
			//////////////////////////////////////////////////////
			//3/6
			pageList [2].transform.Find ("Text1").GetComponent<Text> ().text =
				"한칸 채우기\n" +
				"v 버튼을 선택하고 칸을 클릭합니다.";

			pageList [2].transform.Find ("Text2").GetComponent<Text> ().text =
				"여러칸 채우기\n" +
				"v 버튼을 선택하고 칸을 드래그합니다.";
			//////////////////////////////////////////////////////
			//4/6
			pageList [3].transform.Find ("Text1").GetComponent<Text> ().text =
				"X 표시하기\n" +
				"X 버튼을 선택하고 칸을 클릭합니다.";

			pageList [3].transform.Find ("Text2").GetComponent<Text> ().text =
				"채우지 말아야 될 칸에 미리 X표시를 해두면 게임 진행이 쉬어집니다.";
			//////////////////////////////////////////////////////
			//5/6
			pageList [4].transform.Find ("Text1").GetComponent<Text> ().text =
				"작업을 취소하려면 밖으로 이동합니다.";
			//////////////////////////////////////////////////////
			//6/6
			pageList [5].transform.Find ("Text").GetComponent<Text> ().text =
				"칸이 작은 맵에서는 키패드, " +
				"확대모드, 펜을 이용해 보세요.";
			//////////////////////////////////////////////////////

		} else {

			//////////////////////////////////////////////////////
			pageList [0].transform.Find ("Text1").GetComponent<Text> ().text =
				"'Picross' is a game to find out a hidden picture by filling the blanks after looking at numbers in the left and upper sides.";

			pageList [0].transform.Find ("Text2").GetComponent<Text> ().text =
				"Rule\n" +
				"1. Each number means the number of cells connected.";
			//////////////////////////////////////////////////////
			pageList [1].transform.Find ("Text").GetComponent<Text> ().text =
				"Rule\n" +
				"2. If there is more than one number for a row or column, it means that there are multiple groups of filled squares, separated by at least one blank square.";
			//////////////////////////////////////////////////////
			pageList [2].transform.Find ("Text1").GetComponent<Text> ().text =
				"Fill one space\n" +
				"Select the v button and click the box.";

			pageList [2].transform.Find ("Text2").GetComponent<Text> ().text =
				"Fill multiple spaces\n" +
				"Select the " + "v" + " button and drag the box.";
			//////////////////////////////////////////////////////
			pageList [3].transform.Find ("Text1").GetComponent<Text> ().text =
				"Marking x\n" +
				"Select the x button and click the box.";

			pageList [3].transform.Find ("Text2").GetComponent<Text> ().text =
				"If you fill the blanks with X marks, it will greatly help you find next numbers.";
			//////////////////////////////////////////////////////
			pageList [4].transform.Find ("Text1").GetComponent<Text> ().text =
				"Move out to cancel the action.";
			//////////////////////////////////////////////////////
			pageList [5].transform.Find ("Text").GetComponent<Text> ().text =
				"On a small map, " +
				"try using the keypad, zoom mode, and pen.";
			//////////////////////////////////////////////////////

		}

		// Reset on every call, so the panel always reopens on page 1, whatever page it was closed
		// on.
		iPage = 1;
		// Must match the number of pages filled in above; the dots below are dimmed up to it.
		iTotalPage = 6;

		colorOn = new Color (1, 1, 1);
		// Color is a struct, so this assignment is a separate copy and setting its alpha leaves
		// colorOn opaque.
		colorOff = colorOn;
		colorOff.a = 0.2f;

		for (int i = 0; i < iTotalPage; i++) {
			dotList [i].color = colorOff;
		}
		// Every dot is dimmed first and then only the first is lit, so a dot left lit by an
		// earlier session is cleared.
		dotList [0].color = colorOn;


		pageList [0].SetActive (true);
		// Each page object must carry a PlayableDirector, because every page change calls Stop or
		// Play on it.
		pageList [0].GetComponent<PlayableDirector> ().Play ();
	}

	/// <summary>
	/// Stops and hides only the current page, which leaves all pages inactive before the panel
	/// itself is hidden.
	/// </summary>
	public void ClickedBtnClose()
	{
		GameManager.Instance.EffectSoundPlay("Btn");
		pageList [iPage-1].GetComponent<PlayableDirector> ().Stop ();
		pageList [iPage-1].SetActive (false);
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// Example: from page 3 this dims dotList[2], stops and hides pageList[2], sets iPage to 4,
	/// then lights dotList[3] and shows and plays pageList[3]. On the last page it returns before
	/// playing the button sound.
	/// </summary>
	public void PageMoveRight()
	{
		if (iPage == iTotalPage) {
			return;
		}

		GameManager.Instance.EffectSoundPlay("Btn");
		dotList [iPage - 1].color = colorOff;

		pageList [iPage - 1].GetComponent<PlayableDirector> ().Stop ();
		pageList [iPage - 1].SetActive (false);
		iPage++;

		dotList [iPage - 1].color = colorOn;

		pageList [iPage - 1].SetActive (true);
		pageList [iPage - 1].GetComponent<PlayableDirector> ().Play ();



	}

	/// <summary>
	/// Mirrors PageMoveRight going backwards; on page 1 it returns early without the sound.
	/// </summary>
	public void PageMoveLeft()
	{
		if (iPage == 1) {
			return;
		}

		GameManager.Instance.EffectSoundPlay("Btn");
		dotList [iPage - 1].color = colorOff;

		pageList [iPage - 1].GetComponent<PlayableDirector> ().Stop ();
		pageList [iPage - 1].SetActive (false);
		iPage--;

		dotList [iPage - 1].color = colorOn;

		pageList [iPage - 1].SetActive (true);
		pageList [iPage - 1].GetComponent<PlayableDirector> ().Play ();
	}
}
