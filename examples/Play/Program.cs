// The start: does the Unity player's part and no more. It registers the first scene as the player
// would load it, loads it, steps the engine stand-in until the room scene is active and prints the
// pet's state.
using System;
using DAL;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	const string FirstScene = "Init_Scene";

	static int Main()
	{
		EngineLoop.RegisterScene(FirstScene, () =>
		{
			new GameObject("InitController").AddComponent<InitController>();
			var bar = new GameObject("LoadingProgressBar").AddComponent<UISlider>();
			var loading = new GameObject("LoadingGameScene");
			loading.SetActive(false);
			loading.AddComponent<LoadingGameScene>().mLoadingProgressBar = bar;
			loading.SetActive(true);
		});
		SceneManager.LoadScene(FirstScene);

		string room = null;
		for (int frame = 0; frame < 2000; frame++)
		{
			EngineLoop.Step(1f / 30f);
			string active = SceneManager.GetActiveScene().name;
			if (active != FirstScene && !string.IsNullOrEmpty(active))
			{
				room = active;
				break;
			}
		}
		if (room == null)
		{
			Console.Error.WriteLine("The room scene was not reached.");
			return 1;
		}
		Console.WriteLine("Scene: " + room);
		Console.WriteLine(DALPetInfo.GetString());
		Console.WriteLine(DALPetExp.GetString());
		Console.WriteLine(DALPetStatus.GetString());
		EngineLoop.SendApplicationQuit();
		return 0;
	}
}
