/*
 * A horizontal scroll view over equal-width children that waits for post-drag inertia to slow and
 * then eases to the nearest child's centre. Child i sits at normalized position (i+0.5)/count, and
 * NearestItem inverts that mapping. Starting a drag stops any pending snap or glide, and Start
 * jumps to item 0 without animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EvnoVia {
    public class SnapScrollRect : ScrollRect
    {
        /// <summary>
        /// Snapping waits until speed drops below 200 units per second. The speed is compared
        /// squared to avoid a square root.
        /// </summary>
        private const float _SnapVelocityThreshold = 200f;
        private const float _SmoothScrollTime      = .25f;

	    private Coroutine _SnapCoroutine;
	    private Coroutine _SmoothScrollCoroutine;

        private System.Collections.IEnumerator CoSnap()
        {
            // Checks once per frame until the inertia has slowed enough.
            while( velocity.sqrMagnitude > _SnapVelocityThreshold * _SnapVelocityThreshold )
                yield return null;

            ScrollToItem( NearestItem );
        }

        private System.Collections.IEnumerator CoSmoothScroll( float targetScrollPosition )
        {
            var startScrollPosition = horizontalNormalizedPosition;
            var timer               = 0f;

            while( timer < _SmoothScrollTime )
            {
                // timer/0.25 gives t from 0 to 1, which is eased and then used to lerp from where
                // the glide began.
                float t                  = Easing.EaseInOut( timer / _SmoothScrollTime );
                horizontalNormalizedPosition = Mathf.Lerp( startScrollPosition, targetScrollPosition, t );
                yield return null;
                // The timer advances after the yield, so the first frame uses t 0. The final
                // assignment lands exactly on the target even if the last step overshot the time.
                timer += Time.deltaTime;
            }

            horizontalNormalizedPosition = targetScrollPosition;
        }

        private void StopSmoothScroll()
        {
            if( _SmoothScrollCoroutine != null )
            {
                StopCoroutine( _SmoothScrollCoroutine );
                _SmoothScrollCoroutine = null;
            }
        }

        private float ItemIndexToScrollPosition( int index )
        {
            // With 4 children, index 1 maps to 0.375.
            return (index + .5f) / content.childCount;
        }

        public int NearestItem
        {
            get
            {
                if( content && content.childCount > 0 )
                {
                    // Inverts the mapping, so 0.375*4-0.5 gives 1. The clamp keeps the result a
                    // valid child even when the position overshoots 0..1. The getter gives -1 when
                    // there is no content or no child.
                    int item = Mathf.RoundToInt( horizontalNormalizedPosition * content.childCount - .5f );
                    item     = Mathf.Clamp( item, 0, content.childCount - 1 );
                    return item;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Scrolls to item at position.
        /// </summary>
        public void ScrollToItem( int index, bool smooth = true )
        {
            // Stops any running glide so two glides never drive the position at once.
            StopSmoothScroll();

            if( content && content.childCount > 0 )
            {
                var scrollPosition = ItemIndexToScrollPosition( index );
                if( smooth )
                    _SmoothScrollCoroutine = StartCoroutine( CoSmoothScroll( scrollPosition ) );
                else
                    horizontalNormalizedPosition = scrollPosition;
            }
        }

        /// <summary>
        /// Event triggered when drag has begun
        /// </summary>
        public override void OnBeginDrag( PointerEventData eventData )
        {
            // Stops the pending snap and the glide before the base drag, so the finger takes over.
            StopSnap();
            StopSmoothScroll();
            base.OnBeginDrag( eventData );
        }

        /// <summary>
        /// Event triggered when drag has ended
        /// </summary>
        public override void OnEndDrag( PointerEventData eventData )
        {
            base.OnEndDrag( eventData );
            // Starts after the base has ended the drag, so the velocity check sees the release
            // speed.
            _SnapCoroutine = StartCoroutine( CoSnap() );
        }

        private void StopSnap()
        {
            if( _SnapCoroutine != null )
            {
                StopCoroutine( _SnapCoroutine );
                _SnapCoroutine = null;
            }
        }

        /// <summary>
        /// Set starting position.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            ScrollToItem( 0, false );
        }
	}
}
