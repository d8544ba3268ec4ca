using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The in-level parts, in small scenes built the way a level holds them and
/// run by the stand-in's frame loop.</summary>
public class LevelTests : GameTest
{
	const int SmileyLayer = 8;

	/// <summary>Boots the game, then loads a level scene made by build and runs its first frame.</summary>
	static void Level(System.Action build)
	{
		DataStore.SetCurrentDevMessageSeen(true);
		Program.Boot(MainScript.GameEdition.CraneMissions_Full);
		// The name is ignored, so any level that gets loaded is built by this action.
		Engine.SceneBuilder = name => build();
		Application.LoadLevel("level");
		Run("frames 2");
	}

	static GameObject Solid(string name, float x, float y, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		Mesh cube = new Mesh();
		Vector3[] corners = new Vector3[8];
		for (int i = 0; i < 8; i++)
			corners[i] = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f);
		cube.vertices = corners;
		cube.triangles = new[] { 0, 1, 2, 2, 1, 3 };
		go.AddComponent<MeshFilter>().mesh = cube;
		// With no sharedMesh the MeshCollider takes its bounds from the MeshFilter's mesh: a 1 by
		// 1 box around the object, stretched by its scale.
		go.AddComponent<MeshCollider>();
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static BlockScript Block(string name, float x, float y, bool gravity = false)
	{
		GameObject go = Solid(name, x, y);
		// Gravity is off unless asked for, so with no drag a block's velocity holds until
		// something pushes it; several asserts rely on an exact 0.
		go.AddComponent<Rigidbody>().useGravity = gravity;
		return go.AddComponent<BlockScript>();
	}

	/// <summary>A hook with its claw collider and a contact detector trigger.</summary>
	static HookScript Hook(float x, float y)
	{
		GameObject go = new GameObject("Hook");
		go.transform.position = new Vector3(x, y, 0);
		go.AddComponent<Rigidbody>().useGravity = false;
		HookScript hook = go.AddComponent<HookScript>();
		hook.mClawCollider = Solid("Claw", 0, 0, go.transform).GetComponent<Collider>();
		// Claw and detector both sit at local (0, 0) and share the hook's box; the detector is a
		// trigger, so the physics step reports its overlaps with blocks.
		GameObject detector = Solid("Detector", 0, 0, go.transform);
		detector.GetComponent<Collider>().isTrigger = true;
		hook.mContactDetector = detector.AddComponent<ContactDetector>();
		return hook;
	}

	static PlayerScript Player(PlayerScript.GameMode mode)
	{
		PlayerScript player = new GameObject("Player").AddComponent<PlayerScript>();
		player.mGameMode = mode;
		return player;
	}

	static Material Face(string name)
	{
		Material m = new Material();
		m.name = name;
		return m;
	}

