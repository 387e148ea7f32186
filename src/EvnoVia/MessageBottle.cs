/*
 * Drives a catchable message bottle through its whole catch sequence. The bottle scales in when
 * enabled. Catch runs a coroutine that plays a story conversation and waits for it to end, then
 * logs analytics and pulls the bottle out with the fishing rod. It then waits until the notebook
 * page for this bottle type is closed, records the bottle as collected, grants XP and shrinks it
 * away. The collected-bottles list in the story data is the shared state: Awake reads it to keep
 * caught bottles hidden, and IsLastBottle reads it to choose the closing conversation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace EvnoVia
{
    [RequireComponent(typeof(Rigidbody))]
    public class MessageBottle : MonoBehaviour
    {
        [SerializeField] public MessageBottleType _BottleType;

        public MessageBottleType BottleType { get { return _BottleType; } }

        /// <summary>
        /// Runs on this component, so the bottle's GameObject must be active or the coroutine
        /// cannot start.
        /// </summary>
        public void Catch()
        {
            StartCoroutine(CoCatch());
        }

        public void Disappear()
        {
            // Plays a hit effect at the bottle, then shrinks it to zero; when the shrink ends,
            // iTween calls OnDisappearCompleteCb, which deactivates the object.
            VfxFactory.CreateVfx(VfxFactory.vfx_id_type.VFX_ID_HIT_LIGHT_C_AIR, transform.position, null);

            iTween.ScaleTo(gameObject, iTween.Hash(
                "name", Random.Range(0, int.MaxValue).ToString(),
                "scale", Vector3.zero,
                "easetype", iTween.EaseType.easeInBack,
                "time", 0.35f,
                "oncomplete", "OnDisappearCompleteCb"));
        }

        /// <summary>
        /// Checked when the bottle loads, so a bottle collected in an earlier session stays hidden.
        /// </summary>
        void Awake()
        {
            //  Hide if this bottle has been caught before
            if (IsBottleCaught(_BottleType))
            {
                gameObject.SetActive(false);
            }
        }

        void OnEnable()
        {
            //  Reset object state for reuse
            GetComponentInChildren<MeshRenderer>().transform.localEulerAngles = new Vector3(-23.8f, 0.0f, 0.37f);
            // Kinematic, so physics does not move the bottle while it is shown.
            GetComponentInChildren<Rigidbody>().isKinematic = true;

            // Stops any tween still running, such as a disappear shrink, before starting the
            // scale-in from the current scale.
            iTween.Stop(gameObject);
            iTween.ScaleTo(gameObject, iTween.Hash(
                "name", Random.Range(0, int.MaxValue).ToString(),
                "scale", new Vector3(1.0f, 1.0f, 1.0f),
                "easetype", iTween.EaseType.easeOutBack,
                "time", 0.35f
            ));
        }

        /// <summary>
        /// Steps run in a fixed order: conversation, analytics, rod pull, notebook, collection, XP,
        /// disappear. The bottle is added to the collected list only after the notebook closes, so
        /// IsLastBottle is always judged before this bottle counts as caught.
        /// </summary>
        IEnumerator CoCatch()
        {
            //Show the correct conversation for this bottle
            CharacterLookup.Instance.Player.LookAt(transform.position);

            // The first bottle ever caught gets the "First Bottle" conversation. After that, "Last
            // Bottle" plays only when every other bottle type is collected, and otherwise no
            // conversation starts.
            if (StoryManager.Instance.IsConversationDisplayed("First Bottle") == false)
            {
                StoryManager.Instance.StartConversation("First Bottle");
            }
            else if(IsLastBottle())
            {
                StoryManager.Instance.StartConversation("Last Bottle");
            }

            //Wait for teh above conversation to complete
            yield return new WaitForConversation();

            Dictionary<string, object> Data = new Dictionary<string, object>();
            Data.Add("Bottle Type", _BottleType);
            Analytics.CustomEvent("Message-in-bottle", Data);

            //Pull it out
            iTween.Stop(gameObject);

            CharacterLookup.Instance.Player.UseTool(ItemType.FishingRod, transform.position);
            // Gives the rod animation 1.5 seconds before the notebook opens.
            yield return new WaitForSeconds(1.5f);

            //Open the notes panel
            GameHud.Instance.Notebook.Open(_BottleType);

            // Yields once per frame while the notebook is showing or shown, so the code below runs
            // only after the player starts closing it.
            while (GameHud.Instance.Notebook.AnimationState == AnimatedPanelState.Showing || GameHud.Instance.Notebook.AnimationState == AnimatedPanelState.Shown)
            {
                yield return null;
            }

            //Collect the bottle after the player has seen it
            StoryManager.DAO.collectedBottles.Add(_BottleType);
            // The XP reward starts at the bottle's world position and is converted to canvas space
            // by the factory.
            XpRewardFactory.Instance.Create(ApplicationManager.Instance.GameConfigDAO.Xp.Rewards.findMessageBottle, transform.position);

            CharacterLookup.Instance.Player.StopUsingTool();
            Disappear();
        }

        void OnDisappearCompleteCb()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Checks every value of the bottle enum except this bottle's own type. Example: with types
        /// A, B and C, catching C while A and B are already collected returns true, and one
        /// uncollected one returns false.
        /// </summary>
        bool IsLastBottle()
        {
            MessageBottleType[] bottles = (MessageBottleType[])System.Enum.GetValues(typeof(MessageBottleType));
            foreach (MessageBottleType bottle in bottles)
            {
                if (bottle != _BottleType)
                {
                    if (IsBottleCaught(bottle) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the shared collected list in the story data, so Awake and IsLastBottle use the
        /// same record.
        /// </summary>
        static bool IsBottleCaught(MessageBottleType type)
        {
            return StoryManager.DAO.collectedBottles.Contains(type);
        }
    }
}
