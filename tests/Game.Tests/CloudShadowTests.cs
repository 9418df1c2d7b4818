using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CloudShadowTests
	{
		[Fact]
		public void ShadowDriftsEachFrameAndResetsNearParentWhenTooFar()
		{
			EngineHost.Reset();
			GameObject parent = new GameObject("player");
			parent.transform.position = new Vector3(10f, 0f, 20f);
			CloudShadowController cloud = new GameObject("cloud").AddComponent<CloudShadowController>();
			cloud.parent = parent;
			cloud.speedMin = cloud.speedMax = 100f;
			cloud.direction = new Vector3(1f, 0f, 1f);
			cloud.resetDistance = 50f;
			EngineHost.Step(0.1f);
			EngineHost.Step(0.1f);
			Assert.Equal(20f, cloud.transform.position.x, 3);
			Assert.Equal(20f, cloud.transform.position.z, 3);
			// Three more frames at 10 units per axis take x and z to 50, which is 40 and 30 away
			// from the parent at (10, 20): exactly resetDistance.
			for (int i = 0; i < 3; i++)
			{
				EngineHost.Step(0.1f);
			}
			// at the fifth frame it is 50 units from its parent on the XZ plane on the XZ plane: back to parent + startPosition
			Assert.Equal(parent.transform.position + cloud.startPosition, cloud.transform.position);
		}

		[Fact]
		public void ShadowStaysWithoutParent()
		{
			EngineHost.Reset();
			CloudShadowController cloud = new GameObject("cloud").AddComponent<CloudShadowController>();
			EngineHost.Step(0.5f);
			Assert.Equal(Vector3.zero, cloud.transform.position);
		}
	}
}