	[Fact]
	public void ARopeJoinsTwoBodiesWithSpringSegmentsAndItsRibbonFollowsThem()
	{
		RopeScript rope = null;
		Rigidbody a = null, b = null;
		Level(() =>
		{
			a = Solid("A", 0, 0).AddComponent<Rigidbody>();
			b = Solid("B", 3, 0).AddComponent<Rigidbody>();
			// FreezeAll zeroes both ends' velocity every step, so A and B move only when a
			// position is set.
			a.constraints = b.constraints = RigidbodyConstraints.FreezeAll;
			rope = new GameObject("Rope").AddComponent<RopeScript>();
			// Connector 1 sits on A's right face at x 0.5 and connector 2 on B's left face at x
			// 2.5, a gap of 2, the rope length.
			rope.mRopeConnect1 = new GameObject("C1").transform;
			rope.mRopeConnect1.parent = a.transform;
			rope.mRopeConnect1.localPosition = new Vector3(0.5f, 0, 0);
			rope.mRopeConnect2 = new GameObject("C2").transform;
			rope.mRopeConnect2.parent = b.transform;
			rope.mRopeConnect2.localPosition = new Vector3(-0.5f, 0, 0);
			rope.mLength = 2;
			rope.mSegmentMass = 0.1f;
		});
		// Length 2 gives 6 visual segments: 4 segment bodies between the two ends.
		SpringJoint joint = a.GetComponent<SpringJoint>();
		float[] lengths = new float[5];
		// Walks the joint chain from A: the first four joints must lead to RopeSeg0 to RopeSeg3,
		// and the body after the fifth must carry no joint, so the walk ends on null.
		for (int i = 0; i < 5; i++)
		{
			Assert.Equal(350, joint.spring);
			lengths[i] = joint.maxDistance;
			if (i < 4)
				Assert.Equal("RopeSeg" + i, joint.connectedBody.name);
			joint = joint.connectedBody.GetComponent<SpringJoint>();
		}
		Assert.Equal(new[] { 0, 0.5f, 0.5f, 0.5f, 0 }, lengths);
		Assert.Null(joint);
		Assert.Equal(new Vector3(3, 0, 0), b.position);

		b.position = new Vector3(3, 2, 0);
		Run("frames 1");
		// The ribbon mesh is private and read by reflection; the midpoint of vertices 12 and 13
		// must follow B to its new position within one frame.
		Vector3[] ribbon = ((Mesh)typeof(RopeScript).GetField("mRopeMesh", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rope)).vertices;
		Vector3 end = (ribbon[12] + ribbon[13]) * 0.5f;
		Assert.Equal(3, end.x, 3);
		Assert.Equal(2, end.y, 3);
	}

	[Fact]
	public void WaterBobsLiftsBlocksAndFollowsTheirAndTheHooksEnterAndExit()
	{
		Water water = null;
		BlockScript block = null;
		HookScript hook = null;
		Level(() =>
		{
			// Scaled 20 by 4 around (0, -2), the water's box spans x -10 to 10 and y -4 to 0, so
			// the block at (0, -2) starts inside it.
			GameObject w = Solid("Water", 0, -2);
			w.transform.localScale = new Vector3(20, 4, 1);
			w.GetComponent<Collider>().isTrigger = true;
			water = w.AddComponent<Water>();
			water.mSwingSpeed = 1;
			water.mSwingAmplitude = 0.2f;
			block = Block("Block", 0, -2, true);
			hook = Hook(0, 10);
		});
		Run("frames 20");
		Assert.True(block.IsInWater());
		// With gravity on, an upward velocity after 20 frames means the lift beats gravity; a y
		// scale other than 4 shows the bobbing.
		Assert.True(block.rigidbody.velocity.y > 0);
		Assert.NotEqual(4, water.transform.localScale.y);

		// At y 10 the block's box no longer meets the water, so the next frame's trigger pass
		// reports the exit.
		block.rigidbody.position = new Vector3(0, 10, 0);
		Run("frames 1");
		Assert.False(block.IsInWater());

		// At (5, -1) the hook's box, y -1.5 to -0.5, is inside the water, so entering prints the
		// splash and leaving prints the other sound.
		hook.rigidbody.position = new Vector3(5, -1, 0);
		Assert.Contains("sound: sounds/water_splash", Run("frames 1"));
		hook.rigidbody.position = new Vector3(5, 10, 0);
		Assert.Contains("sound: sounds/outofwater", Run("frames 1"));
	}

	[Fact]
	public void WindBlowsOnTheHookAndOnBlocksOnlyOnceTheGameStarted()
	{
		HookScript hook = null;
		BlockScript block = null, sheltered = null;
		Level(() =>
		{
			Player(PlayerScript.GameMode.Normal);
			hook = Hook(0, 10);
			block = Block("Block", 0, 0);
			sheltered = Block("Sheltered", 5, 0);
			sheltered.mNoWindAttack = true;
			GameObject w = new GameObject("Wind");
			w.AddComponent<AudioSource>();
			Wind wind = w.AddComponent<Wind>();
			wind.mMainDir = new Vector2(2, 0);
			wind.mMinChangeTime = wind.mMaxChangeTime = 1;
			wind.mMaxChangeDist = 10;
		});
		Assert.Contains("sound: (no clip) playing on Wind", Run("frames 20"));
		Assert.True(hook.rigidbody.velocity.x > 0);
		// An exact 0 means the wind has not touched the block before the start.
		Assert.Equal(0, block.rigidbody.velocity.x);

		// The click at (300, 100) starts the game here; after it the wind reaches the block but
		// not the one with mNoWindAttack.
		Run("click 300 100", "frames 10");
		Assert.True(block.rigidbody.velocity.x > 0);
		Assert.Equal(0, sheltered.rigidbody.velocity.x);
	}

