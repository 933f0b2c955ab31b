/*
 * Builds single GameObjects by hand and checks three behaviours. BakeScale folds a transform's
 * scale into its mesh, its box collider and its children. VRToggle and VRTransformOverride follow
 * the VR mode that was passed to TestGame.Start. HelpOverlay switches between its two page-view
 * sets. Each object is made inactive, configured, and only then activated, so the component's
 * activation code sees the fields that were set.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ComponentTests
{
	[Fact]
	public void BakeScaleScalesMeshAndBoxColliderAndKeepsChildrenInPlace()
	{
		TestGame.Start();
		GameObject go = new GameObject("Baked");
		// Kept inactive so that BakeScale runs at SetActive(true), after IncludeChildren and the
		// child are already in place.
		go.SetActive(false);
		go.transform.localScale = new Vector3(2f, 2f, 0.5f);
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Cube", vertices = new[] { new Vector3(1f, 2f, 3f) } };
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(1f, 1f, 1f);
		go.AddComponent<SphereCollider>();
		go.AddComponent<BakeScale>().IncludeChildren = true;
		GameObject child = new GameObject("Child");
		child.transform.parent = go.transform;
		child.transform.localPosition = new Vector3(1f, 0f, 0f);
		child.transform.localScale = new Vector3(3f, 3f, 3f);

		go.SetActive(true);

		// Vertex (1,2,3) times scale (2,2,0.5) gives (2,4,1.5); the box centre (1,1,1) likewise
		// becomes (2,2,0.5).
		Assert.Equal(new Vector3(2f, 4f, 1.5f), go.GetComponent<MeshFilter>().mesh.vertices[0]);
		Assert.Equal(new Vector3(2f, 2f, 0.5f), box.size);
		Assert.Equal(new Vector3(2f, 2f, 0.5f), box.center);
		Assert.Equal(Vector3.one, go.transform.localScale);
		// The child was at local x 1 under a parent scale of 2, so it keeps its world position at
		// x 2 after baking.
		Assert.Equal(new Vector3(2f, 0f, 0f), child.transform.position);
		Assert.Equal(Vector3.one, child.transform.localScale);
		// The scale (2,2,0.5) is non-uniform, and a SphereCollider can't be baked; each of these
		// logs an error.
		Assert.Contains(TestGame.Log, l => l.Contains("non-uniform scale") && l.StartsWith("Error"));
		Assert.Contains(TestGame.Log, l => l.Contains("SphereCollider will not be scaled") && l.StartsWith("Error"));
		Assert.Equal(Vector3.one, go.transform.lossyScale);
	}

	private static GameObject Toggled(bool disableInVR, bool destroyInNonVR)
	{
		GameObject go = new GameObject("Toggled");
		go.SetActive(false);
		VRToggle toggle = go.AddComponent<VRToggle>();
		toggle.DisableInVR = disableInVR;
		toggle.DestroyInNonVR = destroyInNonVR;
		go.SetActive(true);
		// The extra frame lets a destroy take effect before the caller checks the object.
		Player.Frame();
		return go;
	}

	private static Transform Overridden()
	{
		GameObject go = new GameObject("Overridden");
		go.SetActive(false);
		VRTransformOverride over = go.AddComponent<VRTransformOverride>();
		over.VRTransform = new GameObject("VR").transform;
		over.VRTransform.localPosition = new Vector3(0f, 1f, 0f);
		over.VRTransform.localScale = new Vector3(2f, 2f, 2f);
		go.SetActive(true);
		return go.transform;
	}

	[Fact]
	public void VRToggleAndTransformOverrideFollowVRMode()
	{
		TestGame.Start("-vrmode", "OpenVR");
		// In OpenVR mode, DisableInVR deactivates the object, a DestroyInNonVR object survives,
		// and the override applies the VR transform's local position.
		Assert.False(Toggled(true, true).activeSelf);
		Assert.True(Toggled(false, true) != null);
		Assert.Equal(new Vector3(0f, 1f, 0f), Overridden().localPosition);

		TestGame.Start();
		Assert.True(Toggled(true, false).activeSelf);
		// A destroyed object compares equal to null.
		Assert.True(Toggled(true, true) == null);
		Transform plain = Overridden();
		// Outside VR the override leaves the default transform alone.
		Assert.Equal(Vector3.zero, plain.localPosition);
		Assert.Equal(Vector3.one, plain.localScale);
	}

	[Fact]
	public void HelpOverlayKeepsItsPageViewSetsOpposite()
	{
		TestGame.Start();
		GameObject twoPages = new GameObject("TwoPages");
		GameObject onePage = new GameObject("OnePage");
		HelpOverlay overlay = new GameObject("Overlay").AddComponent<HelpOverlay>();
		overlay.TwoPageViewObjectsStandalone = new[] { twoPages };
		overlay.NoTwoPageViewObjectsStandalone = new[] { onePage };
		// false shows the one-page set and hides the two-page set.
		overlay.SetTwoPageViewObjects(false);
		Assert.True(onePage.activeSelf && !twoPages.activeSelf);
	}
}
