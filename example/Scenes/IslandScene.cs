/*
 * The island scene, built in code as Unity's scene asset would hold it: camera, player, guide,
 * world interactions, HUD and its panels, with serialized fields set, buttons wired and animator
 * states given. The ground is flat at y = 0; the player starts at the origin facing +z, the camera
 * above and behind it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using EvnoVia;

namespace Example
{
    public static class IslandScene
    {
        /// <summary>
        /// Number of rocks built. They lie along z = 16 at x = -7.5 + 3 * index, so indices 0 to 5
        /// give x -7.5, -4.5, -1.5, 1.5, 4.5 and 7.5.
        /// </summary>
        public const int RockCount = 6;
        /// <summary>
        /// Enum.GetValues lists the members in ascending value order. That order fixes the tool
        /// fields, the animator states, the inventory buttons with their fan angles, and the
        /// item-found icons built below.
        /// </summary>
        static readonly ItemType[] Tools = (ItemType[])Enum.GetValues(typeof(ItemType));
        /// <summary>
        /// One firefly light and one firefly-panel button are made per member, in this order.
        /// </summary>
        static readonly FireflyType[] Fireflies = (FireflyType[])Enum.GetValues(typeof(FireflyType));
        /// <summary>
        /// One floating bottle is made per member, spaced along the north shore by its position in
        /// this array.
        /// </summary>
        static readonly MessageBottleType[] Bottles = (MessageBottleType[])Enum.GetValues(typeof(MessageBottleType));

        // Shared while one Build runs.
        static Transform s_world, s_hud;
        /// <summary>
        /// Layer index that Interaction puts every interactive object on. Build looks it up before
        /// any interaction is made.
        /// </summary>
        static int s_interactive;

        /// <summary>
        /// Takes ground coordinates first: At(x, z, y) returns (x, y, z). So At(0, -8, 8) is 8 up
        /// and 8 behind the origin, and At(3, 9) is on the ground at x 3, z 9.
        /// </summary>
        static Vector3 At(float x, float z, float y = 0f) { return new Vector3(x, y, z); }

        /// <summary>
        /// Builds every object first and switches the roots on together only in the final loop.
        /// Components that read each other's references therefore find them already set when their
        /// objects become active.
        /// </summary>
        public static void Build()
        {
            // Must run before the first Spot or Interaction call, which reads s_interactive.
            s_interactive = LayerMask.NameToLayer("InteractiveElement");
            GameObject world = Kit.Obj("World", null, false);
            GameObject hud = Kit.UI("HUD", null, false);
            // s_world and s_hud are set before any helper runs, because Spot, Location, Panel and
            // the others parent their objects to them. They keep pointing at this build's objects
            // until the next Build.
            s_world = world.transform;
            s_hud = hud.transform;

            // Camera, player and guide; the EventSystem that tells touches on the HUD from touches on the world.
            Kit.Add<UnityEngine.EventSystems.EventSystem>("EventSystem", null);
            // Camera at (0, 8, -8) aimed at (0, 0, 1.5). It is switched off at once, so the
            // DungeonCrawlerCamera added next stays inactive until its _target is assigned and the
            // final loop turns the camera on.
            GameObject camGo = Kit.MainCamera(At(0, -8, 8), At(0, 1.5f)).gameObject;
            camGo.SetActive(false);
            var follow = Kit.Add<DungeonCrawlerCamera>(camGo);
            // The follow camera is passed in so the player keeps a reference to it.
            Player player = BuildPlayer(follow);
            follow._target = player.transform;
            // The intro animation comes back through the out parameter and is later handed to
            // GameHud in BuildHud.
            Oracle guide = BuildGuide(out OracleIntroAnimation intro);
            // Made after the guide's intro, so the lookup outlives it when the scene unloads.
            GameObject systems = Kit.Obj("Systems", null, false);

            // Kit.Set takes field name and value pairs. Here the lookup gets the player and the
            // guide.
            Kit.Set(Kit.Add<CharacterLookup>(systems), "_Player", player, "_Guide", guide);
            Kit.Add<PlayerMovementController>(systems).tapThresholdTime = 0.25f;
            Kit.Vfx(systems.transform);
            BuildGround();

            // World interactions.
            var mailbox = BuildMailbox();
            // Spot returns the interaction component itself. The cave's is kept as the second
            // mission objective's target.
            var cave = Spot<CaveInteraction>("CaveEntrance", At(-13, 14), InteractionTrigger.interactive_element_type.INTERACTIVE_ELEMENT_INTERNAL);
            Spot<PoolInteraction>("PoolEntrance", At(13, 14), InteractionTrigger.interactive_element_type.INTERACTIVE_ELEMENT_INTERNAL);
            // With INTERACTIVE_ELEMENT_NONE the spot gets no outer trigger sphere and no
            // InteractionTrigger, only the interaction's own 1.2 radius sphere.
            Kit.Set(Spot<ConversationInteraction>("GuideTalk", At(-4, 6), InteractionTrigger.interactive_element_type.INTERACTIVE_ELEMENT_NONE), "_conversationId", "Guide");
            // An EXTERNAL marker uses a Marker prefab instance instead of a Sign child under the
            // spot.
            Kit.Set(Spot<ConversationInteraction>("TreeHouseDoor", At(9, 4), InteractionTrigger.interactive_element_type.INTERACTIVE_ELEMENT_EXTERNAL), "_conversationId", "Tree House Door");
            var guideHut = Spot<GuideHutInteraction>("GuideHut", At(-10, 6), InteractionTrigger.interactive_element_type.INTERACTIVE_ELEMENT_INTERNAL);
            // The hut panel is built now and handed to the hut interaction. Its visible content
            // goes under the HUD.
            Kit.Set(guideHut, "_GuideHutPanel", BuildGuideHutPanel());
            // On the way to each place, clear of every other collider (any body entering discovers it).
            Location("CaveArea", At(-9, 10.5f), 3f, LocationType.Cave);
            // Each area's box is 2 to 3 units square, smaller than the gaps to the spots it leads
            // to.
            Location("GuideHutArea", At(-6.5f, 3.4f), 2f, LocationType.GuideHut);
            // Only the pool area is kept, because the map panel receives it as _PoolTrigger.
            InteractionTrigger poolArea = Location("PoolArea", At(9, 10.5f), 3f, LocationType.Pool);
            for (int i = 0; i < RockCount; i++) BuildRock(i);
            // Bottles stand at x = -12 + 3 * i on z = 24, beyond the sand line at z = 22. For
            // example, the third bottle (i = 2) is at x = -6.
            for (int i = 0; i < Bottles.Length; i++) BuildBottle(Bottles[i], At(-12 + 3 * i, 24));
            // Fireflies hover 3 up on z = 20 at x = -10 + 2 * i, two units apart.
            for (int i = 0; i < Fireflies.Length; i++) BuildFirefly(Fireflies[i], At(-10 + 2 * i, 20, 3f));

            // A single mission with two objectives, whose targets are the mailbox and cave
            // interactions built above.
            Kit.Set(Kit.Add<MissionManager>(systems), "_Missions", new[] { new MissionSetup
            {
                // MissionPhase.First and First + 1 order the objectives: the mailbox comes first,
                // the cave next.
                Name = "Explore the Island",
                Objectives = new[]
                {
                    new MissionObjective { Phase = MissionPhase.First, Description = "Check the mailbox", ShowOnMap = true, Target = mailbox },
                    new MissionObjective { Phase = MissionPhase.First + 1, Description = "Find the cave", ShowOnMap = true, Target = cave },
                }
            }});

            // Runs after the world is built, because the map needs the pool area and GameHud needs
            // the guide's intro.
            BuildHud(hud, intro, poolArea);

            // SetActive(true) wakes each root's components as it is called, so systems wake first,
            // then the camera, world, player, guide and HUD.
            foreach (GameObject root in new[] { systems, camGo, world, player.gameObject, guide.gameObject, hud })
                root.SetActive(true);
        }

        #region Characters

        /// <summary>
        /// Builds the player: a kinematic capsule body, a NavMeshAgent, the tap and footstep
        /// components, hand-held tool objects and an animator with one state per tool.
        /// </summary>
        static Player BuildPlayer(DungeonCrawlerCamera follow)
        {
            GameObject go = Kit.Obj("Player", null, false);
            go.layer = LayerMask.NameToLayer("Player");
            var capsule = Kit.Add<CapsuleCollider>(go);
            capsule.radius = 0.35f;
            capsule.height = 1.8f;
            // A centre of (0, 0.9, 0) with height 1.8 runs the capsule from y = 0 to 1.8, so it
            // stands on the ground's top face.
            capsule.center = At(0, 0, 0.9f);
            // Being kinematic, the body is not moved by gravity or collisions.
            Kit.Add<Rigidbody>(go).isKinematic = true;
            Animator animator = Kit.Add<Animator>(go);
            var character = Kit.Add<ThirdPersonCharacter>(go);
            Kit.Set(character, "_maxFrictionMaterial", new PhysicMaterial("MaxFriction"), "_zeroFrictionMaterial", new PhysicMaterial("ZeroFriction"));
            Player player = Kit.Add<Player>(go);
            NavMeshAgent agent = Kit.Add<NavMeshAgent>(go);
            // The agent's radius of 0.3 is slightly narrower than the capsule's 0.35.
            agent.speed = 2f;
            agent.radius = 0.3f;
            agent.angularSpeed = 360f;
            Kit.Set(Kit.Add<TapMovement>(go), "reticulePrefab", Prefab("Reticule"));

            // Tool objects held in the hand, shown by the tool animation states.
            foreach (ItemType tool in Tools)
                Kit.Set(player, "_" + char.ToLowerInvariant(tool.ToString()[0]) + tool.ToString().Substring(1), Kit.Obj("Tool" + tool, go.transform, false));
            // The loop above names each tool field "_" plus the tool name with its first letter
            // lowered, so FishingRod fills _fishingRod. The net target sits 1.5 up and 0.8 ahead
            // of the player at (0, 1.5, 0.8).
            Kit.Set(player, "_netTarget", Kit.Obj("NetTarget", go.transform, At(0, 0.8f, 1.5f)).transform);
            player._dungeonCrawlerCamera = follow;

            var footsteps = Kit.Add<FootstepAudioManager>(go);
            // Terrain index 0 is grass and 1 is sand, matching the two alphamap layers painted in
            // BuildGround. Wood and stone clips serve the FootstepSurface boxes, and each step's
            // pitch varies between 0.9 and 1.1.
            Kit.Set(footsteps, "_thirdPersonCharacter", character,
                "_terrainTextureInfoList", new List<FootstepAudioManager.TerrainTextureInfo>
                {
                    new FootstepAudioManager.TerrainTextureInfo { indexArray = new[] { 0 }, audioClip = Kit.Clip("footstep_grass", 0.5f) },
                    new FootstepAudioManager.TerrainTextureInfo { indexArray = new[] { 1 }, audioClip = Kit.Clip("footstep_sand", 0.5f) },
                },
                "_footstepWoodAudioClip", Kit.Clip("footstep_wood", 0.5f),
                "_footstepStoneAudioClip", Kit.Clip("footstep_stone", 0.5f),
                "_randomPitchRange", new Vector2(0.9f, 1.1f));

            // Animator: idle, walking with root motion from ForwardVelocity and footstep events, a
            // state per tool (entered by the tool's trigger, left by ToolEnd or after its length).
            RuntimeAnimatorController controller = Controller(animator, "Player");
            // Idle is added first, so it is the default state.
            controller.AddState("Idle", 3f, loop: true);
            // Walk fires OnFootstepCb twice per loop, at 0.25 and 0.75.
            controller.AddState("Walk", 0.8f, loop: true).EnterWhile("isMoving").RootMotion("ForwardVelocity")
                .Event(0.25f, "OnFootstepCb").Event(0.75f, "OnFootstepCb");
            // Each tool gets a state "Use" plus its name, entered by a trigger named after the
            // tool. The hammer lasts 2.5 against 1.5 for the others, and only the fishing rod
            // loops. Show and hide behaviours carry the same tool.
            foreach (ItemType tool in Tools)
                controller.AddState("Use" + tool, tool == ItemType.Hammer ? 2.5f : 1.5f, loop: tool == ItemType.FishingRod)
                    .EnterOn(tool.ToString()).ExitOn("ToolEnd").Add(new ShowToolState { _Tool = tool }).Add(new HideToolState { _Tool = tool });
            return player;
        }

        /// <summary>
        /// Builds the guide: its waypoints, its capsule body and animator, and a separate intro
        /// object whose walk ends at a point just in front of the player.
        /// </summary>
        static Oracle BuildGuide(out OracleIntroAnimation intro)
        {
            GameObject wps = Kit.Obj("GuideWaypoints", s_world);
            var manager = Kit.Add<OracleWaypointManager>(wps);
            // The landing point (0, 0, 7) is turned 180 degrees so its forward faces -z, toward
            // the player at the origin.
            manager._introWP = Kit.Obj("GuideLanding", wps.transform, At(0, 7)).transform;
            manager._introWP.rotation = Quaternion.Euler(0, 180, 0);
            manager._homeWP = Kit.Obj("GuideHome", wps.transform, At(-6, 8)).transform;
            manager._homeWP.rotation = Quaternion.Euler(0, 180, 0);
            // The point at (0, 0, 1.6) lies 1.6 ahead of the player's start. It is the intro's
            // walk-to-player target.
            Transform toPlayer = Waypoint("GuideWPPlayer", wps.transform, At(0, 1.6f));
            // The track runs (-3, 0, 5) then (-6, 0, 8). Its last point is the same spot as
            // GuideHome.
            manager._fromLandingZoneToHomeTrack = new[] { Waypoint("GuideWP1", wps.transform, At(-3, 5)), Waypoint("GuideWP2", wps.transform, At(-6, 8)) };

            GameObject go = Kit.Obj("Guide", null, false);
            // The guide starts at the landing waypoint.
            go.transform.position = manager._introWP.position;
            var capsule = Kit.Add<CapsuleCollider>(go);
            capsule.radius = 0.4f;
            capsule.height = 1.8f;
            capsule.center = At(0, 0, 0.9f);
            Kit.Add<Rigidbody>(go).isKinematic = true;
            Animator animator = Kit.Add<Animator>(go);
            Oracle oracle = Kit.Add<Oracle>(go);
            Kit.Set(oracle, "_Name", "Guide", "_oracleWaypointManager", manager);
            RuntimeAnimatorController controller = Controller(animator, "Guide");
            // Idle is added first, so it is the guide's default state.
            controller.AddState("Idle", 3f, loop: true).Add(new IdleState());
            controller.AddState("Greeting", 2f).EnterOn("greeting").Add(new OracleGreetingsState());
            controller.AddState("Walk", 1f, loop: true).EnterWhile("isWalking").RootMotion(1f).Add(new OracleWalkState());

            // The intro lives on its own object under the world and is returned through the out
            // parameter.
            intro = Kit.Add<OracleIntroAnimation>(Kit.Obj("GuideIntro", s_world));
            Kit.Set(intro, "_walkToPlayerWP", toPlayer, "_oracleWalkSpeed", 0.7f);
            return oracle;
        }

        /// <summary>
        /// A guide waypoint: tagged OracleWP, with a radius 1 trigger sphere centred 0.9 up.
        /// </summary>
        static Transform Waypoint(string name, Transform parent, Vector3 position)
        {
            GameObject go = Kit.Obj(name, parent, position);
            go.tag = "OracleWP";
            Sphere(go, 1f, true);
            return go.transform;
        }

        #endregion

        #region World

        static void BuildGround()
        {
            GameObject ground = Kit.Obj("Ground", s_world);
            ground.tag = "Ground";
            // Centre (0, -0.5, 0) with size 120 x 1 x 120 puts the top face at y = 0 and spans x
            // and z from -60 to 60.
            Box(ground, At(0, 0, -0.5f), At(120, 120, 1), false);
            Kit.Add<FootstepSurface>(ground);

            // Terrain alphamap: grass (layer 0), sand (layer 1) along the north shore, z > 22.
            GameObject terrainGo = Kit.Obj("Terrain", s_world, At(-60, -60));
            // At 120 samples across 120 units, there is about one sample per unit.
            const int res = 120;
            // At(120, 120, 10) is 120 wide, 10 high and 120 deep, which covers the ground box from
            // its corner at (-60, 0, -60).
            var data = new TerrainData { alphamapResolution = res, size = At(120, 120, 10), terrainLayers = new TerrainLayer[2] };
            // The last index picks the layer: 0 is grass, 1 is sand.
            var maps = new float[res, res, 2];
            // Each sample gets weight 1 on exactly one layer. The first index is the row along z,
            // so rows 83 to 119 are sand, which starts near world z = -60 + 82 = 22.
            for (int z = 0; z < res; z++)
                for (int x = 0; x < res; x++)
                    maps[z, x, z > 82 ? 1 : 0] = 1f;
            data.SetAlphamaps(0, 0, maps);
            Kit.Add<Terrain>(terrainGo).terrainData = data;

            // The wooden deck sits at (6, 0, 0) and the stone path at (-6, 0, 0), either side of
            // the player's start.
            Surface("WoodDeck", At(6, 0), FootstepSurface.footstep_surface_type.FOOTSTEP_SURFACE_WOOD);
            Surface("StonePath", At(-6, 0), FootstepSurface.footstep_surface_type.FOOTSTEP_SURFACE_STONE);
        }

        /// <summary>
        /// A 4 x 4 footstep patch. Its box is centred at y = -0.45 with height 1, so its top at y =
        /// 0.05 stands just above the ground's top at 0.
        /// </summary>
        static void Surface(string name, Vector3 position, FootstepSurface.footstep_surface_type type)
        {
            GameObject go = Kit.Obj(name, s_world, position);
            Box(go, At(0, 0, -0.45f), At(4, 4, 1), false);
            Kit.Set(Kit.Add<FootstepSurface>(go), "_footstepSurfaceType", type);
        }

        // An interaction: an object on layer InteractiveElement with a trigger sphere and a
        // SelectionBillboard child, under a parent (which holds an InteractionTrigger if a marker
        // type is given).
        static T Interaction<T>(string name, Transform parent, Vector3 localPosition, float radius, float height = 0.9f) where T : Interaction
        {
            // The object is parented first, then placed relative to its parent.
            GameObject go = Kit.Obj(name, parent);
            go.transform.localPosition = localPosition;
            go.layer = s_interactive;
            Sphere(go, radius, true, height);
            // The billboard sits height + 1.3 above the object. At the default height of 0.9, that
            // is 2.2 up.
            Kit.Obj("SelectionBillboard", go.transform, go.transform.position + At(0, 0, height + 1.3f));
            return Kit.Add<T>(go);
        }

        /// <summary>
        /// Builds a spot under the world at position. The interaction sits at its centre, with an
        /// optional outer trigger and marker depending on the marker type.
        /// </summary>
        static T Spot<T>(string name, Vector3 position, InteractionTrigger.interactive_element_type marker) where T : Interaction
        {
            GameObject area = Kit.Obj(name + "Spot", s_world, position);
            // NONE skips the outer trigger sphere and the InteractionTrigger entirely.
            if (marker != InteractionTrigger.interactive_element_type.INTERACTIVE_ELEMENT_NONE)
            {
                // The 2.5 radius outer sphere encloses the interaction's own 1.2 radius sphere.
                Sphere(area, 2.5f, true);
                // INTERNAL makes a Sign child 2.5 above the spot. EXTERNAL uses an unparented
                // Marker prefab instance.
                GameObject element = marker == InteractionTrigger.interactive_element_type.INTERACTIVE_ELEMENT_INTERNAL
                    ? Kit.Obj(name + "Sign", area.transform, position + At(0, 0, 2.5f)) : Prefab("Marker");
                Kit.Set(Kit.Add<InteractionTrigger>(area), "_interactiveElement", element, "_interactiveElementType", marker);
            }
            return Interaction<T>(name, area.transform, Vector3.zero, 1.2f);
        }

        static InteractionTrigger Location(string name, Vector3 position, float size, LocationType type)
        {
            // The box is centred 1.1 up with height 1.8, so it spans y 0.2 to 2.0. The ground,
            // ending at y = 0, never touches it, while a 1.8 tall capsule standing on y = 0 does.
            GameObject go = Kit.Obj(name, s_world, position);
            // Raised off the ground so that only bodies walking in overlap it.
            Box(go, At(0, 0, 1.1f), At(size, size, 1.8f), true);
            var trigger = Kit.Add<LocationInteractionTrigger>(go);
            Kit.Set(trigger, "_locationType", type);
            return trigger;
        }

        static MailboxInteraction BuildMailbox()
        {
            var mailbox = Spot<MailboxInteraction>("Mailbox", At(3, 9), InteractionTrigger.interactive_element_type.INTERACTIVE_ELEMENT_INTERNAL);
            // The flag is a sibling of the interaction under the spot, at (3.3, 1.2, 9): 0.3
            // across and 1.2 up from the mailbox.
            GameObject flag = Kit.Obj("MailboxFlag", mailbox.transform.parent, At(3.3f, 9, 1.2f));
            Animator animator = Kit.Add<Animator>(flag);
            RuntimeAnimatorController controller = Controller(animator, "Flag");
            // Down is the looping default. Raised is entered by the Flag trigger and lasts 2
            // without looping.
            controller.AddState("Down", 1f, loop: true);
            controller.AddState("Raised", 2f).EnterOn("Flag");
            mailbox._FlagAnimator = animator;
            return mailbox;
        }

        static GuideHutPanel BuildGuideHutPanel()
        {
            // The panel object stands at (-10, 0, 7.5), 1.5 behind the hut spot at (-10, 0, 6).
            GameObject go = Kit.Obj("GuideHutPanel", s_world, At(-10, 7.5f));
            var panel = Kit.Add<GuideHutPanel>(go);
            // The camera target at (-10, 2.5, 4) is 2 in front of the hut spot, pitched 15 degrees
            // down.
            panel._CameraTarget = Kit.Obj("HutCameraTarget", go.transform, At(-10, 4, 2.5f)).transform;
            panel._CameraTarget.rotation = Quaternion.Euler(15, 0, 0);
            panel._CameraAnimationLength = 2f;
            // The content goes under the HUD, not under the world panel, and starts inactive.
            GameObject content = Kit.UI("HutContent", s_hud, false);
            Kit.Text("HutTitle", content.transform, "Where to find help");
            Kit.Text("HutText", content.transform, "Talk to someone you trust. Your doctor, a helpline or a support group can help.");
            Kit.Button("HutClose", content.transform, "Close", panel.Close);
            panel._Content = content;
            return panel;
        }

        /// <summary>
        /// Builds one rock from its 0-based index.
        /// </summary>
        static void BuildRock(int index)
        {
            Vector3 position = At(-7.5f + 3 * index, 16);
            GameObject go = Kit.Obj("RockSpot" + (index + 1), s_world, position);
            var rock = Kit.Add<Rock>(go);
            rock._RockIndex = index;
            // Offsets from the spot: the gem is 0.5 up and hidden, the hammer 0.8 along +x, the
            // player stand point 1.5 toward -z, and the camera 2 across, 2.5 up and 5 back. For
            // index 2 the spot is (-1.5, 0, 16), the stand point (-1.5, 0, 14.5) and the camera
            // (0.5, 2.5, 11).
            rock._Rock = Kit.Obj("RockStone" + (index + 1), go.transform, position);
            rock._Gem = Kit.Obj("RockGem" + (index + 1), go.transform, position + At(0, 0, 0.5f));
            rock._Gem.SetActive(false);
            rock._Hammer = Kit.Obj("RockHammer" + (index + 1), go.transform, position + At(0.8f, 0));
            rock._PlayerPosition = Kit.Obj("RockPlayerPos" + (index + 1), go.transform, position + At(0, -1.5f)).transform;
            rock._CameraPosition = Kit.Obj("RockCameraPos" + (index + 1), go.transform, position + At(2, -5, 2.5f)).transform;
            // Object names count from 1 while _RockIndex counts from 0.
            Interaction<RockInteraction>("Rock" + (index + 1), go.transform, Vector3.zero, 0.8f, 0.5f)._Rock = rock;
        }

        static void BuildBottle(MessageBottleType type, Vector3 position)
        {
            GameObject go = Kit.Obj("FloatingBottle" + type, s_world, position);
            // Kinematic, so the bottle is not moved by gravity or collisions.
            Kit.Add<Rigidbody>(go).isKinematic = true;
            Kit.Add<MeshRenderer>(Kit.Obj("BottleMesh" + type, go.transform));
            var bottle = Kit.Add<MessageBottle>(go);
            bottle._BottleType = type;
            Interaction<MessageBottleInteraction>("Bottle" + type, go.transform, Vector3.zero, 0.8f, 0.5f)._Bottle = bottle;
        }

        static void BuildFirefly(FireflyType type, Vector3 position)
        {
            GameObject go = Kit.Obj("FireflyLight" + type, s_world, position);
            var firefly = Kit.Add<Firefly>(go);
            firefly._Type = type;
            // Height 0 centres the 0.3 radius sphere on the light itself rather than above it.
            Interaction<FireflyInteraction>("Firefly" + type, go.transform, Vector3.zero, 0.3f, 0f)._Firefly = firefly;
        }

        #endregion

        #region HUD

        /// <summary>
        /// Builds the HUD: the canvas, the backpack with its fanned item buttons, the panels those
        /// buttons open, the XP and item-found displays and the check-in. GameHud is added last
        /// with its references.
        /// </summary>
        static void BuildHud(GameObject hud, OracleIntroAnimation intro, InteractionTrigger poolArea)
        {
            Canvas canvas = Kit.Add<Canvas>(hud);
            var canvasRect = hud.GetComponent<RectTransform>();
            // The 1280 x 720 rect is also what the item-found animation gets as its canvas rect.
            canvasRect.sizeDelta = new Vector2(1280, 720);

            // Backpack and its item buttons (the buttons start disabled; showing enables them).
            Image backpack = Kit.Image("Backpack", s_hud);
            // Backpack at (-560, -280), 100 x 100. Every item button is placed at this same point.
            Place(backpack.gameObject, -560, -280, 100, 100);
            var inventory = Kit.Add<InventoryButton>(backpack.gameObject);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Kit.Add<Button>(backpack.gameObject).onClick, inventory.Use);
            Kit.Text("BackpackLabel", backpack.transform, "Backpack");
            RuntimeAnimatorController backpackController = Controller(Kit.Add<Animator>(backpack.gameObject), "Backpack");
            // Closed is the default. The Hide and Show triggers switch between the two states.
            backpackController.AddState("Closed", 1f, loop: true).EnterOn("Hide");
            backpackController.AddState("Open", 1f, loop: true).EnterOn("Show");

            // The panels are built before the item buttons, because the buttons' open actions
            // refer to them.
            var notebook = BuildNotebook();
            var questLog = BuildQuestLog();
            var map = BuildMap(poolArea);
            var fireflyPanel = BuildFireflyPanel();
            var itemButtons = new List<InventoryItemButton>();
            for (int i = 0; i < Tools.Length; i++)
            {
                ItemType tool = Tools[i];
                GameObject go = Kit.UI("Item" + tool, s_hud);
                // Items are 80 x 80 at the backpack's own position, so they start hidden behind
                // it.
                Place(go, -560, -280, 80, 80);
                Kit.Image("Item" + tool + "Icon", go.transform);
                Kit.Text("Item" + tool + "Label", go.transform, tool.ToString());
                Kit.Add<Image>(go);
                var button = Kit.Add<Button>(go);
                // Starts disabled. Showing the inventory enables it.
                button.enabled = false;
                var item = Kit.Add<InventoryItemButton>(go);
                // Angle 90 - 15 * i and delay 0.05 * i: the first item launches at 90 degrees at
                // once, and the fourth (i = 3) at 45 degrees after 0.15. All travel 150.
                Kit.Set(item, "_requiredItem", tool, "_launchAngle", 90f - 15f * i, "_launchDistance", 150f, "_showDelay", 0.05f * i);
                // Only Map, Candle, Notebook and QuestLog get an action. For any other tool, open
                // is null and the button has no listener.
                UnityEngine.Events.UnityAction open =
                    tool == ItemType.Map ? () => map.gameObject.SetActive(true) :
                    tool == ItemType.Candle ? () => fireflyPanel.gameObject.SetActive(true) :
                    tool == ItemType.Notebook ? notebook.Open :
                    tool == ItemType.QuestLog ? questLog.Open : (UnityEngine.Events.UnityAction)null;
                if (open != null) UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, open);
                itemButtons.Add(item);
            }
            // Array order follows Tools, matching the fan angles above.
            inventory._inventoryItemButtons = itemButtons.ToArray();
            backpack.transform.SetSiblingIndex(s_hud.childCount - 1); // drawn over its items, which slide out from behind it

            // XP bar, reward orbs and the item-found icon.
            Kit.XpHud(canvas);

            GameObject found = Kit.UI("ItemFound", s_hud);
            var foundAnim = Kit.Add<ItemFoundAnimation>(found);
            foundAnim._canvasRectTransform = canvasRect;
            foundAnim._backpackRectTransform = backpack.rectTransform;
            foundAnim._itemImage = Kit.Image("ItemFoundIcon", found.transform, false);
            // One entry per tool, with the icon looked up by the tool's name.
            foundAnim._itemFoundInfoList = Tools.Select(t => new ItemFoundAnimation.ItemFoundInfo { itemType = t, sprite = Kit.Icon(t.ToString()) }).ToList();

            BuildCheckIn();
            Kit.YesNo(s_hud);

            // GameHud gets the notebook, quest log, inventory button and the guide's intro.
            Kit.Set(Kit.Add<GameHud>(hud), "_Notebook", notebook, "_QuestLog", questLog, "_InventoryButton", inventory, "_IntroAnimation", intro);
        }

        /// <summary>
        /// Builds the notebook with two pages: a bottle list and a content page. Each page has its
        /// item templates.
        /// </summary>
        static NotebookPanel BuildNotebook()
        {
            GameObject go = Panel("NotebookPanel");
            var panel = Kit.Add<NotebookPanel>(go);

            GameObject list = Kit.UI("NotebookList", go.transform);
            var listPage = panel._ListPage = Kit.Add<BottleListPage>(list);
            listPage._bottleItemGroupNode = Kit.UI("NotebookItems", list.transform);
            Kit.Button("NotebookListClose", list.transform, "Close", panel.Close);
            // List-item template: clicking it calls OnButton_Click, and its title is a child Text.
            // The list page keeps it as _bottleItemPrefab.
            GameObject item = Prefab("BottleItem", true);
            var listItem = Kit.Add<BottleListItem>(item);
            Kit.Add<Image>(item);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Kit.Add<Button>(item).onClick, listItem.OnButton_Click);
            listItem._titleText = Kit.Text("BottleItemTitle", item.transform);
            listPage._bottleItemPrefab = item;

            GameObject page = Kit.UI("NotebookPage", go.transform);
            var content = panel._ContentPage = Kit.Add<BottleContentPage>(page);
            content._titleText = Kit.Text("NotebookTitle", page.transform);
            content._scrollRectContentTranform = Kit.UI("NotebookContent", page.transform).GetComponent<RectTransform>();
            content._backButton = Kit.Button("NotebookBack", page.transform, "Back", panel.Back).gameObject;
            content._closeButton = Kit.Button("NotebookClose", page.transform, "Close", panel.Close).gameObject;
            // Content templates for text, image and link entries. The link template's click calls
            // OnButton_Click.
            GameObject text = Prefab("BottleText", true);
            content._contentTextPrefab = Kit.Add<Text>(text);
            GameObject image = Prefab("BottleImage", true);
            content._contentImagePrefab = Kit.Add<Image>(image);
            GameObject link = Prefab("BottleLink", true);
            var textLink = Kit.Add<TextLink>(link);
            Kit.Add<Image>(link);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Kit.Add<Button>(link).onClick, textLink.OnButton_Click);
            textLink._titleText = Kit.Text("BottleLinkTitle", link.transform);
            content._textLinkPrefab = textLink;
            return panel;
        }

        /// <summary>
        /// Builds the quest log with a list page and a description page.
        /// </summary>
        static QuestLogPanel BuildQuestLog()
        {
            GameObject go = Panel("QuestLogPanel");
            var panel = Kit.Add<QuestLogPanel>(go);

            GameObject list = Kit.UI("QuestList", go.transform);
            var listPage = panel._ListPage = Kit.Add<QuestListPage>(list);
            listPage._ItemsRoot = Kit.UI("QuestItems", list.transform).transform;
            Kit.Button("QuestLogClose", list.transform, "Close", panel.Close);
            // Quest-item template. Its Button gets no listener here.
            GameObject item = Prefab("QuestItem", true);
            var listItem = Kit.Add<QuestListItem>(item);
            Kit.Add<Image>(item);
            Kit.Add<Button>(item);
            listItem._titleText = Kit.Text("QuestItemTitle", item.transform);
            listItem._completeText = Kit.Text("QuestItemDone", item.transform, "Complete");
            listPage._ItemPrefab = listItem;

            GameObject page = Kit.UI("QuestPage", go.transform);
            var description = panel._DescriptionPage = Kit.Add<QuestDescriptionPage>(page);
            description._QuestTitleText = Kit.Text("QuestTitle", page.transform);
            description._QuestDescriptionText = Kit.Text("QuestDescription", page.transform);
            description._NotesInputField = Kit.Input("QuestNotes", page.transform, "Your notes...");
            Kit.Add<Text>(description._NotesInputField.gameObject);
            // Complete and Ignore call into the description page. Back calls its Close, not the
            // panel's.
            description._CompleteButton = Kit.Button("QuestComplete", page.transform, "Complete", description.CompleteQuest);
            description._AbortButton = Kit.Button("QuestIgnore", page.transform, "Ignore", description.AbortQuest);
            Kit.Button("QuestBack", page.transform, "Back", description.Close);
            return panel;
        }

        /// <summary>
        /// Builds the map panel: three fixed pins, a mission-pin template, a player pin and an
        /// inactive selection panel with fast travel.
        /// </summary>
        static MapPanel BuildMap(InteractionTrigger poolArea)
        {
            GameObject go = Panel("MapPanel");
            var map = Kit.Add<MapPanel>(go);
            map._UndiscoveredDescription = "You have not found this place yet.";
            map._PoolTrigger = poolArea;
            map._PinsContainer = Kit.UI("MapPins", go.transform).GetComponent<RectTransform>();
            map._PlayerPin = Kit.Image("MapPlayerPin", go.transform).rectTransform;
            // Pin waypoints at (-10, 0, 10), (-7, 0, 3) and (10, 0, 10) sit near the cave, guide
            // hut and pool areas.
            Pin("MapPinCave", map._PinsContainer, "Cave", "A cave full of stories.", At(-10, 10));
            Pin("MapPinGuideHut", map._PinsContainer, "Guide's Hut", "Where the guide lives.", At(-7, 3));
            Pin("MapPinRockpool", map._PinsContainer, "Rockpool", "A calm pool for your crystals.", At(10, 10));
            GameObject missionPin = Prefab("MissionPin", true);
            Kit.Add<Image>(missionPin);
            var pin = Kit.Add<MapPin>(missionPin);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Kit.Add<Button>(missionPin).onClick, pin.Select);
            pin._IconImage = missionPin.GetComponent<Image>();
            pin._LabelText = Kit.Text("MissionPinLabel", missionPin.transform);
            map._MissionPinPrefab = missionPin;

            // Starts inactive. It shows the selected pin's icon, title and description and the
            // travel button.
            map._SelectedPanel = Kit.UI("MapSelected", go.transform, false);
            Transform selected = map._SelectedPanel.transform;
            map._SelectedIcon = Kit.Image("MapSelectedIcon", selected);
            map._SelectedTitle = Kit.Text("MapSelectedTitle", selected);
            map._SelectedDescription = Kit.Text("MapSelectedDescription", selected);
            map._FastTravelButton = Kit.Button("MapFastTravel", selected, "Travel here", map.FastTravel).gameObject;
            Kit.Button("MapSelectedClose", selected, "Close", map.CloseSelection);
            Kit.Button("MapClose", go.transform, "Close", map.Close);
            return map;
        }

        /// <summary>
        /// A map pin is a button with an empty label whose click selects it. Its icon is looked up
        /// by the object name, such as "MapPinCave", and its waypoint is made under the world at
        /// location.
        /// </summary>
        static void Pin(string name, Transform parent, string pinName, string description, Vector3 location)
        {
            var button = Kit.Button(name, parent, "", null);
            var pin = Kit.Add<MapPin>(button.gameObject);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, pin.Select);
            pin._Name = pinName;
            pin._Description = description;
            pin._Icon = Kit.Icon(name);
            pin._LocationWP = Kit.Obj(name + "WP", s_world, location).transform;
            pin._IconImage = button.GetComponent<Image>();
            pin._LabelText = button.GetComponentInChildren<Text>();
        }

        /// <summary>
        /// One button per firefly type, labelled with the type's name, with no click listener added
        /// here.
        /// </summary>
        static FireflyPanel BuildFireflyPanel()
        {
            GameObject go = Panel("FireflyPanel");
            var panel = Kit.Add<FireflyPanel>(go);
            foreach (FireflyType type in Fireflies)
            {
                var button = Kit.Button("FireflyButton" + type, go.transform, type.ToString(), null);
                var fb = Kit.Add<FireflyButton>(button.gameObject);
                fb._Type = type;
                fb._Text = button.GetComponentInChildren<Text>();
            }
            Kit.Button("FireflyClose", go.transform, "Close", panel.Close);
            return panel;
        }

        /// <summary>
        /// Builds the emotional check-in: welcome, emotion categories with their words, an okayness
        /// scale and a summary, all inside one animated panel.
        /// </summary>
        static void BuildCheckIn()
        {
            GameObject go = Kit.UI("CheckIn", s_hud);
            var checkIn = Kit.Add<EmotionalCheckIn>(go);
            // This panel goes under the check-in object instead of directly under the HUD.
            GameObject panelGo = Panel("CheckInPanel", go.transform);
            var panel = Kit.Add<AnimatedPanel>(panelGo);
            Transform p = panelGo.transform;
            Image background = Kit.Image("CheckInBackground", p);
            Transform backgrounds = Kit.UI("CheckInBackgrounds", p).transform;

            GameObject welcome = Kit.UI("CheckInWelcome", p);
            var welcomeGroup = Kit.Add<CanvasGroup>(welcome);
            Kit.Text("CheckInWelcomeText", welcome.transform, "How are you feeling today?");
            Kit.Button("CheckInBegin", welcome.transform, "Begin", checkIn.NextPhase);

            // One toggle per emotion category, in a group; the words of the picked one below.
            Dictionary<string, string[]> emotions = ApplicationManager.Instance.EmotionsDAO.EmotionWords;
            GameObject categoriesGo = Kit.UI("CheckInCategories", p);
            var categoryGroup = Kit.Add<ToggleGroup>(categoriesGo);
            // Category is a non-public nested type, so it is found by reflection. A List of it is
            // built with MakeGenericType so it can fill _Categories, and its entries are filled by
            // field name.
            Type categoryType = typeof(EmotionalCheckIn).GetNestedType("Category", System.Reflection.BindingFlags.NonPublic);
            var categories = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(categoryType));
            int index = 0;
            // Categories are numbered in the dictionary's key enumeration order.
            foreach (string name in emotions.Keys)
            {
                // Copying index into category before incrementing gives each lambda its own value:
                // 0 for the first key, 1 for the second. A lambda capturing index would see its
                // final count.
                int category = index++;
                // The listener acts only when a toggle turns on.
                Toggle toggle = Kit.Toggle("Feeling" + name, categoriesGo.transform, name, false, on => { if (on) checkIn.SetWordCategory(category); });
                toggle.group = categoryGroup;
                object entry = Activator.CreateInstance(categoryType);
                // The icon is the toggle's own check graphic. Each category also gets its own
                // background image under CheckInBackgrounds.
                Kit.Set(entry, "Name", name, "Toggle", toggle, "Icon", toggle.graphic, "Background", Kit.Image("CheckInBackground" + name, backgrounds));
                categories.Add(entry);
            }
            Transform words = Kit.UI("CheckInWords", p).transform;
            // One unlabelled word toggle for each word of the longest list. Lists of 6, 8 and 7
            // words give Word1 to Word8. An empty dictionary makes Max throw
            // InvalidOperationException.
            for (int i = 0; i < emotions.Values.Max(w => w.Length); i++) Kit.Toggle("Word" + (i + 1), words, "");
            GameObject hint = Kit.Text("CheckInWordsHint", p, "Pick how you feel.").gameObject;

            GameObject okayness = Kit.UI("CheckInOkayness", p);
            Kit.Text("CheckInOkaynessText", okayness.transform, "How okay do you feel?");
            GameObject okayTogglesGo = Kit.UI("CheckInOkayToggles", p);
            var okayGroup = Kit.Add<ToggleGroup>(okayTogglesGo);
            // Five toggles labelled 1 to 5. Only the third, "3", starts on.
            for (int i = 0; i < 5; i++)
                Kit.Toggle("Okay" + (i + 1), okayTogglesGo.transform, (i + 1).ToString(), i == 2).group = okayGroup;

            GameObject summary = Kit.UI("CheckInSummary", p);
            Kit.Text("CheckInSummaryText", summary.transform, "Thank you for checking in.");
            // Every piece is handed over by field name. Cancel hides the check-in, while Begin,
            // Continue and Finish each advance it with NextPhase.
            Kit.Set(checkIn, "_Categories", categories, "_MainPanel", panel, "_Background", background, "_WelcomePanel", welcomeGroup,
                "_WordToggles", words, "_WordsHint", hint, "_OkaynessPanel", okayness, "_OkaynessToggles", okayTogglesGo.transform,
                "_SummaryPanel", summary, "_SummaryImage", Kit.Image("CheckInSummaryImage", summary.transform),
                "_CancelButton", Kit.Button("CheckInCancel", p, "Cancel", checkIn.Hide),
                "_ContinueButton", Kit.Button("CheckInContinue", p, "Continue", checkIn.NextPhase),
                "_FinishButton", Kit.Button("CheckInFinish", p, "Finish", checkIn.NextPhase),
                "_XpAwardElement", Kit.UI("CheckInXp", p).GetComponent<RectTransform>());
        }

        #endregion

        #region Helpers

        // An inactive HUD panel with a one-clip Animation (AnimatedPanel plays it to show and hide).
        static GameObject Panel(string name, Transform parent = null)
        {
            // Goes under the HUD unless a parent is given, and starts inactive with a 0.25 clip.
            GameObject go = Kit.UI(name, parent ?? s_hud, false);
            Kit.PanelAnimation(go, 0.25f);
            return go;
        }

        /// <summary>
        /// Sets the anchored position and size.
        /// </summary>
        static void Place(GameObject go, float x, float y, float w, float h)
        {
            var rect = go.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(w, h);
        }

        /// <summary>
        /// The sphere is centred height units up, at (0, height, 0). For example, the default 0.9
        /// puts it level with a standing capsule's middle.
        /// </summary>
        static SphereCollider Sphere(GameObject go, float radius, bool trigger, float height = 0.9f)
        {
            var sphere = Kit.Add<SphereCollider>(go);
            sphere.radius = radius;
            sphere.center = At(0, 0, height);
            sphere.isTrigger = trigger;
            return sphere;
        }

        /// <summary>
        /// The centre is in the object's local space, so the callers' boxes hang below or stand
        /// above their object's origin.
        /// </summary>
        static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
        {
            var box = Kit.Add<BoxCollider>(go);
            box.center = center;
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// UI templates get a RectTransform so their layout can be set like other HUD objects.
        /// </summary>
        static GameObject Prefab(string name, bool ui = false)
        {
            GameObject go = EngineHost.CreatePrefab(name);
            if (ui) go.AddComponent<RectTransform>();
            return go;
        }

        // A controller standing in for the animator asset; the first state is the default.
        static RuntimeAnimatorController Controller(Animator animator, string name)
        {
            // Attaches a new, empty controller that the caller then fills with states.
            var controller = new RuntimeAnimatorController { name = name };
            animator.runtimeAnimatorController = controller;
            return controller;
        }

        #endregion
    }
}