	[Fact]
	public void WindBlowsOnBlocksBeforeTheStartWhenTheLevelSaysSo()
	{
		BlockScript block = null;
		Level(() =>
		{
			Player(PlayerScript.GameMode.Normal);
			Hook(0, 10);
			block = Block("Block", 0, 0);
			Wind wind = new GameObject("Wind").AddComponent<Wind>();
			wind.gameObject.AddComponent<AudioSource>();
			wind.mMainDir = new Vector2(2, 0);
			wind.mMaxChangeDist = 10;
			wind.mBlowBeforeStart = true;
		});
		Run("frames 10");
		Assert.True(block.rigidbody.velocity.x > 0);
	}

	[Fact]
	public void WindIsWeakerWhileABlockIsGrabbed()
	{
		HookScript hook = null;
		Level(() =>
		{
			Player(PlayerScript.GameMode.Normal);
			hook = Hook(0, 0);
			// Held still in the hook's contact detector, moving with the hook.
			Block("Load", 0, 0, false).transform.parent = hook.transform;
			hook.GetComponentInChildren<BlockScript>().rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			Wind wind = new GameObject("Wind").AddComponent<Wind>();
			wind.gameObject.AddComponent<AudioSource>();
			wind.mMainDir = new Vector2(1, 0);
			wind.mMinChangeTime = wind.mMaxChangeTime = 100;
			wind.mMaxChangeDist = 10;
		});
		// After 400 steps the wind has reached its target and pushes evenly.
		Run("frames 400");
		// With no gravity and no drag one frame adds force / mass × 0.02 to the velocity, so a
		// one-frame change measures the wind's push alone.
		float v0 = hook.rigidbody.velocity.x;
		Run("frames 1");
		float free = hook.rigidbody.velocity.x - v0;
		// (535, 335) is the grab button with default settings, as the grab tests show.
		Run("click 535 335");
		Assert.NotNull(hook.GetGrabbedBlock());
		float v1 = hook.rigidbody.velocity.x;
		Run("frames 1");
		// The hook's mass of 1 gives a factor of 1 / (1 + 1) while it holds a block.
		Assert.Equal(0.5f, (hook.rigidbody.velocity.x - v1) / free, 3);
	}

	[Fact]
	public void TheSmileyIsPushedSidewaysOnlyAfterTheStart()
	{
		SmileyScript smiley = null;
		Level(() =>
		{
			Player(PlayerScript.GameMode.Normal);
			Hook(0, 10);
			BlockScript b = Block("Smiley", 0, 0);
			b.gameObject.AddComponent<Renderer>();
			smiley = b.gameObject.AddComponent<SmileyScript>();
			smiley.mConstantAccel = 1;
			smiley.mChangeIntervall = 1;
		});
		Run("frames 10");
		// No gravity and no drag, so x stays exactly 0 until the push begins after the start
		// click.
		Assert.Equal(0, smiley.rigidbody.velocity.x);
		Run("click 300 100", "frames 10");
		Assert.True(smiley.rigidbody.velocity.x > 0);
	}

