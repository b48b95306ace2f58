/*
 * Drives the startup scenes frame by frame and checks what they leave behind: the room reached
 * after boot, five pet status records, a file named pi under the persistent data path, a full
 * loading bar, the recorded game start time and the quit time saved by the back key. Every test
 * also expects no exception to have been logged. The second test changes the saved scene, so it
 * puts it back in a finally block.
 */
using System;
using System.IO;
using DAL;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void BootLoadsDataAndReachesTheRoom()
		{
			Assert.Equal("LivingRoom_Scene", Boot());
			Assert.NotNull(InitController.GetSingleton());
			Assert.Equal(5, DALPetStatus.AllList().Count);
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "pi")));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void StartCallsGameStartOnceAndResumesTheSavedScene()
		{
			NewRun(typeof(InitController));
			// The current scene is captured here so the finally block can put it back even if an
			// assert fails.
			string saved = DALPetInfo.GetCurrentSence();
			DateTime before = DateTime.Now;
			try
			{
				DALPetInfo.SetCurrentSence("BedRoom_Scene");
				RegisterFirstScene();
				SceneManager.LoadScene("Init_Scene");
				Step();
				// The bar is looked up one frame after Init_Scene loads, and it must read 1 once
				// BedRoom_Scene has been reached.
				var bar = UnityEngine.Object.FindObjectOfType<UISlider>();
				Assert.True(StepUntilScene("BedRoom_Scene"));
				Assert.Equal(1f, bar.value);

				var init = InitController.GetSingleton();
				Assert.True(init != null);
				DateTime started = DALPetInfo.GameStartTime;
				Assert.True(started >= before);

				// A second InitController added after boot must compare equal to null a frame
				// later, while the singleton and the start time stay unchanged, so GameStart has
				// run only once.
				var second = Add<InitController>("InitController");
				Step();
				Assert.True(second == null);
				Assert.Same(init, InitController.GetSingleton());
				Assert.Equal(started, DALPetInfo.GameStartTime);
				Assert.Empty(Exceptions);
			}
			finally
			{
				DALPetInfo.SetCurrentSence(saved);
				DALPetInfo.GameStart();
			}
		}

		[Fact]
		public void SplashLoadsBuildIndexOneWithItsBar()
		{
			UISlider bar = null;
			EngineLoop.RegisterScene("Splash_Scene", () =>
			{
				bar = Add<UISlider>("LoadingProgressBar");
				Add<LoadSceneScript>("LoadSceneScript").LoadingProgressBar = bar;
			});
			EngineLoop.RegisterScene("Init_Scene", () => { });
			SceneManager.LoadScene("Splash_Scene");
			Step();
			// After two frames the bar has moved but is still below 1. Loading then gets up to 300
			// frames.
			Step();
			Assert.True(bar.value < 1f);
			Assert.True(StepUntilScene("Init_Scene", 300));
			Assert.Equal(1f, bar.value);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void BackKeyQuitsOnlyInARoomAndSavesTheQuitTime()
		{
			NewRun(typeof(InitController));
			Boot();
			SceneManager.LoadScene("LevelUp_Scene");
			Step();
			// In LevelUp_Scene, pressing Escape for one frame must not quit.
			Input.SetKey(KeyCode.Escape, true);
			Step();
			Input.SetKey(KeyCode.Escape, false);
			Assert.False(Application.QuitCalled);

			Step(40);
			SceneManager.LoadScene("DiningRoom_Scene");
			Step();
			DateTime before = DateTime.Now;
			Input.SetKey(KeyCode.Escape, true);
			Step();
			Input.SetKey(KeyCode.Escape, false);
			Assert.True(Application.QuitCalled);
			DateTime quit = DALPetInfo.LastGameQuitTime;
			Assert.True(quit >= before);
			// After a reload from storage, the quit time must match to the millisecond. Finer
			// ticks are not compared.
			DALPetInfo.ReLoad();
			Assert.Equal(quit.ToString("yyyy-MM-dd HH:mm:ss.fff"), DALPetInfo.LastGameQuitTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
			Assert.Empty(Exceptions);
		}
	}
}
