/*
 * Drives sample scenes and the first level with simulated mouse input and frame stepping, then
 * checks the scene graph by object name. Named collects every live object with an exact name. A
 * clone's "(Clone)" suffix therefore marks a generation, and each split adds one more. Press and
 * Release set the pointer and button and then step frames, so a pair forms one click, or a drag
 * when the two positions differ. The fps-colour and quit tests change shared engine state and
 * restore it in finally blocks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SampleTests : GameTest
{
	static GameObject[] Named(string name)
	{
		// Matches names exactly, so "Block" and "Block(Clone)" are counted apart; the result is an
		// empty array, never null, when nothing matches.
		return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).ToArray();
	}

	static void Load(string scene)
	{
		Engine.LoadScene(scene);
		Engine.RunFrame();
	}

	static void Press(float x, float y)
	{
		Input.mousePosition = new Vector3(x, y, 0f);
		Input.SetKey(KeyCode.Mouse0, true);
		Engine.RunFrame();
	}

	static void Release(float x, float y)
	{
		Input.mousePosition = new Vector3(x, y, 0f);
		Input.SetKey(KeyCode.Mouse0, false);
		// Release steps two frames where Press steps one; the tests read the outcome of a release
		// immediately after it, with no further frames run.
		Engine.RunFrames(2);
	}

	[Fact]
	public void ClickShattersTheBlockAndMendsTheHierarchy()
	{
		Load(Scenes.ShatterSample);
		// Pressing and releasing at the same point makes a click rather than a drag.
		Press(640, 360);
		Release(640, 360);

		Assert.Empty(Named("Block"));
		GameObject[] pieces = Named("Block(Clone)");
		Assert.Equal(2, pieces.Length);
		// Exactly one piece must stay parented under Base; Single throws, and so fails the test,
		// if none or both do.
		GameObject kept = pieces.Single(p => p.transform.parent == Named("Base")[0].transform);
		// The other piece must carry a rigidbody.
		Assert.NotNull(pieces.Single(p => p != kept).rigidbody);
		// Top's parent must now be one of the pieces, so the shattered block's children are moved
		// onto a piece rather than lost.
		Assert.Contains(Named("Top")[0].transform.parent.gameObject, pieces);
	}

	[Fact]
	public void ClicksShatterOnlyUntilTheLastGeneration()
	{
		Load(Scenes.ShatterSample);
		// Four clicks at the same spot is one more than the three generations, so the last click
		// checks that nothing splits past the third.
		for (int i = 0; i < 4; i++)
		{
			Press(640, 360);
			Release(640, 360);
		}
		// The block is the first generation of three: its pieces' pieces split no further.
		Assert.NotEmpty(Named("Block(Clone)(Clone)"));
		Assert.Empty(Named("Block(Clone)(Clone)(Clone)"));
	}

	[Fact]
	public void DragSplitsEachBoxItCrossesOnce()
	{
		Load(Scenes.SplitSample);
		// A click without a drag draws no line: nothing splits.
		Press(560, 360);
		Release(560, 360);
		Assert.Single(Named("Left Box"));
		Press(560, 360);
		// Dragging 200 pixels to the right draws a line across both boxes.
		Release(760, 360);

		Assert.Empty(Named("Left Box"));
		Assert.Empty(Named("Right Box"));
		// Five rays cross the two boxes; each box splits once.
		Assert.Equal(2, Named("Left Box(Clone)").Length);
		Assert.Equal(2, Named("Right Box(Clone)").Length);
	}

	[Fact]
	public void PressAndDragPullsTheCrateUntilReleased()
	{
		Load(Scenes.ForceSample);
		Transform crate = Named("Crate")[0].transform;
		Press(640, 360);
		// The button stays held while the pointer sits 124 pixels right of the press point; after
		// two seconds the crate's x must lie between 1.5 and 2.3.
		Input.mousePosition = new Vector3(764f, 360f, 0f);
		Engine.RunSeconds(2f);
		Assert.InRange(crate.position.x, 1.5f, 2.3f);

		// Releasing left of the press point: if the pull still acted it would draw the crate back,
		// so staying past 1.5 shows the release ended it.
		Release(520, 360);
		Engine.RunSeconds(1f);
		Assert.True(crate.position.x > 1.5f);
	}

	[Fact]
	public void ClickThrowsABallThatShattersTheWall()
	{
		Load(Scenes.CollisionSample);
		Press(640, 360);
		Release(640, 360);
		// The thrown ball must leave with exactly 7 units per second along z and nothing on the
		// other axes.
		Assert.Equal(new Vector3(0f, 0f, 7f), Named("Ball(Clone)")[0].rigidbody.velocity);

		Engine.RunSeconds(1.5f);
		Assert.Empty(Named("Wall"));
		Assert.Equal(2, Named("Wall(Clone)").Length);
	}

	static void Ball(Vector3 position, float speed)
	{
		// A gravity-free sphere of radius 0.25 moving straight along z, so its start point and
		// speed alone decide how it meets the wall.
		Rigidbody ball = new GameObject("Test Ball").AddComponent<Rigidbody>();
		ball.gameObject.AddComponent<SphereCollider>().radius = 0.25f;
		ball.useGravity = false;
		ball.transform.position = position;
		ball.velocity = new Vector3(0f, 0f, speed);
	}

	[Fact]
	public void AWallShattersOnlyOnAHardHitAfterItsDelay()
	{
		Load(Scenes.CollisionSample);
		// Hard, but before the wall's half second delay has passed.
		Ball(new Vector3(-1.5f, 0f, -0.55f), 7f);
		Engine.RunSeconds(0.5f);
		Assert.Single(Named("Wall"));

		// After the delay, but softer than the one newton threshold.
		Ball(new Vector3(1.5f, 0f, -0.51f), 0.9f);
		Engine.RunSeconds(0.3f);
		Assert.Single(Named("Wall"));

		// By now 0.8 s have passed, beyond the delay, and a speed of 1 is enough: the wall goes
		// within a tenth of a second.
		Ball(new Vector3(0f, 1.5f, -0.55f), 1f);
		Engine.RunSeconds(0.1f);
		Assert.Empty(Named("Wall"));
	}

	[Fact]
	public void GrayscaleEffectBlitsWithItsRampAndTheFpsTextIsColouredByRate()
	{
		Load(Scenes.FxSample);
		FXMakerGrayscaleEffect effect = Named("Main Camera")[0].GetComponent<FXMakerGrayscaleEffect>();
		GUIText text = Named("FPS")[0].guiText;
		Engine.RunFrame();
		// The blit material of the frame just run must carry the effect's ramp texture and ramp
		// offset under the names GetStringCode returns.
		Material blit = Graphics.LastBlitMaterial;
		Assert.Same(effect.textureRamp, blit.GetTexture(NcCoUtil.GetStringCode()));
		Assert.Equal(effect.rampOffset, blit.GetFloat(NcCoUtil.GetStringCode()));

		// Under 10 frames a second red, under 30 yellow, else green.
		try
		{
			// Frame times of 0.2, 0.05 and 0.02 s are 5, 20 and 50 frames a second, one inside
			// each band; each band runs two seconds before the colour is read, and the finally
			// block restores 0.02 s even if an assertion fails.
			foreach (var band in new[] { (0.2f, Color.red), (0.05f, Color.yellow), (0.02f, Color.green) })
			{
				Engine.FrameDeltaTime = band.Item1;
				Engine.RunSeconds(2f);
				Assert.Equal(band.Item2, text.color);
			}
		}
		finally { Engine.FrameDeltaTime = 0.02f; }
		Assert.NotEmpty(text.text);
	}

	[Fact]
	public void AnAsteroidShotDownInALevelShattersIntoScatteredPiecesUntilItsLastGeneration()
	{
		// The level follows the splash, which loads the game data and the save.
		Engine.LoadScene(Scenes.First);
		// Waiting past the splash pause lets the splash finish before the level is loaded.
		Engine.RunSeconds(Scenes.SplashPause + 0.1f);
		Load(Scenes.Levels[0]);
		// The spawner's first asteroids come within 9 s.
		Engine.RunSeconds(9f);
		// Indexing throws, failing the test, if the 9 s wait produced no asteroid.
		GameObject rock = Named("Asteroid(Clone)")[0];
		// 15 damage of the player-destroyed type must break the rock within one frame.
		rock.GetComponent<DamageTakerScript>().DoDamage(15f, DamageTakerScript.DamageType.DestroyedByPlayer, rock.transform.position);
		Engine.RunFrame();

		GameObject[] pieces = Named("Asteroid(Clone)(Clone)");
		Assert.Equal(2, pieces.Length);
		// Every piece must have been given a nonzero velocity, which is what scatters them.
		Assert.All(pieces, p => Assert.NotEqual(Vector3.zero, p.rigidbody.velocity));
		// The pieces are the last generation: destroyed, they break no further.
		pieces[0].GetComponent<DamageTakerScript>().DoDamage(15f, DamageTakerScript.DamageType.DestroyedByPlayer, pieces[0].transform.position);
		Engine.RunFrame();
		Assert.Single(Named("Asteroid(Clone)(Clone)"));
		Assert.Empty(Named("Asteroid(Clone)(Clone)(Clone)"));
	}

	[Fact]
	public void SafeToolInstantiatesAndLoadsOnlyUntilTheProgramQuits()
	{
		// m_bQuit is reset in finally because the quit state would otherwise carry into later
		// tests.
		try
		{
			// LoadLevel takes a build index, looked up from the build scene list.
			NcSafeTool.LoadLevel(Engine.BuildScenes.IndexOf(Scenes.FxSample));
			Engine.RunFrame();
			Assert.Equal(Scenes.FxSample, Application.loadedLevelName);
			GameObject thing = new GameObject("Thing");
			Assert.NotNull(NcSafeTool.SafeInstantiate(thing));

			Application.Quit();
			// Once Quit has been called, SafeInstantiate returns null and LoadLevel leaves the
			// loaded scene unchanged.
			Assert.Null(NcSafeTool.SafeInstantiate(thing, Vector3.zero, Quaternion.identity));
			NcSafeTool.LoadLevel(Engine.BuildScenes.IndexOf(Scenes.ShatterSample));
			Engine.RunFrame();
			Assert.Equal(Scenes.FxSample, Application.loadedLevelName);
		}
		finally { NcSafeTool.m_bQuit = false; }
	}
}