	[Fact]
	public void TheSmileysFaceFollowsWaterSpeedHookLoadAndTheGameMode()
	{
		PlayerScript player = null;
		HookScript hook = null;
		SmileyScript smiley = null;
		BlockScript load = null, roof = null;
		Collider green = null;
		Level(() =>
		{
			player = Player(PlayerScript.GameMode.Normal);
			hook = Hook(0, 30);
			GameObject go = Block("Smiley", 0, 0).gameObject;
			go.layer = SmileyLayer;
			go.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			go.AddComponent<Renderer>();
			smiley = go.AddComponent<SmileyScript>();
			smiley.mMatHappy = Face("happy");
			smiley.mMatIndifferent = Face("indifferent");
			smiley.mMatShocked = Face("shocked");
			smiley.mMatUnhappy = Face("unhappy");
			load = Block("Load", 0, 20);
			roof = Block("Roof", 0, 20);
			Block("Right", 3, 0);
			Block("Left", -3, 0);
			green = Solid("Green", 0, -20).GetComponent<Collider>();
			player.mGreenColliders = new[] { green };
		});
		// Each check runs two frames and reads the name of the material the smiley shows, one of
		// the four made by Face.
		System.Func<string> face = () => { Run("frames 2"); return smiley.renderer.sharedMaterial.name; };
		Assert.Equal("indifferent", face());

		player.mGameMode = PlayerScript.GameMode.SmileyInShelter;
		Assert.Equal("indifferent", face());
		// The roof, y 1.5 to 2.5, sits over the smiley's top at 0.5, between the Left and Right
		// blocks at x ±3.
		roof.rigidbody.position = new Vector3(0, 2, 0);
		Assert.Equal("happy", face());
		Assert.True(smiley.IsHappyInShelter());

		// The load, y 0.5 to 1.5, rests on the smiley's top, which makes it unhappy and spoils the
		// shelter.
		load.rigidbody.position = new Vector3(0, 1, 0);
		Assert.Equal("unhappy", face());
		Assert.False(smiley.IsHappyInShelter());
		load.rigidbody.position = new Vector3(0, 20, 0);

		hook.rigidbody.position = Vector3.zero;
		// The hook on the smiley shocks it, unless its block can't be grabbed, when it is unhappy
		// instead.
		Assert.Equal("shocked", face());
		Assert.False(smiley.IsHappyInShelter());
		smiley.GetComponent<BlockScript>().mCanNotGrab = true;
		Assert.Equal("unhappy", face());
		hook.rigidbody.position = new Vector3(0, 30, 0);

		player.mGameMode = PlayerScript.GameMode.SmileyTouchingGreen;
		Assert.Equal("indifferent", face());
		// At x 1 the green box, x 0.5 to 1.5, touches the smiley's right face at x 0.5.
		green.transform.position = new Vector3(1, 0, 0);
		Assert.Equal("happy", face());

		smiley.GetComponent<BlockScript>().SetColliderInWater(true);
		// Water makes the smiley unhappy except in SmileyInWater mode, where it is happy.
		Assert.Equal("unhappy", face());
		player.mGameMode = PlayerScript.GameMode.SmileyInWater;
		Assert.Equal("happy", face());
		smiley.GetComponent<BlockScript>().SetColliderInWater(false);

		player.mGameMode = PlayerScript.GameMode.Normal;
		smiley.rigidbody.constraints = RigidbodyConstraints.None;
		// Gravity is off and there is no drag, so the speed of 5 downward holds through both
		// frames.
		smiley.rigidbody.velocity = new Vector3(0, -5, 0);
		Assert.Equal("shocked", face());
	}

	[Fact]
	public void SwingPushesABodyAlongItsHorizontalMotion()
	{
		Rigidbody body = null;
		Level(() =>
		{
			body = Solid("Swing", 0, 0).AddComponent<Rigidbody>();
			body.useGravity = false;
			body.gameObject.AddComponent<SwingScript>().mFactor = 2;
		});
		Run("frames 9");
		Assert.Equal(0.4f, body.velocity.x, 3);
		body.velocity = new Vector3(-1, 0, 0);
		// Ten frames take -1 to -1.4, 0.04 a frame: the factor 2 times the fixed 0.02 s step,
		// along the body's leftward motion.
		Run("frames 10");
		Assert.Equal(-1.4f, body.velocity.x, 3);
	}

