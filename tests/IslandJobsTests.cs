// Jobs 11-16: moving, interactions, entrances, talkers, the guide's hut panel.
using EvnoVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class IslandJobsTests : World
    {
        /// <summary>
        /// GameObject.Find returns null for a missing or inactive object. Reading transform on that
        /// null then throws a NullReferenceException rather than failing an assertion.
        /// </summary>
        static Transform Find(string name) { return GameObject.Find(name).transform; }
        /// <summary>
        /// Reads the static movementMode, which is one value for the whole program rather than one
        /// per player object.
        /// </summary>
        static PlayerMovementController.MovementMode Mode { get { return PlayerMovementController.movementMode; } }

        [Fact]
        public void Job11_HoldMovesRelativeToTheCameraAndTouchActivates()
        {
            Island();
            Time.fixedDeltaTime = 0.1f; // a physics step every third frame; touches are still read each frame
            var player = Find("Player");
            // A hold in the top-left corner leaves the player exactly at the origin. Job12 shows
            // that a touch at this point opens the backpack, so it never turns into movement.
            Run("hold 80 80 1");
            Assert.Equal(Vector3.zero, player.position);
            // Screen y grows upward, so holding above the centre (640, 360) moves along +z.
            // Holding right of the centre moves along +x while the default camera looks along +z.
            Run("hold 640 600 1");
            Assert.True(player.position.z > 1.5f && Mathf.Abs(player.position.x) < 0.3f);
            Run("hold 1000 360 1");
            Assert.True(player.position.x > 1.5f);
            // The camera's own component is switched off so it cannot move the camera back. Placed
            // 8 units along −x and looking at the player, the camera's right points to −z. The
            // same right-hand hold must now move the player back along −z, which shows input is
            // read relative to the camera.
            var (cam, z) = (Camera.main.transform, player.position.z);
            cam.GetComponent<DungeonCrawlerCamera>().enabled = false;
            cam.position = player.position + new Vector3(-8, 8, 0);
            cam.LookAt(player.position);
            Run("hold 1000 360 1");
            Assert.True(player.position.z < z - 1.5f);
            // A tap on a world object activates it and shows the same mail line that walking into
            // the mailbox shows in Job15.
            Run("tap Mailbox");
            Shows("Text Line: You have mail!");
        }

        [Fact]
        public void Job12_TapWalksToTheGroundPointWithAMarker()
        {
            Island();
            // The touch at (80, 80) lands on the backpack, so it plays that sound and leaves the
            // mode on Hold instead of starting a walk.
            Assert.Contains("Sound: sfx_backpack_open", Run("touch 80 80"));
            Assert.Equal(PlayerMovementController.MovementMode.Hold, Mode);
            // A touch on open ground switches to Tap mode and spawns the reticule marker at the
            // ground point.
            Run("touch 400 250");
            Assert.Equal(PlayerMovementController.MovementMode.Tap, Mode);
            var marker = Find("Reticule(Clone)").position;
            // Within 5 s the walk ends: the mode returns to Hold and the player stands within 0.6
            // units of the marker in the x-z plane.
            Run("wait 5");
            Assert.Equal(PlayerMovementController.MovementMode.Hold, Mode);
            var player = Find("Player").position;
            Assert.True(new Vector2(player.x - marker.x, player.z - marker.z).magnitude < 0.6f);
            // The marker lies at negative x and z because (400, 250) is left of and below the
            // screen centre.
            Assert.True(marker.z < -1f && marker.x < -1f);
        }

        [Fact]
        public void Job13_WalkingIntoTriggersShowsMarkersAndDiscoversPins()
        {
            Island();
            // Walking into the mailbox trigger shows its sign, locks movement, plays a click and
            // starts the Mailbox conversation.
            var printed = Run("walk Mailbox");
            Assert.True(GameObject.Find("MailboxSign").activeInHierarchy);
            Assert.Equal(PlayerMovementController.MovementMode.Locked, Mode);
            Assert.Contains("Sound: sfx_button_click", printed);
            Assert.Contains("{Conversation=Mailbox}", printed);
            // Two Continue clicks end that conversation. Entering the pool area then discovers
            // only the Rockpool pin, not the cave's.
            Run("click Continue", "click Continue", "walk PoolArea");
            Assert.Contains("Rockpool", Session.Map.discoveredPins);
            Assert.DoesNotContain("Cave", Session.Map.discoveredPins);
        }

        [Fact]
        public void Job14_EntrancesLoadTheCaveAndThePoolOnceARockIsCollected()
        {
            Island();
            // The pool entrance does not exist until a rock has been collected.
            Assert.Null(GameObject.Find("PoolEntrance"));
            Run("walk CaveEntrance");
            Shows("Text LoadingText: Entering cave...");
            Run("wait 3");
            Assert.Equal("cave", EngineHost.ActiveSceneName);
            // While the cave is loaded, a rock and a crystal are put straight into the session.
            // The island reloaded by Back then builds the pool entrance.
            Session.Pool.CollectedRocks.Add(0);
            Session.Pool.PlacedCrystals.Add(0);
            Finish();
            Run("click Back", "wait 3");
            // Back on the island, the static rock total matches the scene's own rock count.
            Assert.Equal(Example.IslandScene.RockCount, Rock.TotalRockCount);
            Run("walk PoolEntrance");
            Shows("Text LoadingText: Entering pool...");
            Run("wait 3");
            Assert.Equal("pool", EngineHost.ActiveSceneName);
        }

        [Fact]
        public void Job15_MailboxAndConversationSpotsAndTalkingNpcs()
        {
            Island();
            Run("walk Mailbox");
            // Once the mailbox is reached, the flag's animator is in its Raised state.
            Assert.True(Find("MailboxFlag").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Raised"));
            Shows("Text Line: You have mail!");
            var guide = Find("Guide");
            // A second into the conversation the guide's talking flag is set and it has turned to
            // the player. A dot product above 0.9 means the player is within about 26 degrees of
            // its facing.
            Run("wait 1");
            Assert.True(guide.GetComponent<Animator>().GetBool("isTalking"));
            Assert.True(Vector3.Dot(guide.forward, (Find("Player").position - guide.position).normalized) > 0.9f);
            Run("click Continue", "click Continue", "walk TreeHouseDoor");
            Shows("Text Line: The tree house door is open. Go in?");
            // Reply2 declines the door. Holding below the centre walks the player back, and
            // walking straight in again does not repeat the question.
            Run("click Continue", "click Reply2", "hold 640 100 1", "walk TreeHouseDoor");
            Hides("Text Line: The tree house door is open. Go in?");
            // After a 10 s wait the same door asks again, so a declined offer is held back only
            // for a while.
            Run("hold 640 100 1", "wait 10", "walk TreeHouseDoor");
            Shows("Text Line: The tree house door is open. Go in?");
        }

        [Fact]
        public void Job16_GuideHutPanelShowsHelpUnlessTheAnswerIsNo()
        {
            Island();
            var camera = Camera.main.transform;
            var start = camera.position;
            // Reply2 stores "No" in $support, and the hut panel with its Close button never
            // appears.
            Run("tap GuideHut", "click Continue", "click Reply2", "wait 3");
            Assert.Equal("No", Session.Story.variables["$support"]);
            Hides("Button HutClose: Close");
            // Reply1 opens the panel, hides the XP level and moves the camera onto the hut target,
            // within 0.01 units.
            Run("tap GuideHut", "click Continue", "click Reply1", "wait 3");
            Shows("Text HutTitle: Where to find help");
            Hides("Text XpLevel: Seedling");
            Assert.True(Vector3.Distance(camera.position, Find("HutCameraTarget").position) < 0.01f);
            // Closing restores the XP level, the camera's starting position and Hold movement.
            Run("click HutClose", "wait 3");
            Hides("Text HutTitle: Where to find help");
            Shows("Text XpLevel: Seedling");
            Assert.True(Vector3.Distance(camera.position, start) < 0.01f);
            Assert.Equal(PlayerMovementController.MovementMode.Hold, Mode);
        }
    }
}
