/*
 * Mirrors player settings and progress flags between public int and string fields and PlayerPrefs
 * keys. LoadLocalData seeds defaults on the first run and then copies stored values into the
 * fields. SaveLocalData writes the fields back, and a field change persists only once it is
 * called. Reset wipes every stored key, which makes the next load behave as a first run again. The
 * instance is found lazily in the scene and cached.
 */
using UnityEngine;

public class LocalDataManager : MonoBehaviour
{
    protected static LocalDataManager _instance = null;
    public static LocalDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(LocalDataManager)) as LocalDataManager;
            }

            return _instance;
        }
    }
	
	int IsFirstLoad;
	
	/// <summary>
	/// These are plain public ints used as flags or counters. The key names in SaveLocalData and
	/// LoadLocalData must match exactly, because a key that was never written reads back as 0.
	/// </summary>
	public int Achievement1 = 0;
	public int Achievement2 = 0;
	public int Achievement3 = 0;
	public int Achievement4 = 0;
	public int Achievement5 = 0;
	public int SoundOn = 0;
    public int AleadyShowTip = 0;
    public int AleadyShowFreeWorldEnterMark = 0;
    public int AleadyShowSpeedUpGuide = 0;
    public int AleadyShowManualUpGuide = 0; 
	public int Today = 0;
	public int AttendanceIndex = 0;
	public int AleadySeenIntro = 0;
	public int IsChangeAttendDay = 0;
    public int EditorTuto = 0;
    public int IsAlreadyShowRecommendLevel = 0;
    public int IsGradeAppStoreRating = 0;
    public int IsAlreadyEnterMainMenu = 0;
    public int IsNoMoreShowEventPopup = 0;
    public int IsAlreadyGetRecommender = 0;
    public int IsAlreadyShowThemaOpen = 0;
    //setting save default language , nation
    public string currSettingLanguage = "";
    public string currSettingNation = "";

    //Add Storybook IngameUI - Lock Popup 
    public int IsAlreadyShowFreeHeart = 0;
    public int IsAlreadyShowTrophyWinner = 0;

    //Story-Book
    public int IsGetNewStorybook = 0;
    public int IsGetPreApplyCharacter = 0;



    public void Reset()
    {
        // Removes every key, including isFirst, so the next LoadLocalData turns sound back on and
        // rewrites all saved keys from the in-memory fields.
        PlayerPrefs.DeleteAll();
    }

    public void SaveLocalData()
    {
        PlayerPrefs.SetInt("achievement1", Achievement1);
        PlayerPrefs.SetInt("achievement2", Achievement2);
        PlayerPrefs.SetInt("achievement3", Achievement3);
        PlayerPrefs.SetInt("achievement4", Achievement4);
        PlayerPrefs.SetInt("achievement5", Achievement5);

        PlayerPrefs.SetInt("soundOn", SoundOn);
        PlayerPrefs.SetInt("showTip", AleadyShowTip);
        PlayerPrefs.SetInt("showFreeWorldEnterMark", AleadyShowFreeWorldEnterMark);
        PlayerPrefs.SetInt("showSpeedUpGuide", AleadyShowSpeedUpGuide);
        PlayerPrefs.SetInt("showManualUpGuide", AleadyShowManualUpGuide);

        PlayerPrefs.SetInt("today", Today);
        PlayerPrefs.SetInt("attendance", AttendanceIndex);
        PlayerPrefs.SetInt("isChangeAttendDay", IsChangeAttendDay);

        PlayerPrefs.SetInt("aleadySeenIntro", AleadySeenIntro);
        PlayerPrefs.SetInt("editorTuto", EditorTuto);
        PlayerPrefs.SetInt("gradeAppStoreRating", IsGradeAppStoreRating);
        PlayerPrefs.SetInt("aleadyGetRecommender", IsAlreadyGetRecommender);

        PlayerPrefs.SetString("currLanguage", currSettingLanguage);
        PlayerPrefs.SetString("currNation", currSettingNation);


        //Story-Book
        PlayerPrefs.SetInt("getNewStorybook", IsGetNewStorybook);
        PlayerPrefs.SetInt("getPreapplyCharacter", IsGetPreApplyCharacter);

    }
	
	public void LoadLocalData()
	{
		// A missing isFirst key marks a first run: sound defaults to on, and SaveLocalData writes
		// the current field values, so every key read below exists before it is read.
		if(!PlayerPrefs.HasKey("isFirst"))
		{
			IsFirstLoad = 1;
			PlayerPrefs.SetInt("isFirst", IsFirstLoad);
			
			SoundOn = 1;
			PlayerPrefs.SetInt("soundOn", SoundOn);
			
			SaveLocalData();
		}
		else
		{
			IsFirstLoad = PlayerPrefs.GetInt("isFirst");
			// On later runs, isFirst and soundOn come from storage instead of being reset to
			// defaults.
			SoundOn = PlayerPrefs.GetInt("soundOn");
		}
		
		// For a key that was never saved, PlayerPrefs.GetInt returns 0.
		Achievement1 = PlayerPrefs.GetInt("achievement1");
		Achievement2 = PlayerPrefs.GetInt("achievement2");
		Achievement3 = PlayerPrefs.GetInt("achievement3");
		Achievement4 = PlayerPrefs.GetInt("achievement4");
		Achievement5 = PlayerPrefs.GetInt("achievement5");

        AleadyShowTip = PlayerPrefs.GetInt("showTip");
        AleadyShowFreeWorldEnterMark = PlayerPrefs.GetInt("showFreeWorldEnterMark");
        AleadyShowSpeedUpGuide = PlayerPrefs.GetInt("showSpeedUpGuide");
        AleadyShowManualUpGuide = PlayerPrefs.GetInt("showManualUpGuide");

		Today = PlayerPrefs.GetInt("today");
		AttendanceIndex = PlayerPrefs.GetInt("attendance");
		IsChangeAttendDay = PlayerPrefs.GetInt("isChangeAttendDay");
		
		AleadySeenIntro = PlayerPrefs.GetInt("aleadySeenIntro");
		EditorTuto = PlayerPrefs.GetInt("editorTuto");
		IsGradeAppStoreRating = PlayerPrefs.GetInt("gradeAppStoreRating");
		IsAlreadyGetRecommender = PlayerPrefs.GetInt("aleadyGetRecommender");

        currSettingLanguage = PlayerPrefs.GetString("currLanguage");
        currSettingNation = PlayerPrefs.GetString("currNation");

        //Story-Book
        IsGetNewStorybook = PlayerPrefs.GetInt("getNewStorybook");
        IsGetPreApplyCharacter = PlayerPrefs.GetInt("getPreapplyCharacter");
    }
}
