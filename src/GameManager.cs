using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	private static GameManager instance;

	#region 게임에 필요한 변수

	[HideInInspector]
	public int iPuzzleSize, iSplit;
	[HideInInspector]
	public bool bGameSuc;

	// AD 게임 판수
	[HideInInspector]
	public int adGameNum;

	// 깃발 파티클
	public ParticleSystem partiFlower;
	public AdMobManager adMob;
	[HideInInspector]
	public List<List<int>> aMapData;
	[HideInInspector]
	public List<List<Color>> aMapColor;
	[HideInInspector]
	public List<Color> aColorList;

	// BGM
	public AudioSource audioBGM;
	public AudioClip clipButton;
	public AudioClip clipBlockTouch;
	public AudioClip clipHint;
	public AudioClip clipWrong;
	public AudioClip clipGameFail;
	public AudioClip clipGameSuccess;
	[HideInInspector]
	public AudioSource audioEffect;

	// 스토리 모드 챕터 명
	public Dictionary<string, string[]> dicChapterTitle;

	// 노멀 그림
	public Texture2D texNormal, texAlpha;

	// 스토리 그림 리스트
	public List<Texture2D> texStoryList;

	// XML
	public TextAsset txtAsset1, txtAsset2, txtAsset3;

	#endregion

	#region 노멀, 스토리 모드 그림 정보가 담긴 클래스

	// 노멀모드에서 받아올 데이터가 담길 클래스
	public class NData
	{
		public int iX, iY, iW, iH;
		public string sKor;
		public string sEng;

		public NData(int _iX, int _iY, int _iW, int _iH, string _sKor, string _sEng)
		{
			this.iX = _iX;
			this.iY = _iY;
			this.iW = _iW;
			this.iH = _iH;
			this.sKor = _sKor;
			this.sEng = _sEng;
		}
	}

	public Dictionary<int, Dictionary<int, NData>> nDataList = new Dictionary<int, Dictionary<int, NData>>();

	// 스토리모드에서 받아올 데이터가 담길 클래스
	public class SData
	{
		public int iSize;
		public int iX, iY, iW, iH;

		public SData(int _iX, int _iY, int _iW, int _iH, int _iSize)
		{
			this.iX = _iX;
			this.iY = _iY;
			this.iW = _iW;
			this.iH = _iH;
			this.iSize = _iSize;
		}
	}

	public Dictionary<int, Dictionary<int, SData>> sDataList = new Dictionary<int, Dictionary<int, SData>>();

	public Dictionary<int, Dictionary<int, Dictionary<string, string>>> storyData = new Dictionary<int, Dictionary<int, Dictionary<string, string>>>();

	#endregion

	// 선택한 모드 데이터
	[HideInInspector]
	public int iMode = 1;

	// 선택한 세트 데이터
	[HideInInspector]
	public int iSet = 1;

	// 챕터
	[HideInInspector]
	public int iChap = 1;

	// 챕터에서 섹션
	[HideInInspector]
	public int iSection = 1;

	// 난이도 데이터
	[HideInInspector]
	public int iLevel = 1;

	// 스테이지 데이터
	[HideInInspector]
	public int iStage = 1;

	// 선택할 그림
	[HideInInspector]
	public Texture2D texStory, texGame;

	// 몇 페이지?
	[HideInInspector]
	public int iNowPage = 1;

	// 시스템 언어
	[HideInInspector]
	public string systemLan;

	// 안드로이드 어플 링크
	[HideInInspector]
	public string sAppLingUrl = "https://play.google.com/store/apps/details?id=com.example.picrossgame";

	public static GameManager Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		// This keeps one instance across scene loads. A copy in a scene that is loaded again
		// destroys itself before it can change any state.
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// BGM 재생 및 끄기
	public void PlayBgSound(bool bPlayMode)
	{
		
		// Music is only started when the saved iBgm setting allows it. Stopping always happens,
		// whatever the setting.
		if (bPlayMode)
		{
			// Setting에서 BGM Off상태이면 리턴
			if (PlayerPrefs.GetInt("iBgm") != (int)eOnOff.On)
				return;

			audioBGM.loop = true;
			audioBGM.volume = 0.5f;
			audioBGM.Play();
		}
		else
		{
			audioBGM.Stop();
		}
	}

	private void Start()
	{
		

		// 효과음 Audio Source Component 추가하기
		audioEffect = gameObject.AddComponent < AudioSource>();

		// 노멀 1,스토리 XML파일 읽어오기
		LoadXMLNormal(txtAsset1);
		LoadXMLStory(txtAsset2);
		LoadXMLStoryMap(txtAsset3);

		// 스토리챕터 언어별로 나누기
		string[] ar1 = "선택받은 공주_이계에서 온 마수_저주받은 영안, 이블아이_Next Generation".Split('_');
		string[] ar2 = "The Chosen Princess_Evil from a Different Dimension_Cursed Spirit Eyes - Evil Eyes_Next Generation".Split('_');
		dicChapterTitle = new Dictionary<string, string[]>();
		dicChapterTitle.Add(eSystemLanguage.Korean.ToString(), ar1);
		dicChapterTitle.Add(eSystemLanguage.English.ToString(), ar2);

		// 시스템 언어가 우리가 사용하는 언어가 아니면 영어로 보여준다
		systemLan = Application.systemLanguage.ToString();
		// Any language other than Korean or English falls back to English, so the dicChapterTitle
		// and storyData lookups always find a key.
		if (systemLan == eSystemLanguage.Korean.ToString() || systemLan == eSystemLanguage.English.ToString())
		{
		}
		else
		{
			systemLan = eSystemLanguage.English.ToString();
		}

		// 게임 첫 실행이라면 Prefs 데이터에 초기화한 데이터 넣어주기

		if (PlayerPrefs.HasKey("iGameNum") == false)
		{
			// 환경설정 초기화
			PlayerPrefs.SetInt("iBgm", (int)eOnOff.On);
			PlayerPrefs.SetInt("iEffect", (int)eOnOff.On);
			PlayerPrefs.SetInt("iAutoX", (int)eOnOff.On);
			PlayerPrefs.SetInt("iCheckError", (int)eOnOff.On);
			PlayerPrefs.SetInt("iTouchMode", (int)eTouchMode.Long);
			PlayerPrefs.SetInt("iZoomIn", (int)eOnOff.Off);
			PlayerPrefs.SetInt("iPenMode", (int)eOnOff.Off);

			PlayerPrefs.SetInt("iGameNum", 0);	// 광고표기 게임 판수

			PlayerPrefs.SetInt("iReviewPop", (int)eOnOff.Off);
			PlayerPrefs.SetInt("iHelpPop", (int) eOnOff.Off);
			PlayerPrefs.SetInt("iIntroPop", (int)eOnOff.Off);

			// 스토리 Story Clear
			PlayerPrefs.SetInt("iStoryEnd", (int)eOnOff.Off);
			PlayerPrefs.SetInt("iStoryStage", 1);
			PlayerPrefs.SetString("sStoryClear", string.Empty);

			// SaveData
			PlayerPrefs.SetString("sSaveData", string.Empty);

			// Normal Clear List
			for (int i = 1; i <= 12; i++)
			{
				PlayerPrefs.SetString("sN_" + i, string.Empty);
			}
		}
		// BGM 재생
		PlayBgSound(true);

		// 게임 시작시 두 번째 씬으로 이동할 수 있게 2초 지연 함수 호출
		Invoke("MoveScene", 2f);
	}

	public void GameQuit()
	{
		if (Application.platform == RuntimePlatform.Android)
			Application.Quit();
	}

	#region 씬 이동

	private void MoveScene()
	{
		SceneManager.LoadScene(eScene.Main.ToString());
	}

	public void MoveScene(string sceneName)
	{
		// 게임씬으로 이동시 파티클 정지
		if (sceneName == eScene.Game.ToString())
			ParticleFlowerStop();
		else
			ParticleFlowerPlay();

		SceneManager.LoadScene(sceneName);
	}

	#endregion

	#region 어플 효과음 재생 함수

	// 효과음 재생
	public void EffectSoundPlay(string name)
	{
		// Setting에서 Effect Off상태이면 리턴
		if (PlayerPrefs.GetInt("iEffect") != (int)eOnOff.On)
			return;

		// 버튼
		if (name.Equals(eAudioClip.Btn.ToString()))
		{
			audioEffect.PlayOneShot(clipButton);
		}
		// 블럭 터치 
		else if (name.Equals(eAudioClip.BlockTouch.ToString()))
		{
			audioEffect.PlayOneShot(clipBlockTouch);
		}
		// 힌트 
		else if (name.Equals(eAudioClip.ShowHint.ToString()))
		{
			audioEffect.PlayOneShot(clipHint);
		}
		// 오답   
		else if (name.Equals(eAudioClip.WrongAnswer.ToString()))
		{
			audioEffect.PlayOneShot(clipWrong);
		}
		// 게임 실패
		else if (name.Equals(eAudioClip.GameFail.ToString()))
		{
			audioEffect.PlayOneShot(clipGameFail);
		}
		// 게임 성공
		else if (name.Equals(eAudioClip.GameSuccess.ToString()))
		{
			audioEffect.PlayOneShot(clipGameSuccess);
		}
	}

	#endregion

	#region XML 읽어오는 함수

	// 노멀 모드를 위한 데이터 받아오기
	private void LoadXMLNormal(TextAsset txtAsset)
	{
		XmlDocument xmlDoc = new XmlDocument();
		// Setting XmlResolver to null stops the parser from resolving external entities or DTDs.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(txtAsset.text);

		// SelectNodes on the document only matches the root element. Only the direct children of
		// TextureAtlas are read.
		XmlNodeList nodeList = xmlDoc.SelectNodes("TextureAtlas");

		foreach (XmlNode node1 in nodeList)
		{
			// TextureAtlas 이름으로 된 노드 찾아서 데이터 넣기
			if (node1.Name.Equals("TextureAtlas") && node1.HasChildNodes)
			{
				foreach (XmlNode node2 in node1.ChildNodes)
				{
					// The name is split on '_'. Part [0] is the set, [1] is the stage, [2] goes to
					// sEng and [3] goes to sKor. A duplicate set and stage pair throws on Add.
					string[] ar = node2.Attributes.GetNamedItem("name").Value.Split('_');

					// 세트 번호가 없다면 딕셔너리 생성
					if (!nDataList.ContainsKey(int.Parse(ar[0])))
					{
						nDataList.Add(int.Parse(ar[0]), new Dictionary<int, NData>());
					}

					// 데이터 넣기
					nDataList[int.Parse(ar[0])].Add(int.Parse(ar[1]), new NData(int.Parse(node2.Attributes.GetNamedItem("x").Value),
																				int.Parse(node2.Attributes.GetNamedItem("y").Value),
																				int.Parse(node2.Attributes.GetNamedItem("width").Value),
																				int.Parse(node2.Attributes.GetNamedItem("height").Value),
																				ar[3],
																				ar[2]));
				}
			}
		}
	}

	// 스토리 모드를 위한 데이터 받아오기
	private void LoadXMLStory(TextAsset txtAsset)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(txtAsset.text);

		XmlNodeList nodeList = xmlDoc.SelectNodes("TextureAtlas");

		foreach (XmlNode node1 in nodeList)
		{
			// TextureAtlas 이름으로 된 노드 찾아서 데이터 넣기
			if (node1.Name.Equals("TextureAtlas") && node1.HasChildNodes)
			{
				foreach (XmlNode node2 in node1.ChildNodes)
				{
					// "01_01 -> [0] = 01(Chapter), [1] = 01(Idx), [2] = 7x7(Size) 봐야함
					string[] ar = node2.Attributes.GetNamedItem("name").Value.Split('_');

					// 챕터 번호가 없다면 딕셔너리 생성
					if (!sDataList.ContainsKey(int.Parse(ar[0])))
					{
						sDataList.Add(int.Parse(ar[0]), new Dictionary<int, SData>());
					}

					sDataList[int.Parse(ar[0])].Add(int.Parse(ar[1]), new SData(int.Parse(node2.Attributes.GetNamedItem("x").Value),
																   int.Parse(node2.Attributes.GetNamedItem("y").Value),
																   int.Parse(node2.Attributes.GetNamedItem("width").Value),
																   int.Parse(node2.Attributes.GetNamedItem("height").Value),
																   int.Parse(ar[2])
																   ));
				}
			}
		}
	}

	// 스토리 모드 해당 그림 제목 받아오기
	private void LoadXMLStoryMap(TextAsset txtAsset)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(txtAsset.text);
		/*<TextureAtlas>
			<Item>
				<Chapter>1<Chapter/>
				<Idx>1</Idx>
				<Korean>
					<Subject></Subject>
					<Story></Story>
				<Korean/>
				<English>
					<Subject></Subject>
					<Story></Story>
				<English/>
			<Item/>
		<TextureAtlas/>*/

		int iChapter, iIdx;
		Dictionary<string, string> tempDic;
		XmlNodeList nodeList = xmlDoc.SelectNodes("TextureAtlas/Item");

		foreach (XmlNode node in nodeList)
		{
			// Every Item must have Chapter, Idx, Korean and English children, each with Subject
			// and Story. If any is absent, SelectSingleNode returns null and the chained call
			// throws.
			iChapter = int.Parse(node.SelectSingleNode("Chapter").InnerText);

			// 챕터 번호가 없다면 딕셔너리 생성
			if (!storyData.ContainsKey(iChapter))
			{
				storyData.Add(iChapter, new Dictionary<int, Dictionary<string, string>>());
			}

			iIdx = int.Parse(node.SelectSingleNode(eXmlString.Idx.ToString()).InnerText);
			tempDic = new Dictionary<string, string>();
			// subject, story
			tempDic.Add(eLanguage.Korean + "_" + eXmlString.Subject, node.SelectSingleNode(eLanguage.Korean.ToString()).SelectSingleNode(eXmlString.Subject.ToString()).InnerText);
			tempDic.Add(eLanguage.Korean + "_" + eXmlString.Story, node.SelectSingleNode(eLanguage.Korean.ToString()).SelectSingleNode(eXmlString.Story.ToString()).InnerText);
			tempDic.Add(eLanguage.English + "_" + eXmlString.Subject, node.SelectSingleNode(eLanguage.English.ToString()).SelectSingleNode(eXmlString.Subject.ToString()).InnerText);
			tempDic.Add(eLanguage.English + "_" + eXmlString.Story, node.SelectSingleNode(eLanguage.English.ToString()).SelectSingleNode(eXmlString.Story.ToString()).InnerText);
			// 데이터 넣기
			storyData[iChapter].Add(iIdx, tempDic);
		}
	}

	#endregion

	#region PlayerPrefs 클리어 데이터 문자열 리스트 반환

	public List<string> getNormalSetClear(int _iSet)
	{
		// An empty string is checked before splitting, because Split on an empty string returns
		// one empty entry rather than an empty list.
		if (PlayerPrefs.GetString("sN_" + _iSet).Equals(string.Empty))
			return new List<string>();

		string[] sTemp = PlayerPrefs.GetString("sN_" + _iSet).Split('_');
		List<string> tempList = new List<string>();
		tempList.AddRange(sTemp);

		return tempList;
	}

	// 스토리 클리어 섹션
	public List<string> getStoryClearSection()
	{
		if (PlayerPrefs.GetString("sStoryClear").Equals(string.Empty))
			return new List<string>();

		string[] sTemp = PlayerPrefs.GetString("sStoryClear").Split('_');
		List<string> tempList = new List<string>();
		tempList.AddRange(sTemp);

		return tempList;
	}


	#endregion

	#region 선택한 이미지 정보 얻어오기

	// 선택한 노멀 이미지를 가공
	public void GetDataNormal()
	{
		// 선택한 퍼즐 이미지 정보
		int iW, iH, iX, iY;
		int texSize = texNormal.height;

		//503, 239, 272, 125								// 퍼즐 이미지 
															// x, y, w, h 는 해당 이미지 영역
		iW = nDataList[iSet][iStage].iW;                    // 503
		iH = nDataList[iSet][iStage].iH;                    // 239
		iX = nDataList[iSet][iStage].iX;                    // 272
		iY = nDataList[iSet][iStage].iY;                    // 125

		// 퍼즐 사이즈
		iPuzzleSize = iW;

		// 새로운 텍스쳐 생성
		texGame = new Texture2D(iW, iW);
		texGame.filterMode = FilterMode.Point;	// 텍스쳐 표현 방식 Game쪽에서는 vivillon 에셋 기본처럼 픽셀이 눈에 보이게 표현 -> 픽셀 케릭터 느낌

		// Texture의 Pixels Copy
		Color[] colorArray = texNormal.GetPixels(iX, texSize - iY - iH, iW, iW);	// 좌표, 너비, 높이
		texGame.SetPixels(colorArray);
		texGame.Apply();

		// 전체 Pixel 맵핑하기
		aMapColor = new List<List<Color>>();
		aMapData = new List<List<int>>();
		aColorList = new List<Color>();

		// 가지고 있는 컬러 리스트에서 랜덤으로 컬러 넣어주기
		// aColorList 순서대로 넣어줌
		for(int j=0,k=0; j<iPuzzleSize; ++j)
		{
			aMapData.Add(new List<int>());
			aMapColor.Add(new List<Color>());

			for(int i=0; i<iPuzzleSize; ++i)
			{
				// Casting alpha to int truncates, so only a fully opaque pixel (a == 1) becomes 1.
				// Any partly transparent pixel counts as empty.
				aMapData[j].Add((int)colorArray[k].a);				// 가운데 있는 친구들은 a 값이 255(1), 바깥쪽 친구들은 a 값이 0(0)
				aMapColor[j].Add(colorArray[k]);
				
				// 컬러 리스트에 등록되어 있지 않은 친구들은 추가하기
				if (!aColorList.Contains(colorArray[k]) && colorArray[k].a != 0f)
				{
					aColorList.Add(colorArray[k]);
				}

				++k;
			}
		}
		// Texture rows from GetPixels run bottom-up (row 0 is the lowest row). Reversing the outer
		// lists makes row 0 the top of the picture, which is how the grid is read.
		aMapData.Reverse();
		aMapColor.Reverse();

		// 리스트 정보
		for (int j = 0; j < iPuzzleSize; ++j)
		{
			for (int i = 0; i < iPuzzleSize; ++i)
			{
				if(aMapData[j][i] == 0)
				{
					// Random.Range with int arguments excludes the upper bound, so any collected
					// colour can be chosen. An empty aColorList throws here when any cell is
					// transparent.
					aMapColor[j][i] = aColorList[Random.Range(0, aColorList.Count)];
				}
			}
		}

		// 게임 씬으로 이동
		MoveScene(eScene.Game.ToString());
	}

	// 선택한 스토리 이미지를 가공
	public void GetDataStory()
	{
		// 선택한 퍼즐 이미지 정보
		int iW, iX, iY, iRow, iCol;
		int texSize = texStory.height;

		//503, 239, 272, 125								// 퍼즐 이미지 
															// x, y, w, h 는 해당 이미지 영역
		iW = sDataList[iChap][iStage].iW;					// 497
		iX = sDataList[iChap][iStage].iX;                   // 130
		iY = sDataList[iChap][iStage].iY;					// 101 
		
		iPuzzleSize = sDataList[iChap][iStage].iSize;	    // 39

		// This is the number of pieces along one side. For example, 497 / 39 = 12, and the
		// remaining 29 pixels are never used.
		iSplit = iW / iPuzzleSize;							// 조각 개수

		// This turns the 1-based iSection into a row and a column, filled left to right. For
		// example, with iSplit 12, section 14 gives row 1 and column 1. iSection must be between 1
		// and iSplit squared.
		iRow = (iSection - 1) / iSplit;
		iCol = (iSection - 1) % iSplit;

		// 새로운 텍스쳐 생성
		texGame = new Texture2D(iPuzzleSize, iPuzzleSize);
		texGame.filterMode = FilterMode.Point;	// 텍스쳐 표현 방식 Game쪽에서는 vivillon 에셋 기본처럼 픽셀이 눈에 보이게 표현 -> 픽셀 케릭터 느낌

		// 텍스처 Pixels
		Color[] colorArray = texStory.GetPixels(iX + iPuzzleSize * iCol, texSize - iY - iPuzzleSize * (iRow + 1), iPuzzleSize, iPuzzleSize);	// 좌표, 너비, 높이
		texGame.SetPixels(colorArray);
		texGame.Apply();

		// 전체 Pixel 맵핑하기
		aMapColor = new List<List<Color>>();
		aMapData = new List<List<int>>();
		aColorList = new List<Color>();

		// 리스트 정보
		for (int j=0,k=0; j<iPuzzleSize; ++j)
		{
			aMapData.Add(new List<int>());

			for (int i = 0; i < iPuzzleSize; ++i)
			{
				// Unlike normal mode, any alpha above 0 counts as filled here. No colour map or
				// palette is built, so aMapColor and aColorList stay empty in story mode.
				if (colorArray[k].a == 0)
				{
					aMapData[j].Add(0);
				}
				else
				{
					aMapData[j].Add(1);
				}
				++k;
			}
		}
		aMapData.Reverse();

		// 스토리 이미지 게임 씬으로 이동
		MoveScene(eScene.Game.ToString());
	}

	#endregion

	#region 파티클 구름 Play, Stop

	// 파티클 플레이
	public void ParticleFlowerPlay()
	{
		// This check makes repeated calls on scene changes do nothing, so the effect does not
		// restart.
		if (partiFlower.isPlaying == true)
			return;

		partiFlower.Play();
	}

	// 파티클 정지
	public void ParticleFlowerStop()
	{
		// Clear also removes particles that are already alive. Stop on its own would let them fade
		// out.
		if (partiFlower.isStopped == true)
			return;

		partiFlower.Stop();
		partiFlower.Clear();
	}
	#endregion
}
