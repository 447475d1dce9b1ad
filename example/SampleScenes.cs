using System.Linq;
using UnityEngine;

/// <summary>
/// The toolkit samples' scenes: the Shatter Toolkit's mouse and collision samples and FXMaker's
/// image effect and frame-rate text. A camera 10 units in front of the origin looks at the objects;
/// the pointer at the screen centre (640 360) points at the origin.
/// </summary>
public static partial class Scenes
{
	public const string ShatterSample = "ShatterSample";
	public const string SplitSample = "SplitSample";
	public const string ForceSample = "ForceSample";
	public const string CollisionSample = "CollisionSample";
	public const string FxSample = "FxSample";
	public static readonly string[] Samples = { ShatterSample, SplitSample, ForceSample, CollisionSample, FxSample };

	static GameObject SampleCamera()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0f, 0f, -10f);
		return cam;
	}

	static GameObject ShatterBox(string name, Vector3 position, Vector3 size, Transform parent)
	{
		GameObject box = new GameObject(name);
		box.AddComponent<BoxCollider>().size = size;
		box.AddComponent<ShatterTool>();
		box.transform.position = position;
		box.transform.parent = parent;
		return box;
	}

	/// <summary>Click the middle block: it shatters; a piece takes its place under the base and the
	/// top block moves onto the nearest piece, the other piece falls.</summary>
	static void ShatterScene()
	{
		GameObject cam = SampleCamera();
		cam.AddComponent<MouseShatter>().scheduler = cam.AddComponent<ShatterScheduler>();
		GameObject block = ShatterBox("Block", Vector3.zero, Vector3.one, ShatterBox("Base", Vector3.down, Vector3.one, null).transform);
		HierarchyHandler hierarchy = block.AddComponent<HierarchyHandler>();
		hierarchy.newParentRadius = hierarchy.newChildRadius = 1.5f;
		ShatterBox("Top", Vector3.up, Vector3.one, block.transform);
		cam.AddComponent<SampleReport>();
	}

	/// <summary>Drag across both boxes (from 560 360 to 760 360): each splits in two.</summary>
	static void SplitScene()
	{
		GameObject cam = SampleCamera();
		cam.AddComponent<MouseSplit>();
		ShatterBox("Left Box", new Vector3(-1.5f, 0f, 0f), Vector3.one, null);
		ShatterBox("Right Box", new Vector3(1.5f, 0f, 0f), Vector3.one, null);
		cam.AddComponent<SampleReport>();
	}

	/// <summary>Press on the crate and move the pointer: the crate is pulled after it.</summary>
	static void ForceScene()
	{
		GameObject cam = SampleCamera();
		cam.AddComponent<MouseForce>();
		Rigidbody crate = new GameObject("Crate").AddComponent<Rigidbody>();
		crate.gameObject.AddComponent<BoxCollider>();
		crate.useGravity = false;
		crate.drag = 5f;
		cam.AddComponent<SampleReport>().positions = true;
	}

	/// <summary>Click: a ball is thrown from the camera; hitting the wall hard, it shatters the wall.</summary>
	static void CollisionScene()
	{
		GameObject cam = SampleCamera();
		GameObject ball = new GameObject("Ball");
		ball.AddComponent<SphereCollider>().radius = 0.25f;
		ball.AddComponent<Rigidbody>().useGravity = false;
		cam.AddComponent<MouseInstantiate>().prefab = Engine.Prefab(ball);
		ShatterBox("Wall", Vector3.zero, new Vector3(4f, 4f, 0.5f), null).AddComponent<ShatterOnCollision>();
		cam.AddComponent<SampleReport>();
	}

	/// <summary>A camera with the grayscale image effect and a frame-rate text.</summary>
	static void FxScene()
	{
		GameObject cam = SampleCamera();
		FXMakerGrayscaleEffect effect = cam.AddComponent<FXMakerGrayscaleEffect>();
		effect.shader = Shader.Find("Grayscale");
		effect.textureRamp = new Texture2D(256, 1) { name = "Grayscale Ramp" };
		effect.rampOffset = 0.1f;
		GameObject fps = new GameObject("FPS");
		fps.AddComponent<GUIText>();
		fps.AddComponent<NcDrawFpsText>();
		cam.AddComponent<SampleReport>().text = fps.guiText;
	}
}

/// <summary>
/// The host's view of a sample scene (Unity would draw it): prints a line whenever what it shows
/// changes: the objects with colliders (parent, rigidbody, position if asked), or a text with its
/// colour and the last image-effect blit.
/// </summary>
public class SampleReport : MonoBehaviour
{
	public bool positions;
	public GUIText text;
	string last;

	// FixedUpdate runs first in a frame: it sees the last frame's destroyed objects gone.
	void FixedUpdate()
	{
		string now;
		if (text != null)
		{
			Material blit = Graphics.LastBlitMaterial;
			now = "text \"" + text.text + "\" in " + text.color.ToString("F1")
				+ (blit == null ? "" : "; blit with texture " + blit.GetTexture(NcCoUtil.GetStringCode()).name + ", value " + blit.GetFloat(NcCoUtil.GetStringCode()));
		}
		else
			now = string.Join("; ", FindObjectsOfType<Collider>().Select(c => c.name
				+ (c.transform.parent != null ? " in " + c.transform.parent.name : "")
				+ (c.GetComponent<Rigidbody>() == null ? "" : positions ? " at " + c.transform.position.ToString("F0") : " with rigidbody")));
		if (now != last)
			System.Console.WriteLine("[host] " + (last = now));
	}
}
