using UnityEngine;
using DG.Tweening;

/// <summary>
/// The menu layout: the main menu, the play-mode and characters menus and the exit dialogue. The
/// selected character is kept in PlayerPrefs for the race.
/// </summary>
public class MenuController : BaseController
{
	public static MenuController Instance;

	public GameObject main_menu, play_mode_menu, characters_menu, exit_dialogue;

	/// <summary>
	/// Index i shows the rider whose PlayerParams.ID is i.
	/// </summary>
	public GameObject[] characters;

	private int character;

	void Awake()
	{
		Instance = this;
		character = PlayerPrefs.GetInt("Character");
	}

	public override void Init()
	{
		ShowMenu();
	}

	public void ShowMenu()
	{
		ShowPanel(main_menu);
		exit_dialogue.SetActive(false);
	}

	public void ShowExitDialogue()
	{
		exit_dialogue.SetActive(!exit_dialogue.activeSelf);
	}

	public void ChangeCharacter(bool next)
	{
		character = (character + (next ? 1 : characters.Length - 1)) % characters.Length;
		ShowCharacter();
		PlayerPrefs.SetInt("Character", character);
	}

	public void ShowCharactersSelectMenu()
	{
		ShowPanel(characters_menu);
		ShowCharacter();
	}

	public void ShowPlayModeMenu(float delay)
	{
		DOVirtual.DelayedCall(delay, () => ShowPanel(play_mode_menu));
	}

	void ShowPanel(GameObject panel)
	{
		main_menu.SetActive(panel == main_menu);
		play_mode_menu.SetActive(panel == play_mode_menu);
		characters_menu.SetActive(panel == characters_menu);
	}

	void ShowCharacter()
	{
		for (int i = 0; i < characters.Length; i++)
		{
			characters[i].SetActive(i == character);
		}
	}
}
