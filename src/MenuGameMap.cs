/*
 * Button handlers for the in-game menu. Opening and closing the menu panel also switches GameState
 * between MenuWindow and Normal. The remaining handlers quit the application or load the title
 * scene by name.
 */
using UnityEngine;

public class MenuGameMap : MonoBehaviour
{
    // メニュー画面のパネル格納用
    public GameObject menuListPanel;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    // メニューボタンを押してメニュー一覧と終了ボタンを表示させる。
    public void DisplayMenuList()
    {
        AppSound.instance.SE_OK.Play();
        GameState.ChangeState(GameState.States.MenuWindow);
        menuListPanel.SetActive(true);
    }

    // ゲームに戻るボタンを押して一覧から戻る
    public void ReturnToGame()
    {
        AppSound.instance.SE_CANCEL.Play();
        GameState.ChangeState(GameState.States.Normal);
        menuListPanel.SetActive(false);
    }

    // ゲーム終了ボタンを押してゲームを終了する。
    public void QuitGame()
    {
        Debug.Log("Quit Game");
        Application.Quit();
    }

    public void ReturnToTitle()
    {
        AppSound.instance.SE_OK.Play();
        Debug.Log(string.Format("Return To Title"));
        // Loads by scene name, so a scene called MenuTitle must be included in the build.
        Application.LoadLevel("MenuTitle");
    }
}
