/*
 * On start, sends the assigned oracle along the waypoints, passing 0.8 as the first argument.
 */
using UnityEngine;

namespace EvnoVia
{
    public class OracleWPTest : MonoBehaviour
    {
        [SerializeField] public Transform [] _waypoints;

        [SerializeField] public Oracle _oracle;


        void Start()
        {
            _oracle.FollowWayPoints(0.8f, _waypoints);
        }
    }
}
