using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	static class TestEnvironment
	{
		// Runs when the test assembly loads, before any game class reads persistentDataPath.
		[ModuleInitializer]
		internal static void Init()
		{
			string dir = Path.Combine(Path.GetTempPath(), "pet-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		}
	}

	/// <summary>
	/// Base of every test: a clean engine, and the exceptions the engine caught in game code.
	/// The game's DAL keeps static state across tests, so tests assert on what they changed.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly List<string> Exceptions = new List<string>();
		int savedLevel = -1;

		protected GameTest()
		{
			EngineLoop.Reset();
			Application.logMessageReceived += OnLog;
		}

		void OnLog(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Exception) Exceptions.Add(condition);
		}

		public virtual void Dispose()
		{
			if (savedLevel >= 0) SetLevel(savedLevel);
			Application.logMessageReceived -= OnLog;
		}

		/// <summary>Puts the pet at a level through the game's save file ("pe"); Dispose puts the old level back.</summary>
		protected void SetLevel(int level)
		{
			DAL.DALPetExp.Load();
			if (savedLevel < 0) savedLevel = DAL.DALPetExp.GetCurrentLevel();
			string file = DB.PlatformHelper.PersistenceDataPath() + "/pe";
			var jo = DB.DBJsonStorage.LoadConfig(file);
			jo["currentLevel"] = level;
			DB.DBJsonStorage.SaveConfig(file, jo);
			DAL.DALPetExp.ReLoad();
		}

		protected static void Step(int frames = 1, float seconds = 1f / 30f)
		{
			for (int i = 0; i < frames; i++) EngineLoop.Step(seconds);
		}

		/// <summary>Steps until the active scene is the one named, at most maxFrames.</summary>
		protected static bool StepUntilScene(string scene, int maxFrames = 2000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (SceneManager.GetActiveScene().name == scene) return true;
				EngineLoop.Step(1f / 30f);
			}
			return SceneManager.GetActiveScene().name == scene;
		}

		/// <summary>The first scene as the start registers it: InitController and LoadingGameScene.</summary>
		protected static void RegisterFirstScene(string name = "Init_Scene")
		{
			EngineLoop.RegisterScene(name, () =>
			{
				new GameObject("InitController").AddComponent<InitController>();
				var bar = new GameObject("LoadingProgressBar").AddComponent<UISlider>();
				new GameObject("LoadingGameScene").AddComponent<LoadingGameScene>().mLoadingProgressBar = bar;
			});
		}

		/// <summary>Boots the game as the start does and returns the room scene reached.</summary>
		protected static string Boot()
		{
			RegisterFirstScene();
			SceneManager.LoadScene("Init_Scene");
			Step();
			for (int i = 0; i < 2000 && SceneManager.GetActiveScene().name == "Init_Scene"; i++) Step();
			return SceneManager.GetActiveScene().name;
		}

		/// <summary>A new run of the game: these kept-alive classes' once-per-process flags go back to false.</summary>
		protected static void NewRun(params Type[] keepers)
		{
			foreach (var t in keepers)
				t.GetField(t == typeof(InitController) ? "s_inited" : "s_m_inited", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		}

		protected static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		protected static T Add<T>(string name) where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		protected static void Click(GameObject go)
		{
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
