/*
 * When the bookshelf object is tapped, this locks the first-person view onto it, zooms the field
 * of view in, shows the bookshelf panel and starts the "Bookshelf" conversation. The coroutine
 * then waits for the panel to leave its Shown state. It then unlocks the player and zooms back to
 * the field of view it saved before zooming in.
 */
using System.Collections;
using UnityEngine;

namespace EvnoVia.Cave
{
    public class BookshelfInteraction : Interaction
    {
        [SerializeField]
        public Bookshelf _Bookshelf;

        [SerializeField, Range(1f, 180f)]
        private float _CameraFov = 90f;

        [SerializeField]
        public float _ZoomDuration = 1f;

        /// <summary>
        /// FirstPersonPlayer activates this only while the panel is fully hidden, so tapping again
        /// during the zoom or while the panel is up cannot start a second coroutine.
        /// </summary>
        public override bool Valid => _Bookshelf.AnimationState == AnimatedPanelState.Hidden;

        public override void Activate()
        {
            base.Activate();

            StartCoroutine(CoShowBookshelf());
        }

        private IEnumerator CoShowBookshelf()
        {
            // Disable interactions and lock camera.
            FirstPersonPlayer.Instance.Lock(transform);

            // Remember original FOV so that we can revert back to it.
            float OriginalFov = Camera.main.fieldOfView;

            // Zoom in.
            yield return CoZoomCamera(_CameraFov);

            // Present Bookshelf UI.
            _Bookshelf.Show();

            Messenger.Invoke("OnUiPanelDisplayed");

            // Dialog starts only after the show animation has finished. If the panel is already
            // Shown, the loop is skipped.
            while (_Bookshelf.AnimationState == AnimatedPanelState.Showing)
            {
                yield return null;
            }

            // Start Bookshelf dialog.
            StoryManager.Instance.StartConversation("Bookshelf");

            // Run dialog.
            while (_Bookshelf.AnimationState == AnimatedPanelState.Shown)
            {
                yield return null;
            }

            // Unlock camera and enable interactions.
            FirstPersonPlayer.Instance.Unlock();

            // Zoom out.
            yield return CoZoomCamera(OriginalFov);
        }

        /// <summary>
        /// Interpolates linearly from the current FOV over _ZoomDuration seconds: going from 60 to
        /// 90 over 1 s gives 75 at 0.5 s. The last frame's Timer rarely lands exactly on the
        /// duration, so the final assignment snaps to the target. With a duration of 0 or less,
        /// only the snap happens.
        /// </summary>
        private IEnumerator CoZoomCamera(float targetFov)
        {
            float StartFov = Camera.main.fieldOfView;

            float Timer = 0.0f;

            while (Timer < _ZoomDuration)
            {
                Camera.main.fieldOfView = Mathf.Lerp(StartFov, targetFov, Timer / _ZoomDuration);

                yield return null;

                Timer += Time.deltaTime;
            }

            Camera.main.fieldOfView = targetFov;
        }
    }
}
