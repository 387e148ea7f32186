/*
 * The intro scene: the balloon drifting along its motion path before the camera, and the
 * BalloonIntroManager that a tap or 30 s ends.
 */
using EvnoVia;
using UnityEngine;

namespace Example
{
    public static class IntroScene
    {
        public static void Build()
        {
            Kit.MainCamera(new Vector3(0, 5, -12), new Vector3(0, 5, 0));
            Kit.Add<UnityEngine.EventSystems.EventSystem>("EventSystem", null);

            MotionPath path = Kit.Add<MotionPath>("BalloonPath", null);
            path.controlPoints = new[] { new Vector3(-6, 3, 0), new Vector3(0, 5, 2), new Vector3(6, 7, 0) };

            GameObject balloon = Kit.Obj("Balloon", null, false);
            balloon.transform.position = path.controlPoints[0];
            Kit.Add<SphereCollider>(balloon);
            FollowMotionPath follow = Kit.Add<FollowMotionPath>(balloon);
            follow.motionPath = path;
            follow.speed = 0.4f;
            balloon.SetActive(true);

            Kit.Add<BalloonIntroManager>("BalloonIntroManager", null);
        }
    }
}
