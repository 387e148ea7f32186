/*
 * Holds the guide's home and intro waypoints and the landing-zone-to-home track, read by Oracle to
 * place it and walk it home.
 */
using UnityEngine;

namespace EvnoVia
{
public class OracleWaypointManager : MonoBehaviour
{
    [SerializeField] public Transform _homeWP;
    [SerializeField] public Transform _introWP;
    [SerializeField] public Transform[] _fromLandingZoneToHomeTrack;

    public Transform HomeWP => _homeWP;
    public Transform IntroWP => _introWP;
    public Transform[] FromLandingZoneToHomeTrack => _fromLandingZoneToHomeTrack;
} // class EvnoVia.OracleWaypointManager
} // namespace EvnoVia
