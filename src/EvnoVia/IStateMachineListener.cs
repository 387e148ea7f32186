/*
 * Implementers receive a call through OnStateExit when a state-machine state ends.
 */
using UnityEngine;

namespace EvnoVia {
	public interface IStateMachineListener {

		void OnStateExit();
	}
}
