/*
 * Option panel controller. When the panel opens, it shows the saved BGM volume, SE volume and
 * tutorial setting in a slider and toggle. Each change is written straight into SaveData, and the
 * file is saved when the panel closes. Start has to run before DisplayOptionPanel because it finds
 * the controls by child name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOption : MonoBehaviour
{
    // 各パネルの格納用
    public GameObject menuListPanel;
    public GameObject optionPanel;
    
    Slider bgmVolumeSlider;
    Slider seVolumeSlider;

    Toggle tutorialToggle;

    // Use this for initialization
    void Start ()
    {
        // The child names must match the panel's hierarchy; if one is missing, GetComponent is
        // called on null.
        bgmVolumeSlider = optionPanel.transform.FindChild("BGMSlider").GetComponent<Slider>();
        seVolumeSlider = optionPanel.transform.FindChild("SESlider").GetComponent<Slider>();

        tutorialToggle = optionPanel.transform.FindChild("Tutorial Toggle").GetComponent<Toggle>();
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    // オプションボタンを押してオプションパネルを表示する。
    public void DisplayOptionPanel()
    {
        AppSound.instance.SE_OK.Play();
        menuListPanel.SetActive(false);
        optionPanel.SetActive(true);

        // Setting these values may fire the slider and toggle change handlers below, which write
        // the same values back.
        bgmVolumeSlider.normalizedValue = SaveData.Instance.SoundBGMVolume;
        seVolumeSlider.normalizedValue = SaveData.Instance.SoundSEVolume;

        tutorialToggle.isOn = SaveData.Instance.TutorialOn;
    }

    // 閉じるボタンを押してオプションパネルを閉じる。
    public void CloseOptionPanel()
    {
        // Saving happens only here, so changes from the handlers below stay in memory until the
        // panel closes.
        SaveData.Instance.Save();
        AppSound.instance.SE_OK.Play();
        optionPanel.SetActive(false);
        menuListPanel.SetActive(true);
    }

    // BGMスライダを変えてBGMの音量を設定する。
    public void ChangeBGMSlider( float volume)
    {
        SaveData.Instance.SoundBGMVolume = volume;

        // SetBGMVolume takes no argument, so the new volume reaches it through SaveData, which is
        // therefore set first.
        AppSound.instance.SetBGMVolume();
    }

    // SEスライダを変えてSEの音量を設定する。
    public void ChangeSESlider(float volume)
    {
        SaveData.Instance.SoundSEVolume = volume;
        
        // Like the BGM handler, the volume reaches SetSEVolume through SaveData, so the field is
        // written first.
        AppSound.instance.SetSEVolume();
    }

    // チュートリアルトグルを変えてチュートリアルを表示するかしないかを設定する。
    public void SwitchTutorialToggle(bool isOn)
    {
        SaveData.Instance.TutorialOn = isOn;
    }
}
