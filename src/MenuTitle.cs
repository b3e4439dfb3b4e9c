/*
 * Title screen controller. Start labels the map size, difficulty and situation toggles from their
 * enum texts. DisplayNewGameSettings turns on the toggle matching each saved choice and shows the
 * settings panel. StartNewGame copies the checked toggles into GameControl's static choices and
 * SaveData, saves, fades in fadeImage over two seconds, and then loads the game scene. Each toggle
 * array is indexed in the same order as its enum's values.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTitle : MonoBehaviour
{
    // メニュー画面のパネル格納用
    public GameObject menuListPanel;

    // フェードイン処理用
    public Image fadeImage;

    // ゲーム選択肢格納用
    public GameObject newGameSettingsImage;

    // ニューゲーム設定用パネル格納用
    public Toggle[] mapSizeToggles;

    public Toggle[] difficultyToggles;

    public Toggle[] situationToggles;

    // 遷移先シーン名
    string jumpSceneName;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < mapSizeToggles.Length; i++)
        {
            // Toggle i is labelled with enum value i, so the arrays must follow the order of
            // MapSizeItems, DifficultyLevels and Situation.
            Text itemText = mapSizeToggles[i].transform.FindChild("Label").GetComponent<Text>();
            itemText.text = ((MapSizeItems)i).GetText();
        }
        for (int i = 0; i < difficultyToggles.Length; i++)
        {
            Text difficultyText = difficultyToggles[i].transform.FindChild("Label").GetComponent<Text>();
            difficultyText.text = ((DifficultyLevels)i).GetText();
        }

        for (int i = 0; i < situationToggles.Length; i++)
        {
            Text itemText = situationToggles[i].transform.FindChild("Label").GetComponent<Text>();
            itemText.text = ((Situation)i).GetText();
        }
    }

    // Update is called once per frame
    void Update ()
    {

    }

   
    // ゲームスタートボタンを押して、ゲームシーンに移行する。
    public void StartNewGame ()
    {
        // Only the first checked toggle counts; if none is checked, the previous GameControl
        // choice and saved value are left unchanged.
        for ( int i=0 ; i < mapSizeToggles.Length ; ++i ){
            if ( mapSizeToggles[i].isOn == true)
            {
                GameControl.mapSizeChoice = (MapSizeItems)i;
                SaveData.Instance.mapSizeItem = GameControl.mapSizeChoice;
                break;
            }
        }

        for (int i = 0; i < difficultyToggles.Length; ++i)
        {
            if (difficultyToggles[i].isOn == true)
            {
                GameControl.difficultyChoice = (DifficultyLevels)i;
                SaveData.Instance.difficultyLevel = GameControl.difficultyChoice;
                break;
            }
        }

        for (int i = 0; i < situationToggles.Length; ++i)
        {
            if (situationToggles[i].isOn == true)
            {
                GameControl.situationChoice = (Situation)i;
                SaveData.Instance.situationItem = GameControl.situationChoice;
                break;
            }
        }
        SaveData.Instance.Save();

        AppSound.instance.SE_OK.Play();

        // The target scene is kept in a field because Invoke calls SceneJump by name with no
        // arguments.
        jumpSceneName = "GameMapScene"; 

        fadeImage.gameObject.SetActive(true);
        // Starting at alpha 0 makes the cross-fade below ramp the image from transparent to opaque
        // over 2 seconds.
        fadeImage.canvasRenderer.SetAlpha(0.0f);

        fadeImage.CrossFadeAlpha (1, 2, false);

        // The 2-second delay matches the fade length, so the scene loads once the image is opaque.
        Invoke ("SceneJump", 2.0f);
    }

    public void SceneJump ()
    {
        Debug.Log(string.Format("Start Game : {0}", jumpSceneName));
        Application.LoadLevel(jumpSceneName);
    }

    // ニューゲームボタンを押して、ゲーム設定を表示する。
    public void DisplayNewGameSettings()
    {

        for (int i = 0; i < mapSizeToggles.Length; ++i)
        {

	        // A saved index past the end of the array leaves every toggle in this group off.
	        if (i == (int)SaveData.Instance.mapSizeItem){

                mapSizeToggles[i].isOn = true;

	        } else {

                mapSizeToggles[i].isOn = false;

	        }
	    }

        for (int i = 0; i < difficultyToggles.Length; ++i)
        {

            if (i == (int)SaveData.Instance.difficultyLevel)
            {

                difficultyToggles[i].isOn = true;

            }
            else
            {

                difficultyToggles[i].isOn = false;

            }
        }

        for (int i = 0; i < situationToggles.Length; ++i)
        {

            if (i == (int)SaveData.Instance.situationItem)
            {

                situationToggles[i].isOn = true;

            }
            else
            {

                situationToggles[i].isOn = false;

            }
        }


        // Swaps the main menu for the settings panel.
        menuListPanel.SetActive(false);

        newGameSettingsImage.SetActive(true);

        AppSound.instance.SE_OK.Play();
    }

    // ゲーム終了ボタンを押してゲームを終了する。
    public void QuitGame()
    {
        Debug.Log("Quit Game");
        Application.Quit();
    }
}
