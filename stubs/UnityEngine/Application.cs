// Stands in for Unity's Application: Quit ends the stand-in's loop, OpenURL shows the address.
namespace UnityEngine
{
	public static class Application
	{
		public static void Quit()
		{
			if (!PlayerLoop.QuitRequested)
				PlayerLoop.Print("[quit]");
			PlayerLoop.QuitRequested = true;
		}

		public static void OpenURL(string url) => PlayerLoop.Print("[url] " + url);
	}
}
