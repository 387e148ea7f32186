/*
 * Every frame sets the fitter's ratio to screen width over height, so 1920x1080 gives about 1.78.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia {
	public class ScreenAspectRatioFitter : AspectRatioFitter {
		protected override void Update() {
			aspectRatio = (float)Screen.width/(float)Screen.height;
			base.Update();
		}
	}
}
