/*
 * Shows and hides a panel by playing its single Animation clip forwards or backwards, and tracks
 * progress in AnimationState. Show and Hide only set the direction and start playback. Update
 * notices when the clip stops, settles the state and, after a hide, may deactivate the GameObject.
 */
using UnityEngine;

namespace EvnoVia
{
    public class AnimatedPanel : MonoBehaviour
    {
        public AnimatedPanelState AnimationState { get; private set; }
        public bool DeactivateWhenHidden { get; private set; }

        public void Show()
        {
            AnimationState = AnimatedPanelState.Showing;

            var animation = GetComponent<Animation>();            
            animation[animation.clip.name].speed = 1f;           
            if (!animation.isPlaying)
            {
                animation.Play();
            }
        }

        public void Hide(bool disableWhenComplete = true)
        {
            DeactivateWhenHidden = disableWhenComplete;

            AnimationState = AnimatedPanelState.Hiding;

            var animation = GetComponent<Animation>();            
            // Reversing the speed of a clip that is already playing turns it around from its
            // current time.
            animation[animation.clip.name].speed = -1f;                        
            if (!animation.isPlaying)
            {
                // A stopped clip is moved to its end so that reverse play runs the whole hide.
                animation[animation.clip.name].time = animation.clip.length;
                animation.Play();
            }
        }

        protected void Awake()
        {
            AnimationState = AnimatedPanelState.Hidden;

            var animation = GetComponent<Animation>();            
            animation.Play();
            // Speed 0 freezes the clip at its start, the hidden pose.
            animation[animation.clip.name].speed = 0f;
        }

        protected void Update()
        {
            if (AnimationState == AnimatedPanelState.Showing && !GetComponent<Animation>().isPlaying)
            {
                AnimationState = AnimatedPanelState.Shown;
            }
            else if (AnimationState == AnimatedPanelState.Hiding && !GetComponent<Animation>().isPlaying)
            {
                AnimationState = AnimatedPanelState.Hidden;

                if (DeactivateWhenHidden)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
