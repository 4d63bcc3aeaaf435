// Stand-in for the player (the host): what the missing prefabs of the popups and menu screens hold
// where the game's code counts, lays out or hits their children: the buttons, each on the "GUI"
// layer with a BoxCollider, at its own place in its window (the GUI camera shows 17.8 x 10 units of
// it) so that a tap lands on it alone. A button that the code places itself only gets its layer and
// collider.
using UnityEngine;

public static class Prefabs
{
	private const string Popups = "Prefabs/Game_Logic/GUI/_POPUP/";
	// How far a window's buttons reach toward the camera: the menu's pictures behind a window are
	// deep boxes too, and the touch's ray takes the nearest.
	private const float Reach = 10f;

	public static void Prime()
	{
		// The menu's options and achievements buttons.
		Gui(Template("Prefabs/Game_Logic/GUI/_GUI_MENU/gui_menuOptions"), Reach);
		Gui(Template("Prefabs/Game_Logic/GUI/_GUI_MENU/gui_menuAchievemts"), Reach);

		// The test buttons, on the menu's leading panel (left of the first episode), in a holder of
		// their own: the panel moves the first child of each of its parts, and scales itself by 13.
		Transform tests = Template("Prefabs/Game_Logic/_LevelSelection4").Find("GUI_EpisodesSelect").Find("gui_menucastle_0").Find("9_test");
		tests.localPosition = new Vector3(0f, -0.25f, -0.01f);
		tests = tests.Find("buttons");
		Button(tests, "TestButtonShowScore", -0.15f, 0f, 0.1f, 0.05f, 1f);
		Button(tests, "TestButtonUnlockAll", 0.15f, 0f, 0.1f, 0.05f, 1f);
		// The game's logo in the middle of the same panel, a GUI item that the menu's touches reach.
		Transform logo = tests.parent.parent.Find("4_logo");
		logo.localPosition = new Vector3(0f, 0f, -0.01f);
		Button(logo, "gui_menu_logo", 0f, 0f, 0.3f, 0.1f, 1f);

		// Options: the close button ("confirm") goes to the screen's corner by itself.
		Transform options = Template(Popups + "gui_popup_options");
		Gui(options.Find("confirm"), Reach);
		Button(options, "musicOnOff", -4f, 2f, 3f, 1f, Reach);
		Button(options, "sfxOnOff", -4f, 0.5f, 3f, 1f, Reach);
		Button(options, "unlockAll", -4f, -1f, 3f, 1f, Reach);
		Button(options, "language", 4f, 2f, 3f, 1f, Reach);
		Button(options, "resetProfile", 4f, 0.5f, 3f, 1f, Reach);
		Button(options, "purchase", 4f, -1f, 3f, 1f, Reach);

		// The message boxes: their answers under the text.
		Transform two = Template(Popups + "gui_TwoButton");
		Button(two, "confirm", -2f, -2f, 3f, 1f, Reach);
		Button(two, "exit", 2f, -2f, 3f, 1f, Reach);
		Button(Template(Popups + "gui_OneButton"), "exit", 0f, -2f, 3f, 1f, Reach);

		// Credits: the close button goes to the corner, the two links to the bottom, by themselves.
		Transform credits = Template(Popups + "CreditsAndPrivacy");
		Gui(credits.Find("top").Find("close_credits"), Reach);
		Gui(credits.Find("privacy"), Reach);
		Gui(credits.Find("term"), Reach);

		// A locked episode's offer: buy this episode, buy them all, or go back.
		Transform offer = Template(Popups + "unlock_episode").Find("gui_buy_dialog").Find("gui_messagebox_buyF");
		Button(offer, "unlock_ep", -2f, -1.5f, 3f, 1f, Reach);
		Button(offer, "unlock_all", 2f, -1.5f, 3f, 1f, Reach);
		Button(offer, "exit", 4.5f, 2.5f, 1f, 1f, Reach);

		// The achievements screen (and the score table, made from the same prefab): its close button
		// goes to the corner by itself.
		Gui(Template("Prefabs/Game_Logic/GUI/_GUI_SHOP/AchForeground").Find("down").Find("close_ach"), Reach);

		// A level's result and fail screens, where the level's GUI camera (ActionGUIManager's, at
		// 0, 1000, -10) looks, with the after-game buttons along their bottom.
		foreach (string screen in new string[] { "_RewardScreen_Nov12", "_FailScreen" })
		{
			Transform window = Template("Prefabs/Game_Logic/GUI/_GUI_REWARD/" + screen);
			window.position = new Vector3(0f, 1000f, 0f);
			Button(window, "buttonPrev_envelope", -4.5f, -3.5f, 2.5f, 1f, Reach);
			Button(window, "buttonMenu_envelope", -1.5f, -3.5f, 2.5f, 1f, Reach);
			Button(window, "buttonNext_envelope", 1.5f, -3.5f, 2.5f, 1f, Reach);
			Button(window, "buttonSkip_envelope", 4.5f, -3.5f, 2.5f, 1f, Reach);
		}
	}

	private static Transform Template(string path)
	{
		return ((GameObject)Resources.Load(path, typeof(GameObject))).transform;
	}

	// A button at its place in the window, of its size there.
	private static void Button(Transform window, string name, float x, float y, float width, float height, float depth)
	{
		Transform button = window.Find(name);
		button.localPosition = new Vector3(x, y, -0.1f);
		button.localScale = new Vector3(width, height, 1f);
		Gui(button, depth);
	}

	// A button of the GUI layer, its collider as deep as depth toward the camera.
	private static void Gui(Transform button, float depth)
	{
		button.gameObject.layer = LayerMask.NameToLayer("GUI");
		BoxCollider box = button.gameObject.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0f, 0.5f - depth * 0.5f);
		box.size = new Vector3(1f, 1f, depth);
	}
}
