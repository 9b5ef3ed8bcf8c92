// The pooler's prefabs with the scripts they carry.
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class PoolTests : SceneTest
	{
		// The dragon's fire, itself pooled, burns a pooled enemy (they share the pooler as root).
		[Fact]
		public void DragonFireBurnsPooledEnemy()
		{
			SceneManager.RegisterScene("Pool", () =>
			{
				Make.Add<Camera>("Camera").tag = "MainCamera";
				Make.Obj("Player").tag = "Player";
				Make.Add<StatsController>("Stats");
				Object.Instantiate(Pool.ObjectPooler());
			});
			SceneManager.LoadNow("Pool");
			ObjectPoolerScript.current.loadObjects = false;
			ObjectPoolerScript.current.CreateObjects();
			Engine.Frame();
			GameObject enemy = Spawn(4, 3f);
			Spawn(20, 0.5f);
			Engine.Frames(5);
			Assert.False(enemy.activeSelf);
			Assert.Equal(1, StatsController.instance.enemiesKilledByRedDragon);
		}

		static GameObject Spawn(int id, float x)
		{
			GameObject go = ObjectPoolerScript.current.GetPooledObject(id);
			go.transform.position = new Vector3(x, 0f, 0f);
			go.SetActive(true);
			return go;
		}
	}
}
