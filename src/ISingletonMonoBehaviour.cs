/*
 * Internal interface exposing a read-only flag that marks a singleton object.
 */
using UnityEngine;

interface ISingletonMonoBehaviour {
	bool isSingletonObject { get; }
}
