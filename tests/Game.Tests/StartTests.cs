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
	}
}
