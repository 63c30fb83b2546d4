/*
 * Keeps game-wide state in one persistent object: stage icon styles, the current stage, the music
 * played outside rounds, and a table of the top three scores and remaining times for every stage.
 * The instance property finds or creates the object, and Awake destroys any copy that is not the
 * first object named GlobalGameData, which then survives scene loads. Records are read from one
 * PlayerPrefs string in Start, written back whenever RecordStageClearTime places a new score, and
 * on quit also written to an XML file. StartStage stores the stage to play and loads the Loading
 * scene on top.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

public class GlobalGameData : MonoBehaviour {
	
	/// <summary>
	/// Dimensions of the record table; LevelClearData sizes its arrays from these through instance,
	/// so they must be set before m_ClearData is built.
	/// </summary>
	public int iMainStageNum = 2;
	public int iSubStageNum = 36;
	public int iRankingMaxNum = 3; //1,2,3등 순위표
	
	//현재 진행중인 스테이지
	private int iCurrentMainStage = 0;
	private int iCurrentSubStage = 0;
	
	static private GlobalGameData s_instance = null;
	
	//스테이지 클리어 정보
	public LevelClearData m_ClearData;
	
	private string _FileLocation;
	private string _FileName;
	private string _data;
	
	public GameMainScript gGameMain;
	public StageMainScript gStageMain;
	
	private float fAdTime;
	private E_AdState eAdState;
	
	private enum E_AdState
	{
		CREATE = 0,
		REMOVE = 1,
		STAY = 2,
	}

	
	/// <summary>
	/// Finds an existing component or, failing that, creates a GameObject named GlobalGameData,
	/// whose name also passes the check in Awake.
	/// </summary>
	static public GlobalGameData instance
	{
		get
		{
			if( null == s_instance)
			{
				s_instance = FindObjectOfType(typeof(GlobalGameData)) as GlobalGameData;
				if( null == s_instance)
				{
					GameObject go = new GameObject("GlobalGameData");
					s_instance = go.AddComponent(typeof(GlobalGameData)) as GlobalGameData ;
					Debug.Log("GlobalGameData Generate!");
				}
				return s_instance;
			}
			return s_instance;
		}
	}
	
	void OnApplicationQuit()
	{	
		SaveData();
		SaveXMLData();
		
		s_instance = null;
	}
	
	void Awake()
	{
		// Keeps only the object that a search by name finds first; any other copy, such as one
		// loaded again with a scene, destroys itself.
		if(GameObject.Find("GlobalGameData") != gameObject)
		{
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(this);
		}
	}
	
	/// <summary>
	/// 스테이지 아이콘 클릭시 노말버튼 변경
	/// </summary>
	public bool bFirstLoading = true;
	public GUIStyle[] LevelBtnStyle; 
	private void LoadStageIcon()
	{
		// Fills 39 styles for button_stage1 to button_stage39, stored at index number minus 1,
		// with normal and pressed textures at a fixed 92×86.
		LevelBtnStyle = new GUIStyle[39];	
		for(int i=1 ; i<40 ; i++)
		{
			string Normalstr = "Btn_Count/button_stage" + i + "_nor";
			Texture2D Normaltex = Resources.Load(Normalstr) as Texture2D;

			//Push
			string Pushstr = "Btn_Count/button_stage" + i + "_push" ;
			Texture2D Pushtex = Resources.Load(Pushstr) as Texture2D;
			
			LevelBtnStyle[i-1] = new GUIStyle();
			LevelBtnStyle[i-1].normal.background = Normaltex;
			LevelBtnStyle[i-1].active.background = Pushtex;
			LevelBtnStyle[i-1].fixedWidth = 92;
			LevelBtnStyle[i-1].fixedHeight = 86;
		}
	}
	
	public AudioSource Start_BGM;
	
	// sets the file location and name, then calls the load function.
	void Start()
	{	
		//스테이지 아이콘 전부 로드.
		LoadStageIcon();
		
		m_ClearData = new LevelClearData();
		
		// Desktop builds save next to the game data, mobile builds in the writable persistent
		// folder.
		_FileLocation = Application.dataPath;
		
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_FileLocation = Application.persistentDataPath;
		}

		_FileName = "SaveData.xml";
		
		LoadData();
	}
	
	void Update(){
	}
	
	/// <summary>
	/// The stored string is flat "score,time" pairs in main, sub, rank order; with 2 main stages, 36
	/// sub stages and 3 ranks that is 432 values.
	/// </summary>
	void LoadPlayerPrefsData()
	{
		string[] aValues;
		string strScores = PlayerPrefs.GetString("FireMonData");
		aValues = strScores.Split(',');
		// A missing key splits into one empty value, an odd count, so loading stops and every
		// record keeps its zero default; a shorter even string fills records in order until the
		// values run out.
		if((aValues.Length%2) != 0) return;
		
		for(int i=0; i<iMainStageNum; i++)
		{
			for(int j=0; j<iSubStageNum; j++)
			{
				for(int k=0; k<iRankingMaxNum; k++)
				{
					// With 36 sub stages and 3 ranks, main 1, sub 2, rank 0 gives 216 + 12 + 0 = 228
					// for the score and 229 for the time.
					int iValue = (i*iSubStageNum*iRankingMaxNum*2) + (j*iRankingMaxNum*2) + (k*2);
					if(iValue > aValues.Length -1 ){
						return;
					}
					if(aValues[iValue].GetType() == typeof(string))
						m_ClearData.ClearData[i][j][k].TotalScore = System.Convert.ToInt32(aValues[iValue]);
					
					if(iValue+1 > aValues.Length -1 ){
						return;
					}
					if(aValues[iValue+1].GetType() == typeof(string))
						m_ClearData.ClearData[i][j][k].RemainTime = (float)System.Convert.ToDouble(aValues[iValue+1], System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}
	}
	
	void SavePlayerPrefsData()
	{
		// Writes values in the same main, sub, rank order that LoadPlayerPrefsData reads, with a
		// comma between values and none after the last, so the count stays even.
		string strScores = "";
		for(int i=0; i<iMainStageNum; i++)
		{
			for(int j=0; j<iSubStageNum; j++)
			{
				for(int k=0; k<iRankingMaxNum; k++)
				{
					strScores += m_ClearData.ClearData[i][j][k].TotalScore;
					strScores += ",";
					// Invariant culture keeps a decimal point in the time, since a comma separator
					// would split one value into two.
					strScores += m_ClearData.ClearData[i][j][k].RemainTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
					if(i != iMainStageNum-1 || j != iSubStageNum-1 || k != iRankingMaxNum-1) strScores += ",";
				}
			}
		}
		PlayerPrefs.SetString("FireMonData", strScores);
	}
	
	//몇등했나 리턴, 아님 -1
	public int RecordStageClearTime(int _iMainStage, int _iSubstage, int _PlayScore, float _RemainTime)
	{
		// Main stage is 0-based but sub stage arrives 1-based; a main or sub index at or above its
		// count returns -1 without saving.
		int _iStage = _iSubstage - 1;
		if(_iMainStage >= iMainStageNum) return -1;
		if(_iStage >= iSubStageNum) return -1;
		
		int iVal = -1;
		
		for(int i=0; i<iRankingMaxNum; i++)
		{
			// A score must be strictly higher to take a place, so a tie keeps the older record.
			if(m_ClearData.ClearData[_iMainStage][_iStage][i].TotalScore < _PlayScore)
			{
				// Shifts the lower places down and drops the last: with scores [900, 500, 300] and
				// a new 600, slot 2 takes 500 and slot 1 gets 600, giving [900, 600, 500] and rank
				// 1.
				for(int j=iRankingMaxNum-1; j>i; j--)
				{
					m_ClearData.ClearData[_iMainStage][_iStage][j] = m_ClearData.ClearData[_iMainStage][_iStage][j-1];
				}
					
				m_ClearData.ClearData[_iMainStage][_iStage][i].TotalScore = _PlayScore;
				m_ClearData.ClearData[_iMainStage][_iStage][i].RemainTime = _RemainTime;
				
				// Every new placement is saved to PlayerPrefs immediately.
				SaveData();
				iVal = i;
				break;
			}
		}
		
		return iVal;
						
	}
	
	//스테이지 로직
	public void ReTryStage()
	{
		StartStage(iCurrentMainStage, iCurrentSubStage);
	}
	
	public void NextStage()
	{
		int iNext = iCurrentSubStage + 1;
		StartStage(iCurrentMainStage, iNext);
	}
	
	public void StartStage(int _iMainStage, int _iSubStage)
	{
		iCurrentMainStage = _iMainStage;
		iCurrentSubStage = _iSubStage;
		
		// Only stores the chosen stage and loads the Loading scene additively.
		Application.LoadLevelAdditive("Loading");
	}
	
	public string GetStageName()
	{
		// Gives main-sub, e.g. "1-5"; the '-' char is appended as text because the left operand is
		// already a string.
		return iCurrentMainStage.ToString() + '-' + iCurrentSubStage.ToString();
	}
	
	public void OutGameBGMStop()
	{
		Start_BGM.Stop();
	}
	
	public void OutGameBGMStart()
	{
		Start_BGM.Play();
	}	
	
	
	public string url = "http://203.0.113.25/unityxml.asp";
	/// <summary>
	/// Downloads an XML ranking document, shows its text in the attached GUIText, prints each
	/// element, text and end tag, then deserializes it as wwwLoadData and prints the first entry.
	/// </summary>
	IEnumerator LoadRankingData() {
		WWW www = new WWW(url);
		yield return www;
		guiText.text=www.text;
    
	    System.IO.StringReader stream = new System.IO.StringReader(www.text);
	    System.Xml.XmlTextReader reader = null;
	 
	    reader = new System.Xml.XmlTextReader(stream);
	    // A null resolver keeps the reader from loading external DTDs or entities.
	    reader.XmlResolver = null;
	 
	    // Parse the file and display each of the nodes.
	    while (reader.Read()) { 
	        switch (reader.NodeType) { 
	            case System.Xml.XmlNodeType.Element: 
	                string info = "<" + reader.Name;
	                while (reader.MoveToNextAttribute()) 
	                    info += " " + reader.Name + "='" + reader.Value + "'";

	                info += ">";
	                print(info);
	                break;
	                case System.Xml.XmlNodeType.Text: 
	                //Display the text in each element.
	                print(reader.Value);
	                break; 
	               
	            case System.Xml.XmlNodeType.EndElement: 
	                //Display the end of the element. 
	                string endl = "</" + reader.Name;
	                endl += ">";
	                print(endl);
	                break; 
	        } 
	  	} 
		
		StringReader r = new StringReader(www.text);
       	string _info = r.ReadToEnd();
       	r.Close();
		
		print(_info);
		
		System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(wwwLoadData));
		MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(_info));
		XmlTextReader dataReader = new XmlTextReader(memoryStream);
		dataReader.XmlResolver = null;
		
		wwwLoadData loadData = xs.Deserialize(dataReader) as wwwLoadData;
		
		print(loadData.Data[0].name + loadData.Data[0].score + loadData.Data[0].date);
	}
	
	public class wwwLoadData {
	    public newData[] Data = new newData[3];
	}
	
	public class newData
	{
		public string name;
		public int score;
		public System.DateTime date;
	}
	
	
	
	public string addscoreURL = "http://203.0.113.25/insertscore.asp?";
	/// <summary>
	/// Sends a username and score as query parameters and only reports a request error.
	/// </summary>
	IEnumerator SaveRankingData() {
		string username = "test";
		int score = 90000;
		string send_url = addscoreURL + "username=" + username + "&score=" + score; 
		WWW hs_post = new WWW(send_url);
	   
		yield return hs_post;
	   
		if (hs_post.error != null){
			//handle error
	        print("PostScore() Error!!!" + hs_post.error); 
	    } 
	}
	
	/// <summary>
	/// 스테이지 클리어 기록 세이브 (PlayerPrefs)
	/// </summary>
	public void SaveData()
	{
		SavePlayerPrefsData();
	}
			
	private void SaveXMLData()
	{
		// Serializes the whole record table to XML and overwrites SaveData.xml in _FileLocation.
		_data = SerializeObject(m_ClearData);
		CreateXML();
		Debug.Log(_data);
	}
	
	// serializes an object.
	private string SerializeObject(object pObject){
	    string XmlizedString = null;
	    MemoryStream memoryStream = new MemoryStream();
	    XmlSerializer xs = new XmlSerializer(typeof(LevelClearData));
	    XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
	    xs.Serialize(xmlTextWriter, pObject); 
	    memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
	    XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
	    return XmlizedString;
	}
	
	// Converts an array of UTF-8 bytes to a string.
	string UTF8ByteArrayToString(byte[] characters){
	    UTF8Encoding encoding = new UTF8Encoding();
	    string constructedString = encoding.GetString(characters);
	    return (constructedString);
	}
	
	// creates the file if it doesn't exist. otherwise, it clears the file. 
	// Then it writes the data to that file.
	private void CreateXML(){
	    StreamWriter writer;
	    // CreateText truncates an existing file, so the write always starts from an empty file.
	    FileInfo t = new FileInfo(_FileLocation + '/' + _FileName);

	    if(!t.Exists){
	        writer = t.CreateText();
	    }
	    else{
	        writer = t.CreateText();
	    }
	    writer.Write(_data);
	    writer.Close();
	    Debug.Log("File written.");
	}
	
	
	// loads the clear records.
	public void LoadData(){
		LoadPlayerPrefsData();
	}
	
	private void LoadXMLData()
	{
		LoadXML();
		// Replaces the records only when the file had content.
		if(_data.ToString() != ""){
	        m_ClearData = (LevelClearData)DeserializeObject(_data);
	    }
	}
	
	// loads the data, then stores it in the _data string.
	private void LoadXML()
	{
	    print("File Read" + _FileLocation + '/' + _FileName);
	    StreamReader r = File.OpenText(_FileLocation + '/' + _FileName);
	    string _info = r.ReadToEnd();
	    r.Close();
	    _data=_info;
	}
	
	// deserializes a LevelClearData object
	private object DeserializeObject(string pXmlizedString){
	    XmlSerializer xs = new XmlSerializer(typeof(LevelClearData));
	    MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
	    return xs.Deserialize(memoryStream);
	}
	
	// converts a string to an array of bytes.
	byte[] StringToUTF8ByteArray(string pXmlString){
	    UTF8Encoding encoding = new UTF8Encoding();
	    byte[] byteArray = encoding.GetBytes(pXmlString);
	    return byteArray;
	}
}