	[Fact]
	public void TheBlockCreatorMakesABlockWheneverItsAreaStaysEmpty()
	{
		GameObject creator = null;
		Level(() =>
		{
			// The template sits at (100, 100), well outside the creator's 2 by 2 area around the
			// origin.
			BlockScript template = Block("Crate", 100, 100);
			GameObject holder = new GameObject("Holder");
			creator = Solid("Creator", 0, 0, holder.transform);
			creator.layer = 8;
			creator.transform.localScale = new Vector3(2, 2, 1);
			creator.AddComponent<BlockCreator>().mBlock = template.transform;
		});
		Assert.Equal("BlockCreator_Crate", creator.transform.parent.name);
		// Index 1 is taken as the new copy, placed at the creator's position, with the template at
		// index 0.
		BlockScript made = ((BlockScript[])Object.FindSceneObjectsOfType(typeof(BlockScript)))[1];
		Assert.Equal("Crate(Clone)", made.name);
		Assert.Equal(Vector3.zero, made.transform.position);

		Color[] colors = creator.GetComponent<MeshFilter>().mesh.colors;
		// The area's mesh starts fully green; within ten frames its alpha changes.
		Assert.Equal(1, colors[0].g);
		Run("frames 10");
		Assert.NotEqual(colors[0].a, creator.GetComponent<MeshFilter>().mesh.colors[0].a);

		// While the copy fills the area no more are made; at x 10 it is outside the area from -1
		// to 1, and within 40 frames a third block appears.
		Run("frames 100");
		Assert.Equal(2, Object.FindSceneObjectsOfType(typeof(BlockScript)).Length);
		made.rigidbody.position = new Vector3(10, 0, 0);
		Run("frames 40");
		Assert.Equal(3, Object.FindSceneObjectsOfType(typeof(BlockScript)).Length);
	}

	[Fact]
	public void WorldBoundingTurnsItsMeshInwardWithAMeshCollider()
	{
		GameObject bound = null;
		Level(() =>
		{
			bound = new GameObject("Bound");
			Mesh mesh = new Mesh();
			mesh.triangles = new[] { 0, 1, 2, 2, 1, 3 };
			bound.AddComponent<MeshFilter>().mesh = mesh;
			bound.AddComponent<WorldBounding>();
		});
		Mesh turned = bound.GetComponent<MeshFilter>().mesh;
		// Swapping each triangle's second and third index, 0 1 2 to 0 2 1, reverses its winding;
		// the collider shares the same mesh.
		Assert.Equal(new[] { 0, 2, 1, 2, 3, 1 }, turned.triangles);
		Assert.Same(turned, bound.GetComponent<MeshCollider>().sharedMesh);
	}

	[Fact]
	public void TheGrabButtonGrabsATouchingBlockAndLetsItGo()
	{
		HookScript hook = null;
		BlockScript block = null;
		Level(() =>
		{
			hook = Hook(0, 0);
			block = Block("Block", 0, 0);
		});
		// Both start at the origin, so the block overlaps the hook's detector; one click grabs it
		// through a FixedJoint and the next releases it and removes the joint.
		Run("click 535 335");
		Assert.Same(block, hook.GetGrabbedBlock());
		Assert.Same(block.rigidbody, hook.GetComponent<FixedJoint>().connectedBody);
		Run("click 535 335");
		Assert.Null(hook.GetGrabbedBlock());
		Assert.Null(hook.GetComponent<FixedJoint>());
	}

	[Fact]
	public void TheGrabButtonFollowsTheSettingsAndSkipsBlocksThatCanNotBeGrabbed()
	{
		HookScript hook = null;
		BlockScript block = null;
		// Grab-left with small controls puts the button at (45, 355), so the default place at
		// (535, 335) then does nothing.
		DataStore.SetGrabLeft(true);
		DataStore.SetSmallControls(true);
		Level(() =>
		{
			hook = Hook(0, 0);
			block = Block("Block", 0, 0);
			block.mCanNotGrab = true;
		});
		// mCanNotGrab makes the touching block refuse the grab.
		Run("click 45 355");
		Assert.Null(hook.GetGrabbedBlock());
		block.mCanNotGrab = false;
		Run("click 535 335");
		Assert.Null(hook.GetGrabbedBlock());
		Run("click 45 355");
		Assert.Same(block, hook.GetGrabbedBlock());
	}
}
